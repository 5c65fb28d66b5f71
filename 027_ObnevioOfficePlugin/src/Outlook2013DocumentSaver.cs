/*
 * Serves the data behind an Outlook add-in's ribbon: ribbon XML read from embedded resources, plus
 * each control's enabled state, visibility, image, label, tooltip and click action. One instance
 * acts as both the operation collection and the operation. GetOperation stores the control id in
 * controlId and returns this, and every getter and Action then switch on that stored id. A caller
 * must call GetOperation just before each getter or Action for the intended control, because the
 * most recent id wins. GetEnabled, GetVisible, GetImage and GetLabel catch and log exceptions and
 * fall back to false or null, so a failed check disables or hides a control rather than throwing.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Obnevio.OfficePlugin.Resource.Error;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Resource.Properties;
using System.Reflection;
using System.Linq;

namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// None of the Can..., Save... and Handle... helpers called below are defined in this class, so
    /// they come from OutlookOperationBase or its base types, which also receive the Outlook
    /// Application through the constructor.
    /// </summary>
    internal sealed class Outlook2013DocumentSaver : OutlookOperationBase, ILfRibbonOperation, ILfRibbonOperationCollection
    {
        /// <summary>
        /// Each folder-save button has a pair of ids, the plain one and its Read variant. A pair
        /// shares visibility, image, label and tooltip, but GetEnabled and Action send the two ids
        /// to different methods.
        /// </summary>
        private const string SaveToOpenFolderButtonId = "saveToOpenFolderButton";
        private const string SaveToOpenFolderButtonReadId = "saveToOpenFolderButtonRead";
        
        private const string SaveToDefaultFolderButtonId = "saveToDefaultFolderButton";
        private const string SaveToDefaultFolderButtonReadId = "saveToDefaultFolderButtonRead";

        /// <summary>
        /// Holds the id that the next getter or Action call refers to, and only GetOperation writes
        /// it. It starts empty, which matches no case label, so GetEnabled, GetVisible, GetImage,
        /// GetLabel and GetSupertip return their defaults of false or null until an id is set.
        /// </summary>
        private string controlId = String.Empty;
        
        internal Outlook2013DocumentSaver(Microsoft.Office.Interop.Outlook.Application application) :
            base(application)
        {
            // Windows Forms controls created after this call are drawn with the current visual
            // styles, so the call is made before any form exists.
            System.Windows.Forms.Application.EnableVisualStyles();
        }

        /// <summary>
        /// Reads one named manifest resource of the assembly as text. The using block disposes the
        /// reader, which also closes the resource stream. The name must exist, because
        /// GetManifestResourceStream gives null otherwise and the StreamReader constructor throws
        /// on null; GetCustomUI only passes names it has just listed.
        /// </summary>
        private static string ReadResource(Assembly assembly, string resourceName)
        {
            using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Returns the text of the first manifest resource whose name ends with id, in the order
        /// GetManifestResourceNames lists them, or null when nothing matches. The suffix match lets
        /// callers pass only the file name: "OutlookExplorerRibbon.xml" matches a resource named
        /// "X.Resources.OutlookExplorerRibbon.xml". LINQ evaluates lazily, so FirstOrDefault stops
        /// at the first match and reads only that one resource.
        /// </summary>
        private static string GetCustomUI(string id)
        {
            var assembly = Assembly.GetExecutingAssembly();
            return
                assembly.GetManifestResourceNames()
                    .Where(resourceName => resourceName.EndsWith(id))
                    .Select(resourceName => ReadResource(assembly, resourceName))
                    .FirstOrDefault();
        }

        /// <summary>
        /// Each of these four accessors loads one embedded ribbon XML file, and
        /// SaveToLFOutlook.GetCustomUI chooses among them by ribbon id.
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

        #region ILfRibbonOperationCollection Members

        /// <summary>
        /// No new operation is created: uiID is recorded and this same object is returned. The
        /// returned operation therefore stays meaningful only until the next GetOperation call
        /// overwrites controlId.
        /// </summary>
        public ILfRibbonOperation GetOperation(string uiID)
        {
            this.controlId = uiID;
            return this;
        }

        #endregion

        #region ILfRibbonOperation Members

        public string GetContent()
        {
            throw ER.NewNotImplementedException();
        }

        public string GetDescription()
        {
            throw ER.NewNotImplementedException();
        }

        /// <summary>
        /// Routes each id to a check of whether its command can run now. The two attach-to-default
        /// ids reuse the checks of their non-default counterparts, so saveAttachToDefaultButton and
        /// saveAttachToLFButton both get their answer from CanSaveAttachToLF.
        /// configureArchiveButton is always enabled. An id with no case gives false, and so does a
        /// check that throws, after the exception is logged.
        /// </summary>
        public bool GetEnabled()
        {
            try
            {
                switch (controlId)
                {
                    case "saveToLFButton":
                        {
                            return CanSaveToLF();
                        }
                    case SaveToOpenFolderButtonId:
                        {
                            return CanSaveToLFOpenFolder();
                        }
                    case SaveToDefaultFolderButtonId:
                        {
                            return CanSaveToDefaultFolder();
                        }
                    case SaveToOpenFolderButtonReadId:
                        {
                            return CanSaveToLFOpenFolderInspector();
                        }
                    case SaveToDefaultFolderButtonReadId:
                        {
                            return CanSaveToDefaultFolderInspector();
                        }
                    case "saveAttachToLFButton":
                    case "saveAttachToDefaultButton":
                        {
                            return CanSaveAttachToLF();
                        }
                    case "saveAttachToLFButtonRead":
                    case "saveAttachToDefaultButtonRead":
                        {
                            return CanSaveAttachToLFInspector();
                        }
                    case "configureArchiveButton": {
                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
                EventLogger.LogException(exception);
            }

            return false;
        }

        /// <summary>
        /// Only the four folder-save ids have a visibility rule, and each Read id uses the same
        /// rule as its plain id. Every other id gives false, and so does any exception, after it is
        /// logged.
        /// </summary>
        public bool GetVisible()
        {
            try
            {
                switch (controlId)
                {
                    case SaveToOpenFolderButtonId:
                    case SaveToOpenFolderButtonReadId:
                        {
                            return SaveToLFOpenFolderVisible();
                        }
                    case SaveToDefaultFolderButtonId:
                    case SaveToDefaultFolderButtonReadId:
                        {
                            return SaveToDefaultFolderVisible();
                        }
                }
            }
            catch (Exception exception)
            {
                EventLogger.LogException(exception);
            }

            return false;
        }

        /// <summary>
        /// Maps ids to icons converted through PictureConverter. All four folder-save ids share one
        /// icon, and the four attachment ids share another. Unknown ids return null, and so does an
        /// exception, after it is logged.
        /// </summary>
        public object GetImage()
        {
            try
            {
                switch (controlId)
                {
                    case "saveToLFButton":
                    case "saveToLFButtonRead":
                        {
                            return PictureConverter.GetImage(ButtonIcons.ObneVioLogo);
                        }
                    case SaveToOpenFolderButtonId:
                    case SaveToOpenFolderButtonReadId:
                    case SaveToDefaultFolderButtonId:
                    case SaveToDefaultFolderButtonReadId:
                        {
                            return PictureConverter.GetImage(ButtonIcons.PDF);
                        }
                    case "saveAttachToLFButton":
                    case "saveAttachToLFButtonRead":
                    case "saveAttachToDefaultButton":
                    case "saveAttachToDefaultButtonRead":
                        {
                            return PictureConverter.GetImage(ButtonIcons.Attachment);
                        }
                    case "configureArchiveButton":
                        {
                            return PictureConverter.GetImage(ButtonIcons.Opened);
                        }
                    case "attachButton":
                    case "inlineAttachButton":
                        {
                            return PictureConverter.GetImage(ButtonIcons.Obnevio);
                        }
                    case "helpMenu":
                    case "helpContentButton":
                        {
                            return PictureConverter.GetImage(ButtonIcons.Help);
                        }
                    case "lfwebSiteButton":
                        {
                            return PictureConverter.GetImage(ButtonIcons.Web);
                        }
                    case "lfsupportButton":
                        {
                            return PictureConverter.GetImage(ButtonIcons.Support);
                        }
                }
            }
            catch (Exception exception)
            {
                EventLogger.LogException(exception);
            }

            return null;
        }

        /// <summary>
        /// Most labels are resource strings. Only the two folder-save pairs compute theirs, through
        /// SaveToOpenFolderLabel and SaveToDefaultFolderLabel. Groups, menus and the tab are
        /// labelled here too, so this switch covers more ids than GetEnabled does. Unknown ids give
        /// null, and so does an exception, after it is logged.
        /// </summary>
        public string GetLabel()
        {
            try
            {
                switch (controlId)
                {
                    case "attachGroup":
                    case "attachButton":
                    case "inlineAttachButton":
                        {
                            return Resources.RES13526;
                        }
                    case "saveToLFGroup":
                    case "saveToLFGroupRead":
                        {
                            return Resources.RES13508;
                        }
                    case "saveToLFButton":
                    case "saveToLFButtonRead":
                        {
                            return Resources.RES12031;
                        }
                    case SaveToOpenFolderButtonId:
                    case SaveToOpenFolderButtonReadId:
                        {
                            return SaveToOpenFolderLabel();
                        }
                    case SaveToDefaultFolderButtonId:
                    case SaveToDefaultFolderButtonReadId:
                        {
                            return SaveToDefaultFolderLabel();
                        }
                    case "saveAttachToLFButton":
                    case "saveAttachToLFButtonRead":
                        {
                            return Resources.Outlook_Save_Attachments_To_Obnevio;
                        }
                    case "saveAttachToDefaultButton":
                    case "saveAttachToDefaultButtonRead":
                        {
                            return Resources.Outlook_SaveAttachment_PresetFolder;
                        }
                    case "configureArchiveButton":
                        {
                            return Resources.Outlook_Configure_Archive;
                        }
                    case "obnevioPluginTab":
                        {
                            // The tab caption is a fixed literal rather than an entry from
                            // Resources.
                            return "OBNEVIO";
                        }
                    case "helpGroup":
                    case "helpMenu":
                        {
                            return Resources.RES12074;
                        }
                    case "helpContentButton":
                        {
                            return Resources.Office_Integration_Help_Content;
                        }
                    case "lfwebSiteButton":
                        {
                            return Resources.Obnevio_Web_Site;
                        }
                    case "lfsupportButton":
                        {
                            return Resources.Obnevio_Support_Site;
                        }
                    case "aboutButton":
                        {
                            return Resources.About_Office_Integration;
                        }
                }
            }
            catch ( Exception exception )
            {
                EventLogger.LogException( exception );
            }
            return null;
        }

        /// <summary>
        /// Tooltip text follows the same pairing as GetLabel. The help, web site, support and about
        /// ids reuse their label strings as the tooltip. There is no try/catch here, so an
        /// exception from a resource lookup reaches the caller instead of the event log. Unknown
        /// ids give null.
        /// </summary>
        public string GetSupertip()
        {
            switch (controlId)
            {
                case "saveToLFButton":
                case "saveToLFButtonRead":
                    {
                        return Resources.RES13501;
                    }
                case SaveToOpenFolderButtonId:
                case SaveToOpenFolderButtonReadId:
                    {
                        return Resources.Outlook_Save_To_Obnevio_OpenFolder_Tooltip;
                    }
                case SaveToDefaultFolderButtonId:
                case SaveToDefaultFolderButtonReadId:
                    {
                        return Resources.Outlook_Save_To_Obnevio_PresetFolder_Tooltip;
                    }
                case "saveAttachToLFButton":
                case "saveAttachToLFButtonRead":
                    {
                        return Resources.Outlook_Save_Attachments_To_Obnevio_Tooltip;
                    }
                case "saveAttachToDefaultButton":
                case "saveAttachToDefaultButtonRead":
                    {
                        return Resources.Outlook_SaveAttachment_PresetFolder_Tooltip;
                    }
                case "configureArchiveButton":
                    {
                        return Resources.Outlook_Configure_Archive_Tooltip;
                    }
                case "attachButton":
                case "inlineAttachButton":
                    {
                        return Resources.RES13546;
                    }
                case "helpMenu":
                    {
                        return Resources.RES12074;
                    }
                case "helpContentButton":
                    {
                        return Resources.Office_Integration_Help_Content;
                    }
                case "lfwebSiteButton":
                    {
                        return Resources.Obnevio_Web_Site;
                    }
                case "lfsupportButton":
                    {
                        return Resources.Obnevio_Support_Site;
                    }
                case "aboutButton":
                    {
                        return Resources.About_Office_Integration;
                    }
            }

            return null;
        }

        /// <summary>
        /// Runs the command for the current id. Plain ids act through the Selected... methods, and
        /// ids ending in Read act through the Inspector... methods. Within each attachment pair the
        /// only difference is the flag passed: false for the LF ids and true for the Default ids.
        /// The three website ids open fixed OPWebsites entries. Ids with no case do nothing, and
        /// any exception is logged and not rethrown.
        /// </summary>
        public void Action()
        {
            try
            {
                switch (controlId)
                {
                    case "saveToLFButton":
                        {
                            SaveSelectedMailItemsToLF();
                            break;
                        }
                    case "saveToLFButtonRead":
                        {
                            SaveInspectorMailItemToLF();
                            break;
                        }
                    case SaveToOpenFolderButtonId:
                        {
                            SaveSelectedMailItemsToLFOpenFolder();
                            break;
                        }
                    case SaveToDefaultFolderButtonId:
                        {
                            SaveSelectedMailItemsToDefaultFolder();
                            break;
                        }
                    case SaveToOpenFolderButtonReadId:
                        {
                            SaveInspectorMailItemToLFOpenFolder();
                            break;
                        }
                    case SaveToDefaultFolderButtonReadId:
                        {
                            SaveInspectorMailItemToDefaultFolder();
                            break;
                        }
                    case "saveAttachToLFButton":
                        {
                            SaveSelectedAttachments(false);
                            break;
                        }
                    case "saveAttachToLFButtonRead":
                        {
                            SaveInspectorAttachments(false);
                            break;
                        }
                    case "saveAttachToDefaultButton":
                        {
                            SaveSelectedAttachments(true);
                            break;
                        }
                    case "saveAttachToDefaultButtonRead":
                        {
                            SaveInspectorAttachments(true);
                            break;
                        }
                    case "configureArchiveButton":
                        {
                            HandleConfigureArchive();
                            break;
                        }
                    case "attachButton":
                        {
                            HandleAttachLfDocument();
                            break;
                        }
                    case "inlineAttachButton":
                        {
                            HandleInlineAttachLfDocument();
                            break;
                        }
                    case "helpContentButton":
                        {
                            WebsiteUtil.GotoWebSite(OPWebsites.HelpOnline);
                            break;
                        }
                    case "lfwebSiteButton":
                        {
                            WebsiteUtil.GotoWebSite(OPWebsites.ObnevioWeb);
                            break;
                        }
                    case "lfsupportButton":
                        {
                            WebsiteUtil.GotoWebSite(OPWebsites.ObnevioSupport);
                            break;
                        }
                    case "aboutButton":
                        {
                            HandleAboutInformation();
                            break;
                        }
                }
            }
            catch (Exception exception)
            {
                EventLogger.LogException(exception);
            }
        }

        public void Action(ref bool cancelDefault)
        {
            //no cancelDefault
        }
        #endregion
    }
}
