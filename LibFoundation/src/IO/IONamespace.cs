/*
 * Placeholder: CourseSettings imports LibFoundation.IO but uses nothing from it, and a namespace
 * exists only while it holds a type. Byte helpers live in LibNitro.IO.IOUtil.
 */
namespace LibFoundation.IO
{
    public static class IONamespace
    {
    }
}
