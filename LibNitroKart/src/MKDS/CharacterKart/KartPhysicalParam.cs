/*
 * Splits a little-endian file into 0x98-byte kart records and writes them back in order. The
 * serializer reads and writes each record from its declared properties. Most values are 32 bits
 * wide, either plain unsigned integers or fixed-point numbers with 12 fraction bits. The record's
 * layout is nothing but the order and types of its properties.
 */
using System.IO;
using System.Linq;
using LibEndianBinaryIO;
using LibEndianBinaryIO.Serialization;

namespace LibNitroKart.MKDS.CharacterKart
{
    public class KartPhysicalParam
    {
        public KartEntry[] Entries;

        public KartPhysicalParam(byte[] data)
        {
            var ms = new MemoryStream(data);
            using (var er = new EndianBinaryReaderEx(ms, Endianness.LittleEndian))
            {
                // 0x98 is 152 bytes, so a 5,624-byte file gives 37 records, and any leftover bytes
                // are dropped.
                Entries = new KartEntry[ms.Length / 0x98];
                for (int i = 0; i < Entries.Length; i++)
                {
                    Entries[i] = new KartEntry(er);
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

        public class KartEntry
        {
            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Unknown0 { get; set; }

            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Unknown1 { get; set; }
            
            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Unknown2 { get; set; }

            /// <summary>
            /// Three integer bits make this a 16-bit field. Together with MiniTurboFrames it fills
            /// 4 bytes, so TopSpeed starts at byte 16 of the record.
            /// </summary>
            [BinaryFixedPoint(fp: 12, i: 3)]
            public float Weight { get; set; }

            public ushort MiniTurboFrames { get; set; }
            
            [BinaryFixedPoint(fp: 12, i: 19)]
            public float TopSpeed { get; set; }

            /// <summary>
            /// AccelerationFactor and AccelerationFactor2 are raw unsigned integers, not
            /// fixed-point like AccelerationFactor3.
            /// </summary>
            public uint AccelerationFactor { get; set; }

            public uint AccelerationFactor2 { get; set; }

            [BinaryFixedPoint(fp: 12, i: 19)]
            public float AccelerationFactor3 { get; set; }

            public uint Unknown3 { get; set; }

            public uint Unknown4 { get; set; }

            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Unknown5 { get; set; }

            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Deceleration { get; set; }

            /// <summary>
            /// These two 16-bit fields sit together, which keeps Turning at byte 52.
            /// </summary>
            public ushort Handling { get; set; }
            public ushort Drift { get; set; }
            
            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Turning { get; set; }

            public uint Unknown6 { get; set; }

            public uint Unknown7 { get; set; }
            
            public uint Unknown8 { get; set; }
            
            public uint Unknown9 { get; set; }
            
            public uint Unknown10 { get; set; }
            
            public uint Unknown11 { get; set; }

            public uint Unknown12 { get; set; }

            public uint Unknown13 { get; set; }

            public uint Unknown14 { get; set; }

            public uint Unknown15 { get; set; }

            public uint Unknown16 { get; set; }

            public uint Unknown17 { get; set; }

            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Unknown18 { get; set; }
            
            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Unknown19 { get; set; }

            /// <summary>
            /// Offroad1 to Offroad4 occupy bytes 112 to 127 of the record.
            /// </summary>
            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Offroad1 { get; set; }

            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Offroad2 { get; set; }

            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Offroad3 { get; set; }

            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Offroad4 { get; set; }

            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Unknown21 { get; set; }
            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Unknown22 { get; set; }
            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Unknown23 { get; set; }
            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Unknown24 { get; set; }
            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Unknown25 { get; set; }
            [BinaryFixedPoint(fp: 12, i: 19)]
            public float Unknown26 { get; set; }

            /// <summary>
            /// Adding, removing or retyping any property moves the record size away from the 0x98
            /// stride the outer constructor divides by, and shifts every later field.
            /// </summary>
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
