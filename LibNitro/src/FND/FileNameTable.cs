/*
 * The file name table that cartridge images and NARC archives share. It starts with one 8-byte
 * record a folder (offset of the folder's name list, id of its first file, and the parent folder's
 * id, or for the root the number of folders), followed by the name lists: a length byte (files
 * below 0x80, folders with 0x80 added), the name, and for a folder its id (0xF000 + index); a zero
 * byte ends a list. A folder's files have consecutive ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LibFoundation.FileSystem;
using LibNitro.IO;

namespace LibNitro.FND
{
    internal static class FileNameTable
    {
        /// <summary>
        /// Builds a fresh in-memory tree rooted at "/", taking each file's bytes from getFile by id.
        /// </summary>
        public static FSMemoryDirectory Read(byte[] table, Func<int, byte[]> getFile)
        {
            var root = new FSMemoryDirectory("/", null);
            if (table.Length >= 8) ReadFolder(table, 0, root, getFile);
            return root;
        }

        private static void ReadFolder(byte[] table, int index, FSDirectory folder, Func<int, byte[]> getFile)
        {
            int pos = (int) IOUtil.ReadU32LE(table, index * 8);
            int fileId = IOUtil.ReadU16LE(table, index * 8 + 4);
            int kind;
            while ((kind = table[pos++]) != 0)
            {
                string name = Encoding.UTF8.GetString(table, pos, kind & 0x7F);
                pos += kind & 0x7F;
                if (kind < 0x80)
                {
                    new FSMemoryFile(name, folder, getFile(fileId++));
                    continue;
                }
                ReadFolder(table, IOUtil.ReadU16LE(table, pos) & 0xFFF, new FSMemoryDirectory(name, folder), getFile);
                pos += 2;
            }
        }

        /// <summary>
        /// Writes the table for a tree and adds its files' bytes to files in id order, the first
        /// having firstFileId. Folders and files are numbered depth first, a folder's files before
        /// its subfolders, as FSDirectory.GenerateIds numbers them.
        /// </summary>
        public static byte[] Build(FSDirectory root, int firstFileId, List<byte[]> files)
        {
            var folders = new List<FSDirectory>();
            CollectFolders(root, folders);
            var records = new BinaryWriter(new MemoryStream());
            var names = new BinaryWriter(new MemoryStream());
            int fileId = firstFileId;
            for (int i = 0; i < folders.Count; i++)
            {
                records.Write((uint) (folders.Count * 8 + names.BaseStream.Length));
                records.Write((ushort) fileId);
                records.Write((ushort) (i == 0 ? folders.Count : 0xF000 | folders.IndexOf(folders[i].Parent)));
                foreach (var file in folders[i].EnumerateFiles())
                {
                    WriteName(names, file.Name, 0);
                    files.Add(~file);
                    fileId++;
                }
                foreach (var folder in folders[i].EnumerateDirectories())
                {
                    WriteName(names, folder.Name, 0x80);
                    names.Write((ushort) (0xF000 | folders.IndexOf(folder)));
                }
                names.Write((byte) 0);
            }
            var result = new MemoryStream();
            records.BaseStream.Position = names.BaseStream.Position = 0;
            records.BaseStream.CopyTo(result);
            names.BaseStream.CopyTo(result);
            return result.ToArray();
        }

        private static void CollectFolders(FSDirectory folder, List<FSDirectory> folders)
        {
            folders.Add(folder);
            foreach (var child in folder.EnumerateDirectories()) CollectFolders(child, folders);
        }

        private static void WriteName(BinaryWriter writer, string name, int flag)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(name);
            writer.Write((byte) (bytes.Length | flag));
            writer.Write(bytes);
        }
    }
}
