/*
 * NCLR palette file ("RLCN"): a TTLP block holding BGR555 colours (red in bits 0-4, green 5-9,
 * blue 10-14) and the colour depth they serve, optionally followed by a PMCP block that is kept as
 * read. TTLP fields: depth (3 = 16 colours, 4 = 256), an extended-palette flag, data size, data
 * offset from the block contents (0x10), then the colours.
 */
using LibNitro.Hardware;
using LibNitro.IO;

namespace LibNitro.G2D
{
    public class NCLR
    {
        const string BlockMagic = "TTLP";
        readonly NitroFileFrame _frame;

        public NCLR(byte[] file)
        {
            _frame = new NitroFileFrame(file, "RLCN");
            Palette = new PLTT(_frame.GetBlock(BlockMagic));
        }

        /// <summary>A new palette file of these colours, marked as 16-colour palettes.</summary>
        public NCLR(ushort[] colors)
        {
            _frame = new NitroFileFrame("RLCN", 0x0100);
            var head = new byte[0x10];
            head[12] = 0x10;
            Palette = new PLTT(head, colors);
        }

        public PLTT Palette { get; }

        public byte[] Write()
        {
            _frame.SetBlock(BlockMagic, Palette.Write());
            return _frame.Write();
        }

        public class PLTT
        {
            readonly byte[] _head;
            readonly byte[] _tail;

            internal PLTT(byte[] content)
            {
                int offset = (int) IOUtil.ReadU32LE(content, 12);
                int size = System.Math.Min((int) IOUtil.ReadU32LE(content, 8), content.Length - offset);
                _head = NitroFileFrame.Slice(content, 0, offset);
                _tail = NitroFileFrame.Slice(content, offset + size, content.Length);
                PaletteFormat = (Textures.ImageFormat) IOUtil.ReadU32LE(content, 0);
                Palette = IOUtil.ReadU16sLE(content, offset, size / 2);
            }

            internal PLTT(byte[] head, ushort[] colors)
            {
                _head = head;
                _tail = new byte[0];
                PaletteFormat = Textures.ImageFormat.Palette16;
                Palette = colors;
            }

            public ushort[] Palette { get; set; }

            public Textures.ImageFormat PaletteFormat { get; set; }

            internal byte[] Write()
            {
                var data = new byte[Palette.Length * 2];
                for (int i = 0; i < Palette.Length; i++)
                    IOUtil.WriteU16LE(data, i * 2, Palette[i]);
                IOUtil.WriteU32LE(_head, 0, (uint) PaletteFormat);
                IOUtil.WriteU32LE(_head, 8, (uint) data.Length);
                return NitroFileFrame.Join(_head, data, _tail);
            }
        }
    }
}
