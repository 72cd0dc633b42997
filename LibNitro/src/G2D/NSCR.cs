/*
 * NSCR screen file ("RCSN"): an NRCS block with the screen's width and height in pixels, its colour
 * mode and BG type, the data size, then one 16-bit entry per 8x8 tile (tile number in bits 0-9,
 * horizontal and vertical flip in bits 10 and 11, palette in bits 12-15).
 */
using LibNitro.IO;

namespace LibNitro.G2D
{
    public class NSCR
    {
        const string BlockMagic = "NRCS";
        readonly NitroFileFrame _frame;

        public NSCR(byte[] file)
        {
            _frame = new NitroFileFrame(file, "RCSN");
            Screen = new SCRN(_frame.GetBlock(BlockMagic));
        }

        /// <summary>A new screen of width x height pixels.</summary>
        public NSCR(byte[] screenData, int width, int height, SCRN.ScreenColorMode colorMode, SCRN.ScreenType type)
        {
            _frame = new NitroFileFrame("RCSN", 0x0100);
            Screen = new SCRN(new byte[12]) {ScreenData = screenData, Width = (ushort) width, Height = (ushort) height};
            Screen.ColorMode = colorMode;
            Screen.Type = type;
        }

        public SCRN Screen { get; }

        public byte[] Write()
        {
            _frame.SetBlock(BlockMagic, Screen.Write());
            return _frame.Write();
        }

        public class SCRN
        {
            /// <summary>Both spellings the callers use stand for the same values.</summary>
            public enum ScreenColorMode
            {
                COLORS_16x16 = 0,
                NCGR_Relative = 0,
                COLORS_256x1 = 1,
                COLORS_256x16 = 2
            }

            public enum ScreenType
            {
                TEXT = 0,
                Text = 0,
                AFFINE = 1,
                AFFINE_EXT = 2
            }

            readonly byte[] _head;
            readonly byte[] _tail;

            internal SCRN(byte[] content)
            {
                int size = System.Math.Min((int) IOUtil.ReadU32LE(content, 8), content.Length - 12);
                _head = NitroFileFrame.Slice(content, 0, 12);
                _tail = NitroFileFrame.Slice(content, 12 + size, content.Length);
                Width = IOUtil.ReadU16LE(content, 0);
                Height = IOUtil.ReadU16LE(content, 2);
                ColorMode = (ScreenColorMode) IOUtil.ReadU16LE(content, 4);
                Type = (ScreenType) IOUtil.ReadU16LE(content, 6);
                ScreenData = NitroFileFrame.Slice(content, 12, size);
            }

            public byte[] ScreenData { get; set; }

            /// <summary>Width in pixels.</summary>
            public ushort Width { get; set; }

            /// <summary>Height in pixels.</summary>
            public ushort Height { get; set; }

            internal ScreenColorMode ColorMode { get; set; }

            internal ScreenType Type { get; set; }

            internal byte[] Write()
            {
                IOUtil.WriteU16LE(_head, 0, Width);
                IOUtil.WriteU16LE(_head, 2, Height);
                IOUtil.WriteU16LE(_head, 4, (ushort) ColorMode);
                IOUtil.WriteU16LE(_head, 6, (ushort) Type);
                IOUtil.WriteU32LE(_head, 8, (uint) ScreenData.Length);
                return NitroFileFrame.Join(_head, ScreenData, _tail);
            }
        }
    }
}
