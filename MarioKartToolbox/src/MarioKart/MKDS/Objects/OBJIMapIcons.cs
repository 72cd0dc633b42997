/*
 * Placeholder for the 2D map's object icons: a resource manager over OBJIMapIcons.resx beside
 * this file, which holds no icons yet (keys would be "OBJ_" and the object id's bytes in hex, low
 * byte first), so every object is drawn as a point.
 */
using System.Resources;

namespace MarioKartToolbox.MarioKart.MKDS.Objects
{
    internal static class OBJIMapIcons
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager(typeof(OBJIMapIcons)));
    }
}
