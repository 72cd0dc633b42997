/*
 * Stand-in for the outside binary reader/writer library (see README.md): the writer with the
 * console's fixed-point numbers, padding and object writing, the inverse of EndianBinaryReaderEx.
 */
using System;
using System.IO;
using System.Text;
using LibEndianBinaryIO.Serialization;
using LibFoundation.Math;

namespace LibEndianBinaryIO
{
    public class EndianBinaryWriterEx : EndianBinaryWriter
    {
        public EndianBinaryWriterEx(Stream baseStream, Endianness endianness = Endianness.LittleEndian)
            : base(baseStream, endianness) { }

        public void WriteFx16(float value) => Write((short) System.Math.Round(value * 4096f));

        public void WriteFx32(float value) => Write((int) System.Math.Round(value * 4096.0));

        public void WriteVecFx32(Vector3 value)
        {
            WriteFx32(value.X);
            WriteFx32(value.Y);
            WriteFx32(value.Z);
        }

        /// <summary>
        /// Writes fill bytes up to the next position that is a multiple of alignment.
        /// </summary>
        public void WritePadding(int alignment, byte fill)
        {
            while (BaseStream.Position % alignment != 0) Write(fill);
        }

        public void WriteObject(object source)
        {
            foreach (var member in ObjectMember.Of(source.GetType()))
                WriteValue(member, member.GetValue(source));
        }

        private void WriteValue(ObjectMember member, object value)
        {
            var fixedPoint = member.GetAttribute<BinaryFixedPointAttribute>();
            if (fixedPoint != null)
            {
                long raw = (long) System.Math.Round(Convert.ToDouble(value) * (1L << fixedPoint.FractionBits));
                switch (1 + fixedPoint.IntegerBits + fixedPoint.FractionBits)
                {
                    case 8: Write((sbyte) raw); return;
                    case 16: Write((short) raw); return;
                    case 32: Write((int) raw); return;
                    default: throw new NotSupportedException("Fixed-point numbers are 8, 16 or 32 bits wide.");
                }
            }
            if (value is Enum) value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            switch (value)
            {
                case string text:
                    var size = member.GetAttribute<BinaryFixedSizeAttribute>();
                    if (size != null) Write(Encoding.ASCII.GetBytes(text.PadRight(size.Size, '\0').Substring(0, size.Size)));
                    else Write(text, Encoding.ASCII);
                    return;
                case byte b: Write(b); return;
                case sbyte sb: Write(sb); return;
                case ushort us: Write(us); return;
                case short s: Write(s); return;
                case uint ui: Write(ui); return;
                case int i: Write(i); return;
                case float f: Write(f); return;
                case bool flag: Write((byte) (flag ? 1 : 0)); return;
                default: throw new NotSupportedException($"{member.Type.Name} members cannot be written.");
            }
        }
    }
}
