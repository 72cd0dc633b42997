/*
 * An entry placed at one position in the world.
 */
using LibFoundation.Math;

namespace LibLevelEditor.Data
{
    public interface IPoint
    {
        Vector3 Position { get; set; }
    }
}
