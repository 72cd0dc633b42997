/*
 * Loads a track from two separate files on disk: each file is read whole, LZ77-decompressed and
 * parsed as a NARC into a file tree.
 */
using System;
using System.IO;
using LibFoundation.FileSystem;
using LibNitro.FND;
using LibNitro.IO;

namespace MarioKartToolbox.MarioKart.MKDS.Course {
    public class MKDSIndividualCourse : MKDSCourse {
        private string mMainPath, mTexPath;

        public MKDSIndividualCourse(string MainPath, string TexPath) {
            mMainPath = MainPath;
            mTexPath = TexPath;
            
            MainArchive = new NARC(LZ77.Decompress(File.ReadAllBytes(MainPath))).ToFileSystem();
            TexArchive = new NARC(LZ77.Decompress(File.ReadAllBytes(TexPath))).ToFileSystem();

            // No main program code is loaded here, so callers must expect a null ARM9Data.
            ARM9Data = null;
            
        }
        
        public override void Save() {
            throw new NotSupportedException();
        }
    }
}
