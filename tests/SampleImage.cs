/*
 * Builds small synthetic game files for the tests with the project's own writers: a cartridge
 * image from parts (a header with a game code, a main program and its RAM address, a banner title,
 * then the files through NDS.FromFileSystem) and BMG message files.
 */
using System.IO;
using System.Text;
using LibFoundation.FileSystem;
using LibNitro.IO;
using LibNitro.Rom;

namespace Tests
{
    public static class SampleImage
    {
        /// <summary>
        /// A moduleParamsOffset, when given, goes into a footer after the main program.
        /// </summary>
        public static byte[] BuildNds(string gameCode, uint ramAddress, byte[] arm9, string title, FSDirectory files,
            uint? moduleParamsOffset = null)
        {
            int banner = 0x200 + arm9.Length + (moduleParamsOffset == null ? 0 : 12);
            var rom = new byte[banner + 0x840];
            Encoding.ASCII.GetBytes(gameCode, 0, 4, rom, 0x0C);
            IOUtil.WriteU32LE(rom, 0x20, 0x200);
            IOUtil.WriteU32LE(rom, 0x28, ramAddress);
            IOUtil.WriteU32LE(rom, 0x2C, (uint) arm9.Length);
            IOUtil.WriteU32LE(rom, 0x68, (uint) banner);
            arm9.CopyTo(rom, 0x200);
            if (moduleParamsOffset != null)
            {
                IOUtil.WriteU32LE(rom, 0x200 + arm9.Length, NDS.NitroFooter.Marker);
                IOUtil.WriteU32LE(rom, 0x204 + arm9.Length, moduleParamsOffset.Value);
            }
            IOUtil.WriteU16LE(rom, banner, 1);
            Encoding.Unicode.GetBytes(title).CopyTo(rom, banner + 0x340);
            var nds = new NDS(rom);
            nds.FromFileSystem(files);
            return nds.Write();
        }

        /// <summary>
        /// An empty message file (UTF-16, 8-byte INF1 entries) written out again with the messages.
        /// </summary>
        public static byte[] BuildBmg(params string[] messages)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("MESGbmg1"));
            writer.Write(0x60);
            writer.Write(2);
            writer.Write((byte) 2);
            writer.Write(new byte[15]);
            writer.Write(Encoding.ASCII.GetBytes("INF1"));
            writer.Write(32);
            writer.Write((ushort) 0);
            writer.Write((ushort) 8);
            writer.Write(new byte[20]);
            writer.Write(Encoding.ASCII.GetBytes("DAT1"));
            writer.Write(32);
            writer.Write(new byte[24]);
            var bmg = new BMG(stream.ToArray());
            foreach (string message in messages) bmg.Messages.Add(new BMG.BMGMessage(message));
            return bmg.Write();
        }
    }
}
