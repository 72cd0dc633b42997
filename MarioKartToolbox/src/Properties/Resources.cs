/*
 * Placeholder for the typed image resources the toolbars use: the icons themselves are not at
 * hand, so each one is a blank 16x16 bitmap made in code.
 */
using System.Drawing;

namespace MarioKartToolbox.Properties
{
    internal static class Resources
    {
        internal static Bitmap cursor => Blank();
        internal static Bitmap disk_black => Blank();
        internal static Bitmap layer_transparent => Blank();
        internal static Bitmap leaf_red => Blank();
        internal static Bitmap leaf_red_cursor => Blank();
        internal static Bitmap map => Blank();
        internal static Bitmap pencil => Blank();
        internal static Bitmap ruler_triangle => Blank();
        internal static Bitmap traffic_cone => Blank();

        private static Bitmap Blank() => new Bitmap(16, 16);
    }
}
