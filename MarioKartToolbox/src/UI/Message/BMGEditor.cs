/*
 * Message editor, opened by double-clicking a .bmg file in the Rom tab: lists the messages with
 * their index and text, edits the selected message's text (escape sequences shown as [#hex], as
 * BMG.BMGMessage gives them), and saves the file back into its archive, or into the file system
 * when it is not in one, and then the image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LibFoundation.FileSystem;
using LibNitro.IO;
using LibNitroKart.MKDS.Rom;

namespace MarioKartToolbox.UI.Message
{
    public class BMGEditor : Form
    {
        private readonly MKDS _rom;
        private readonly FSFile _bmgFile;
        private readonly string _archivePath;
        private readonly BMG _bmg;

        private readonly ListView _messageList;
        private readonly TextBox _textBox;

        /// <summary>
        /// bmgFile.Path is relative to the archive at archivePath, or to the image's file system
        /// when archivePath is null.
        /// </summary>
        public BMGEditor(MKDS rom, FSFile bmgFile, string archivePath)
        {
            _rom = rom;
            _bmgFile = bmgFile;
            _archivePath = archivePath;
            _bmg = new BMG(~bmgFile);

            _messageList = new ListView
            {
                Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false,
                MultiSelect = false
            };
            _messageList.Columns.Add("#", 50);
            _messageList.Columns.Add("Text", 500);
            for (int i = 0; i < _bmg.Messages.Count; i++)
                _messageList.Items.Add(new ListViewItem(new[] {i.ToString(), ListText(i)}));
            _messageList.SelectedIndexChanged += messageList_SelectedIndexChanged;

            _textBox = new TextBox
            {
                Dock = DockStyle.Bottom, Multiline = true, AcceptsReturn = true, Height = 100,
                ScrollBars = ScrollBars.Vertical, Enabled = false
            };
            _textBox.TextChanged += textBox_TextChanged;

            var saveButton = new Button {Text = "Save"};
            saveButton.Click += saveButton_Click;
            var closeButton = new Button {Text = "Close", DialogResult = DialogResult.Cancel};
            var buttons = new FlowLayoutPanel {Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true};
            buttons.Controls.Add(closeButton);
            buttons.Controls.Add(saveButton);

            Controls.Add(_messageList);
            Controls.Add(_textBox);
            Controls.Add(buttons);
            CancelButton = closeButton;
            ClientSize = new Size(640, 480);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Message Editor - " + (archivePath ?? "") + bmgFile.Path;
        }

        /// <summary>
        /// The list shows a message on one line, with its line breaks as \n.
        /// </summary>
        private string ListText(int index) => _bmg.Messages[index].ToString().Replace("\n", "\\n");

        private int SelectedIndex => _messageList.SelectedIndices.Count == 1 ? _messageList.SelectedIndices[0] : -1;

        private void messageList_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = SelectedIndex;
            _textBox.Enabled = index >= 0;
            _textBox.Text = index >= 0 ? _bmg.Messages[index].ToString().Replace("\n", "\r\n") : "";
        }

        /// <summary>
        /// The selected message is replaced by one with the new text as it is typed; only a
        /// changed text replaces it.
        /// </summary>
        private void textBox_TextChanged(object sender, EventArgs e)
        {
            int index = SelectedIndex;
            string text = _textBox.Text.Replace("\r\n", "\n");
            if (index < 0 || text == _bmg.Messages[index].ToString())
                return;
            // The entry's attribute bytes stay with the message.
            _bmg.Messages[index] = new BMG.BMGMessage(text) {Attributes = _bmg.Messages[index].Attributes};
            _messageList.Items[index].SubItems[1].Text = ListText(index);
        }

        /// <summary>
        /// The file is written into a fresh copy of its archive, which is packed back, since the
        /// tree's file belongs to a copy of the archive that is not written back; then the image
        /// is saved.
        /// </summary>
        private void saveButton_Click(object sender, EventArgs e)
        {
            try
            {
                byte[] data = _bmg.Write();
                if (_archivePath != null)
                {
                    FSDirectory archive = _rom.GetArchiveContents(_archivePath);
                    archive[_bmgFile.Path] ^= data;
                    _rom.SetArchiveContents(_archivePath, archive);
                }
                else
                {
                    _rom.FSRoot[_bmgFile.Path] ^= data;
                }
                _rom.Save();
                // The tree's copy gets the new bytes too, so that opening the file again from the
                // same node shows the saved texts.
                _bmgFile.Contents = data;
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occured while saving the messages!\n" + ex.Message,
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
