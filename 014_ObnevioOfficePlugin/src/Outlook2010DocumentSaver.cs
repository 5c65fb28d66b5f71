/*
 * Serves the Outlook ribbon callbacks for the add-in's tab, groups and buttons. Static helpers
 * read ribbon XML from resources embedded in the executing assembly. Instance methods answer the
 * enabled, visible, image, label and supertip queries and handle clicks. The host first calls
 * GetOperation with a control id, which is stored in controlId, and gets this same instance back;
 * every later query switches on that stored id, so it answers for whichever id was passed last.
 * The enabled, visible, image and label queries and the click handler catch any exception, log it
 * and fall back to false, null or no action.
 */
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Common;
using Obnevio.OfficePlugin.Operation;
using Obnevio.OfficePlugin.Resource;
using Obnevio.OfficePlugin.Resource.Error;
using Obnevio.OfficePlugin.Resource.Properties;
using Microsoft.Office.Interop.Outlook;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// One instance serves every control: it is both the collection that hands out an operation per
    /// control id and that operation, since GetOperation records the id and returns itself.
    /// </summary>
    internal sealed class Outlook2010DocumentSaver : OutlookOperationBase
        , ILfRibbonOperation
        , ILfRibbonOperationCollection
    {
        #region Memebers

        /// <summary>
        /// These ids are shared by GetEnabled, GetVisible, GetImage, GetLabel, GetSupertip and
        /// Action, so each must match the control id used in the ribbon XML. The Read variants are
        /// routed to the inspector versions of each check and save.
        /// </summary>
        private const string SaveToLFOpenFolderButtonId = "saveToOpenFolderButton";
        private const string SaveToLFOpenFolderButtonReadId = "saveToOpenFolderButtonRead";
        private const string SaveToDefaultFolderButtonId = "saveToDefaultFolderButton";
        private const string SaveToDefaultFolderButtonReadId = "saveToDefaultFolderButtonRead";

        /// <summary>
        /// Remember which control is requesting callback.
        /// </summary>
        private string controlId = string.Empty;
        #endregion

        internal Outlook2010DocumentSaver(Microsoft.Office.Interop.Outlook.Application application) : base(application)
        {
            // Turns on visual styles for the Windows Forms controls the process draws afterwards,
            // so dialogs opened from the ribbon use themed controls.
            System.Windows.Forms.Application.EnableVisualStyles();
        }

        /// <summary>
        /// Reads the whole resource as text, with StreamReader detecting the encoding from a byte
        /// order mark and otherwise using UTF-8. Disposing the reader at the end of the using block
        /// also closes the resource stream.
        /// </summary>
        private static string ReadResource(Assembly assembly, string resourceName)
        {
            using (var sr = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
            {
                return sr.ReadToEnd();
            }
        }

        private static string GetCustomUI(string id)
        {
            var execuingAssembly = Assembly.GetExecutingAssembly();
            // Matching is by name suffix, so the namespace prefix of the resource name does not
            // matter; for example, 'App.Ribbons.OutlookExplorerRibbon.xml' matches
            // 'OutlookExplorerRibbon.xml'. Because Select is lazy, only the first match is read.
            // If nothing matches, FirstOrDefault yields null, and the caller receives null instead
            // of XML.
            return execuingAssembly.GetManifestResourceNames().Where(resourceName => resourceName.EndsWith(id))
                  .Select(resourceName => ReadResource(execuingAssembly, resourceName)).FirstOrDefault();
        }

        /// <summary>
        /// Each of these four wrappers picks one embedded ribbon XML by file name;
        /// SaveToLFOutlook.GetCustomUI maps Outlook ribbon ids onto them.
        /// </summary>
        public static string GetOutlookExplorerCustomUI()
        {
            return GetCustomUI("OutlookExplorerRibbon.xml");
        }

        public static string GetOutlookMailReadCustomUI()
        {
            return GetCustomUI("OutlookMailReadRibbon.xml");
        }

        public static string GetOutlookMailComposeCustomUI()
        {
            return GetCustomUI("OutlookMailComposeRibbon.xml");
        }

        public static string GetOutlookInspectorCustomUI()
        {
            return GetCustomUI("OutlookInspectorRibbon.xml");
        }

        #region Base Class

        /// <summary>
        /// Because the id is stored on this shared instance, the returned operation is only good
        /// until the next GetOperation call. A query must be made before another id is requested.
        /// </summary>
        public ILfRibbonOperation GetOperation(string uiID)
        {
            this.controlId = uiID;
            return this;
        }
        #endregion Base Class

        #region Callback support functions

        public string GetContent()
        {
            throw ER.NewNotImplementedException();
        }

        public string GetDescription()
        {
            throw ER.NewNotImplementedException();
        }

        public bool GetEnabled()
        {
            try
            {
                // Save buttons ask item-specific checks, and configureArchiveButton is always
                // enabled. Any id not listed here, including the help, about and website buttons,
                // returns false.
                switch (controlId)
                {
                    case "saveToLFButton":
                        return CanSaveToLF();
                    case SaveToLFOpenFolderButtonId:
                        return CanSaveToLFOpenFolder();
                    case SaveToDefaultFolderButtonId:
                        return CanSaveToDefaultFolder();
                    case SaveToLFOpenFolderButtonReadId:
                        return CanSaveToLFOpenFolderInspector();
                    case SaveToDefaultFolderButtonReadId:
                        return CanSaveToDefaultFolderInspector();
                    // The two explorer attachment buttons share one check, and the two Read
                    // attachment buttons below share the inspector check.
                    case "saveAttachToLFButton":
                    case "saveAttachToDefaultButton":
                        return CanSaveAttachToLF();
                    case "configureArchiveButton":
                        return true;
                    case "saveAttachToLFButtonRead":
                    case "saveAttachToDefaultButtonRead":
                        return CanSaveAttachToLFInspector();
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // Logging instead of rethrowing keeps the exception out of the ribbon callback,
                // and the control then reports disabled through the false below.
                OfficePlugin.Base.Utility.EventLogger.LogException(ex);
            }
            return false;
        }

        public bool GetVisible()
        {
            try
            {
                // Only the open-folder and default-folder buttons answer here. The explorer id and
                // the Read id of each button share one visibility check, and every other id
                // reports not visible.
                switch (controlId)
                {
                    case SaveToLFOpenFolderButtonId:
                    case SaveToLFOpenFolderButtonReadId:
                        return SaveToLFOpenFolderVisible();
                    case SaveToDefaultFolderButtonId:
                    case SaveToDefaultFolderButtonReadId:
                        return SaveToDefaultFolderVisible();
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                OfficePlugin.Base.Utility.EventLogger.LogException(ex);
            }
            return false;
        }

        public Object GetImage()
        {
            try
            {
                // Icons come from ButtonIcons through PictureConverter.GetImage. Several ids share
                // one icon; for example, all four save-to-folder buttons get LfSmallExport.
                // Unknown ids and failures return null.
                switch (controlId)
                {
                    case "saveToLFButton":
                    case "saveToLFButtonRead":
                        return PictureConverter.GetImage(ButtonIcons.LfSmallExportSelected);
                    case SaveToLFOpenFolderButtonId:
                    case SaveToLFOpenFolderButtonReadId:
                    case SaveToDefaultFolderButtonId:
                    case SaveToDefaultFolderButtonReadId:
                        return PictureConverter.GetImage(ButtonIcons.LfSmallExport);
                    case "saveAttachToLFButton":
                    case "saveAttachToDefaultButton":
                    case "saveAttachToDefaultButtonRead":
                    case "saveAttachToLFButtonRead":
                        return PictureConverter.GetImage(ButtonIcons.ImportAttachmentHover);
                    case "configureArchiveButton":
                        return PictureConverter.GetImage(ButtonIcons.Configuration);
                    case "attachButton":
                    case "inlineAttachButton":
                        return PictureConverter.GetImage(ButtonIcons.ImportAttachment);
                    case "helpMenu":
                    case "helpContentButton":
                        return PictureConverter.GetImage(ButtonIcons.HelpButton);
                    case "lfwebSiteButton":
                        return PictureConverter.GetImage(ButtonIcons.WebSiteButton);
                    case "lfsupportButton":
                        return PictureConverter.GetImage(ButtonIcons.SupportSiteButton);
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                OfficePlugin.Base.Utility.EventLogger.LogException(ex);
            }
            return null;
        }

        public string GetLabel()
        {
            try
            {
                // The tab caption is a fixed literal, and the open-folder and default-folder
                // labels are built by helper methods. Every other label comes from the Resources
                // table, and unknown ids or failures return null.
                switch (controlId)
                {
                    case "attachGroup":
                    case "attachButton":
                    case "inlineAttachButton":
                        return Resources.RES13526;
                    case "saveToLFGroup":
                    case "saveToLFGroupRead":
                        return Resources.RES13508;
                    case "saveToLFButton":
                    case "saveToLFButtonRead":
                        return Resources.RES12031;
                    case SaveToLFOpenFolderButtonId:
                    case SaveToLFOpenFolderButtonReadId:
                        return SaveToOpenFolderLabel();
                    case SaveToDefaultFolderButtonId:
                    case SaveToDefaultFolderButtonReadId:
                        return SaveToDefaultFolderLabel();
                    case "saveAttachToLFButton":
                    case "saveAttachToLFButtonRead":
                        return Resources.Outlook_Save_Attachments_To_Obnevio;
                    case "saveAttachToDefaultButton":
                    case "saveAttachToDefaultButtonRead":
                        return Resources.Outlook_SaveAttachment_PresetFolder;
                    case "configureArchiveButton":
                        return Resources.Outlook_Configure_Archive;
                    case "obnevioPluginTab":
                        return "Obnevio";
                    case "helpGroup":
                    case "helpMenu":
                        return Resources.RES12074;
                    case "helpContentButton":
                        return Resources.Office_Integration_Help_Content;
                    case "lfwebSiteButton":
                        return Resources.Obnevio_Web_Site;
                    case "lfsupportButton":
                        return Resources.Obnevio_Support_Site;
                    case "aboutButton":
                        return Resources.About_Office_Integration;
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                OfficePlugin.Base.Utility.EventLogger.LogException(ex);
            }
            return null;
        }

        public string GetSupertip()
        {
            // Several tooltips reuse label text; for example, helpContentButton returns the same
            // Resources.Office_Integration_Help_Content string as its label. Unknown ids return
            // null.
            switch (controlId)
            {
                case "saveToLFButton":
                case "saveToLFButtonRead":
                    return Resources.RES13501;
                case SaveToLFOpenFolderButtonId:
                case SaveToLFOpenFolderButtonReadId:
                    return Resources.Outlook_Save_To_Obnevio_OpenFolder_Tooltip;
                case SaveToDefaultFolderButtonId:
                case SaveToDefaultFolderButtonReadId:
                    return Resources.Outlook_Save_To_Obnevio_PresetFolder_Tooltip;
                case "saveAttachToLFButton":
                case "saveAttachToLFButtonRead":
                    return Resources.Outlook_Save_Attachments_To_Obnevio_Tooltip;
                case "saveAttachToDefaultButton":
                case "saveAttachToDefaultButtonRead":
                    return Resources.Outlook_SaveAttachment_PresetFolder_Tooltip;
                case "configureArchiveButton":
                    return Resources.Outlook_Configure_Archive_Tooltip;
                case "attachButton":
                case "inlineAttachButton":
                    return Resources.RES13546;
                case "helpMenu":
                    return Resources.RES12074;
                case "helpContentButton":
                    return Resources.Office_Integration_Help_Content;
                case "lfwebSiteButton":
                    return Resources.Obnevio_Web_Site;
                case "lfsupportButton":
                    return Resources.Obnevio_Support_Site;
                case "aboutButton":
                    return Resources.About_Office_Integration;
                default:
                    break;
            }
            return null;
        }

        public void Action()
        {
            try
            {
                // Explorer ids act on the selected items, and Read ids act on the item open in the
                // inspector. The attachment saves pass true for the Default buttons and false for
                // the LF buttons. Ids with no case here, such as the tab, groups and help menu, do
                // nothing.
                switch (controlId)
                {
                    case "saveToLFButton":
                        SaveSelectedMailItemsToLF();
                        break;
                    case "saveToLFButtonRead":
                        SaveInspectorMailItemToLF();
                        break;
                    case SaveToLFOpenFolderButtonId:
                        SaveSelectedMailItemsToLFOpenFolder();
                        break;
                    case SaveToDefaultFolderButtonId:
                        SaveSelectedMailItemsToDefaultFolder();
                        break;
                    case SaveToLFOpenFolderButtonReadId:
                        SaveInspectorMailItemToLFOpenFolder();
                        break;
                    case SaveToDefaultFolderButtonReadId:
                        SaveInspectorMailItemToDefaultFolder();
                        break;
                    case "saveAttachToLFButton":
                        SaveSelectedAttachments(false);
                        break;
                    case "saveAttachToLFButtonRead":
                        SaveInspectorAttachments(false);
                        break;
                    case "saveAttachToDefaultButton":
                        SaveSelectedAttachments(true);
                        break;
                    case "saveAttachToDefaultButtonRead":
                        SaveInspectorAttachments(true);
                        break;
                    case "configureArchiveButton":
                        HandleConfigureArchive();
                        break;
                    case "attachButton":
                        HandleAttachLfDocument();
                        break;
                    case "inlineAttachButton":
                        HandleInlineAttachLfDocument();
                        break;
                    case "helpContentButton":
                        // The three website buttons each open a fixed OPWebsites entry through
                        // WebsiteUtil.
                        WebsiteUtil.GotoWebSite(OPWebsites.OpOfficeFAQ);
                        break;
                    case "lfwebSiteButton":
                        WebsiteUtil.GotoWebSite(OPWebsites.LfWebSite);
                        break;
                    case "lfsupportButton":
                        WebsiteUtil.GotoWebSite(OPWebsites.LfSupportSite);
                        break;
                    case "aboutButton":
                        HandleAboutInformation();
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // Any failure in a save, dialog or website call is only logged; nothing is shown
                // to the user from here.
                OfficePlugin.Base.Utility.EventLogger.LogException(ex);
            }
        }

        public void Action(ref bool cancelDefault)
        { 
        }
        #endregion Callback support functions
    }
}
