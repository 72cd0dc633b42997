/*
 * Builds a background picture the way the console's 2D engine shows it: character data, a palette
 * and a map (screen) are handed in, and Decode draws the map into a bitmap.
 */
using System.Drawing;

namespace LibNitro.Hardware
{
    /// <summary>Layout of the characters: both names are 8x8-pixel tiles.</summary>
    public enum CharFormat
    {
        Normal,
        Char8x8 = Normal
    }

    /// <summary>Kind of map: text BG entries (tile, flips, palette bank).</summary>
    public enum MapFormat
    {
        Text
    }

    /// <summary>BG size: a 32x32-tile text background.</summary>
    public enum BgFormat
    {
        Size_32x32Text
    }

    public class NitroGraphicDecoder
    {
        byte[] _characterData;
        Textures.ImageFormat _format;
        ushort[] _palette;
        bool _firstTransparent;
        byte[] _mapData;

        public void SetImageData(byte[] characterData, Textures.ImageFormat format, CharFormat charFormat)
        {
            _characterData = characterData;
            _format = format;
        }

        /// <summary>BGR555 colours; colour 0 of each bank is transparent unless firstTransparent is false.</summary>
        public void SetPalette(ushort[] palette, bool firstTransparent = true)
        {
            _palette = palette;
            _firstTransparent = firstTransparent;
        }

        public void SetMapData(byte[] mapData, MapFormat mapFormat = MapFormat.Text, BgFormat bgFormat = BgFormat.Size_32x32Text)
        {
            _mapData = mapData;
        }

        /// <summary>The map drawn into a width x height bitmap (32-bit ARGB).</summary>
        public Bitmap Decode(int width, int height)
        {
            return Textures.Decode(_characterData, _format, _palette, _firstTransparent, _mapData, width, height, 0);
        }
    }
}
