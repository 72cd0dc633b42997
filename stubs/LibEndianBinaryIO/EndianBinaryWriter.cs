/*
 * Stand-in for the outside binary reader/writer library (see README.md): a BinaryWriter that
 * writes multi-byte numbers in the chosen byte order.
 */
using System;
using System.IO;
using System.Text;

namespace LibEndianBinaryIO
{
    public class EndianBinaryWriter : BinaryWriter
    {
        public Endianness Endianness { get; set; }

        public EndianBinaryWriter(Stream baseStream, Endianness endianness = Endianness.LittleEndian)
            : base(baseStream, Encoding.ASCII, false)
        {
            Endianness = endianness;
        }

        protected void WriteOrdered(byte[] data)
        {
            if ((Endianness == Endianness.BigEndian) == BitConverter.IsLittleEndian) Array.Reverse(data);
            base.Write(data);
        }

        public override void Write(short value) => WriteOrdered(BitConverter.GetBytes(value));
        public override void Write(ushort value) => WriteOrdered(BitConverter.GetBytes(value));
        public override void Write(int value) => WriteOrdered(BitConverter.GetBytes(value));
        public override void Write(uint value) => WriteOrdered(BitConverter.GetBytes(value));
        public override void Write(long value) => WriteOrdered(BitConverter.GetBytes(value));
        public override void Write(ulong value) => WriteOrdered(BitConverter.GetBytes(value));
        public override void Write(float value) => WriteOrdered(BitConverter.GetBytes(value));

        public void Write(short[] values, int index, int count) { for (int i = index; i < index + count; i++) Write(values[i]); }
        public void Write(ushort[] values, int index, int count) { for (int i = index; i < index + count; i++) Write(values[i]); }
        public void Write(int[] values, int index, int count) { for (int i = index; i < index + count; i++) Write(values[i]); }
        public void Write(uint[] values, int index, int count) { for (int i = index; i < index + count; i++) Write(values[i]); }

        /// <summary>
        /// Writes the characters with no length prefix, then a NUL byte when nullTerminate is set.
        /// </summary>
        public void Write(string value, Encoding encoding, bool nullTerminate = true)
        {
            base.Write(encoding.GetBytes(value));
            if (nullTerminate) base.Write((byte) 0);
        }
    }
}
