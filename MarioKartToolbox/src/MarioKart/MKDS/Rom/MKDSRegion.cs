namespace MarioKartToolbox.MarioKart.MKDS.Rom
{
    /// <summary>
    /// Specifies values for the ROM region.
    /// </summary>
    public enum MKDSRegion
    {
        /// <summary>
        /// European / Australian version of Mario Kart DS.
        /// </summary>
        EU,
        /// <summary>
        /// Japanese version of Mario Kart DS.
        /// </summary>
        JP,
        /// <summary>
        /// US version of Mario Kart DS.
        /// </summary>
        US
    }
}
