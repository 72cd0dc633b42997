/*
 * Base class for a loaded ROM. Subclasses fill ARM9, FSRoot and GameName and implement Save, and
 * the two helpers convert a .carc entry's LZ77-compressed NARC bytes to and from an FSDirectory.
 */
using LibFoundation.FileSystem;
using LibNitro.FND;
using LibNitro.IO;

namespace LibNitroKart.MKDS.Rom {
    public abstract class MKDS {
        public MKDSARM9 ARM9 { get; protected set; }
        public FSDirectory FSRoot { get; protected set; }
        public string GameName { get; protected set; }

        public abstract void Save();

        public virtual FSDirectory GetArchiveContents(string arcPath) {
            return new NARC(LZ77.Decompress(~FSRoot[arcPath])).ToFileSystem();
        }

        public virtual void SetArchiveContents(string arcPath, FSDirectory arcRoot) {
            FSRoot[arcPath] ^= LZ77.Compress(NARC.FromFileSystem(arcRoot).Write());
        }
    }
}
