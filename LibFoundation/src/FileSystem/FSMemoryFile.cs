/*
 * File held wholly in memory; the array is stored as given, not copied.
 */
namespace LibFoundation.FileSystem
{
    public class FSMemoryFile : FSFile
    {
        private byte[] _contents;

        public override byte[] Contents
        {
            get => _contents;
            set => _contents = value;
        }

        /// <summary>
        /// Delete only detaches the entry from its parent.
        /// </summary>
        public override void Delete() => Parent.RemoveEntry(this);

        public FSMemoryFile(string name, FSDirectory parent, byte[] contents) : base(name, parent) => _contents = contents;
    }
}
