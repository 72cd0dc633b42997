/*
 * Loads one course's editable data and, for courses read from a game image, writes all of it back.
 * MKDSIndividualCourse only opens a pair of LZ77-compressed NARC archives and cannot save.
 * MKDSRomCourse reads the course archives, the map and collision files, ARM9 table values, the
 * course-select picture, AI parameters, the staff ghost time and the rank times from the image.
 * Its Save puts the map and collision data into the main archive first, then stores the archives,
 * picture, ARM9 values, AI parameters and times. It saves the image last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LibFoundation.FileSystem;
using LibNitro.FND;
using LibNitro.G2D;
using LibNitro.IO;
using LibNitroKart.MKDS.CharacterKart;
using LibNitroKart.MKDS.Rom;
using NARC = LibNitro.FND.NARC;

namespace LibNitroKart.MKDS.Course
{
    /// <summary>
    /// Holds the three ARM9 table values for one course id. The constructor reads them, and Write
    /// stores them back under whatever id it is given.
    /// </summary>
    public class MKDSARM9CourseData
    {
        public MKDSARM9.SubMapCoords GlobalMapCoords { get; private set; }
        public MKDSARM9.SubMapCoords LocalMapCoords { get; private set; }
        public MKDSARM9.SequenceTableEntry SequenceTableEntry { get; private set; }

        public MKDSARM9CourseData(MKDSARM9 arm9, int id)
        {
            GlobalMapCoords = arm9.GetGlobalMapCoords(id);
            LocalMapCoords = arm9.GetLocalMapCoords(id);
            SequenceTableEntry = arm9.GetSequenceTableEntryForCourse(id);
        }

        public void Write(MKDSARM9 arm9, int id)
        {
            arm9.SetGlobalMapCoords(id, GlobalMapCoords);
            arm9.SetLocalMapCoords(id, LocalMapCoords);
            // A null sequence entry leaves the image's sequence table untouched, while both map
            // coordinate sets are always written.
            if (SequenceTableEntry != null)
            {
                arm9.SetSequenceTableEntryForCourse(id, SequenceTableEntry);
            }
        }
    }

    public abstract class MKDSCourse
    {
        /// <summary>
        /// Set by InvalidateCoursePicture. Save writes the course picture back only when this is
        /// true, so edits to the picture objects alone are not saved.
        /// </summary>
        protected bool _invalidatedCoursePicture = false;
        public abstract void Save();

        public int Id { get; protected set; }
        public string Name { get; protected set; }

        public FSDirectory MainArchive { get; protected set; }
        public FSDirectory TexArchive { get; protected set; }

        public MKDSARM9CourseData ARM9Data { get; protected set; }

        public NKM.NKMD MapData { get; protected set; }
        /// <summary>
        /// Keyed by file name inside the MissionRun directory. It is null when the course has no
        /// such files, and Save checks for that.
        /// </summary>
        public Dictionary<string, NKM.NKMD> MissionRunMapData { get; protected set; }
        public KCL Collision { get; protected set; }

        public void InvalidateCoursePicture()
        {
            _invalidatedCoursePicture = true;
        }

        public NCLR CoursePicturePalette { get; set; }
        public NCGR CoursePictureGraphics { get; set; }
        public NSCR CoursePictureScreen { get; set; }

        public KartAIparam.CourseEntry AIParameters { get; set; }
        public TimeSpan? StaffGhostTime { get; set; }

        /// <summary>
        /// The 50cc, 100cc and 150cc rank times, in that order; never null, zero when the image has
        /// none.
        /// </summary>
        public TimeSpan[] RankTimes { get; } = new TimeSpan[3];

        /// <summary>
        /// MKDSRomCourse overrides both lookups to read from its image; here both return null.
        /// </summary>
        public virtual byte[] GetRomFileDataByPath(string path)
        {
            return null;
        }

        public virtual FSDirectory GetRomArchiveContents(string path)
        {
            return null;
        }
    }

    public class MKDSIndividualCourse : MKDSCourse
    {
        private string _mainPath;
        private string _texPath;

        public MKDSIndividualCourse(string mainPath, string texPath)
        {
            _mainPath = mainPath;
            _texPath = texPath;
            // Each file is LZ77-decompressed, read as a NARC and turned into a directory tree.
            // Map, collision and the other course values are not loaded here.
            MainArchive = new NARC(LZ77.Decompress(File.ReadAllBytes(mainPath))).ToFileSystem();
            TexArchive = new NARC(LZ77.Decompress(File.ReadAllBytes(texPath))).ToFileSystem();
            ARM9Data = null;
        }

        public override void Save()
        {
            // Saving always throws NotSupportedException, whatever was edited.
            throw new NotSupportedException();
        }
    }

    public class MKDSRomCourse : MKDSCourse
    {
        private readonly Rom.MKDS _rom;
        private readonly string _internalName;

        /// <summary>
        /// Rank times: u32 milliseconds, three a course (50cc, 100cc, 150cc) from course id 1 on,
        /// beside and like staff_ghost_time.bin. The plainest reading of the settings screen's rank
        /// time tab; the file name and layout were not checked against a game image.
        /// </summary>
        private const string RankTimesPath = "/data/Ghost/rank_time.bin";

        /// <summary>
        /// Gives the byte offset of one rank time, with three 4-byte times per course and courses
        /// counted from id 1. For Id 2 and speedClass 1: ((2 − 1) × 3 + 1) × 4 = 16.
        /// </summary>
        private int RankTimeOffset(int speedClass) => ((Id - 1) * 3 + speedClass) * 4;

        /// <summary>
        /// The rank times file, or null when the image has none for this course.
        /// </summary>
        private byte[] ReadRankTimes()
        {
            byte[] data = ~_rom.FSRoot[RankTimesPath];
            // RankTimeOffset(3) is the end of this course's three times, so the file must hold all
            // three; Id 2 needs at least 24 bytes. Null data, a shorter file or Id 0 gives null.
            return Id > 0 && data?.Length >= RankTimeOffset(3) ? data : null;
        }

        public MKDSRomCourse(Rom.MKDS rom, int id)
        {
            _rom = rom;
            Id = id;
            // The internal name, read from the ARM9 at the course's name entry address, builds the
            // archive paths and is the fallback display name.
            _internalName = rom.ARM9.GetNTString(rom.ARM9.GetCourseNameEntry(id).NameAddress);

            try
            {
                Name = MKDSMessageFiles.GetCourseMessageById(id);
            }
            catch (KeyNotFoundException)
            {
                Name = _internalName;
            }

            try
            {
                MainArchive = _rom.GetArchiveContents($"/data/Course/{_internalName}.carc");
                TexArchive = _rom.GetArchiveContents($"/data/Course/{_internalName}Tex.carc");
            }
            catch (Exception e)
            {
                // Any archive failure surfaces as a plain exception that keeps its message and cause.
                throw new Exception(e.Message, e);
            }

            ARM9Data = new MKDSARM9CourseData(rom.ARM9, id);

            MapData = new NKM.NKMD(~MainArchive["course_map.nkm"]);
            // MissionRunMapData is created only when a MissionRun directory exists and holds at
            // least one file.
            if (MainArchive.ContainsEntry("MissionRun") && ((FSDirectory)MainArchive["MissionRun"]).TotalFileCount > 0)
            {
                MissionRunMapData = new Dictionary<string, NKM.NKMD>();
                foreach (var entry in ((FSDirectory)MainArchive["MissionRun"]).EnumerateFiles())
                {
                    MissionRunMapData.Add(entry.Name, new NKM.NKMD(~entry));
                }
            }

            Collision = new KCL(~MainArchive["course_collision.kcl"]);

            // A negative index skips the picture, and the three picture properties then stay null.
            var coursePicture = rom.ARM9.GetCoursePictureForCourse(id);
            if (coursePicture >= 0)
            {
                // Any failure while reading the picture is ignored, leaving whichever picture
                // parts were already set.
                try
                {
                    // Indices 0 to 15 name nitro files, and 16 and up name retro files counted
                    // again from 0. Both are written 1-based with two digits, so index 20 becomes
                    // select_cup_retro05.
                    if (coursePicture + 1 > 16)
                    {
                        coursePicture -= 16;
                        CoursePicturePalette = new NCLR(~_rom.FSRoot[$"/data/CupPicture/select_cup_retro{coursePicture + 1:D2}_m_b.NCLR"]);
                        CoursePictureGraphics = new NCGR(~_rom.FSRoot[$"/data/CupPicture/select_cup_retro{coursePicture + 1:D2}_m_b.NCGR"]);
                        CoursePictureScreen = new NSCR(~_rom.FSRoot[$"/data/CupPicture/select_cup_retro{coursePicture + 1:D2}_m_picture.NSCR"]);
                    }
                    else
                    {
                        CoursePicturePalette = new NCLR(~_rom.FSRoot[$"/data/CupPicture/select_cup_nitro{coursePicture + 1:D2}_m_b.NCLR"]);
                        CoursePictureGraphics = new NCGR(~_rom.FSRoot[$"/data/CupPicture/select_cup_nitro{coursePicture + 1:D2}_m_b.NCGR"]);
                        CoursePictureScreen = new NSCR(~_rom.FSRoot[$"/data/CupPicture/select_cup_nitro{coursePicture + 1:D2}_m_picture.NSCR"]);
                    }
                }
                catch { }
            }

            try
            {
                KartAIparam param = new KartAIparam(~_rom.GetArchiveContents("/data/KartModelMainA.carc")["kartAIparam.bin"]);
                // If reading fails for any reason, AIParameters stays null and Save leaves the
                // file alone.
                AIParameters = param.CourseEntries[Id - 1];
            }
            catch
            { }

            try
            {
                var staffTime = new StaffGhostTime(~_rom.FSRoot["/data/Ghost/staff_ghost_time.bin"]);
                // The staff time is stored in milliseconds at index Id − 1. On any failure
                // StaffGhostTime stays null and Save skips it.
                StaffGhostTime = TimeSpan.FromMilliseconds(staffTime.TrackTimes[Id - 1]);
            }
            catch (Exception)
            {
            }

            byte[] rankTimes = ReadRankTimes();
            // With no usable file the loop does not run, and all three times stay zero.
            for (int i = 0; rankTimes != null && i < RankTimes.Length; i++)
            {
                RankTimes[i] = TimeSpan.FromMilliseconds(IOUtil.ReadU32LE(rankTimes, RankTimeOffset(i)));
            }
        }

        public override void Save()
        {
            // The map, mission run and collision files are written into MainArchive before the
            // archive itself is stored, so the stored archive holds them.
            MainArchive["course_map.nkm"] ^= MapData.Write();
            if (MissionRunMapData != null)
            {
                foreach (var entry in MissionRunMapData)
                {
                    MainArchive[$"MissionRun/{entry.Key}"] ^= entry.Value.Write();
                }
            }
            MainArchive["course_collision.kcl"] ^= Collision.Write();
            _rom.SetArchiveContents($"/data/Course/{_internalName}.carc", MainArchive);
            _rom.SetArchiveContents($"/data/Course/{_internalName}Tex.carc", TexArchive);

            // The index rule is the same as in the constructor. Unlike loading, a failure here is
            // raised again with a message saying the picture could not be saved.
            var coursePicture = _rom.ARM9.GetCoursePictureForCourse(Id);
            if (_invalidatedCoursePicture && coursePicture >= 0)
            {
                try
                {
                    if (coursePicture + 1 > 16)
                    {
                        coursePicture -= 16;
                        _rom.FSRoot[$"/data/CupPicture/select_cup_retro{coursePicture + 1:D2}_m_b.NCLR"] ^= CoursePicturePalette.Write();
                        _rom.FSRoot[$"/data/CupPicture/select_cup_retro{coursePicture + 1:D2}_m_b.NCGR"] ^= CoursePictureGraphics.Write();
                        _rom.FSRoot[$"/data/CupPicture/select_cup_retro{coursePicture + 1:D2}_m_picture.NSCR"] ^= CoursePictureScreen.Write();
                    }
                    else
                    {
                        _rom.FSRoot[$"/data/CupPicture/select_cup_nitro{coursePicture + 1:D2}_m_b.NCLR"] ^= CoursePicturePalette.Write();
                        _rom.FSRoot[$"/data/CupPicture/select_cup_nitro{coursePicture + 1:D2}_m_b.NCGR"] ^= CoursePictureGraphics.Write();
                        _rom.FSRoot[$"/data/CupPicture/select_cup_nitro{coursePicture + 1:D2}_m_picture.NSCR"] ^= CoursePictureScreen.Write();
                    }
                }
                catch (Exception e)
                {
                    throw new Exception("The course picture could not be saved: " + e.Message, e);
                }
            }

            ARM9Data.Write(_rom.ARM9, Id);

            if (AIParameters != null)
            {
                var parameterArchive = _rom.GetArchiveContents("/data/KartModelMainA.carc");
                var param = new KartAIparam(~parameterArchive["kartAIparam.bin"]);
                // The file is read fresh from the image and only this course's entry is replaced,
                // so the other 39 entries keep their stored values.
                param.CourseEntries[Id - 1] = AIParameters;
                parameterArchive["kartAIparam.bin"] ^= param.Write();
                _rom.SetArchiveContents("/data/KartModelMainA.carc", parameterArchive);
            }

            if (StaffGhostTime != null)
            {
                var staffTime = new StaffGhostTime(~_rom.FSRoot["/data/Ghost/staff_ghost_time.bin"]);
                // The cast drops fractions of a millisecond. The file is rewritten only when the
                // value differs from the stored one.
                var milliseconds = (uint)StaffGhostTime.Value.TotalMilliseconds;
                if (staffTime.TrackTimes[Id - 1] != milliseconds)
                {
                    staffTime.TrackTimes[Id - 1] = milliseconds;
                    _rom.FSRoot["/data/Ghost/staff_ghost_time.bin"] ^= staffTime.Write();
                }
            }

            // Rank times are written back only where the image has the file.
            byte[] rankTimes = ReadRankTimes();
            if (rankTimes != null)
            {
                for (int i = 0; i < RankTimes.Length; i++)
                {
                    // Only this course's 12 bytes are overwritten in the freshly read file; the
                    // other courses' times are kept.
                    IOUtil.WriteU32LE(rankTimes, RankTimeOffset(i), (uint) RankTimes[i].TotalMilliseconds);
                }
                _rom.FSRoot[RankTimesPath] ^= rankTimes;
            }

            // The image is saved once, after every file and table above has been set.
            _rom.Save();
        }

        public override byte[] GetRomFileDataByPath(string path)
        {
            return ~_rom.FSRoot[path];
        }

        public override FSDirectory GetRomArchiveContents(string path)
        {
            return _rom.GetArchiveContents(path);
        }
    }
}
