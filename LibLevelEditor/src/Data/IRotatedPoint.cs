/*
 * A point that also faces a direction, given as Euler angles in degrees.
 */
using LibFoundation.Math;

namespace LibLevelEditor.Data
{
    public interface IRotatedPoint : IPoint
    {
        Vector3 Rotation { get; }
    }
}
