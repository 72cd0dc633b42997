/*
 * The list of a course map section's entries that the course editor shows in each section tab:
 * one row an entry (its index, then its public properties), multi-select. A selection made by the
 * user raises OnSelected; selections, updates and rebuilds made through the interface raise nothing.
 */
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using LibLevelEditor.Data;
using LibLevelEditor.UI;

namespace MarioKartToolbox.NKM
{
    /// <param name="entries">The selected entries, or null when nothing is selected.</param>
    public delegate void GameDataSectionSelectedEventHandler(IGameDataSectionViewer sender, object[] entries);

    public interface IGameDataSectionViewer
    {
        /// <summary>Clears the selection.</summary>
        void RemoveSelection();

        /// <summary>Selects the rows of these objects; objects of other sections are ignored.</summary>
        void Select(object[] objects);

        /// <summary>Rewrites the rows of these objects after they were edited.</summary>
        void UpdateListViewEntry(object[] objects);

        /// <summary>Rebuilds the list after entries were added, removed or replaced.</summary>
        void RefreshListView();
    }

    public class GameDataSectionViewer<T> : UserControl, IGameDataSectionViewer where T : GameDataSectionEntry, new()
    {
        private static readonly PropertyDescriptor[] Columns =
            TypeDescriptor.GetProperties(typeof(T)).Cast<PropertyDescriptor>().Where(p => p.IsBrowsable).ToArray();

        private readonly GameDataSection<T> _section;

        private readonly ListViewNF _listView = new ListViewNF
        {
            Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = true
        };

        // Set while the list is changed in code, so that only the user's selections raise OnSelected.
        private bool _updating;

        public event GameDataSectionSelectedEventHandler OnSelected;

        public GameDataSectionViewer(GameDataSection<T> section)
        {
            _section = section;
            _listView.Columns.Add("#");
            foreach (PropertyDescriptor column in Columns)
                _listView.Columns.Add(column.DisplayName);
            _listView.SelectedIndexChanged += ListView_SelectedIndexChanged;
            Controls.Add(_listView);
            RefreshListView();
        }

        private void ListView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_updating) return;
            object[] entries = _listView.SelectedItems.Cast<ListViewItem>().Select(i => i.Tag).ToArray();
            OnSelected?.Invoke(this, entries.Length == 0 ? null : entries);
        }

        public void RemoveSelection() => Select(new object[0]);

        public void Select(object[] objects)
        {
            _updating = true;
            foreach (ListViewItem item in _listView.Items)
                item.Selected = objects != null && objects.Contains(item.Tag);
            _updating = false;
        }

        public void UpdateListViewEntry(object[] objects)
        {
            if (objects == null) return;
            foreach (ListViewItem item in _listView.Items)
            {
                if (!objects.Contains(item.Tag)) continue;
                for (int i = 0; i < Columns.Length; i++)
                    item.SubItems[i + 1].Text = CellText(Columns[i].GetValue(item.Tag));
            }
        }

        /// <summary>
        /// Rebuilds every row; entries that were selected and are still in the section stay selected.
        /// </summary>
        public void RefreshListView()
        {
            object[] selected = _listView.SelectedItems.Cast<ListViewItem>().Select(i => i.Tag).ToArray();
            _updating = true;
            _listView.BeginUpdate();
            _listView.Items.Clear();
            for (int i = 0; i < _section.Entries.Count; i++)
            {
                T entry = _section.Entries[i];
                var item = new ListViewItem(i.ToString()) {Tag = entry};
                foreach (PropertyDescriptor column in Columns)
                    item.SubItems.Add(CellText(column.GetValue(entry)));
                _listView.Items.Add(item).Selected = selected.Contains(entry);
            }

            _listView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
            _listView.EndUpdate();
            _updating = false;
        }

        private static string CellText(object value) =>
            value is IEnumerable values && !(value is string) ? string.Join(", ", values.Cast<object>()) : value?.ToString();
    }
}
