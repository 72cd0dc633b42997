/*
 * Course settings on the sample image's course 1: corners, music, sound-effect bank, stage info, a
 * CPU AI row, the staff ghost and rank times edited through the screen's controls; the global map
 * generated from the collision and a course picture from an image; each saved and reopened.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LibLevelEditor.UI;
using LibNitro.G2D;
using LibNitro.SND.Player;
using LibNitroKart.MKDS;
using LibNitroKart.MKDS.CharacterKart;
using LibNitroKart.MKDS.Course;
using LibNitroKart.MKDS.NKM;
using LibNitroKart.MKDS.Rom;
using MarioKartToolbox.MarioKart.MKDS;
using MarioKartToolbox.UI.Course;
using Xunit;

namespace Tests.Toolbox
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test writes and edits its own copy of
    /// the sample image, which Dispose then deletes.
    /// </summary>
    public class CourseSettingsTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates an empty file, and the constructor then overwrites it with the
        /// sample image.
        /// </summary>
        private readonly string _path = System.IO.Path.GetTempFileName();

        public CourseSettingsTests() => File.WriteAllBytes(_path, SampleImage.Build());

        public void Dispose() => File.Delete(_path);

        /// <summary>
        /// The course is always loaded from the file on disk, so values checked after Save come
        /// from the saved image. English message files are set up before course 1 is loaded.
        /// </summary>
        private MKDSRomCourse Open()
        {
            var rom = new MKDSRomFile(_path);
            MKDSMessageFiles.Init(rom, MKDSLanguage.English);
            return new MKDSRomCourse(rom, 1);
        }

        /// <summary>
        /// Showing the form makes its controls and handlers live; each caller disposes it with a
        /// using block.
        /// </summary>
        private static CourseSettings Show(MKDSCourse course)
        {
            var form = new CourseSettings(course);
            form.Show();
            return form;
        }

        /// <summary>
        /// Sets a private NumericUpDown by field name, so the form reacts through its own handlers
        /// just as it would to a user edit.
        /// </summary>
        private static void Set(Form form, string name, decimal value) => Reflect.Field<NumericUpDown>(form, name).Value = value;

        [Fact]
        public void EditsAreSavedWithTheCourse()
        {
            MKDSRomCourse course = Open();
            using (CourseSettings form = Show(course))
            {
                // Only the global map's minimum X is changed; after saving, the other three
                // corners read back as -500, 500 and 500.
                Set(form, "numericUpDownTLX", -600);
                Set(form, "numericUpDownLocalBRY", 300);
                // Course 1's sequence 1 is the archive's null record, so the list holds 0 and 2 and
                // nothing is selected: Play and Stop do not throw.
                Assert.Null(Reflect.Field<ComboBox>(form, "comboBox1").SelectedItem);
                // button3 is Play and button4 is Stop, as the IsPlaying checks below show; with
                // nothing selected here, neither call may throw.
                Reflect.Call(form, "button3_Click");
                Reflect.Call(form, "button4_Click");
                // Index 1 of the list holding 0 and 2 is sequence 2, so SequenceId reads back as 2
                // and the reopened form shows "2: SEQ_COURSE".
                Reflect.Field<ComboBox>(form, "comboBox1").SelectedIndex = 1;
                Reflect.Call(form, "button3_Click");
                Assert.True(Reflect.Field<SimpleSequencePlayer>(form, "_sequencePlayer").IsPlaying);
                Reflect.Call(form, "button4_Click");
                Assert.False(Reflect.Field<SimpleSequencePlayer>(form, "_sequencePlayer").IsPlaying);
                Set(form, "numericUpDownSEBank", 7);
                ((Stag) Reflect.Field<PropertyGrid>(form, "propertyGridStag").SelectedObject).NrLaps = 5;
                // Only the row chosen here, row 3, gets GroupControl 1.5; row 0 reads back as 0.
                Reflect.Field<ComboBox>(form, "comboBoxAiParam").SelectedIndex = 3;
                ((KartAIparam.CourseRow) Reflect.Field<PropertyGrid>(form, "propertyGridAiParam").SelectedObject).GroupControl = 1.5f;
                // Only the seconds of the staff ghost time change: the sample's 1 minute and 456
                // milliseconds are kept, giving 1:12.456.
                Set(form, "nudSeconds", 12);
                // Only the third rank time becomes 1:07.000; rank 1 keeps the sample's value from
                // SampleImage.RankMilliseconds.
                Set(form, "seconds150cc", 7);
            }
            // Save runs after the form is disposed, so every edit has to be on the course object
            // by then.
            course.Save();

            course = Open();
            Assert.Equal(new short[] {-600, -500, 500, 500}, new[] {course.ARM9Data.GlobalMapCoords.MinX, course.ARM9Data.GlobalMapCoords.MinY, course.ARM9Data.GlobalMapCoords.MaxX, course.ARM9Data.GlobalMapCoords.MaxY});
            Assert.Equal(300, course.ARM9Data.LocalMapCoords.MaxY);
            Assert.Equal(2, course.ARM9Data.SequenceTableEntry.SequenceId);
            Assert.Equal(7, course.ARM9Data.SequenceTableEntry.SoundEffectsBankId);
            Assert.Equal(5, course.MapData.Stage.NrLaps);
            Assert.Equal(1.5f, course.AIParameters.Items[3].GroupControl);
            Assert.Equal(0, course.AIParameters.Items[0].GroupControl);
            Assert.Equal(new TimeSpan(0, 0, 1, 12, 456), course.StaffGhostTime);
            Assert.Equal(new TimeSpan(0, 0, 1, 7, 0), course.RankTimes[2]);
            Assert.Equal(TimeSpan.FromMilliseconds(SampleImage.RankMilliseconds[1]), course.RankTimes[1]);
            using (CourseSettings form = Show(course))
                Assert.Equal("2: SEQ_COURSE", Reflect.Field<ComboBox>(form, "comboBox1").SelectedItem.ToString());
        }

        [Fact]
        public void GlobalMapAndCoursePictureAreGeneratedAndSaved()
        {
            MKDSRomCourse course = Open();
            var picture = new Bitmap(70, 88);
            using (Graphics g = Graphics.FromImage(picture))
                g.Clear(Color.FromArgb(255, 0, 0));
            using (CourseSettings form = Show(course))
            {
                // A road twice as wide as deep is drawn at one scale on both axes (256 by 192).
                SampleImage.Road(course.Collision, 0, 500, -500, 0);
                // button1 generates the global map corners from the collision data just changed by
                // Road.
                Reflect.Call(form, "button1_Click");
                MKDSARM9.SubMapCoords c = course.ARM9Data.GlobalMapCoords;
                // The two spans are cross-multiplied with 256 by 192, so a 4:3 box gives 0: spans
                // of 1000 and 750 give 1000*192 - 750*256 = 0. The check allows a difference of up
                // to 1000.
                Assert.InRange((c.MaxX - c.MinX) * 192 - (c.MaxY - c.MinY) * 256, -1000, 1000);

                // What GenerateCPClick runs once a file is chosen.
                CoursePictureGenerator.Generate(picture, CoursePictureGenerator.CoursePictureQuality.High, out NCLR palette, out NCGR graphics, out NSCR screen, new ProgressDialog());
                // Palette, graphics and screen are stored on the course before
                // InvalidateCoursePicture is called.
                course.CoursePicturePalette = palette;
                course.CoursePictureGraphics = graphics;
                course.CoursePictureScreen = screen;
                course.InvalidateCoursePicture();
            }
            // The corners and the screen file's bytes are taken before Save so they can be
            // compared with the reopened image.
            MKDSARM9.SubMapCoords saved = course.ARM9Data.GlobalMapCoords;
            byte[] screenBytes = ~course.TexArchive["/Map2D/global1.NSCR"];
            course.Save();

            course = Open();
            Assert.Equal(saved.MinY, course.ARM9Data.GlobalMapCoords.MinY);
            Assert.Equal(screenBytes, ~course.TexArchive["/Map2D/global1.NSCR"]);
            // The picture sits from screen tile (22, 8), four pixels in from the left.
            using (CourseSettings form = Show(course))
                Assert.Equal(Color.FromArgb(255, 0, 0), ((Bitmap) Reflect.Field<PictureBox>(form, "pictureBox2").Image).GetPixel(176 + 4 + 10, 64 + 10));
        }

        [Fact]
        public void OversizedGlobalMapIsTrimmedToTheLargestSpan()
        {
            MKDSRomCourse course = Open();
            // Road extents far larger than in the test above force the generated spans past the
            // range checked below.
            SampleImage.Road(course.Collision, 0, 6000, -6000, 3000);
            using (CourseSettings form = Show(course))
                Reflect.Call(form, "button1_Click");
            MKDSARM9.SubMapCoords c = course.ARM9Data.GlobalMapCoords;
            // Both spans come out at exactly 16383, however far the road extends.
            Assert.Equal(new[] {16383, 16383}, new[] {c.MaxX - c.MinX, c.MaxY - c.MinY});
        }
    }
}
