/*
 * How a document opens; ProcessUrl sets ReadOnly for mode=ro.
 */
namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    public enum WebServiceOpenMode
    {
        Default = 0,
        ReadOnly = 1
    }
}
