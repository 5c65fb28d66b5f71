/*
 * Shared helpers for the plugin's task providers: one-time setup of the metadata help provider,
 * saving and restoring a metadata dialog's position and size under a per-dialog value name in the
 * current user's registry, and the About box. MetadataDialogLoad runs the help setup before
 * reading the saved bounds, and MetadataDialogClosing writes them as x,y,width,height text that
 * MetadataDialogLoad parses back. The help setup flag and the version text are static, so every
 * instance shares them.
 */
using Obnevio.Metadata;
using Obnevio.Metadata.UI;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Resource.Properties;
using Obnevio.OfficePlugin.UI;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    public class PluginTaskProviderBase
    {
        /// <summary>
        /// File version of the executing assembly, read once when the type is first used and shown
        /// by ShowAbout.
        /// </summary>
        private static string AssemblyVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        /// <summary>
        /// Guards InitializeMetadataHelp so its event handlers are subscribed only once; a second
        /// subscription would run each handler twice per event.
        /// </summary>
        private static bool MetadataHelpInitialized = false;

        /// <summary>
        /// Initializes a new instance of the PluginTaskProviderBase class.
        /// </summary>
        public PluginTaskProviderBase()
		{
		}

		#region Helpers

        /// <summary>
        /// Subscribes the provider's events and sets its culture, its online and local help
        /// locations and the table from help id to page.
        /// </summary>
        private static void InitializeMetadataHelp()
        {
            if (!MetadataHelpInitialized)
            {
                Obnevio.Metadata.MetadataHelpProvider.NeedProviderMethod += new EventHandler(NeedProviderMethod);
                Obnevio.Metadata.MetadataHelpProvider.LocalHelpNotFound += new EventHandler(LocalHelpNotFound);
                Obnevio.Metadata.MetadataHelpProvider.HelpCulture = System.Globalization.CultureInfo.CurrentCulture;
                // The same text builds both the online address and the local help directory, so
                // the two stay in step.
                string versionText = "11";
                Obnevio.Metadata.MetadataHelpProvider.DefaultUrl = "https://docs.vendor.example/product.documentation/" + versionText + "/userguide";
                Obnevio.Metadata.MetadataHelpProvider.DefaultHelpPage = "OfficeIntegration/Overview_Office_Integration";
                Obnevio.Metadata.MetadataHelpProvider.WebHelpFileBase = @"Default.htm#../Subsystems/client_wa/Content/";
                Obnevio.Metadata.MetadataHelpProvider.WebHelpFileBaseParameter = "";
                Obnevio.Metadata.MetadataHelpProvider.DefaultHelpDirectory = System.IO.Path.Combine(IOUtil.GetCommonFilesPath(), "Obnevio\\Documentation\\User Guide\\" + versionText);
                Obnevio.Metadata.MetadataHelpProvider.ChmFileName = "LfClient.chm";
                // Entries are set by id, so several ids may point at the same page, as the
                // repeated assignments show.
                Obnevio.Metadata.MetadataHelpId.HelpUrls[100] = "Metadata/Choosing_Individual_Fields";
                Obnevio.Metadata.MetadataHelpId.HelpUrls[101] = "Metadata/Signing_a_Document";
                Obnevio.Metadata.MetadataHelpId.HelpUrls[102] = "Metadata/Signing_a_Document";
                Obnevio.Metadata.MetadataHelpId.HelpUrls[103] = "Metadata/Enabling_Version_Control";
                Obnevio.Metadata.MetadataHelpId.HelpUrls[104] = "Metadata/Version_Comments_and_Labels";

                Obnevio.Metadata.MetadataHelpId.HelpUrls[1000] = "Metadata/Viewing_Modifying_Tags";
                Obnevio.Metadata.MetadataHelpId.HelpUrls[1001] = "Metadata/Metadata_Dialog";
                Obnevio.Metadata.MetadataHelpId.HelpUrls[1002] = "Metadata/Metadata_Dialog";
                Obnevio.Metadata.MetadataHelpId.HelpUrls[1003] = "Metadata/Metadata_Dialog";
                Obnevio.Metadata.MetadataHelpId.HelpUrls[1004] = "Metadata/Metadata_Dialog";
                Obnevio.Metadata.MetadataHelpId.HelpUrls[1005] = "Metadata/Viewing_Signatures";

                Obnevio.Metadata.MetadataHelpId.HelpUrls[2000] = "AddingContent/Import_New_Document_Dialog_Box";
                Obnevio.Metadata.MetadataHelpId.HelpUrls[2001] = "OfficeIntegration/Save_to_Obnevio_Outlook";
                Obnevio.Metadata.MetadataHelpId.HelpUrls[2002] = "OfficeIntegration/Save_to_Obnevio_Outlook";
                Obnevio.Metadata.MetadataHelpId.HelpUrls[2003] = "AddingContent/Import_New_Document_Dialog_Box";
                Obnevio.Metadata.MetadataHelpId.HelpUrls[2004] = "AddingContent/Import_New_Document_Dialog_Box";
                Obnevio.Metadata.MetadataHelpId.HelpUrls[2005] = "AddingContent/Import_New_Document_Dialog_Box";
                Obnevio.Metadata.MetadataHelpId.HelpUrls[2006] = "AddingContent/Import_New_Document_Dialog_Box";

                MetadataHelpInitialized = true;
            }
        }

        private static void NeedCloudProviderMethod(object sender, EventArgs e)
        {
            Obnevio.Metadata.MetadataHelpProvider.ProviderMethod = MetadataHelpProviderMethod.Online;
        }

        /// <summary>
        /// Chooses the help method only when none is set yet, keeping any earlier choice;
        /// CanCheckForInternet comes from the CheckForInternet profile option, false when absent,
        /// and the method becomes Online.
        /// </summary>
        private static void NeedProviderMethod(object sender, EventArgs e)
        {
            if (Obnevio.Metadata.MetadataHelpProvider.ProviderMethod == MetadataHelpProviderMethod.None)
            {
                Obnevio.Metadata.MetadataHelpProvider.CanCheckForInternet = RegistryUtil.GetProfileOptionsYesOrNo("CheckForInternet", false);

                Obnevio.Metadata.MetadataHelpProvider.ProviderMethod = MetadataHelpProviderMethod.Online;
            }
        }

        /// <summary>
        /// Warns the user when local help content cannot be found.
        /// </summary>
        private static void LocalHelpNotFound(object sender, EventArgs e)
        {
            MessageBoxUtil.ShowWarning(Resources.RES13556, Resources.WARNING_CAPTAIN);
        }

        /// <summary>
        /// True when the point falls in the working area of any screen, so a position saved on a
        /// monitor that is no longer attached is not restored. Only the dialog's top-left corner is
        /// tested.
        /// </summary>
        private static bool IsOnScreen(Point location)
        {
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.WorkingArea.Contains(location))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Saves the dialog bounds on close; CreateSubKey opens or creates the settings key.
        /// Numbers are written with the invariant culture so the reader parses them the same way
        /// under any locale, for example 120,80,640,480. Registry errors are traced and swallowed
        /// so closing the dialog never fails on them.
        /// </summary>
        protected static void MetadataDialogClosing(MetadataDialog metadataDialog, string regName)
        {
            RegistryKey key = null;
            try
            {
                key = Registry.CurrentUser.CreateSubKey("Software\\Obnevio\\LFOfficePlugin\\Settings", RegistryKeyPermissionCheck.ReadWriteSubTree);
                System.Text.StringBuilder location = new System.Text.StringBuilder();
                location.Append(metadataDialog.Location.X.ToString(CultureInfo.InvariantCulture));
                location.Append(",");
                location.Append(metadataDialog.Location.Y.ToString(CultureInfo.InvariantCulture));
                location.Append(",");
                location.Append(metadataDialog.Size.Width.ToString(CultureInfo.InvariantCulture));
                location.Append(",");
                location.Append(metadataDialog.Size.Height.ToString(CultureInfo.InvariantCulture));
                key.SetValue(regName, location.ToString());
            }
            catch (Exception exception)
            {
                EventLogger.TraceDebug(exception);
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
        }

        /// <summary>
        /// Restores bounds saved by MetadataDialogClosing after making sure help is set up. With no
        /// key or no value the dialog keeps its own start position.
        /// </summary>
        protected static void MetadataDialogLoad(MetadataDialog metadataDialog, string regName)
        {
            InitializeMetadataHelp();

            RegistryKey key = null;
            try
            {
                key = Registry.CurrentUser.OpenSubKey("Software\\Obnevio\\LFOfficePlugin\\Settings", false);
                if (key == null)
                {
                    return;
                }
                string location = key.GetValue(regName) as string;
                if (location != null)
                {
                    string[] elements = location.Split(new char[] { ',' });
                    int x;
                    int y;
                    bool success = false;
                    // The location needs two integer parts and must lie on a screen; otherwise the
                    // dialog is centered. For example 120,80,640,480 gives location 120,80 and
                    // size 640 by 480, 120,80 restores only the location, and abc,80 centers the
                    // dialog.
                    if (elements.Length >= 2 && int.TryParse(elements[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out x)
                        && int.TryParse(elements[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out y))
                    {
                        Point point = new Point(x, y);
                        if (IsOnScreen(point))
                        {
                            metadataDialog.Location = point;
                            success = true;
                        }
                    }
                    if (!success)
                    {
                        metadataDialog.StartPosition = FormStartPosition.CenterScreen;
                    }
                    else
                    {
                        int width;
                        int height;
                        // Size is applied only after the location was restored and only when both
                        // size parts parse.
                        if (elements.Length >= 4 && int.TryParse(elements[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out width)
                            && int.TryParse(elements[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out height))
                        {
                            metadataDialog.Size = new Size(width, height);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure is traced and the dialog opens with whatever position was set before
                // it.
                EventLogger.TraceDebug(exception);
            }
            finally
            {
                if (key != null)
                {
                    key.Dispose();
                }
            }
        }

        /// <summary>
        /// Shows the About box with the assembly file version and the caller's extra text; the
        /// using block disposes it after the modal dialog closes.
        /// </summary>
        public void ShowAbout(string additionalInfo)
        {
            using (AboutOfficeIntegration about = new AboutOfficeIntegration())
            {
                about.ProductVersion = AssemblyVersion;
                about.AdditionalInformation = additionalInfo;
                about.ShowDialog();
            }
        }

        #endregion
    }
}
