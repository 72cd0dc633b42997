/*
 * Stand-in for the outside binary reader/writer library (see README.md): the reader with the
 * console's fixed-point numbers (fx16 and fx32: 12 fraction bits), padding and object reading.
 */
using System;
using System.IO;
using System.Text;
using LibEndianBinaryIO.Serialization;
using LibFoundation.Math;

namespace LibEndianBinaryIO
{
    public class EndianBinaryReaderEx : EndianBinaryReader
    {
        public EndianBinaryReaderEx(Stream baseStream, Endianness endianness = Endianness.LittleEndian)
            : base(baseStream, endianness) { }

        public float ReadFx16() => ReadInt16() / 4096f;

        public float ReadFx32() => ReadInt32() / 4096f;

        public Vector3 ReadVecFx32() => new Vector3(ReadFx32(), ReadFx32(), ReadFx32());

        /// <summary>
        /// Skips to the next position that is a multiple of alignment.
        /// </summary>
        public void ReadPadding(int alignment)
        {
            long rest = BaseStream.Position % alignment;
            if (rest != 0) BaseStream.Position += alignment - rest;
        }

        /// <summary>
        /// Fills the target's public fields or read-write properties in declaration order, with no
        /// alignment between them.
        /// </summary>
        public void ReadObject(object target)
        {
            foreach (var member in ObjectMember.Of(target.GetType()))
                member.SetValue(target, ReadValue(member));
        }

        private object ReadValue(ObjectMember member)
        {
            var type = member.Type;
            var fixedPoint = member.GetAttribute<BinaryFixedPointAttribute>();
            if (fixedPoint != null)
            {
                long raw;
                switch (1 + fixedPoint.IntegerBits + fixedPoint.FractionBits)
                {
                    case 8: raw = ReadSByte(); break;
                    case 16: raw = ReadInt16(); break;
                    case 32: raw = ReadInt32(); break;
                    default: throw new NotSupportedException("Fixed-point numbers are 8, 16 or 32 bits wide.");
                }
                return Convert.ChangeType(raw / (double) (1L << fixedPoint.FractionBits), type);
            }
            if (type == typeof(string))
            {
                var size = member.GetAttribute<BinaryFixedSizeAttribute>();
                string value = size != null ? ReadString(Encoding.ASCII, size.Size).TrimEnd('\0') : ReadStringNT(Encoding.ASCII);
                var signature = member.GetAttribute<BinaryStringSignatureAttribute>();
                if (signature != null && value != signature.Signature)
                    throw new InvalidDataException($"Signature {signature.Signature} expected, {value} found.");
                return value;
            }
            if (type.IsEnum) return Enum.ToObject(type, ReadValue(Enum.GetUnderlyingType(type)));
            return ReadValue(type);
        }

        private object ReadValue(Type type)
        {
            if (type == typeof(byte)) return ReadByte();
            if (type == typeof(sbyte)) return ReadSByte();
            if (type == typeof(ushort)) return ReadUInt16();
            if (type == typeof(short)) return ReadInt16();
            if (type == typeof(uint)) return ReadUInt32();
            if (type == typeof(int)) return ReadInt32();
            if (type == typeof(float)) return ReadSingle();
            if (type == typeof(bool)) return ReadByte() != 0;
            throw new NotSupportedException($"{type.Name} members cannot be read.");
        }
    }
}
