/*
 * Memory folder that also records a disk path, joined onto the parent's path when there is a
 * parent.
 */
using System.IO;

namespace LibFoundation.FileSystem
{
    public class FSDiskDirectory : FSMemoryDirectory
    {
        public string DirPath { get; }

        public FSDiskDirectory(string path, string name, FSDiskDirectory parent) : base(name, parent) =>
            DirPath = parent != null ? System.IO.Path.Combine(parent.DirPath, path) : path;
    }
}
