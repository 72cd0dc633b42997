/*
 * CPAT: the checkpoint routes, slices of CPOI linked to each other.
 */
using LibEndianBinaryIO;

namespace LibNitroKart.MKDS.NKM
{
    public class Cpat : NkmSection<Cpat.CpatEntry>
    {
        /// <summary>
        /// 0x0C bytes: s16 first checkpoint, s16 number of checkpoints, three s8 next and three s8
        /// previous routes (-1 for none), s16 section order.
        /// </summary>
        public class CpatEntry : NkmEntry
        {
            public short StartIndex { get; set; }
            public short Length { get; set; }
            public sbyte[] GoesTo { get; set; } = {-1, -1, -1};
            public sbyte[] ComesFrom { get; set; } = {-1, -1, -1};
            public short SectionOrder { get; set; }

            protected override void Read(EndianBinaryReaderEx er)
            {
                StartIndex = er.ReadInt16();
                Length = er.ReadInt16();
                for (int i = 0; i < 3; i++) GoesTo[i] = er.ReadSByte();
                for (int i = 0; i < 3; i++) ComesFrom[i] = er.ReadSByte();
                SectionOrder = er.ReadInt16();
            }

            protected override void Write(EndianBinaryWriterEx ew)
            {
                ew.Write(StartIndex);
                ew.Write(Length);
                foreach (sbyte link in GoesTo) ew.Write(link);
                foreach (sbyte link in ComesFrom) ew.Write(link);
                ew.Write(SectionOrder);
            }
        }
    }
}
