/*
 * The message editor and the mission settings on the sample image: what they save through their
 * own handlers is read back from the image opened again.
 */
using System;
using System.IO;
using System.Windows.Forms;
using LibFoundation.FileSystem;
using LibNitro.IO;
using LibNitroKart.MKDS.MissionRun;
using LibNitroKart.MKDS.Rom;
using MarioKartToolbox.UI.Message;
using MarioKartToolbox.UI.MissionRun;
using Xunit;

namespace Tests.Toolbox
{
    public class MessageAndMissionTests : IDisposable
    {
        /// <summary>
        /// A random .nds path in the temp folder; each test writes a fresh sample image there and
        /// Dispose deletes it.
        /// </summary>
        private readonly string _imagePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".nds");

        public MessageAndMissionTests() => File.WriteAllBytes(_imagePath, SampleImage.Build());

        public void Dispose() => File.Delete(_imagePath);

        [Fact]
        public void EditedMessageIsSavedIntoItsArchive()
        {
            // The text mixes a bracketed escape with a line break, so both have to survive editing
            // and saving.
            const string archivePath = "/data/Main2D_us.carc", text = "[#080104002A00]Edited\nline";
            var rom = new MKDSRomFile(_imagePath);
            var file = (FSFile) rom.GetArchiveContents(archivePath)["common.bmg"];
            using (var editor = new BMGEditor(rom, file, archivePath))
            {
                editor.Show();
                var list = Reflect.Field<ListView>(editor, "_messageList");
                // Selecting message 3 loads it into the text box that the next line writes to.
                list.Items[3].Selected = true;
                // The text box uses CRLF line ends; the list shows the stored text with the break
                // as a literal \n, and the saved message holds a plain \n.
                Reflect.Field<TextBox>(editor, "_textBox").Text = text.Replace("\n", "\r\n");
                Assert.Equal(@"[#080104002A00]Edited\nline", list.Items[3].SubItems[1].Text);
                Reflect.Call(editor, "saveButton_Click");
            }

            // Reading from a newly opened image shows the message as it was saved into
            // Main2D_us.carc.
            var bmg = new BMG(~new MKDSRomFile(_imagePath).GetArchiveContents(archivePath)["common.bmg"]);
            Assert.Equal(text, bmg.Messages[3].ToString());
            // Message 3's attributes read back as the bytes of the int 3 after its text is edited.
            Assert.Equal(BitConverter.GetBytes(3), bmg.Messages[3].Attributes);
            // Message 4 still holds its sample text, so only the edited message changes.
            Assert.Equal(SampleImage.CourseDisplayName(4), bmg.Messages[4].ToString());
        }

        [Fact]
        public void ChangedCourseIsSavedIntoTheMissionList()
        {
            // Opening the settings with 2 edits mission entry 1, as the check on Entries[1] shows.
            using (var settings = new MissionSettings(new MKDSRomFile(_imagePath), 2))
            {
                // Course index 5 is stored as CourseId 5.
                Reflect.Field<ComboBox>(settings, "_courseBox").SelectedIndex = 5;
                // okButton_Click saves the change and sets DialogResult to OK.
                Reflect.Call(settings, "okButton_Click");
                Assert.Equal(DialogResult.OK, settings.DialogResult);
            }

            var missions = new MissionRunList(~new MKDSRomFile(_imagePath).GetArchiveContents("/data/Scene/Menu.carc")["mission.mr"]);
            Assert.Equal((byte) 5, missions.Entries[1].CourseId);
            // The task of entry 1 stays BossFight, and entry 0 keeps course 1.
            Assert.Equal(MissionTask.BossFight, missions.Entries[1].Task);
            Assert.Equal((byte) 1, missions.Entries[0].CourseId);
        }
    }
}
