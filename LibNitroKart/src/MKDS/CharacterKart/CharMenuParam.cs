/*
 * Reads a little-endian file of 16-bit values into Weights and writes them back in the same order.
 */
using System.IO;
using LibEndianBinaryIO;

namespace LibNitroKart.MKDS.CharacterKart
{
    public class CharMenuParam
    {
        public ushort[] Weights;

        public CharMenuParam(byte[] data)
        {
            var ms = new MemoryStream(data);
            using (var er = new EndianBinaryReaderEx(ms, Endianness.LittleEndian))
            {
                // Length / 2 rounds down, so a 7-byte file gives three values and its last byte is
                // neither kept nor written back.
                Weights = new ushort[ms.Length / 2];
                for (int i = 0; i < Weights.Length; i++)
                {
                    Weights[i] = er.ReadUInt16();
                }
            }
        }

        public byte[] Write()
        {
            MemoryStream ms = new MemoryStream();
            EndianBinaryWriterEx ew = new EndianBinaryWriterEx(ms, Endianness.LittleEndian);
            foreach (ushort u in Weights)
            {
                ew.Write(u);
            }
            byte[] data = ms.ToArray();
            ew.Close();
            return data;
        }

    }
}
