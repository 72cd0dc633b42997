/*
 * The course editor on the sample image's course 1 and its mission map mr01: the jobs run through
 * the form's own handlers, or the library calls a handler makes behind a file dialog.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using LibFoundation.Math;
using LibLevelEditor.IO;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderEntities;
using LibNitroKart.MKDS;
using LibNitroKart.MKDS.Course;
using LibNitroKart.MKDS.NKM;
using LibNitroKart.MKDS.Rom;
using MarioKartToolbox;
using MarioKartToolbox.MarioKart.MKDS;
using MarioKartToolbox.UI.Course;
using MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.Course;
using Newtonsoft.Json;
using Xunit;

namespace Tests.Toolbox
{
    public class CourseEditorTests : IDisposable
    {
        /// <summary>
        /// Each test writes a fresh sample image to its own temp file and deletes it in Dispose, so
        /// a save in one test never reaches another.
        /// </summary>
        private readonly string _path = System.IO.Path.GetTempFileName();

        public CourseEditorTests() => File.WriteAllBytes(_path, SampleImage.Build());

        public void Dispose() => File.Delete(_path);

        /// <summary>
        /// Reads the image from disk with English messages and opens course 1. Calling it again
        /// after a save sees the saved file.
        /// </summary>
        private MKDSRomCourse Open()
        {
            var rom = new MKDSRomFile(_path);
            MKDSMessageFiles.Init(rom, MKDSLanguage.English);
            return new MKDSRomCourse(rom, 1);
        }

        /// <summary>
        /// Shows the editor for the course map, or for the mission map named by mission, and pumps
        /// messages once so the form's load work runs. The caller disposes the form.
        /// </summary>
        private static CourseEditor Show(MKDSCourse course, string mission = null)
        {
            var form = new CourseEditor(course, mission);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// A left click at (x, y) in the GL view, delivered to the control's own mouse-down and
        /// mouse-up handlers with the same arguments and the GL control as sender.
        /// </summary>
        private static void Click(InteractiveRenderControl control, int x, int y)
        {
            var e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
            Reflect.Call(control, "simpleOpenGlControl1_MouseDown", control.GlControl, e);
            Reflect.Call(control, "simpleOpenGlControl1_MouseUp", control.GlControl, e);
        }

        [Fact]
        public void OpensForTheCourseAndForAMissionMap()
        {
            MKDSRomCourse course = Open();
            using (CourseEditor form = Show(course))
            {
                // The title carries the course's display number 76, not its index 1.
                Assert.Equal("Course Editor (Course 76)", form.Text);
                Assert.Equal(18, Reflect.Field<TabControl>(form, "tabControl2").TabPages.Count);
                // The start point is drawn with the kart model from KartModelMenu.carc.
                Assert.Single(Reflect.Field<RenderEntity3D>(form, "_render3D").RenderGroups.OfType<KTPSRenderGroup3D>());

                // Mini-game enemy paths link by path index: the first path's end to the second's start.
                var points = course.MapData.MiniGameEnemyPoint.Entries;
                // Together with the sample's point 0 there are now three points. Path 0 covers
                // points 0 and 1 and goes to path 1. Path 1 holds point 2 and comes from path 0,
                // and its other seven ComesFrom slots are 255.
                points.Add(new Mepo.MepoEntry {Position = new Vector3(100, 0, 0)});
                points.Add(new Mepo.MepoEntry {Position = new Vector3(200, 0, 0)});
                course.MapData.MiniGameEnemyPath[0].Length = 2;
                course.MapData.MiniGameEnemyPath[0].GoesTo[0] = 1;
                course.MapData.MiniGameEnemyPath.Entries.Add(new Mepa.MepaEntry {StartIndex = 2, Length = 1, ComesFrom = new byte[] {0, 255, 255, 255, 255, 255, 255, 255}});
                // Records the vertices the line group emits instead of drawing them.
                var recorder = new Tests.LibLevelEditor.RenderControlTests.RecordingContext();
                Reflect.Field<RenderEntity3D>(form, "_render3D").RenderGroups.OfType<MEPOLineRenderGroup3D>().Single()
                    .Render(new LibNitro.G3D.RenderContext(recorder), new System.Collections.Generic.List<SelectedObject>(), null, -1);
                // Three segments given as vertex pairs: point 0 to point 1 inside path 0, point 1
                // to point 2 for path 0 going on to path 1, and point 2 back to point 1 from path
                // 1's side of the link.
                Assert.Equal(new[] {points[0].Position, points[1].Position, points[1].Position, points[2].Position, points[2].Position, points[1].Position},
                    recorder.Vertices);

                // A bright point colour, whose brighter variant would pass 255, still builds the 3D view.
                var colors = ConfigManager.Config.CourseEditor.SectionColors;
                System.Drawing.Color old = colors.PoitColor;
                // Red is already 255, so any brightening of it would go past the byte range.
                colors.PoitColor = System.Drawing.Color.FromArgb(255, 200, 0);
                try
                {
                    // Init3D is run again directly, and the check is only that it returns without
                    // throwing.
                    typeof(CourseEditor).GetMethod("Init3D", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(form, null);
                }
                finally
                {
                    // The colour lives in the shared config, so it is put back even if Init3D
                    // throws.
                    colors.PoitColor = old;
                }
            }

            // The same course object opened on mission mr01. Its map is the mr01_tool.nkm entry
            // itself, not a copy.
            using (CourseEditor form = Show(course, "mr01"))
            {
                Assert.Same(course.MissionRunMapData["mr01_tool.nkm"], Reflect.Field<NKMD>(form, "_mapData"));
                Assert.Equal("Course Editor (mr01 on Course 76)", form.Text);
            }
        }

        [Fact]
        public void EntryEditedInTheGridIsSavedWithTheImage()
        {
            using (CourseEditor form = Show(Open()))
            {
                // Tab 4 and section viewer 4 are the respawn point list, which the KtpjEntry cast
                // below relies on.
                Reflect.Field<TabControl>(form, "tabControl2").SelectedIndex = 4;
                Application.DoEvents();
                var viewer = (Control) Reflect.Field<System.Collections.IList>(form, "_sectionViewers")[4];
                ListView list = viewer.Controls.OfType<ListView>().Single();
                // Selecting the first row puts that entry in the property grid and selects the
                // same object in the 3D view.
                list.Items[0].Selected = true;

                var grid = Reflect.Field<PropertyGrid>(form, "propertyGrid1");
                var entry = (Ktpj.KtpjEntry) Assert.Single(grid.SelectedObjects);
                Assert.Same(entry, Reflect.Field<InteractiveRenderControl>(form, "interactiveRenderControl1").SelectedObjects.Single().Object);

                // Sets Index through its property descriptor, as the grid's edit box would. A
                // descriptor set does not fire the grid's changed event, so the handler is then
                // called by hand, and it refreshes the list row.
                TypeDescriptor.GetProperties(entry)["Index"].SetValue(entry, 9);
                Reflect.Call(form, "propertyGrid1_PropertyValueChanged", grid, new PropertyValueChangedEventArgs(null, 2));
                Assert.Contains(list.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>(), s => s.Text == "9");

                // Saves the image through the menu handler, and the reopened file below has to
                // hold Index 9.
                Reflect.Call(form, "saveMenu_Click");
            }

            Assert.Equal(9, Open().MapData.KartPointJugem[0].Index);
        }

        [Fact]
        public void DrawModesAddPointsOnTheGroundAndLinkRoutesAndDeleteRemoves()
        {
            MKDSRomCourse course = Open();
            NKMD map = course.MapData;
            using (CourseEditor form = Show(course))
            {
                var control = Reflect.Field<InteractiveRenderControl>(form, "interactiveRenderControl1");
                var render3D = Reflect.Field<RenderEntity3D>(form, "_render3D");
                // Looking down at the sample road from above, away from the points at the origin, so
                // a click in the middle of the view hits the ground.
                render3D.CameraDestination = new Vector3(200, 0, 200);
                render3D.CameraRotation = new Vector3(0, 60, 0);
                // The centre of the GL view, which the camera aim puts on the ground.
                int x = control.GlControl.Width / 2, y = control.GlControl.Height / 2;
                var mode = Reflect.Field<ToolStripComboBox>(form, "draw3dPointMode");

                mode.SelectedItem = "Object";
                // Turns on 3D drawing. Each click below then adds a point of the type picked in
                // draw3dPointMode.
                Reflect.Call(form, "draw3d_Click");
                Click(control, x, y);
                // The sample's one object plus the new one, placed on the ground at Y 0 and left
                // selected.
                Assert.Equal(2, map.ObjectInformation.Entries.Count);
                Assert.Equal(0, map.ObjectInformation[1].Position.Y, 2);
                Assert.Same(map.ObjectInformation[1], Reflect.Field<PropertyGrid>(form, "propertyGrid1").SelectedObject);

                mode.SelectedItem = "Respawn";
                // Offsets of 60 pixels put the respawn and item points on ground spots away from
                // the new object.
                Click(control, x - 60, y);
                Assert.Equal(2, map.KartPointJugem.Entries.Count);

                // The selection is a respawn point, so the item draw mode starts a new route.
                mode.SelectedItem = "Item";
                Click(control, x + 60, y);
                // One new item point and one new route next to the sample's.
                Assert.Equal(2, map.ItemPoint.Entries.Count);
                Assert.Equal(2, map.ItemPath.Entries.Count);
                // The new point lies on the ground near Y 0, which tells it apart from the
                // sample's item point.
                Ipoi.IpoiEntry added = map.ItemPoint.Entries.Single(p => p.Position.Y < 1);
                Ipoi.IpoiEntry first = map.ItemPoint.Entries.Single(p => p != added);

                // A click on the first route's point links the new route to it.
                render3D.InteractionMode.OnObjectClick(render3D, control, new SelectedObject(first, 0));
                IpatEpatEntry addedPath = map.ItemPath.Entries.Single(p => map.ItemPoint[p.StartIndex] == added);
                IpatEpatEntry firstPath = map.ItemPath.Entries.Single(p => p != addedPath);
                // The new route goes to the first one, and the first route lists the new one among
                // its ComesFrom indices.
                Assert.Equal(map.ItemPath.Entries.IndexOf(firstPath), addedPath.GoesTo[0]);
                Assert.Contains((byte) map.ItemPath.Entries.IndexOf(addedPath), firstPath.ComesFrom);

                control.SelectedObjects.Clear();
                control.SelectedObjects.Add(new SelectedObject(map.ObjectInformation[1], 0));
                // Delete arrives through the control's key handler while the object is selected,
                // and removes the object from the map.
                Reflect.Call(control, "ProcessCmdKey", new Message(), Keys.Delete);
                Assert.Single(map.ObjectInformation.Entries);
            }
        }

        [Fact]
        public void LayerShownOrHiddenIsSavedInTheConfigViewsSwitchAndIntroPlays()
        {
            // The saved layer flag. It is put back and saved again in finally because the config
            // is shared and written to disk.
            bool old = ConfigManager.Config.CourseEditor.Show3D.ShowObji;
            try
            {
                MKDSRomCourse course = Open();
                using (CourseEditor form = Show(course))
                {
                    var show3D = Reflect.Field<ToolStripDropDownItem>(form, "show3dButton");
                    ((ToolStripMenuItem) show3D.DropDownItems[0]).Checked = !old;
                    // show3d_Click applies the checked state set above, which setting Checked
                    // alone does not do. The first item drives the object layer.
                    Reflect.Call(form, "show3d_Click");
                    var render3D = Reflect.Field<RenderEntity3D>(form, "_render3D");
                    Assert.Equal(!old, render3D.RenderGroups.OfType<OBJIRenderGroup3D>().Single().Enabled);

                    var control = Reflect.Field<InteractiveRenderControl>(form, "interactiveRenderControl1");
                    // Unchecking the 3D button and running its handler switches the control to the
                    // 2D render entity.
                    Reflect.Field<ToolStripButton>(form, "mode3DButton").Checked = false;
                    Reflect.Call(form, "mode3DButton_Click");
                    var render2D = Reflect.Field<RenderEntity2D>(form, "_render2D");
                    Assert.Same(render2D, control.SelectedRenderEntity);

                    // The global map overlay is shown and its far corner dragged, as the view's move does.
                    Reflect.Field<ToolStripComboBox>(form, "mapTypeComboBox").SelectedIndex = 1;
                    Reflect.Field<ToolStripButton>(form, "localGlobalMapButton").Checked = true;
                    // The handler runs by hand after both controls are set, and it enables the
                    // global map overlay.
                    Reflect.Call(form, "localMapButton_CheckedChanged");
                    Assert.True(render2D.RenderGroups.OfType<GlobalMapRenderGroup>().Single().Enabled);
                    MKDSARM9.SubMapCoords coords = course.ARM9Data.GlobalMapCoords;
                    // Object index 1 is the far corner, so the new X 600 becomes MaxX, up from the
                    // sample's 500.
                    Assert.True(render2D.SetObjectPosition(new SelectedObject(coords, 1), new Vector3(600, 0, 700)));
                    Assert.Equal(600, coords.MaxX);

                    // The course intro player plays from the map's first intro camera and steps on.
                    Reflect.Field<ToolStripButton>(form, "toolStripButton1").Checked = true;
                    // Enables the intro player. toolStripButton7 then starts playback, and after
                    // the next three button handlers it is no longer playing.
                    Reflect.Call(form, "toolStripButton1_Click");
                    var player = Reflect.Field<MKDSCourseIntroPlayer>(form, "_courseIntroPlayer");
                    Reflect.Call(form, "toolStripButton7_Click");
                    Assert.True(player.Playing);
                    Reflect.Call(form, "toolStripButton7_Click");
                    Reflect.Call(form, "toolStripButton9_Click");
                    Reflect.Call(form, "toolStripButton8_Click");
                    Assert.False(player.Playing);

                    // The close confirmation is a message box; what it leads to is the closed handler.
                    Reflect.Call(form, "CourseEditor_FormClosed", null, new FormClosedEventArgs(CloseReason.UserClosing));
                }

                // The layer flag changed above has reached config.json by the time the form is
                // closed and disposed.
                string config = File.ReadAllText(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.json"));
                Assert.Equal(!old, JsonConvert.DeserializeObject<Config>(config).CourseEditor.Show3D.ShowObji);
            }
            finally
            {
                ConfigManager.Config.CourseEditor.Show3D.ShowObji = old;
                ConfigManager.SaveConfig();
            }
        }

        [Fact]
        public void CollisionAndMapAreExportedAndCollisionImported()
        {
            MKDSRomCourse course = Open();
            // The collision exported as OBJ text has vertex lines.
            string exported = Encoding.ASCII.GetString(course.Collision.ToOBJ().Write());
            Assert.Contains("v ", exported);
            // -1200.5 is the sample object's X, the value the offset below turns into -1190.5.
            Assert.Contains("-1200.5", JsonConvert.SerializeObject(course.MapData, Formatting.Indented));

            // A flat square at height 40, 1000 units wide, centred on the origin.
            string road = "v -500 40 -500\nv -500 40 500\nv 500 40 500\nv 500 40 -500\nusemtl road\nf 1 2 3 4\n";
            using (var dialog = new CollisionDialog(new OBJ(Encoding.ASCII.GetBytes(road)), course))
            {
                dialog.Show();
                Application.DoEvents();
                // Runs the dialog's confirm handler, which builds the course collision from the
                // OBJ.
                Reflect.Call(dialog, "button1_Click");
            }

            Assert.Equal(40, course.Collision.GetYForPoint(new Vector3(0, 100, 0)), 2);
        }

        [Fact]
        public void ToolsCopyRoutesGenerateRespawnsTransformAndCleanUp()
        {
            MKDSRomCourse course = Open();
            NKMD map = course.MapData;
            using (CourseEditor form = Show(course))
            {
                // With one enemy point no respawn can be made, and the existing one stays.
                Reflect.Call(form, "GenerateRespawnPoints");
                Assert.Single(map.KartPointJugem.Entries);

                // Five item points at x 100 to 500. Path 0 is lengthened to 6 so it covers them
                // after the sample's first point.
                for (int i = 1; i < 6; i++)
                    map.ItemPoint.Entries.Add(new Ipoi.IpoiEntry {Position = new Vector3(i * 100, 0, 0)});
                map.ItemPath[0].Length = 6;
                // Copies the item route to enemy points, giving 6 of them with the last at x 500.
                Reflect.Call(form, "ipoiToEpoi_Click");
                Assert.Equal(6, map.EnemyPoint.Entries.Count);
                Assert.Equal(new Vector3(500, 0, 0), map.EnemyPoint[5].Position);

                map.EnemyPoint.Entries.RemoveAt(5);
                map.EnemyPath[0].Length = 5;
                // Copies the other way after the last enemy point is dropped and path 0 is
                // shortened. The item points become the 5 enemy points instead of being added to.
                Reflect.Call(form, "epoiToIpoi_Click");
                Assert.Equal(5, map.ItemPoint.Entries.Count);

                // Enemy points 0 and 4 become respawns; the checkpoint at (2, 3) is nearest the second.
                map.EnemyPoint.Entries.Add(new Epoi.EpoiEntry {Position = new Vector3(500, 0, 0)});
                Reflect.Call(form, "GenerateRespawnPoints");
                Assert.Equal(2, map.KartPointJugem.Entries.Count);
                Assert.Equal(new Vector3(400, 0, 0), map.KartPointJugem[1].Position);
                // The checkpoint's RespawnID 1 is the index of the second respawn, the one at
                // (400, 0, 0).
                Assert.Equal(1, map.CheckPoint[0].RespawnID);

                // A second route used by the object; the first, used by nothing once the camera lets go, is dropped.
                map.Path.Entries.Add(new global::LibNitroKart.MKDS.NKM.Path.PathEntry {NrPoit = 1});
                // Route 1 gets one point at (7, 8, 9). The object moves onto route 1, and the
                // camera lets go of route 0.
                map.Point.Entries.Add(new Poit.PoitEntry {Position = new Vector3(7, 8, 9)});
                map.ObjectInformation[0].RouteID = 1;
                map.Camera[0].LinkedRoute = -1;
                // Route 0 and its points are removed, leaving only (7, 8, 9), and the object's
                // route index drops from 1 to 0.
                Reflect.Call(form, "CleanupRoutes");
                Assert.Equal(new Vector3(7, 8, 9), Assert.Single(map.Point.Entries).Position);
                Assert.Equal(0, map.ObjectInformation[0].RouteID);
            }

            using (var dialog = new TransformNkmDialog(map))
            {
                dialog.Show();
                Application.DoEvents();
                // Typed into the grid's rows as a user types them: the offset whole, the scale's Y alone.
                var grid = Reflect.Field<PropertyGrid>(dialog, "propertyGrid1");
                // Two numbers do not make the three-part offset, so the grid refuses the first
                // try.
                Assert.False(Type(grid, "Offset", "10, 0"));
                Assert.True(Type(grid, "Offset", "(10, 0, 0)"));
                // Reaches the Y row inside ScaleFactor by walking the dotted path.
                Assert.True(Type(grid, "ScaleFactor.Y", "2"));
                Reflect.Call(dialog, "button1_Click");
            }

            // Enemy point 5 at (500, 0, 0) moves by the X offset 10, and its Y of 0 stays 0 under
            // the scale of 2.
            Assert.Equal(new Vector3(510, 0, 0), map.EnemyPoint[5].Position);
            // The object's X is -1200.5 + 10 = -1190.5, its Y doubles from 30 to 60, and Z 4000.25
            // is unchanged.
            Assert.Equal(new Vector3(-1190.5f, 60, 4000.25f), map.ObjectInformation[0].Position);
        }

        /// <summary>Enters text in the grid row at path ("ScaleFactor.Y"), as its edit box does; false if the grid refuses it.</summary>
        private static bool Type(PropertyGrid grid, string path, string text)
        {
            // Climbs from the selected row to the grid's root item, because paths are looked up
            // from the top.
            GridItem row = grid.SelectedGridItem;
            while (row.Parent != null)
                row = row.Parent;
            foreach (string label in path.Split('.'))
                row = row.GridItems[label];
            // The row's own SetValue is found by reflection on its runtime type and given the text
            // as typed. Its bool result says whether the text was accepted.
            object[] args = {text, null};
            return (bool) row.GetType().GetMethod("SetValue").Invoke(row, args);
        }
    }
}
