/*
 * Base of every entry in a game data section. It holds nothing itself; the sections, render
 * groups and interaction modes use it as the common constraint on their entry types.
 */
namespace LibLevelEditor.Data
{
    public abstract class GameDataSectionEntry
    {
    }
}
