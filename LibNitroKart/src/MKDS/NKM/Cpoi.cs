/*
 * CPOI: the checkpoints, each a line across the track between two points seen from above.
 */
using LibEndianBinaryIO;
using LibFoundation.Math;

namespace LibNitroKart.MKDS.NKM
{
    public class Cpoi : NkmSection<Cpoi.CpoiEntry>
    {
        /// <summary>
        /// 0x24 bytes: the two ends as fx32 (X, Z) pairs, fx32 sine and cosine of the line's angle,
        /// fx32 distance to the next checkpoint, two s16 section values, s16 key checkpoint number
        /// (-1 for none), u8 respawn id (a KTPJ Index), u8 flags.
        /// </summary>
        public class CpoiEntry : NkmEntry
        {
            public Vector2 Point1 { get; set; }
            public Vector2 Point2 { get; set; }
            public float Sine { get; set; }
            public float Cosine { get; set; }
            public float Distance { get; set; }
            public short SectionData1 { get; set; }
            public short SectionData2 { get; set; }
            public short KeyPointID { get; set; } = -1;
            public byte RespawnID { get; set; }
            public byte Flags { get; set; }

            protected override void Read(EndianBinaryReaderEx er)
            {
                Point1 = new Vector2(er.ReadFx32(), er.ReadFx32());
                Point2 = new Vector2(er.ReadFx32(), er.ReadFx32());
                Sine = er.ReadFx32();
                Cosine = er.ReadFx32();
                Distance = er.ReadFx32();
                SectionData1 = er.ReadInt16();
                SectionData2 = er.ReadInt16();
                KeyPointID = er.ReadInt16();
                RespawnID = er.ReadByte();
                Flags = er.ReadByte();
            }

            protected override void Write(EndianBinaryWriterEx ew)
            {
                ew.WriteFx32(Point1.X);
                ew.WriteFx32(Point1.Y);
                ew.WriteFx32(Point2.X);
                ew.WriteFx32(Point2.Y);
                ew.WriteFx32(Sine);
                ew.WriteFx32(Cosine);
                ew.WriteFx32(Distance);
                ew.Write(SectionData1);
                ew.Write(SectionData2);
                ew.Write(KeyPointID);
                ew.Write(RespawnID);
                ew.Write(Flags);
            }
        }
    }
}
