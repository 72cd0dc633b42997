/*
 * Three-component float vector with value semantics. X, Y and Z are properties so a property grid
 * can rebuild the value through ValueTypeTypeConverter, which also reads the text "(x, y, z)" that
 * ToString gives; a tuple (x, y, z) converts to it.
 */
using System;
using System.ComponentModel;
using LibFoundation.ComponentModel;

namespace LibFoundation.Math
{
    [TypeConverter(typeof(ValueTypeTypeConverter))]
    public struct Vector3
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        public Vector3(float xyz) : this(xyz, xyz, xyz) { }

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return X;
                    case 1: return Y;
                    case 2: return Z;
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
                    default: throw new IndexOutOfRangeException();
                }
            }
        }

        [Browsable(false)]
        public float Length => (float) System.Math.Sqrt(Dot(this));

        public float Dot(Vector3 other) => X * other.X + Y * other.Y + Z * other.Z;

        /// <summary>
        /// Returns a copy scaled to length 1; this vector is left as it is.
        /// </summary>
        public Vector3 Normalize() => this / Length;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3 operator -(Vector3 a, float b) => new Vector3(a.X - b, a.Y - b, a.Z - b);
        public static Vector3 operator *(Vector3 a, Vector3 b) => new Vector3(a.X * b.X, a.Y * b.Y, a.Z * b.Z);
        public static Vector3 operator *(Vector3 a, float b) => new Vector3(a.X * b, a.Y * b, a.Z * b);
        public static Vector3 operator *(float a, Vector3 b) => b * a;
        public static Vector3 operator /(Vector3 a, float b) => new Vector3(a.X / b, a.Y / b, a.Z / b);

        public static implicit operator Vector3((float X, float Y, float Z) tuple) => new Vector3(tuple.X, tuple.Y, tuple.Z);

        public override string ToString() => $"({X}, {Y}, {Z})";
    }
}
