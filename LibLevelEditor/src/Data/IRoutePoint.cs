/*
 * A point of a route, with the radius around it that the route may use; a negative size means
 * none.
 */
namespace LibLevelEditor.Data
{
    public interface IRoutePoint : IPoint
    {
        float PointSize { get; }
    }
}
