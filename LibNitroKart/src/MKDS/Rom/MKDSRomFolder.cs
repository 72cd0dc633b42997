/*
 * Opens an unpacked project folder. It reads the XML project file for header data, loads arm9.bin
 * from the same folder into a region-specific MKDSARM9, and builds FSRoot from the data subfolder,
 * whose files are linked to the disk. Save writes arm9.bin back; file edits reach the disk as they
 * are made. Build writes a cartridge image from the project.
 */
using LibFoundation.FileSystem;
using LibNitro.Rom;
using System;
using System.IO;

namespace LibNitroKart.MKDS.Rom
{
    public class MKDSRomFolder : MKDS
    {
        #region Fields
        private readonly string _romFolderPath;

        private readonly string _romInfoPath;

        private readonly NDSProjectFile _ndsProjectFile;
        #endregion

        #region Constructor
        public MKDSRomFolder(string romInfoPath)
        {
            // All other paths are built from this folder with backslashes, so arm9.bin and the
            // data folder have to sit beside the project file.
            _romFolderPath = Path.GetDirectoryName(romInfoPath);

            _romInfoPath = romInfoPath;
            _ndsProjectFile = ProjectFile.FromByteArray<NDSProjectFile>(File.ReadAllBytes(romInfoPath));

            byte[] arm9bin;
            // Any read failure, not only a missing file, is reported with this one message.
            try
            {
                arm9bin = File.ReadAllBytes($"{_romFolderPath}\\arm9.bin");
            }
            catch {
                throw new Exception("arm9.bin file not found!");
            }

            // The region comes from the project file's header game code, chosen the same way as
            // for a full image.
            switch (_ndsProjectFile.RomInfo.Header.GameCode)
            {
                case "AMCP":
                    if (_ndsProjectFile.RomInfo.NitroFooter != null)
                    {
                        ARM9 = new MKDSARM9(arm9bin, _ndsProjectFile.RomInfo.Header.MainRamAddress, _ndsProjectFile.RomInfo.NitroFooter._start_ModuleParamsOffset, MKDSRegion.EU);
                    }
                    else
                    {
                        ARM9 = new MKDSARM9(arm9bin, _ndsProjectFile.RomInfo.Header.MainRamAddress, MKDSRegion.EU);
                    }
                    break;
                case "AMCE":
                    if (_ndsProjectFile.RomInfo.NitroFooter != null)
                    {
                        ARM9 = new MKDSARM9(arm9bin, _ndsProjectFile.RomInfo.Header.MainRamAddress, _ndsProjectFile.RomInfo.NitroFooter._start_ModuleParamsOffset, MKDSRegion.US);
                    }
                    else
                    {
                        ARM9 = new MKDSARM9(arm9bin, _ndsProjectFile.RomInfo.Header.MainRamAddress, MKDSRegion.US);
                    }
                    break;
                case "AMCJ":
                    throw new Exception("Unsupported Region! (Japan)");
                default:
                    throw new Exception($"Unknown Game Code! ({_ndsProjectFile.RomInfo.Header.GameCode})");
            }

            FSRoot = FSDirectory.CreateFromDisk($"{_romFolderPath}\\data", FSDirectory.CreationFlags.FullPath);
            GameName = _ndsProjectFile.RomInfo.Title;
        }
        #endregion

        #region Methods
        public override void Save()
        {
            // Overwrites arm9.bin with the program bytes, including all changes made through the
            // setters.
            File.WriteAllBytes($"{_romFolderPath}\\arm9.bin", ARM9.Write());
        }

        /// <summary>
        /// Writes a cartridge image of the project to the stream, packing *_arc folders back into
        /// their .carc archives.
        /// </summary>
        public void Build(Stream stream)
        {
            var info = _ndsProjectFile.RomInfo;
            var rom = new NDS
            {
                Header = info.Header,
                StaticFooter = info.NitroFooter,
                MainRom = ARM9.Write(),
                SubRom = info.SubRom,
                MainOverlayTable = info.MainOverlayTable,
                SubOverlayTable = info.SubOverlayTable,
                OverlayFiles = info.OverlayFiles,
                Banner = info.Banner
            };
            rom.FromFileSystem(FSRoot.PackArchives());
            byte[] image = rom.Write();
            stream.Write(image, 0, image.Length);
        }
        #endregion
    }
}
