/*
 * Region codes in declaration order: EU = 0, JP = 1, US = 2.
 */
namespace LibNitroKart.MKDS.Rom
{
    public enum MKDSRegion
    {
        EU,
        JP,
        US
    }
}
