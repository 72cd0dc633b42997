/*
 * Collision that render entities snap dragged points to.
 */
using LibFoundation.Math;

namespace LibLevelEditor.Data
{
    public interface ICollision
    {
        /// <summary>
        /// The height of the first ground surface straight below the point, or NaN when there is
        /// none.
        /// </summary>
        float GetYForPoint(Vector3 point);
    }
}
