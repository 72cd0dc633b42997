/*
 * Course picture generation: from an image to palette, tiles and screen, shown as the course
 * settings screen shows them.
 */
using System;
using System.Drawing;
using LibNitro.G2D;
using LibNitro.Hardware;
using LibNitro.IO;
using MarioKartToolbox.MarioKart.MKDS;
using Xunit;

namespace Tests
{
    public class CoursePictureGeneratorTests
    {
        [Fact]
        public void GeneratedPictureDecodesCloseToTheImage()
        {
            // Rows 0 to 39 are one red and the rows below split at x = 35 into green and a
            // gradient; the gradient's red x*3 peaks at 207 (x = 69) and its blue 255 - y falls to
            // 168 (y = 87), so every channel stays within 0 to 255.
            var picture = new Bitmap(70, 88);
            for (int y = 0; y < 88; y++)
                for (int x = 0; x < 70; x++)
                    picture.SetPixel(x, y, y < 40 ? Color.FromArgb(200, 40, 40) : x < 35 ? Color.FromArgb(40, 160, 60) : Color.FromArgb(x * 3, 80, 255 - y));

            CoursePictureGenerator.Generate(picture, CoursePictureGenerator.CoursePictureQuality.High, out NCLR palette, out NCGR chars, out NSCR screen);

            // Ten by eleven: the four-pixel inset makes the 70 columns reach pixel 74, which needs
            // ten 8-pixel tile columns, and the 88 rows fill exactly eleven.
            Assert.Equal(new[] {10, 11}, new int[] {chars.Character.Width, chars.Character.Height});
            // ToBitmap takes the palette as bytes, so each 16-bit colour is written as two
            // little-endian bytes, two bytes per entry.
            var paletteBytes = new byte[palette.Palette.Palette.Length * 2];
            for (int i = 0; i < palette.Palette.Palette.Length; i++)
                IOUtil.WriteU16LE(paletteBytes, i * 2, palette.Palette.Palette[i]);
            Bitmap shown = Textures.ToBitmap(chars.Character.CharacterData, 0, 0, paletteBytes, screen.Screen.ScreenData, screen.Screen.Width, screen.Screen.Height, chars.Character.PixelFormat, Textures.CharFormat.B8, 1);

            // The picture sits from screen tile (22, 8), four pixels in from the left.
            for (int y = 0; y < 88; y += 3)
            {
                for (int x = 0; x < 70; x += 3)
                {
                    // 176 is tile column 22 times 8 and 64 is tile row 8 times 8; adding the
                    // four-pixel inset maps picture pixel (x, y) to (180 + x, 64 + y).
                    Color want = picture.GetPixel(x, y), got = shown.GetPixel(176 + 4 + x, 64 + y);
                    // The sum of the three channel differences must stay under 60, which leaves
                    // room for the palette's colour reduction.
                    Assert.True(Math.Abs(want.R - got.R) + Math.Abs(want.G - got.G) + Math.Abs(want.B - got.B) < 60, $"({x},{y}): {want} vs {got}");
                }
            }
            // Pixel (176, 64) lies in the four-pixel inset, outside the picture, so it is expected
            // to decode as transparent.
            Assert.Equal(0, shown.GetPixel(176, 64).A);
        }
    }
}
