/*
 * Folder whose child files and folders are kept together in one list, in insertion order.
 */
using System.Collections.Generic;
using System.Linq;

namespace LibFoundation.FileSystem
{
    public class FSMemoryDirectory : FSDirectory
    {
        private readonly List<FSEntry> _fsEntryList;

        public FSMemoryDirectory(string name, FSDirectory parent) : base(name, parent) => _fsEntryList = new List<FSEntry>();

        public override IEnumerable<FSDirectory> EnumerateDirectories() =>
            _fsEntryList.Where(a => a is FSDirectory).Select(a => (FSDirectory) a);

        public override IEnumerable<FSFile> EnumerateFiles() =>
            _fsEntryList.Where(a => a is FSFile).Select(a => (FSFile) a);

        /// <summary>
        /// Skips an entry already held by reference, but two different entries with the same name
        /// can both be added.
        /// </summary>
        public override void AddEntry(FSEntry entry)
        {
            if (ContainsEntry(entry)) return;
            _fsEntryList.Add(entry);
        }

        public override bool RemoveEntry(FSEntry entry) => _fsEntryList.Remove(entry);

        public override bool ContainsEntry(FSEntry entry) => _fsEntryList.Contains(entry);

        /// <summary>
        /// Matching ignores case by lowering both sides, and the first match in insertion order
        /// wins.
        /// </summary>
        public override FSEntry GetEntryByName(string name) => _fsEntryList.Find(a => a.Name.ToLower() == name.ToLower());
    }
}
