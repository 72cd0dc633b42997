/*
 * Converts the console's tiled background pictures to and from bitmaps. A picture is character data
 * (8x8 tiles, 4 or 8 bits a pixel), a palette of BGR555 colours and a screen of 16-bit entries
 * (tile number in bits 0-9, horizontal and vertical flip in bits 10 and 11, palette bank in bits
 * 12-15 for 16-colour tiles). Colour index 0 of each bank is transparent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using LibNitro.GFX;
using LibNitro.IO;

namespace LibNitro.Hardware
{
    public static class Textures
    {
        /// <summary>Colour depth of palettes and tiles; the values are those the files store.</summary>
        public enum ImageFormat
        {
            Palette16 = 3,
            DS_16_Color = 3,
            DS_256_Color = 4
        }

        /// <summary>Layout of the character data: B8 is 8x8-pixel tiles.</summary>
        public enum CharFormat
        {
            B8
        }

        internal static int BitsPerPixel(ImageFormat format) => format == ImageFormat.DS_256_Color ? 8 : 4;

        /// <summary>
        /// The index of the palette colour nearest to color. An opaque colour only matches opaque
        /// entries and a transparent one only transparent entries (alpha below 128); 0 when none does.
        /// </summary>
        public static int NearestColor(Color color, Color[] palette)
        {
            bool transparent = color.A < 128;
            int best = 0;
            long bestDistance = long.MaxValue;
            for (int i = 0; i < palette.Length; i++)
            {
                if ((palette[i].A < 128) != transparent)
                    continue;
                int dR = palette[i].R - color.R, dG = palette[i].G - color.G, dB = palette[i].B - color.B;
                long distance = dR * dR + dG * dG + dB * dB;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = i;
                }
            }
            return best;
        }

        /// <summary>
        /// Draws the screen (screenWidth x screenHeight pixels) from the characters and the palette,
        /// given as little-endian BGR555 bytes. Screen tile n shows character n - tileBase; lower
        /// numbers are left blank. width and height describe the character sheet, which a screen
        /// does not need.
        /// </summary>
        public static Bitmap ToBitmap(byte[] characterData, int width, int height, byte[] palette, byte[] screenData, int screenWidth, int screenHeight, ImageFormat format, CharFormat charFormat, int tileBase = 0)
        {
            return Decode(characterData, format, IOUtil.ReadU16sLE(palette, 0, palette.Length / 2), true, screenData, screenWidth, screenHeight, tileBase);
        }

        /// <summary>
        /// Converts a bitmap (sides multiples of 8) to a palette (little-endian BGR555, one full bank
        /// of 16 or 256 colours: transparent index 0, then the bitmap's most frequent opaque colours),
        /// character data and a screen numbering the tiles from 0 in palette bank 0. With optimize,
        /// repeated tiles are stored once.
        /// </summary>
        public static void ConvertBitmap(Bitmap bitmap, out byte[] palette, out byte[] characterData, out byte[] screenData, ImageFormat format, bool optimize)
        {
            int bits = BitsPerPixel(format);
            int[] pixels = ReadPixels(bitmap);
            var counts = new Dictionary<uint, int>();
            foreach (int argb in pixels)
            {
                if ((uint) argb >> 24 < 128)
                    continue;
                uint color = GFXUtil.ConvertColorFormat((uint) argb, ColorFormat.ARGB8888, ColorFormat.XBGR1555);
                counts.TryGetValue(color, out int count);
                counts[color] = count + 1;
            }
            List<uint> chosen = counts.OrderByDescending(c => c.Value).ThenBy(c => c.Key).Take((1 << bits) - 1).Select(c => c.Key).ToList();
            palette = new byte[2 << bits];
            var colors = new Color[chosen.Count + 1];
            colors[0] = Color.Transparent;
            for (int i = 0; i < chosen.Count; i++)
            {
                IOUtil.WriteU16LE(palette, (i + 1) * 2, (ushort) chosen[i]);
                colors[i + 1] = Color.FromArgb((int) GFXUtil.ConvertColorFormat(chosen[i], ColorFormat.XBGR1555, ColorFormat.ARGB8888));
            }

            int across = bitmap.Width / 8, down = bitmap.Height / 8, tileSize = bits * 8;
            var indexOf = new Dictionary<int, int>();
            var stored = new Dictionary<string, int>();
            var characters = new MemoryStream();
            screenData = new byte[across * down * 2];
            for (int tileY = 0; tileY < down; tileY++)
            {
                for (int tileX = 0; tileX < across; tileX++)
                {
                    var tile = new byte[tileSize];
                    for (int p = 0; p < 64; p++)
                    {
                        int argb = pixels[(tileY * 8 + p / 8) * bitmap.Width + tileX * 8 + p % 8];
                        if (!indexOf.TryGetValue(argb, out int index))
                            indexOf[argb] = index = NearestColor(Color.FromArgb(argb), colors);
                        if (bits == 4)
                            tile[p / 2] |= (byte) (index << ((p & 1) * 4));
                        else
                            tile[p] = (byte) index;
                    }
                    string key = Convert.ToBase64String(tile);
                    if (!optimize || !stored.TryGetValue(key, out int number))
                    {
                        number = (int) (characters.Length / tileSize);
                        characters.Write(tile, 0, tileSize);
                        stored[key] = number;
                    }
                    IOUtil.WriteU16LE(screenData, (tileY * across + tileX) * 2, (ushort) number);
                }
            }
            characterData = characters.ToArray();
        }

        /// <summary>
        /// Draws a width x height screen. Pixels of colour index 0 stay transparent when
        /// firstTransparent is set, and so do pixels whose tile or colour is missing.
        /// </summary>
        internal static Bitmap Decode(byte[] characterData, ImageFormat format, ushort[] palette, bool firstTransparent, byte[] screenData, int width, int height, int tileBase)
        {
            int bits = BitsPerPixel(format), tileSize = bits * 8, across = width / 8;
            var pixels = new int[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int entryOffset = (y / 8 * across + x / 8) * 2;
                    if (entryOffset + 2 > screenData.Length)
                        continue;
                    int entry = IOUtil.ReadU16LE(screenData, entryOffset);
                    int tile = (entry & 0x3FF) - tileBase;
                    int p = ((entry & 0x800) != 0 ? 7 - y % 8 : y % 8) * 8 + ((entry & 0x400) != 0 ? 7 - x % 8 : x % 8);
                    int offset = tile * tileSize + p * bits / 8;
                    if (tile < 0 || offset >= characterData.Length)
                        continue;
                    int index = bits == 4 ? (characterData[offset] >> ((p & 1) * 4)) & 0xF : characterData[offset];
                    if (index == 0 && firstTransparent)
                        continue;
                    if (bits == 4)
                        index += (entry >> 12) * 16;
                    if (index < palette.Length)
                        pixels[y * width + x] = (int) GFXUtil.ConvertColorFormat(palette[index], ColorFormat.XBGR1555, ColorFormat.ARGB8888);
                }
            }
            var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < height; y++)
                Marshal.Copy(pixels, y * width, data.Scan0 + y * data.Stride, width);
            bitmap.UnlockBits(data);
            return bitmap;
        }

        static int[] ReadPixels(Bitmap bitmap)
        {
            int width = bitmap.Width, height = bitmap.Height;
            var pixels = new int[width * height];
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < height; y++)
                Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * width, width);
            bitmap.UnlockBits(data);
            return pixels;
        }
    }
}
