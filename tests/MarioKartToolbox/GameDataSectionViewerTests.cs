/*
 * A section's entry list: the user's selection is handed on with its entries, and a rebuild after
 * an edit keeps it without raising the event again.
 */
using System.Linq;
using System.Windows.Forms;
using LibLevelEditor.Data;
using LibLevelEditor.UI;
using MarioKartToolbox.NKM;
using Xunit;

namespace Tests.Toolbox
{
    public class GameDataSectionViewerTests
    {
        /// <summary>
        /// A minimal entry type whose one property, Value, shows as the list's second column.
        /// </summary>
        private class TestEntry : GameDataSectionEntry
        {
            public int Value { get; set; }
        }

        [Fact]
        public void SelectedEntryIsRaisedAndKeptOverARebuild()
        {
            var section = new GameDataSection<TestEntry>();
            section.Entries.Add(new TestEntry());
            section.Entries.Add(new TestEntry {Value = 7});
            using (var form = new Form())
            {
                var viewer = new GameDataSectionViewer<TestEntry>(section) {Dock = DockStyle.Fill};
                form.Controls.Add(viewer);
                form.Show();
                // Pumps pending messages so the shown form and its list are ready before items are
                // read and selected.
                Application.DoEvents();
                IGameDataSectionViewer sender = null;
                object[] raised = null;
                viewer.OnSelected += (s, entries) => { sender = s; raised = entries; };

                ListView list = viewer.Controls.OfType<ListViewNF>().Single();
                Assert.Equal("7", list.Items[1].SubItems[1].Text);
                // OnSelected is raised while Selected is being set, so sender and raised can be
                // checked right after this line.
                list.Items[1].Selected = true;
                Assert.Same(viewer, sender);
                Assert.Same(section.Entries[1], Assert.Single(raised));

                // Cleared so that any event raised by the rebuild would show up as a non-null
                // value.
                raised = null;
                // Inserting at index 0 moves the selected entry, Value 7, from index 1 to index 2.
                section.Entries.Insert(0, new TestEntry());
                viewer.RefreshListView();
                Assert.Null(raised);
                // The rebuilt list keeps the selection on the same entry object, found through the
                // item's Tag, rather than on index 1.
                Assert.Same(section.Entries[2], list.SelectedItems.Cast<ListViewItem>().Single().Tag);
            }
        }
    }
}
