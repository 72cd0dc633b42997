/*
 * 3x4 matrix (three rows of four) kept as twelve values in row order, read by Matrix44.
 */
using System;

namespace LibFoundation.Math
{
    public struct Matrix34
    {
        private readonly float[] _values;

        public Matrix34(params float[] values)
        {
            if (values == null || values.Length != 12) throw new ArgumentException();
            _values = (float[]) values.Clone();
        }

        public float this[int index] => _values?[index] ?? 0;
    }
}
