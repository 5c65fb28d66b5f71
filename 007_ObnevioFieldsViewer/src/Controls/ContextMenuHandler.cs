/*
 * Declares a parameterless callback delegate type and three enums naming help link styles, help
 * provider methods and localization schemes; nothing shown here acts on them.
 */
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Controls
{
    public delegate void LocalHelpNotFoundHandler();

    internal enum HelpLinkStyle
    {
        ToolTip,
        Video,
        HelpFile,
        Website,
        Custom,
    }

    internal enum HelpProviderMethod
    {
        None,
        Chm,
        Web,
        Local,
        CustomWeb,
    }

    internal enum HelpProviderLocalization
    {
        ISO2,
        ISO3,
        Windows,
        CultureRegion,
    }
}
