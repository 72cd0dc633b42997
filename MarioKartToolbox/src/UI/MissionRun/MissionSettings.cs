/*
 * Mission settings, from the mission list's context menu: edits the mission's entry in the
 * mission list (mission.mr in /data/Scene/Menu.carc), that is its map name, course and task. OK
 * writes the list back into the archive and saves the image.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LibFoundation.FileSystem;
using LibNitroKart.MKDS.MissionRun;
using LibNitroKart.MKDS.Rom;

namespace MarioKartToolbox.UI.MissionRun
{
    public class MissionSettings : Form
    {
        private const string MenuArchivePath = "/data/Scene/Menu.carc";
        private const string MissionListName = "mission.mr";

        private readonly MKDS _rom;
        private readonly FSDirectory _menuArchive;
        private readonly MissionRunList _missionList;
        private readonly MissionRunList.MissionRunListEntry _mission;

        private readonly TextBox _nameBox;
        private readonly ComboBox _courseBox;
        private readonly ComboBox _taskBox;

        public MissionSettings(MKDS rom, byte missionId)
        {
            _rom = rom;
            _menuArchive = rom.GetArchiveContents(MenuArchivePath);
            _missionList = new MissionRunList(~_menuArchive[MissionListName]);
            _mission = _missionList.Entries.First(m => m.MissionId == missionId);

            // The name is stored in 16 characters; it is the base of the mission's map file name,
            // MissionRun/<Name>_tool.nkm in the course archive.
            _nameBox = new TextBox {Text = _mission.Name, MaxLength = 16, Width = 250};
            // Item n is course id n, named from the main program's course name table.
            _courseBox = new ComboBox {DropDownStyle = ComboBoxStyle.DropDownList, Width = 250};
            for (int id = 0; id < MKDSARM9.MKDS_NR_COURSES; id++)
                _courseBox.Items.Add($"{id}: {rom.ARM9.GetNTString(rom.ARM9.GetCourseNameEntry(id).NameAddress)}");
            // An id past the table selects nothing and is kept as it is.
            _courseBox.SelectedIndex = _mission.CourseId < _courseBox.Items.Count ? _mission.CourseId : -1;
            _taskBox = new ComboBox {DropDownStyle = ComboBoxStyle.DropDownList, Width = 250};
            _taskBox.Items.AddRange(Enum.GetValues(typeof(MissionTask)).Cast<object>().ToArray());
            if (!_taskBox.Items.Contains(_mission.Task))
                _taskBox.Items.Add(_mission.Task);
            _taskBox.SelectedItem = _mission.Task;

            var fields = new TableLayoutPanel {Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8)};
            fields.Controls.Add(new Label {Text = "Name", AutoSize = true, Anchor = AnchorStyles.Left});
            fields.Controls.Add(_nameBox);
            fields.Controls.Add(new Label {Text = "Course", AutoSize = true, Anchor = AnchorStyles.Left});
            fields.Controls.Add(_courseBox);
            fields.Controls.Add(new Label {Text = "Task", AutoSize = true, Anchor = AnchorStyles.Left});
            fields.Controls.Add(_taskBox);

            var okButton = new Button {Text = "OK"};
            okButton.Click += okButton_Click;
            var cancelButton = new Button {Text = "Cancel", DialogResult = DialogResult.Cancel};
            var buttons = new FlowLayoutPanel {Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true};
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);

            Controls.Add(fields);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(360, 160);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Mission Settings - " + _mission.Name;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            try
            {
                _mission.Name = _nameBox.Text;
                if (_courseBox.SelectedIndex >= 0)
                    _mission.CourseId = (byte) _courseBox.SelectedIndex;
                _mission.Task = (MissionTask) _taskBox.SelectedItem;
                _menuArchive[MissionListName] ^= _missionList.Write();
                _rom.SetArchiveContents(MenuArchivePath, _menuArchive);
                _rom.Save();
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occured while saving the mission!\n" + ex.Message,
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
