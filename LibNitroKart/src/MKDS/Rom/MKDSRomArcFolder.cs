/*
 * Project folder variant where each .carc archive appears as an already unpacked directory named
 * with _arc, so a.carc is found at a_arc; setting contents does nothing.
 */
using LibFoundation.FileSystem;
using System;

namespace LibNitroKart.MKDS.Rom
{
    public class MKDSRomArcFolder : MKDSRomFolder
    {
        #region Constructor
        public MKDSRomArcFolder(string romInfoPath) : base(romInfoPath)
        {

        }
        #endregion

        #region Methods
        public override FSDirectory GetArchiveContents(string arcPath) => FSRoot[arcPath.Replace(".carc", "_arc")] as FSDirectory;
        public override void SetArchiveContents(string arcPath, FSDirectory arcRoot) { }
        #endregion
    }
}
