/*
 * Reads the AI parameter file as a fixed grid of 40 course entries, each holding four rows of nine
 * 32-bit fixed-point values, and writes the grid back in the same order. The file's length is not
 * consulted, so the reader always takes 40 × 4 × 9 × 4 = 5760 bytes from the start. MKDSRomCourse
 * picks one course entry by course id minus one and puts it back before writing the whole file.
 */
using System.IO;
using System.Linq;
using System.ComponentModel;
using LibEndianBinaryIO;
using LibFoundation.ComponentModel;

namespace LibNitroKart.MKDS.CharacterKart
{
    public class KartAIparam
    {
        /// <summary>
        /// The index is the course id minus one, as the course loader uses it. Write emits every
        /// slot, so the array must keep 40 entries for the file to read back.
        /// </summary>
        public CourseEntry[] CourseEntries { get; set; } = new CourseEntry[40];

        public KartAIparam(byte[] data)
        {
            var er = new EndianBinaryReaderEx(new MemoryStream(data), Endianness.LittleEndian);
            for (int i = 0; i < CourseEntries.Length; i++)
            {
                CourseEntries[i] = new CourseEntry(er);
            }
        }

        public byte[] Write()
        {
            MemoryStream ms = new MemoryStream();
            EndianBinaryWriterEx ew = new EndianBinaryWriterEx(ms, Endianness.LittleEndian);
            foreach (var entry in CourseEntries)
            {
                entry.Write(ew);
            }
            byte[] data = ms.ToArray();
            ew.Close();
            return data;
        }

        public class CourseEntry
        {
            /// <summary>
            /// Each course has four rows, read and written in array order. A row is 36 bytes, so a
            /// course entry spans 144 bytes.
            /// </summary>
            [EditorBrowsable(EditorBrowsableState.Advanced)]
            [TypeConverter(typeof(PrettyArrayConverter))]
            public CourseRow[] Items { get; set; } = new CourseRow[4];

            public CourseEntry(EndianBinaryReaderEx er)
            {
                for (int i = 0; i < Items.Length; i++)
                {
                    Items[i] = new CourseRow();
                    Items[i].Read(er);
                }
            }

            public void Write(EndianBinaryWriterEx ew)
            {
                foreach (var item in Items)
                {
                    item.Write(ew);
                }
            }
        }

        public class CourseRow
        {
            public float Unknown1 { get; set; }
            public float Unknown2 { get; set; }
            public float Unknown3 { get; set; }
            public float Unknown4 { get; set; }
            public float Unknown5 { get; set; }
            public float Unknown6 { get; set; }

            [Description("The Rival AI Aggressiveness towards the player")]
            public float RivalAggressiveness { get; set; }
            [Description("Distance maintained between each AI (from close to far)")]
            public float GroupControl { get; set; }
            public float CpuRubberBanding { get; set; }

            /// <summary>
            /// The field order here and in Write is the file's layout. The two must stay in step
            /// for a file that is read to be written back unchanged.
            /// </summary>
            public void Read(EndianBinaryReaderEx er)
            {
                Unknown1 = er.ReadFx32();
                Unknown2 = er.ReadFx32();
                Unknown3 = er.ReadFx32();
                Unknown4 = er.ReadFx32();
                Unknown5 = er.ReadFx32();
                Unknown6 = er.ReadFx32();
                RivalAggressiveness = er.ReadFx32();
                GroupControl = er.ReadFx32();
                CpuRubberBanding = er.ReadFx32();
            }

            public void Write(EndianBinaryWriterEx ew)
            {
                ew.WriteFx32(Unknown1);
                ew.WriteFx32(Unknown2);
                ew.WriteFx32(Unknown3);
                ew.WriteFx32(Unknown4);
                ew.WriteFx32(Unknown5);
                ew.WriteFx32(Unknown6);
                ew.WriteFx32(RivalAggressiveness);
                ew.WriteFx32(GroupControl);
                ew.WriteFx32(CpuRubberBanding);
            }
        }
    }
}
