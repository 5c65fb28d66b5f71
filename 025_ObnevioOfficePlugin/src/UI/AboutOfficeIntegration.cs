// The debug information window of the add-in (ribbon button debugButton): the host process, the Office
// version the add-in reads, the plug-in culture, and the version of each Obnevio assembly loaded.
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.UI
{
    /// <summary>
    /// A fixed 520 by 360 window, centered on the screen, whose only control is a read-only text
    /// box that fills it with the text from GetInformation.
    /// </summary>
    internal sealed class AboutOfficeIntegration : Form
    {
        public AboutOfficeIntegration()
        {
            Text = "Debug";
            Width = 520;
            Height = 360;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Text = GetInformation() });
        }

        /// <summary>
        /// Builds one line each for the current process name and id, the Office version formatted
        /// in the invariant culture, and the plug-in culture, then one line per loaded assembly.
        /// </summary>
        internal static string GetInformation()
        {
            Process process = Process.GetCurrentProcess();
            bool isLocaleSpecific = false;
            StringBuilder text = new StringBuilder();
            text.AppendLine("Process: " + process.ProcessName + " [" + process.Id + "]");
            text.AppendLine("Office version: " + OfficeUtil.GetVersionNumber(process).ToString(System.Globalization.CultureInfo.InvariantCulture));
            // The flag GetPluginCulture sets through ref is not used here.
            text.AppendLine("Plug-in culture: " + OperationUtil.GetPluginCulture(ref isLocaleSpecific));
            // Only assemblies whose names start with "Obnevio" are listed; the ordinal comparison
            // makes the match case-sensitive. They are sorted by name, and each line gives the
            // name and version.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name.StartsWith("Obnevio", StringComparison.Ordinal)).OrderBy(a => a.GetName().Name))
            {
                text.AppendLine(assembly.GetName().Name + " " + assembly.GetName().Version);
            }
            return text.ToString();
        }
    }
}
