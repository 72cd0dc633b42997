/*
 * A list of entries of one kind, such as one section of a course map. The editors change Entries
 * directly (add, remove, clear, reorder), and whoever writes the file reads it back from there.
 */
using System.Collections.Generic;

namespace LibLevelEditor.Data
{
    public class GameDataSection<T> where T : GameDataSectionEntry
    {
        public EntryList Entries { get; } = new EntryList();

        public T this[int index] => Entries[index];

        /// <summary>
        /// A list that also answers Contains for an untyped object, as render groups ask with the
        /// object of a selection: anything that is not a T is not in the list.
        /// </summary>
        public class EntryList : List<T>
        {
            public bool Contains(object obj) => obj is T entry && base.Contains(entry);
        }
    }
}
