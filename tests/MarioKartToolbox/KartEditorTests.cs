/*
 * Tools > Character Kart Editor on the sample image: a tire dragged through the offset data and a
 * kart's physical parameter changed in the grid are saved into their archives and the image.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LibFoundation.Math;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibNitroKart.MKDS;
using LibNitroKart.MKDS.CharacterKart;
using LibNitroKart.MKDS.Rom;
using MarioKartToolbox.UI.CharacterKart;
using Xunit;

namespace Tests.Toolbox
{
    public class KartEditorTests
    {
        [Fact]
        public void MovedTireAndPhysicalParameterAreSaved()
        {
            // A fresh temporary file holds the image; the finally block deletes it even when an
            // assertion fails.
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, SampleImage.Build());
                var rom = new MKDSRomFile(path);
                // Message files are set up from the image before the editor is built on it.
                MKDSMessageFiles.Init(rom, MKDSLanguage.English);
                using (var form = new KartEditor(rom))
                {
                    form.Show();
                    Application.DoEvents();
                    // The kart list is the first ListBox inside the form's only Panel; the sample
                    // image gives it 37 entries.
                    ListBox karts = form.Controls.OfType<Panel>().Single().Controls.OfType<ListBox>().First();
                    Assert.Equal(37, karts.Items.Count);
                    // Selecting kart 4 makes the render control and the property grid show that
                    // kart.
                    karts.SelectedIndex = 4;

                    var control = form.Controls.OfType<InteractiveRenderControl>().Single();
                    object kart = control.SelectedRenderEntity.GetObject(1, 4);
                    // SetObjectPosition returns true when the move is accepted. The saved data
                    // shows that this sets kart 4's rear-left tire and gives the rear-right tire
                    // the same position with X negated, (-2, 1, -3).
                    Assert.True(control.SelectedRenderEntity.SetObjectPosition(new SelectedObject(kart, 2), new Vector3(2, 1, -3)));

                    object selection = form.Controls.OfType<PropertyGrid>().Single().SelectedObject;
                    // The grid's object has no static type here, so KartPhysical is read through
                    // TypeDescriptor; TopSpeed is then changed on the entry itself, not through
                    // the grid.
                    var physical = (KartPhysicalParam.KartEntry) TypeDescriptor.GetProperties(selection)["KartPhysical"].GetValue(selection);
                    physical.TopSpeed = 1.5f;

                    // The save handler writes both the offset data and the physical parameters
                    // back into their archives in the image file.
                    Reflect.Call(form, "saveButton_Click");
                }

                // The image is reopened from disk, so the checks below read what was actually
                // written.
                var saved = new MKDSRomFile(path);
                // KartOffsetDataFile names the archive and the file inside it; the same lookup is
                // used for the physical parameters.
                var offsets = new KartOffsetData(~saved.GetArchiveContents(CharacterKartLocator.KartOffsetDataFile.Archive)
                    [CharacterKartLocator.KartOffsetDataFile.Name]);
                Assert.Equal(new Vector3(2, 1, -3), offsets.Karts[4].Tires.RearLeft);
                Assert.Equal(new Vector3(-2, 1, -3), offsets.Karts[4].Tires.RearRight);
                var physicalParam = new KartPhysicalParam(~saved.GetArchiveContents(CharacterKartLocator.KartPhysicalParamFile.Archive)
                    [CharacterKartLocator.KartPhysicalParamFile.Name]);
                Assert.Equal(1.5f, physicalParam.Entries[4].TopSpeed);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
