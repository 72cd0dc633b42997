namespace LibNitro.IO
{
    /// <summary>
    /// Contains the required methods and operators to work with an individual file within an NSMB2 file system.
    /// </summary>
    public class SFSFile
    {
        /// <summary>
        /// The name of the file.
        /// </summary>
        public string FileName;

        /// <summary>
        /// The ID of the file, based on its index in the FAT.
        /// </summary>
        public int FileID;

        /// <summary>
        /// The raw data of the file.
        /// </summary>
        public byte[] Data;

        /// <summary>
        /// The directory that the file is contained in.
        /// </summary>
        public SFSDirectory Parent;

        /// <summary>
        /// Initializes a new instance of the File class.
        /// </summary>
        /// <param name="Id">
        /// The ID of the file, based on its index in the FAT.
        /// </param>
        /// <param name="Name">
        /// The name of the file.
        /// </param>
        public SFSFile(int Id, string Name, SFSDirectory Parent)
        {
            FileID = Id;
            FileName = Name;
            this.Parent = Parent;
        }

        /// <summary>
        /// Gets the full path of this file, including the root directory.
        /// </summary>
        /// <returns>A string containing the full path to this file, including the root directory.</returns>
        /// <remarks>This method assumes that the parent of this file is not null.</remarks>
        public override string ToString()
        {
            return Parent.ToString() + FileName;
        }
    }
}
