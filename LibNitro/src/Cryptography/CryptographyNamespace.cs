/*
 * Placeholder: a course class imports LibNitro.Cryptography but uses nothing from it, and a namespace
 * exists only while it holds a type.
 */
namespace LibNitro.Cryptography
{
    public static class CryptographyNamespace
    {
    }
}
