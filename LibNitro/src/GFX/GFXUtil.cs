/*
 * Colour conversions between 32-bit ARGB and the console's 15-bit BGR colours.
 */
namespace LibNitro.GFX
{
    public enum ColorFormat
    {
        /// <summary>Alpha, red, green, blue, 8 bits each, alpha in the top byte.</summary>
        ARGB8888,
        /// <summary>Red in bits 0-4, green in 5-9, blue in 10-14; bit 15 unused.</summary>
        XBGR1555
    }

    public static class GFXUtil
    {
        /// <summary>
        /// Converts a colour between the formats. Towards XBGR1555 each channel keeps its top five
        /// bits; back to ARGB8888 they are widened by repeating their top bits (31 gives 255), with
        /// full alpha.
        /// </summary>
        public static uint ConvertColorFormat(uint color, ColorFormat from, ColorFormat to)
        {
            if (from == to)
                return color;
            if (from == ColorFormat.ARGB8888)
                return ((color >> 19) & 0x1F) | (((color >> 11) & 0x1F) << 5) | (((color >> 3) & 0x1F) << 10);
            uint r = Widen(color & 0x1F), g = Widen((color >> 5) & 0x1F), b = Widen((color >> 10) & 0x1F);
            return 0xFF000000 | (r << 16) | (g << 8) | b;
        }

        static uint Widen(uint value) => (value << 3) | (value >> 2);
    }
}
