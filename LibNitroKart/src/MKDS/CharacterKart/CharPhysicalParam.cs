/*
 * Splits a little-endian file into 8-byte entries of two fixed-point values each and writes them
 * back in order. Each entry reads and writes itself through the serializer's attribute-driven
 * object routines.
 */
using System.IO;
using LibEndianBinaryIO;
using LibEndianBinaryIO.Serialization;

namespace LibNitroKart.MKDS.CharacterKart
{
    public class CharPhysicalParam
    {
        public CharacterEntry[] Entries;

        public CharPhysicalParam(byte[] data)
        {
            var ms = new MemoryStream(data);
            using (var er = new EndianBinaryReaderEx(ms, Endianness.LittleEndian))
            {
                // Entries are 8 bytes apart: a 96-byte file gives 12 entries, and a partial entry
                // at the end is dropped.
                Entries = new CharacterEntry[ms.Length / 8];
                for (int i = 0; i < Entries.Length; i++)
                {
                    Entries[i] = new CharacterEntry(er);
                }
            }
        }

        public byte[] Write()
        {
            var ms = new MemoryStream();
            var ew = new EndianBinaryWriterEx(ms, Endianness.LittleEndian);
            foreach (var entry in Entries)
            {
                entry.Write(ew);
            }
            var data = ms.ToArray();
            ew.Close();
            return data;
        }

        public class CharacterEntry
        {
            /// <summary>
            /// The value has 12 fraction bits and 19 integer bits; it and Weight together make up
            /// the 8-byte stride the constructor divides by, so their order and attributes fix the
            /// file layout.
            /// </summary>
            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Unknown { get; set; }

            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Weight { get; set; }

            public CharacterEntry(EndianBinaryReaderEx er)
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
