/*
 * The project file of an image exported as a folder: <name>.nkproj beside arm9.bin and the data
 * folder. RomInfo keeps what a rebuild takes from the image besides the main program and the
 * files: the header, the main program's footer, the sub program, both overlay tables with the
 * overlays, and the banner. Byte arrays are written as base64 text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using LibNitro.Rom;

namespace LibNitroKart.MKDS.Rom
{
    [Serializable]
    [XmlRoot("EFEProject")]
    public class NDSProjectFile : ProjectFile
    {
        public class NDSRomInfo
        {
            public NDS.RomHeader Header;

            /// <summary>
            /// Null when the image has no footer after the main program.
            /// </summary>
            public NDS.NitroFooter NitroFooter;

            public byte[] SubRom;

            public byte[] MainOverlayTable;

            public byte[] SubOverlayTable;

            public List<byte[]> OverlayFiles;

            public byte[] Banner;

            public string Title;
        }

        public NDSRomInfo RomInfo { get; set; }

        /// <summary>
        /// Set when the archives were exported as *_arc folders.
        /// </summary>
        public bool UnpackedArchives { get; set; }

        public NDSProjectFile() { }

        public NDSProjectFile(string projectName) : base(projectName)
        {
            ProjectClass = typeof(NDSProjectFile).FullName;
        }

        /// <summary>
        /// Writes dir/name.nkproj, dir/arm9.bin and the image's file system below dir; with
        /// unpackArchives every .carc archive becomes a folder named with _arc.
        /// </summary>
        public static void Create(string name, NDS rom, string dir, bool unpackArchives)
        {
            var project = new NDSProjectFile(name)
            {
                UnpackedArchives = unpackArchives,
                RomInfo = new NDSRomInfo
                {
                    Header = rom.Header,
                    NitroFooter = rom.StaticFooter,
                    SubRom = rom.SubRom,
                    MainOverlayTable = rom.MainOverlayTable,
                    SubOverlayTable = rom.SubOverlayTable,
                    OverlayFiles = rom.OverlayFiles,
                    Banner = rom.Banner,
                    Title = rom.Title
                }
            };
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, name + ".nkproj"), project.Write());
            File.WriteAllBytes(Path.Combine(dir, "arm9.bin"), rom.MainRom);
            rom.ToFileSystem().Export(dir, unpackArchives);
        }
    }
}
