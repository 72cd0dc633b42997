/*
 * Tools > Preferences: a language chosen in the grid is saved in the config file, and the dialog
 * asks for the image to be reloaded.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LibNitroKart.MKDS;
using MarioKartToolbox;
using MarioKartToolbox.UI.Main;
using Newtonsoft.Json;
using Xunit;

namespace Tests.Toolbox
{
    public class ConfigFormTests
    {
        [Fact]
        public void ChosenLanguageIsSavedAndAsksForReload()
        {
            MKDSLanguage old = ConfigManager.Config.DefaultBmgLanguage;
            // Picks a language other than the current one, so the saved file cannot pass the check
            // just by already holding it.
            MKDSLanguage chosen = old == MKDSLanguage.German ? MKDSLanguage.French : MKDSLanguage.German;
            try
            {
                using (var form = new ConfigForm())
                {
                    ((Config) form.Controls.OfType<PropertyGrid>().Single().SelectedObject).DefaultBmgLanguage = chosen;
                    Reflect.Call(form, "okButton_Click");
                    // OK ends the dialog with Yes, the result that asks for the image to be
                    // reloaded.
                    Assert.Equal(DialogResult.Yes, form.DialogResult);
                }

                // The config is read back from the file next to the test binaries, not from
                // memory.
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.json");
                Assert.Equal(chosen, JsonConvert.DeserializeObject<Config>(File.ReadAllText(path)).DefaultBmgLanguage);
            }
            finally
            {
                // ConfigManager.Config is shared, so the old language is restored and saved again
                // even if a check fails.
                ConfigManager.Config.DefaultBmgLanguage = old;
                ConfigManager.SaveConfig();
            }
        }
    }
}
