/*
 * Stand-in for the outside binary reader/writer library (see README.md): byte order of a stream.
 */
namespace LibEndianBinaryIO
{
    public enum Endianness
    {
        LittleEndian,
        BigEndian
    }
}
