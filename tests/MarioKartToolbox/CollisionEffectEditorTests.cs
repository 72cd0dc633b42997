/*
 * Tools > Collision Effect Editor on the sample image: a variant's sound-effect id edited in the
 * grid is saved into the main program, and F1 plays and stops the road effect's sequence.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LibNitro.SND.Player;
using LibNitroKart.MKDS.Rom;
using MarioKartToolbox.UI.ARM9;
using Xunit;

namespace Tests.Toolbox
{
    public class CollisionEffectEditorTests
    {
        private static object Field(object form, string name) =>
            typeof(CollisionEffectEditor).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        private static void Call(object form, string name, EventArgs args) =>
            typeof(CollisionEffectEditor).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] {null, args});

        [Fact]
        public void EditedIdIsSavedAndF1PlaysAndStops()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllBytes(path, SampleImage.Build());
            try
            {
                using (var form = new CollisionEffectEditor(new MKDSRomFile(path)))
                {
                    form.Show();
                    Application.DoEvents();
                    var tree = (TreeView) Field(form, "treeView1");
                    Assert.Equal(0x17, tree.Nodes.Count);
                    TreeNode stone = tree.Nodes[0].Nodes[2];
                    Assert.Equal("Stone", stone.Text);
                    tree.SelectedNode = stone;
                    var entry = (CollisionEffectEditor.CollisionSoundEffectEntry) ((PropertyGrid) Field(form, "propertyGrid1")).SelectedObject;
                    Assert.Equal(2, entry.SoundEffectId);

                    entry.SoundEffectId = 5;
                    Call(form, "toolStripButton1_Click", EventArgs.Empty);

                    Call(form, "CollisionEffectEditor_KeyDown", new KeyEventArgs(Keys.F1));
                    Assert.True(((SimpleSequencePlayer) Field(form, "_sequencePlayer")).IsPlaying);
                    Call(form, "CollisionEffectEditor_KeyDown", new KeyEventArgs(Keys.F1));
                    Assert.False(((SimpleSequencePlayer) Field(form, "_sequencePlayer")).IsPlaying);
                }
                Assert.Equal(5, new MKDSRomFile(path).ARM9.GetSoundEffectArchiveIdFromCollisionType(0, 2));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
