using System.Diagnostics;
using System.Globalization;

namespace Obnevio.OfficePlugin.Base.Utility
{
    /// <summary>Kinds of help pages.</summary>
    public enum HelpType
    {
        GENERAL,
    }

    /// <summary>Opens the help page of a dialog (by its help id) from the add-ins' help options.</summary>
    public static class HelpUrl
    {
        public static void ShowHelp(int helpId)
        {
            ShowHelp(helpId, HelpType.GENERAL);
        }

        /// <summary>Opens the page; with no help configured (no URL) nothing is opened.</summary>
        public static void ShowHelp(int helpId, HelpType type)
        {
            IHelpOptions options = Configuration.GetHelpOptions();
            string id = helpId.ToString(CultureInfo.InvariantCulture);
            string url = options.GetHelpUrl(type.ToString(), id, id, string.Empty);
            if (!string.IsNullOrEmpty(url))
                Process.Start(url);
        }

        /// <summary>The add-ins' version (of this library), e.g. "10.4.0.0".</summary>
        public static string GetAppVersion()
        {
            return typeof(HelpUrl).Assembly.GetName().Version.ToString();
        }
    }
}
