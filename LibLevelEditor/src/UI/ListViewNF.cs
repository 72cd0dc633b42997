/*
 * A list view that does not flicker while its items change: it paints through a back buffer.
 */
using System.Windows.Forms;

namespace LibLevelEditor.UI
{
    public class ListViewNF : ListView
    {
        public ListViewNF()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }
    }
}
