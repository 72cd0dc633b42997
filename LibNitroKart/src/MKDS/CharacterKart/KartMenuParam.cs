/*
 * Splits a little-endian file into 12-byte entries of six 16-bit stats and writes them back in
 * order through the serializer's object routines.
 */
using System.IO;
using LibEndianBinaryIO;

namespace LibNitroKart.MKDS.CharacterKart
{
    public class KartMenuParam
    {
        public KartEntry[] Entries;

        public KartMenuParam(byte[] data)
        {
            using (var er = new EndianBinaryReaderEx(new MemoryStream(data), Endianness.LittleEndian))
            {
                // Six ushort properties make 12 bytes, so a 432-byte file gives 36 entries; any
                // leftover bytes are dropped.
                Entries = new KartEntry[data.Length / 12];
                for (int i = 0; i < Entries.Length; i++)
                {
                    Entries[i] = new KartEntry(er);
                }
            }
        }

        public byte[] Write()
        {
            MemoryStream ms = new MemoryStream();
            using (EndianBinaryWriterEx ew = new EndianBinaryWriterEx(ms, Endianness.LittleEndian))
            {
                foreach (var entry in Entries)
                {
                    entry.Write(ew);
                }
                // The bytes are taken inside the using block, before the writer is disposed.
                return ms.ToArray();
            }
        }

        public class KartEntry
        {
            /// <summary>
            /// The declaration order of these six properties is the byte order in the file, so
            /// reordering them changes what is read and written.
            /// </summary>
            public ushort Speed { get; set; }
            public ushort Acceleration { get; set; }
            public ushort Weight { get; set; }
            public ushort Handling { get; set; }
            public ushort Drift { get; set; }
            public ushort Items { get; set; }

            public KartEntry(EndianBinaryReaderEx er)
            {
                er.ReadObject(this);
            }

            public void Write(EndianBinaryWriterEx ew)
            {
                ew.WriteObject(this);
            }
        }
    }
}
