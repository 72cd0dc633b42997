/*
 * Tools > Preferences: the settings in a property grid. OK copies them into the config and saves
 * it; the dialog answers Yes when the message language changed, so that the main window reloads
 * the image, else OK. Cancel leaves the settings as they were.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MarioKartToolbox.Discord;
using Newtonsoft.Json;

namespace MarioKartToolbox.UI.Main
{
    public class ConfigForm : Form
    {
        // The grid edits a copy, so that Cancel changes nothing.
        private readonly Config _config =
            JsonConvert.DeserializeObject<Config>(JsonConvert.SerializeObject(ConfigManager.Config));

        public ConfigForm()
        {
            var okButton = new Button {Text = "OK"};
            okButton.Click += okButton_Click;
            var cancelButton = new Button {Text = "Cancel", DialogResult = DialogResult.Cancel};
            var buttons = new FlowLayoutPanel {Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true};
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);

            Controls.Add(new PropertyGrid {Dock = DockStyle.Fill, SelectedObject = _config});
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(400, 480);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Preferences";
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            Config config = ConfigManager.Config;
            bool languageChanged = config.DefaultBmgLanguage != _config.DefaultBmgLanguage;
            bool discordChanged = config.DiscordRichPresence.Enable != _config.DiscordRichPresence.Enable;

            config.DefaultBmgLanguage = _config.DefaultBmgLanguage;
            config.DiscordRichPresence = _config.DiscordRichPresence;
            config.CourseEditor = _config.CourseEditor;
            ConfigManager.SaveConfig();

            if (discordChanged)
            {
                if (config.DiscordRichPresence.Enable) RichPresenceManager.Enable();
                else RichPresenceManager.Disable();
            }

            DialogResult = languageChanged ? DialogResult.Yes : DialogResult.OK;
        }
    }
}
