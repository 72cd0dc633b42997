/*
 * Round trips of the console's file formats: compressed archives, the cartridge image, the main
 * program's compressed module and message files.
 */
using System;
using System.IO;
using System.Linq;
using LibFoundation.FileSystem;
using LibNitro.FND;
using LibNitro.IO;
using LibNitro.Rom;
using Xunit;

namespace Tests
{
    public class NitroFormatTests
    {
        [Fact]
        public void Archive_round_trips_through_NARC_and_LZ77()
        {
            // Seed 1 keeps the random chunk, and with it the compressed size checked below, the
            // same on every run.
            var random = new Random(1);
            var chunk = new byte[300];
            random.NextBytes(chunk);
            // Sixty pieces. For each i divisible by 3 the piece is i*7 zero bytes (none at i=0, 21
            // at i=3). Otherwise it is 150+i bytes of the chunk starting at offset i, so
            // neighbouring pieces repeat most of each other's bytes.
            byte[] map = Enumerable.Range(0, 60).SelectMany(i => i % 3 == 0 ? new byte[i * 7] : chunk.Skip(i).Take(150 + i)).ToArray();
            var root = new FSMemoryDirectory("/", null);
            new FSMemoryFile("course_map.nkm", root, map);
            new FSMemoryFile("course_collision.kcl", root, new byte[] { 7 });
            // The third file sits in a subdirectory created in place, so the archive has to carry
            // a nested path.
            new FSMemoryFile("global.NCLR", new FSMemoryDirectory("Map2D", root), new byte[] { 1, 2, 3 });

            byte[] carc = LZ77.Compress(NARC.FromFileSystem(root).Write());
            var back = new NARC(LZ77.Decompress(carc)).ToFileSystem();

            // The repeated runs and zero blocks are what let the compressed archive come out under
            // half the map's size.
            Assert.True(carc.Length < map.Length / 2);
            Assert.Equal(map, ~back["course_map.nkm"]);
            Assert.Equal(new byte[] { 1, 2, 3 }, ~back["/Map2D/global.NCLR"]);
            // Only the two root files are listed, in the order they were created; global.NCLR
            // stays under Map2D.
            Assert.Equal(new[] { "course_map.nkm", "course_collision.kcl" }, back.EnumerateFiles().Select(f => f.Name));
        }

        [Fact]
        public void Readers_reject_data_of_another_format()
        {
            // 64 zero bytes, which none of the three readers accepts as its format.
            var junk = new byte[64];
            Assert.Throws<InvalidDataException>(() => LZ77.Decompress(junk));
            Assert.Throws<InvalidDataException>(() => new NARC(junk));
            Assert.Throws<InvalidDataException>(() => new BMG(junk));
        }

        [Fact]
        public void Image_from_parts_reads_back_and_survives_a_file_change()
        {
            var files = new FSMemoryDirectory("/", null);
            var data = new FSMemoryDirectory("data", files);
            new FSMemoryFile("a.bin", data, new byte[] { 1 });
            new FSMemoryFile("b.carc", new FSMemoryDirectory("Course", data), new byte[] { 2, 2 });
            // The image is built around a 0x40-byte zero main program and the two-level data tree,
            // and the header values it was given are read back first.
            var nds = new NDS(SampleImage.BuildNds("AMCP", 0x02000800, new byte[0x40], "Kart\nMaker", files));
            Assert.Equal("AMCP", nds.Header.GameCode);
            Assert.Equal(0x02000800u, nds.Header.MainRamAddress);
            Assert.Equal("Kart\nMaker", nds.Title);

            var tree = nds.ToFileSystem();
            // The 1-byte a.bin becomes 5000 bytes, so the rewritten image has to hold a far larger
            // file than the one that was read.
            tree["/data/a.bin"] ^= new byte[5000];
            // A file added to the existing data directory checks that new entries reach the image,
            // not only changed ones.
            new FSMemoryFile("c.bin", (FSDirectory) tree["/data"], new byte[] { 3 });
            nds.FromFileSystem(tree);
            var again = new NDS(nds.Write()).ToFileSystem();

            Assert.Equal(new byte[5000], ~again["/data/a.bin"]);
            // b.carc was not touched, so this checks that an unchanged file survives next to the
            // grown one.
            Assert.Equal(new byte[] { 2, 2 }, ~again["/data/Course/b.carc"]);
            Assert.Equal(new byte[] { 3 }, ~again["/data/c.bin"]);
        }

        [Fact]
        public void ARM9_reads_through_a_compressed_module()
        {
            // Module parameters at 0, then packed bytes that unpack from the top down into the
            // literals 44 33 22 11 and four copies of 18 bytes from 4 bytes above: 76 bytes of
            // 11 22 33 44 from 0x24 on. The trailer gives the packed length 21 (with its own 8
            // bytes) and the 55 bytes unpacking adds.
            const uint ram = 0x02000000;
            // 57 bytes: 0x24 bytes of module parameters, then 21 packed bytes, which are 13 bytes
            // of data and the 8-byte trailer.
            var module = new byte[0x24 + 21];
            // 0x02000000 + 57, the address just past the packed module's last byte.
            IOUtil.WriteU32LE(module, 0x14, ram + (uint) module.Length);
            IOUtil.WriteU32LE(module, 0x1C, 0x2106C0DE);
            IOUtil.WriteU32LE(module, 0x20, 0xDEC00621);
            new byte[] { 1, 0xF0, 1, 0xF0, 1, 0xF0, 1, 0xF0, 0x11, 0x22, 0x33, 0x44, 0x0F }.CopyTo(module, 0x24);
            IOUtil.WriteU32LE(module, 0x24 + 13, (8u << 24) | 21);
            IOUtil.WriteU32LE(module, 0x24 + 17, 55);
            var nds = new NDS(SampleImage.BuildNds("AMCE", ram, module, "", new FSMemoryDirectory("/", null), 0));

            var arm9 = new ARM9(nds.MainRom, nds.Header.MainRamAddress, nds.StaticFooter._start_ModuleParamsOffset);
            // 0x60 is 60 bytes into the unpacked run that starts at 0x24. That is a multiple of 4,
            // so the bytes there are 11 22 33 44, read little-endian as 0x44332211. The run ends
            // at 0x24 + 21 + 55 = 0x70.
            Assert.Equal(0x44332211u, arm9.ReadU32LE(ram + 0x60));
            // Writing 0xBEEF little-endian replaces only the 11 22 at 0x60 and 0x61 with EF BE.
            arm9.WriteU16LE(ram + 0x60, 0xBEEF);
            Assert.Equal(0x4433BEEFu, new ARM9(arm9.Write(), ram).ReadU32LE(ram + 0x60));
        }

        [Fact]
        public void BMG_round_trips_a_message_with_an_escape()
        {
            const string text = "[#080104002A00]Luigi\nCircuit";
            byte[] file = SampleImage.BuildBmg("A", text);
            var bmg = new BMG(file);

            Assert.Equal(text, bmg.Messages[1].ToString());
            // In the file the escape is 1A 00 followed by the bytes its hex digits spell, 08 01 04
            // 00 2A 00. The text then resumes with L as the 16-bit little-endian 4C 00.
            Assert.Contains("1A-00-08-01-04-00-2A-00-4C-00", BitConverter.ToString(file));
            Assert.Equal(file, bmg.Write());
        }
    }
}
