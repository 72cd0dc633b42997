/*
 * Edits one course's map data in a window. The constructor picks either the course's main map or
 * one mission's map. The load handler then builds a list tab for each section that exists, plus
 * three render entities (3D, 2D and course intro), added to the render control in that order.
 * Selection is mirrored between the section list viewers, the property grid and the render
 * control, and a shared flag stops each handler from re-triggering the others. Toolbar and menu
 * handlers switch views, swap the 3D interaction mode, toggle section visibility stored in the
 * editor config, and drive the intro player while it exists. Menu tools rewrite sections in place,
 * then refresh every list viewer and redraw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LibFoundation.Math;
using LibLevelEditor;
using LibLevelEditor.Data;
using LibLevelEditor.IO;
using LibLevelEditor.UI;
using LibLevelEditor.UI.EntityTypes;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.InteractionModes;
using LibLevelEditor.UI.InteractiveRenderControl.RenderEntities;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.Utils;
using LibNitro.G3D.BinRes;
using LibNitroKart.MKDS;
using LibNitroKart.MKDS.Course;
using LibNitroKart.MKDS.NKM;
using static LibNitroKart.MKDS.NKM.Cpat;
using static LibNitroKart.MKDS.NKM.Cpoi;
using static LibNitroKart.MKDS.NKM.Epoi;
using static LibNitroKart.MKDS.NKM.Ipoi;
using static LibNitroKart.MKDS.NKM.Ktp2;
using static LibNitroKart.MKDS.NKM.Ktpc;
using static LibNitroKart.MKDS.NKM.Ktpj;
using static LibNitroKart.MKDS.NKM.Ktpm;
using static LibNitroKart.MKDS.NKM.Ktps;
using static LibNitroKart.MKDS.NKM.Mepa;
using static LibNitroKart.MKDS.NKM.Mepo;
using static LibNitroKart.MKDS.NKM.Obji;
using static LibNitroKart.MKDS.NKM.Path;
using static LibNitroKart.MKDS.NKM.Poit;
using MarioKartToolbox.Discord;
using MarioKartToolbox.MarioKart.MKDS;
using MarioKartToolbox.NKM;
using MarioKartToolbox.UI.InteractiveRenderControl.InteractionModes;
using MarioKartToolbox.UI.InteractiveRenderControl.RenderEntities;
using MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups;
using MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.Course;
using MarioKartToolbox.Properties;
using Newtonsoft.Json;
using LibNitro.G3D.BinRes.SRT0;
using static LibNitroKart.MKDS.NKM.Area;
using static LibNitroKart.MKDS.NKM.Came;

namespace MarioKartToolbox.UI.Course
{
    /// <summary>
    /// The same section objects from _mapData are handed to the list viewers, the render groups and
    /// the interaction modes. Handlers that change a section afterwards refresh the viewers and
    /// invalidate the render control so every view shows the change.
    /// </summary>
    public class CourseEditor : System.Windows.Forms.Form
    {
        /// <summary>
        /// The main editable 3D view. CourseEditor_Load adds it to the render control first, and
        /// mode3DButton_Click relies on that by reaching it as RenderEntities[0].
        /// </summary>
        private RenderEntity3D _render3D;
        /// <summary>
        /// The top-down view. It is added second, right after the 3D entity, so it sits at
        /// RenderEntities[1].
        /// </summary>
        private RenderEntity2D _render2D;
        /// <summary>
        /// Holds only the course models and OBJI groups used by the intro player. It is added third
        /// and is never chosen by the 3D mode button.
        /// </summary>
        private CourseIntroRenderEntity3D _courseIntroRender3D;
        /// <summary>
        /// Both map groups start disabled and are switched only by the map button and the map type
        /// combo box. They match none of the cases in SetRenderGroup2DEnabled, so config toggles
        /// never touch them.
        /// </summary>
        private LocalMapRenderGroup _localMapRender;
        private GlobalMapRenderGroup _globalMapRender;
        /// <summary>
        /// Kept as a field so the collision button can switch it directly. It starts disabled and
        /// falls outside SetRenderGroup3DEnabled.
        /// </summary>
        private KCLRenderGroup3D _kclRenderGroup3D;
        /// <summary>
        /// Non-null only while the intro toolbar is active. The playback handlers on toolStrip2 use
        /// it without checks; that strip is shown only after the player is created and hidden again
        /// when it is disposed.
        /// </summary>
        private MKDSCourseIntroPlayer _courseIntroPlayer;

        private readonly MKDSCourse _courseInfo;
        /// <summary>
        /// Set once in the constructor to either courseInfo.MapData or one mission's map. Every
        /// section read and write in this class goes through it.
        /// </summary>
        private readonly NKMD _mapData;
        /// <summary>
        /// Null for normal course editing. It decides the window title and the presence text in
        /// SetText.
        /// </summary>
        private readonly string _missionName;
        /// <summary>
        /// Reentrancy flag shared by the two selection handlers. Each handler pushes the selection
        /// into the other side, whose own selection event would otherwise call back into this class
        /// and loop.
        /// </summary>
        private bool _updatingSelection;

        /// <summary>
        /// Container disposed in Dispose. The main menu is created with it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.ToolStrip toolStripMain;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage5;
        private LibLevelEditor.UI.InteractiveRenderControl.InteractiveRenderControl interactiveRenderControl1;
        private System.Windows.Forms.ToolStripButton enableFogButton;
        private System.Windows.Forms.ToolStripButton mode3DButton;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButton4;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.TreeView treeView2;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripButton toolStripButton5;
        private System.Windows.Forms.ToolStripButton toolStripButton6;
        private System.Windows.Forms.ToolStripButton toolStripButton7;
        private System.Windows.Forms.ToolStripButton toolStripButton8;
        private System.Windows.Forms.ToolStripButton toolStripButton9;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolStripButton10;
        private System.Windows.Forms.ToolStrip toolStrip3dMode;
        private System.Windows.Forms.ToolStrip toolStrip4;
        private System.Windows.Forms.ToolStrip toolStrip5;
        private System.Windows.Forms.ToolStrip toolStrip6;
        private System.Windows.Forms.ToolStripButton toolStripButton12;
        private System.Windows.Forms.ToolStripButton toolStripButton13;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton toolStripButton11;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton toolStripButton14;
        private System.Windows.Forms.ToolStripButton toolStripButton15;
        private System.Windows.Forms.ToolStripButton toolStripButton16;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton toolStripButton17;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripButton toolStripButton18;
        private System.Windows.Forms.ToolStripButton toolStripButton19;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripButton pointer3dModeButton;
        private System.Windows.Forms.ToolStripSplitButton show2dButton;
        private System.Windows.Forms.ToolStripMenuItem oBJIToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pOITToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem kTPSToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem kTPJToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem kTP2ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem kTPCToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem kTPMToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cPOIToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem iPOIToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ePOIToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aREAToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cAMEToolStripMenuItem;
        private System.Windows.Forms.ToolStripSplitButton show3dButton;
        private System.Windows.Forms.ToolStripMenuItem oBJIToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem kPTSToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem kTPJToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem kTP2ToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem kTPCToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem kTPMToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem iPOIToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem ePOIToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem cAMEToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripButton showPointSize2dButton;
        private System.Windows.Forms.ToolStripButton kclPickModeButton;
        private LibLevelEditor.UI.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem menuItem9;
        private System.Windows.Forms.MenuItem menuItem11;
        private System.Windows.Forms.MenuItem menuItem12;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton localGlobalMapButton;
        private System.Windows.Forms.ToolStripButton transpLocalMapButton;
        private System.Windows.Forms.ToolStripMenuItem aREAToolStripMenuItem1;
        private System.Windows.Forms.MenuItem menuItem10;
        private System.Windows.Forms.MenuItem menuItem13;
        private System.Windows.Forms.MenuItem menuItem14;
        private System.Windows.Forms.ToolStripButton showAngleButton;
        private System.Windows.Forms.MenuItem menuItem15;
        private System.Windows.Forms.ToolStripComboBox mapTypeComboBox;
        private System.Windows.Forms.ToolStripButton draw3dPoint;
        private System.Windows.Forms.ToolStripComboBox draw3dPointMode;
        private System.Windows.Forms.MenuItem menuItem16;
        private System.Windows.Forms.MenuItem menuItem17;

        /// <summary>
        /// Resolves the map data before any control exists, so a failed lookup throws before
        /// InitializeComponent runs.
        /// </summary>
        public CourseEditor(MKDSCourse courseInfo, string missionName = null)
        {
            _courseInfo = courseInfo;
            _missionName = missionName;

            // Mission lookup applies only when both a mission name and a mission table exist. A
            // name with no table falls through to the course's own map.
            if (missionName != null && courseInfo.MissionRunMapData != null)
            {
                // The key is the mission name plus "_tool.nkm"; for example, a name "m1" looks up
                // "m1_tool.nkm".
                if (courseInfo.MissionRunMapData.ContainsKey(missionName + "_tool.nkm"))
                {
                    _mapData = courseInfo.MissionRunMapData[missionName + "_tool.nkm"];
                }
                else
                {
                    throw new KeyNotFoundException("The mission with the name " + missionName + " wasn't found in this course.");
                }
            }
            else
            {
                _mapData = courseInfo.MapData;
            }

            InitializeComponent();
            // The theme calls need window handles, so they must come after InitializeComponent has
            // created the tree views.
            Win32Util.SetWindowTheme(treeView1.Handle, "explorer", null);
            Win32Util.SetWindowTheme(treeView2.Handle, "explorer", null);
        }

        /// <summary>
        /// Replaces the whole tree with the given root, expanded and selected.
        /// BeginUpdate/EndUpdate batch the changes into one repaint.
        /// </summary>
        private void InitTreeView( TreeView treeView, TreeNode root)
        {
            treeView.ImageList = Consts.TreeViewImageList;
            treeView.ImageIndex = 0;

            treeView.BeginUpdate();
            treeView.Nodes.Clear();
            treeView.Nodes.Add(root);
            treeView.Nodes[0].Expand();
            treeView.SelectedNode = treeView.Nodes[0];
            treeView.EndUpdate();
        }

        /// <summary>
        /// Holds one viewer per section that exists, in tab order. Selection, edit and refresh
        /// broadcasts all walk this list.
        /// </summary>
        private readonly List<IGameDataSectionViewer> _sectionViewers = new List<IGameDataSectionViewer>();

        /// <summary>
        /// Sets the presence state and the window title from the mission name. For example, mission
        /// "m1" on course "Track" gives the title "Course Editor (m1 on Track)", and no mission
        /// gives "Course Editor (Track)". A config flag decides whether the course name appears in
        /// the presence text.
        /// </summary>
        private void SetText()
        {
            if (_missionName != null)
            {
                RichPresenceManager.UpdateState(ConfigManager.Config.DiscordRichPresence.ShowCourseName ? $"Editing a mission for {_courseInfo.Name}" : "Editing a mission");
            }
            else
            {
                RichPresenceManager.UpdateState(ConfigManager.Config.DiscordRichPresence.ShowCourseName ? $"Editing {_courseInfo.Name}" : "Editing a course");
            }

            Text = $"Course Editor ({(_missionName != null ? _missionName + " on " : "")}{_courseInfo.Name})";
        }

        private void CourseEditor_Load(object sender, EventArgs e)
        {
            // The Files and Files Tex tabs show the trees of the main and texture archives.
            InitTreeView(treeView1, _courseInfo.MainArchive.GetTreeNodes(true));
            InitTreeView(treeView2, _courseInfo.TexArchive.GetTreeNodes(true));

            // AddTab skips null sections, so the tab order is this call order with the absent
            // sections left out.
            AddTab(_mapData.ObjectInformation);
            AddTab(_mapData.Path);
            AddTab(_mapData.Point);

            AddTab(_mapData.KartPointStart);
            AddTab(_mapData.KartPointJugem);
            AddTab(_mapData.KartPointSecond);
            AddTab(_mapData.KartPointCannon);
            AddTab(_mapData.KartPointMission);

            AddTab(_mapData.CheckPoint);
            AddTab(_mapData.CheckPointPath);

            AddTab(_mapData.ItemPoint);
            AddTab(_mapData.ItemPath);

            AddTab(_mapData.EnemyPoint);
            AddTab(_mapData.EnemyPath);

            AddTab(_mapData.MiniGameEnemyPoint);
            AddTab(_mapData.MiniGameEnemyPath);

            AddTab(_mapData.Area);
            AddTab(_mapData.Camera);

            // Init3D must run before Init2D. mode3DButton_Click picks entities by index (0 for 3D,
            // 1 for 2D), and the intro entity lands at index 2.
            Init3D();
            Init2D();
            InitCourseIntro3D();

            // Drop-down items 0 to 11 are read as matching the Show2D config indexer. The 2D menu
            // has twelve items including CPOI; the 3D menu below has eleven and no CPOI.
            for (int i = 0; i < 12; i++)
            {
                ((ToolStripMenuItem) show2dButton.DropDownItems[i]).Checked = ConfigManager.Config.CourseEditor.Show2D[i];
            }

            for (int i = 0; i < 11; i++)
            {
                ((ToolStripMenuItem) show3dButton.DropDownItems[i]).Checked = ConfigManager.Config.CourseEditor.Show3D[i];
            }

            showPointSize2dButton.Checked = ConfigManager.Config.CourseEditor.Show2D.ShowPointSize;
            showAngleButton.Checked = ConfigManager.Config.CourseEditor.Show2D.ShowAngle;

            SetText();
            // Selecting the first entry raises SelectedIndexChanged. Its handler only acts while
            // the draw button is checked, and it is not checked at load, so no draw mode is built
            // here.
            draw3dPointMode.SelectedIndex = 0;
        }

        /// <summary>
        /// Adds at most one render group for the named model. The .nsbmd must exist in the main
        /// archive. A .nsbtx in the texture archive takes priority over textures embedded in the
        /// model, and with neither the model is skipped. The group type depends on the entity:
        /// animated 3D for the intro entity when a .nsbta exists, 2D for a 2D entity, and plain 3D
        /// otherwise.
        /// </summary>
        private void LoadModel(RenderEntity renderEntity, string name)
        {
            if (_courseInfo.MainArchive[name + ".nsbmd"] == null) return;

            NSBMD mdl = new NSBMD(~_courseInfo.MainArchive[name + ".nsbmd"]);

            TEX0 texture;
            if (_courseInfo.TexArchive[name + ".nsbtx"] != null)
            {
                texture = new NSBTX(~_courseInfo.TexArchive[name + ".nsbtx"]).TexPlttSet;
            }
            else
            {
                if (mdl.TexPlttSet != null)
                {
                    texture = mdl.TexPlttSet;
                }
                else return;
            }

            // Only the first texture SRT animation is used. Any exception while reading it or
            // building the group is swallowed, and the intro entity then gets an unanimated group
            // for this model.
            if (renderEntity is CourseIntroRenderEntity3D && _courseInfo.MainArchive[name + ".nsbta"] != null)
            {
                try
                {
                    TexSRTAnm mdlAnm = new NSBTA(~_courseInfo.MainArchive[name + ".nsbta"]).TexSRTAnmSet.TexSRTAnimations[0];

                    renderEntity.AddRenderGroup(new NSBMDRenderGroup3D(mdl.ModelSet.models[0], texture, 0x10, mdlAnm));
                }
                catch
                {
                    renderEntity.AddRenderGroup(new NSBMDRenderGroup3D(mdl.ModelSet.models[0], texture, 0x10));
                }
            }
            else if (renderEntity is RenderEntity2D)
            {
                renderEntity.AddRenderGroup(new NSBMDRenderGroup2D(mdl.ModelSet.models[0], texture, 0x10));
            }
            else
            {
                // An intro entity without a .nsbta also ends here and gets an unanimated group.
                renderEntity.AddRenderGroup(new NSBMDRenderGroup3D(mdl.ModelSet.models[0], texture, 0x10));
            }
        }

        /// <summary>
        /// Applies the Show2D flags by matching each group's concrete type. One flag can drive
        /// several groups; for example, ShowEpoi covers EPOI lines and points and also MEPO lines
        /// and points. Groups of other types, such as the course model and the maps, keep their
        /// current Enabled value.
        /// </summary>
        private void SetRenderGroup2DEnabled(RenderEntity2D render2d)
        {
            foreach (var group in render2d.RenderGroups)
            {
                switch (group)
                {
                    case OBJIRenderGroup2D _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show2D.ShowObji;
                        break;
                    case POITLineRenderGroup2D _:
                    case PointRenderGroup2D<PoitEntry> _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show2D.ShowPoit;
                        break;
                    case RotatedPointRenderGroup2D<KtpsEntry> _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show2D.ShowKtps;
                        break;
                    case RotatedPointRenderGroup2D<KtpjEntry> _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show2D.ShowKtpj;
                        break;
                    case RotatedPointRenderGroup2D<Ktp2Entry> _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show2D.ShowKtp2;
                        break;
                    case RotatedPointRenderGroup2D<KtpmEntry> _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show2D.ShowKtpm;
                        break;
                    case RotatedPointRenderGroup2D<KtpcEntry> _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show2D.ShowKtpc;
                        break;
                    case CPOIPointRenderGroup _:
                    case CPOILineRenderGroup2D _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show2D.ShowCpoi;
                        break;
                    case IpoiEpoiLineRenderGroup2D<IpoiEntry> _:
                    case IpoiEpoiMepoPointRenderGroup2D<IpoiEntry> _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show2D.ShowIpoi;
                        break;
                    case MEPOLineRenderGroup2D _:
                    case IpoiEpoiMepoPointRenderGroup2D<MepoEntry> _:
                    case IpoiEpoiLineRenderGroup2D<EpoiEntry> _:
                    case IpoiEpoiMepoPointRenderGroup2D<EpoiEntry> _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show2D.ShowEpoi;
                        break;
                    case AREARenderGroup2D _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show2D.ShowArea;
                        break;
                    case PointRenderGroup2D<CameEntry> _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show2D.ShowCame;
                        break;
                }
            }
        }

        /// <summary>
        /// Same scheme as the 2D version, read from Show3D. It has no CPOI case, and start points
        /// match only the kart-model group type.
        /// </summary>
        private void SetRenderGroup3DEnabled(RenderEntity3D render3d)
        {
            foreach (var group in render3d.RenderGroups)
            {
                switch (group)
                {
                    case OBJIRenderGroup3D _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show3D.ShowObji;
                        break;
                    case POITLineRenderGroup3D _:
                    case PointRenderGroup3D<PoitEntry> _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show3D.ShowPoit;
                        break;
                    case KTPSRenderGroup3D _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show3D.ShowKtps;
                        break;
                    case PointRenderGroup3D<KtpjEntry> _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show3D.ShowKtpj;
                        break;
                    case PointRenderGroup3D<Ktp2Entry> _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show3D.ShowKtp2;
                        break;
                    case PointRenderGroup3D<KtpmEntry> _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show3D.ShowKtpm;
                        break;
                    case PointRenderGroup3D<KtpcEntry> _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show3D.ShowKtpc;
                        break;
                    case IpoiEpoiLineRenderGroup3D<IpoiEntry> _:
                    case PointRenderGroup3D<IpoiEntry> _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show3D.ShowIpoi;
                        break;
                    case MEPOLineRenderGroup3D _:
                    case PointRenderGroup3D<MepoEntry> _:
                    case IpoiEpoiLineRenderGroup3D<EpoiEntry> _:
                    case PointRenderGroup3D<EpoiEntry> _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show3D.ShowEpoi;
                        break;
                    case PointRenderGroup3D<CameEntry> _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show3D.ShowCame;
                        break;
                    case AREARenderGroup3D _:
                        group.Enabled = ConfigManager.Config.CourseEditor.Show3D.ShowArea;
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the top-down entity: the course model, both maps, then groups for each section
        /// that exists. A line group is added only when both its point and path sections exist.
        /// Every group is added first, then SetRenderGroup2DEnabled sets Enabled from config before
        /// the entity joins the render control.
        /// </summary>
        private void Init2D()
        {
            RenderEntity2D render2d = new RenderEntity2D {Collision = _courseInfo.Collision};

            LoadModel(render2d, "course_model");

            // Both maps are built with the local map colour and start disabled.
            _localMapRender = new LocalMapRenderGroup(_courseInfo, ConfigManager.Config.CourseEditor.SectionColors.LocalMapColor) {Enabled = false};
            render2d.AddRenderGroup(_localMapRender);

            _globalMapRender = new GlobalMapRenderGroup(_courseInfo, ConfigManager.Config.CourseEditor.SectionColors.LocalMapColor) { Enabled = false };
            render2d.AddRenderGroup(_globalMapRender);

            if (_mapData.ItemPoint != null && _mapData.ItemPath != null)
            {
                render2d.AddRenderGroup(new IpoiEpoiLineRenderGroup2D<IpoiEntry>(_mapData.ItemPoint, _mapData.ItemPath,
                    ConfigManager.Config.CourseEditor.SectionColors.IpoiColor));
            }

            if (_mapData.ItemPoint != null)
            {
                render2d.AddRenderGroup(new IpoiEpoiMepoPointRenderGroup2D<IpoiEntry>(_mapData.ItemPoint,
                    ConfigManager.Config.CourseEditor.SectionColors.IpoiColor));
            }

            if (_mapData.EnemyPoint != null && _mapData.EnemyPath != null)
            {
                render2d.AddRenderGroup(new IpoiEpoiLineRenderGroup2D<EpoiEntry>(_mapData.EnemyPoint, _mapData.EnemyPath,
                    ConfigManager.Config.CourseEditor.SectionColors.EpoiColor));
            }

            if (_mapData.EnemyPoint != null)
            {
                render2d.AddRenderGroup(new IpoiEpoiMepoPointRenderGroup2D<EpoiEntry>(_mapData.EnemyPoint,
                    ConfigManager.Config.CourseEditor.SectionColors.EpoiColor));
            }

            if (_mapData.Point != null && _mapData.Path != null)
            {
                // Enabled is set here, but SetRenderGroup2DEnabled below assigns it again from the
                // same flag.
                render2d.AddRenderGroup(new POITLineRenderGroup2D(_mapData.Point, _mapData.Path,
                        ConfigManager.Config.CourseEditor.SectionColors.PoitColor)
                    {Enabled = ConfigManager.Config.CourseEditor.Show2D.ShowPoit});
            }

            // When POIT is absent, the ternary passes null to AddRenderGroup rather than skipping
            // the call.
            render2d.AddRenderGroup(_mapData.Point == null ? null : PointRenderGroup.Create2DRenderGroup(_mapData.Point, ConfigManager.Config.CourseEditor.SectionColors.PoitColor));


            if (_mapData.MiniGameEnemyPoint != null && _mapData.MiniGameEnemyPath != null)
            {
                render2d.AddRenderGroup(new MEPOLineRenderGroup2D(_mapData.MiniGameEnemyPoint, _mapData.MiniGameEnemyPath,
                    ConfigManager.Config.CourseEditor.SectionColors.EpoiColor));
            }

            if (_mapData.MiniGameEnemyPoint != null)
            {
                render2d.AddRenderGroup(new IpoiEpoiMepoPointRenderGroup2D<MepoEntry>(_mapData.MiniGameEnemyPoint,
                    ConfigManager.Config.CourseEditor.SectionColors.EpoiColor));
            }

            if (_mapData.ObjectInformation != null)
            {
                render2d.AddRenderGroup(new OBJIRenderGroup2D(_mapData.ObjectInformation,
                    ConfigManager.Config.CourseEditor.SectionColors.ObjiColor));
            }

            if (_mapData.KartPointStart != null)
            {
                render2d.AddRenderGroup(new RotatedPointRenderGroup2D<KtpsEntry>(_mapData.KartPointStart,
                    ConfigManager.Config.CourseEditor.SectionColors.KtpsColor));
            }

            if (_mapData.KartPointJugem != null)
            {
                render2d.AddRenderGroup(new RotatedPointRenderGroup2D<KtpjEntry>(_mapData.KartPointJugem,
                    ConfigManager.Config.CourseEditor.SectionColors.KtpjColor));
            }

            if (_mapData.KartPointSecond != null)
            {
                render2d.AddRenderGroup(new RotatedPointRenderGroup2D<Ktp2Entry>(_mapData.KartPointSecond,
                    ConfigManager.Config.CourseEditor.SectionColors.Ktp2Color));
            }

            if (_mapData.KartPointCannon != null)
            {
                render2d.AddRenderGroup(new RotatedPointRenderGroup2D<KtpcEntry>(_mapData.KartPointCannon,
                    ConfigManager.Config.CourseEditor.SectionColors.KtpcColor));
            }

            if (_mapData.KartPointMission != null)
            {
                render2d.AddRenderGroup(new RotatedPointRenderGroup2D<KtpmEntry>(_mapData.KartPointMission,
                    ConfigManager.Config.CourseEditor.SectionColors.KtpmColor));
            }

            render2d.AddRenderGroup(
                new AREARenderGroup2D(_mapData.Area, ConfigManager.Config.CourseEditor.SectionColors.AreaColor));

            render2d.AddRenderGroup(_mapData.Camera == null ? null : PointRenderGroup.Create2DRenderGroup(_mapData.Camera,
                ConfigManager.Config.CourseEditor.SectionColors.CameColor));

            if (_mapData.CheckPoint != null && _mapData.CheckPointPath != null)
            {
                // The CPOI line and point groups receive the same four configured colours, in the
                // same order.
                render2d.AddRenderGroup(new CPOILineRenderGroup2D(_mapData.CheckPoint, _mapData.CheckPointPath,
                    ConfigManager.Config.CourseEditor.SectionColors.Cpoi1Color,
                    ConfigManager.Config.CourseEditor.SectionColors.Cpoi2Color,
                    ConfigManager.Config.CourseEditor.SectionColors.Cpoi1KeyColor,
                    ConfigManager.Config.CourseEditor.SectionColors.Cpoi2KeyColor));
            }


            if (_mapData.CheckPoint != null)
            {
                render2d.AddRenderGroup(new CPOIPointRenderGroup(_mapData.CheckPoint,
                    ConfigManager.Config.CourseEditor.SectionColors.Cpoi1Color,
                    ConfigManager.Config.CourseEditor.SectionColors.Cpoi2Color,
                    ConfigManager.Config.CourseEditor.SectionColors.Cpoi1KeyColor,
                    ConfigManager.Config.CourseEditor.SectionColors.Cpoi2KeyColor));
            }

            // Must run after all groups are added, since it only visits groups already in the
            // entity.
            SetRenderGroup2DEnabled(render2d);

            _render2D = render2d;

            interactiveRenderControl1.RenderEntities.Add(render2d);
        }

        /// <summary>
        /// Builds the editable 3D entity with fog colour as background and collision attached. It
        /// adds groups for every section that exists, then the collision group, places the starting
        /// camera, copies stage fog values into the control, and applies the Show3D flags.
        /// </summary>
        private void Init3D()
        {
            RenderEntity3D render3d = new RenderEntity3D
            {
                BgColor = _mapData.Stage.FogColor,
                Collision = _courseInfo.Collision
            };

            // The _V model is added before the main course model, here and in the intro entity.
            LoadModel(render3d, "course_model_V");
            LoadModel(render3d, "course_model");

            if (_mapData.ObjectInformation != null)
            {
                render3d.AddRenderGroup(new OBJIRenderGroup3D(_mapData.ObjectInformation, _courseInfo));
            }

            Color color = ConfigManager.Config.CourseEditor.SectionColors.PoitColor;
            // lighterColor multiplies each channel by 1.5, truncates and keeps it at most 255; for
            // example, a channel of 100 becomes 150 and 200 becomes 255. POIT passes the base
            // colour first and this brighter one second.
            Color lighterColor = Color.FromArgb(Math.Min(255, (int) (color.R * 1.5)), Math.Min(255, (int) (color.G * 1.5)), Math.Min(255, (int) (color.B * 1.5)));
            render3d.AddRenderGroup(_mapData.Point == null ? null : PointRenderGroup.Create3DRenderGroup(_mapData.Point, color, lighterColor));
            
            if (_mapData.Point != null && _mapData.Path != null)
            {
                render3d.AddRenderGroup(new POITLineRenderGroup3D(_mapData.Point, _mapData.Path, color));
            }

            Color darkerColor;
            // With a KTPS section holding entries, start points are drawn with a kart model read
            // from the ROM when both its model and texture files exist. An absent or empty KTPS
            // section gets no start-point group at all.
            if (_mapData.KartPointStart != null && _mapData.KartPointStart.Entries.Count > 0)
            {
                var kartModelMenu = _courseInfo.GetRomArchiveContents("/data/KartModelMenu.carc");
                byte[] b3dmdl = ~kartModelMenu?["kart/mario/kart_MR_a.nsbmd"];
                byte[] b3dtex = ~kartModelMenu?["kart/mario/kart_MR_a.nsbtx"];
                if (b3dmdl != null && b3dtex != null)
                {
                    NSBMD mdl3d = new NSBMD(b3dmdl);
                    // The model's material colours are overwritten with the fixed values shown
                    // before the model is handed to the render group.
                    mdl3d.ModelSet.models[0].SetAllDiffuse(32767);
                    mdl3d.ModelSet.models[0].SetAllAmbient(7399);
                    mdl3d.ModelSet.models[0].SetAllSpecular(0);
                    mdl3d.ModelSet.models[0].SetAllEmission(8456);
                    render3d.AddRenderGroup(
                        new KTPSRenderGroup3D(_mapData.KartPointStart, mdl3d.ModelSet.models[0], new NSBTX(b3dtex).TexPlttSet));
                }
                else
                {
                    // Without the ROM files, start points fall back to point markers. The second
                    // colour scales each channel by 1.25, at most 255, so 100 becomes 125.
                    color = ConfigManager.Config.CourseEditor.SectionColors.KtpsColor;
                    lighterColor = Color.FromArgb(Math.Min(255, (int) (color.R * 1.25)), Math.Min(255, (int) (color.G * 1.25)), Math.Min(255, (int) (color.B * 1.25)));
                    render3d.AddRenderGroup(
                        PointRenderGroup.Create3DRenderGroup(_mapData.KartPointStart, color, lighterColor));
                }
            }

            // For the remaining sections, a darker variant (0.75 of each channel) is passed first;
            // for example, a channel of 200 becomes 150. Each section reassigns color and
            // darkerColor before use.
            color = ConfigManager.Config.CourseEditor.SectionColors.KtpjColor;
            darkerColor = Color.FromArgb((int) (color.R * 0.75), (int) (color.G * 0.75), (int) (color.B * 0.75));

            render3d.AddRenderGroup(_mapData.KartPointJugem == null ? null : PointRenderGroup.Create3DRenderGroup(_mapData.KartPointJugem, darkerColor, color));

            color = ConfigManager.Config.CourseEditor.SectionColors.Ktp2Color;
            darkerColor = Color.FromArgb((int) (color.R * 0.75), (int) (color.G * 0.75), (int) (color.B * 0.75));

            render3d.AddRenderGroup(_mapData.KartPointSecond == null ? null : PointRenderGroup.Create3DRenderGroup(_mapData.KartPointSecond, darkerColor, color));

            color = ConfigManager.Config.CourseEditor.SectionColors.KtpcColor;
            darkerColor = Color.FromArgb((int) (color.R * 0.75), (int) (color.G * 0.75), (int) (color.B * 0.75));


            render3d.AddRenderGroup(_mapData.KartPointCannon == null ? null : PointRenderGroup.Create3DRenderGroup(_mapData.KartPointCannon, darkerColor, color));

            color = ConfigManager.Config.CourseEditor.SectionColors.KtpmColor;
            darkerColor = Color.FromArgb((int) (color.R * 0.75), (int) (color.G * 0.75), (int) (color.B * 0.75));


            render3d.AddRenderGroup(_mapData.KartPointMission == null ? null : PointRenderGroup.Create3DRenderGroup(_mapData.KartPointMission, darkerColor, color));

            color = ConfigManager.Config.CourseEditor.SectionColors.IpoiColor;
            darkerColor = Color.FromArgb((int) (color.R * 0.75), (int) (color.G * 0.75), (int) (color.B * 0.75));


            if (_mapData.ItemPoint != null && _mapData.ItemPath != null)
            {
                render3d.AddRenderGroup(new IpoiEpoiLineRenderGroup3D<IpoiEntry>(_mapData.ItemPoint, _mapData.ItemPath,
                    darkerColor));
            }

            render3d.AddRenderGroup(_mapData.ItemPoint == null ? null : PointRenderGroup.Create3DRenderGroup(_mapData.ItemPoint, darkerColor, color));

            color = ConfigManager.Config.CourseEditor.SectionColors.EpoiColor;
            darkerColor = Color.FromArgb((int) (color.R * 0.75), (int) (color.G * 0.75), (int) (color.B * 0.75));

            // EPOI and MEPO share the enemy colour, and darkerColor carries over unchanged to the
            // MEPO groups below.
            if (_mapData.EnemyPoint != null && _mapData.EnemyPath != null)
            {
                render3d.AddRenderGroup(new IpoiEpoiLineRenderGroup3D<EpoiEntry>(_mapData.EnemyPoint, _mapData.EnemyPath,
                    darkerColor));
            }

            render3d.AddRenderGroup(_mapData.EnemyPoint == null ? null : PointRenderGroup.Create3DRenderGroup(_mapData.EnemyPoint, darkerColor, color));

            if (_mapData.MiniGameEnemyPoint != null && _mapData.MiniGameEnemyPath != null)
            {
                render3d.AddRenderGroup(new MEPOLineRenderGroup3D(_mapData.MiniGameEnemyPoint, _mapData.MiniGameEnemyPath,
                    darkerColor));
            }

            render3d.AddRenderGroup(_mapData.MiniGameEnemyPoint == null ? null : PointRenderGroup.Create3DRenderGroup(_mapData.MiniGameEnemyPoint, darkerColor, color));

            color = ConfigManager.Config.CourseEditor.SectionColors.AreaColor;
            darkerColor = Color.FromArgb((int)(color.R * 0.75), (int)(color.G * 0.75), (int)(color.B * 0.75));

            render3d.AddRenderGroup(new AREARenderGroup3D(_mapData.Area, darkerColor, color));

            color = ConfigManager.Config.CourseEditor.SectionColors.CameColor;
            darkerColor = Color.FromArgb((int)(color.R * 0.75), (int)(color.G * 0.75), (int)(color.B * 0.75));

            render3d.AddRenderGroup(_mapData.Camera == null ? null : PointRenderGroup.Create3DRenderGroup(_mapData.Camera, darkerColor, color));

            // The collision group is added after the section groups and starts disabled. Only the
            // Display Collision button turns it on.
            _kclRenderGroup3D = new KCLRenderGroup3D(_courseInfo.Collision);
            render3d.AddRenderGroup(_kclRenderGroup3D);
            _kclRenderGroup3D.Enabled = false;

            // Places the camera 50 units above the first start point. The yaw is 180 - (Y - 90),
            // so a start rotation of 90 gives 180 and a rotation of 0 gives 270.
            if (_mapData.KartPointStart != null && _mapData.KartPointStart.Entries.Count > 0)
            {
                render3d.CameraDestination = _mapData.KartPointStart[0].Position + new Vector3(0, 50, 0);
                render3d.CameraRotation = new Vector3(180 - (_mapData.KartPointStart[0].Rotation.Y - 90), 0, 0);
            }

            // Stage fog values are copied into the control, with density and alpha turned into
            // floats by the divisors shown. Fog stays off until enableFogButton_Click turns it on.
            interactiveRenderControl1.FogEnabled = false;
            interactiveRenderControl1.FogDensity = _mapData.Stage.FogDensity / 5250f;
            interactiveRenderControl1.FogColor = _mapData.Stage.FogColor;
            interactiveRenderControl1.FogAlpha = _mapData.Stage.FogAlpha / 31f;

            SetRenderGroup3DEnabled(render3d);

            _render3D = render3d;

            interactiveRenderControl1.RenderEntities.Add(render3d);
        }

        /// <summary>
        /// Builds the entity the intro player renders: the same two course models, going through
        /// LoadModel's animated branch, plus OBJI. It has no route or point groups, and no
        /// collision is assigned.
        /// </summary>
        private void InitCourseIntro3D()
        {
            CourseIntroRenderEntity3D render3d =
                new CourseIntroRenderEntity3D {BgColor = _mapData.Stage.FogColor};

            LoadModel(render3d, "course_model_V");
            LoadModel(render3d, "course_model");

            if (_mapData.ObjectInformation != null)
            {
                render3d.AddRenderGroup(new OBJIRenderGroup3D(_mapData.ObjectInformation, _courseInfo));
            }

            _courseIntroRender3D = render3d;

            interactiveRenderControl1.RenderEntities.Add(render3d);
        }

        /// <summary>
        /// Creates a tab named after the section's type name upper-cased, so a type named Obji
        /// gives "OBJI". The tab holds a docked list viewer, which is hooked to the shared
        /// selection handler and remembered for broadcasts.
        /// </summary>
        private void AddTab<T>(GameDataSection<T> section) where T : GameDataSectionEntry, new()
        {
            if (section == null) return;

            TabPage page = new TabPage(section.GetType().Name.ToUpper());

            GameDataSectionViewer<T> viewer = new GameDataSectionViewer<T>(section) {Dock = DockStyle.Fill};

            viewer.OnSelected += GameDataSectionViewer_OnSelected;

            _sectionViewers.Add(viewer);

            page.Controls.Add(viewer);
            tabControl2.TabPages.Add(page);
        }

        /// <summary>
        /// Pushes a list selection everywhere else: the grid shows the entries, the other viewers
        /// clear theirs, and the render control's selection is replaced with the same objects. A
        /// null entries argument empties both the grid and the render selection.
        /// </summary>
        private void GameDataSectionViewer_OnSelected(IGameDataSectionViewer viewer, object[] entries)
        {
            // Returns when the call comes from interactiveRenderControl1_SelectionChanged asking
            // viewers to select, which stops the selection bouncing back and forth.
            if (_updatingSelection) return;

            _updatingSelection = true;

            propertyGrid1.SelectedObjects = entries;
            propertyGrid1.ExpandAllGridItems();
            propertyGrid1.Invalidate();
            propertyGrid1.Refresh();


            foreach (IGameDataSectionViewer sectionViewer in _sectionViewers)
            {
                // The viewer that raised the event keeps its selection; clearing it would drop
                // what the user just picked.
                if (sectionViewer != viewer) sectionViewer.RemoveSelection();
            }

            interactiveRenderControl1.SelectedObjects.Clear();

            if (entries != null)
            {
                foreach (object o in entries)
                {
                    interactiveRenderControl1.SelectedObjects.Add(new SelectedObject(o, 0));
                }
            }

            interactiveRenderControl1.Invalidate();
            // Cleared only at the end, so any selection event raised by the changes above returns
            // early.
            _updatingSelection = false;
        }

        private void enableFogButton_Click(object sender, EventArgs e)
        {
            // Fog shows only when the button is checked and the stage itself enables fog.
            interactiveRenderControl1.FogEnabled = enableFogButton.Checked && _mapData.Stage.FogEnabled;
            interactiveRenderControl1.Invalidate();
        }

        /// <summary>
        /// Swaps the 3D and 2D toolbars and selects the render entity by its index. Layout is
        /// suspended so the two visibility changes reflow once.
        /// </summary>
        private void mode3DButton_Click(object sender, EventArgs e)
        {
            splitContainer2.Panel1.SuspendLayout();
            toolStrip3dMode.Visible = mode3DButton.Checked;
            toolStrip4.Visible = !mode3DButton.Checked;
            interactiveRenderControl1.SelectedRenderEntity =
                mode3DButton.Checked ? interactiveRenderControl1.RenderEntities[0] : interactiveRenderControl1.RenderEntities[1];
            splitContainer2.Panel1.ResumeLayout();
        }

        /// <summary>
        /// Mirrors the render control's selection back: each viewer is asked to select the same
        /// objects, and the grid shows them.
        /// </summary>
        private void interactiveRenderControl1_SelectionChanged(object sender, EventArgs e)
        {
            if (_updatingSelection) return;
            _updatingSelection = true;


            List<object> objects = new List<object>();

            foreach (SelectedObject o in interactiveRenderControl1.SelectedObjects)
            {
                objects.Add(o.Object);
            }

            foreach (IGameDataSectionViewer sectionViewer in _sectionViewers)
            {
                // Every viewer receives the full object array, whichever section the objects
                // belong to.
                sectionViewer.Select(objects.ToArray());
            }

            propertyGrid1.SelectedObjects = objects.ToArray();
            propertyGrid1.ExpandAllGridItems();
            propertyGrid1.Invalidate();
            propertyGrid1.Refresh();
            _updatingSelection = false;
        }

        /// <summary>
        /// The grid has already written the new value into the selected entries. This handler
        /// redraws and lets each viewer update its rows for those objects.
        /// </summary>
        private void propertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            interactiveRenderControl1.Invalidate();

            foreach (IGameDataSectionViewer sectionViewer in _sectionViewers)
            {
                sectionViewer.UpdateListViewEntry(propertyGrid1.SelectedObjects);
            }
        }

        /// <summary>
        /// Teardown order: the intro player first, then the control's GL resources. Then the
        /// presence state is cleared and the config is saved, including the show flags changed
        /// during the session.
        /// </summary>
        private void CourseEditor_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_courseIntroPlayer != null)
            {
                _courseIntroPlayer.Dispose();
                _courseIntroPlayer = null;
            }

            interactiveRenderControl1.DestroyGl();
            RichPresenceManager.UpdateState("");
            ConfigManager.SaveConfig();
        }


        /// <summary>
        /// Toggles the intro player. Checking the button builds it from the map data; if FromNkm
        /// returns null, the handler returns with nothing else changed. While the player is active,
        /// toolStrip2 replaces both view toolbars.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            if (toolStripButton1.Checked && _courseIntroPlayer == null)
            {
                _courseIntroPlayer =
                    MKDSCourseIntroPlayer.FromNkm(_mapData, interactiveRenderControl1, _courseIntroRender3D);
                if (_courseIntroPlayer == null)
                    return;

                // AutoAdvance starts from toolStripButton10, which is checked by default.
                _courseIntroPlayer.AutoAdvance = toolStripButton10.Checked;

                splitContainer2.Panel1.SuspendLayout();
                toolStrip2.Visible = true;

                toolStripButton9.Enabled = true;

                // The player prepares the render control itself; the view toolbars are hidden
                // after that call.
                _courseIntroPlayer.PrepareRenderControl();
                toolStrip3dMode.Visible = false;
                toolStrip4.Visible = false;

                splitContainer2.Panel1.ResumeLayout();
            }
            else if (_courseIntroPlayer != null)
            {
                _courseIntroPlayer.Dispose();
                _courseIntroPlayer = null;
                splitContainer2.Panel1.SuspendLayout();
                interactiveRenderControl1.SelectedRenderEntity = mode3DButton.Checked ? (RenderEntity) _render3D : _render2D;
                toolStrip2.Visible = false;

                toolStrip3dMode.Visible = mode3DButton.Checked;
                toolStrip4.Visible = !mode3DButton.Checked;

                splitContainer2.Panel1.ResumeLayout();
            }
            else
            {
                splitContainer2.Panel1.SuspendLayout();
                interactiveRenderControl1.SelectedRenderEntity = mode3DButton.Checked ? (RenderEntity) _render3D : _render2D;
                toolStrip2.Visible = false;
                toolStrip3dMode.Visible = mode3DButton.Checked;
                toolStrip4.Visible = !mode3DButton.Checked;

                splitContainer2.Panel1.ResumeLayout();
            }
        }


        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            // Opens modally, the same as the Tools > Course Settings menu item.
            CourseSettings settings = new CourseSettings(_courseInfo);

            settings.ShowDialog();
        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            // Same action as File > Save; the whole course object is saved.
            _courseInfo.Save();
        }


        /// <summary>
        /// Checked selects the XY plane for mouse placement in 3D; unchecked selects XZ.
        /// </summary>
        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            _render3D.MousePlane =
                toolStripButton4.Checked ? RenderEntity3D.Mouse3DPlane.XY : RenderEntity3D.Mouse3DPlane.XZ;
        }

        /// <summary>
        /// Next Frame is disabled while playing and enabled again on pause, so single frame
        /// stepping is only offered when stopped.
        /// </summary>
        private void toolStripButton7_Click(object sender, EventArgs e)
        {
            if (!_courseIntroPlayer.Playing)
            {
                _courseIntroPlayer.Play();
                toolStripButton9.Enabled = false;
            }
            else
            {
                _courseIntroPlayer.Pause();
                toolStripButton9.Enabled = true;
            }
        }

        private void toolStripButton9_Click(object sender, EventArgs e)
        {
            _courseIntroPlayer.AdvanceFrame();
        }

        private void toolStripButton8_Click(object sender, EventArgs e)
        {
            // One frame is advanced only when GotoNextCamera reports success.
            if (_courseIntroPlayer.GotoNextCamera())
                _courseIntroPlayer.AdvanceFrame();
        }

        private void toolStripButton5_Click(object sender, EventArgs e)
        {
            // Mirrors the next camera handler, using the previous camera instead.
            if (_courseIntroPlayer.GotoPreviousCamera())
                _courseIntroPlayer.AdvanceFrame();
        }

        private void toolStripButton6_Click(object sender, EventArgs e)
        {
            // Followed by one AdvanceFrame call, as with the camera jumps.
            _courseIntroPlayer.ResetCamera();
            _courseIntroPlayer.AdvanceFrame();
        }

        private void toolStripButton10_Click(object sender, EventArgs e)
        {
            _courseIntroPlayer.AutoAdvance = toolStripButton10.Checked;
        }

        private void toolStripButton19_Click(object sender, EventArgs e)
        {
            // The button is CheckOnClick, so Checked already holds the new state when this runs.
            _kclRenderGroup3D.Enabled = toolStripButton19.Checked;
            interactiveRenderControl1.Invalidate();
        }

        /// <summary>
        /// Raised when a section's contents change through the render control. Every viewer reloads
        /// its list so that rows match the section.
        /// </summary>
        private void interactiveRenderControl1_SectionChanged(object sender, EventArgs e)
        {
            foreach (IGameDataSectionViewer sectionViewer in _sectionViewers)
            {
                sectionViewer.RefreshListView();
            }
        }

        /// <summary>
        /// The pointer, KCL pick and draw buttons act as a radio group. They are not CheckOnClick,
        /// so Checked changes only in these handlers, and the !Checked test means "not already
        /// active". Each handler unchecks the other two and installs a fresh mode.
        /// </summary>
        private void pointerModeButton_Click(object sender, EventArgs e)
        {
            if (!pointer3dModeButton.Checked)
            {
                draw3dPoint.Checked = false;
                pointer3dModeButton.Checked = true;
                kclPickModeButton.Checked = false;

                _render3D.InteractionMode = new PointerMode3D();
            }
        }

        private void kclPickModeButton_Click(object sender, EventArgs e)
        {
            if (!kclPickModeButton.Checked)
            {
                draw3dPoint.Checked = false;
                pointer3dModeButton.Checked = false;
                kclPickModeButton.Checked = true;

                // The pick mode receives the course collision so it can read values at the clicked
                // surface.
                _render3D.InteractionMode = new KCLValuePickMode3D(_courseInfo.Collision);
            }
        }

        /// <summary>
        /// Installs a route editing or point adding 3D mode for the section named by the combo box
        /// text. When the sections it needs are absent, it returns and the previously installed
        /// mode stays in place.
        /// </summary>
        private void ChangeDraw3dPointInteractionMode()
        {
            switch (draw3dPointMode.Text)
            {
                case "Enemy":
                    // Enemy mode needs either EPOI with EPAT or MEPO with MEPA. It prefers EPOI
                    // when both pairs exist.
                    if ((_mapData.EnemyPoint == null || _mapData.EnemyPath == null) &&
                        (_mapData.MiniGameEnemyPoint == null || _mapData.MiniGameEnemyPath == null)) return;

                    if (_mapData.EnemyPoint != null && _mapData.EnemyPath != null)
                    {
                        _render3D.InteractionMode = new RouteEditMode3D<EpoiEntry, IpatEpatEntry>(_mapData.EnemyPoint,
                            _mapData.EnemyPath, _courseInfo.Collision);
                    }
                    else
                    {
                        _render3D.InteractionMode = new RouteEditMode3D<MepoEntry, MepaEntry>(_mapData.MiniGameEnemyPoint, _mapData.MiniGameEnemyPath, _courseInfo.Collision);
                    }

                    break;
                case "Item":
                    if (_mapData.ItemPoint == null || _mapData.ItemPath == null) return;
                    _render3D.InteractionMode =
                        new RouteEditMode3D<IpoiEntry, IpatEpatEntry>(_mapData.ItemPoint, _mapData.ItemPath, _courseInfo.Collision);
                    break;
                case "Object":
                    if (_mapData.ObjectInformation == null) return;
                    // Object, Respawn and Points modes add single entries to OBJI, KTPJ and POIT.
                    // Enemy and Item modes edit a route made of points and paths.
                    _render3D.InteractionMode = new PointAdd3D<ObjiEntry>(_mapData.ObjectInformation, _courseInfo.Collision);
                    break;
                case "Respawn":
                    if (_mapData.KartPointJugem == null) return;
                    _render3D.InteractionMode = new PointAdd3D<KtpjEntry>(_mapData.KartPointJugem, _courseInfo.Collision);
                    break;
                case "Points":
                    if (_mapData.Point == null)
                    {
                        return;
                    }
                    _render3D.InteractionMode = new PointAdd3D<PoitEntry>(_mapData.Point, _courseInfo.Collision);
                    break;
            }
        }

        /// <summary>
        /// Unchecks the other two mode buttons, then builds the mode for the current combo
        /// selection.
        /// </summary>
        private void draw3d_Click(object sender, EventArgs e)
        {
            if (!draw3dPoint.Checked)
            {
                pointer3dModeButton.Checked = false;
                kclPickModeButton.Checked = false;
                draw3dPoint.Checked = true;

                ChangeDraw3dPointInteractionMode();
            }
        }

        /// <summary>
        /// Changing the combo box rebuilds the mode only while drawing is active; otherwise the
        /// choice waits for the next draw3d_Click.
        /// </summary>
        private void draw3dPointMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (draw3dPoint.Checked)
            {
                ChangeDraw3dPointInteractionMode();
            }
        }

        /// <summary>
        /// Copies every item's checked state into Show2D by index, not just the clicked item, then
        /// applies visibility again. The config change is saved on close.
        /// </summary>
        private void show2d_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < 12; i++)
            {
                ConfigManager.Config.CourseEditor.Show2D[i] = ((ToolStripMenuItem) show2dButton.DropDownItems[i]).Checked;
            }
            SetRenderGroup2DEnabled(_render2D);
            interactiveRenderControl1.Invalidate();
        }

        /// <summary>
        /// Same as show2d_Click with eleven items and Show3D.
        /// </summary>
        private void show3d_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < 11; i++)
            {
                ConfigManager.Config.CourseEditor.Show3D[i] = ((ToolStripMenuItem) show3dButton.DropDownItems[i]).Checked;
            }

            SetRenderGroup3DEnabled(_render3D);
            interactiveRenderControl1.Invalidate();
        }

        private void showPointSize2dButton_Click(object sender, EventArgs e)
        {
            // Stores the flag in config and redraws; the flag is not passed to any group here.
            ConfigManager.Config.CourseEditor.Show2D.ShowPointSize = showPointSize2dButton.Checked;
            interactiveRenderControl1.Invalidate();
        }

        private void showAngleButton_Click(object sender, EventArgs e)
        {
            ConfigManager.Config.CourseEditor.Show2D.ShowAngle = showAngleButton.Checked;
            interactiveRenderControl1.Invalidate();
        }

        private void CourseEditor_KeyDown(object sender, KeyEventArgs e)
        {
            
        }

        /// <summary>
        /// The combo index picks which map is enabled: 0 is local and 1 is global. Any other index,
        /// such as -1 with nothing selected, shows neither. The map options are visible only while
        /// the map button is checked.
        /// </summary>
        private void localMapButton_CheckedChanged(object sender, EventArgs e)
        {
            _localMapRender.Enabled = localGlobalMapButton.Checked && mapTypeComboBox.SelectedIndex == 0;
            _globalMapRender.Enabled = localGlobalMapButton.Checked && mapTypeComboBox.SelectedIndex == 1;

            transpLocalMapButton.Visible = localGlobalMapButton.Checked;
            mapTypeComboBox.Visible = localGlobalMapButton.Checked;

            interactiveRenderControl1.Invalidate();
        }

        private void transpLocalMapButton_CheckedChanged(object sender, EventArgs e)
        {
            // Both maps share one opacity: 0.5 when checked, 1 otherwise.
            _localMapRender.Opacity = transpLocalMapButton.Checked ? 0.5f : 1;
            _globalMapRender.Opacity = transpLocalMapButton.Checked ? 0.5f : 1;

            interactiveRenderControl1.Invalidate();
        }

        private void mapTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Computes the same two flags as the map button handler, and redraws as it does.
            _localMapRender.Enabled = localGlobalMapButton.Checked && mapTypeComboBox.SelectedIndex == 0;
            _globalMapRender.Enabled = localGlobalMapButton.Checked && mapTypeComboBox.SelectedIndex == 1;

            interactiveRenderControl1.Invalidate();
        }

        private void ImportJson(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog {Title = "Import JSON", Filter = "JavaScript Object Notation|*.json|All files|*.*"};

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (dialog.FileName.Length <= 0) return;
            }
        }

        /// <summary>
        /// Writes the whole map data object as indented JSON with Newtonsoft.Json. The archives and
        /// collision are held by the course object and are not included.
        /// </summary>
        private void ExportJson(object sender, EventArgs e)
        {
            var dialog = new SaveFileDialog {Title = "Export JSON", Filter = "JavaScript Object Notation|*.json|All files|*.*"};

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (dialog.FileName.Length <= 0) return;
                File.WriteAllText(dialog.FileName, JsonConvert.SerializeObject(_mapData, Formatting.Indented));
            }
        }

        private void saveMenu_Click(object sender, EventArgs e)
        {
            _courseInfo.Save();
        }

        /// <summary>
        /// Replaces the EPOI and EPAT contents with converted copies of IPOI and IPAT. It returns
        /// early when the item sections are absent. When the enemy sections are absent, nothing is
        /// copied, but the lists still refresh and the view redraws.
        /// </summary>
        private void ipoiToEpoi_Click(object sender, EventArgs e)
        {
            if (_mapData.ItemPoint == null || _mapData.ItemPath == null) return;

            if (_mapData.EnemyPoint != null && _mapData.EnemyPath != null)
            {
                // Clear then AddRange keeps the same section objects, which the viewers and render
                // groups already hold, so no rebinding is needed.
                _mapData.EnemyPoint.Entries.Clear();
                _mapData.EnemyPoint.Entries.AddRange(_mapData.ItemPoint.ToEpoi().Entries);

                _mapData.EnemyPath.Entries.Clear();
                _mapData.EnemyPath.Entries.AddRange(_mapData.ItemPath.ToEpat().Entries);
            }

            foreach (IGameDataSectionViewer sectionViewer in _sectionViewers)
            {
                sectionViewer.RefreshListView();
            }

            interactiveRenderControl1.Invalidate();
        }

        /// <summary>
        /// The reverse copy with the same guards: it returns when the item sections are absent, and
        /// copies only when both enemy sections exist.
        /// </summary>
        private void epoiToIpoi_Click(object sender, EventArgs e)
        {
            if (_mapData.ItemPoint == null || _mapData.ItemPath == null) return;

            if (_mapData.EnemyPoint != null && _mapData.EnemyPath != null)
            {
                _mapData.ItemPoint.Entries.Clear();
                _mapData.ItemPoint.Entries.AddRange(_mapData.EnemyPoint.ToIpoi().Entries);

                _mapData.ItemPath.Entries.Clear();
                _mapData.ItemPath.Entries.AddRange(_mapData.EnemyPath.ToIpat().Entries);
            }

            foreach (IGameDataSectionViewer sectionViewer in _sectionViewers)
            {
                sectionViewer.RefreshListView();
            }

            interactiveRenderControl1.Invalidate();
        }

        private void courseSettings_Click(object sender, EventArgs e)
        {
            CourseSettings settings = new CourseSettings(_courseInfo);

            settings.ShowDialog();
        }

        /// <summary>
        /// Reads the chosen file and, for OBJ input, opens CollisionDialog with the parsed model
        /// and the course.
        /// </summary>
        private void importCollision_Click(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog {Title = "Import Collision", Filter = KCL.GetConversionFileFilters()};

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (dialog.FileName.Length > 0)
                {
                    // The extension test is exact and case-sensitive, so only a lowercase ".obj"
                    // reaches the dialog. Any other choice closes with no effect.
                    if (System.IO.Path.GetExtension(dialog.FileName) == ".obj")
                    {
                        CollisionDialog collisionDialog = new CollisionDialog(new OBJ(File.ReadAllBytes(dialog.FileName)), _courseInfo);
                        collisionDialog.ShowDialog();
                    }
                }
            }
        }

        private void exportCollision_Click(object sender, EventArgs e)
        {
            var dialog = new SaveFileDialog {Title = "Export Collision", Filter = KCL.GetConversionFileFilters()};


            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (dialog.FileName.Length > 0)
                {
                    // Always writes OBJ data, whatever extension the chosen filter suggests.
                    OBJ obj = _courseInfo.Collision.ToOBJ();
                    File.WriteAllBytes(dialog.FileName, obj.Write());
                }
            }
        }

        private void TransformAllPoints(object sender, EventArgs e)
        {
            // The dialog edits the map data in place; the view is redrawn after it closes.
            new TransformNkmDialog(_mapData).ShowDialog();
            interactiveRenderControl1.Invalidate();
        }

        /// <summary>
        /// Rebuilds KTPJ from the EPOI route and links each checkpoint, if the map has any, to its
        /// nearest new respawn. The existing KTPJ entries are discarded first.
        /// </summary>
        private void GenerateRespawnPoints(object sender, EventArgs e)
        {
            // Linear scan for the KTPJ whose X and Z are closest to position. The earliest entry
            // wins ties, and an empty section gives null.
            KtpjEntry findNearestKtpj(Vector2 position)
            {
                KtpjEntry nearest = null;
                foreach (var ktpj in _mapData.KartPointJugem.Entries)
                {
                    if (nearest == null) nearest = ktpj;
                    else
                    {
                        Vector2 ktpjVec = new Vector2(ktpj.Position.X, ktpj.Position.Z);
                        Vector2 nearestVec = new Vector2(nearest.Position.X, nearest.Position.Z);
                        if ((position - ktpjVec).Length < (position - nearestVec).Length)
                        {
                            nearest = ktpj;
                        }
                    }
                }
                return nearest;
            }

            // Without enemy or respawn sections, or with fewer than two enemy points, no respawn
            // can be made, and the existing ones are kept.
            if (_mapData.EnemyPoint == null || _mapData.KartPointJugem == null || _mapData.EnemyPoint.Entries.Count < 2)
                return;

            // Generate Respawn Points
            _mapData.KartPointJugem.Entries.Clear();

            // New entries get Index 0, 1, 2 and so on in creation order. The checkpoint loop below
            // stores this Index as RespawnID.
            int ktpjId = 0;

            // We only want to generate every x entry in EPOI
            const int every = 4;

            // Holds an EPOI position chosen on one iteration. It becomes an entry on the next
            // iteration, so that the following point can set the facing.
            Vector3? lastMissingKtpj = null;

            for (int i = 0; i < _mapData.EnemyPoint.Entries.Count; i++)
            {
                if (lastMissingKtpj != null)
                {
                    Vector3 position = _mapData.EnemyPoint[i].Position;
                    // Converts atan2(dz, dx), measured from the current point to the saved one, to
                    // degrees, then rotation = -(deg + 90). For example, saved (10,0,0) and
                    // current (0,0,0) give 0 degrees and a rotation of -90.
                    double degrees = MathUtil.RadToDeg(Math.Atan2(lastMissingKtpj.Value.Z - position.Z, lastMissingKtpj.Value.X - position.X));
                    float rotation = -((float) degrees + 90f);
                    _mapData.KartPointJugem.Entries.Add(new KtpjEntry()
                    {
                        Position = (Vector3)lastMissingKtpj,
                        Rotation = new Vector3(0, rotation, 0),
                        EnemyPointID = (short) i,
                        ItemPointID = (short) i,
                        Index = ktpjId++,
                    });
                    lastMissingKtpj = null;
                }

                // With every = 4, EPOI 0, 4, 8 and so on become respawns. They are emitted at i =
                // 1, 5, 9 and linked to that index. A point saved on the final iteration has no
                // later iteration and gets no entry.
                if (i % every == 0)
                {
                    lastMissingKtpj = _mapData.EnemyPoint[i].Position;
                }
            }

            foreach (CpoiEntry cPoint in _mapData.CheckPoint?.Entries ?? new List<CpoiEntry>())
            {
                // Averages the checkpoint's two points into a 2D position for the nearest respawn
                // search.
                Vector2 averageVec = new Vector2((cPoint.Point1.X + cPoint.Point2.X) / 2,
                    (cPoint.Point1.Y + cPoint.Point2.Y) / 2);

                // The respawn Index is narrowed to a byte when stored.
                cPoint.RespawnID = (byte) findNearestKtpj(averageVec).Index;
            }

            foreach (IGameDataSectionViewer sectionViewer in _sectionViewers)
            {
                sectionViewer.RefreshListView();
            }

            interactiveRenderControl1.Invalidate();
        }

        /// <summary>
        /// Drops PATH routes that no OBJI or CAME entry references, along with their POIT entries,
        /// and renumbers the rest. Any exception is shown in a message box.
        /// </summary>
        private void CleanupRoutes(object sender, EventArgs e)
        {
            try
            {
                // POIT entries are stored back to back, so route k owns the NrPoit entries after
                // those of routes 0 to k-1. For example, counts 3 and 2 give points 0-2 and 3-4.
                List<PathPointInfo> paths = new List<PathPointInfo>();
                int pointIndex = 0;

                foreach (PathEntry path in _mapData.Path.Entries)
                {
                    var points = new List<PoitEntry>();
                    for (int j = 0; j < path.NrPoit; j++)
                    {
                        points.Add(_mapData.Point[pointIndex]);
                        pointIndex++;
                    }

                    paths.Add(new PathPointInfo()
                    {
                        Path = path,
                        Points = points
                    });
                }

                int index = 0;

                // Records each OBJI that references a route through RouteID. An ID with no
                // matching route, such as a negative one, throws, and the catch skips that object.
                foreach (ObjiEntry obji in _mapData.ObjectInformation.Entries)
                {
                    try
                    {
                        paths[obji.RouteID].UsedBy.Add(new PathPointInfo.UsedByInfo() {Index = index, Section = 0});
                    }
                    catch
                    {
                    }

                    index++;
                }

                index = 0;
                // The same scan for CAME entries through LinkedRoute, tagged as section 1.
                foreach (CameEntry came in _mapData.Camera.Entries)
                {
                    try
                    {
                        paths[came.LinkedRoute].UsedBy.Add(new PathPointInfo.UsedByInfo() {Index = index, Section = 1});
                    }
                    catch
                    {
                    }

                    index++;
                }

                // The sections are cleared only after every lookup above has succeeded. An error
                // before this point leaves PATH and POIT untouched.
                _mapData.Path.Entries.Clear();
                _mapData.Point.Entries.Clear();

                int routeIndex = 0;
                // Kept routes are renumbered in order. For example, with routes 0, 1 and 2 where 1
                // is unused, route 2 becomes 1, and every OBJI or CAME entry that used it is
                // rewritten to 1.
                foreach (PathPointInfo info in paths.Where(x => x.UsedBy.Count > 0))
                {
                    info.Path.Index = (byte) routeIndex;
                    _mapData.Path.Entries.Add(info.Path);
                    _mapData.Point.Entries.AddRange(info.Points);

                    foreach (PathPointInfo.UsedByInfo useInfo in info.UsedBy)
                    {
                        // Section 0 marks an OBJI entry; any other value marks a CAME entry.
                        if (useInfo.Section == 0)
                        {
                            _mapData.ObjectInformation[useInfo.Index].RouteID = (short) routeIndex;
                        }
                        else
                        {
                            _mapData.Camera[useInfo.Index].LinkedRoute = (short) routeIndex;
                        }
                    }

                    routeIndex++;
                }

                foreach (IGameDataSectionViewer sectionViewer in _sectionViewers)
                {
                    sectionViewer.RefreshListView();
                }

                interactiveRenderControl1.Invalidate();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void toolStripMain_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
        }

        private void show3dButton_ButtonClick(object sender, EventArgs e)
        {
        }

        private void toolStripButton20_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Asks before every close, whether or not there are unsaved changes. Answering No cancels
        /// the close, so FormClosed and its cleanup run only after Yes.
        /// </summary>
        private void CourseEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            if(MessageBox.Show("Are you sure you want to exit the editor?\nAll unsaved changes will be lost.", "Exit", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Disposes the container, and with it the main menu, before the base form disposes its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree. The render control and its toolbars sit in the top panel of the
        /// inner split, the section tabs go below, and the property grid and archive trees fill the
        /// right panel. toolStrip2 and toolStrip4 start hidden and mode3DButton starts checked,
        /// matching the 3D view on open. The item order in the two Show drop-downs is what the
        /// Show2D and Show3D index loops rely on.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CourseEditor));
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            splitContainer2 = new System.Windows.Forms.SplitContainer();
            interactiveRenderControl1 = new LibLevelEditor.UI.InteractiveRenderControl.InteractiveRenderControl();
            toolStrip2 = new System.Windows.Forms.ToolStrip();
            toolStripButton5 = new System.Windows.Forms.ToolStripButton();
            toolStripButton6 = new System.Windows.Forms.ToolStripButton();
            toolStripButton7 = new System.Windows.Forms.ToolStripButton();
            toolStripButton9 = new System.Windows.Forms.ToolStripButton();
            toolStripButton8 = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            toolStripButton10 = new System.Windows.Forms.ToolStripButton();
            toolStrip3dMode = new System.Windows.Forms.ToolStrip();
            show3dButton = new System.Windows.Forms.ToolStripSplitButton();
            oBJIToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            kPTSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            kTPJToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            kTP2ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            kTPCToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            kTPMToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            iPOIToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            ePOIToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            aREAToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            cAMEToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            draw3dPointMode = new System.Windows.Forms.ToolStripComboBox();
            draw3dPoint = new System.Windows.Forms.ToolStripButton();
            kclPickModeButton = new System.Windows.Forms.ToolStripButton();
            pointer3dModeButton = new System.Windows.Forms.ToolStripButton();
            toolStripButton19 = new System.Windows.Forms.ToolStripButton();
            toolStrip4 = new System.Windows.Forms.ToolStrip();
            show2dButton = new System.Windows.Forms.ToolStripSplitButton();
            oBJIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            pOITToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            kTPSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            kTPJToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            kTP2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            kTPCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            kTPMToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            cPOIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            iPOIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ePOIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            aREAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            cAMEToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            showAngleButton = new System.Windows.Forms.ToolStripButton();
            showPointSize2dButton = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            localGlobalMapButton = new System.Windows.Forms.ToolStripButton();
            transpLocalMapButton = new System.Windows.Forms.ToolStripButton();
            mapTypeComboBox = new System.Windows.Forms.ToolStripComboBox();
            toolStripMain = new System.Windows.Forms.ToolStrip();
            enableFogButton = new System.Windows.Forms.ToolStripButton();
            toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            mode3DButton = new System.Windows.Forms.ToolStripButton();
            toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            toolStripButton4 = new System.Windows.Forms.ToolStripButton();
            tabControl2 = new System.Windows.Forms.TabControl();
            tabControl1 = new System.Windows.Forms.TabControl();
            tabPage1 = new System.Windows.Forms.TabPage();
            propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            tabPage2 = new System.Windows.Forms.TabPage();
            treeView1 = new System.Windows.Forms.TreeView();
            toolStrip5 = new System.Windows.Forms.ToolStrip();
            toolStripButton12 = new System.Windows.Forms.ToolStripButton();
            toolStripButton13 = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            toolStripButton11 = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            toolStripButton14 = new System.Windows.Forms.ToolStripButton();
            tabPage5 = new System.Windows.Forms.TabPage();
            treeView2 = new System.Windows.Forms.TreeView();
            toolStrip6 = new System.Windows.Forms.ToolStrip();
            toolStripButton15 = new System.Windows.Forms.ToolStripButton();
            toolStripButton16 = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            toolStripButton17 = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            toolStripButton18 = new System.Windows.Forms.ToolStripButton();
            statusStrip1 = new System.Windows.Forms.StatusStrip();
            mainMenu1 = new LibLevelEditor.UI.MainMenu(components);
            menuItem1 = new System.Windows.Forms.MenuItem();
            menuItem2 = new System.Windows.Forms.MenuItem();
            menuItem3 = new System.Windows.Forms.MenuItem();
            menuItem4 = new System.Windows.Forms.MenuItem();
            menuItem5 = new System.Windows.Forms.MenuItem();
            menuItem10 = new System.Windows.Forms.MenuItem();
            menuItem13 = new System.Windows.Forms.MenuItem();
            menuItem14 = new System.Windows.Forms.MenuItem();
            menuItem11 = new System.Windows.Forms.MenuItem();
            menuItem7 = new System.Windows.Forms.MenuItem();
            menuItem8 = new System.Windows.Forms.MenuItem();
            menuItem6 = new System.Windows.Forms.MenuItem();
            menuItem9 = new System.Windows.Forms.MenuItem();
            menuItem16 = new System.Windows.Forms.MenuItem();
            menuItem15 = new System.Windows.Forms.MenuItem();
            menuItem17 = new System.Windows.Forms.MenuItem();
            menuItem12 = new System.Windows.Forms.MenuItem();
            ((System.ComponentModel.ISupportInitialize) splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) splitContainer2).BeginInit();
            splitContainer2.Panel1.SuspendLayout();
            splitContainer2.Panel2.SuspendLayout();
            splitContainer2.SuspendLayout();
            toolStrip2.SuspendLayout();
            toolStrip3dMode.SuspendLayout();
            toolStrip4.SuspendLayout();
            toolStripMain.SuspendLayout();
            tabControl1.SuspendLayout();
            tabPage1.SuspendLayout();
            tabPage2.SuspendLayout();
            toolStrip5.SuspendLayout();
            tabPage5.SuspendLayout();
            toolStrip6.SuspendLayout();
            SuspendLayout();
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            splitContainer1.Location = new System.Drawing.Point(0, 0);
            splitContainer1.Margin = new System.Windows.Forms.Padding(0);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Panel1.Controls.Add(splitContainer2);
            splitContainer1.Panel2.Controls.Add(tabControl1);
            splitContainer1.Size = new System.Drawing.Size(1020, 507);
            splitContainer1.SplitterDistance = 800;
            splitContainer1.TabIndex = 0;
            // 
            // splitContainer2
            // 
            splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            splitContainer2.Location = new System.Drawing.Point(0, 0);
            splitContainer2.Name = "splitContainer2";
            splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            splitContainer2.Panel1.Controls.Add(interactiveRenderControl1);
            splitContainer2.Panel1.Controls.Add(toolStrip2);
            splitContainer2.Panel1.Controls.Add(toolStrip3dMode);
            splitContainer2.Panel1.Controls.Add(toolStrip4);
            splitContainer2.Panel1.Controls.Add(toolStripMain);
            splitContainer2.Panel2.Controls.Add(tabControl2);
            splitContainer2.Size = new System.Drawing.Size(800, 507);
            splitContainer2.SplitterDistance = 327;
            splitContainer2.TabIndex = 0;
            // 
            // interactiveRenderControl1
            // 
            interactiveRenderControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            interactiveRenderControl1.FogAlpha = 0F;
            interactiveRenderControl1.FogColor = System.Drawing.Color.Empty;
            interactiveRenderControl1.FogDensity = 0F;
            interactiveRenderControl1.FogEnabled = false;
            interactiveRenderControl1.Location = new System.Drawing.Point(0, 50);
            interactiveRenderControl1.Margin = new System.Windows.Forms.Padding(4);
            interactiveRenderControl1.MaximumViewport = 8192F;
            interactiveRenderControl1.MinimumViewport = 256F;
            interactiveRenderControl1.Name = "interactiveRenderControl1";
            interactiveRenderControl1.SelectedRenderEntity = null;
            interactiveRenderControl1.Size = new System.Drawing.Size(800, 277);
            interactiveRenderControl1.TabIndex = 1;
            interactiveRenderControl1.Viewport = 8192F;
            interactiveRenderControl1.SelectionChanged += new System.EventHandler(interactiveRenderControl1_SelectionChanged);
            interactiveRenderControl1.SectionChanged += new System.EventHandler(interactiveRenderControl1_SectionChanged);
            // 
            // toolStrip2
            // 
            toolStrip2.Dock = System.Windows.Forms.DockStyle.Bottom;
            toolStrip2.ImageScalingSize = new System.Drawing.Size(20, 20);
            toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                toolStripButton5,
                toolStripButton6,
                toolStripButton7,
                toolStripButton9,
                toolStripButton8,
                toolStripSeparator2,
                toolStripButton10});
            toolStrip2.Location = new System.Drawing.Point(0, 307);
            toolStrip2.Name = "toolStrip2";
            toolStrip2.Size = new System.Drawing.Size(805, 25);
            toolStrip2.TabIndex = 2;
            toolStrip2.Text = "toolStrip2";
            toolStrip2.Visible = false;
            // 
            // toolStripButton5
            // 
            toolStripButton5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButton5.Image = (System.Drawing.Image) resources.GetObject("toolStripButton5.Image");
            toolStripButton5.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton5.Name = "toolStripButton5";
            toolStripButton5.Size = new System.Drawing.Size(24, 22);
            toolStripButton5.Text = "Previous Camera";
            toolStripButton5.Click += new System.EventHandler(toolStripButton5_Click);
            // 
            // toolStripButton6
            // 
            toolStripButton6.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButton6.Image = (System.Drawing.Image) resources.GetObject("toolStripButton6.Image");
            toolStripButton6.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton6.Name = "toolStripButton6";
            toolStripButton6.Size = new System.Drawing.Size(24, 22);
            toolStripButton6.Text = "Goto Camera Start";
            toolStripButton6.Click += new System.EventHandler(toolStripButton6_Click);
            // 
            // toolStripButton7
            // 
            toolStripButton7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButton7.Image = (System.Drawing.Image) resources.GetObject("toolStripButton7.Image");
            toolStripButton7.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton7.Name = "toolStripButton7";
            toolStripButton7.Size = new System.Drawing.Size(24, 22);
            toolStripButton7.Text = "Play/Pause";
            toolStripButton7.Click += new System.EventHandler(toolStripButton7_Click);
            // 
            // toolStripButton9
            // 
            toolStripButton9.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButton9.Image = (System.Drawing.Image) resources.GetObject("toolStripButton9.Image");
            toolStripButton9.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton9.Name = "toolStripButton9";
            toolStripButton9.Size = new System.Drawing.Size(24, 22);
            toolStripButton9.Text = "Next Frame";
            toolStripButton9.Click += new System.EventHandler(toolStripButton9_Click);
            // 
            // toolStripButton8
            // 
            toolStripButton8.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButton8.Image = (System.Drawing.Image) resources.GetObject("toolStripButton8.Image");
            toolStripButton8.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton8.Name = "toolStripButton8";
            toolStripButton8.Size = new System.Drawing.Size(24, 22);
            toolStripButton8.Text = "Next Camera";
            toolStripButton8.Click += new System.EventHandler(toolStripButton8_Click);
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton10
            // 
            toolStripButton10.Checked = true;
            toolStripButton10.CheckOnClick = true;
            toolStripButton10.CheckState = System.Windows.Forms.CheckState.Checked;
            toolStripButton10.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButton10.Image = (System.Drawing.Image) resources.GetObject("toolStripButton10.Image");
            toolStripButton10.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton10.Name = "toolStripButton10";
            toolStripButton10.Size = new System.Drawing.Size(24, 22);
            toolStripButton10.Text = "Auto Advance to Next Camera";
            toolStripButton10.Click += new System.EventHandler(toolStripButton10_Click);
            // 
            // toolStrip3dMode
            // 
            toolStrip3dMode.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                show3dButton,
                draw3dPointMode,
                draw3dPoint,
                kclPickModeButton,
                pointer3dModeButton,
                toolStripButton19});
            toolStrip3dMode.Location = new System.Drawing.Point(0, 25);
            toolStrip3dMode.Name = "toolStrip3dMode";
            toolStrip3dMode.Size = new System.Drawing.Size(800, 25);
            toolStrip3dMode.TabIndex = 3;
            toolStrip3dMode.Text = "toolStrip3";
            // 
            // show3dButton
            // 
            show3dButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            show3dButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                oBJIToolStripMenuItem1,
                toolStripMenuItem1,
                kPTSToolStripMenuItem,
                kTPJToolStripMenuItem1,
                kTP2ToolStripMenuItem1,
                kTPCToolStripMenuItem1,
                kTPMToolStripMenuItem1,
                iPOIToolStripMenuItem1,
                ePOIToolStripMenuItem1,
                aREAToolStripMenuItem1,
                cAMEToolStripMenuItem1});
            show3dButton.Image = (System.Drawing.Image) resources.GetObject("show3dButton.Image");
            show3dButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            show3dButton.Name = "show3dButton";
            show3dButton.Size = new System.Drawing.Size(52, 22);
            show3dButton.Text = "Show";
            show3dButton.ButtonClick += new System.EventHandler(show3dButton_ButtonClick);
            // 
            // oBJIToolStripMenuItem1
            // 
            oBJIToolStripMenuItem1.CheckOnClick = true;
            oBJIToolStripMenuItem1.Name = "oBJIToolStripMenuItem1";
            oBJIToolStripMenuItem1.Size = new System.Drawing.Size(137, 22);
            oBJIToolStripMenuItem1.Text = "OBJI";
            oBJIToolStripMenuItem1.Click += new System.EventHandler(show3d_Click);
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.CheckOnClick = true;
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new System.Drawing.Size(137, 22);
            toolStripMenuItem1.Text = "POIT";
            toolStripMenuItem1.Click += new System.EventHandler(show3d_Click);
            // 
            // kPTSToolStripMenuItem
            // 
            kPTSToolStripMenuItem.CheckOnClick = true;
            kPTSToolStripMenuItem.Name = "kPTSToolStripMenuItem";
            kPTSToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            kPTSToolStripMenuItem.Text = "KPTS";
            kPTSToolStripMenuItem.Click += new System.EventHandler(show3d_Click);
            // 
            // kTPJToolStripMenuItem1
            // 
            kTPJToolStripMenuItem1.CheckOnClick = true;
            kTPJToolStripMenuItem1.Name = "kTPJToolStripMenuItem1";
            kTPJToolStripMenuItem1.Size = new System.Drawing.Size(137, 22);
            kTPJToolStripMenuItem1.Text = "KTPJ";
            kTPJToolStripMenuItem1.Click += new System.EventHandler(show3d_Click);
            // 
            // kTP2ToolStripMenuItem1
            // 
            kTP2ToolStripMenuItem1.CheckOnClick = true;
            kTP2ToolStripMenuItem1.Name = "kTP2ToolStripMenuItem1";
            kTP2ToolStripMenuItem1.Size = new System.Drawing.Size(137, 22);
            kTP2ToolStripMenuItem1.Text = "KTP2";
            kTP2ToolStripMenuItem1.Click += new System.EventHandler(show3d_Click);
            // 
            // kTPCToolStripMenuItem1
            // 
            kTPCToolStripMenuItem1.CheckOnClick = true;
            kTPCToolStripMenuItem1.Name = "kTPCToolStripMenuItem1";
            kTPCToolStripMenuItem1.Size = new System.Drawing.Size(137, 22);
            kTPCToolStripMenuItem1.Text = "KTPC";
            kTPCToolStripMenuItem1.Click += new System.EventHandler(show3d_Click);
            // 
            // kTPMToolStripMenuItem1
            // 
            kTPMToolStripMenuItem1.CheckOnClick = true;
            kTPMToolStripMenuItem1.Name = "kTPMToolStripMenuItem1";
            kTPMToolStripMenuItem1.Size = new System.Drawing.Size(137, 22);
            kTPMToolStripMenuItem1.Text = "KTPM";
            kTPMToolStripMenuItem1.Click += new System.EventHandler(show3d_Click);
            // 
            // iPOIToolStripMenuItem1
            // 
            iPOIToolStripMenuItem1.CheckOnClick = true;
            iPOIToolStripMenuItem1.Name = "iPOIToolStripMenuItem1";
            iPOIToolStripMenuItem1.Size = new System.Drawing.Size(137, 22);
            iPOIToolStripMenuItem1.Text = "IPOI";
            iPOIToolStripMenuItem1.Click += new System.EventHandler(show3d_Click);
            // 
            // ePOIToolStripMenuItem1
            // 
            ePOIToolStripMenuItem1.CheckOnClick = true;
            ePOIToolStripMenuItem1.Name = "ePOIToolStripMenuItem1";
            ePOIToolStripMenuItem1.Size = new System.Drawing.Size(137, 22);
            ePOIToolStripMenuItem1.Text = "EPOI/MEPO";
            ePOIToolStripMenuItem1.Click += new System.EventHandler(show3d_Click);
            // 
            // aREAToolStripMenuItem1
            // 
            aREAToolStripMenuItem1.CheckOnClick = true;
            aREAToolStripMenuItem1.Name = "aREAToolStripMenuItem1";
            aREAToolStripMenuItem1.Size = new System.Drawing.Size(137, 22);
            aREAToolStripMenuItem1.Text = "AREA";
            aREAToolStripMenuItem1.Click += new System.EventHandler(show3d_Click);
            // 
            // cAMEToolStripMenuItem1
            // 
            cAMEToolStripMenuItem1.CheckOnClick = true;
            cAMEToolStripMenuItem1.Name = "cAMEToolStripMenuItem1";
            cAMEToolStripMenuItem1.Size = new System.Drawing.Size(137, 22);
            cAMEToolStripMenuItem1.Text = "CAME";
            cAMEToolStripMenuItem1.Click += new System.EventHandler(show3d_Click);
            // 
            // draw3dPointMode
            // 
            draw3dPointMode.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            draw3dPointMode.Items.AddRange(new object[] {
                "Enemy",
                "Item",
                "Object",
                "Respawn",
                "Points"});
            draw3dPointMode.Name = "draw3dPointMode";
            draw3dPointMode.Size = new System.Drawing.Size(75, 25);
            draw3dPointMode.SelectedIndexChanged += new System.EventHandler(draw3dPointMode_SelectedIndexChanged);
            // 
            // draw3dPoint
            // 
            draw3dPoint.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            draw3dPoint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            draw3dPoint.Image = global::MarioKartToolbox.Properties.Resources.pencil;
            draw3dPoint.ImageTransparentColor = System.Drawing.Color.Magenta;
            draw3dPoint.Name = "draw3dPoint";
            draw3dPoint.Size = new System.Drawing.Size(23, 22);
            draw3dPoint.Text = "Draw Point";
            draw3dPoint.Click += new System.EventHandler(draw3d_Click);
            // 
            // kclPickModeButton
            // 
            kclPickModeButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            kclPickModeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            kclPickModeButton.Image = global::MarioKartToolbox.Properties.Resources.leaf_red_cursor;
            kclPickModeButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            kclPickModeButton.Name = "kclPickModeButton";
            kclPickModeButton.Size = new System.Drawing.Size(23, 22);
            kclPickModeButton.Text = "KCL Pick Value Mode";
            kclPickModeButton.Click += new System.EventHandler(kclPickModeButton_Click);
            // 
            // pointer3dModeButton
            // 
            pointer3dModeButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            pointer3dModeButton.Checked = true;
            pointer3dModeButton.CheckState = System.Windows.Forms.CheckState.Checked;
            pointer3dModeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            pointer3dModeButton.Image = global::MarioKartToolbox.Properties.Resources.cursor;
            pointer3dModeButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            pointer3dModeButton.Name = "pointer3dModeButton";
            pointer3dModeButton.Size = new System.Drawing.Size(23, 22);
            pointer3dModeButton.Text = "Cursor Mode";
            pointer3dModeButton.Click += new System.EventHandler(pointerModeButton_Click);
            // 
            // toolStripButton19
            // 
            toolStripButton19.CheckOnClick = true;
            toolStripButton19.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButton19.Image = global::MarioKartToolbox.Properties.Resources.leaf_red;
            toolStripButton19.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton19.Name = "toolStripButton19";
            toolStripButton19.Size = new System.Drawing.Size(23, 22);
            toolStripButton19.Text = "Display Collision";
            toolStripButton19.Click += new System.EventHandler(toolStripButton19_Click);
            // 
            // toolStrip4
            // 
            toolStrip4.ImageScalingSize = new System.Drawing.Size(20, 20);
            toolStrip4.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                show2dButton,
                showAngleButton,
                showPointSize2dButton,
                toolStripSeparator7,
                localGlobalMapButton,
                transpLocalMapButton,
                mapTypeComboBox});
            toolStrip4.Location = new System.Drawing.Point(0, 25);
            toolStrip4.Name = "toolStrip4";
            toolStrip4.Size = new System.Drawing.Size(805, 25);
            toolStrip4.TabIndex = 4;
            toolStrip4.Text = "toolStrip4";
            toolStrip4.Visible = false;
            // 
            // show2dButton
            // 
            show2dButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            show2dButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                oBJIToolStripMenuItem,
                pOITToolStripMenuItem,
                kTPSToolStripMenuItem,
                kTPJToolStripMenuItem,
                kTP2ToolStripMenuItem,
                kTPCToolStripMenuItem,
                kTPMToolStripMenuItem,
                cPOIToolStripMenuItem,
                iPOIToolStripMenuItem,
                ePOIToolStripMenuItem,
                aREAToolStripMenuItem,
                cAMEToolStripMenuItem});
            show2dButton.Image = (System.Drawing.Image) resources.GetObject("show2dButton.Image");
            show2dButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            show2dButton.Name = "show2dButton";
            show2dButton.Size = new System.Drawing.Size(52, 22);
            show2dButton.Text = "Show";
            // 
            // oBJIToolStripMenuItem
            // 
            oBJIToolStripMenuItem.CheckOnClick = true;
            oBJIToolStripMenuItem.Name = "oBJIToolStripMenuItem";
            oBJIToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            oBJIToolStripMenuItem.Text = "OBJI";
            oBJIToolStripMenuItem.Click += new System.EventHandler(show2d_Click);
            // 
            // pOITToolStripMenuItem
            // 
            pOITToolStripMenuItem.CheckOnClick = true;
            pOITToolStripMenuItem.Name = "pOITToolStripMenuItem";
            pOITToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            pOITToolStripMenuItem.Text = "POIT";
            pOITToolStripMenuItem.Click += new System.EventHandler(show2d_Click);
            // 
            // kTPSToolStripMenuItem
            // 
            kTPSToolStripMenuItem.CheckOnClick = true;
            kTPSToolStripMenuItem.Name = "kTPSToolStripMenuItem";
            kTPSToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            kTPSToolStripMenuItem.Text = "KTPS";
            kTPSToolStripMenuItem.Click += new System.EventHandler(show2d_Click);
            // 
            // kTPJToolStripMenuItem
            // 
            kTPJToolStripMenuItem.CheckOnClick = true;
            kTPJToolStripMenuItem.Name = "kTPJToolStripMenuItem";
            kTPJToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            kTPJToolStripMenuItem.Text = "KTPJ";
            kTPJToolStripMenuItem.Click += new System.EventHandler(show2d_Click);
            // 
            // kTP2ToolStripMenuItem
            // 
            kTP2ToolStripMenuItem.CheckOnClick = true;
            kTP2ToolStripMenuItem.Name = "kTP2ToolStripMenuItem";
            kTP2ToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            kTP2ToolStripMenuItem.Text = "KTP2";
            kTP2ToolStripMenuItem.Click += new System.EventHandler(show2d_Click);
            // 
            // kTPCToolStripMenuItem
            // 
            kTPCToolStripMenuItem.CheckOnClick = true;
            kTPCToolStripMenuItem.Name = "kTPCToolStripMenuItem";
            kTPCToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            kTPCToolStripMenuItem.Text = "KTPC";
            kTPCToolStripMenuItem.Click += new System.EventHandler(show2d_Click);
            // 
            // kTPMToolStripMenuItem
            // 
            kTPMToolStripMenuItem.CheckOnClick = true;
            kTPMToolStripMenuItem.Name = "kTPMToolStripMenuItem";
            kTPMToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            kTPMToolStripMenuItem.Text = "KTPM";
            kTPMToolStripMenuItem.Click += new System.EventHandler(show2d_Click);
            // 
            // cPOIToolStripMenuItem
            // 
            cPOIToolStripMenuItem.CheckOnClick = true;
            cPOIToolStripMenuItem.Name = "cPOIToolStripMenuItem";
            cPOIToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            cPOIToolStripMenuItem.Text = "CPOI";
            cPOIToolStripMenuItem.Click += new System.EventHandler(show2d_Click);
            // 
            // iPOIToolStripMenuItem
            // 
            iPOIToolStripMenuItem.CheckOnClick = true;
            iPOIToolStripMenuItem.Name = "iPOIToolStripMenuItem";
            iPOIToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            iPOIToolStripMenuItem.Text = "IPOI";
            iPOIToolStripMenuItem.Click += new System.EventHandler(show2d_Click);
            // 
            // ePOIToolStripMenuItem
            // 
            ePOIToolStripMenuItem.CheckOnClick = true;
            ePOIToolStripMenuItem.Name = "ePOIToolStripMenuItem";
            ePOIToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            ePOIToolStripMenuItem.Text = "EPOI/MEPO";
            ePOIToolStripMenuItem.Click += new System.EventHandler(show2d_Click);
            // 
            // aREAToolStripMenuItem
            // 
            aREAToolStripMenuItem.CheckOnClick = true;
            aREAToolStripMenuItem.Name = "aREAToolStripMenuItem";
            aREAToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            aREAToolStripMenuItem.Text = "AREA";
            aREAToolStripMenuItem.Click += new System.EventHandler(show2d_Click);
            // 
            // cAMEToolStripMenuItem
            // 
            cAMEToolStripMenuItem.CheckOnClick = true;
            cAMEToolStripMenuItem.Name = "cAMEToolStripMenuItem";
            cAMEToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            cAMEToolStripMenuItem.Text = "CAME";
            cAMEToolStripMenuItem.Click += new System.EventHandler(show2d_Click);
            // 
            // showAngleButton
            // 
            showAngleButton.CheckOnClick = true;
            showAngleButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            showAngleButton.Image = global::MarioKartToolbox.Properties.Resources.ruler_triangle;
            showAngleButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            showAngleButton.Name = "showAngleButton";
            showAngleButton.Size = new System.Drawing.Size(24, 22);
            showAngleButton.Text = "Show Angle";
            showAngleButton.Click += new System.EventHandler(showAngleButton_Click);
            // 
            // showPointSize2dButton
            // 
            showPointSize2dButton.CheckOnClick = true;
            showPointSize2dButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            showPointSize2dButton.Image = global::MarioKartToolbox.Properties.Resources.traffic_cone;
            showPointSize2dButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            showPointSize2dButton.Name = "showPointSize2dButton";
            showPointSize2dButton.Size = new System.Drawing.Size(24, 22);
            showPointSize2dButton.Text = "Show point size";
            showPointSize2dButton.Click += new System.EventHandler(showPointSize2dButton_Click);
            // 
            // toolStripSeparator7
            // 
            toolStripSeparator7.Name = "toolStripSeparator7";
            toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // localGlobalMapButton
            // 
            localGlobalMapButton.CheckOnClick = true;
            localGlobalMapButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            localGlobalMapButton.Image = global::MarioKartToolbox.Properties.Resources.map;
            localGlobalMapButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            localGlobalMapButton.Name = "localGlobalMapButton";
            localGlobalMapButton.Size = new System.Drawing.Size(24, 22);
            localGlobalMapButton.Text = "Show Map";
            localGlobalMapButton.CheckedChanged += new System.EventHandler(localMapButton_CheckedChanged);
            // 
            // transpLocalMapButton
            // 
            transpLocalMapButton.CheckOnClick = true;
            transpLocalMapButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            transpLocalMapButton.Image = global::MarioKartToolbox.Properties.Resources.layer_transparent;
            transpLocalMapButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            transpLocalMapButton.Name = "transpLocalMapButton";
            transpLocalMapButton.Size = new System.Drawing.Size(24, 22);
            transpLocalMapButton.Text = "Show Transparent Map";
            transpLocalMapButton.Visible = false;
            transpLocalMapButton.CheckedChanged += new System.EventHandler(transpLocalMapButton_CheckedChanged);
            // 
            // mapTypeComboBox
            // 
            mapTypeComboBox.DropDownWidth = 121;
            mapTypeComboBox.Items.AddRange(new object[] {
                "Local",
                "Global"});
            mapTypeComboBox.Name = "mapTypeComboBox";
            mapTypeComboBox.Size = new System.Drawing.Size(75, 25);
            mapTypeComboBox.Text = "Local";
            mapTypeComboBox.Visible = false;
            mapTypeComboBox.SelectedIndexChanged += new System.EventHandler(mapTypeComboBox_SelectedIndexChanged);
            // 
            // toolStripMain
            // 
            toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                enableFogButton,
                toolStripButton1,
                mode3DButton,
                toolStripButton2,
                toolStripButton3,
                toolStripSeparator1,
                toolStripButton4});
            toolStripMain.Location = new System.Drawing.Point(0, 0);
            toolStripMain.Name = "toolStripMain";
            toolStripMain.Size = new System.Drawing.Size(800, 25);
            toolStripMain.TabIndex = 0;
            toolStripMain.Text = "toolStrip1";
            toolStripMain.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(toolStripMain_ItemClicked);
            // 
            // enableFogButton
            // 
            enableFogButton.CheckOnClick = true;
            enableFogButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            enableFogButton.Enabled = false;
            enableFogButton.Image = (System.Drawing.Image) resources.GetObject("enableFogButton.Image");
            enableFogButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            enableFogButton.Name = "enableFogButton";
            enableFogButton.Size = new System.Drawing.Size(23, 22);
            enableFogButton.Text = "Display Fog";
            enableFogButton.Visible = false;
            enableFogButton.Click += new System.EventHandler(enableFogButton_Click);
            // 
            // toolStripButton1
            // 
            toolStripButton1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            toolStripButton1.CheckOnClick = true;
            toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButton1.Image = (System.Drawing.Image) resources.GetObject("toolStripButton1.Image");
            toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton1.Name = "toolStripButton1";
            toolStripButton1.Size = new System.Drawing.Size(23, 22);
            toolStripButton1.Text = "Course Intro Player";
            toolStripButton1.Click += new System.EventHandler(toolStripButton1_Click);
            // 
            // mode3DButton
            // 
            mode3DButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            mode3DButton.Checked = true;
            mode3DButton.CheckOnClick = true;
            mode3DButton.CheckState = System.Windows.Forms.CheckState.Checked;
            mode3DButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            mode3DButton.Image = (System.Drawing.Image) resources.GetObject("mode3DButton.Image");
            mode3DButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            mode3DButton.Name = "mode3DButton";
            mode3DButton.Size = new System.Drawing.Size(23, 22);
            mode3DButton.Text = "3D Mode";
            mode3DButton.Click += new System.EventHandler(mode3DButton_Click);
            // 
            // toolStripButton2
            // 
            toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButton2.Image = (System.Drawing.Image) resources.GetObject("toolStripButton2.Image");
            toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton2.Name = "toolStripButton2";
            toolStripButton2.Size = new System.Drawing.Size(23, 22);
            toolStripButton2.Text = "Course Settings";
            toolStripButton2.Click += new System.EventHandler(toolStripButton2_Click);
            // 
            // toolStripButton3
            // 
            toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButton3.Image = (System.Drawing.Image) resources.GetObject("toolStripButton3.Image");
            toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton3.Name = "toolStripButton3";
            toolStripButton3.Size = new System.Drawing.Size(23, 22);
            toolStripButton3.Text = "Save";
            toolStripButton3.Click += new System.EventHandler(toolStripButton3_Click);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton4
            // 
            toolStripButton4.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            toolStripButton4.CheckOnClick = true;
            toolStripButton4.Image = (System.Drawing.Image) resources.GetObject("toolStripButton4.Image");
            toolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton4.Name = "toolStripButton4";
            toolStripButton4.Size = new System.Drawing.Size(41, 22);
            toolStripButton4.Text = "XY";
            toolStripButton4.Click += new System.EventHandler(toolStripButton4_Click);
            // 
            // tabControl2
            // 
            tabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControl2.Location = new System.Drawing.Point(0, 0);
            tabControl2.Name = "tabControl2";
            tabControl2.SelectedIndex = 0;
            tabControl2.Size = new System.Drawing.Size(800, 176);
            tabControl2.TabIndex = 0;
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Controls.Add(tabPage5);
            tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControl1.Location = new System.Drawing.Point(0, 0);
            tabControl1.Margin = new System.Windows.Forms.Padding(0);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(216, 507);
            tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(propertyGrid1);
            tabPage1.Location = new System.Drawing.Point(4, 22);
            tabPage1.Margin = new System.Windows.Forms.Padding(0);
            tabPage1.Name = "tabPage1";
            tabPage1.Size = new System.Drawing.Size(208, 481);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "Properties";
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // propertyGrid1
            // 
            propertyGrid1.BackColor = System.Drawing.SystemColors.Control;
            propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            propertyGrid1.LineColor = System.Drawing.SystemColors.ControlDark;
            propertyGrid1.Location = new System.Drawing.Point(0, 0);
            propertyGrid1.Margin = new System.Windows.Forms.Padding(0);
            propertyGrid1.Name = "propertyGrid1";
            propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            propertyGrid1.Size = new System.Drawing.Size(208, 481);
            propertyGrid1.TabIndex = 0;
            propertyGrid1.ToolbarVisible = false;
            propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(propertyGrid1_PropertyValueChanged);
            // 
            // tabPage2
            // 
            tabPage2.Controls.Add(treeView1);
            tabPage2.Controls.Add(toolStrip5);
            tabPage2.Location = new System.Drawing.Point(4, 22);
            tabPage2.Name = "tabPage2";
            tabPage2.Size = new System.Drawing.Size(208, 481);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "Files";
            tabPage2.UseVisualStyleBackColor = true;
            // 
            // treeView1
            // 
            treeView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            treeView1.HideSelection = false;
            treeView1.HotTracking = true;
            treeView1.Location = new System.Drawing.Point(0, 27);
            treeView1.Name = "treeView1";
            treeView1.PathSeparator = "/";
            treeView1.ShowLines = false;
            treeView1.ShowRootLines = false;
            treeView1.Size = new System.Drawing.Size(208, 454);
            treeView1.TabIndex = 0;
            // 
            // toolStrip5
            // 
            toolStrip5.ImageScalingSize = new System.Drawing.Size(20, 20);
            toolStrip5.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                toolStripButton12,
                toolStripButton13,
                toolStripSeparator3,
                toolStripButton11,
                toolStripSeparator4,
                toolStripButton14});
            toolStrip5.Location = new System.Drawing.Point(0, 0);
            toolStrip5.Name = "toolStrip5";
            toolStrip5.Size = new System.Drawing.Size(208, 27);
            toolStrip5.TabIndex = 1;
            toolStrip5.Text = "toolStrip5";
            // 
            // toolStripButton12
            // 
            toolStripButton12.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButton12.Image = (System.Drawing.Image) resources.GetObject("toolStripButton12.Image");
            toolStripButton12.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton12.Name = "toolStripButton12";
            toolStripButton12.Size = new System.Drawing.Size(24, 24);
            toolStripButton12.Text = "toolStripButton12";
            // 
            // toolStripButton13
            // 
            toolStripButton13.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButton13.Image = (System.Drawing.Image) resources.GetObject("toolStripButton13.Image");
            toolStripButton13.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton13.Name = "toolStripButton13";
            toolStripButton13.Size = new System.Drawing.Size(24, 24);
            toolStripButton13.Text = "toolStripButton13";
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripButton11
            // 
            toolStripButton11.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButton11.Image = (System.Drawing.Image) resources.GetObject("toolStripButton11.Image");
            toolStripButton11.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton11.Name = "toolStripButton11";
            toolStripButton11.Size = new System.Drawing.Size(24, 24);
            toolStripButton11.Text = "toolStripButton11";
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripButton14
            // 
            toolStripButton14.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButton14.Image = (System.Drawing.Image) resources.GetObject("toolStripButton14.Image");
            toolStripButton14.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton14.Name = "toolStripButton14";
            toolStripButton14.Size = new System.Drawing.Size(24, 24);
            toolStripButton14.Text = "toolStripButton14";
            // 
            // tabPage5
            // 
            tabPage5.Controls.Add(treeView2);
            tabPage5.Controls.Add(toolStrip6);
            tabPage5.Location = new System.Drawing.Point(4, 22);
            tabPage5.Name = "tabPage5";
            tabPage5.Size = new System.Drawing.Size(208, 481);
            tabPage5.TabIndex = 2;
            tabPage5.Text = "Files Tex";
            tabPage5.UseVisualStyleBackColor = true;
            // 
            // treeView2
            // 
            treeView2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            treeView2.Dock = System.Windows.Forms.DockStyle.Fill;
            treeView2.HideSelection = false;
            treeView2.HotTracking = true;
            treeView2.Location = new System.Drawing.Point(0, 27);
            treeView2.Name = "treeView2";
            treeView2.PathSeparator = "/";
            treeView2.ShowLines = false;
            treeView2.ShowRootLines = false;
            treeView2.Size = new System.Drawing.Size(208, 454);
            treeView2.TabIndex = 1;
            // 
            // toolStrip6
            // 
            toolStrip6.ImageScalingSize = new System.Drawing.Size(20, 20);
            toolStrip6.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                toolStripButton15,
                toolStripButton16,
                toolStripSeparator5,
                toolStripButton17,
                toolStripSeparator6,
                toolStripButton18});
            toolStrip6.Location = new System.Drawing.Point(0, 0);
            toolStrip6.Name = "toolStrip6";
            toolStrip6.Size = new System.Drawing.Size(208, 27);
            toolStrip6.TabIndex = 2;
            toolStrip6.Text = "toolStrip6";
            // 
            // toolStripButton15
            // 
            toolStripButton15.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButton15.Image = (System.Drawing.Image) resources.GetObject("toolStripButton15.Image");
            toolStripButton15.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton15.Name = "toolStripButton15";
            toolStripButton15.Size = new System.Drawing.Size(24, 24);
            toolStripButton15.Text = "toolStripButton12";
            // 
            // toolStripButton16
            // 
            toolStripButton16.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButton16.Image = (System.Drawing.Image) resources.GetObject("toolStripButton16.Image");
            toolStripButton16.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton16.Name = "toolStripButton16";
            toolStripButton16.Size = new System.Drawing.Size(24, 24);
            toolStripButton16.Text = "toolStripButton13";
            // 
            // toolStripSeparator5
            // 
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripSeparator5.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripButton17
            // 
            toolStripButton17.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButton17.Image = (System.Drawing.Image) resources.GetObject("toolStripButton17.Image");
            toolStripButton17.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton17.Name = "toolStripButton17";
            toolStripButton17.Size = new System.Drawing.Size(24, 24);
            toolStripButton17.Text = "toolStripButton11";
            // 
            // toolStripSeparator6
            // 
            toolStripSeparator6.Name = "toolStripSeparator6";
            toolStripSeparator6.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripButton18
            // 
            toolStripButton18.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButton18.Image = (System.Drawing.Image) resources.GetObject("toolStripButton18.Image");
            toolStripButton18.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton18.Name = "toolStripButton18";
            toolStripButton18.Size = new System.Drawing.Size(24, 24);
            toolStripButton18.Text = "toolStripButton14";
            // 
            // statusStrip1
            // 
            statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            statusStrip1.Location = new System.Drawing.Point(0, 507);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Size = new System.Drawing.Size(1020, 22);
            statusStrip1.TabIndex = 1;
            statusStrip1.Text = "statusStrip1";
            // 
            // mainMenu1
            // 
            mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                menuItem1,
                menuItem11,
                menuItem6,
                menuItem12});
            // 
            // menuItem1
            // 
            menuItem1.Index = 0;
            menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                menuItem2,
                menuItem3,
                menuItem4,
                menuItem5,
                menuItem10,
                menuItem13,
                menuItem14});
            menuItem1.Text = "File";
            // 
            // menuItem2
            // 
            menuItem2.Index = 0;
            menuItem2.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            menuItem2.Text = "Save";
            menuItem2.Click += new System.EventHandler(saveMenu_Click);
            // 
            // menuItem3
            // 
            menuItem3.Index = 1;
            menuItem3.Text = "-";
            // 
            // menuItem4
            // 
            menuItem4.Index = 2;
            menuItem4.Shortcut = System.Windows.Forms.Shortcut.CtrlI;
            menuItem4.Text = "Import Collision";
            menuItem4.Click += new System.EventHandler(importCollision_Click);
            // 
            // menuItem5
            // 
            menuItem5.Index = 3;
            menuItem5.Shortcut = System.Windows.Forms.Shortcut.CtrlE;
            menuItem5.Text = "Export Collision";
            menuItem5.Click += new System.EventHandler(exportCollision_Click);
            // 
            // menuItem10
            // 
            menuItem10.Index = 4;
            menuItem10.Text = "-";
            // 
            // menuItem13
            // 
            menuItem13.Index = 5;
            menuItem13.Text = "Export JSON";
            menuItem13.Click += new System.EventHandler(ExportJson);
            // 
            // menuItem14
            // 
            menuItem14.Enabled = false;
            menuItem14.Index = 6;
            menuItem14.Text = "Import JSON";
            menuItem14.Click += new System.EventHandler(ImportJson);
            // 
            // menuItem11
            // 
            menuItem11.Index = 1;
            menuItem11.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                menuItem7,
                menuItem8});
            menuItem11.Text = "Edit";
            // 
            // menuItem7
            // 
            menuItem7.Index = 0;
            menuItem7.Text = "Copy Item to Enemy";
            menuItem7.Click += new System.EventHandler(ipoiToEpoi_Click);
            // 
            // menuItem8
            // 
            menuItem8.Index = 1;
            menuItem8.Text = "Copy Enemy to Item";
            menuItem8.Click += new System.EventHandler(epoiToIpoi_Click);
            // 
            // menuItem6
            // 
            menuItem6.Index = 2;
            menuItem6.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                menuItem9,
                menuItem16,
                menuItem15,
                menuItem17});
            menuItem6.Text = "Tools";
            // 
            // menuItem9
            // 
            menuItem9.Index = 0;
            menuItem9.Shortcut = System.Windows.Forms.Shortcut.CtrlU;
            menuItem9.Text = "Course Settings";
            menuItem9.Click += new System.EventHandler(courseSettings_Click);
            // 
            // menuItem16
            // 
            menuItem16.Index = 1;
            menuItem16.Text = "Generate Respawn Points (Experimental)";
            menuItem16.Click += new System.EventHandler(GenerateRespawnPoints);
            // 
            // menuItem15
            // 
            menuItem15.Index = 2;
            menuItem15.Text = "Transform All Points (Experimental)";
            menuItem15.Click += new System.EventHandler(TransformAllPoints);
            // 
            // menuItem17
            // 
            menuItem17.Index = 3;
            menuItem17.Text = "Cleanup routes";
            menuItem17.Click += new System.EventHandler(CleanupRoutes);
            // 
            // menuItem12
            // 
            menuItem12.Index = 3;
            menuItem12.Text = "Help";
            // 
            // CourseEditor
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1020, 529);
            Controls.Add(splitContainer1);
            Controls.Add(statusStrip1);
            Icon = (System.Drawing.Icon) resources.GetObject("$this.Icon");
            Menu = mainMenu1;
            Name = "CourseEditor";
            Text = "Course Editor";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(CourseEditor_FormClosing);
            FormClosed += new System.Windows.Forms.FormClosedEventHandler(CourseEditor_FormClosed);
            Load += new System.EventHandler(CourseEditor_Load);
            KeyDown += new System.Windows.Forms.KeyEventHandler(CourseEditor_KeyDown);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize) splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            splitContainer2.Panel1.ResumeLayout(false);
            splitContainer2.Panel1.PerformLayout();
            splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize) splitContainer2).EndInit();
            splitContainer2.ResumeLayout(false);
            toolStrip2.ResumeLayout(false);
            toolStrip2.PerformLayout();
            toolStrip3dMode.ResumeLayout(false);
            toolStrip3dMode.PerformLayout();
            toolStrip4.ResumeLayout(false);
            toolStrip4.PerformLayout();
            toolStripMain.ResumeLayout(false);
            toolStripMain.PerformLayout();
            tabControl1.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            tabPage2.ResumeLayout(false);
            tabPage2.PerformLayout();
            toolStrip5.ResumeLayout(false);
            toolStrip5.PerformLayout();
            tabPage5.ResumeLayout(false);
            tabPage5.PerformLayout();
            toolStrip6.ResumeLayout(false);
            toolStrip6.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Working record for CleanupRoutes: one route, the POIT entries it owns, and every OBJI or
        /// CAME entry that points at it.
        /// </summary>
        private class PathPointInfo
        {
            public PathEntry Path { get; set; }
            public List<PoitEntry> Points { get; set; }
            /// <summary>
            /// Starts empty; a route whose list stays empty is dropped.
            /// </summary>
            public List<UsedByInfo> UsedBy { get; set; } = new List<UsedByInfo>();

            public class UsedByInfo
            {
                /// <summary>
                /// Section is 0 for OBJI and 1 for CAME. Index is the entry's position within that
                /// section.
                /// </summary>
                public int Section;
                public int Index;
            }
        }
    }
}
