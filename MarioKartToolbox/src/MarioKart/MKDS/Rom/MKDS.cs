/*
 * Base for a game image: it exposes the main code and the file tree, and converts packed archives
 * to and from directory trees.
 */
namespace MarioKartToolbox.MarioKart.MKDS.Rom {
    public abstract class MKDS {
        public MKDSARM9 ARM9 { get; protected set; }
        public LibFoundation.FileSystem.FSDirectory FSRoot { get; protected set; }
        /// <summary>
        /// Reads the file at arcPath, LZ77-decompresses it and parses the result as a NARC
        /// directory tree; SetArchiveContents reverses each step.
        /// </summary>
        public virtual LibFoundation.FileSystem.FSDirectory GetArchiveContents(string arcPath) => new LibNitro.FND.NARC(LibNitro.IO.LZ77.Decompress(~FSRoot[arcPath])).ToFileSystem();
        public virtual void SetArchiveContents(string arcPath, LibFoundation.FileSystem.FSDirectory arcRoot) => FSRoot[arcPath] ^= LibNitro.IO.LZ77.Compress(LibNitro.FND.NARC.FromFileSystem(arcRoot).Write());
        public abstract void Save();
    }
}
