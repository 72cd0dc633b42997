/*
 * Picking colours: in a picking pass each object is drawn in a colour that encodes its render
 * group, its sub-part and its index, and the colour read back under the mouse is decoded again.
 * The 24 colour bits hold the group (6 bits), the sub-part (2 bits) and the index (16 bits). The
 * white clear colour means nothing was hit; it would be group 63, part 3, index 65535.
 */
using System.Drawing;

namespace LibLevelEditor.Utils
{
    public static class PickingUtil
    {
        public static Color ToColor(int groupId, int subIndex, int index)
        {
            int id = ((groupId & 0x3F) << 18) | ((subIndex & 3) << 16) | (index & 0xFFFF);
            return Color.FromArgb(255, (id >> 16) & 0xFF, (id >> 8) & 0xFF, id & 0xFF);
        }

        /// <summary>
        /// Decodes a pixel read as 0xAARRGGBB; the alpha byte is ignored.
        /// </summary>
        public static PickingResult FromArgb(uint argb)
        {
            int id = (int) (argb & 0xFFFFFF);
            return new PickingResult(id >> 18, (id >> 16) & 3, id & 0xFFFF);
        }
    }

    public class PickingResult
    {
        public PickingResult(int groupId, int subIndex, int index)
        {
            GroupId = groupId;
            SubIndex = subIndex;
            Index = index;
        }

        public int GroupId { get; }
        public int SubIndex { get; }
        public int Index { get; }
    }
}
