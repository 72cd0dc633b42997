/*
 * Abstract folder node of the in-memory tree. Subclasses supply storage through the enumerate,
 * add, remove and lookup members, and everything here is built on them. Slash-separated paths are
 * resolved one name at a time by recursing into child folders. CreateFromDisk mirrors a disk
 * folder as FSDiskDirectory nodes, while GenerateIds and GetFileById walk the tree depth first,
 * handling a folder's files before its subfolders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace LibFoundation.FileSystem
{
    public abstract class FSDirectory : FSEntry
    {
        [Flags]
        public enum CreationFlags
        {
            Linked = 1,
            ArcFolders = 2,
            FullPath = 4
        }

        public bool IsRoot => Parent == null;

        /// <summary>
        /// Counts every folder below this one, not itself: each child adds 1 plus its own total.
        /// </summary>
        public int TotalDirectoryCount => EnumerateDirectories().Sum(a => 1 + a.TotalDirectoryCount);

        public int TotalFileCount => EnumerateFiles().Count() + EnumerateDirectories().Sum(a => a.TotalFileCount);

        protected FSDirectory(string name, FSDirectory parent) : base(name, parent)
        {
        }

        public abstract IEnumerable<FSDirectory> EnumerateDirectories();

        public abstract IEnumerable<FSFile> EnumerateFiles();

        public abstract void AddEntry(FSEntry entry);

        public abstract bool RemoveEntry(FSEntry entry);

        public abstract bool ContainsEntry(FSEntry entry);

        public abstract FSEntry GetEntryByName(string name);

        public bool ContainsEntry(string name) => this[name] != null;

        /// <summary>
        /// Resolves a relative path. One leading slash is dropped, "../" moves to the parent (null
        /// at the root), and the first segment is looked up by name. The rest, still starting with
        /// "/", goes to that child folder: for "a/b", "a" is found here and "/b" is passed to
        /// folder a. An empty path, a missing name or a file in the middle of the path gives null.
        /// </summary>
        public FSEntry this[string path]
        {
            get
            {
                if (path.StartsWith("/")) path = path.Substring(1);
                if (path.Length == 0) return null;
                if(path.StartsWith("../")) return Parent?[path.Substring(2)];

                string name = path.Split('/')[0];

                var entry = GetEntryByName(name);
                if (entry == null) return null;

                if (path.Split('/').Length == 1) return entry;

                return (entry as FSDirectory)?[path.Substring(name.Length)];
            }
            set { }
        }

        /// <summary>
        /// Builds a tree from a disk folder, recursing into each subfolder. Each folder node is
        /// first made as a root whose DirPath is its full disk path, then renamed and hooked under
        /// its parent, so only the top node keeps the name "/". With ArcFolders, folders ending in
        /// "_arc" and ".narc" files are skipped. With Linked, files read and write the disk on use;
        /// otherwise their bytes are loaded now. With FullPath, the folder itself hangs under a new
        /// root by its own name, so "/data/x" finds data/x, and its files are linked.
        /// </summary>
        public static FSDirectory CreateFromDisk(string path, CreationFlags flags)
        {
            if (flags.HasFlag(CreationFlags.FullPath))
            {
                var root = new FSDiskDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)), "/", null);
                var folder = CreateFromDisk(path, (flags & ~CreationFlags.FullPath) | CreationFlags.Linked);
                folder.Parent = root;
                folder.Name = new DirectoryInfo(path).Name;
                root.AddEntry(folder);
                return root;
            }

            var current = new FSDiskDirectory(path, "/", null);
            
            var directoryInfo = new DirectoryInfo(path);
            foreach (var directory in directoryInfo.EnumerateDirectories())
            {
                if (flags.HasFlag(CreationFlags.ArcFolders) && directory.Name.EndsWith("_arc")) continue;
                var child = CreateFromDisk(directory.FullName, flags);
                child.Parent = current;
                child.Name = directory.Name;
                current.AddEntry(child);
            }

            foreach (var file in directoryInfo.EnumerateFiles())
            {
                if (flags.HasFlag(CreationFlags.ArcFolders) && file.Extension == ".narc") continue;
                // The file constructors add themselves to current, so the new objects need not be
                // kept.
                if (flags.HasFlag(CreationFlags.Linked)) new FSDiskFile(file.FullName, current);
                else new FSMemoryFile(file.Name, current, File.ReadAllBytes(file.FullName));
            }

            return current;
        }

        private void GenerateIds(ref int dirId, ref int fileId)
        {
            // Folders get 0xF000 OR-ed with a running folder count, and files get a separate
            // running count. For a root with two files and one subfolder holding one file,
            // starting from zero: root 0xF000, files 0 and 1, subfolder 0xF001, its file 2.
            Id = (ushort) (0xF000 | dirId++);
            foreach (var file in EnumerateFiles())
                file.Id = fileId++;
            foreach (var dir in EnumerateDirectories())
                dir.GenerateIds(ref dirId, ref fileId);
        }

        /// <summary>
        /// Counters are passed by ref so numbering continues across the whole tree instead of
        /// restarting in each subfolder.
        /// </summary>
        public void GenerateIds(int dirId = 0, int fileId = 0) => GenerateIds(ref dirId, ref fileId);

        /// <summary>
        /// Returns the first file with this id, or null if there is none; before GenerateIds every
        /// file's id is -1.
        /// </summary>
        public FSFile GetFileById(int id)
        {
            FSFile file = EnumerateFiles().FirstOrDefault(a => a.Id == id);
            if (file != null)
                return file;

            foreach (var dir in EnumerateDirectories())
                if ((file = dir.GetFileById(id)) != null)
                    return file;

            return null;
        }

        /// <summary>
        /// Folder nodes use the image key "folder" and file nodes their extension with its dot, so
        /// an attached image list picks icons by those keys; subfolders come before files.
        /// </summary>
        public TreeNode GetTreeNodes(bool getFiles)
        {
            var treeNode = new TreeNode(Name) {ImageKey = "folder", SelectedImageKey = "folder", Tag = this};

            foreach (var directory in EnumerateDirectories())
                treeNode.Nodes.Add(directory.GetTreeNodes(getFiles));

            if (getFiles)
            {
                foreach (var file in EnumerateFiles())
                    treeNode.Nodes.Add(new TreeNode(file.Name)
                        {ImageKey = System.IO.Path.GetExtension(file.Name), SelectedImageKey = System.IO.Path.GetExtension(file.Name), Tag = file});
            }

            return treeNode;
        }
    }
}
