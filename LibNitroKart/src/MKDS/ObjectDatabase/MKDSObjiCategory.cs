/*
 * Category groupings, numbered in declaration order from Various = 0 to GlobalObjects = 4.
 */
namespace LibNitroKart.MKDS.ObjectDatabase
{
    public enum MKDSObjiCategory
    {
        Various,
        Enemies,
        Scenery,
        Hazards,
        GlobalObjects
    }
}
