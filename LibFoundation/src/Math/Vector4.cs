/*
 * Four-component float vector, the row type of Matrix44.
 */
using System;

namespace LibFoundation.Math
{
    /// <summary>
    /// Vector4 declares no constructor or operators, so a new value starts as all zeros and is
    /// filled in through its properties or the indexer.
    /// </summary>
    public struct Vector4
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float W { get; set; }

        /// <summary>
        /// Index 0 to 3 maps to X, Y, Z and W in that order. Any other index, negative ones
        /// included, throws IndexOutOfRangeException on both read and write.
        /// </summary>
        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return X;
                    case 1: return Y;
                    case 2: return Z;
                    case 3: return W;
                    default: throw new IndexOutOfRangeException();
                }
            }
            set
            {
                switch (index)
                {
                    case 0: X = value; return;
                    case 1: Y = value; return;
                    case 2: Z = value; return;
                    case 3: W = value; return;
                    default: throw new IndexOutOfRangeException();
                }
            }
        }
    }
}
