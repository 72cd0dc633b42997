/*
 * NARC archive: a 16-byte header ("NARC", byte order mark, version, file size, header size, block
 * count), then three blocks. BTAF lists each file's start and end inside the image, BTNF is the
 * file name table with its folders, and GMIF is the image that holds the files, each starting on a
 * 4-byte boundary. No state is shared between instances, so archives may be handled in parallel.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using LibFoundation.FileSystem;
using LibNitro.IO;

namespace LibNitro.FND
{
    public class NARC
    {
        private readonly byte[] _nameTable;

        /// <summary>
        /// File contents by id.
        /// </summary>
        private readonly List<byte[]> _files;

        public NARC(byte[] data)
        {
            if (data.Length < 16 || Encoding.ASCII.GetString(data, 0, 4) != "NARC")
                throw new InvalidDataException("Not a NARC archive");
            int pos = IOUtil.ReadU16LE(data, 12), fatPos = 0, fileCount = 0, imagePos = 0;
            for (int i = IOUtil.ReadU16LE(data, 14); i > 0; i--)
            {
                int size = (int) IOUtil.ReadU32LE(data, pos + 4);
                switch (Encoding.ASCII.GetString(data, pos, 4))
                {
                    case "BTAF":
                        fileCount = IOUtil.ReadU16LE(data, pos + 8);
                        fatPos = pos + 12;
                        break;
                    case "BTNF":
                        _nameTable = IOUtil.ReadBytes(data, pos + 8, size - 8);
                        break;
                    case "GMIF":
                        imagePos = pos + 8;
                        break;
                }
                pos += size;
            }
            _files = new List<byte[]>();
            for (int i = 0; i < fileCount; i++)
            {
                int start = (int) IOUtil.ReadU32LE(data, fatPos + i * 8);
                int end = (int) IOUtil.ReadU32LE(data, fatPos + i * 8 + 4);
                _files.Add(IOUtil.ReadBytes(data, imagePos + start, end - start));
            }
        }

        private NARC(byte[] nameTable, List<byte[]> files)
        {
            _nameTable = nameTable;
            _files = files;
        }

        /// <summary>
        /// A new tree on every call: files are FSMemoryFiles holding copies of the archive's bytes.
        /// </summary>
        public FSDirectory ToFileSystem() => FileNameTable.Read(_nameTable ?? new byte[0], id => (byte[]) _files[id].Clone());

        public static NARC FromFileSystem(FSDirectory root)
        {
            var files = new List<byte[]>();
            byte[] nameTable = FileNameTable.Build(root, 0, files);
            return new NARC(nameTable, files);
        }

        public byte[] Write()
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("NARC"));
            writer.Write((ushort) 0xFFFE);
            writer.Write((ushort) 0x0100);
            writer.Write(0u);
            writer.Write((ushort) 16);
            writer.Write((ushort) 3);

            writer.Write(Encoding.ASCII.GetBytes("BTAF"));
            writer.Write((uint) (12 + _files.Count * 8));
            writer.Write((ushort) _files.Count);
            writer.Write((ushort) 0);
            uint offset = 0;
            foreach (var file in _files)
            {
                writer.Write(offset);
                writer.Write(offset + (uint) file.Length);
                offset = (offset + (uint) file.Length + 3) & ~3u;
            }

            writer.Write(Encoding.ASCII.GetBytes("BTNF"));
            writer.Write((uint) (8 + ((_nameTable.Length + 3) & ~3)));
            writer.Write(_nameTable);
            while (stream.Length % 4 != 0) stream.WriteByte(0xFF);

            writer.Write(Encoding.ASCII.GetBytes("GMIF"));
            writer.Write(8 + offset);
            foreach (var file in _files)
            {
                writer.Write(file);
                while (stream.Length % 4 != 0) stream.WriteByte(0xFF);
            }

            stream.Position = 8;
            writer.Write((uint) stream.Length);
            return stream.ToArray();
        }
    }
}
