/*
 * The program's start: the headless build from a project with -b, and the main window filled
 * from the sample image.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LibNitroKart.MKDS.Rom;
using MarioKartToolbox;
using MarioKartToolbox.UI.Main;
using Xunit;

namespace Tests.Toolbox
{
    /// <summary>
    /// Each test works in its own temporary directory that holds sample.nds; the tests change the
    /// current directory, and Dispose puts it back.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Taken at construction so Dispose can restore it after a test changes it.
        /// </summary>
        private readonly string _currentDirectory = Environment.CurrentDirectory;

        public ProgramTests()
        {
            Directory.CreateDirectory(_dir);
            File.WriteAllBytes(Path.Combine(_dir, "sample.nds"), SampleImage.Build());
        }

        public void Dispose()
        {
            // Restored before the delete, because Windows cannot remove a directory that is the
            // current directory.
            Environment.CurrentDirectory = _currentDirectory;
            // Deletes recursively, including the project and the images that the build wrote.
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void BuildFlagWritesAnImageFromAProject()
        {
            // Unpacks the sample image into a project in _dir/project; the project file is named
            // sample.nkproj, as the copy below shows.
            NDSProjectFile.Create("sample", new MKDSRomFile(Path.Combine(_dir, "sample.nds")).Rom, Path.Combine(_dir, "project"), true);
            // Main resolves its relative paths (default.xml, output.nds, ../built.nds) against
            // this directory.
            Environment.CurrentDirectory = Path.Combine(_dir, "project");
            // default.xml is the project that -b builds when no project file is given.
            File.Copy("sample.nkproj", "default.xml");

            // With only -b, Main builds default.xml into output.nds and returns 0; the course name
            // checks that the sample's data came through.
            Assert.Equal(0, Program.Main(new[] {"-b"}));
            Assert.Equal("sample_course", CourseName(new MKDSRomFile("output.nds")));
            File.Delete("output.nds");
            // Naming the project file still writes the default output.nds.
            Assert.Equal(0, Program.Main(new[] {"-b", "sample.nkproj"}));
            Assert.True(File.Exists("output.nds"));
            // A third argument sets the output path, here one level up.
            Assert.Equal(0, Program.Main(new[] {"-b", "sample.nkproj", "../built.nds"}));
            Assert.Equal("sample_course", CourseName(new MKDSRomFile("../built.nds")));

            // Given a .nds image instead of a project, Main returns 1 and writes no output file.
            Assert.Equal(1, Program.Main(new[] {"-b", "../sample.nds", "refused.nds"}));
            Assert.False(File.Exists("refused.nds"));
        }

        /// <summary>
        /// Reads course 1's name as a null-terminated string at the address held in its course name
        /// entry.
        /// </summary>
        private static string CourseName(MKDS rom) => rom.ARM9.GetNTString(rom.ARM9.GetCourseNameEntry(1).NameAddress);

        [Fact]
        public void MainWindowListsCoursesMissionsAndFiles()
        {
            // ReloadRom loads the image from its path, and the main window is built on the result.
            using (var window = new RomMain(Program.ReloadRom(Path.Combine(_dir, "sample.nds"))))
            {
                window.Show();
                // The sample image lists 0x36 courses.
                Assert.Equal(0x36, Reflect.Field<ListView>(window, "courseListView").Items.Count);
                var missions = Reflect.Field<ListView>(window, "missionListView");
                // The first mission row shows its file name and its number, 1-1; the second is the
                // boss mission of world 1.
                Assert.Equal(new[] {"mr01", "1-1"}, new[] {missions.Items[0].SubItems[0].Text, missions.Items[0].SubItems[1].Text});
                Assert.Equal("1-Boss", missions.Items[1].SubItems[1].Text);

                // Double-clicking an archive in the Rom tab adds its files below it.
                var tree = Reflect.Field<TreeView>(window, "romFsTreeView");
                // Walks down from the tree's root through data and Scene to the Menu.carc node.
                TreeNode menu = tree.Nodes[0];
                foreach (string name in new[] {"data", "Scene", "Menu.carc"})
                    menu = menu.Nodes.Cast<TreeNode>().First(n => n.Text == name);
                // The handler is called directly with a left-button event whose click count is 2.
                Reflect.Call(window, "RomFsTreeNodeDoubleClick", tree, new TreeNodeMouseClickEventArgs(menu, MouseButtons.Left, 2, 0, 0));
                // The archive's files are added as children of its node, and mission.mr comes
                // first.
                Assert.Equal("mission.mr", menu.Nodes[0].Text);
            }
        }
    }
}
