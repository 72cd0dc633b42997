/*
 * Byte-sized area shape codes: Box is 0 and Cylinder is 1.
 */
namespace LibNitroKart.MKDS.NKM
{
    public enum AreaShapeType : byte
    {
        Box,
        Cylinder
    }
}
