/*
 * Declares an empty class with no members.
 */
namespace Obnevio.WebAccess.ClientLib
{
    public class CommonTrusteeAttribute
    {
    }
}
