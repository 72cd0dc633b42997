/*
 * Stand-in for the outside binary reader/writer library (see README.md): a BinaryReader that reads
 * multi-byte numbers in the chosen byte order.
 */
using System;
using System.IO;
using System.Text;

namespace LibEndianBinaryIO
{
    public class EndianBinaryReader : BinaryReader
    {
        public Endianness Endianness { get; set; }

        public EndianBinaryReader(Stream baseStream, Endianness endianness = Endianness.LittleEndian)
            : base(baseStream, Encoding.ASCII, false)
        {
            Endianness = endianness;
        }

        protected byte[] ReadOrdered(int count)
        {
            byte[] data = ReadBytes(count);
            if (data.Length != count) throw new EndOfStreamException();
            if ((Endianness == Endianness.BigEndian) == BitConverter.IsLittleEndian) Array.Reverse(data);
            return data;
        }

        public override short ReadInt16() => BitConverter.ToInt16(ReadOrdered(2), 0);
        public override ushort ReadUInt16() => BitConverter.ToUInt16(ReadOrdered(2), 0);
        public override int ReadInt32() => BitConverter.ToInt32(ReadOrdered(4), 0);
        public override uint ReadUInt32() => BitConverter.ToUInt32(ReadOrdered(4), 0);
        public override long ReadInt64() => BitConverter.ToInt64(ReadOrdered(8), 0);
        public override ulong ReadUInt64() => BitConverter.ToUInt64(ReadOrdered(8), 0);
        public override float ReadSingle() => BitConverter.ToSingle(ReadOrdered(4), 0);

        public short[] ReadInt16s(int count) => ReadArray(count, ReadInt16);
        public ushort[] ReadUInt16s(int count) => ReadArray(count, ReadUInt16);
        public int[] ReadInt32s(int count) => ReadArray(count, ReadInt32);
        public uint[] ReadUInt32s(int count) => ReadArray(count, ReadUInt32);

        protected static T[] ReadArray<T>(int count, Func<T> read)
        {
            var result = new T[count];
            for (int i = 0; i < count; i++) result[i] = read();
            return result;
        }

        /// <summary>
        /// Reads exactly count characters of one byte each.
        /// </summary>
        public string ReadString(Encoding encoding, int count) => encoding.GetString(ReadBytes(count));

        /// <summary>
        /// Reads bytes up to a NUL byte, which is consumed but not returned.
        /// </summary>
        public string ReadStringNT(Encoding encoding)
        {
            var bytes = new MemoryStream();
            int b;
            while ((b = ReadByte()) != 0) bytes.WriteByte((byte) b);
            return encoding.GetString(bytes.ToArray());
        }
    }
}
