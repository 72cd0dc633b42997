/*
 * File entry whose bytes live only on disk: each read loads the whole file and each write replaces
 * it.
 */
using System.IO;

namespace LibFoundation.FileSystem
{
    public class FSDiskFile : FSFile
    {
        private readonly string _filePath;

        public override byte[] Contents
        {
            get => File.ReadAllBytes(_filePath);
            set
            {
                File.Create(_filePath).Close();
                File.WriteAllBytes(_filePath, value);
            }
        }

        public override void Delete()
        {
            Parent.RemoveEntry(this);
            File.Delete(_filePath);
        }

        /// <summary>
        /// Path.Combine returns the second argument when it is rooted, so a full path stays as
        /// given; the entry's name is the file-name part.
        /// </summary>
        public FSDiskFile(string filePath, FSDiskDirectory parent) : base(System.IO.Path.GetFileName(filePath), parent) =>
            _filePath = System.IO.Path.Combine(parent.DirPath, filePath);
    }
}
