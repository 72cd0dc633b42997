/*
 * The program's start. With a path (an image or a project file, relative to the program's
 * folder) it opens that; with -b [project.xml] [output.nds] it builds an image from a project with
 * no window; with nothing it asks for a file and ends if the question is cancelled. The path last
 * opened is remembered for Reload.
 */
using System;
using System.IO;
using System.Windows.Forms;
using LibNitroKart.MKDS.Rom;
using MarioKartToolbox.Discord;
using MarioKartToolbox.UI.Main;

namespace MarioKartToolbox
{
    public static class Program
    {
        private static string _romPath;

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "-b")
                return Build(args.Length > 1 ? args[1] : "default.xml", args.Length > 2 ? args[2] : "output.nds");

            Application.EnableVisualStyles();
            MKDS rom;
            if (args.Length > 0)
                rom = ReloadRom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, args[0]));
            else if (!OpenRom(out rom))
                return 0;
            if (rom == null)
                return 1;

            RichPresenceManager.Initialize(rom.GameName);
            Application.Run(new RomMain(rom));
            return 0;
        }

        /// <summary>
        /// Builds an image from a project; an image as input is refused.
        /// </summary>
        private static int Build(string projectPath, string outputPath)
        {
            if (Path.GetExtension(projectPath).Equals(".nds", StringComparison.OrdinalIgnoreCase))
            {
                Console.Error.WriteLine("The ROM cannot be built from an NDS file.");
                return 1;
            }

            var project = (MKDSRomFolder) Open(projectPath);
            using (var stream = File.Create(outputPath))
                project.Build(stream);
            Console.WriteLine("ROM Built successfully!");
            return 0;
        }

        /// <summary>
        /// An .nds path opens the image; any other path is read as a project file.
        /// </summary>
        private static MKDS Open(string path)
        {
            // The project classes find arm9.bin and data beside the project file's folder.
            path = Path.GetFullPath(path);
            if (Path.GetExtension(path).Equals(".nds", StringComparison.OrdinalIgnoreCase))
                return new MKDSRomFile(path);
            var project = ProjectFile.FromByteArray<NDSProjectFile>(File.ReadAllBytes(path));
            return project.UnpackedArchives ? new MKDSRomArcFolder(path) : new MKDSRomFolder(path);
        }

        /// <summary>
        /// False when the question is cancelled; true otherwise, with a null rom when opening
        /// failed.
        /// </summary>
        public static bool OpenRom(out MKDS rom)
        {
            rom = null;
            using (var dialog = new OpenFileDialog {Filter = "ROM or project (*.nds;*.nkproj;*.xml)|*.nds;*.nkproj;*.xml|All files|*.*"})
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                rom = ReloadRom(dialog.FileName);
                return true;
            }
        }

        /// <summary>
        /// Opens path, or the path last opened when it is null; shows why and returns null when
        /// that fails.
        /// </summary>
        public static MKDS ReloadRom(string path = null)
        {
            path = path ?? _romPath;
            try
            {
                var rom = Open(path);
                _romPath = path;
                return rom;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }
    }
}
