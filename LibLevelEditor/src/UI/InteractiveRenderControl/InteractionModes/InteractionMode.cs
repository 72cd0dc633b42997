/*
 * What a left click does in a render entity: a click on an object or on empty space. The base does
 * nothing for either; PointerMode3D selects.
 */
using System.Drawing;
using System.Windows.Forms;
using LibLevelEditor.UI.InteractiveRenderControl.RenderEntities;

namespace LibLevelEditor.UI.InteractiveRenderControl.InteractionModes
{
    public abstract class InteractionMode
    {
        public virtual void OnObjectClick(InteractiveRenderEntity entity, InteractiveRenderControl c, SelectedObject obj)
        {
        }

        public virtual void OnVoidClick(InteractiveRenderEntity entity, InteractiveRenderControl c, RectangleF displayRect2D, MouseEventArgs e)
        {
        }
    }

    /// <summary>
    /// The default mode: a click selects the object alone, Shift adds it to the selection, and a
    /// click on empty space clears the selection.
    /// </summary>
    public class PointerMode3D : InteractionMode
    {
        public override void OnObjectClick(InteractiveRenderEntity entity, InteractiveRenderControl c, SelectedObject obj)
        {
            if ((Control.ModifierKeys & Keys.Shift) == 0)
                c.SelectedObjects.Clear();
            if (!c.SelectedObjects.Contains(obj))
                c.SelectedObjects.Add(obj);
            c.NotifySelectionChanged();
        }

        public override void OnVoidClick(InteractiveRenderEntity entity, InteractiveRenderControl c, RectangleF displayRect2D, MouseEventArgs e)
        {
            c.SelectedObjects.Clear();
            c.NotifySelectionChanged();
        }
    }
}
