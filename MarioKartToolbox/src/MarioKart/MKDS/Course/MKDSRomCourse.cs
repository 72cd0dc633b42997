/*
 * Reads one track from a game image by its index. The index selects the track's name entry in the
 * ARM9 code, and that name builds the paths of the main and texture archives. Map data and
 * collision are parsed from the main archive, and track settings come from the ARM9 code. The menu
 * preview picture comes from files chosen by the track's picture index. Save writes these back
 * along the same paths and then saves the image, so the image and index given to the constructor
 * are kept for the object's lifetime.
 */
using System;
using LibEbd;
using LibEndianBinaryIO;
using LibNitro;
using LibNitro.Archive;
using LibNitro.Cryptography;
using MarioKartToolbox.Helper;
using MarioKartToolbox.MarioKart.Common;
using MarioKartToolbox.MarioKart.MKDS.NKM;
using UTIL;
using LibNitro.Graphics;
using LibNitro.G2D;
using MarioKartToolbox.MarioKart.MKDS.Rom;
using MarioKartToolbox.MarioKart.MKDS.Rom.Resource;

namespace MarioKartToolbox.MarioKart.MKDS.Course
{
    public class MKDSRomCourse : MKDSCourse
    {
        private readonly Rom.MKDS _rom;
        private readonly int _id;
        private readonly string _name;

        /// <summary>
        /// The id picks both the ARM9 name entry and the picture index, and both archives must
        /// exist under the looked-up name or construction throws.
        /// </summary>
        public MKDSRomCourse(Rom.MKDS rom, int id)
        {
            _rom = rom;
            _id = id;

            // This name is the base of both archive paths and is reused unchanged by Save.
            _name = rom.ARM9.GetNTString(rom.ARM9.GetCourseNameEntry(id).NameAddress);

            try
            {				
                MainArchive = _rom.GetArchiveContents("/data/Course/" + _name + ".carc");
                TexArchive = _rom.GetArchiveContents("/data/Course/" + _name + "Tex.carc");
            }
            catch (Exception e)
            { throw new Exception(e.Message, e); }
            ARM9Data = new MKDSARM9CourseData(rom.ARM9, id);

            MapData = new NKMD(~MainArchive["course_map.nkm"]);

            Collision = new KCL(~MainArchive["course_collision.kcl"]);

            // A negative picture index means no preview picture is loaded, and the picture
            // properties stay unset.
            var a = rom.ARM9.GetCoursePictureForCourse(id);
            if (a >= 0)
            {
                try
                {
                    // Indices 0 to 15 use the nitro picture files, and 16 and up use the retro
                    // files renumbered from 0: index 3 gives nitro04, while index 17 becomes 1 and
                    // gives retro02.
                    if (a + 1 > 16)
                    {
                        a -= 16;
                        CoursePicturePalette = new NCLR(~_rom.FSRoot["/data/CupPicture/select_cup_retro" + (a+1).ToString("D2") + "_m_b.NCLR"]);
                        CoursePictureGraphics = new NCGR(~_rom.FSRoot["/data/CupPicture/select_cup_retro" + (a + 1).ToString("D2") + "_m_b.NCGR"]);
                        CoursePictureScreen = new NSCR(~_rom.FSRoot["/data/CupPicture/select_cup_retro" + (a + 1).ToString("D2") + "_m_picture.NSCR"]);
                    }
                    else
                    {
                        CoursePicturePalette = new NCLR(~_rom.FSRoot["/data/CupPicture/select_cup_nitro" + (a + 1).ToString("D2") + "_m_b.NCLR"]);
                        CoursePictureGraphics = new NCGR(~_rom.FSRoot["/data/CupPicture/select_cup_nitro" + (a + 1).ToString("D2") + "_m_b.NCGR"]);
                        CoursePictureScreen = new NSCR(~_rom.FSRoot["/data/CupPicture/select_cup_nitro" + (a + 1).ToString("D2") + "_m_picture.NSCR"]);
                    }
                }
                catch 
                {
                }
            }
        }

        public override void Save()
        {
            // The map is serialized into the main archive before that archive is stored, so edits
            // to MapData reach the image.
            MainArchive["course_map.nkm"] ^= MapData.Write();
            _rom.SetArchiveContents("/data/Course/" + _name + ".carc", MainArchive);
            _rom.SetArchiveContents("/data/Course/" + _name + "Tex.carc", TexArchive);

            // The same index-to-filename rule as in the constructor sends each picture back to the
            // file it came from.
            var a = _rom.ARM9.GetCoursePictureForCourse(_id);
            if (a >= 0)
            {
                try
                {
                    if (a + 1 > 16)
                    {
                        a -= 16;
                        _rom.FSRoot["/data/CupPicture/select_cup_retro" + (a + 1).ToString("D2") + "_m_b.NCLR"] ^= CoursePicturePalette.Write();
                        _rom.FSRoot["/data/CupPicture/select_cup_retro" + (a + 1).ToString("D2") + "_m_b.NCGR"] ^= CoursePictureGraphics.Write();
                        _rom.FSRoot["/data/CupPicture/select_cup_retro" + (a + 1).ToString("D2") + "_m_picture.NSCR"] ^= CoursePictureScreen.Write();
                    }
                    else 
                    {
                        _rom.FSRoot["/data/CupPicture/select_cup_nitro" + (a + 1).ToString("D2") + "_m_b.NCLR"] ^= CoursePicturePalette.Write();
                        _rom.FSRoot["/data/CupPicture/select_cup_nitro" + (a + 1).ToString("D2") + "_m_b.NCGR"] ^= CoursePictureGraphics.Write();
                        _rom.FSRoot["/data/CupPicture/select_cup_nitro" + (a + 1).ToString("D2") + "_m_picture.NSCR"] ^= CoursePictureScreen.Write();
                    }
                }
                catch
                {
                }
            }

            // Track settings go into the ARM9 code before the image is saved, so the saved image
            // includes them.
            ARM9Data.Write(_rom.ARM9, _id);
            _rom.Save();
        }

        public override byte[] GetRomFileDataByPath(string path)
        {
            // Returns the bytes of any file in the image's file system, looked up by its path.
            return ~_rom.FSRoot[path];
        }
    }
}
