/*
 * NCGR character file ("RGCN"): a RAHC block of 8x8 tiles, optionally followed by a SOPC block that
 * is kept as read. RAHC fields: height and width in tiles, colour depth (3 = 4 bits a pixel, 4 = 8),
 * VRAM mapping, tiled-or-linear flag, data size, data offset from the block contents (0x18), then
 * the tiles.
 */
using LibNitro.Hardware;
using LibNitro.IO;

namespace LibNitro.G2D
{
    public class NCGR
    {
        const string BlockMagic = "RAHC";
        readonly NitroFileFrame _frame;

        public NCGR(byte[] file)
        {
            _frame = new NitroFileFrame(file, "RGCN");
            Character = new CHAR(_frame.GetBlock(BlockMagic));
        }

        /// <summary>
        /// New tiled character data. width is in pixels and gives the tiles in a row; the rows follow
        /// from the data's length, so height may be given in pixels (the course picture passes
        /// 80x88) or as the tile count (the global map passes 8 and its number of tiles).
        /// </summary>
        public NCGR(byte[] characterData, int width, int height, Textures.ImageFormat format)
        {
            _frame = new NitroFileFrame("RGCN", 0x0101);
            var head = new byte[0x18];
            head[20] = 0x18;
            int tiles = characterData.Length / (8 * Textures.BitsPerPixel(format));
            int across = System.Math.Max(1, width / 8);
            Character = new CHAR(head, characterData, (ushort) across, (ushort) ((tiles + across - 1) / across), format);
        }

        public CHAR Character { get; }

        public byte[] Write()
        {
            _frame.SetBlock(BlockMagic, Character.Write());
            return _frame.Write();
        }

        public class CHAR
        {
            readonly byte[] _head;
            readonly byte[] _tail;

            internal CHAR(byte[] content)
            {
                int offset = (int) IOUtil.ReadU32LE(content, 20);
                int size = System.Math.Min((int) IOUtil.ReadU32LE(content, 16), content.Length - offset);
                _head = NitroFileFrame.Slice(content, 0, offset);
                _tail = NitroFileFrame.Slice(content, offset + size, content.Length);
                Height = IOUtil.ReadU16LE(content, 0);
                Width = IOUtil.ReadU16LE(content, 2);
                PixelFormat = (Textures.ImageFormat) IOUtil.ReadU32LE(content, 4);
                CharacterData = NitroFileFrame.Slice(content, offset, size);
            }

            internal CHAR(byte[] head, byte[] data, ushort width, ushort height, Textures.ImageFormat format)
            {
                _head = head;
                _tail = new byte[0];
                CharacterData = data;
                Width = width;
                Height = height;
                PixelFormat = format;
            }

            public byte[] CharacterData { get; set; }

            /// <summary>Width in tiles.</summary>
            public ushort Width { get; set; }

            /// <summary>Height in tiles.</summary>
            public ushort Height { get; set; }

            public Textures.ImageFormat PixelFormat { get; set; }

            internal byte[] Write()
            {
                IOUtil.WriteU16LE(_head, 0, Height);
                IOUtil.WriteU16LE(_head, 2, Width);
                IOUtil.WriteU32LE(_head, 4, (uint) PixelFormat);
                IOUtil.WriteU32LE(_head, 16, (uint) CharacterData.Length);
                return NitroFileFrame.Join(_head, CharacterData, _tail);
            }
        }
    }
}
