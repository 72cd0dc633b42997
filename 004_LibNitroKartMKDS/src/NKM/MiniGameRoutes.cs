/*
 * The routes of the enemies in mission and battle maps: MEPO points and MEPA routes.
 */
using LibEndianBinaryIO;
using LibFoundation.Math;
using LibLevelEditor.Data;

namespace LibNitroKart.MKDS.NKM
{
    public class Mepo : NkmSection<Mepo.MepoEntry>
    {
        /// <summary>
        /// 0x18 bytes: fx32 position, fx32 point size, s16 drifting, s16 unknown, u32 unknown.
        /// </summary>
        public class MepoEntry : NkmEntry, IRoutePoint
        {
            public Vector3 Position { get; set; }
            public float PointSize { get; set; }
            public short Drifting { get; set; }
            public short Unknown1 { get; set; }
            public uint Unknown2 { get; set; }

            protected override void Read(EndianBinaryReaderEx er)
            {
                Position = er.ReadVecFx32();
                PointSize = er.ReadFx32();
                Drifting = er.ReadInt16();
                Unknown1 = er.ReadInt16();
                Unknown2 = er.ReadUInt32();
            }

            protected override void Write(EndianBinaryWriterEx ew)
            {
                ew.WriteVecFx32(Position);
                ew.WriteFx32(PointSize);
                ew.Write(Drifting);
                ew.Write(Unknown1);
                ew.Write(Unknown2);
            }
        }
    }

    public class Mepa : NkmSection<Mepa.MepaEntry>
    {
        /// <summary>
        /// 0x14 bytes: s16 first point, s16 number of points, eight u8 next and eight u8 previous
        /// routes (255 for none).
        /// </summary>
        public class MepaEntry : NkmEntry, IRouteSection
        {
            public short StartIndex { get; set; }
            public short Length { get; set; }
            public byte[] GoesTo { get; set; } = {255, 255, 255, 255, 255, 255, 255, 255};
            public byte[] ComesFrom { get; set; } = {255, 255, 255, 255, 255, 255, 255, 255};

            protected override void Read(EndianBinaryReaderEx er)
            {
                StartIndex = er.ReadInt16();
                Length = er.ReadInt16();
                GoesTo = er.ReadBytes(8);
                ComesFrom = er.ReadBytes(8);
            }

            protected override void Write(EndianBinaryWriterEx ew)
            {
                ew.Write(StartIndex);
                ew.Write(Length);
                ew.Write(GoesTo, 0, 8);
                ew.Write(ComesFrom, 0, 8);
            }
        }
    }
}
