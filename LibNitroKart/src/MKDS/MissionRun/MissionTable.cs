/*
 * Parses a mission table file and writes it back in the same layout: an NKMT header with 16-bit
 * row and column counts, then rows × columns mission id bytes. GetMissionLevel searches this grid
 * for a mission id.
 */
using LibEndianBinaryIO;
using LibEndianBinaryIO.Serialization;
using System.Collections.Generic;
using System.IO;

namespace LibNitroKart.MKDS.MissionRun
{
    public class MissionTable
    {
        public MissionTableHeader Header;
        public byte[][] Entries;

        public MissionTable(byte[] data)
        {
            using (var er = new EndianBinaryReaderEx(new MemoryStream(data), Endianness.LittleEndian))
            {
                Header = new MissionTableHeader(er);
                Entries = new byte[Header.RowCount][];
                // Each row is ColumnCount bytes. With the default 7 × 9 table, that is 63 id bytes
                // after the 8-byte header.
                for (int i = 0; i < Header.RowCount; i++)
                {
                    Entries[i] = er.ReadBytes(Header.ColumnCount);
                }
            }
        }

        public byte[] Write()
        {
            using (var ew = new EndianBinaryWriterEx(new MemoryStream(), Endianness.LittleEndian))
            {
                Header.Write(ew);
                foreach (var row in Entries)
                {
                    ew.Write(row, 0, Header.ColumnCount);
                }
                return (ew.BaseStream as MemoryStream)?.ToArray();
            }
        }

        /// <summary>
        /// Scans rows in order, and columns within each row, and returns the first match as a
        /// zero-based row (level) and column (subLevel). An id stored in row 2, column 4 gives
        /// level 2 and subLevel 4. Entries are bytes, so an id outside 0 to 255 never matches and
        /// throws KeyNotFoundException.
        /// </summary>
        public void GetMissionLevel(int missionId, out int level, out int subLevel)
        {
            for (int i = 0; i < Header.RowCount; i++)
            {
                for (int j = 0; j < Header.ColumnCount; j++)
                {
                    if (Entries[i][j] == missionId)
                    {
                        level = i;
                        subLevel = j;
                        return;
                    }
                }
            }
            throw new KeyNotFoundException("The mission id isn't assigned to any level in the mission table.");
        }

        public class MissionTableHeader
        {
            [BinaryStringSignature("NKMT"), BinaryFixedSize(4)]
            public string Signature = "NKMT";
            public ushort RowCount = 7;
            public ushort ColumnCount = 9;

            /// <summary>
            /// A new header keeps the NKMT signature and the 7 × 9 size set on the fields.
            /// </summary>
            public MissionTableHeader()
            {

            }

            public MissionTableHeader(EndianBinaryReaderEx er)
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
