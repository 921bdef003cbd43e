/*
 * Lists content kinds with fixed integer values; NONE is zero, the enum's default value.
 */
namespace com.galnotia.sw.core.system.io
{
    public enum ContentType
    {
        NONE = 0,
        PDF = 1,
        PNG = 2
    }
}
