/*
 * Placeholder: a course class imports LibNitro.Archive but uses nothing from it, and a namespace
 * exists only while it holds a type.
 */
namespace LibNitro.Archive
{
    public static class ArchiveNamespace
    {
    }
}
