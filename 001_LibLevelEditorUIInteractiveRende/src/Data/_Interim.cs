/*
 * Interim: the few LibLevelEditor.Data types that this part's own files need in order to build,
 * reduced to what they use. The full versions come with the course map work and replace this file.
 */
using System.Collections.Generic;
using LibFoundation.Math;

namespace LibLevelEditor.Data
{
    public abstract class GameDataSectionEntry
    {
    }

    public class GameDataSection<T> where T : GameDataSectionEntry, new()
    {
        public List<T> Entries { get; } = new List<T>();

        public T this[int index] => Entries[index];
    }

    public interface IPoint
    {
        Vector3 Position { get; set; }
    }

    public interface IRotatedPoint : IPoint
    {
        Vector3 Rotation { get; }
    }

    public interface ICollision
    {
        float GetYForPoint(Vector3 point);
    }
}
