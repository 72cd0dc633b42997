/*
 * Opens a whole cartridge image file, builds the region's MKDSARM9 from its main program and
 * exposes its file system as FSRoot. Save packs both back into the image and overwrites the same
 * path.
 */
using LibNitro.Rom;
using System;
using System.IO;

namespace LibNitroKart.MKDS.Rom
{
    public class MKDSRomFile : MKDS
    {
        #region Fields
        private readonly string _romPath;

        private readonly NDS _rom;
        #endregion

        /// <summary>
        /// The image as read, for exporting it as a project.
        /// </summary>
        public NDS Rom => _rom;

        #region Constructor
        public MKDSRomFile(string path)
        {
            _romPath = path;

            _rom = new NDS(File.ReadAllBytes(_romPath));

            // The game code picks the region: AMCP builds the EU variant and AMCE the US variant,
            // and a footer, when present, supplies the module parameters offset.
            switch (_rom.Header.GameCode)
            {
                case "AMCP":
                    if (_rom.StaticFooter != null)
                    {
                        ARM9 = new MKDSARM9(_rom.MainRom, _rom.Header.MainRamAddress, _rom.StaticFooter._start_ModuleParamsOffset, MKDSRegion.EU);
                    }
                    else
                    {
                        ARM9 = new MKDSARM9(_rom.MainRom, _rom.Header.MainRamAddress, MKDSRegion.EU);
                    }
                    break;
                case "AMCE":
                    if (_rom.StaticFooter != null)
                    {
                        ARM9 = new MKDSARM9(_rom.MainRom, _rom.Header.MainRamAddress, _rom.StaticFooter._start_ModuleParamsOffset, MKDSRegion.US);
                    }
                    else
                    {
                        ARM9 = new MKDSARM9(_rom.MainRom, _rom.Header.MainRamAddress, MKDSRegion.US);
                    }
                    break;
                case "AMCJ":
                    throw new Exception("Unsupported Region! (Japan)");
                default:
                    throw new Exception("Unknown Game Code! (" + _rom.Header.GameCode + ")");
            }

            // FSRoot is a separate tree; edits to it reach the image only through FromFileSystem
            // in Save.
            FSRoot = _rom.ToFileSystem();
            GameName = _rom.Title;
        }
        #endregion

        #region Methods
        public override void Save()
        {
            // The program bytes and file tree are put back into the NDS object first, because
            // Write assembles the new image from it.
            _rom.MainRom = ARM9.Write();
            _rom.FromFileSystem(FSRoot);

            byte[] newRom = _rom.Write();

            // Creating and closing the file first leaves it empty, then WriteAllBytes writes the
            // full image.
            File.Create(_romPath).Close();
            File.WriteAllBytes(_romPath, newRom);
        }
        #endregion
    }
}
