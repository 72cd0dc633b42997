/*
 * One route of a point list: its points are Length entries from StartIndex. GoesTo and ComesFrom
 * hold the indices of the linked routes, one per slot, and 255 marks an unused slot.
 */
namespace LibLevelEditor.Data
{
    public interface IRouteSection
    {
        short StartIndex { get; set; }
        short Length { get; set; }
        byte[] GoesTo { get; }
        byte[] ComesFrom { get; }
    }
}
