/*
 * BMG message file ("MESGbmg1"): a 0x20-byte header (magic, file size, block count, text
 * encoding), then blocks padded to 32 bytes. INF1 holds one entry a message (offset of its text
 * in DAT1, then attribute bytes), DAT1 holds the texts as zero-ended UTF-16. The encoding byte is
 * kept, not read: the glyphs the callers look for, such as \uE037, point to UTF-16 (not checked
 * against a game image). Other blocks (such as MID1, message ids) are kept as read. In a text, the
 * character 0x1A starts an escape sequence whose next byte is its whole length in bytes; BMGMessage
 * shows it as "[#" + those bytes from the length byte on in hex + "]", e.g. "[#080104002A00]".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace LibNitro.IO
{
    public class BMG
    {
        public class BMGMessage
        {
            private readonly string _text;

            /// <summary>
            /// The INF1 entry's bytes after the text offset; null gives zeros.
            /// </summary>
            public byte[] Attributes;

            public BMGMessage(string text)
            {
                _text = text;
            }

            public override string ToString() => _text;

            internal static BMGMessage Read(byte[] data, int pos)
            {
                var text = new StringBuilder();
                char c;
                while ((c = (char) IOUtil.ReadU16LE(data, pos)) != 0)
                {
                    if (c != 0x1A)
                    {
                        text.Append(c);
                        pos += 2;
                        continue;
                    }
                    int length = data[pos + 2];
                    text.Append("[#").Append(BitConverter.ToString(data, pos + 2, length - 2).Replace("-", "")).Append(']');
                    pos += length;
                }
                return new BMGMessage(text.ToString());
            }

            internal void Write(BinaryWriter writer)
            {
                for (int i = 0; i < _text.Length; i++)
                {
                    int close = _text.IndexOf(']', i);
                    if (string.CompareOrdinal(_text, i, "[#", 0, 2) != 0 || close < 0)
                    {
                        writer.Write((ushort) _text[i]);
                        continue;
                    }
                    writer.Write((ushort) 0x1A);
                    for (int j = i + 2; j < close; j += 2) writer.Write(Convert.ToByte(_text.Substring(j, 2), 16));
                    i = close;
                }
                writer.Write((ushort) 0);
            }
        }

        private readonly byte[] _header;

        private readonly ushort _entrySize;

        /// <summary>
        /// The INF1 word after the entry size, kept as read.
        /// </summary>
        private readonly uint _infoUnknown;

        private readonly List<byte[]> _otherBlocks = new List<byte[]>();

        public List<BMGMessage> Messages { get; } = new List<BMGMessage>();

        public BMG(byte[] data)
        {
            if (data.Length < 0x20 || Encoding.ASCII.GetString(data, 0, 8) != "MESGbmg1")
                throw new InvalidDataException("Not a BMG message file");
            _header = IOUtil.ReadBytes(data, 0, 0x20);
            int pos = 0x20, info = 0, text = 0;
            for (uint i = IOUtil.ReadU32LE(data, 12); i > 0; i--)
            {
                int size = (int) IOUtil.ReadU32LE(data, pos + 4);
                switch (Encoding.ASCII.GetString(data, pos, 4))
                {
                    case "INF1":
                        info = pos;
                        break;
                    case "DAT1":
                        text = pos + 8;
                        break;
                    default:
                        _otherBlocks.Add(IOUtil.ReadBytes(data, pos, size));
                        break;
                }
                pos += size;
            }
            _entrySize = IOUtil.ReadU16LE(data, info + 10);
            _infoUnknown = IOUtil.ReadU32LE(data, info + 12);
            for (int i = 0; i < IOUtil.ReadU16LE(data, info + 8); i++)
            {
                int entry = info + 16 + i * _entrySize;
                var message = BMGMessage.Read(data, text + (int) IOUtil.ReadU32LE(data, entry));
                message.Attributes = IOUtil.ReadBytes(data, entry + 4, _entrySize - 4);
                Messages.Add(message);
            }
        }

        public byte[] Write()
        {
            var texts = new BinaryWriter(new MemoryStream());
            var info = new BinaryWriter(new MemoryStream());
            info.Write(Encoding.ASCII.GetBytes("INF1"));
            info.Write(0u);
            info.Write((ushort) Messages.Count);
            info.Write(_entrySize);
            info.Write(_infoUnknown);
            foreach (var message in Messages)
            {
                info.Write((uint) texts.BaseStream.Length);
                info.Write((message.Attributes ?? new byte[0]).Concat(new byte[_entrySize]).Take(_entrySize - 4).ToArray());
                message.Write(texts);
            }
            var text = new BinaryWriter(new MemoryStream());
            text.Write(Encoding.ASCII.GetBytes("DAT1"));
            text.Write(0u);
            text.Write(((MemoryStream) texts.BaseStream).ToArray());

            var blocks = new[] { Block(info), Block(text) }.Concat(_otherBlocks).ToList();
            var file = new MemoryStream();
            file.Write(_header, 0, _header.Length);
            foreach (var block in blocks) file.Write(block, 0, block.Length);
            byte[] result = file.ToArray();
            IOUtil.WriteU32LE(result, 8, (uint) result.Length);
            IOUtil.WriteU32LE(result, 12, (uint) blocks.Count);
            return result;
        }

        /// <summary>
        /// Pads a block to 32 bytes and stores its size after the magic.
        /// </summary>
        private static byte[] Block(BinaryWriter writer)
        {
            while (writer.BaseStream.Length % 32 != 0) writer.Write((byte) 0);
            byte[] block = ((MemoryStream) writer.BaseStream).ToArray();
            IOUtil.WriteU32LE(block, 4, (uint) block.Length);
            return block;
        }
    }
}
