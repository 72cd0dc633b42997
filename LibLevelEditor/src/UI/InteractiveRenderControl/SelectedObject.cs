/*
 * Wraps a selected object with a SubIndex and gives the wrapper value equality, so a fresh
 * SelectedObject(t, 0) matches an entry already in a selection list or the hover value.
 */
using System;

namespace LibLevelEditor.UI.InteractiveRenderControl
{
    public class SelectedObject
    {
        public object Object;
        public int SubIndex;

        public SelectedObject(object o, int subidx = 0)
        {
            Object = o;
            SubIndex = subidx;
        }

        /// <summary>
        /// Two wrappers are equal only when both hold the very same object by reference and have
        /// the same SubIndex.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is SelectedObject so))
                return false;
            return Object == so.Object && SubIndex == so.SubIndex;
        }

        /// <summary>
        /// Null on either side is handled before Equals is called, so comparing with a null hover
        /// value gives false instead of throwing.
        /// </summary>
        public static bool operator ==(SelectedObject left, SelectedObject right)
        {
            if (ReferenceEquals(left, right))
                return true;
            if ((object) left == null || (object) right == null)
                return false;
            return left.Equals(right);
        }

        public static bool operator !=(SelectedObject left, SelectedObject right)
        {
            if (ReferenceEquals(left, right))
                return false;
            if ((object) left == null || (object) right == null)
                return true;
            return !left.Equals(right);
        }

        /// <summary>
        /// Returns true for a null wrapper as well as for a wrapper holding null.
        /// </summary>
        public static bool HasNullObject(SelectedObject o)
        {
            if (o == null)
                return true;
            return o.Object == null;
        }
    }
}
