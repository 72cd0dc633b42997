/*
 * Stand-in for the outside binary reader/writer library (see README.md): byte order of a stream.
 * Both spellings are used by the callers.
 */
namespace LibEndianBinaryIO
{
    public enum Endianness
    {
        LittleEndian,
        BigEndian,
        Little = LittleEndian,
        Big = BigEndian
    }
}
