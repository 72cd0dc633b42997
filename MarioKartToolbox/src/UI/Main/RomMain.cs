/*
 * Main window that loads a game ROM or unpacked project into three views: a course list, a mission
 * list and a tree of the ROM file system. Each view opens an editor dialog. `InitRom` stores the
 * `MKDS` instance and loads the message files. `InitForm` then rebuilds every view from that
 * instance, and it runs on first load and again after each open or reload, so everything reflects
 * the current ROM. Export handlers cast `_mkds` to choose the export path: a ROM file exports as a
 * project folder, and a project exports as a rebuilt ROM. The menu enables only the matching item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LibFoundation.FileSystem;
using LibLevelEditor.UI;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.InputStates;
using LibLevelEditor.UI.InteractiveRenderControl.RenderEntities;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.Utils;
using LibNitro.G3D.BinRes;
using LibNitroKart.MKDS;
using LibNitroKart.MKDS.Course;
using LibNitroKart.MKDS.MissionRun;
using LibNitroKart.MKDS.Rom;
using MarioKartToolbox.UI.ARM9;
using MarioKartToolbox.UI.CharacterKart;
using MarioKartToolbox.UI.Course;
using MarioKartToolbox.UI.Message;
using MarioKartToolbox.UI.MissionRun;

namespace MarioKartToolbox.UI.Main
{
    using InteractiveRenderControl = LibLevelEditor.UI.InteractiveRenderControl.InteractiveRenderControl;

    /// <summary>
    /// Form that owns the loaded ROM and sends the user's actions to the list views, the file tree
    /// and the editor dialogs.
    /// </summary>
    public class RomMain : Form
    {
        /// <summary>
        /// The ROM or project currently loaded; `InitRom` replaces it on open and reload. Lists,
        /// editors and exports all read from it, and its runtime type decides which export is
        /// allowed.
        /// </summary>
        private MKDS _mkds;

        private System.ComponentModel.IContainer components;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private LibLevelEditor.UI.ListViewNF courseListView;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private LibLevelEditor.UI.MainMenu mainMenu1;
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private MenuItem menuItem3;
        private MenuItem menuItem4;
        private ToolStrip toolStrip1;
        private TabPage tabPage3;
        private LibLevelEditor.UI.ListViewNF objectListView;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private TreeView romFsTreeView;
        private ColumnHeader columnHeader6;
        private MenuItem menuItem5;
        private MenuItem menuItem6;
        private MenuItem menuItem8;
        private MenuItem menuItem7;
        private MenuItem menuItem9;
        private MenuItem menuItem10;
        private MenuItem menuItem11;
        private TabPage tabPage4;
        private LibLevelEditor.UI.ListViewNF missionListView;
        private ColumnHeader missionNameColumn;
        private ColumnHeader missionLevelColumn;
        private ColumnHeader missionCourseColumn;
        private ColumnHeader missionDescriptionColumn;
        private ContextMenu missionContextMenu;
        private MenuItem menuItem12;
        private MenuItem menuItem13;
        private MenuItem menuItem14;
        private MenuItem exportProjectButton;
        private MenuItem exportNdsButton;
        private MenuItem menuItem15;
        private MenuItem menuItem16;

        public RomMain(MKDS mkds)
        {
            // The ROM and message files are set up before the controls are created; filling the
            // lists waits for the `Load` event, when `InitForm` runs.
            InitRom(mkds);
            //Initialize Visible Components
            InitializeComponent();
            // Applies the system explorer visual style to the file tree, which needs the window
            // handle that `InitializeComponent` has just created.
            Win32Util.SetWindowTheme(romFsTreeView.Handle, "explorer", null);
        }

        /// <summary>
        /// Every path that switches ROM calls this before `InitForm`, because the course and
        /// mission lists read display names from `MKDSMessageFiles`, which must be loaded for the
        /// new ROM first.
        /// </summary>
        private void InitRom(MKDS mkds)
        {
            //Initialize ROM
            _mkds = mkds;
            // Message lookups use the language set in the configuration, so changing the
            // preferences and reloading can change the displayed names.
            MKDSMessageFiles.Init(_mkds, ConfigManager.Config.DefaultBmgLanguage);
        }

        /// <summary>
        /// Adds one row per course id from 1 up to 0x36, taking the internal name from the ARM9
        /// string table and the display name from the message files.
        /// </summary>
        private void InitCourseList()
        {
            //Initialize Courses
            courseListView.BeginUpdate();
            courseListView.Items.Clear();
            // Exactly one row is added per id, in order, so row index n always holds course id n +
            // 1; `OpenCourseEditor` depends on this mapping.
            for (var i = 1; i < MKDSARM9.MKDS_NR_COURSES; i++)
            {
                try
                {
                    courseListView.Items.Add(new ListViewItem(new[]
                    {
                        i.ToString(),
                        _mkds.ARM9.GetNTString(_mkds.ARM9.GetCourseNameEntry(i).NameAddress),
                        MKDSMessageFiles.GetCourseMessageById(i)
                    }));
                }
                catch (KeyNotFoundException)
                {
                    courseListView.Items.Add(new ListViewItem(new[]
                    {
                        i.ToString(),
                        _mkds.ARM9.GetNTString(_mkds.ARM9.GetCourseNameEntry(i).NameAddress)
                    }));
                }
            }

            courseListView.EndUpdate();
        }


        /// <summary>
        /// Builds the mission rows from the mission list in the menu archive and the mission table
        /// in the 2D archive. Each row's `Tag` keeps the mission entry for the open and settings
        /// handlers.
        /// </summary>
        private void InitMissionList()
        {
            //Initialize Missions
            var missionList = new MissionRunList(~_mkds.GetArchiveContents("/data/Scene/Menu.carc")["mission.mr"]);
            var missionTable = new MissionTable(~_mkds.GetArchiveContents("/data/Main2D.carc")["missionTable.mtbl"]);
            missionListView.BeginUpdate();
            missionListView.Items.Clear();
            foreach (var mission in missionList.Entries)
            {
                //Get the level for the mission
                var levelId = "";
                var missionDescription = "";
                try
                {
                    missionTable.GetMissionLevel(mission.MissionId, out var marioWorld, out var fieldId);
                    // World and field are zero-based and shown one-based, and field 8 is shown as
                    // "Boss". For example, world 0 and field 3 give "1-4", and world 2 and field 8
                    // give "3-Boss".
                    levelId = string.Format("{0}-{1}", marioWorld + 1, fieldId == 8 ? "Boss" : (fieldId + 1).ToString());
                    // The description message id is the table cell index in row-major order. With
                    // a `ColumnCount` of 9, world 2 and field 3 give 2 * 9 + 3 = 21.
                    missionDescription = MKDSMessageFiles.GetMissionMessageById(marioWorld * missionTable.Header.ColumnCount +
                                                                         fieldId);
                }
                catch (KeyNotFoundException)
                {
                    // Can't determine the level ID of this mission
                }

                try
                {
                    var item = new ListViewItem(new[]
                    {
                        mission.Name,
                        levelId,
                        MKDSMessageFiles.GetCourseMessageById(mission.CourseId),
                        missionDescription
                    })
                    {
                        Tag = mission
                    };
                    missionListView.Items.Add(item);
                }
                catch (KeyNotFoundException)
                {
                    var item = new ListViewItem(new[]
                    {
                        mission.Name,
                        levelId,
                        _mkds.ARM9.GetNTString(_mkds.ARM9.GetCourseNameEntry(mission.CourseId).NameAddress),
                        missionDescription
                    })
                    {
                        Tag = mission
                    };
                    missionListView.Items.Add(item);
                }
            }
            missionListView.EndUpdate();
        }
        
        private void InitObjectList()
        {
        }

        /// <summary>
        /// Fills the tree from the ROM file system root with the shared image list. Archives stay
        /// collapsed leaves until they are double-clicked.
        /// </summary>
        private void InitRomFsTree()
        {
            romFsTreeView.ImageList = Consts.TreeViewImageList;
            romFsTreeView.ImageIndex = 0;
            romFsTreeView.BeginUpdate();
            romFsTreeView.Nodes.Clear();
            // `Clear` runs first so that a reload replaces the old tree instead of adding a second
            // root.
            romFsTreeView.Nodes.Add(_mkds.FSRoot.GetTreeNodes(true));
            romFsTreeView.Nodes[0].Expand();
            romFsTreeView.SelectedNode = romFsTreeView.Nodes[0];
            romFsTreeView.EndUpdate();
        }

        /// <summary>
        /// Rebuilds the window for the current `_mkds`. It runs on first load and after every open
        /// or reload, so each step must be safe to repeat.
        /// </summary>
        private void InitForm()
        {
            Text = "Mario Kart Toolbox";
            // Any failure while reading the game name is ignored, and the title keeps just the
            // base text.
            try
            {
                // Only the first line of a multi-line game name goes into the title.
                Text += $" ({_mkds.GameName.Split('\n')[0]})";
            }
            catch { }
            // Turning TopMost on and straight off again brings the window to the front without
            // leaving it pinned above other windows.
            TopMost = true;
            TopMost = false;
            InitCourseList();
            InitMissionList();
            InitObjectList();
            InitRomFsTree();
            // Enables the one export that matches the loaded type, mirroring the casts in
            // `ExportProjectFolder` (`MKDSRomFile`) and `ExportNDS` (`MKDSRomFolder`).
            if (_mkds is MKDSRomFile)
            {
                exportNdsButton.Enabled = false;
                exportProjectButton.Enabled = true;
            }
            else
            {
                exportNdsButton.Enabled = true;
                exportProjectButton.Enabled = false;
            }
            tabControl1.TabPages.Remove(tabPage3); //remove obj tab
        }

        private void RomMain_Load(object sender, EventArgs e)
        {
            InitForm();
        }

        private void PreparePix2PixTrainingData()
        {
            // Opens the top-down preview form for course id 27 of the current ROM as a modal
            // dialog.
            new Pix2PixForm(new MKDSRomCourse(_mkds, 27)).ShowDialog();
        }

        /// <summary>
        /// Runs on item activation in the course list. The selected row index plus one is the
        /// course id, so row 0 opens course 1, matching the order that `InitCourseList` adds rows.
        /// </summary>
        private void OpenCourseEditor(object sender, EventArgs e)
        {
            MKDSCourse course = null;
            try
            {
                // An empty selection or a load failure throws, and both are reported in the
                // message box instead of crashing the form.
                course = new MKDSRomCourse(_mkds, courseListView.SelectedIndices[0] + 1);
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occured while opening the course!\n" + ex.Message,
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // `course` is only null when loading failed, so the editor opens only for a course
            // that loaded.
            if (course != null) new CourseEditor(course, null).ShowDialog();
        }

        /// <summary>
        /// Opens the course editor for the selected mission's course and passes the mission name so
        /// the editor can work in that mission's context.
        /// </summary>
        private void OpenCourseEditorForMission(object sender, EventArgs e)
        {
            MKDSCourse course = null;
            MissionRunList.MissionRunListEntry mission = null;
            try
            {
                mission = missionListView.SelectedItems[0].Tag as MissionRunList.MissionRunListEntry;
                course = new MKDSRomCourse(_mkds, mission.CourseId);
                // The editor is shown inside the try, so an exception thrown while it is open is
                // also reported as a mission error.
                if (course != null) new CourseEditor(course, mission.Name).ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occured while opening the mission!\n" + ex.Message,
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OpenMissionSettings(object sender, EventArgs e)
        {
            try
            {
                var mission = missionListView.SelectedItems[0].Tag as MissionRunList.MissionRunListEntry;
                new MissionSettings(_mkds, mission.MissionId).ShowDialog();
                // The list is rebuilt after the settings dialog closes so that changed mission
                // data shows in the rows.
                InitMissionList();
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occured while opening the mission!\n" + ex.Message,
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The context menu opens only on a right click, at the cursor position relative to the
        /// list.
        /// </summary>
        private void missionListView_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                missionContextMenu.Show(sender as Control, e.Location);
            }
        }

        private void RomMain_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void ShowPreferences(object sender, EventArgs e)
        {
            // The ROM is reloaded only when the preferences dialog returns Yes, for example so
            // that a new message language takes effect.
            if (new ConfigForm().ShowDialog() == DialogResult.Yes)
            {
                ReloadRom(sender, e);
            }
        }

        private void ShowOpenRom(object sender, EventArgs e)
        {
            // `OpenRom` returning false means nothing happened, so nothing is shown. Returning
            // true with a null ROM means opening failed, and an error is shown.
            if (Program.OpenRom(out var rom))
            {
                if (rom != null)
                {
                    InitRom(rom);
                    InitForm();
                    return;
                }

                MessageBox.Show("Cannot open ROM file/project!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ReloadRom(object sender, EventArgs e)
        {
            ReloadRom();
        }

        /// <summary>
        /// With a path, the ROM at that path is loaded, as after exporting a project; without one,
        /// the current ROM is reloaded. On success the form is rebuilt in the same order as after
        /// opening.
        /// </summary>
        private void ReloadRom(string path = null)
        {
            var rom = Program.ReloadRom(path);
            if (rom != null)
            {
                InitRom(rom);
                InitForm();
                return;
            }

            MessageBox.Show("Cannot open ROM file/project!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void toolStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
        }

        private void ShowAbout(object sender, EventArgs e)
        {
            MessageBox.Show(
                $"Mario Kart Toolbox (Ver. {Assembly.GetEntryAssembly().GetName().Version}) -  Made by Elremex and Beltenor",
                "About", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void listViewNF1_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void ShowKartEditor(object sender, EventArgs e)
        {
            new KartEditor(_mkds).ShowDialog();
        }

        private void ShowCollisionEffectEditor(object sender, EventArgs e)
        {
            new CollisionEffectEditor(_mkds).ShowDialog();
        }

        /// <summary>
        /// Walks from the given node up to the root and returns the path of the first `.carc` file
        /// found, which is the archive holding that node, or null when none of these nodes is an
        /// archive.
        /// </summary>
        private string FindParentArchive(TreeNode node)
        {
            for (var current = node; current != null; current = current.Parent)
            {
                var file = current.Tag as FSFile;
                if (file != null)
                {
                    var extension = Path.GetExtension(file.Name)?.ToLowerInvariant();
                    switch (extension)
                    {
                        case ".carc":
                            return file.Path;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Double-clicking an archive loads its contents into the tree, and double-clicking a
        /// message file opens the message editor with the archive that contains it.
        /// </summary>
        private void RomFsTreeNodeDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            try
            {
                var file = e.Node.Tag as FSFile;
                if (file != null)
                {
                    var extension = Path.GetExtension(file.Name)?.ToLowerInvariant();
                    switch (extension)
                    {
                        case ".carc":
                            // Children are loaded only while the node has none, so a second
                            // double-click does not add the archive's contents twice.
                            if (e.Node.Nodes.Count == 0)
                            {
                                foreach (TreeNode archiveTreeNode in _mkds.GetArchiveContents(file.Path).GetTreeNodes(true)
                                    .Nodes.Cast<TreeNode>().ToArray())
                                    e.Node.Nodes.Add(archiveTreeNode);

                                e.Node.Expand();
                            }
                            break;
                        case ".bmg":
                            // The search starts at the parent so the message file's own node is
                            // skipped and the containing archive is found.
                            new BMGEditor(_mkds, file, FindParentArchive(e.Node.Parent)).ShowDialog();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shows the folder picker again each time, until the user cancels, picks no path, or a
        /// project is created. A folder that is not empty only shows a prompt and reopens the
        /// dialog.
        /// </summary>
        private void ExportProjectFolder(object sender, EventArgs e)
        {
            var dialog = new FolderBrowserDialog();
            while (dialog.ShowDialog() == DialogResult.OK && dialog.SelectedPath.Length > 0)
            {
                var dir = new DirectoryInfo(dialog.SelectedPath);
                if (dir.GetFileSystemInfos().Length == 0)
                {
                    var rom = _mkds as MKDSRomFile;
                    if (rom != null)
                    {
                        var projectName = dir.Name;
                        var unpackArchives = MessageBox.Show("Do you want to unpack archives?", "Unpack Archives",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes;
                        // The project is named after the chosen folder and, if the user agrees,
                        // archives are unpacked into separate files.
                        NDSProjectFile.Create(projectName, rom.Rom, dir.FullName, unpackArchives);
                        if (MessageBox.Show("Do you want to open the newly created project?", "Success",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                        {
                            // Loads the new project from the `.nkproj` file named after the
                            // folder, which replaces the ROM file with the project as `_mkds`.
                            ReloadRom(Path.Combine(dir.FullName, projectName + ".nkproj"));
                        }

                        break;
                    }
                }

                MessageBox.Show("Please select an empty directory!");
            }
            dialog.Dispose();
        }

        /// <summary>
        /// Builds an NDS file from the loaded project; this only runs when `_mkds` is an
        /// `MKDSRomFolder`, which matches the button being enabled only for projects.
        /// </summary>
        private void ExportNDS(object sender, EventArgs e)
        {
            var sfd = new SaveFileDialog
                {Title = "Build NDS Rom", Filter = "Nintendo DS Rom File (*.nds) |*.nds"};
            if (sfd.ShowDialog() == DialogResult.OK && sfd.FileName.Length > 0)
            {
                var rom = _mkds as MKDSRomFolder;
                if (rom != null)
                {
                    // `FileMode.Create` overwrites an existing file of the same name, and the
                    // stream is closed before success is reported.
                    using (FileStream fs = new FileStream(sfd.FileName, FileMode.Create))
                    {
                        rom.Build(fs);
                    }

                    MessageBox.Show("ROM Built successfully!");
                }
            }
        }

        /// <summary>
        /// Writes the command-line usage text to a new temporary file and opens it in Notepad.
        /// </summary>
        private void ShowHelp(object sender, EventArgs e)
        {
            string tempPath = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(tempPath, "This application can be ran from Commandline to automatize operations.\r\nIn order to open a ROM file (either NDS or XML), type in the name of the application followed up by the path of the ROM file relative to the application's directory.\r\n                \r\nExample:\r\nMarioKartToolbox.exe EditedROM.nds\r\nMarioKartToolbox.exe ..\\roms\\EditedRom.xml\r\n\r\nIf you specify an additional flag -b, then the application will attempt to build a ROM straight away from an xml file instead of opening the Windows Form and waiting for the user input.\r\nIf no argument is specified after -b, the default .xml file to be loaded is going to be default.xml and the default output file is going to be named output.nds.\r\nIf only one argument is specified after -b, that argument will correspond to the path of an .xml file relative to the current directory. The output file will still be named output.nds.\r\nIf two or more arguments are specified after -b, the first argument after -b will be used to point to the path of the xml file relative to the current directory and the second argument\r\nwill be used as a name of the output file.\r\n\r\nThe ROM cannot be built if you attempt to import an NDS file.\r\n\r\nExample:\r\nMarioKartToolbox.exe -b\r\nMarioKartToolbox.exe -b EditedRom.xml\r\nMarioKartToolbox.exe -b ./abc/EditedRom.xml\r\nMarioKartToolbox.exe -b EditedRom.xml ../ExportedRom.nds");
            System.Diagnostics.Process.Start("notepad.exe", tempPath);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and wires up their handlers. Items in the course and
        /// mission lists open the course editor, the mission context menu opens the editor or the
        /// mission settings, and the file menu items open, export and reload. Export NDS starts out
        /// disabled, and `InitForm` sets both export items again.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(RomMain));
            tabControl1 = new TabControl();
            tabPage1 = new TabPage();
            courseListView = new LibLevelEditor.UI.ListViewNF();
            columnHeader1 = new ColumnHeader();
            columnHeader2 = new ColumnHeader();
            columnHeader6 = new ColumnHeader();
            tabPage4 = new TabPage();
            missionListView = new LibLevelEditor.UI.ListViewNF();
            missionNameColumn = new ColumnHeader();
            missionLevelColumn = new ColumnHeader();
            missionCourseColumn = new ColumnHeader();
            missionDescriptionColumn = new ColumnHeader();
            tabPage3 = new TabPage();
            objectListView = new LibLevelEditor.UI.ListViewNF();
            columnHeader3 = new ColumnHeader();
            columnHeader4 = new ColumnHeader();
            columnHeader5 = new ColumnHeader();
            tabPage2 = new TabPage();
            romFsTreeView = new TreeView();
            mainMenu1 = new LibLevelEditor.UI.MainMenu(components);
            menuItem1 = new MenuItem();
            menuItem6 = new MenuItem();
            menuItem14 = new MenuItem();
            exportProjectButton = new MenuItem();
            exportNdsButton = new MenuItem();
            menuItem8 = new MenuItem();
            menuItem7 = new MenuItem();
            menuItem2 = new MenuItem();
            menuItem3 = new MenuItem();
            menuItem10 = new MenuItem();
            menuItem15 = new MenuItem();
            menuItem11 = new MenuItem();
            menuItem5 = new MenuItem();
            menuItem4 = new MenuItem();
            menuItem9 = new MenuItem();
            menuItem16 = new MenuItem();
            toolStrip1 = new ToolStrip();
            missionContextMenu = new ContextMenu();
            menuItem12 = new MenuItem();
            menuItem13 = new MenuItem();
            tabControl1.SuspendLayout();
            tabPage1.SuspendLayout();
            tabPage4.SuspendLayout();
            tabPage3.SuspendLayout();
            tabPage2.SuspendLayout();
            SuspendLayout();
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Controls.Add(tabPage4);
            tabControl1.Controls.Add(tabPage3);
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.Location = new Point(0, 25);
            tabControl1.Margin = new Padding(4);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(784, 533);
            tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(courseListView);
            tabPage1.Location = new Point(4, 25);
            tabPage1.Margin = new Padding(4);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new Padding(4);
            tabPage1.Size = new Size(776, 504);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "Courses";
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // courseListView
            // 
            courseListView.Columns.AddRange(new[] {columnHeader1, columnHeader2, columnHeader6});
            courseListView.Dock = DockStyle.Fill;
            courseListView.FullRowSelect = true;
            courseListView.GridLines = true;
            courseListView.HideSelection = false;
            courseListView.Location = new Point(4, 4);
            courseListView.Margin = new Padding(4);
            courseListView.Name = "courseListView";
            courseListView.Size = new Size(768, 496);
            courseListView.TabIndex = 0;
            courseListView.UseCompatibleStateImageBehavior = false;
            courseListView.View = View.Details;
            courseListView.ItemActivate += OpenCourseEditor;
            courseListView.SelectedIndexChanged += listViewNF1_SelectedIndexChanged;
            // 
            // columnHeader1
            // 
            columnHeader1.Text = "Id";
            // 
            // columnHeader2
            // 
            columnHeader2.Text = "Internal Name";
            columnHeader2.Width = 148;
            // 
            // columnHeader6
            // 
            columnHeader6.Text = "Name";
            columnHeader6.Width = 349;
            // 
            // tabPage4
            // 
            tabPage4.Controls.Add(missionListView);
            tabPage4.Location = new Point(4, 25);
            tabPage4.Margin = new Padding(4);
            tabPage4.Name = "tabPage4";
            tabPage4.Padding = new Padding(4);
            tabPage4.Size = new Size(776, 504);
            tabPage4.TabIndex = 3;
            tabPage4.Text = "Missions";
            tabPage4.UseVisualStyleBackColor = true;
            // 
            // missionListView
            // 
            missionListView.Columns.AddRange(new[]
                {missionNameColumn, missionLevelColumn, missionCourseColumn, missionDescriptionColumn});
            missionListView.Dock = DockStyle.Fill;
            missionListView.FullRowSelect = true;
            missionListView.GridLines = true;
            missionListView.HideSelection = false;
            missionListView.Location = new Point(4, 4);
            missionListView.Margin = new Padding(4);
            missionListView.Name = "missionListView";
            missionListView.Size = new Size(768, 496);
            missionListView.TabIndex = 1;
            missionListView.UseCompatibleStateImageBehavior = false;
            missionListView.View = View.Details;
            missionListView.ItemActivate += OpenCourseEditorForMission;
            missionListView.MouseClick += missionListView_MouseClick;
            // 
            // missionNameColumn
            // 
            missionNameColumn.Text = "Name";
            missionNameColumn.Width = 46;
            // 
            // missionLevelColumn
            // 
            missionLevelColumn.Text = "Level";
            // 
            // missionCourseColumn
            // 
            missionCourseColumn.Text = "Course";
            missionCourseColumn.Width = 160;
            // 
            // missionDescriptionColumn
            // 
            missionDescriptionColumn.Text = "Description";
            missionDescriptionColumn.Width = 279;
            // 
            // tabPage3
            // 
            tabPage3.Controls.Add(objectListView);
            tabPage3.Location = new Point(4, 25);
            tabPage3.Margin = new Padding(4);
            tabPage3.Name = "tabPage3";
            tabPage3.Padding = new Padding(4);
            tabPage3.Size = new Size(776, 504);
            tabPage3.TabIndex = 2;
            tabPage3.Text = "Objects";
            tabPage3.UseVisualStyleBackColor = true;
            // 
            // objectListView
            // 
            objectListView.Columns.AddRange(new[] {columnHeader3, columnHeader4, columnHeader5});
            objectListView.Dock = DockStyle.Fill;
            objectListView.FullRowSelect = true;
            objectListView.GridLines = true;
            objectListView.HideSelection = false;
            objectListView.Location = new Point(4, 4);
            objectListView.Margin = new Padding(4);
            objectListView.Name = "objectListView";
            objectListView.Size = new Size(768, 496);
            objectListView.TabIndex = 1;
            objectListView.UseCompatibleStateImageBehavior = false;
            objectListView.View = View.Details;
            // 
            // columnHeader3
            // 
            columnHeader3.Text = "Id";
            // 
            // columnHeader4
            // 
            columnHeader4.Text = "Guessed Name";
            columnHeader4.Width = 170;
            // 
            // columnHeader5
            // 
            columnHeader5.Text = "Param";
            columnHeader5.Width = 74;
            // 
            // tabPage2
            // 
            tabPage2.Controls.Add(romFsTreeView);
            tabPage2.Location = new Point(4, 25);
            tabPage2.Margin = new Padding(4);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new Padding(4);
            tabPage2.Size = new Size(776, 504);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "Rom";
            tabPage2.UseVisualStyleBackColor = true;
            // 
            // romFsTreeView
            // 
            romFsTreeView.Dock = DockStyle.Fill;
            romFsTreeView.HotTracking = true;
            romFsTreeView.Location = new Point(4, 4);
            romFsTreeView.Margin = new Padding(4);
            romFsTreeView.Name = "romFsTreeView";
            romFsTreeView.Size = new Size(768, 496);
            romFsTreeView.TabIndex = 0;
            romFsTreeView.NodeMouseDoubleClick += RomFsTreeNodeDoubleClick;
            // 
            // mainMenu1
            // 
            mainMenu1.MenuItems.AddRange(new[] {menuItem1, menuItem2, menuItem3, menuItem4});
            // 
            // menuItem1
            // 
            menuItem1.Index = 0;
            menuItem1.MenuItems.AddRange(new[] {menuItem6, menuItem14, menuItem8, menuItem7});
            menuItem1.Text = "File";
            // 
            // menuItem6
            // 
            menuItem6.Index = 0;
            menuItem6.Shortcut = Shortcut.CtrlO;
            menuItem6.Text = "Open";
            menuItem6.Click += ShowOpenRom;
            // 
            // menuItem14
            // 
            menuItem14.Index = 1;
            menuItem14.MenuItems.AddRange(new[] {exportProjectButton, exportNdsButton});
            menuItem14.Text = "Export";
            // 
            // exportProjectButton
            // 
            exportProjectButton.Index = 0;
            exportProjectButton.Text = "Export Project";
            exportProjectButton.Click += ExportProjectFolder;
            // 
            // exportNdsButton
            // 
            exportNdsButton.Enabled = false;
            exportNdsButton.Index = 1;
            exportNdsButton.Text = "Export NDS";
            exportNdsButton.Click += ExportNDS;
            // 
            // menuItem8
            // 
            menuItem8.Index = 2;
            menuItem8.Text = "-";
            // 
            // menuItem7
            // 
            menuItem7.Index = 3;
            menuItem7.Shortcut = Shortcut.F5;
            menuItem7.Text = "Reload";
            menuItem7.Click += ReloadRom;
            // 
            // menuItem2
            // 
            menuItem2.Index = 1;
            menuItem2.Text = "Edit";
            // 
            // menuItem3
            // 
            menuItem3.Index = 2;
            menuItem3.MenuItems.AddRange(new[] {menuItem10, menuItem15, menuItem11, menuItem5});
            menuItem3.Text = "Tools";
            // 
            // menuItem10
            // 
            menuItem10.Index = 0;
            menuItem10.Shortcut = Shortcut.CtrlK;
            menuItem10.Text = "Character Kart Editor";
            menuItem10.Click += ShowKartEditor;
            // 
            // menuItem15
            // 
            menuItem15.Index = 1;
            menuItem15.Text = "Collision Effect Editor";
            menuItem15.Click += ShowCollisionEffectEditor;
            // 
            // menuItem11
            // 
            menuItem11.Index = 2;
            menuItem11.Text = "-";
            // 
            // menuItem5
            // 
            menuItem5.Index = 3;
            menuItem5.Text = "Preferences";
            menuItem5.Click += ShowPreferences;
            // 
            // menuItem4
            // 
            menuItem4.Index = 3;
            menuItem4.MenuItems.AddRange(new[] {menuItem9, menuItem16});
            menuItem4.Text = "Help";
            // 
            // menuItem9
            // 
            menuItem9.Index = 0;
            menuItem9.Text = "About";
            menuItem9.Click += ShowAbout;
            // 
            // menuItem16
            // 
            menuItem16.Index = 1;
            menuItem16.Text = "Commandline Behavior";
            menuItem16.Click += ShowHelp;
            // 
            // toolStrip1
            // 
            toolStrip1.ImageScalingSize = new Size(20, 20);
            toolStrip1.Location = new Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Size = new Size(784, 25);
            toolStrip1.TabIndex = 1;
            toolStrip1.Text = "toolStrip1";
            toolStrip1.ItemClicked += toolStrip1_ItemClicked;
            // 
            // missionContextMenu
            // 
            missionContextMenu.MenuItems.AddRange(new[] {menuItem12, menuItem13});
            // 
            // menuItem12
            // 
            menuItem12.Index = 0;
            menuItem12.Text = "Open";
            menuItem12.Click += OpenCourseEditorForMission;
            // 
            // menuItem13
            // 
            menuItem13.Index = 1;
            menuItem13.Text = "Settings";
            menuItem13.Click += OpenMissionSettings;
            // 
            // RomMain
            // 
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(784, 558);
            Controls.Add(tabControl1);
            Controls.Add(toolStrip1);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4);
            Menu = mainMenu1;
            Name = "RomMain";
            Text = "RomMain";
            FormClosed += RomMain_FormClosed;
            Load += RomMain_Load;
            tabControl1.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            tabPage4.ResumeLayout(false);
            tabPage3.ResumeLayout(false);
            tabPage2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Modal window that draws the course model from above at 512 by 512 pixels, framing the
        /// course's local map bounds as a square.
        /// </summary>
        private class Pix2PixForm : Form
        {
            private readonly MKDSCourse _course;
            private readonly RenderEntity2D _renderEntity;
            private readonly InteractiveRenderControl _renderControl;

            public Pix2PixForm(MKDSCourse course)
            {
                ClientSize = new Size(512, 512);
                _course = course;
                _renderEntity = new RenderEntity2D();
                // Only the first model in the course model file is drawn, with textures taken from
                // the course's separate texture archive.
                NSBMD model = new NSBMD(~_course.MainArchive["course_model.nsbmd"]);
                TEX0 texture = new NSBTX(~_course.TexArchive["course_model.nsbtx"]).TexPlttSet;
                _renderEntity.AddRenderGroup(new NSBMDRenderGroup2D(model.ModelSet.models[0], texture, 16f));
                // The background uses the stage's fog color, so areas outside the model match the
                // course's fog.
                _renderEntity.BgColor = _course.MapData.Stage.FogColor;
                _renderControl = new InteractiveRenderControl();
                _renderControl.RenderEntities.Add(_renderEntity);
                _renderControl.SelectedRenderEntity = _renderEntity;
                Controls.Add(_renderControl);
                _renderControl.Dock = DockStyle.Fill;

                // `offset` is half the map width, and the view is centred at that distance from
                // the minimum corner on both axes. For example, MinX -1000 and MaxX 1000 give an
                // offset of 1000 and a centre of (0, MinY + 1000), with the width used for both
                // axes.
                var offset = (_course.ARM9Data.LocalMapCoords.MaxX - _course.ARM9Data.LocalMapCoords.MinX) / 2f;
                _renderControl.ViewportOffset =
                    new LibFoundation.Math.Vector2(_course.ARM9Data.LocalMapCoords.MinX + offset,
                        _course.ARM9Data.LocalMapCoords.MinY + offset);
                // The maximum viewport equals the starting viewport, so the view starts at the
                // widest framing and cannot be widened beyond the map's width.
                _renderControl.MaximumViewport = offset;
                _renderControl.Viewport = offset;
            }
        }

    }
}
