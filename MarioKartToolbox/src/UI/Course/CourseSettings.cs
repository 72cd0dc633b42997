/*
 * Edits an MKDS course in place through a tabbed Windows Forms dialog; every handler writes
 * straight into the course object, so there is no separate apply or cancel step. On load, each tab
 * is filled from the course, and tabs whose data is absent are removed. The global map tab can
 * rebuild the overview from collision triangles: it finds a bounding box, derives map corner
 * coordinates from it, and draws the map into a bitmap. That bitmap is then encoded back into the
 * texture archive entries that the load step reads. A guard flag keeps code-driven updates of the
 * coordinate controls from being written back into the course. Music preview runs through one
 * sequence player, which is stopped whenever the selection, tab or dialog changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LibFoundation.IO;
using LibFoundation.Math;
using LibLevelEditor.UI;
using LibNitro.G2D;
using LibNitro.Hardware;
using LibNitro.IO;
using LibNitro.SND;
using LibNitro.SND.Player;
using LibNitroKart.MKDS;
using LibNitroKart.MKDS.Course;
using LibNitroKart.MKDS.NKM;
using Newtonsoft.Json;
using Triangle = LibFoundation.Math.Triangle;

namespace MarioKartToolbox.UI.Course
{
    /// <summary>
    /// Opened for a single course; all edits land on that course as soon as a control changes.
    /// </summary>
    public class CourseSettings : Form
    {
        /// <summary>
        /// The course being edited; the constructor sets it and it is never replaced, so every
        /// handler reads and writes the same object.
        /// </summary>
        readonly MKDSCourse _course;
        /// <summary>
        /// Parsed sound archive; it stays null when the course has no sequence entry or the sound
        /// file is missing, and in that case the Sound tab is removed.
        /// </summary>
        SDAT _sdat;
        /// <summary>
        /// The one preview player; starting a new preview stops the previous one first, so at most
        /// one sequence plays.
        /// </summary>
        SimpleSequencePlayer _sequencePlayer;

        public CourseSettings(MKDSCourse course)
        {
            _course = course;
            InitializeComponent();
        }

        /// <summary>
        /// Set while UpdateCoords pushes course values into the numeric controls, so the
        /// ValueChanged handlers return early instead of writing partial values back.
        /// </summary>
        bool _updatingCoords;

        /// <summary>
        /// Copies the global and local map corners from the course into the eight numeric controls,
        /// holding the guard flag for the whole copy. Without the flag, the first assignment would
        /// fire a handler that stores all four controls while the rest still show old values.
        /// </summary>
        void UpdateCoords()
        {
            _updatingCoords = true;
            numericUpDownTLX.Value = _course.ARM9Data.GlobalMapCoords.MinX;
            numericUpDownTLY.Value = _course.ARM9Data.GlobalMapCoords.MinY;
            numericUpDownBRX.Value = _course.ARM9Data.GlobalMapCoords.MaxX;
            numericUpDownBRY.Value = _course.ARM9Data.GlobalMapCoords.MaxY;

            numericUpDownLocalTLX.Value = _course.ARM9Data.LocalMapCoords.MinX;
            numericUpDownLocalTLY.Value = _course.ARM9Data.LocalMapCoords.MinY;
            numericUpDownLocalBRX.Value = _course.ARM9Data.LocalMapCoords.MaxX;
            numericUpDownLocalBRY.Value = _course.ARM9Data.LocalMapCoords.MaxY;
            _updatingCoords = false;
        }

        /// <summary>
        /// Fills the music combo box with one item per non-null sequence entry, labelled "id:
        /// symbol" when a symbol table entry exists and just the id otherwise. The id counter
        /// advances for null entries too, so the stored ids follow the entry positions.
        /// BeginUpdate/EndUpdate suppress redraws while the items are added.
        /// </summary>
        void PopulateSequenceList()
        {
            comboBox1.BeginUpdate();
            comboBox1.Items.Clear();
            int id = 0;
            foreach (SDAT.INFO.SequenceInfo sequence in _sdat.InfoBlock.SequenceInfos.Entries)
            {
                if (sequence != null)
                {
                    if (_sdat.SymbolBlock != null && _sdat.SymbolBlock.SequenceSymbols.Entries[id] != null)
                    {
                        comboBox1.Items.Add(new ComboboxItem {Id = id, Text = $"{id}: {_sdat.SymbolBlock.SequenceSymbols.Entries[id]}"});

                    }
                    else
                    {
                        comboBox1.Items.Add(new ComboboxItem {Id = id, Text = $"{id}"});

                    }
                }
                id++;
            }
            comboBox1.EndUpdate();
        }


        /// <summary>
        /// Fills every tab from the course. Each optional section removes its tab when the data is
        /// null. Where handlers are attached in code, values are assigned before the handlers are
        /// attached, so loading does not write back into the course.
        /// </summary>
        void CourseSettings_Load(object sender, EventArgs e)
        {
            // The global map preview is drawn only when all three archive entries exist; otherwise
            // the picture box keeps its designer background colour.
            if (_course.TexArchive["/Map2D/global.NCLR"] != null && _course.TexArchive["/Map2D/global.NCGR"] != null && _course.TexArchive["/Map2D/global1.NSCR"] != null)
            {
                NCLR pal = new NCLR(~_course.TexArchive["/Map2D/global.NCLR"]);
                NCGR chars = new NCGR(~_course.TexArchive["/Map2D/global.NCGR"]);
                NSCR scr = new NSCR(~_course.TexArchive["/Map2D/global1.NSCR"]);

                // The palette holds 16-bit colours; they are packed into a little-endian byte
                // array, two bytes per entry, which is the form Textures.ToBitmap takes here.
                byte[] paletteBytes = new byte[pal.Palette.Palette.Length * 2];
                for (int i = 0; i < pal.Palette.Palette.Length; i++)
                {
                    IOUtil.WriteU16LE(paletteBytes, (i * 2), pal.Palette.Palette[i]);
                }
                // The character width and height are scaled by 8 before they are passed in, while
                // the screen width and height are passed as stored.
                pictureBox1.Image = Textures.ToBitmap(chars.Character.CharacterData, chars.Character.Width * 8, chars.Character.Height * 8, paletteBytes, scr.Screen.ScreenData, scr.Screen.Width, scr.Screen.Height, chars.Character.PixelFormat, Textures.CharFormat.B8);
            }

            // Runs after the preview and before any handlers can react, so the coordinate controls
            // show the stored corners without echoing them back.
            UpdateCoords();

            if (_course.CoursePicturePalette != null)
            {
                LoadCoursePicture();
            }
            else
            {
                tabControl1.TabPages.Remove(tabPage2);
            }

            // The sound archive is read only when the course has a sequence table entry, so the
            // selection code below can rely on that entry being non-null.
            byte[] sdat = null;
            if (_course.ARM9Data.SequenceTableEntry != null)
            {
                sdat = _course.GetRomFileDataByPath("/data/sound/sound_data.sdat");
            }
            if (sdat != null)
            {
                _sdat = new SDAT(sdat);
                PopulateSequenceList();
                // Setting SelectedIndex raises comboBox1_SelectedIndexChanged, which stores the
                // same id back and stops a player that does not exist yet.
                comboBox1.SelectedIndex = comboBox1.Items.Cast<ComboboxItem>().ToList().FindIndex(item => item.Id == _course.ARM9Data.SequenceTableEntry.SequenceId);
                // This assignment raises numericUpDownSEBank_ValueChanged, which writes the same
                // bank id back into the course.
                numericUpDownSEBank.Value = _course.ARM9Data.SequenceTableEntry.SoundEffectsBankId;
            }
            else
            {
                tabControl1.TabPages.Remove(tabPage3);
            }

            propertyGridStag.SelectedObject = _course.MapData.Stage;

            if (_course.AIParameters != null)
            {
                // The four items map list positions 0 to 3 onto AIParameters.Items, so the order
                // here must match the order of those items.
                comboBoxAiParam.Items.Add(new ComboboxItem() { Id = 0, Text = "Grand Prix" });
                comboBoxAiParam.Items.Add(new ComboboxItem() { Id = 1, Text = "VS (Hard)" });
                comboBoxAiParam.Items.Add(new ComboboxItem() { Id = 2, Text = "VS (Easy)" });
                comboBoxAiParam.Items.Add(new ComboboxItem() { Id = 3, Text = "VS (Normal)" });
                // The handler is attached before the first selection is made, so setting index 0
                // immediately shows item 0 in the property grid.
                comboBoxAiParam.SelectedIndexChanged += comboBoxAiParam_SelectedIndexChanged;
                comboBoxAiParam.SelectedIndex = 0;
            }
            else
            {
                tabControl1.TabPages.Remove(tabPageAiParam);
            }
            if (_course.StaffGhostTime != null)
            {
                // StaffGhostTime is nullable; its minute, second and millisecond components seed
                // the three controls before their handlers are attached.
                nudMilliseconds.Value = _course.StaffGhostTime.Value.Milliseconds;
                nudSeconds.Value = _course.StaffGhostTime.Value.Seconds;
                nudMinutes.Value = _course.StaffGhostTime.Value.Minutes;
                nudMilliseconds.ValueChanged += nudStaffGhost_ValueChanged;
                nudSeconds.ValueChanged += nudStaffGhost_ValueChanged;
                nudMinutes.ValueChanged += nudStaffGhost_ValueChanged;
            }
            else
            {
                tabControl1.TabPages.Remove(tabPageStaff);
            }
            {
                // Each speed class gets its own lambda fixed to its index, so a change in any of
                // its three controls rebuilds only that class's rank time.
                EventHandler valueChanged = (sendertemp, etemp) => updateRankTimes(0);
                minutes50cc.Value = _course.RankTimes[0].Minutes;
                seconds50cc.Value = _course.RankTimes[0].Seconds;
                miliseconds50cc.Value = _course.RankTimes[0].Milliseconds;
                minutes50cc.ValueChanged += valueChanged;
                seconds50cc.ValueChanged += valueChanged;
                miliseconds50cc.ValueChanged += valueChanged;
            }
            {
                EventHandler valueChanged = (sendertemp, etemp) => updateRankTimes(1);
                minutes100cc.Value = _course.RankTimes[1].Minutes;
                seconds100cc.Value = _course.RankTimes[1].Seconds;
                miliseconds100cc.Value = _course.RankTimes[1].Milliseconds;
                minutes100cc.ValueChanged += valueChanged;
                seconds100cc.ValueChanged += valueChanged;
                miliseconds100cc.ValueChanged += valueChanged;
            }
            {
                EventHandler valueChanged = (sendertemp, etemp) => updateRankTimes(2);
                minutes150cc.Value = _course.RankTimes[2].Minutes;
                seconds150cc.Value = _course.RankTimes[2].Seconds;
                miliseconds150cc.Value = _course.RankTimes[2].Milliseconds;
                minutes150cc.ValueChanged += valueChanged;
                seconds150cc.ValueChanged += valueChanged;
                miliseconds150cc.ValueChanged += valueChanged;
            }
        }

        /// <summary>
        /// Rebuilds the whole staff ghost time from all three controls on any change. The TimeSpan
        /// constructor normalises overflow, so 75 minutes is stored as 1 h 15 min.
        /// </summary>
        private void nudStaffGhost_ValueChanged(object sender, EventArgs e)
        {
            _course.StaffGhostTime = new TimeSpan(0,0, (int) nudMinutes.Value, (int) nudSeconds.Value, (int)nudMilliseconds.Value);
        }

        /// <summary>
        /// Rebuilds one rank time from its minute, second and millisecond controls. Index 0 is the
        /// 50cc row, 1 is 100cc and 2 is 150cc; any other index changes nothing.
        /// </summary>
        void updateRankTimes(int indexOfValToUpdate)
        {
            switch (indexOfValToUpdate)
            {
                default:
                    break;
                case 0:
                    _course.RankTimes[0] = new TimeSpan(0, 0, (int) minutes50cc.Value, (int) seconds50cc.Value, (int) miliseconds50cc.Value);
                    break;
                case 1:
                    _course.RankTimes[1] = new TimeSpan(0, 0, (int) minutes100cc.Value, (int) seconds100cc.Value, (int) miliseconds100cc.Value);
                    break;
                case 2:
                    _course.RankTimes[2] = new TimeSpan(0, 0, (int) minutes150cc.Value, (int) seconds150cc.Value, (int) miliseconds150cc.Value);
                    break;
            }
        }

        /// <summary>
        /// Shows the AI parameter set at the selected list position in the property grid, which
        /// then edits that object directly.
        /// </summary>
        private void comboBoxAiParam_SelectedIndexChanged(object sender, EventArgs e)
        {
            propertyGridAiParam.SelectedObject = _course.AIParameters.Items[comboBoxAiParam.SelectedIndex];
        }

        /// <summary>
        /// Display wrapper for combo box entries; ToString returns Text, so the combo box shows the
        /// label while Id keeps the number.
        /// </summary>
        struct ComboboxItem
        {
            public string Text;
            public int Id;

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// Rebuilds the course picture preview from the course's picture palette, graphics and
        /// screen, converting the palette to little-endian bytes in the same way the load step
        /// does. It is called on load and again after a new picture has been generated.
        /// </summary>
        void LoadCoursePicture()
        {
            byte[] paletteBytes = new byte[_course.CoursePicturePalette.Palette.Palette.Length * 2];
            for (int i = 0; i < _course.CoursePicturePalette.Palette.Palette.Length; i++)
            {
                IOUtil.WriteU16LE(paletteBytes, (i * 2), _course.CoursePicturePalette.Palette.Palette[i]);
            }
            pictureBox2.Image = Textures.ToBitmap(_course.CoursePictureGraphics.Character.CharacterData, 0, 0, paletteBytes, _course.CoursePictureScreen.Screen.ScreenData, _course.CoursePictureScreen.Screen.Width, _course.CoursePictureScreen.Screen.Height, _course.CoursePictureGraphics.Character.PixelFormat, Textures.CharFormat.B8, 1);
        }

        /// <summary>
        /// Maps Value linearly from [InMin, InMax] onto [OutMin, OutMax] with truncating integer
        /// division; InMax must differ from InMin. BigMul forms the product as a long, so wide
        /// ranges do not overflow int. Example: InMin -1000, InMax 1000, OutMin 0, OutMax 255,
        /// Value 0 gives 1000*255/2000 = 127, plus 0, which is 127.
        /// </summary>
        int TransformCoord(int InMin, int InMax, int OutMin, int OutMax, int Value)
        {
            return (int) ((System.Math.BigMul((Value - InMin), (OutMax - OutMin)) / (InMax - InMin))) + OutMin;
        }

        /// <summary>
        /// Regenerates the global map from the collision planes in several steps. It finds the X/Z
        /// bounds of the kept triangles, derives the map corners from those bounds, and draws white
        /// outlines and then grey fills into a 256x192 bitmap. It adds a start marker when there is
        /// exactly one start point. Finally it stores the corners and encodes the bitmap into the
        /// three archive entries that the load step reads.
        /// </summary>
        void button1_Click(object sender, EventArgs e)
        {
            KCL kcl = _course.Collision;
            NKMD nkm = _course.MapData;
            float minX = float.MaxValue, minZ = float.MaxValue, maxZ = float.MinValue, maxX = float.MinValue;
            for (int i = 0;
                i < kcl.Planes.Length;
                i++)

            {
                // The type is bits 8 to 12 of CollisionType; planes of the listed types are left
                // out of both the bounds and the drawing, and the drawing loop below repeats the
                // same test.
                int type = (kcl.Planes[i].CollisionType >> 8) & 0x1F;

                if (type == 0x02 || type == 0x03 ||
                    type == 0x04 || type == 0x05 ||
                    type == 0x08 || type == 0x09 ||
                    type == 0x0a || type == 0x0b ||
                    type == 0x15)
                    continue;
                Triangle tri = kcl.GetTriangle(kcl.Planes[i]);
                // Each vertex coordinate updates the bounds only when it lies strictly inside
                // -32768 to 32767, which keeps the bounds inside the short range the corners are
                // later stored in.
                if (tri.PointA.X < minX)
                    if (tri.PointA.X > -32768.0)
                        minX = tri.PointA.X;
                if (tri.PointA.X > maxX)
                    if (tri.PointA.X < 32767.0)
                        maxX = tri.PointA.X;
                if (tri.PointB.X < minX)
                    if (tri.PointB.X > -32768.0)
                        minX = tri.PointB.X;
                if (tri.PointB.X > maxX)
                    if (tri.PointB.X < 32767.0)
                        maxX = tri.PointB.X;
                if (tri.PointC.X < minX)
                    if (tri.PointC.X > -32768.0)
                        minX = tri.PointC.X;
                if (tri.PointC.X > maxX)
                    if (tri.PointC.X < 32767.0)
                        maxX = tri.PointC.X;

                if (tri.PointA.Z < minZ)
                    if (tri.PointA.Z > -32768.0)
                        minZ = tri.PointA.Z;
                if (tri.PointA.Z > maxZ)
                    if (tri.PointA.Z < 32767.0)
                        maxZ = tri.PointA.Z;
                if (tri.PointB.Z < minZ)
                    if (tri.PointB.Z > -32768.0)
                        minZ = tri.PointB.Z;
                if (tri.PointB.Z > maxZ)
                    if (tri.PointB.Z < 32767.0)
                        maxZ = tri.PointB.Z;
                if (tri.PointC.Z < minZ)
                    if (tri.PointC.Z > -32768.0)
                        minZ = tri.PointC.Z;
                if (tri.PointC.Z > maxZ)
                    if (tri.PointC.Z < 32767.0)
                        maxZ = tri.PointC.Z;

            }

            // Truncates the bounds toward zero before the integer arithmetic below.
            minX = (int) minX;
            minZ = (int) minZ;
            maxX = (int) maxX;
            maxZ = (int) maxZ;
            int minCoords = (int) System.Math.Min(minX, minZ);
            int max = (int) System.Math.Max(maxX, maxZ);
            // dX and dZ push the low edges back so each axis reaches the larger of the two spans.
            // Example: X from -1000 to 1000 and Z from -500 to 500 give minCoords -1000, max 1000,
            // dX -1000 and dZ -1500.
            int dX = (int) (minX - ((max - minCoords) - (maxX - minX)));
            int dZ = (int) (minZ - ((max - minCoords) - (maxZ - minZ)));

            // Continuing the example, xScale is 2000/136 ≈ 14.7, so mapMinX = -1000 - 1647 = -2647
            // and mapMaxX = 1000 + 117 = 1117. A width above 16383 is cut by raising the low edge,
            // which keeps mapMaxX.
            float xScale = (maxX - dX) / 136f;
            int mapMinX = (int) (dX - xScale * 112);
            int mapMaxX = (int) (maxX + xScale * 8);
            if (mapMaxX - mapMinX > 16383)
            {
                mapMinX += mapMaxX - mapMinX - 16383;
            }
            // Continuing the example, yScale is also 2000/136 ≈ 14.7, so mapMinY ≈ -1911 and mapMaxY
            // ≈ 911. An oversized height is trimmed from both ends.
            float yScale = (maxZ - dZ) / 136f;
            int mapMinY = (int) (dZ - yScale * 28);
            int mapMaxY = (int) (maxZ + yScale * 28);
            if (mapMaxY - mapMinY > 16383)
            {
                mapMinY += (mapMaxY - mapMinY - 16383) / 2;
                mapMaxY -= mapMaxY - mapMinY - 16383;
            }

            // The bitmap matches the 256x192 picture box and the 256x192 screen encoded below.
            Bitmap pic = new Bitmap(256, 192);
            using (Graphics g = Graphics.FromImage(pic))
            {
                // First pass (border true) fills each triangle in white, shifted one pixel left,
                // right, up and down. Second pass fills it in grey unshifted on top, so a
                // one-pixel white outline remains around the shape.
                bool border = true;
                while (true)
                {
                    for (int i = 0;
                        i < kcl.Planes.Length;
                        i++)
                    {
                        int type = (kcl.Planes[i].CollisionType >> 8) & 0x1F;

                        if (type == 0x02 || type == 0x03 ||
                            type == 0x04 || type == 0x05 ||
                            type == 0x08 || type == 0x09 ||
                            type == 0x0a || type == 0x0b ||
                            type == 0x15)
                            continue;
                        Triangle tri = kcl.GetTriangle(kcl.Planes[i]);
                        // X maps to columns 0 to 255 and Z maps to rows 0 to 191 through the
                        // corners just computed, so the drawing matches the stored coordinates.
                        Point ptA = new Point(TransformCoord(mapMinX, mapMaxX, 0, 255, (int) tri.PointA.X), TransformCoord(mapMinY, mapMaxY, 0, 191, (int) tri.PointA.Z));
                        Point ptB = new Point(TransformCoord(mapMinX, mapMaxX, 0, 255, (int) tri.PointB.X), TransformCoord(mapMinY, mapMaxY, 0, 191, (int) tri.PointB.Z));
                        Point ptC = new Point(TransformCoord(mapMinX, mapMaxX, 0, 255, (int) tri.PointC.X), TransformCoord(mapMinY, mapMaxY, 0, 191, (int) tri.PointC.Z));

                        if (!border)
                        {
                            g.FillPolygon(new SolidBrush(Color.FromArgb(112, 112, 112)), new Point[] {ptA, ptB, ptC});
                        }
                        else
                        {
                            g.TranslateTransform(-1, 0);
                            g.FillPolygon(new SolidBrush(Color.FromArgb(255, 255, 255)), new Point[] {ptA, ptB, ptC});
                            g.ResetTransform();
                            g.TranslateTransform(1, 0);
                            g.FillPolygon(new SolidBrush(Color.FromArgb(255, 255, 255)), new Point[] {ptA, ptB, ptC});
                            g.ResetTransform();
                            g.TranslateTransform(0, -1);
                            g.FillPolygon(new SolidBrush(Color.FromArgb(255, 255, 255)), new Point[] {ptA, ptB, ptC});
                            g.ResetTransform();
                            g.TranslateTransform(0, 1);
                            g.FillPolygon(new SolidBrush(Color.FromArgb(255, 255, 255)), new Point[] {ptA, ptB, ptC});
                            g.ResetTransform();

                        }

                    }
                    if (!border)
                        break;
                    border = false;
                }

                if (nkm != null)
                {
                    if (nkm.KartPointStart != null)
                    {
                        // The marker is drawn only when there is exactly one start point. The
                        // transform moves the origin to its mapped position and rotates by 180
                        // minus its Y rotation. The marker is a 15x6 black bar with five
                        // alternating 3x3 yellow squares, and the transform is reset afterwards.
                        if (nkm.KartPointStart.Entries.Count == 1)
                        {
                            Vector3 pos = nkm.KartPointStart[0].Position;
                            Vector3 rot = nkm.KartPointStart[0].Rotation;

                            g.TranslateTransform(TransformCoord(mapMinX, mapMaxX, 0, 255, (int) pos.X), TransformCoord(mapMinY, mapMaxY, 0, 191, (int) pos.Z));
                            g.RotateTransform(-rot.Y + 180f);
                            g.FillRectangle(Brushes.Black, -7, -3, 15, 6);
                            g.FillRectangle(new SolidBrush(Color.FromArgb(248, 224, 0)), -7, -3, 3, 3);
                            g.FillRectangle(new SolidBrush(Color.FromArgb(248, 224, 0)), -4, 0, 3, 3);
                            g.FillRectangle(new SolidBrush(Color.FromArgb(248, 224, 0)), -1, -3, 3, 3);
                            g.FillRectangle(new SolidBrush(Color.FromArgb(248, 224, 0)), 2, 0, 3, 3);
                            g.FillRectangle(new SolidBrush(Color.FromArgb(248, 224, 0)), 5, -3, 3, 3);
                            g.ResetTransform();
                        }
                    }
                }

            }
            // The corners are stored in the course before encoding; UpdateCoords at the end then
            // shows them in the controls without triggering a write-back.
            _course.ARM9Data.GlobalMapCoords.MinX = (short) mapMinX;
            _course.ARM9Data.GlobalMapCoords.MaxX = (short) mapMaxX;
            _course.ARM9Data.GlobalMapCoords.MinY = (short) mapMinY;
            _course.ARM9Data.GlobalMapCoords.MaxY = (short) mapMaxY;

            Textures.ConvertBitmap(pic, out byte[] paletteBytes, out byte[] chars, out byte[] scr, Textures.ImageFormat.DS_16_Color, true);
            // The converted palette is copied into a zero-padded 512-byte buffer, 256 two-byte
            // colours, before the NCLR is built, and the palette format is then set to
            // DS_256_Color.
            byte[] paletteData = new byte[512];
            Array.Copy(paletteBytes, paletteData, paletteBytes.Length);
            NCLR palette = new NCLR(IOUtil.ReadU16sLE(paletteData, 0, paletteData.Length / 2));
            palette.Palette.PaletteFormat = Textures.ImageFormat.DS_256_Color;

            // The character count is the byte length divided by 0x20, the size of one 8x8 tile at
            // 16 colours (4 bits per pixel).
            NCGR cChar = new NCGR(chars, 8, chars.Length / 0x20, Textures.ImageFormat.DS_16_Color);
            NSCR cScr = new NSCR(scr, 256, 192, LibNitro.G2D.NSCR.SCRN.ScreenColorMode.NCGR_Relative, LibNitro.G2D.NSCR.SCRN.ScreenType.Text);

            _course.TexArchive["/Map2D/global.NCLR"] ^= palette.Write();
            _course.TexArchive["/Map2D/global.NCGR"] ^= cChar.Write();
            _course.TexArchive["/Map2D/global1.NSCR"] ^= cScr.Write();

            pictureBox1.Image = pic;
            UpdateCoords();
        }

        /// <summary>
        /// Builds a new course picture from an image file chosen by the user. Generation runs on a
        /// worker thread while the modal progress dialog blocks this handler. The worker stores the
        /// results in the course and closes the dialog through Invoke, which runs on the UI thread.
        /// Only after ShowDialog returns are the preview reloaded and the course told its picture
        /// changed; a file that cannot be made into a picture shows its error instead.
        /// </summary>
        void GenerateCPClick(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK && openFileDialog1.FileName.Length > 0)
            {
                ProgressDialog prog = new ProgressDialog();
                prog.Text = "Generating Course Picture";
                Exception error = null;
                new System.Threading.Thread(() =>
                {
                    try
                    {
                        // The file is read fully into memory before the Bitmap is created, so the
                        // image file is not held open while the bitmap is in use.
                        MarioKartToolbox.MarioKart.MKDS.CoursePictureGenerator.Generate(new Bitmap(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(openFileDialog1.FileName))), MarioKartToolbox.MarioKart.MKDS.CoursePictureGenerator.CoursePictureQuality.High, out NCLR cPalette, out NCGR cGraphics, out NSCR cScreen, prog);
                       _course.CoursePicturePalette = cPalette;
                       _course.CoursePictureGraphics = cGraphics;
                       _course.CoursePictureScreen = cScreen;
                    }
                    catch (Exception ex)
                    {
                        // A file that is not a readable image leaves the course picture as it was.
                        error = ex;
                    }
                   prog.Invoke(new Action(() =>
                       {
                            // Setting the result ends the modal loop; Mono ignores Close() while another
                            // modal form, such as these settings, is the active form.
                            prog.DialogResult = DialogResult.OK;
                       }));


                }).Start();
                prog.ShowDialog();
                if (error != null)
                {
                    MessageBox.Show(error.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                LoadCoursePicture();
                _course.InvalidateCoursePicture();
            }
        }

        /// <summary>
        /// Any one of the four global controls changing stores all four, as shorts, unless
        /// UpdateCoords is filling them.
        /// </summary>
        void GlobalMapCoordsChanged(object sender, EventArgs e)
        {
            if (_updatingCoords)
                return;
            _course.ARM9Data.GlobalMapCoords.MinX = (short) numericUpDownTLX.Value;
            _course.ARM9Data.GlobalMapCoords.MinY = (short) numericUpDownTLY.Value;
            _course.ARM9Data.GlobalMapCoords.MaxX = (short) numericUpDownBRX.Value;
            _course.ARM9Data.GlobalMapCoords.MaxY = (short) numericUpDownBRY.Value;
        }

        /// <summary>
        /// Same as the global handler, for the local map corners.
        /// </summary>
        void LocalMapCoordsChanged(object sender, EventArgs e)
        {
            if (_updatingCoords)
                return;
            _course.ARM9Data.LocalMapCoords.MinX = (short) numericUpDownLocalTLX.Value;
            _course.ARM9Data.LocalMapCoords.MinY = (short) numericUpDownLocalTLY.Value;
            _course.ARM9Data.LocalMapCoords.MaxX = (short) numericUpDownLocalBRX.Value;
            _course.ARM9Data.LocalMapCoords.MaxY = (short) numericUpDownLocalBRY.Value;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Stops any running preview, then starts a new player for the selected sequence, or for
        /// -1 when nothing is selected.
        /// </summary>
        void button3_Click(object sender, EventArgs e)
        {
            if (_sequencePlayer != null)
            {
                _sequencePlayer.Stop();
            }
            _sequencePlayer = new SimpleSequencePlayer(_sdat, ((ComboboxItem?) comboBox1.SelectedItem)?.Id ?? -1);
            _sequencePlayer.Play();
        }

        /// <summary>
        /// Stop, closing the dialog and switching tabs all stop the preview if one exists; the null
        /// check covers the case where nothing has played yet.
        /// </summary>
        void button4_Click(object sender, EventArgs e)
        {
            _sequencePlayer?.Stop();
        }

        void CourseSettings_FormClosed(object sender, FormClosedEventArgs e)
        {
            _sequencePlayer?.Stop();
        }

        void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            _sequencePlayer?.Stop();
        }


        /// <summary>
        /// Changing the music selection stops the preview and stores the selected sequence's id in
        /// the course, narrowed to a byte; with nothing selected the course keeps its id.
        /// </summary>
        void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            _sequencePlayer?.Stop();
            if (comboBox1.SelectedItem is ComboboxItem item)
                _course.ARM9Data.SequenceTableEntry.SequenceId = (byte) item.Id;
        }

        void button5_Click(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// The control's range of 0 to 255 matches the byte the value is narrowed to.
        /// </summary>
        void numericUpDownSEBank_ValueChanged(object sender, EventArgs e)
        {
            _course.ARM9Data.SequenceTableEntry.SoundEffectsBankId = (byte) numericUpDownSEBank.Value;
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer-built layout with eight tabs: global map, local map, course picture, sound,
        /// stage info, AI parameters, staff ghost and rank times. The map coordinate controls range
        /// from -32768 to 32767 to match the short casts in the handlers. Rank minutes and seconds
        /// stop at 59 and rank milliseconds at 999, in steps of 10. The AI combo box and the time
        /// controls get their handlers in CourseSettings_Load instead of here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CourseSettings));
            openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            tabPageRankTime = new System.Windows.Forms.TabPage();
            groupBox8 = new System.Windows.Forms.GroupBox();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            label13 = new System.Windows.Forms.Label();
            label15 = new System.Windows.Forms.Label();
            label12 = new System.Windows.Forms.Label();
            label14 = new System.Windows.Forms.Label();
            tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            minutes150cc = new System.Windows.Forms.NumericUpDown();
            label11 = new System.Windows.Forms.Label();
            seconds150cc = new System.Windows.Forms.NumericUpDown();
            miliseconds150cc = new System.Windows.Forms.NumericUpDown();
            tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            label10 = new System.Windows.Forms.Label();
            minutes100cc = new System.Windows.Forms.NumericUpDown();
            seconds100cc = new System.Windows.Forms.NumericUpDown();
            miliseconds100cc = new System.Windows.Forms.NumericUpDown();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            label9 = new System.Windows.Forms.Label();
            minutes50cc = new System.Windows.Forms.NumericUpDown();
            seconds50cc = new System.Windows.Forms.NumericUpDown();
            miliseconds50cc = new System.Windows.Forms.NumericUpDown();
            tabPageStaff = new System.Windows.Forms.TabPage();
            groupBox7 = new System.Windows.Forms.GroupBox();
            nudSeconds = new System.Windows.Forms.NumericUpDown();
            nudMinutes = new System.Windows.Forms.NumericUpDown();
            nudMilliseconds = new System.Windows.Forms.NumericUpDown();
            tabPageAiParam = new System.Windows.Forms.TabPage();
            comboBoxAiParam = new System.Windows.Forms.ComboBox();
            propertyGridAiParam = new System.Windows.Forms.PropertyGrid();
            tabPage4 = new System.Windows.Forms.TabPage();
            propertyGridStag = new System.Windows.Forms.PropertyGrid();
            tabPage3 = new System.Windows.Forms.TabPage();
            groupBox6 = new System.Windows.Forms.GroupBox();
            numericUpDownSEBank = new System.Windows.Forms.NumericUpDown();
            groupBox3 = new System.Windows.Forms.GroupBox();
            button4 = new System.Windows.Forms.Button();
            button3 = new System.Windows.Forms.Button();
            comboBox1 = new System.Windows.Forms.ComboBox();
            tabPage2 = new System.Windows.Forms.TabPage();
            button2 = new System.Windows.Forms.Button();
            pictureBox2 = new System.Windows.Forms.PictureBox();
            tabPage5 = new System.Windows.Forms.TabPage();
            groupBox4 = new System.Windows.Forms.GroupBox();
            numericUpDownLocalBRY = new System.Windows.Forms.NumericUpDown();
            label5 = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            numericUpDownLocalBRX = new System.Windows.Forms.NumericUpDown();
            groupBox5 = new System.Windows.Forms.GroupBox();
            numericUpDownLocalTLY = new System.Windows.Forms.NumericUpDown();
            label7 = new System.Windows.Forms.Label();
            label8 = new System.Windows.Forms.Label();
            numericUpDownLocalTLX = new System.Windows.Forms.NumericUpDown();
            tabPage1 = new System.Windows.Forms.TabPage();
            button5 = new System.Windows.Forms.Button();
            groupBox2 = new System.Windows.Forms.GroupBox();
            numericUpDownBRY = new System.Windows.Forms.NumericUpDown();
            label3 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            numericUpDownBRX = new System.Windows.Forms.NumericUpDown();
            groupBox1 = new System.Windows.Forms.GroupBox();
            numericUpDownTLY = new System.Windows.Forms.NumericUpDown();
            label2 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            numericUpDownTLX = new System.Windows.Forms.NumericUpDown();
            button1 = new System.Windows.Forms.Button();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            tabControl1 = new System.Windows.Forms.TabControl();
            tabPageRankTime.SuspendLayout();
            groupBox8.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel5.SuspendLayout();
            tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(minutes150cc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(seconds150cc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(miliseconds150cc)).BeginInit();
            tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(minutes100cc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(seconds100cc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(miliseconds100cc)).BeginInit();
            tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(minutes50cc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(seconds50cc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(miliseconds50cc)).BeginInit();
            tabPageStaff.SuspendLayout();
            groupBox7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(nudSeconds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(nudMinutes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(nudMilliseconds)).BeginInit();
            tabPageAiParam.SuspendLayout();
            tabPage4.SuspendLayout();
            tabPage3.SuspendLayout();
            groupBox6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownSEBank)).BeginInit();
            groupBox3.SuspendLayout();
            tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureBox2)).BeginInit();
            tabPage5.SuspendLayout();
            groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownLocalBRY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownLocalBRX)).BeginInit();
            groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownLocalTLY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownLocalTLX)).BeginInit();
            tabPage1.SuspendLayout();
            groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownBRY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownBRX)).BeginInit();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownTLY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownTLX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            tabControl1.SuspendLayout();
            SuspendLayout();
            // 
            // openFileDialog1
            // 
            openFileDialog1.FileName = "openFileDialog1";
            // 
            // tabPageRankTime
            // 
            tabPageRankTime.Controls.Add(groupBox8);
            tabPageRankTime.Location = new System.Drawing.Point(4, 22);
            tabPageRankTime.Name = "tabPageRankTime";
            tabPageRankTime.Padding = new System.Windows.Forms.Padding(3);
            tabPageRankTime.Size = new System.Drawing.Size(520, 299);
            tabPageRankTime.TabIndex = 7;
            tabPageRankTime.Text = "Rank Time";
            tabPageRankTime.UseVisualStyleBackColor = true;
            // 
            // groupBox8
            // 
            groupBox8.Controls.Add(tableLayoutPanel1);
            groupBox8.Location = new System.Drawing.Point(8, 6);
            groupBox8.Name = "groupBox8";
            groupBox8.Size = new System.Drawing.Size(504, 285);
            groupBox8.TabIndex = 2;
            groupBox8.TabStop = false;
            groupBox8.Text = "Rank Times";
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(tableLayoutPanel5, 0, 0);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel4, 0, 3);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel3, 0, 2);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 1);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(3, 16);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 4;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33444F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33444F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33112F));
            tableLayoutPanel1.Size = new System.Drawing.Size(498, 266);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // tableLayoutPanel5
            // 
            tableLayoutPanel5.ColumnCount = 4;
            tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            tableLayoutPanel5.Controls.Add(label13, 2, 0);
            tableLayoutPanel5.Controls.Add(label15, 1, 0);
            tableLayoutPanel5.Controls.Add(label12, 0, 0);
            tableLayoutPanel5.Controls.Add(label14, 3, 0);
            tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel5.Location = new System.Drawing.Point(3, 3);
            tableLayoutPanel5.Name = "tableLayoutPanel5";
            tableLayoutPanel5.RowCount = 1;
            tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 14F));
            tableLayoutPanel5.Size = new System.Drawing.Size(492, 14);
            tableLayoutPanel5.TabIndex = 4;
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Dock = System.Windows.Forms.DockStyle.Fill;
            label13.Location = new System.Drawing.Point(249, 0);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(117, 14);
            label13.TabIndex = 4;
            label13.Text = "Seconds";
            label13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label15
            // 
            label15.AutoSize = true;
            label15.Dock = System.Windows.Forms.DockStyle.Fill;
            label15.Location = new System.Drawing.Point(126, 0);
            label15.Name = "label15";
            label15.Size = new System.Drawing.Size(117, 14);
            label15.TabIndex = 3;
            label15.Text = "Minutes";
            label15.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Dock = System.Windows.Forms.DockStyle.Fill;
            label12.Location = new System.Drawing.Point(3, 0);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(117, 14);
            label12.TabIndex = 0;
            label12.Text = "Speed class";
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Dock = System.Windows.Forms.DockStyle.Fill;
            label14.Location = new System.Drawing.Point(372, 0);
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size(117, 14);
            label14.TabIndex = 2;
            label14.Text = "Miliseconds";
            label14.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tableLayoutPanel4
            // 
            tableLayoutPanel4.ColumnCount = 4;
            tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            tableLayoutPanel4.Controls.Add(minutes150cc, 1, 0);
            tableLayoutPanel4.Controls.Add(label11, 0, 0);
            tableLayoutPanel4.Controls.Add(seconds150cc, 2, 0);
            tableLayoutPanel4.Controls.Add(miliseconds150cc, 3, 0);
            tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel4.Location = new System.Drawing.Point(3, 187);
            tableLayoutPanel4.Name = "tableLayoutPanel4";
            tableLayoutPanel4.RowCount = 1;
            tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 76F));
            tableLayoutPanel4.Size = new System.Drawing.Size(492, 76);
            tableLayoutPanel4.TabIndex = 2;
            // 
            // minutes150cc
            // 
            minutes150cc.Anchor = System.Windows.Forms.AnchorStyles.None;
            minutes150cc.Location = new System.Drawing.Point(126, 28);
            minutes150cc.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            minutes150cc.Name = "minutes150cc";
            minutes150cc.Size = new System.Drawing.Size(117, 20);
            minutes150cc.TabIndex = 4;
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Dock = System.Windows.Forms.DockStyle.Fill;
            label11.Location = new System.Drawing.Point(3, 0);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(117, 76);
            label11.TabIndex = 0;
            label11.Text = "150cc";
            label11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // seconds150cc
            // 
            seconds150cc.Anchor = System.Windows.Forms.AnchorStyles.None;
            seconds150cc.Location = new System.Drawing.Point(249, 28);
            seconds150cc.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            seconds150cc.Name = "seconds150cc";
            seconds150cc.Size = new System.Drawing.Size(117, 20);
            seconds150cc.TabIndex = 2;
            // 
            // miliseconds150cc
            // 
            miliseconds150cc.Anchor = System.Windows.Forms.AnchorStyles.None;
            miliseconds150cc.Increment = new decimal(new int[] { 10, 0, 0, 0 });
            miliseconds150cc.Location = new System.Drawing.Point(372, 28);
            miliseconds150cc.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            miliseconds150cc.Name = "miliseconds150cc";
            miliseconds150cc.Size = new System.Drawing.Size(117, 20);
            miliseconds150cc.TabIndex = 3;
            // 
            // tableLayoutPanel3
            // 
            tableLayoutPanel3.ColumnCount = 4;
            tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            tableLayoutPanel3.Controls.Add(label10, 0, 0);
            tableLayoutPanel3.Controls.Add(minutes100cc, 1, 0);
            tableLayoutPanel3.Controls.Add(seconds100cc, 2, 0);
            tableLayoutPanel3.Controls.Add(miliseconds100cc, 3, 0);
            tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel3.Location = new System.Drawing.Point(3, 105);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 1;
            tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel3.Size = new System.Drawing.Size(492, 76);
            tableLayoutPanel3.TabIndex = 1;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Dock = System.Windows.Forms.DockStyle.Fill;
            label10.Location = new System.Drawing.Point(3, 0);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(117, 76);
            label10.TabIndex = 0;
            label10.Text = "100cc";
            label10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // minutes100cc
            // 
            minutes100cc.Anchor = System.Windows.Forms.AnchorStyles.None;
            minutes100cc.Location = new System.Drawing.Point(126, 28);
            minutes100cc.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            minutes100cc.Name = "minutes100cc";
            minutes100cc.Size = new System.Drawing.Size(117, 20);
            minutes100cc.TabIndex = 1;
            // 
            // seconds100cc
            // 
            seconds100cc.Anchor = System.Windows.Forms.AnchorStyles.None;
            seconds100cc.Location = new System.Drawing.Point(249, 28);
            seconds100cc.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            seconds100cc.Name = "seconds100cc";
            seconds100cc.Size = new System.Drawing.Size(117, 20);
            seconds100cc.TabIndex = 2;
            // 
            // miliseconds100cc
            // 
            miliseconds100cc.Anchor = System.Windows.Forms.AnchorStyles.None;
            miliseconds100cc.Increment = new decimal(new int[] { 10, 0, 0, 0 });
            miliseconds100cc.Location = new System.Drawing.Point(372, 28);
            miliseconds100cc.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            miliseconds100cc.Name = "miliseconds100cc";
            miliseconds100cc.Size = new System.Drawing.Size(117, 20);
            miliseconds100cc.TabIndex = 3;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.ColumnCount = 4;
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            tableLayoutPanel2.Controls.Add(label9, 0, 0);
            tableLayoutPanel2.Controls.Add(minutes50cc, 1, 0);
            tableLayoutPanel2.Controls.Add(seconds50cc, 2, 0);
            tableLayoutPanel2.Controls.Add(miliseconds50cc, 3, 0);
            tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel2.Location = new System.Drawing.Point(3, 23);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 1;
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel2.Size = new System.Drawing.Size(492, 76);
            tableLayoutPanel2.TabIndex = 0;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Dock = System.Windows.Forms.DockStyle.Fill;
            label9.Location = new System.Drawing.Point(3, 0);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(117, 76);
            label9.TabIndex = 0;
            label9.Text = "50cc";
            label9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // minutes50cc
            // 
            minutes50cc.Anchor = System.Windows.Forms.AnchorStyles.None;
            minutes50cc.Location = new System.Drawing.Point(126, 28);
            minutes50cc.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            minutes50cc.Name = "minutes50cc";
            minutes50cc.Size = new System.Drawing.Size(117, 20);
            minutes50cc.TabIndex = 1;
            // 
            // seconds50cc
            // 
            seconds50cc.Anchor = System.Windows.Forms.AnchorStyles.None;
            seconds50cc.Location = new System.Drawing.Point(249, 28);
            seconds50cc.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            seconds50cc.Name = "seconds50cc";
            seconds50cc.Size = new System.Drawing.Size(117, 20);
            seconds50cc.TabIndex = 2;
            // 
            // miliseconds50cc
            // 
            miliseconds50cc.Anchor = System.Windows.Forms.AnchorStyles.None;
            miliseconds50cc.Increment = new decimal(new int[] { 10, 0, 0, 0 });
            miliseconds50cc.Location = new System.Drawing.Point(372, 28);
            miliseconds50cc.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            miliseconds50cc.Name = "miliseconds50cc";
            miliseconds50cc.Size = new System.Drawing.Size(117, 20);
            miliseconds50cc.TabIndex = 3;
            // 
            // tabPageStaff
            // 
            tabPageStaff.Controls.Add(groupBox7);
            tabPageStaff.Location = new System.Drawing.Point(4, 22);
            tabPageStaff.Name = "tabPageStaff";
            tabPageStaff.Padding = new System.Windows.Forms.Padding(3);
            tabPageStaff.Size = new System.Drawing.Size(520, 299);
            tabPageStaff.TabIndex = 6;
            tabPageStaff.Text = "Staff Ghost";
            tabPageStaff.UseVisualStyleBackColor = true;
            // 
            // groupBox7
            // 
            groupBox7.Controls.Add(nudSeconds);
            groupBox7.Controls.Add(nudMinutes);
            groupBox7.Controls.Add(nudMilliseconds);
            groupBox7.Location = new System.Drawing.Point(6, 6);
            groupBox7.Name = "groupBox7";
            groupBox7.Size = new System.Drawing.Size(190, 72);
            groupBox7.TabIndex = 1;
            groupBox7.TabStop = false;
            groupBox7.Text = "Staff Ghost Time";
            // 
            // nudSeconds
            // 
            nudSeconds.Location = new System.Drawing.Point(61, 19);
            nudSeconds.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            nudSeconds.Name = "nudSeconds";
            nudSeconds.Size = new System.Drawing.Size(49, 20);
            nudSeconds.TabIndex = 2;
            // 
            // nudMinutes
            // 
            nudMinutes.Location = new System.Drawing.Point(6, 19);
            nudMinutes.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            nudMinutes.Name = "nudMinutes";
            nudMinutes.Size = new System.Drawing.Size(49, 20);
            nudMinutes.TabIndex = 1;
            // 
            // nudMilliseconds
            // 
            nudMilliseconds.Location = new System.Drawing.Point(116, 19);
            nudMilliseconds.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            nudMilliseconds.Name = "nudMilliseconds";
            nudMilliseconds.Size = new System.Drawing.Size(60, 20);
            nudMilliseconds.TabIndex = 0;
            // 
            // tabPageAiParam
            // 
            tabPageAiParam.Controls.Add(comboBoxAiParam);
            tabPageAiParam.Controls.Add(propertyGridAiParam);
            tabPageAiParam.Location = new System.Drawing.Point(4, 22);
            tabPageAiParam.Name = "tabPageAiParam";
            tabPageAiParam.Padding = new System.Windows.Forms.Padding(3);
            tabPageAiParam.Size = new System.Drawing.Size(520, 299);
            tabPageAiParam.TabIndex = 5;
            tabPageAiParam.Text = "AI Parameters";
            tabPageAiParam.UseVisualStyleBackColor = true;
            // 
            // comboBoxAiParam
            // 
            comboBoxAiParam.FormattingEnabled = true;
            comboBoxAiParam.Location = new System.Drawing.Point(4, 4);
            comboBoxAiParam.Name = "comboBoxAiParam";
            comboBoxAiParam.Size = new System.Drawing.Size(134, 21);
            comboBoxAiParam.TabIndex = 1;
            // 
            // propertyGridAiParam
            // 
            propertyGridAiParam.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            propertyGridAiParam.Location = new System.Drawing.Point(0, 28);
            propertyGridAiParam.Name = "propertyGridAiParam";
            propertyGridAiParam.Size = new System.Drawing.Size(520, 268);
            propertyGridAiParam.TabIndex = 0;
            // 
            // tabPage4
            // 
            tabPage4.Controls.Add(propertyGridStag);
            tabPage4.Location = new System.Drawing.Point(4, 22);
            tabPage4.Name = "tabPage4";
            tabPage4.Padding = new System.Windows.Forms.Padding(3);
            tabPage4.Size = new System.Drawing.Size(520, 299);
            tabPage4.TabIndex = 3;
            tabPage4.Text = "Stage Info";
            tabPage4.UseVisualStyleBackColor = true;
            // 
            // propertyGridStag
            // 
            propertyGridStag.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            propertyGridStag.Location = new System.Drawing.Point(3, 3);
            propertyGridStag.Name = "propertyGridStag";
            propertyGridStag.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            propertyGridStag.Size = new System.Drawing.Size(514, 293);
            propertyGridStag.TabIndex = 0;
            propertyGridStag.ToolbarVisible = false;
            // 
            // tabPage3
            // 
            tabPage3.Controls.Add(groupBox6);
            tabPage3.Controls.Add(groupBox3);
            tabPage3.Location = new System.Drawing.Point(4, 22);
            tabPage3.Name = "tabPage3";
            tabPage3.Padding = new System.Windows.Forms.Padding(3);
            tabPage3.Size = new System.Drawing.Size(520, 299);
            tabPage3.TabIndex = 2;
            tabPage3.Text = "Sound";
            tabPage3.UseVisualStyleBackColor = true;
            // 
            // groupBox6
            // 
            groupBox6.Controls.Add(numericUpDownSEBank);
            groupBox6.Location = new System.Drawing.Point(8, 89);
            groupBox6.Name = "groupBox6";
            groupBox6.Size = new System.Drawing.Size(506, 51);
            groupBox6.TabIndex = 2;
            groupBox6.TabStop = false;
            groupBox6.Text = "Sound Effect Bank ID";
            // 
            // numericUpDownSEBank
            // 
            numericUpDownSEBank.Location = new System.Drawing.Point(6, 19);
            numericUpDownSEBank.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            numericUpDownSEBank.Name = "numericUpDownSEBank";
            numericUpDownSEBank.Size = new System.Drawing.Size(120, 20);
            numericUpDownSEBank.TabIndex = 0;
            numericUpDownSEBank.ValueChanged += new System.EventHandler(numericUpDownSEBank_ValueChanged);
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(button4);
            groupBox3.Controls.Add(button3);
            groupBox3.Controls.Add(comboBox1);
            groupBox3.Location = new System.Drawing.Point(8, 6);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new System.Drawing.Size(504, 77);
            groupBox3.TabIndex = 1;
            groupBox3.TabStop = false;
            groupBox3.Text = "Music Sequence";
            // 
            // button4
            // 
            button4.Location = new System.Drawing.Point(87, 46);
            button4.Name = "button4";
            button4.Size = new System.Drawing.Size(75, 23);
            button4.TabIndex = 2;
            button4.Text = "Stop";
            button4.UseVisualStyleBackColor = true;
            button4.Click += new System.EventHandler(button4_Click);
            // 
            // button3
            // 
            button3.Location = new System.Drawing.Point(6, 46);
            button3.Name = "button3";
            button3.Size = new System.Drawing.Size(75, 23);
            button3.TabIndex = 1;
            button3.Text = "Play";
            button3.UseVisualStyleBackColor = true;
            button3.Click += new System.EventHandler(button3_Click);
            // 
            // comboBox1
            // 
            comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBox1.FormattingEnabled = true;
            comboBox1.Location = new System.Drawing.Point(6, 19);
            comboBox1.Name = "comboBox1";
            comboBox1.Size = new System.Drawing.Size(262, 21);
            comboBox1.TabIndex = 0;
            comboBox1.SelectedIndexChanged += new System.EventHandler(comboBox1_SelectedIndexChanged);
            // 
            // tabPage2
            // 
            tabPage2.Controls.Add(button2);
            tabPage2.Controls.Add(pictureBox2);
            tabPage2.Location = new System.Drawing.Point(4, 22);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new System.Windows.Forms.Padding(3);
            tabPage2.Size = new System.Drawing.Size(520, 299);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "Course Picture";
            tabPage2.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            button2.Location = new System.Drawing.Point(270, 6);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(75, 23);
            button2.TabIndex = 1;
            button2.Text = "Generate";
            button2.UseVisualStyleBackColor = true;
            button2.Click += new System.EventHandler(GenerateCPClick);
            // 
            // pictureBox2
            // 
            pictureBox2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox2.BackgroundImage")));
            pictureBox2.Location = new System.Drawing.Point(8, 6);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new System.Drawing.Size(256, 256);
            pictureBox2.TabIndex = 0;
            pictureBox2.TabStop = false;
            // 
            // tabPage5
            // 
            tabPage5.Controls.Add(groupBox4);
            tabPage5.Controls.Add(groupBox5);
            tabPage5.Location = new System.Drawing.Point(4, 22);
            tabPage5.Name = "tabPage5";
            tabPage5.Padding = new System.Windows.Forms.Padding(3);
            tabPage5.Size = new System.Drawing.Size(520, 299);
            tabPage5.TabIndex = 4;
            tabPage5.Text = "Local Map";
            tabPage5.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add(numericUpDownLocalBRY);
            groupBox4.Controls.Add(label5);
            groupBox4.Controls.Add(label6);
            groupBox4.Controls.Add(numericUpDownLocalBRX);
            groupBox4.Location = new System.Drawing.Point(8, 65);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new System.Drawing.Size(242, 53);
            groupBox4.TabIndex = 5;
            groupBox4.TabStop = false;
            groupBox4.Text = "Bottom-Right";
            // 
            // numericUpDownLocalBRY
            // 
            numericUpDownLocalBRY.Location = new System.Drawing.Point(146, 19);
            numericUpDownLocalBRY.Maximum = new decimal(new int[] { 32767, 0, 0, 0 });
            numericUpDownLocalBRY.Minimum = new decimal(new int[] { 32768, 0, 0, -2147483648 });
            numericUpDownLocalBRY.Name = "numericUpDownLocalBRY";
            numericUpDownLocalBRY.Size = new System.Drawing.Size(90, 20);
            numericUpDownLocalBRY.TabIndex = 3;
            numericUpDownLocalBRY.ValueChanged += new System.EventHandler(LocalMapCoordsChanged);
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(126, 21);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(14, 13);
            label5.TabIndex = 2;
            label5.Text = "Y";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(6, 21);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(14, 13);
            label6.TabIndex = 1;
            label6.Text = "X";
            // 
            // numericUpDownLocalBRX
            // 
            numericUpDownLocalBRX.Location = new System.Drawing.Point(26, 19);
            numericUpDownLocalBRX.Maximum = new decimal(new int[] { 32767, 0, 0, 0 });
            numericUpDownLocalBRX.Minimum = new decimal(new int[] { 32768, 0, 0, -2147483648 });
            numericUpDownLocalBRX.Name = "numericUpDownLocalBRX";
            numericUpDownLocalBRX.Size = new System.Drawing.Size(90, 20);
            numericUpDownLocalBRX.TabIndex = 0;
            numericUpDownLocalBRX.ValueChanged += new System.EventHandler(LocalMapCoordsChanged);
            // 
            // groupBox5
            // 
            groupBox5.Controls.Add(numericUpDownLocalTLY);
            groupBox5.Controls.Add(label7);
            groupBox5.Controls.Add(label8);
            groupBox5.Controls.Add(numericUpDownLocalTLX);
            groupBox5.Location = new System.Drawing.Point(8, 6);
            groupBox5.Name = "groupBox5";
            groupBox5.Size = new System.Drawing.Size(242, 53);
            groupBox5.TabIndex = 4;
            groupBox5.TabStop = false;
            groupBox5.Text = "Top-Left";
            // 
            // numericUpDownLocalTLY
            // 
            numericUpDownLocalTLY.Location = new System.Drawing.Point(146, 19);
            numericUpDownLocalTLY.Maximum = new decimal(new int[] { 32767, 0, 0, 0 });
            numericUpDownLocalTLY.Minimum = new decimal(new int[] { 32768, 0, 0, -2147483648 });
            numericUpDownLocalTLY.Name = "numericUpDownLocalTLY";
            numericUpDownLocalTLY.Size = new System.Drawing.Size(90, 20);
            numericUpDownLocalTLY.TabIndex = 3;
            numericUpDownLocalTLY.ValueChanged += new System.EventHandler(LocalMapCoordsChanged);
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(126, 21);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(14, 13);
            label7.TabIndex = 2;
            label7.Text = "Y";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(6, 21);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(14, 13);
            label8.TabIndex = 1;
            label8.Text = "X";
            // 
            // numericUpDownLocalTLX
            // 
            numericUpDownLocalTLX.Location = new System.Drawing.Point(26, 19);
            numericUpDownLocalTLX.Maximum = new decimal(new int[] { 32767, 0, 0, 0 });
            numericUpDownLocalTLX.Minimum = new decimal(new int[] { 32768, 0, 0, -2147483648 });
            numericUpDownLocalTLX.Name = "numericUpDownLocalTLX";
            numericUpDownLocalTLX.Size = new System.Drawing.Size(90, 20);
            numericUpDownLocalTLX.TabIndex = 0;
            numericUpDownLocalTLX.ValueChanged += new System.EventHandler(LocalMapCoordsChanged);
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(button5);
            tabPage1.Controls.Add(groupBox2);
            tabPage1.Controls.Add(groupBox1);
            tabPage1.Controls.Add(button1);
            tabPage1.Controls.Add(pictureBox1);
            tabPage1.Location = new System.Drawing.Point(4, 22);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new System.Windows.Forms.Padding(3);
            tabPage1.Size = new System.Drawing.Size(520, 299);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "Global Map";
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // button5
            // 
            button5.Enabled = false;
            button5.Location = new System.Drawing.Point(396, 6);
            button5.Name = "button5";
            button5.Size = new System.Drawing.Size(116, 23);
            button5.TabIndex = 4;
            button5.Text = "Generate from OBJ";
            button5.UseVisualStyleBackColor = true;
            button5.Click += new System.EventHandler(button5_Click);
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(numericUpDownBRY);
            groupBox2.Controls.Add(label3);
            groupBox2.Controls.Add(label4);
            groupBox2.Controls.Add(numericUpDownBRX);
            groupBox2.Location = new System.Drawing.Point(270, 94);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(242, 53);
            groupBox2.TabIndex = 3;
            groupBox2.TabStop = false;
            groupBox2.Text = "Bottom-Right";
            // 
            // numericUpDownBRY
            // 
            numericUpDownBRY.Location = new System.Drawing.Point(146, 19);
            numericUpDownBRY.Maximum = new decimal(new int[] { 32767, 0, 0, 0 });
            numericUpDownBRY.Minimum = new decimal(new int[] { 32768, 0, 0, -2147483648 });
            numericUpDownBRY.Name = "numericUpDownBRY";
            numericUpDownBRY.Size = new System.Drawing.Size(90, 20);
            numericUpDownBRY.TabIndex = 3;
            numericUpDownBRY.ValueChanged += new System.EventHandler(GlobalMapCoordsChanged);
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(126, 21);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(14, 13);
            label3.TabIndex = 2;
            label3.Text = "Y";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(6, 21);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(14, 13);
            label4.TabIndex = 1;
            label4.Text = "X";
            // 
            // numericUpDownBRX
            // 
            numericUpDownBRX.Location = new System.Drawing.Point(26, 19);
            numericUpDownBRX.Maximum = new decimal(new int[] { 32767, 0, 0, 0 });
            numericUpDownBRX.Minimum = new decimal(new int[] { 32768, 0, 0, -2147483648 });
            numericUpDownBRX.Name = "numericUpDownBRX";
            numericUpDownBRX.Size = new System.Drawing.Size(90, 20);
            numericUpDownBRX.TabIndex = 0;
            numericUpDownBRX.ValueChanged += new System.EventHandler(GlobalMapCoordsChanged);
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(numericUpDownTLY);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(numericUpDownTLX);
            groupBox1.Location = new System.Drawing.Point(270, 35);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(242, 53);
            groupBox1.TabIndex = 2;
            groupBox1.TabStop = false;
            groupBox1.Text = "Top-Left";
            // 
            // numericUpDownTLY
            // 
            numericUpDownTLY.Location = new System.Drawing.Point(146, 19);
            numericUpDownTLY.Maximum = new decimal(new int[] { 32767, 0, 0, 0 });
            numericUpDownTLY.Minimum = new decimal(new int[] { 32768, 0, 0, -2147483648 });
            numericUpDownTLY.Name = "numericUpDownTLY";
            numericUpDownTLY.Size = new System.Drawing.Size(90, 20);
            numericUpDownTLY.TabIndex = 3;
            numericUpDownTLY.ValueChanged += new System.EventHandler(GlobalMapCoordsChanged);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(126, 21);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(14, 13);
            label2.TabIndex = 2;
            label2.Text = "Y";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(6, 21);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(14, 13);
            label1.TabIndex = 1;
            label1.Text = "X";
            // 
            // numericUpDownTLX
            // 
            numericUpDownTLX.Location = new System.Drawing.Point(26, 19);
            numericUpDownTLX.Maximum = new decimal(new int[] { 32767, 0, 0, 0 });
            numericUpDownTLX.Minimum = new decimal(new int[] { 32768, 0, 0, -2147483648 });
            numericUpDownTLX.Name = "numericUpDownTLX";
            numericUpDownTLX.Size = new System.Drawing.Size(90, 20);
            numericUpDownTLX.TabIndex = 0;
            numericUpDownTLX.ValueChanged += new System.EventHandler(GlobalMapCoordsChanged);
            // 
            // button1
            // 
            button1.Location = new System.Drawing.Point(270, 6);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(116, 23);
            button1.TabIndex = 1;
            button1.Text = "Generate from KCL";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new System.EventHandler(button1_Click);
            // 
            // pictureBox1
            // 
            pictureBox1.BackColor = System.Drawing.Color.FromArgb(16, 8, 96);
            pictureBox1.Location = new System.Drawing.Point(8, 6);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(256, 192);
            pictureBox1.TabIndex = 0;
            pictureBox1.TabStop = false;
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Controls.Add(tabPage5);
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Controls.Add(tabPage3);
            tabControl1.Controls.Add(tabPage4);
            tabControl1.Controls.Add(tabPageAiParam);
            tabControl1.Controls.Add(tabPageStaff);
            tabControl1.Controls.Add(tabPageRankTime);
            tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControl1.Location = new System.Drawing.Point(0, 0);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(528, 325);
            tabControl1.TabIndex = 0;
            tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(tabControl1_Selected);
            // 
            // CourseSettings
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(528, 325);
            Controls.Add(tabControl1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            Name = "CourseSettings";
            Text = "Course Settings";
            FormClosed += new System.Windows.Forms.FormClosedEventHandler(CourseSettings_FormClosed);
            Load += new System.EventHandler(CourseSettings_Load);
            tabPageRankTime.ResumeLayout(false);
            groupBox8.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel5.ResumeLayout(false);
            tableLayoutPanel5.PerformLayout();
            tableLayoutPanel4.ResumeLayout(false);
            tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(minutes150cc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(seconds150cc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(miliseconds150cc)).EndInit();
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(minutes100cc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(seconds100cc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(miliseconds100cc)).EndInit();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(minutes50cc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(seconds50cc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(miliseconds50cc)).EndInit();
            tabPageStaff.ResumeLayout(false);
            groupBox7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(nudSeconds)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(nudMinutes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(nudMilliseconds)).EndInit();
            tabPageAiParam.ResumeLayout(false);
            tabPage4.ResumeLayout(false);
            tabPage3.ResumeLayout(false);
            groupBox6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(numericUpDownSEBank)).EndInit();
            groupBox3.ResumeLayout(false);
            tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(pictureBox2)).EndInit();
            tabPage5.ResumeLayout(false);
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownLocalBRY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownLocalBRX)).EndInit();
            groupBox5.ResumeLayout(false);
            groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownLocalTLY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownLocalTLX)).EndInit();
            tabPage1.ResumeLayout(false);
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownBRY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownBRX)).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownTLY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numericUpDownTLX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            tabControl1.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Controls created in InitializeComponent; the handlers above use them by these names, and
        /// the Load step removes some of the tab pages.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.TabPage tabPageRankTime;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.TabPage tabPageStaff;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.NumericUpDown nudSeconds;
        private System.Windows.Forms.NumericUpDown nudMinutes;
        private System.Windows.Forms.NumericUpDown nudMilliseconds;
        private System.Windows.Forms.TabPage tabPageAiParam;
        private System.Windows.Forms.ComboBox comboBoxAiParam;
        private System.Windows.Forms.PropertyGrid propertyGridAiParam;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.PropertyGrid propertyGridStag;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.NumericUpDown numericUpDownSEBank;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.NumericUpDown numericUpDownLocalBRY;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown numericUpDownLocalBRX;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.NumericUpDown numericUpDownLocalTLY;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown numericUpDownLocalTLX;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.NumericUpDown numericUpDownBRY;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown numericUpDownBRX;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown numericUpDownTLY;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numericUpDownTLX;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.NumericUpDown seconds150cc;
        private System.Windows.Forms.NumericUpDown miliseconds150cc;
        private System.Windows.Forms.NumericUpDown minutes150cc;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown minutes100cc;
        private System.Windows.Forms.NumericUpDown seconds100cc;
        private System.Windows.Forms.NumericUpDown miliseconds100cc;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown minutes50cc;
        private System.Windows.Forms.NumericUpDown seconds50cc;
        private System.Windows.Forms.NumericUpDown miliseconds50cc;
    }
}
