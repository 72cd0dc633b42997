/*
 * PATH: the routes that objects and cameras follow. Their points are in POIT, back to back in
 * route order.
 */
using LibEndianBinaryIO;

namespace LibNitroKart.MKDS.NKM
{
    public class Path : NkmSection<Path.PathEntry>
    {
        /// <summary>
        /// 4 bytes: u8 route index, u8 loop flag, u16 number of POIT points.
        /// </summary>
        public class PathEntry : NkmEntry
        {
            public byte Index { get; set; }
            public bool Loop { get; set; }
            public ushort NrPoit { get; set; }

            protected override void Read(EndianBinaryReaderEx er)
            {
                Index = er.ReadByte();
                Loop = er.ReadByte() != 0;
                NrPoit = er.ReadUInt16();
            }

            protected override void Write(EndianBinaryWriterEx ew)
            {
                ew.Write(Index);
                ew.Write((byte) (Loop ? 1 : 0));
                ew.Write(NrPoit);
            }
        }
    }
}
