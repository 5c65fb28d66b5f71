/*
 * Declares an internal, non-static class whose only member is an empty parameterless constructor.
 */
namespace Obnevio.Connection.Web.FolderBrowser
{
    class FolderBrowserDb
    {
        public FolderBrowserDb() { }


    }
}
