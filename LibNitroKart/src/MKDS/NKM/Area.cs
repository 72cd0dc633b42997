/*
 * AREA: boxes or cylinders placed in the course, with a camera or effect attached.
 */
using LibEndianBinaryIO;
using LibFoundation.Math;
using LibLevelEditor.Data;

namespace LibNitroKart.MKDS.NKM
{
    public class Area : NkmSection<Area.AreaEntry>
    {
        /// <summary>
        /// 0x48 bytes: fx32 vectors position, length (the size along each direction, in BoxUnit
        /// units), X, Y and Z direction; then s16 parameter 1, s16 parameter 2, s16 unknown, u8
        /// unknown, s8 linked camera (-1 for none), u8 area type, u8 shape, u16 unknown. The layout
        /// after the vectors is the plain reading of the names, not checked against a game image.
        /// </summary>
        public class AreaEntry : NkmEntry, IPoint
        {
            /// <summary>
            /// The side of a box whose length is 1; not checked against a game image.
            /// </summary>
            public const float BoxUnit = 100;

            public Vector3 Position { get; set; }
            public Vector3 LengthVector { get; set; } = new Vector3(1);
            public Vector3 XVector { get; set; } = new Vector3(1, 0, 0);
            public Vector3 YVector { get; set; } = new Vector3(0, 1, 0);
            public Vector3 ZVector { get; set; } = new Vector3(0, 0, 1);
            public short Param1 { get; set; }
            public short Param2 { get; set; }
            public short Unknown1 { get; set; }
            public byte Unknown2 { get; set; }
            public sbyte LinkedCamera { get; set; } = -1;
            public byte AreaType { get; set; }
            public AreaShapeType Shape { get; set; }
            public ushort Unknown3 { get; set; }

            protected override void Read(EndianBinaryReaderEx er)
            {
                Position = er.ReadVecFx32();
                LengthVector = er.ReadVecFx32();
                XVector = er.ReadVecFx32();
                YVector = er.ReadVecFx32();
                ZVector = er.ReadVecFx32();
                Param1 = er.ReadInt16();
                Param2 = er.ReadInt16();
                Unknown1 = er.ReadInt16();
                Unknown2 = er.ReadByte();
                LinkedCamera = er.ReadSByte();
                AreaType = er.ReadByte();
                Shape = (AreaShapeType) er.ReadByte();
                Unknown3 = er.ReadUInt16();
            }

            protected override void Write(EndianBinaryWriterEx ew)
            {
                ew.WriteVecFx32(Position);
                ew.WriteVecFx32(LengthVector);
                ew.WriteVecFx32(XVector);
                ew.WriteVecFx32(YVector);
                ew.WriteVecFx32(ZVector);
                ew.Write(Param1);
                ew.Write(Param2);
                ew.Write(Unknown1);
                ew.Write(Unknown2);
                ew.Write(LinkedCamera);
                ew.Write(AreaType);
                ew.Write((byte) Shape);
                ew.Write(Unknown3);
            }

            /// <summary>
            /// The eight corners of the box, centred on Position across X and Z and rising from it
            /// along Y: 0 is the base corner, then 1 +X, 2 +Y, 3 +Z, 4 +X+Y, 5 +X+Z, 6 +Y+Z,
            /// 7 +X+Y+Z, so 0, 1, 5, 3 is the bottom face.
            /// </summary>
            public Vector3[] GetCube()
            {
                Vector3 x = XVector * (LengthVector.X * BoxUnit);
                Vector3 y = YVector * (LengthVector.Y * BoxUnit);
                Vector3 z = ZVector * (LengthVector.Z * BoxUnit);
                Vector3 o = Position - x * 0.5f - z * 0.5f;
                return new[] {o, o + x, o + y, o + z, o + x + y, o + x + z, o + y + z, o + x + y + z};
            }
        }
    }
}
