/*
 * Base of the course map's records: each record reads and writes its own fields, little-endian.
 * The bytes a record was read from are kept. Positions are fx32 numbers, which a float holds
 * exactly only below 4096 units, and some fields keep fewer bits than the file does (15-bit
 * colours, flags read as bool). So a record whose fields still write as they did when it was
 * read writes its original bytes, and an unchanged file is written back byte for byte.
 */
using System.IO;
using System.Linq;
using LibEndianBinaryIO;
using LibLevelEditor.Data;

namespace LibNitroKart.MKDS.NKM
{
    public abstract class NkmEntry : GameDataSectionEntry
    {
        private byte[] _readBytes;
        private byte[] _readBytesRewritten;

        protected abstract void Read(EndianBinaryReaderEx er);

        protected abstract void Write(EndianBinaryWriterEx ew);

        internal void ReadFrom(EndianBinaryReaderEx er)
        {
            long start = er.BaseStream.Position;
            Read(er);
            int length = (int) (er.BaseStream.Position - start);
            er.BaseStream.Position = start;
            _readBytes = er.ReadBytes(length);
            _readBytesRewritten = ToBytes();
        }

        internal void WriteTo(EndianBinaryWriterEx ew)
        {
            byte[] bytes = ToBytes();
            ew.Write(_readBytes != null && bytes.SequenceEqual(_readBytesRewritten) ? _readBytes : bytes);
        }

        private byte[] ToBytes()
        {
            var stream = new MemoryStream();
            Write(new EndianBinaryWriterEx(stream, Endianness.LittleEndian));
            return stream.ToArray();
        }
    }

    /// <summary>
    /// A block of the map file that writes itself with its four-letter name in front.
    /// </summary>
    internal interface INkmBlock
    {
        void WriteBlock(EndianBinaryWriterEx ew);
    }

    /// <summary>
    /// A list section: its name, the upper-cased class name (so "Ktp2" is "KTP2"), a u32 entry
    /// count, then the entries back to back.
    /// </summary>
    public abstract class NkmSection<T> : GameDataSection<T>, INkmBlock where T : NkmEntry, new()
    {
        internal void Read(EndianBinaryReaderEx er)
        {
            uint count = er.ReadUInt32();
            for (uint i = 0; i < count; i++)
            {
                var entry = new T();
                entry.ReadFrom(er);
                Entries.Add(entry);
            }
        }

        void INkmBlock.WriteBlock(EndianBinaryWriterEx ew)
        {
            ew.Write(System.Text.Encoding.ASCII.GetBytes(GetType().Name.ToUpper()));
            ew.Write((uint) Entries.Count);
            foreach (T entry in Entries) entry.WriteTo(ew);
        }
    }
}
