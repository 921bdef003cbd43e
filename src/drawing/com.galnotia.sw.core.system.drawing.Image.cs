/*
 * Declares an image type deriving from BaseClass that adds no members.
 */
namespace com.galnotia.sw.core.system.drawing
{
    public class Image : BaseClass
    {
    }
}
