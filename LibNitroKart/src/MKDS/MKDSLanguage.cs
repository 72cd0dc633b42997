/*
 * Language choices, numbered 0 (English) to 6 (Korean) in declaration order.
 */
namespace LibNitroKart.MKDS
{
    public enum MKDSLanguage
    {
        English,
        Italian,
        German,
        French,
        Spanish,
        Japanese,
        Korean
    }
}
