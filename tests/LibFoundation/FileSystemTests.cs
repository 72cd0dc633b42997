/*
 * Tests for the in-memory and disk-backed file system trees. One test checks how paths resolve
 * from any folder, one checks the tree nodes built for display, and one checks that a tree built
 * from a disk folder reads from and writes to the real files. The in-memory entries are linked
 * only by the parent passed to each constructor, and the lookups rely on that link alone.
 */
using System.IO;
using System.Linq;
using LibFoundation.FileSystem;
using Xunit;

namespace Tests.LibFoundation
{
    public class FileSystemTests
    {
        [Fact]
        public void PathsResolveThroughFoldersAndParents()
        {
            var root = new FSMemoryDirectory("/", null);
            var data = new FSMemoryDirectory("data", root);
            var file = new FSMemoryFile("a.bin", data, new byte[] {1});

            // An absolute path resolves from the root down, and a path that starts with ".."
            // climbs from data back to the root first.
            Assert.Same(file, root["/data/a.bin"]);
            Assert.Same(file, data["../data/a.bin"]);
            // A path that continues past a file gives null, as does a name that no folder holds.
            Assert.Null(root["/data/a.bin/x"]);
            Assert.Null(root["/missing"]);
        }

        [Fact]
        public void TreeNodesCarryTheirEntries()
        {
            var root = new FSMemoryDirectory("/", null);
            var data = new FSMemoryDirectory("data", root);
            var file = new FSMemoryFile("a.carc", data, new byte[0]);

            // With the argument set to true, each node's Tag holds its entry, and each folder's
            // children are nested under its node.
            var node = root.GetTreeNodes(true);
            Assert.Same(root, node.Tag);
            Assert.Same(data, node.Nodes[0].Tag);
            Assert.Same(file, node.Nodes[0].Nodes[0].Tag);
        }

        [Fact]
        public void FullPathTreeKeepsTheFolderNameAndWritesToDisk()
        {
            string project = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(project, "data", "Course"));
            File.WriteAllBytes(Path.Combine(project, "data", "Course", "x.bin"), new byte[] {1, 2});
            try
            {
                // With FullPath, the root keeps the folder's own name, so paths start with
                // "/data/" rather than at the folder's contents.
                var root = FSDirectory.CreateFromDisk(Path.Combine(project, "data"), FSDirectory.CreationFlags.FullPath);
                var entry = root["/data/Course/x.bin"];
                // Applying ~ to an entry gives its bytes, here the two bytes written to disk
                // above.
                Assert.Equal(new byte[] {1, 2}, ~entry);

                // Applying ^= with a byte array replaces the file's contents on disk, as the read
                // that follows shows.
                entry ^= new byte[] {3};
                Assert.Equal(new byte[] {3}, File.ReadAllBytes(Path.Combine(project, "data", "Course", "x.bin")));
            }
            finally
            {
                // The random temporary folder is removed even when an assertion fails.
                Directory.Delete(project, true);
            }
        }
    }
}
