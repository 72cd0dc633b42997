/*
 * OBJI: the course's objects.
 */
using LibEndianBinaryIO;
using LibFoundation.Math;
using LibLevelEditor.Data;

namespace LibNitroKart.MKDS.NKM
{
    public class Obji : NkmSection<Obji.ObjiEntry>
    {
        /// <summary>
        /// 0x3C bytes: position, rotation (degrees) and scale as fx32 vectors, u16 object id, s16
        /// route (-1 for none), eight u16 settings whose meaning depends on the object, u32
        /// time-trial visibility.
        /// </summary>
        public class ObjiEntry : NkmEntry, IRotatedPoint
        {
            public Vector3 Position { get; set; }
            public Vector3 Rotation { get; set; }
            public Vector3 Scale { get; set; } = new Vector3(1);
            public ushort ObjectID { get; set; }
            public short RouteID { get; set; } = -1;
            public ushort[] Args { get; set; } = new ushort[8];
            public uint TimeTrialVisible { get; set; }

            protected override void Read(EndianBinaryReaderEx er)
            {
                Position = er.ReadVecFx32();
                Rotation = er.ReadVecFx32();
                Scale = er.ReadVecFx32();
                ObjectID = er.ReadUInt16();
                RouteID = er.ReadInt16();
                Args = er.ReadUInt16s(8);
                TimeTrialVisible = er.ReadUInt32();
            }

            protected override void Write(EndianBinaryWriterEx ew)
            {
                ew.WriteVecFx32(Position);
                ew.WriteVecFx32(Rotation);
                ew.WriteVecFx32(Scale);
                ew.Write(ObjectID);
                ew.Write(RouteID);
                ew.Write(Args, 0, 8);
                ew.Write(TimeTrialVisible);
            }
        }
    }
}
