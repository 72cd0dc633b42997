/*
 * Three corner points of a triangle, as a collision plane yields it.
 */
namespace LibFoundation.Math
{
    public struct Triangle
    {
        public Vector3 PointA { get; }
        public Vector3 PointB { get; }
        public Vector3 PointC { get; }

        public Triangle(Vector3 pointA, Vector3 pointB, Vector3 pointC)
        {
            PointA = pointA;
            PointB = pointB;
            PointC = pointC;
        }
    }
}
