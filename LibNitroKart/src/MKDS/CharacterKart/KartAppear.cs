/*
 * Parses a table file that starts with an NKKT signature, a byte row count and a byte column
 * count, followed by rows × columns flag bytes. Write puts the header and the rows back in that
 * layout.
 */
using System.IO;
using System.Linq;
using LibEndianBinaryIO;
using LibEndianBinaryIO.Serialization;

namespace LibNitroKart.MKDS.CharacterKart
{
    public class KartAppear
    {
        public KartAppearHeader Header;

        public byte[][] UnlockFlags;

        public KartAppear(byte[] data)
        {
            using (var er = new EndianBinaryReaderEx(new MemoryStream(data), Endianness.LittleEndian))
            {
                Header = new KartAppearHeader(er);
                // Each count fits in a byte, so the table holds at most 255 × 255 flags. A header
                // of 8 rows and 12 columns is followed by 96 bytes.
                UnlockFlags = new byte[Header.RowCount][];
                for (int i = 0; i < UnlockFlags.Length; i++)
                {
                    UnlockFlags[i] = new byte[Header.ColumnCount];
                    for (int j = 0; j < Header.ColumnCount; j++)
                    {
                        UnlockFlags[i][j] = er.ReadByte();
                    }
                }
            }
        }

        public byte[] Write()
        {
            MemoryStream ms = new MemoryStream();
            EndianBinaryWriterEx ew = new EndianBinaryWriterEx(ms, Endianness.LittleEndian);
            Header.Write(ew);
            foreach (var cup in UnlockFlags)
            {
                // Only the first ColumnCount bytes of each row are written, and every row in the
                // array is written. The array's length must therefore match RowCount for the file
                // to read back.
                ew.Write(cup, 0, Header.ColumnCount);
            }
            byte[] data = ms.ToArray();
            ew.Close();
            return data;
        }

        public class KartAppearHeader
        {
            [BinaryStringSignature("NKKT"), BinaryFixedSize(4)]
            public string Signature;
            public byte RowCount;
            public byte ColumnCount;

            public KartAppearHeader(EndianBinaryReaderEx er)
            {
                er.ReadObject(this);
            }

            public void Write(EndianBinaryWriter ew)
            {
                ew.Write(Signature, System.Text.Encoding.ASCII, false);
                ew.Write(RowCount);
                ew.Write(ColumnCount);
            }
        }
    }
}
