/*
 * The 2D picture files and their conversion to and from bitmaps.
 */
using System;
using System.Drawing;
using System.Linq;
using LibNitro.G2D;
using LibNitro.Hardware;
using Xunit;

namespace Tests
{
    public class G2DTests
    {
        /// <summary>Appends a raw block to a written file, fixing its size and block count.</summary>
        static byte[] WithBlock(byte[] file, string magic, byte[] content)
        {
            // The block is the magic, then a 32-bit size that counts the 8 header bytes, then the
            // content. A 12-byte content gives a size of 20.
            byte[] block = System.Text.Encoding.ASCII.GetBytes(magic).Concat(BitConverter.GetBytes(content.Length + 8)).Concat(content).ToArray();
            byte[] result = file.Concat(block).ToArray();
            // The file header holds the total length at byte 8 and the block count at byte 14, so
            // both are updated to cover the new block.
            BitConverter.GetBytes(result.Length).CopyTo(result, 8);
            result[14]++;
            return result;
        }

        [Fact]
        public void PictureFilesRoundTrip()
        {
            var palette = new NCLR(new ushort[] {0, 0x7FFF, 0x001F});
            palette.Palette.PaletteFormat = Textures.ImageFormat.DS_256_Color;
            // The extra block is not decoded. The read file must keep it byte for byte, as the
            // Write comparison below requires.
            byte[] paletteFile = WithBlock(palette.Write(), "PMCP", new byte[] {1, 0, 0xEF, 0xBE, 8, 0, 0, 0, 0, 0, 0, 0});
            var readPalette = new NCLR(paletteFile);
            Assert.Equal(new ushort[] {0, 0x7FFF, 0x001F}, readPalette.Palette.Palette);
            Assert.Equal(Textures.ImageFormat.DS_256_Color, readPalette.Palette.PaletteFormat);
            Assert.Equal(paletteFile, readPalette.Write());

            // 6 × 32 bytes are six 4-bit tiles of 32 bytes each. A 16 × 24 pixel picture is 2 × 3
            // tiles of 8 pixels, which is why Width and Height read back as 2 and 3.
            byte[] tiles = Enumerable.Range(0, 6 * 32).Select(i => (byte) i).ToArray();
            byte[] charFile = WithBlock(new NCGR(tiles, 16, 24, Textures.ImageFormat.Palette16).Write(), "SOPC", new byte[] {0, 0, 0, 0, 2, 0, 3, 0});
            var chars = new NCGR(charFile);
            Assert.Equal(tiles, chars.Character.CharacterData);
            Assert.Equal(new[] {2, 3}, new int[] {chars.Character.Width, chars.Character.Height});
            Assert.Equal(charFile, chars.Write());
            // The global map passes a width of 8 pixels and its tile count: one column of tiles.
            Assert.Equal(6, new NCGR(tiles, 8, 6, Textures.ImageFormat.DS_16_Color).Character.Height);

            // One 2-byte entry for each 8 × 8 tile of a 256 × 192 screen, that is 32 × 24 entries.
            // Unlike the character's size, the screen's Width and Height stay in pixels.
            byte[] entries = Enumerable.Range(0, 32 * 24 * 2).Select(i => (byte) i).ToArray();
            byte[] screenFile = new NSCR(entries, 256, 192, NSCR.SCRN.ScreenColorMode.NCGR_Relative, NSCR.SCRN.ScreenType.Text).Write();
            var screen = new NSCR(screenFile);
            Assert.Equal(entries, screen.Screen.ScreenData);
            Assert.Equal(new[] {256, 192}, new int[] {screen.Screen.Width, screen.Screen.Height});
            Assert.Equal(screenFile, screen.Write());
        }

        [Fact]
        public void ConvertedBitmapDrawsBackUnchanged()
        {
            // Channel values a 5-bit colour widens back to exactly; 32x16 pixels, two tiles alike.
            Color[] colors = {Color.FromArgb(255, 255, 255), Color.FromArgb(132, 66, 0), Color.FromArgb(0, 0, 255)};
            var bitmap = new Bitmap(32, 16);
            for (int y = 0; y < 16; y++)
                for (int x = 0; x < 32; x++)
                    bitmap.SetPixel(x, y, x >= 24 ? Color.Transparent : colors[(x % 8 + y) % 3]);

            Textures.ConvertBitmap(bitmap, out byte[] palette, out byte[] chars, out byte[] screen, Textures.ImageFormat.DS_16_Color, true);
            Bitmap shown = Textures.ToBitmap(chars, 32, 16, palette, screen, 32, 16, Textures.ImageFormat.DS_16_Color, Textures.CharFormat.B8);

            // A 32 × 16 picture has 8 tiles of 32 bytes. Fewer bytes means that repeated tiles
            // were stored once and shared through the screen entries.
            Assert.True(chars.Length < 8 * 32);
            for (int y = 0; y < 16; y++)
                for (int x = 0; x < 32; x++)
                    Assert.Equal(x >= 24 ? 0 : bitmap.GetPixel(x, y).ToArgb(), shown.GetPixel(x, y).ToArgb());
        }
    }
}
