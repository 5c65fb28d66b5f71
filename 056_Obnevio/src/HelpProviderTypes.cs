/*
 * Declares the help localization schemes, the help delivery methods, and a parameterless callback
 * signature for when local help is not found.
 */
namespace Obnevio
{
    public enum HelpProviderLocalization
    {
        ISO2 = 0,
        ISO3 = 1,
        Windows = 2,
        CultureRegion = 3,
    }

    public enum HelpProviderMethod
    {
        None = 0,
        Chm = 1,
        Web = 2,
        Local = 3,
        CustomWeb = 4,
    }

    public delegate void LocalHelpNotFoundHandler();
}
