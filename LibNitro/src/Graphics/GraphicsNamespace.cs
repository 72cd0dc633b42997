/*
 * Placeholder: a course class imports LibNitro.Graphics but uses nothing from it, and a namespace
 * exists only while it holds a type.
 */
namespace LibNitro.Graphics
{
    public static class GraphicsNamespace
    {
    }
}
