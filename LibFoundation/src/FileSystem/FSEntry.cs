/*
 * Base of every tree node, holding a name, a parent link and an id that stays -1 until numbered;
 * creating an entry with a parent adds it to that parent.
 */
namespace LibFoundation.FileSystem
{
    public abstract class FSEntry
    {
        public int Id { get; set; }
        public FSDirectory Parent { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Joins names up to the root, so a root named "/" yields "/a/b" rather than "//a/b".
        /// </summary>
        public string Path
        {
            get
            {
                if (Parent == null)
                    return Name;
                string parentPath = Parent.Path;
                return parentPath + (parentPath == "/" ? Name : "/" + Name);
            }
        }

        protected FSEntry(string name, FSDirectory parent)
        {
            Id = -1;
            Name = name;
            Parent = parent;
            Parent?.AddEntry(this);
        }

        /// <summary>
        /// ~entry reads a file's bytes, or null for a folder; entry ^ bytes writes them and returns
        /// the entry.
        /// </summary>
        public static byte[] operator ~(FSEntry entry) => (entry as FSFile)?.Contents;

        public static FSEntry operator ^(FSEntry entry, byte[] newContent)
        {
            var fsFile = entry as FSFile;
            if (fsFile != null)
                fsFile.Contents = newContent;
            return entry;
        }
    }
}
