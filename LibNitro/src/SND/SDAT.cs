/*
 * SDAT sound archive: read only, and only as far as the sound choices need it, i.e. the sequence
 * names from the SYMB block and the sequence records from the INFO block. The header holds
 * offset/size pairs of the SYMB (offset 0 when absent), INFO, FAT and FILE blocks from 0x10. Both
 * blocks start with eight offsets, one per record kind (sequences first), relative to the block; each
 * points at a count followed by that many offsets, where 0 marks an empty record.
 */
using System.IO;
using System.Text;
using LibNitro.IO;

namespace LibNitro.SND
{
    public class SDAT
    {
        public SDAT(byte[] data)
        {
            if (data.Length < 0x40 || Encoding.ASCII.GetString(data, 0, 4) != "SDAT")
                throw new InvalidDataException("Not an SDAT file");
            int symbOffset = (int) IOUtil.ReadU32LE(data, 0x10);
            if (symbOffset != 0)
                SymbolBlock = new SYMB(data, symbOffset);
            InfoBlock = new INFO(data, (int) IOUtil.ReadU32LE(data, 0x18));
        }

        /// <summary>Null when the archive has no symbol block.</summary>
        public SYMB SymbolBlock { get; }

        public INFO InfoBlock { get; }

        /// <summary>The records of one kind, in id order; an empty record is null.</summary>
        public class RecordList<T> where T : class
        {
            internal RecordList(byte[] data, int block, int kind, System.Func<int, T> read)
            {
                int list = block + (int) IOUtil.ReadU32LE(data, block + 8 + kind * 4);
                Entries = new T[IOUtil.ReadU32LE(data, list)];
                for (int i = 0; i < Entries.Length; i++)
                {
                    uint offset = IOUtil.ReadU32LE(data, list + 4 + i * 4);
                    Entries[i] = offset == 0 ? null : read(block + (int) offset);
                }
            }

            public T[] Entries { get; }
        }

        public class SYMB
        {
            internal SYMB(byte[] data, int block)
            {
                SequenceSymbols = new RecordList<string>(data, block, 0, offset =>
                {
                    int end = offset;
                    while (data[end] != 0)
                        end++;
                    return Encoding.ASCII.GetString(data, offset, end - offset);
                });
            }

            public RecordList<string> SequenceSymbols { get; }
        }

        public class INFO
        {
            internal INFO(byte[] data, int block)
            {
                SequenceInfos = new RecordList<SequenceInfo>(data, block, 0, offset => new SequenceInfo());
            }

            public RecordList<SequenceInfo> SequenceInfos { get; }

            /// <summary>
            /// A sequence record (12 bytes: file id, bank id, volume, priorities, player). Nothing
            /// here reads its fields; a non-null entry marks a sequence that exists.
            /// </summary>
            public class SequenceInfo
            {
            }
        }
    }
}
