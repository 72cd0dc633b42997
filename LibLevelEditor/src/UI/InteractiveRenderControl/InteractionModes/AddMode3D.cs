/*
 * An interaction mode that keeps the render group passed to its constructor. Both click callbacks
 * from the render entity return without doing anything, so clicks in this mode change nothing.
 */
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.Utils;
using OpenTK;

namespace LibLevelEditor.UI.InteractiveRenderControl.InteractionModes
{
    public class AddMode3D : InteractionMode
    {
        private readonly RenderGroup _group;
        public AddMode3D(RenderGroup group)
        {
            _group = group;
        }

        public override void OnObjectClick(RenderEntities.InteractiveRenderEntity entity, InteractiveRenderControl c, SelectedObject obj)
        {
        }

        public override void OnVoidClick(RenderEntities.InteractiveRenderEntity entity, InteractiveRenderControl c, System.Drawing.RectangleF displayRect2D, System.Windows.Forms.MouseEventArgs e)
        {
        }
    }
}
