/*
 * Abstract file node whose subclasses decide where the bytes are kept and what Delete removes.
 */
namespace LibFoundation.FileSystem
{
    public abstract class FSFile : FSEntry
    {
        public abstract byte[] Contents { get; set; }

        public abstract void Delete();
        
        protected FSFile(string name, FSDirectory parent) : base(name, parent) {}
    }
}
