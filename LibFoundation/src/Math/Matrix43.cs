/*
 * 4x3 matrix (four rows of three) kept as twelve values in row order, made from and read by
 * Matrix44.
 */
using System;

namespace LibFoundation.Math
{
    public struct Matrix43
    {
        private readonly float[] _values;

        public Matrix43(params float[] values)
        {
            if (values == null || values.Length != 12) throw new ArgumentException();
            _values = (float[]) values.Clone();
        }

        public float this[int index] => _values?[index] ?? 0;
    }
}
