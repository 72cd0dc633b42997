/*
 * Stand-in for the console's 3D model runtime (see README.md): reads the common headers of its
 * resource files, that is the file header with its block list, and the name dictionaries. Nothing
 * deeper is decoded.
 */
using System.IO;
using System.Text;
using LibNitro.IO;

namespace LibNitro.G3D.BinRes
{
    internal static class G3dFile
    {
        internal static bool HasSignature(byte[] data, int offset, string signature) =>
            data.Length >= offset + 4 && Encoding.ASCII.GetString(data, offset, 4) == signature;

        /// <summary>
        /// Checks the file's signature and returns the offset of its block that has the given
        /// signature, or -1 when it has none. The header holds the block count at 0x0E and the block
        /// offsets from 0x10.
        /// </summary>
        internal static int FindBlock(byte[] data, string fileSignature, string blockSignature)
        {
            if (data == null || !HasSignature(data, 0, fileSignature))
                throw new InvalidDataException("Not a " + fileSignature + " file.");
            int count = IOUtil.ReadU16LE(data, 0x0E);
            for (int i = 0; i < count; i++)
            {
                int offset = (int) IOUtil.ReadU32LE(data, 0x10 + i * 4);
                if (HasSignature(data, offset, blockSignature))
                    return offset;
            }
            return -1;
        }

        /// <summary>
        /// Reads a name dictionary: the entry count at +1, the entry table's offset at +6; the table
        /// holds its unit size, the names' offset and then one 32-bit offset a name.
        /// </summary>
        internal static string[] ReadNames(byte[] data, int dict, out int[] offsets)
        {
            int count = data[dict + 1];
            int entries = dict + IOUtil.ReadU16LE(data, dict + 6);
            int unit = IOUtil.ReadU16LE(data, entries);
            int names = entries + IOUtil.ReadU16LE(data, entries + 2);
            var result = new string[count];
            offsets = new int[count];
            for (int i = 0; i < count; i++)
            {
                offsets[i] = (int) IOUtil.ReadU32LE(data, entries + 4 + i * unit);
                result[i] = Encoding.ASCII.GetString(data, names + i * 16, 16).TrimEnd('\0');
            }
            return result;
        }
    }
}
