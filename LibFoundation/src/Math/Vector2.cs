/*
 * Two-component float vector with value semantics; a tuple (x, y) converts to it.
 */
using System.ComponentModel;
using LibFoundation.ComponentModel;

namespace LibFoundation.Math
{
    [TypeConverter(typeof(ValueTypeTypeConverter))]
    public struct Vector2
    {
        public float X { get; set; }
        public float Y { get; set; }

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        [Browsable(false)]
        public float Length => (float) System.Math.Sqrt(X * X + Y * Y);

        /// <summary>
        /// Returns a copy scaled to length 1.
        /// </summary>
        public Vector2 Normalize() => new Vector2(X / Length, Y / Length);

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);

        public static implicit operator Vector2((float X, float Y) tuple) => new Vector2(tuple.X, tuple.Y);

        public override string ToString() => $"({X}, {Y})";
    }
}
