/*
 * Declares an empty class, ArrayUtils, in the TorvoNia namespace.
 */
namespace TorvoNia
{
    public class ArrayUtils
    {
    }
}
