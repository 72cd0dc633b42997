/*
 * Converts between a filesystem tree and a layout in which each LZ77-compressed NARC archive
 * (.carc) appears as a plain directory with an _arc suffix. Export writes to disk and can unpack
 * archives; PackArchives builds a new in-memory tree in which each _arc directory is rebuilt as a
 * compressed .carc file.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LibFoundation.FileSystem;
using LibNitro.FND;
using LibNitro.IO;

namespace LibNitroKart.MKDS.Rom {
    public static class FSDirectoryExtension {
        public static void Export(this FSDirectory root, string outPath, bool unpackArc = false) {
            ExtractDirectories(root, outPath, unpackArc);
        }

        /// <summary>
        /// A directory's own files are written one at a time, and only then are its subdirectories
        /// handed to parallel workers.
        /// </summary>
        private static void ExtractDirectories(FSDirectory dir, string outPath, bool unpackArc = false) {
            Directory.CreateDirectory(outPath + dir.Path);

            foreach (var fsFile in dir.EnumerateFiles())
                ExtractFile(fsFile, outPath, unpackArc);

            Parallel.ForEach(
                dir.EnumerateDirectories(),
                d => ExtractDirectories(d, outPath, unpackArc)
            );
        }

        private static void ExtractFile(FSFile file, string outPath, bool unpackArc = false) {
            var filePath = outPath + file.Path;

            // unpackArc is not passed on, so any .carc nested inside an unpacked archive is
            // written unchanged. Example: /data/Main2D.carc becomes the folder /data/Main2D_arc.
            if (unpackArc && file.Path.EndsWith(".carc")) {
                ExtractDirectories(
                    new NARC(LZ77.Decompress(~file)).ToFileSystem(),
                    outPath + file.Path.Replace(".carc", "_arc"));

                return;
            }

            File.WriteAllBytes(filePath, ~file);
        }

        public static FSDirectory PackArchives(this FSDirectory root) {
            var result = new FSMemoryDirectory("/", null);

            AddDirectories(result, root);

            return result;
        }

        private static void AddDirectories(FSDirectory parent, FSDirectory dir) {
            foreach (var d in dir.EnumerateDirectories().Where(x => !x.Name.EndsWith("_arc"))) {
                AddDirectories(new FSMemoryDirectory(d.Name, parent), d);
            }

            foreach (var f in dir.EnumerateFiles()) {
                new FSMemoryFile(f.Name, parent, ~f);
            }

            var carcDirs = dir.EnumerateDirectories().Where(x => x.Name.EndsWith("_arc"));
            var carcs = new ConcurrentDictionary<string, byte[]>(Environment.ProcessorCount * 2, carcDirs.Count());

            // Each worker builds its archive under its own parentless root, so the shared tree is
            // never changed concurrently.
            Parallel.ForEach(
                dir.EnumerateDirectories().Where(x => x.Name.EndsWith("_arc")),
                d => {
                    var ar = new FSMemoryDirectory("/", null);
                    AddDirectories(ar, d);
                    var b = LZ77.Compress(NARC.FromFileSystem(ar).Write());
                    var name = d.Name.Replace("_arc", ".carc");
                    carcs[name] = b;
                }
            );

            // The archives are added in name order, so the file order does not depend on which
            // worker finished first.
            foreach (var t in carcs.OrderBy(x => x.Key)) {
                new FSMemoryFile(t.Key, parent, t.Value);
            }
        }
    }
}
