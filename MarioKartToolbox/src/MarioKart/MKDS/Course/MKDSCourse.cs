/*
 * Holds one loaded track's two archives, its entry from the main program code, map data, collision
 * and preview picture parts, with subclasses filling the protected-set members and deciding how
 * saving works. MKDSARM9CourseData copies one track id's global and local map coordinates and
 * music entry out of the main program code when built, and Write puts them back under an id.
 */
using LibFoundation.FileSystem;
using LibNitro.G2D;
using MarioKartToolbox.MarioKart.MKDS.NKM;
using MarioKartToolbox.MarioKart.MKDS.Rom;

namespace MarioKartToolbox.MarioKart.MKDS.Course {
    public abstract class MKDSCourse {
        public FSDirectory MainArchive { get; protected set; }
        public FSDirectory TexArchive { get; protected set; }
        public MKDSARM9CourseData ARM9Data { get; protected set; }
        public NKMD MapData { get; protected set; }
        public KCL Collision { get; protected set; }
        
        public NCLR CoursePicturePalette { get; set; }
        public NCGR CoursePictureGraphics { get; set; }
        public NSCR CoursePictureScreen { get; set; }

        /// <summary>
        /// The base class returns null for every path, so a subclass must override this before any
        /// caller can read files from it.
        /// </summary>
        public virtual byte[] GetRomFileDataByPath(string path) {
            return null;
        }

        public abstract void Save();
    }
    
    public class MKDSARM9CourseData {
        public MKDSARM9.SubMapCoords GlobalMapCoords { get; private set; }
        public MKDSARM9.SubMapCoords LocalMapCoords { get; private set; }
        public MKDSARM9.SequenceTableEntry SequenceTableEntry { get; private set; }

        public MKDSARM9CourseData(MKDSARM9 arm9, int id) {
            GlobalMapCoords = arm9.GetGlobalMapCoords(id);
            LocalMapCoords = arm9.GetLocalMapCoords(id);
            SequenceTableEntry = arm9.GetSequenceTableEntryForCourse(id);
        }

        public void Write(MKDSARM9 arm9, int id) {
            arm9.SetGlobalMapCoords(id,GlobalMapCoords);
            arm9.SetLocalMapCoords(id, LocalMapCoords); 
            // A track with no music entry read for it skips this call, leaving the stored entry in
            // the main program code unchanged.
            if(SequenceTableEntry != null)
                arm9.SetSequenceTableEntryForCourse(id,SequenceTableEntry);
        }
    }
}
