// Length limits of the Outlook add-in: a local file name (a path component) holds at most 255 characters.
namespace Obnevio.OfficePlugin
{
    internal static class Limits
    {
        public const int LocalNameLength = 255;
    }
}
