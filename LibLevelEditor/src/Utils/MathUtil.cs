/*
 * Small number helpers for the editors: clamping, angle units, rotating a point, powers of two.
 */
using LibFoundation.Math;

namespace LibLevelEditor.Utils
{
    public static class MathUtil
    {
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

        public static double DegToRad(double degrees) => degrees * System.Math.PI / 180.0;

        public static double RadToDeg(double radians) => radians * 180.0 / System.Math.PI;

        /// <summary>
        /// The smallest power of two that is at least value (1 for 0 or 1).
        /// </summary>
        public static int GetNearest2Power(int value)
        {
            int power = 1;
            while (power < value) power <<= 1;
            return power;
        }

        /// <summary>
        /// Wraps each angle, in degrees, into [-180, 180).
        /// </summary>
        public static void NormalizeRot(ref Vector3 rotation)
        {
            for (int i = 0; i < 3; i++)
                rotation[i] = (float) (((rotation[i] + 180) % 360 + 360) % 360 - 180);
        }

        /// <summary>
        /// Rotates a point about the origin by rotation (degrees) about X, then Y, then Z. A quarter
        /// turn about Y maps (x, y, z) to (z, y, -x).
        /// </summary>
        public static Vector3 RotatePoint(Vector3 point, Vector3 rotation)
        {
            double x = DegToRad(rotation.X), y = DegToRad(rotation.Y), z = DegToRad(rotation.Z);
            point = new Vector3(point.X,
                (float) (point.Y * System.Math.Cos(x) - point.Z * System.Math.Sin(x)),
                (float) (point.Y * System.Math.Sin(x) + point.Z * System.Math.Cos(x)));
            point = new Vector3((float) (point.X * System.Math.Cos(y) + point.Z * System.Math.Sin(y)),
                point.Y,
                (float) (-point.X * System.Math.Sin(y) + point.Z * System.Math.Cos(y)));
            return new Vector3((float) (point.X * System.Math.Cos(z) - point.Y * System.Math.Sin(z)),
                (float) (point.X * System.Math.Sin(z) + point.Y * System.Math.Cos(z)),
                point.Z);
        }
    }
}
