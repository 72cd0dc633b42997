/*
 * Tools > Collision Effect Editor on the sample image: a variant's sound-effect id edited in the
 * grid is saved into the main program, and F1 plays and stops the road effect's sequence.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LibNitro.SND.Player;
using LibNitroKart.MKDS.Rom;
using MarioKartToolbox.UI.ARM9;
using Xunit;

namespace Tests.Toolbox
{
    public class CollisionEffectEditorTests
    {
        [Fact]
        public void EditedIdIsSavedAndF1PlaysAndStops()
        {
            // A separate copy of the sample image, so the save below writes to a file this test
            // owns.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllBytes(path, SampleImage.Build());
            try
            {
                using (var form = new CollisionEffectEditor(new MKDSRomFile(path)))
                {
                    form.Show();
                    // Lets the form's load and layout events run before its controls are read.
                    Application.DoEvents();
                    var tree = Reflect.Field<TreeView>(form, "treeView1");
                    Assert.Equal(0x17, tree.Nodes.Count);
                    // The third variant under the first collision type. Selecting it puts its
                    // entry in the property grid.
                    TreeNode stone = tree.Nodes[0].Nodes[2];
                    Assert.Equal("Stone", stone.Text);
                    tree.SelectedNode = stone;
                    var entry = (CollisionEffectEditor.CollisionSoundEffectEntry) Reflect.Field<PropertyGrid>(form, "propertyGrid1").SelectedObject;
                    Assert.Equal(2, entry.SoundEffectId);

                    entry.SoundEffectId = 5;
                    // The save runs through this button's handler. The result is read back from
                    // disk after the form is closed.
                    Reflect.Call(form, "toolStripButton1_Click");

                    // F1 toggles playback: the first press starts the sequence and the second
                    // stops it.
                    Reflect.Call(form, "CollisionEffectEditor_KeyDown", null, new KeyEventArgs(Keys.F1));
                    Assert.True(Reflect.Field<SimpleSequencePlayer>(form, "_sequencePlayer").IsPlaying);
                    Reflect.Call(form, "CollisionEffectEditor_KeyDown", null, new KeyEventArgs(Keys.F1));
                    Assert.False(Reflect.Field<SimpleSequencePlayer>(form, "_sequencePlayer").IsPlaying);
                }
                // Collision type 0, variant 2, read from a newly opened copy of the saved file.
                Assert.Equal(5, new MKDSRomFile(path).ARM9.GetSoundEffectArchiveIdFromCollisionType(0, 2));
            }
            finally
            {
                // Runs even when an assertion fails, so no temp image is left behind.
                File.Delete(path);
            }
        }
    }
}
