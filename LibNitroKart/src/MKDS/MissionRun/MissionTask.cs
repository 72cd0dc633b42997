/*
 * Byte-sized task codes, numbered in declaration order from DriveThroughAllGates = 0 to BossFight
 * = 7.
 */
namespace LibNitroKart.MKDS.MissionRun
{
    public enum MissionTask : byte
    {
        DriveThroughAllGates,
        CollectCoins,
        DriveNLaps,
        DestroyObjects,
        PowerSliding,
        None,
        ReachTheFinishBefore,
        BossFight
    }
}
