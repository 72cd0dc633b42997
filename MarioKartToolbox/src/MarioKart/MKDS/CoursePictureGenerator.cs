/*
 * Converts an arbitrary bitmap into the three Nitro 2D resources for a course picture: a
 * 16-palette NCLR, an 80x88 4-bit NCGR and a 256x256 NSCR tile map. The picture is cut into 110
 * blocks of 8x8 pixels. A greedy grouping, repeated over a range of error thresholds, assigns each
 * block to one of at most seven palette groups. Each group gets a 15-colour palette plus a
 * transparent entry at index 0. Pixels are then ordered-dithered and indexed into their block's
 * palette, and the map places the 10x11 tiles at rows 8 to 18, columns 22 to 31.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using LibEndianBinaryIO;
using LibLevelEditor.UI;
using LibLevelEditor.Utils;
using LibNitro.G2D;
using LibNitro.GFX;
using LibNitro.Hardware;
using MarioKartToolbox.GFX;

namespace MarioKartToolbox.MarioKart.MKDS
{
    public class CoursePictureGenerator
    {
        /// <summary>
        /// Holds one 8x8 block's pixels and its grid position, plus the palette group the grouping
        /// pass last assigned it to (-1 until assigned).
        /// </summary>
        private class CoursePictureBlock
        {
            public CoursePictureBlock(Color[] colors, int x, int y)
            {
                Colors = colors;
                X = x;
                Y = y;
                Palette = -1;
            }

            /// <summary>
            /// Row-major pixels from GetBlockColors, 64 entries for an 8x8 block.
            /// </summary>
            public Color[] Colors { get; private set; }

            public int X { get; private set; }

            public int Y { get; private set; }

            /// <summary>
            /// Overwritten on every PutBlocksInPalettes call, so it reflects only the most recent
            /// threshold tried.
            /// </summary>
            public int Palette { get; set; }

            /// <summary>
            /// Returns the mean RGB distance between each opaque pixel and its nearest palette
            /// colour, in thousandths; for example, a nearest colour off by (3, 4, 0) gives
            /// distance 5, scored 5000.
            /// </summary>
            public int GetQuality(Color[] palette)
            {
                long avgError = 0;
                int pixelCount = 0;
                foreach (Color col in Colors)
                {
                    // Pixels below half alpha become index 0 (transparent) when the tile is
                    // written, so their colour error does not count.
                    if (col.A < 128)
                        continue;
                    Color paletteColor = palette[Textures.NearestColor(col, palette)];
                    int dR = paletteColor.R - col.R;
                    int dG = paletteColor.G - col.G;
                    int dB = paletteColor.B - col.B;
                    avgError += (long)(Math.Sqrt(dR * dR + dG * dG + dB * dB) * 1000);
                    pixelCount++;
                }

                // A fully transparent block scores 0, so the grouping always lets it join an
                // existing palette.
                if (pixelCount == 0)
                    return 0;
                return (int) (avgError / pixelCount);
            }
        }

        public enum CoursePictureQuality
        {
            Low,
            Medium,
            High
        }

        /// <summary>
        /// Ordered-dither values 1 to 16; subtracting 8 gives offsets from -7 to +8 that nudge each
        /// channel by up to about 3 percent.
        /// </summary>
        static readonly int[,] DitherMatrix = new int[4, 4]
        {
            { 1, 9, 3, 11, }, 
            { 13, 5, 15, 7 }, 
            { 4, 12, 2, 10 }, 
            { 16, 8, 14, 6 }
        };

        /// <summary>
        /// Runs the whole pipeline; progress may be null and is fed milestones from 0 to 100.
        /// </summary>
        public static void Generate(Bitmap picture, CoursePictureQuality Quality, out NCLR nitroPalette, out NCGR nitroGraphics, out NSCR nitroScreen, ProgressDialog progress = null)
        {
            progress?.SetProgress(0, "Gathering Blocks");
            // The 80x88 canvas is exactly 10x11 tiles of 8 pixels; it starts transparent, so any
            // area the source does not cover maps to palette index 0.
            Bitmap resized = new Bitmap(80, 88);
            using (Graphics g = Graphics.FromImage(resized))
            {
                g.Clear(Color.Transparent);
                // Copies only the 70x88 top-left region of the source, shifted 4 pixels right,
                // leaving transparent margins of 4 columns on the left and 6 on the right.
                g.DrawImage(picture, new Rectangle(4, 0, 70, 88), new Rectangle(0, 0, 70, 88), GraphicsUnit.Pixel);
            }

            CoursePictureBlock[,] blocks = new CoursePictureBlock[10, 11];

            for (int y = 0; y < 11; y++)
            {
                for (int x = 0; x < 10; x++)
                {
                    blocks[x, y] = new CoursePictureBlock(GetBlockColors(resized, x * 8, y * 8, 8, 8), x, y);
                }
            }

            // Receives the final grouping, which is computed again with the best threshold after
            // the search.
            List<CoursePictureBlock>[] blockPaletteResults = new List<CoursePictureBlock>[7];
            for (int i = 0; i < 7; i++)
            {
                blockPaletteResults[i] = new List<CoursePictureBlock>();
            }

            // Thresholds are in GetQuality units, so 10000 accepts a block into an existing
            // palette when its mean colour error is under 10; the loop tries 25 values, 10000 to
            // 34000.
            int Treshold_Bottom = 10000;
            int Treshold_Top = 35000;
            int Treshold_Increment = 1000;

            int bestResult = int.MaxValue;
            int bestTreshold = -1;
            for (int t = Treshold_Bottom; t < Treshold_Top; t += Treshold_Increment)
            {
                List<CoursePictureBlock>[] palettes = new List<CoursePictureBlock>[7];
                for (int i = 0; i < 7; i++)
                {
                    palettes[i] = new List<CoursePictureBlock>();
                }

                // Each trial rewrites every block's Palette, so the assignment left behind belongs
                // to the last threshold, not the best.
                int result = PutBlocksInPalettes(blocks, palettes, t);
                if (result < bestResult)
                {
                    bestResult = result;
                    bestTreshold = t;
                }

                // Maps the search onto 5 to 90 percent; for example, t = 34000 gives 5 + 24000 *
                // 85 / 25000 = 86.
                progress?.SetProgress(5 + ((t - Treshold_Bottom) * 85 / (Treshold_Top - Treshold_Bottom)), "Determining Best Threshold");
            }

            progress?.SetProgress(90, "Mapping Blocks and Palettes");
            // Re-running with the winning threshold restores the block-to-palette assignments that
            // the later trials overwrote.
            PutBlocksInPalettes(blocks, blockPaletteResults, bestTreshold);

            progress?.SetProgress(95, "Creating Index Data");
            Color[][] pixelPalettes = new Color[7][];
            for (int i = 0; i < 7; i++)
            {
                // Index 0 of each palette is Color.Transparent, and an unused group yields a
                // one-entry palette.
                pixelPalettes[i] = GetPaletteForBlockPalette(blockPaletteResults[i]);
            }

            List<byte> graphicsData = new List<byte>();
            for (int y = 0; y < 11; y++)
            {
                for (int x = 0; x < 10; x++)
                {
                    for (int blockY = 0; blockY < 8; blockY++)
                    {
                        // Each byte packs two 4-bit indices; the even column goes in the low
                        // nibble and the odd column in the high nibble, and a byte is emitted
                        // after every odd column.
                        byte pixel = 0;
                        for (int blockX = 0; blockX < 8; blockX++)
                        {
                            Color col = resized.GetPixel(x * 8 + blockX, y * 8 + blockY);
                            // Transparent pixels leave their nibble at 0, which is the transparent
                            // palette entry.
                            if (col.A >= 128)
                            {
                                // Dither
                                col = Color.FromArgb(MathUtil.Clamp((col.R + (col.R * (DitherMatrix[(y * 8 + blockY) % 4, (x * 8 + blockX) % 4] - 8)) / 256), 0, 255), MathUtil.Clamp((col.G + (col.G * (DitherMatrix[(y * 8 + blockY) % 4, (x * 8 + blockX) % 4] - 8)) / 256), 0, 255), MathUtil.Clamp((col.B + (col.B * (DitherMatrix[(y * 8 + blockY) % 4, (x * 8 + blockX) % 4] - 8)) / 256), 0, 255));

                                // Indices are chosen from the palette of the block's own group,
                                // matching the palette number written into the map entry for that
                                // tile.
                                int index = Textures.NearestColor(col, pixelPalettes[blocks[x, y].Palette]);
                                if ((blockX & 1) != 0)
                                    pixel |= (byte)(index << 4);
                                else
                                    pixel |= (byte)index;
                            }

                            if ((blockX & 1) != 0)
                            {
                                graphicsData.Add(pixel);
                                pixel = 0;
                            }
                        }
                    }
                }
            }

            // The canvas is released only after both the block colours and the index pass have
            // read from it.
            resized.Dispose();

            progress?.SetProgress(97, "Creating Palette Data");
            // Builds 16 palettes of 16 colours (256 entries): the seven group palettes first, then
            // nine palettes of zeros.
            List<ushort> paletteData = new List<ushort>();
            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < 16; j++)
                {
                    // Palettes shorter than 16 entries are padded with 0 so every palette keeps
                    // its 16-entry slot.
                    if (pixelPalettes[i].Length <= j)
                        paletteData.Add(0);
                    else
                        paletteData.Add((ushort)GFXUtil.ConvertColorFormat((uint)pixelPalettes[i][j].ToArgb(), ColorFormat.ARGB8888, ColorFormat.XBGR1555));
                }
            }
            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 16; j++)
                {
                    paletteData.Add(0);
                }
            }
            nitroPalette = new NCLR(paletteData.ToArray());
            // The tile data is emitted block by block in row-major order, 32 bytes per tile, so
            // tile n is block (n % 10, n / 10).
            nitroGraphics = new NCGR(graphicsData.ToArray(), 80, 88, Textures.ImageFormat.Palette16);

            progress?.SetProgress(98, "Creating Map Data");
            MemoryStream nscrStream = new MemoryStream();
            EndianBinaryWriter nscrWriter = new EndianBinaryWriter(nscrStream, Endianness.LittleEndian);
            // The 256x256 screen has 32x32 = 1024 entries; these 278 blank entries fill 8 full
            // rows (256) plus 22 columns, so the picture begins at row 8, column 22.
            for (int i = 0; i < 278; i++) // Empty block before
            {
                int tileNum = 0;
                int flipping = 0;
                int paletteNum = 0;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
            }
            int x2 = 0, y2 = 0;
            for (int i = 0; i < 10; i++)
            {
                // Each entry keeps the tile number in bits 0-9, flip bits 10-11 at zero and the
                // palette in bits 12-15; tile numbers are offset by one, so block (0,0) refers to
                // tile 1 while blank entries use tile 0.
                int tileNum = (x2 + y2 * 10 + 1) & 1023;
                int flipping = 0;
                int paletteNum = (blocks[x2, y2].Palette & 0xF) << 12;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
                x2++;
            }
            y2++;
            x2 = 0;
            // 22 blanks plus the 10 picture tiles make one 32-entry row, so the next row of tiles
            // lines up again at column 22.
            for (int i = 0; i < 22; i++) // Empty block between
            {
                int tileNum = 0;
                int flipping = 0;
                int paletteNum = 0;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
            }
            for (int i = 0; i < 10; i++)
            {
                int tileNum = (x2 + y2 * 10 + 1) & 1023;
                int flipping = 0;
                int paletteNum = (blocks[x2, y2].Palette & 0xF) << 12;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
                x2++;
            }
            y2++;
            x2 = 0;
            for (int i = 0; i < 22; i++) // Empty block between
            {
                int tileNum = 0;
                int flipping = 0;
                int paletteNum = 0;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
            }
            for (int i = 0; i < 10; i++)
            {
                int tileNum = (x2 + y2 * 10 + 1) & 1023;
                int flipping = 0;
                int paletteNum = (blocks[x2, y2].Palette & 0xF) << 12;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
                x2++;
            }
            y2++;
            x2 = 0;
            for (int i = 0; i < 22; i++) // Empty block between
            {
                int tileNum = 0;
                int flipping = 0;
                int paletteNum = 0;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
            }
            for (int i = 0; i < 10; i++)
            {
                int tileNum = (x2 + y2 * 10 + 1) & 1023;
                int flipping = 0;
                int paletteNum = (blocks[x2, y2].Palette & 0xF) << 12;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
                x2++;
            }
            y2++;
            x2 = 0;
            for (int i = 0; i < 22; i++) // Empty block between
            {
                int tileNum = 0;
                int flipping = 0;
                int paletteNum = 0;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
            }
            for (int i = 0; i < 10; i++)
            {
                int tileNum = (x2 + y2 * 10 + 1) & 1023;
                int flipping = 0;
                int paletteNum = (blocks[x2, y2].Palette & 0xF) << 12;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
                x2++;
            }
            y2++;
            x2 = 0;
            for (int i = 0; i < 22; i++) // Empty block between
            {
                int tileNum = 0;
                int flipping = 0;
                int paletteNum = 0;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
            }
            for (int i = 0; i < 10; i++)
            {
                int tileNum = (x2 + y2 * 10 + 1) & 1023;
                int flipping = 0;
                int paletteNum = (blocks[x2, y2].Palette & 0xF) << 12;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
                x2++;
            }
            y2++;
            x2 = 0;
            for (int i = 0; i < 22; i++) // Empty block between
            {
                int tileNum = 0;
                int flipping = 0;
                int paletteNum = 0;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
            }
            for (int i = 0; i < 10; i++)
            {
                int tileNum = (x2 + y2 * 10 + 1) & 1023;
                int flipping = 0;
                int paletteNum = (blocks[x2, y2].Palette & 0xF) << 12;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
                x2++;
            }
            y2++;
            x2 = 0;
            for (int i = 0; i < 22; i++) // Empty block between
            {
                int tileNum = 0;
                int flipping = 0;
                int paletteNum = 0;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
            }
            for (int i = 0; i < 10; i++)
            {
                int tileNum = (x2 + y2 * 10 + 1) & 1023;
                int flipping = 0;
                int paletteNum = (blocks[x2, y2].Palette & 0xF) << 12;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
                x2++;
            }
            y2++;
            x2 = 0;
            for (int i = 0; i < 22; i++) // Empty block between
            {
                int tileNum = 0;
                int flipping = 0;
                int paletteNum = 0;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
            }
            for (int i = 0; i < 10; i++)
            {
                int tileNum = (x2 + y2 * 10 + 1) & 1023;
                int flipping = 0;
                int paletteNum = (blocks[x2, y2].Palette & 0xF) << 12;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
                x2++;
            }
            y2++;
            x2 = 0;
            for (int i = 0; i < 22; i++) // Empty block between
            {
                int tileNum = 0;
                int flipping = 0;
                int paletteNum = 0;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
            }
            for (int i = 0; i < 10; i++)
            {
                int tileNum = (x2 + y2 * 10 + 1) & 1023;
                int flipping = 0;
                int paletteNum = (blocks[x2, y2].Palette & 0xF) << 12;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
                x2++;
            }
            y2++;
            x2 = 0;
            for (int i = 0; i < 22; i++) // Empty block between
            {
                int tileNum = 0;
                int flipping = 0;
                int paletteNum = 0;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
            }
            for (int i = 0; i < 10; i++)
            {
                int tileNum = (x2 + y2 * 10 + 1) & 1023;
                int flipping = 0;
                int paletteNum = (blocks[x2, y2].Palette & 0xF) << 12;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
                x2++;
            }
            // Completes the count: 278 + 11 * 10 + 10 * 22 + 416 = 1024, leaving rows 19 to 31
            // blank.
            for (int i = 0; i < 416; i++)
            {
                int tileNum = 0;
                int flipping = 0;
                int paletteNum = 0;
                int val = tileNum + flipping + paletteNum;
                nscrWriter.Write((ushort)val);
            }
            nitroScreen = new NSCR(nscrStream.ToArray(), 256, 256, NSCR.SCRN.ScreenColorMode.COLORS_16x16, NSCR.SCRN.ScreenType.TEXT);

            progress?.SetProgress(100, "Done!");
        }

        /// <summary>
        /// Assigns blocks greedily in row-major order into the seven lists and returns the mean
        /// GetQuality over all 110 blocks, which Generate uses to rank thresholds.
        /// </summary>
        private static int PutBlocksInPalettes(CoursePictureBlock[,] blocks, List<CoursePictureBlock>[] palettes, int treshold)
        {
            // Each group's current palette, rebuilt whenever a block joins so later blocks are
            // scored against the grown group.
            Color[][] paletteResults = new Color[16][];
            for (int y = 0; y < 11; y++)
            {
                for (int x = 0; x < 10; x++)
                {
                    // Seeds group 0 with the first block so there is always a palette to compare
                    // against.
                    if (x == 0 && y == 0)
                    {
                        palettes[0].Add(blocks[x, y]);
                        paletteResults[0] = GetPaletteForBlockPalette(palettes[0]);
                        continue;
                    }

                    // A block joins its best-scoring group when the error is below the threshold
                    // or no group is left empty; otherwise it opens the first empty group, so low
                    // thresholds spend groups quickly and later blocks are forced into the nearest
                    // full one.
                    int bestResultIndex = -1;
                    int bestResult = int.MaxValue;
                    int emptyPalettes = 0;
                    for (int i = 0; i < 7; i++)
                    {
                        if (palettes[i].Count == 0)
                        {
                            emptyPalettes++;
                            continue;
                        }

                        // Uses strict less-than, so on equal scores the lowest group index wins.
                        int result = blocks[x, y].GetQuality(paletteResults[i]);
                        if (result < bestResult)
                        {
                            bestResult = result;
                            bestResultIndex = i;
                        }
                    }

                    // Will be added to already existing palette block
                    if (bestResult < treshold || emptyPalettes == 0)
                    {
                        palettes[bestResultIndex].Add(blocks[x, y]);
                        paletteResults[bestResultIndex] = GetPaletteForBlockPalette(palettes[bestResultIndex]);
                    }
                    // Create new palette block
                    else
                    {
                        for (int i = 0; i < 7; i++)
                        {
                            if (palettes[i].Count != 0)
                                continue;
                            palettes[i].Add(blocks[x, y]);
                            paletteResults[i] = GetPaletteForBlockPalette(palettes[i]);
                            break;
                        }
                    }
                }
            }

            // Set palettes
            for (int p = 0; p < 7; p++)
            {
                // Group indices become Block.Palette, the value written into the map and used by
                // the index pass.
                foreach (CoursePictureBlock b in palettes[p])
                {
                    b.Palette = p;
                }
            }

            // Redo palettes
            for (int i = 0; i < 7; i++)
            {
                // Rebuilds palettes from the final memberships before scoring, since blocks added
                // earlier were scored against smaller groups.
                paletteResults[i] = GetPaletteForBlockPalette(palettes[i]);
            }

            // Calculate sum of qualities
            int sum = 0;
            int count = 0;
            for (int y = 0; y < 11; y++)
            {
                for (int x = 0; x < 10; x++)
                {
                    sum += blocks[x, y].GetQuality(paletteResults[blocks[x, y].Palette]);
                    count++;
                }
            }

            // count is always 110 here, so the result is the per-block average error.
            return sum / count;
        }

        /// <summary>
        /// Feeds the opaque pixels of every block in the group to a Xiaolin Wu quantiser, requests
        /// 15 colours, and prepends transparent, giving at most 16 entries.
        /// </summary>
        private static Color[] GetPaletteForBlockPalette(List<CoursePictureBlock> palette)
        {
            List<Color> allColors = new List<Color>();
            foreach (CoursePictureBlock b in palette)
            {
                allColors.AddRange(b.Colors);
            }

            List<Color> result = new List<Color>();
            // An empty group skips quantisation and returns just the transparent entry.
            if (allColors.Count > 0)
            {
                XiaolinWuPalletizer palletizer = new XiaolinWuPalletizer();
                palletizer.Prepare();
                foreach (Color col in allColors)
                {
                    if (col.A >= 128)
                        palletizer.AddColor(col);
                }

                result.AddRange(palletizer.GetPalette(15));
            }

            result.Insert(0, Color.Transparent);
            return result.ToArray();
        }

        /// <summary>
        /// Reads the width x height rectangle at (X, Y) row by row; the caller keeps it inside the
        /// 80x88 canvas.
        /// </summary>
        private static Color[] GetBlockColors(Bitmap img, int X, int Y, int width, int height)
        {
            List<Color> result = new List<Color>();
            for (int _y = Y; _y < Y + height; _y++)
            {
                for (int _x = X; _x < X + width; _x++)
                {
                    result.Add(img.GetPixel(_x, _y));
                }
            }

            return result.ToArray();
        }
    }
}
