/*
 * The sound archive's sequence names and records.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using LibNitro.SND;
using Xunit;

namespace Tests
{
    public class SdatTests
    {
        /// <summary>A SYMB or INFO block whose sequence list holds these records (null: empty record).</summary>
        static byte[] Block(string magic, params byte[][] records)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes(magic));
            writer.Write(0);
            writer.Write(0x40);
            writer.Write(new byte[7 * 4 + 24]);
            writer.Write(records.Length);
            int at = 0x44 + records.Length * 4;
            foreach (byte[] record in records)
            {
                writer.Write(record == null ? 0 : at);
                at += record?.Length ?? 0;
            }
            foreach (byte[] record in records.Where(r => r != null))
                writer.Write(record);
            byte[] block = stream.ToArray();
            BitConverter.GetBytes(block.Length).CopyTo(block, 4);
            return block;
        }

        static byte[] Sdat(byte[] symb, byte[] info)
        {
            var header = new byte[0x40];
            Encoding.ASCII.GetBytes("SDAT").CopyTo(header, 0);
            int infoAt = 0x40 + (symb?.Length ?? 0);
            BitConverter.GetBytes(symb == null ? 0 : 0x40).CopyTo(header, 0x10);
            BitConverter.GetBytes(infoAt).CopyTo(header, 0x18);
            return header.Concat(symb ?? new byte[0]).Concat(info).ToArray();
        }

        [Fact]
        public void ListsSequencesWithGaps()
        {
            byte[] info = Block("INFO", new byte[12], null, new byte[12]);
            var sdat = new SDAT(Sdat(Block("SYMB", Encoding.ASCII.GetBytes("SEQ_A\0"), null, Encoding.ASCII.GetBytes("SEQ_C\0")), info));

            Assert.Equal(new[] {true, false, true}, sdat.InfoBlock.SequenceInfos.Entries.Select(e => e != null));
            Assert.Equal(new[] {"SEQ_A", null, "SEQ_C"}, sdat.SymbolBlock.SequenceSymbols.Entries);
            Assert.Null(new SDAT(Sdat(null, info)).SymbolBlock);
        }
    }
}
