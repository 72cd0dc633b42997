/*
 * Item box choices, numbered in declaration order from Default = 0 to GreenShell = 11.
 */
namespace LibNitroKart.MKDS.ObjectDatabase
{
    public enum MKDSItembox
    {
        Default,
        Banana,
        Shroom,
        TripleShroom,
        Star,
        GreenShellSet,
        BananaShroom,
        ShroomTripleShroomRedShell,
        ShroomTripleShroomRedShellStar,
        Bomb,
        GreenShellSetBomb,
        GreenShell
    }
}
