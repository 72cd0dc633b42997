/*
 * The frame shared by the console's 2D picture files (NCLR, NCGR, NSCR): a 16-byte header (the
 * four-letter magic as stored, byte-order mark 0xFEFF, version, file size, header size, block
 * count) followed by blocks, each a four-letter magic and a size that counts its own 8-byte header.
 * Blocks are kept as raw contents, so the ones this program does not edit are written back as read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LibNitro.IO;

namespace LibNitro.G2D
{
    internal class NitroFileFrame
    {
        readonly string _magic;
        readonly ushort _version;
        readonly List<KeyValuePair<string, byte[]>> _blocks = new List<KeyValuePair<string, byte[]>>();

        public NitroFileFrame(string magic, ushort version)
        {
            _magic = magic;
            _version = version;
        }

        public NitroFileFrame(byte[] file, string magic)
        {
            if (file.Length < 16 || Encoding.ASCII.GetString(file, 0, 4) != magic)
                throw new InvalidDataException($"Not a {magic} file");
            _magic = magic;
            _version = IOUtil.ReadU16LE(file, 6);
            int offset = IOUtil.ReadU16LE(file, 12);
            int count = IOUtil.ReadU16LE(file, 14);
            for (int i = 0; i < count && offset + 8 <= file.Length; i++)
            {
                int size = (int) IOUtil.ReadU32LE(file, offset + 4);
                var content = new byte[size - 8];
                Array.Copy(file, offset + 8, content, 0, content.Length);
                _blocks.Add(new KeyValuePair<string, byte[]>(Encoding.ASCII.GetString(file, offset, 4), content));
                offset += size;
            }
        }

        /// <summary>The contents of the first block with this magic, after its 8-byte header.</summary>
        public byte[] GetBlock(string magic)
        {
            foreach (var block in _blocks)
                if (block.Key == magic)
                    return block.Value;
            throw new InvalidDataException($"{_magic} file without a {magic} block");
        }

        /// <summary>Replaces the block with this magic, or adds it at the end.</summary>
        public void SetBlock(string magic, byte[] content)
        {
            int index = _blocks.FindIndex(b => b.Key == magic);
            if (index < 0)
                _blocks.Add(new KeyValuePair<string, byte[]>(magic, content));
            else
                _blocks[index] = new KeyValuePair<string, byte[]>(magic, content);
        }

        public byte[] Write()
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes(_magic));
            writer.Write((ushort) 0xFEFF);
            writer.Write(_version);
            writer.Write(0u);
            writer.Write((ushort) 16);
            writer.Write((ushort) _blocks.Count);
            foreach (var block in _blocks)
            {
                writer.Write(Encoding.ASCII.GetBytes(block.Key));
                writer.Write((uint) (block.Value.Length + 8));
                writer.Write(block.Value);
            }
            byte[] file = stream.ToArray();
            IOUtil.WriteU32LE(file, 8, (uint) file.Length);
            return file;
        }

        /// <summary>
        /// Builds a main block's contents: its kept field area (with the caller's fields already
        /// patched in), then the data, then whatever followed the data in the block as read.
        /// </summary>
        public static byte[] Join(byte[] head, byte[] data, byte[] tail)
        {
            var content = new byte[head.Length + data.Length + tail.Length];
            head.CopyTo(content, 0);
            data.CopyTo(content, head.Length);
            tail.CopyTo(content, head.Length + data.Length);
            return content;
        }

        /// <summary>Copies count bytes from offset, or fewer where the array ends first.</summary>
        public static byte[] Slice(byte[] source, int offset, int count)
        {
            count = Math.Max(0, Math.Min(count, source.Length - offset));
            var slice = new byte[count];
            Array.Copy(source, offset, slice, 0, count);
            return slice;
        }
    }
}
