/*
 * Base of every render group. Subclasses must draw themselves, and Render receives pickingGroupId
 * as -1 for a normal draw and any other value for a picking pass. The virtual editing hooks
 * default to a group with no objects: GetObject gives null, position reads, writes and removals
 * report false, and AddAtPosition adds nothing and returns null. Point groups override these hooks
 * to edit their section, while model groups override only Initialize and Render.
 */
using System.Collections.Generic;
using LibFoundation.Math;
using LibLevelEditor.Data;
using LibNitro.G3D;

namespace LibLevelEditor.UI.InteractiveRenderControl.RenderGroups
{
    /// <summary>
    ///     A 3D renderable group of objects.
    /// </summary>
    public abstract class RenderGroup
    {
        /// <summary>
        /// Every new group starts enabled.
        /// </summary>
        public bool Enabled { get; set; } = true;

        protected RenderGroup()
        {
        }

        /// <summary>
        ///     Render this render group.
        /// </summary>
        /// <param name="context">The current render context.</param>
        /// <param name="pickingGroupId">An id that needs to be used to encode objects with colors.</param>
        public abstract void Render(RenderContext context, List<SelectedObject> selection,
            SelectedObject mouseOverSelection, int pickingGroupId);

        /// <summary>
        ///     Initialize anything this render group needs before it can be rendered.
        /// </summary>
        public virtual void Initialize(OpenGl.TextureManager texManager)
        {
        }

        /// <summary>
        ///     Get an object in this render group at index.
        /// </summary>
        public virtual object GetObject(int index)
        {
            return null;
        }
        
        public virtual bool GetObjectPosition(SelectedObject obj, out Vector3 position)
        {
            // The out parameter must be assigned even when false is returned, so it is set to a
            // zero vector.
            position = new Vector3();
            return false;
        }

        public virtual bool SetObjectPosition(SelectedObject obj, Vector3 position)
        {
            return false;
        }

        public virtual object AddAtPosition(Vector3 position)
        {
            return null;
        }
        
        public virtual bool RemoveObject(object obj)
        {
            return false;
        }
    }
}
