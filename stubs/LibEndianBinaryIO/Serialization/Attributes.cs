/*
 * Stand-in for the outside binary reader/writer library (see README.md): attributes that tell
 * ReadObject and WriteObject how a member is stored.
 */
using System;

namespace LibEndianBinaryIO.Serialization
{
    /// <summary>
    /// A signed fixed-point number of 1 + i + fp bits, fp of them fractional.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class BinaryFixedPointAttribute : Attribute
    {
        public int FractionBits { get; }
        public int IntegerBits { get; }

        public BinaryFixedPointAttribute(int fp, int i)
        {
            FractionBits = fp;
            IntegerBits = i;
        }
    }

    /// <summary>
    /// A string stored as exactly this many one-byte characters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class BinaryFixedSizeAttribute : Attribute
    {
        public int Size { get; }

        public BinaryFixedSizeAttribute(int size) => Size = size;
    }

    /// <summary>
    /// A string that must read as this signature.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class BinaryStringSignatureAttribute : Attribute
    {
        public string Signature { get; }

        public BinaryStringSignatureAttribute(string signature) => Signature = signature;
    }
}
