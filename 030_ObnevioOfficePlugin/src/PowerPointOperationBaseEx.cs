/*
 * Supplies the PowerPoint-specific parts of the document-save base class and answers the ribbon's
 * callbacks. Open, close and window-activate events resolve the presentation to a DocIdentity
 * through presentationCollection and hand it to taskProvider. Open and activate can raise
 * SaveDestinationChanged, which the add-in uses to refresh its ribbon. For ribbon callbacks,
 * GetOperation stores a control id in controlId and returns this same object, so each later Get...
 * or Action call answers for the id from the most recent GetOperation. Ribbon XML is read from
 * embedded resources, except the tokens menu, which is built at run time.
 */
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Resource;
using Obnevio.OfficePlugin.Resource.Error;
using Obnevio.OfficePlugin.Resource.Properties;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Properties = Obnevio.OfficePlugin.Resource.Properties;

namespace Obnevio.OfficePlugin
{
    abstract class PowerPointOperationBaseEx : PowerPointOperationBase, ILfRibbonOperation, ILfRibbonOperationCollection
    {
        /// <summary>
        /// Filled on the first GetSupportedSaveTypes call and never cleared, so the list is built
        /// once per instance.
        /// </summary>
        private List<DocumentSaveType> copyTypeList;
        /// <summary>
        /// Shared by every ribbon callback, so it only means something between a GetOperation call
        /// and the callbacks that follow it. While it is still empty, every switch below falls to
        /// its default.
        /// </summary>
        string controlId = string.Empty;

        public event EventHandler SaveDestinationChanged;
        /// <summary>
        /// Dynamic custom-property buttons get ids made of this prefix followed by the property
        /// definition id; Action strips the prefix again to find which property was picked.
        /// </summary>
        const string PrefixCustomPropertyButton = "cpButton";

        /// <summary>
        /// Initializes a new instance of the <see cref="PowerPointOperationBaseEx"/> class.
        /// </summary>
        /// <param name="application">The representation of the current document editing application.</param>
        protected PowerPointOperationBaseEx(Application application) : base(application) { }

        #region Static Helper methods
        /// <summary>
        /// Reads the whole embedded resource as text; disposing the reader also closes the resource
        /// stream.
        /// </summary>
        private static string ReadResource(Assembly assembly, string resourceName)
        {
            using (var sr = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
            {
                var ribbon = sr.ReadToEnd();
                return ribbon;
            }
        }

        /// <summary>
        /// Matches by suffix, so "PPTRibbon.xml" finds a resource whose full manifest name ends
        /// with it, whatever namespace prefix it carries. If several match, the first in
        /// GetManifestResourceNames order wins; if none match, the result is null. Select is lazy,
        /// so only the first match is actually read.
        /// </summary>
        private static string GetCustomUI(string id)
        {
            var dll = Assembly.GetExecutingAssembly();
            return dll.GetManifestResourceNames()
                .Where(resourceName => resourceName.EndsWith(id))
                .Select(resourceName => ReadResource(dll, resourceName)).FirstOrDefault();
        }

        /// <summary>
        /// Static, so PPTSaveToObnevio.GetCustomUI can fetch the ribbon XML without an instance.
        /// </summary>
        public static string GetCustomUI()
        {
            return GetCustomUI("PPTRibbon.xml");
        }

        #endregion

        /// <summary>
        /// Builds one DocumentSaveType per entry of GetSupportedFileFormats, in the same order,
        /// passing true as the second argument only for ".pdf". For example, the nine formats give
        /// nine entries, the last one for ".pdf" with the flag set. Later calls return the cached
        /// list object itself, so a caller that modifies it changes it for every later caller.
        /// </summary>
        protected override List<DocumentSaveType> GetSupportedSaveTypes()
        {
            if (copyTypeList != null) { return copyTypeList; }
            var extensions = GetSupportedFileFormats();
            var typeList = new List<DocumentSaveType>();
            foreach (var extension in extensions)
            {
                typeList.Add(DocumentSaveType.GetFromExtension(extension.Key, extension.Key == ".pdf"));
            }
            return copyTypeList = typeList;
        }

        /// <summary>
        /// Gets PowerPoint's default save format from OfficeUtil as a string. A numeric value is
        /// mapped to an extension, and anything non-numeric gives "". For example, "27" parses to
        /// 27 and yields ".pptx", while "abc" fails TryParse and yields "".
        /// </summary>
        protected override string GetDefaultSaveExtension()
        {
            string defaultOfficeFormat = OfficeUtil.GetDefaultOfficeFormat(OfficeSoftware.PowerPoint);
            int formatId = 0;
            if (Int32.TryParse(defaultOfficeFormat, out formatId))
            {
                return GetExtensionBasedOnFormat(formatId);
            }
            return "";
        }

        /// <summary>
        /// Only three format numbers are recognised; any other number maps to "", the same result
        /// as a setting that cannot be parsed.
        /// </summary>
        private string GetExtensionBasedOnFormat(int format)
        {
            switch (format)
            {
                case 0:
                    return ".ppt";
                case 27:
                    {
                        return ".pptx";
                    }
                case 28:
                    {
                        return ".pptm";
                    }
                default:
                    return "";
            }
        }

        /// <summary>Gets a collection of supported save formats of the current application</summary>
        /// <returns>a colleciton of supported formats with their extension and <see cref="FileFormat"/>value.</returns>
        protected override List<KeyValuePair<string, object>> GetSupportedFileFormats()
        {
            // Order matters: GetSupportedSaveTypes keeps it, so ".pptx" comes first and ".pdf"
            // last. Each value is a PpSaveAsFileType boxed as object. A new list is built on every
            // call.
            return new List<KeyValuePair<string, object>>()
            {
                new KeyValuePair<string, object>(".pptx", PpSaveAsFileType.ppSaveAsOpenXMLPresentation),
                new KeyValuePair<string, object>(".potx", PpSaveAsFileType.ppSaveAsOpenXMLTemplate),
                new KeyValuePair<string, object>(".ppt", PpSaveAsFileType.ppSaveAsPresentation),
                new KeyValuePair<string, object>(".pot", PpSaveAsFileType.ppSaveAsTemplate),
                new KeyValuePair<string, object>(".ppsx", PpSaveAsFileType.ppSaveAsOpenXMLShow),
                new KeyValuePair<string, object>(".pptm", PpSaveAsFileType.ppSaveAsOpenXMLPresentationMacroEnabled),
                new KeyValuePair<string, object>(".ppsm", PpSaveAsFileType.ppSaveAsOpenXMLShowMacroEnabled),
                new KeyValuePair<string, object>(".potm", PpSaveAsFileType.ppSaveAsOpenXMLTemplateMacroEnabled),
                new KeyValuePair<string, object>(".pdf", PpSaveAsFileType.ppSaveAsPDF),
            };
        }

        /// <summary>
        /// Is used to handle the opening of a presentation. 
        /// </summary>
        /// <param name="ppt">A presentation opened in the current instance of PowerPoint.</param>
        protected override void PptPresentationOpenCore(Presentation ppt)
        {
            // For a non-null presentation, TryGetPPTPresentationId creates and stores an empty
            // DocIdentity if the presentation is not known yet. That is why its return value can
            // be ignored here.
            DocIdentity docId;
            presentationCollection.TryGetPPTPresentationId(ppt, out docId);

            // Sets the docId with the properties of specified ppt
            docId = this.taskProvider.OpenOfficeDoc(docId, ppt.FullName, ppt.ReadOnly == MsoTriState.msoTrue);

            // Binds the docId with the newly opened PowerPoint presentation
            presentationCollection.AddPPTPresentation(ppt, docId);

            // Only presentations that taskProvider reports as its own raise SaveDestinationChanged
            // on open; others open without a ribbon refresh.
            if (this.taskProvider.IsObnevioDoc(docId))
            {
                OnChangeSaveDestination();
            }
        }

        /// <summary>
        /// Is used to handle the <see cref="PowerPointPresentationBase.BeforeClose"/> event of a <see cref="PowerPointPresentationBase"/>. 
        /// </summary>
        /// <param name="ppt">A presentation opened in the current instance of Power Point.</param>
        /// <param name="cancel">Return False to allow the Power Point to continue to close the presentation. 
        /// Return True to cancle the close action;</param>
        protected override void PptPresentationBeforeCloseCore(Presentation ppt, ref bool cancel)
        {
            DocIdentity docId;

            // Get the DocIdenity of the PowerPoint presentation which is being closed
            if (this.presentationCollection.TryGetPPTPresentationId(ppt, out docId))
            {
                // Captured before CloseOfficeDoc runs and used afterwards to decide whether to
                // mark the presentation as saved.
                var isLfDoc = this.taskProvider.IsObnevioDoc(docId);
                // CloseOfficeDoc receives the full path, every supported save type and whether the
                // presentation has unsaved changes. A true result lets PowerPoint close the
                // presentation; false sets cancel and stops the close.
                cancel = !this.taskProvider.CloseOfficeDoc(docId, ppt.FullName, this.GetSupportedSaveTypes(), IsPPTPresentationChanged(ppt));

                // When the close is cancelled the presentation stays in the collection, so its
                // DocIdentity is still there for the next attempt.
                if (!cancel)
                {
                    // Sets Doc property as saved if the document is LF doc opened from Obnevio for MS Office.
                    if (isLfDoc)
                    {
                        // Setting Saved to true keeps PowerPoint from asking to save the
                        // presentation as it closes.
                        ppt.Saved = Microsoft.Office.Core.MsoTriState.msoTrue;
                    }

                    // Removes PowerPoint presentation from the collection after it is closed
                    this.presentationCollection.RemovePPTPresentation(ppt);
                }
            }
        }

        /// <summary>
        /// Is used to handle the <see cref="PowerPointPresentationBase.WindowActivate"/> event of a <see cref="PowerPoint.PowerPointPresentation"/>. 
        /// </summary>
        protected override void PptWindowActivateCore(Presentation ppt, DocumentWindow wn)
        {
            // Every window switch raises SaveDestinationChanged, so the ribbon re-queries its
            // state for whichever presentation is now active.
            this.OnChangeSaveDestination();
        }

        /// <summary>
        /// Sends a notification when the save destination changes.
        /// </summary>
        protected override void OnChangeSaveDestination()
        {
            // Raised synchronously on the calling thread; with no subscribers, nothing happens.
            if (SaveDestinationChanged != null)
            {
                SaveDestinationChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Display information useful for debugging.
        /// </summary>
        protected override void HandleDebugInformation()
        {
        }

        /// <summary>
        /// Only four formats are offered for opening, against nine for saving; ".ppt" and ".pot"
        /// share one MIME type. A new list is built on each call.
        /// </summary>
        public override List<DocumentSaveType> GetSupportedOpenTypes()
        {
            return new List<DocumentSaveType>()
            {
                new DocumentSaveType()
                {
                    Extension = ".pptx",
                    Application = "application/vnd.openxmlformats-officedocument.presentationml.presentation",
                    Description =  "Microsoft Office Powerpoint",
                },
                new DocumentSaveType()
                {
                    Extension = ".potx",
                    Application = "application/vnd.openxmlformats-officedocument.presentationml.template",
                    Description =  "Microsoft Office Powerpoint Template",
                },
                new DocumentSaveType()
                {
                    Extension = ".ppt",
                    Application = "application/vnd.ms-powerpoint",
                    Description = "Powerpoint 97-2003 Presentation"
                },
                new DocumentSaveType()
                {
                    Extension = ".pot",
                    Application = "application/vnd.ms-powerpoint",
                    Description = "Powerpoint 97-2003 Template"
                }
            };
        }

        /// <summary>Invokes the specified application to compare document changes.</summary>
        /// <param name="prevVersion">Full path of document being compared with.</param>
        /// <param name="curVersion">Full path to current document.</param>
        /// <param name="diffPath">Full path to current document, included local diff file name.</param>
        protected override void CompareVersionChanges(string prevVersion, string curVersion, string diffPath)
        {
            // The earlier version is copied to diffPath so the merge edits the copy and
            // prevVersion stays untouched; the true argument overwrites any file already at
            // diffPath.
            LongFile.Copy(prevVersion, diffPath, true);
            // Opened writable, not as untitled, and with a window, because the merged result is
            // saved back to diffPath.
            var presentation = application.Presentations.Open(diffPath, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
            // Merges the current version into the copy. If PowerPoint enters merge mode, all
            // revisions are accepted before saving. The presentation is left open here.
            presentation.Merge(curVersion);
            if (presentation.InMergeMode)
            {
                presentation.AcceptAll();
            }
            presentation.Save();
        }

        #region Implement ILfRibbonOperationCollection

        /// <summary>
        /// Sets the shared controlId and returns this object, so the result answers for uiID only
        /// until the next GetOperation call.
        /// </summary>
        public ILfRibbonOperation GetOperation(string uiID)
        {
            controlId = uiID;
            return this;
        }

        #endregion

        #region Implement ILfRibbonOperation

        /// <summary>
        /// For the save menu, a document that IsCurrentDocFromObnevio reports true gets
        /// PPTMenuContentCurrentDocFromLF.xml; otherwise the break leads to the general
        /// PPTMenuContent.xml. The tokens menu is built live, and any other id returns null.
        /// </summary>
        public string GetContent()
        {
            switch (controlId)
            {
                case "saveToLFDynamicMenuButton":
                    if (IsCurrentDocFromObnevio()) { return GetCustomUI("PPTMenuContentCurrentDocFromLF.xml"); }
                    break;
                case "tokensContentMenu":
                    return GetInsertMenuContent();

                default: return null;
            }

            return GetCustomUI("PPTMenuContent.xml");
        }

        public string GetDescription()
        {
            return null;
        }

        /// <summary>
        /// Each listed control defers to a Can... check on the current document, and "debugButton"
        /// is always enabled. Unknown ids give false, and so does any exception from a check, which
        /// is logged; a failing check therefore disables its button without breaking the ribbon.
        /// </summary>
        public bool GetEnabled()
        {
            try
            {
                switch (controlId)
                {
                    case "checkOutButton":
                        return CanCurrentDocBeCheckedOut();
                    case "checkInButton":
                        return CanCurrentDocBeCheckedIn();
                    case "undoCheckOutButton":
                        return CanCurrentDocCheckOutBeUndone();
                    case "commentButton":
                        return CanCurrentDocVersionCommentBeEdited();
                    case "metadataButton":
                        return CanCurrentDocMetadataBeModified();
                    case "saveMenuButton":
                        return CanCurrentDocBeOverritten();
                    case "saveAsNewVerMenuButton":
                        return CanCurrentDocBeSavedAsNewVersion();
                    case "saveAsNewDocMenuButton":
                        return CanCurrentDocBeSavedAsNewDocument();
                    case "saveAsNewInLnkGrpMenuButton":
                        return CanCurrentDocBeSavedAsNewInLinkGroup();
                    case "tokensContentMenu":
                        return CanInsertCustomProperty();
                    case "debugButton":
                        return true;
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }

            return false;
        }

        /// <summary>
        /// Some ids share one icon, for example "saveAsNewDocMenuButton" and "saveToLFButton".
        /// Unknown ids, and a failure while loading the picture (which is logged), give null.
        /// </summary>
        public object GetImage()
        {
            try
            {
                switch (controlId)
                {
                    case "saveToLFDynamicMenuButton": return PictureConverter.GetImage(ButtonIcons.SmallSave);
                    case "checkOutButton": return PictureConverter.GetImage(ButtonIcons.SmallCheckOut);
                    case "checkInButton": return PictureConverter.GetImage(ButtonIcons.SmallCheckIn);
                    case "undoCheckOutButton": return PictureConverter.GetImage(ButtonIcons.SmallUndoCheckOut);
                    case "commentButton": return PictureConverter.GetImage(ButtonIcons.SmallComment);
                    case "metadataButton": return PictureConverter.GetImage(ButtonIcons.SmallMetadata);
                    case "saveAsNewDocMenuButton":
                    case "saveToLFButton": return PictureConverter.GetImage(ButtonIcons.LargeNewDocument);
                    case "helpMenu":
                    case "helpContentButton": return PictureConverter.GetImage(ButtonIcons.SmallHelp);
                    case "lfwebSiteButton": return PictureConverter.GetImage(ButtonIcons.SmallLFWebsite);
                    case "lfsupportButton": return PictureConverter.GetImage(ButtonIcons.SmallLFSupport);
                    case "tokensContentMenu": return PictureConverter.GetImage(ButtonIcons.Token);
                    case "debugButton": return PictureConverter.GetImage(ButtonIcons.CheckOutSmall);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }

            return null;
        }

        /// <summary>
        /// Group and button ids that share a case get the same text. The tab label is upper case
        /// when ApplicationCaption contains "2013"; PowerPoint2013DocumentSaver's caption is
        /// "PowerPoint 2013", so it gets the upper-case form. Unknown ids return null. Unlike
        /// GetEnabled, nothing here catches exceptions.
        /// </summary>
        public string GetLabel()
        {
            switch (controlId)
            {
                case "saveToLFDynamicMenuButton": return Properties.Resources.RES12031;
                case "obnevioPluginTab": return this.ApplicationCaption.Contains("2013") ? "OBNEVIO" : "Obnevio";
                case "saveToLFGroup": return Properties.Resources.RES13508;
                case "checkOutButton": return Properties.Resources.RES12043;
                case "checkInButton": return Properties.Resources.RES12041;
                case "undoCheckOutButton": return Properties.Resources.RES12029;
                case "commentGroup":
                case "commentButton": return Properties.Resources.RES13605;
                case "metadataGroup":
                case "metadataButton": return Properties.Resources.RES13505;
                case "saveMenuButton": return Properties.Resources.OverwriteDocument_Option;
                case "saveAsNewVerMenuButton": return Properties.Resources.RES13610;
                case "saveAsNewDocMenuButton":
                case "saveToLFButton": return Properties.Resources.RES13611;
                case "saveAsNewInLnkGrpMenuButton": return Properties.Resources.RES13612;
                case "helpGroup":
                case "helpMenu": return Properties.Resources.RES12074;
                case "helpContentButton": return Properties.Resources.Office_Integration_Help_Content;
                case "lfwebSiteButton": return Properties.Resources.Obnevio_Web_Site;
                case "lfsupportButton": return Properties.Resources.Obnevio_Support_Site;
                case "aboutButton": return Properties.Resources.About_Office_Integration;
                case "tokensContentMenu": return Properties.Resources.Ribbon_Obnevio_Tokens;
                case "debugGroup":
                case "debugButton": return "Debug";
            }

            return null;
        }

        /// <summary>
        /// The three check-out buttons share one supertip. Ids not listed, including the save-menu
        /// entries and the tokens menu, return null.
        /// </summary>
        public string GetSupertip()
        {
            switch (controlId)
            {
                case "saveToLFDynamicMenuButton": return Properties.Resources.RES13501;
                case "checkOutButton":
                case "checkInButton":
                case "undoCheckOutButton": return Properties.Resources.RES12031;
                case "commentButton": return Properties.Resources.RES13606;
                case "metadataButton": return Properties.Resources.RES13506;
                case "helpMenu": return Properties.Resources.RES12074;
                case "helpContentButton": return Properties.Resources.Office_Integration_Help_Content;
                case "lfwebSiteButton": return Properties.Resources.Obnevio_Web_Site;
                case "lfsupportButton": return Properties.Resources.Obnevio_Support_Site;
                case "aboutButton": return Properties.Resources.About_Office_Integration;
                case "debugButton": return "Debug";
            }

            return null;
        }

        /// <summary>
        /// Only the linked-group save entry has a visibility rule: it is shown when it can be used.
        /// Any other id, and any failing check, gives false, so another control bound to this
        /// callback would be hidden.
        /// </summary>
        public bool GetVisible()
        {
            try
            {
                if (controlId == "saveAsNewInLnkGrpMenuButton") { return CanCurrentDocBeSavedAsNewInLinkGroup(); }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        /// <summary>
        /// Ids not named in a case fall to the default branch: an id made of the custom-property
        /// prefix plus a suffix runs HandleCustomProperty with that suffix (for example
        /// "cpButton42" gives "42"), while "allTokensButton" passes null. Exceptions are logged and
        /// not rethrown, so a failed action does not propagate into PowerPoint.
        /// </summary>
        public void Action()
        {
            try
            {
                switch (controlId)
                {
                    case "saveToLFButton":
                        HandleSaveToLF();
                        break;
                    case "checkOutButton":
                        HandleCheckOutFromLF();
                        break;
                    case "checkInButton":
                        HandleCheckInToLF();
                        break;
                    case "undoCheckOutButton":
                        HandleUndoCheckOutFromLF();
                        break;
                    case "commentButton":
                        HandleLFVersionComments();
                        break;
                    case "metadataButton":
                        HandleLFMetadata();
                        break;
                    case "saveMenuButton":
                        HandleOverwrite();
                        break;
                    case "saveAsNewVerMenuButton":
                        HandleSaveAsNewLFVersion();
                        break;
                    case "saveAsNewDocMenuButton":
                        HandleSaveAsNewLFDoc();
                        break;
                    case "saveAsNewInLnkGrpMenuButton":
                        HandleSaveAsNewInEvsaTroGroup();
                        break;
                    case "helpContentButton":
                        WebsiteUtil.GotoWebSite(OPWebsites.HelpContent);
                        break;
                    case "lfwebSiteButton":
                        WebsiteUtil.GotoWebSite(OPWebsites.Home);
                        break;
                    case "lfsupportButton":
                        WebsiteUtil.GotoWebSite(OPWebsites.Support);
                        break;
                    case "aboutButton":
                        HandleAboutInformation();
                        break;
                    case "debugButton":
                        HandleDebugInformation();
                        break;

                    case "allTokensButton":
                        HandleCustomProperty(null);
                        break;

                    default:
                        string customPropertyDefinitionId = null;
                        if(TryGetCustomPropertyId(controlId, out customPropertyDefinitionId))
                        {
                            HandleCustomProperty(customPropertyDefinitionId);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
        }

        public void Action(ref bool cancelDefault)
        {
            throw ER.NewNotImplementedException();
        }

        #endregion

        #region ILfRibbonOperation helper methods

        /// <summary>
        /// For example, "cpButton7" yields "7" and true, while "cpButton" alone, null, "" or
        /// "checkInButton" yield null and false, so an empty definition id is never returned.
        /// </summary>
        private static bool TryGetCustomPropertyId(string ctrlId, out string customPropertyId)
        {
            if (!string.IsNullOrEmpty(ctrlId)
                && ctrlId.StartsWith(PrefixCustomPropertyButton)
                && ctrlId != PrefixCustomPropertyButton)
            {
                customPropertyId = ctrlId.Substring(PrefixCustomPropertyButton.Length);
                return true;
            }

            customPropertyId = null;
            return false;
        }

        /// <summary>
        /// Builds menu XML for the active presentation: one button per available custom property,
        /// then a final "..." button with id "allTokensButton". Every button uses
        /// onAction="Action", so a click comes back through GetOperation and Action. It returns
        /// null when the active presentation cannot be resolved.
        /// </summary>
        private string GetInsertMenuContent()
        {
            System.Collections.Generic.IEnumerable<CustomPropertyDefinition> availableCustomProperties = null;

            var ppt = this.GetActivePresentation();
            DocIdentity docId;
            if (presentationCollection.TryGetPPTPresentationId(ppt, out docId))
            {
                availableCustomProperties = this.taskProvider.GetAvailableCustomProperties(docId, true);

                var sb = new StringBuilder(256);
                sb.Append("<menu xmlns=\"http://schemas.microsoft.com/office/2006/01/customui\">");
                
                foreach(var property in availableCustomProperties)
                {
                    // Name and description go through SecurityElement.Escape so characters such as
                    // & or " cannot break the XML attribute. The description fills both
                    // description and supertip through the repeated {2}.
                    string cp = string.Format("<button id=\"{0}\" label=\"{1}\" description=\"{2}\" onAction=\"Action\" supertip=\"{2}\" />", GetControlIdOfCustomProperty(property.Id), System.Security.SecurityElement.Escape(property.Name), System.Security.SecurityElement.Escape(property.Description));
                    sb.Append(cp);
                }
                
                sb.Append(string.Format("<button id=\"{0}\" label=\"{1}\" description=\"{2}\" onAction=\"Action\" supertip=\"{2}\" />", "allTokensButton", "...", Properties.Resources.CustomProperty_Captain));
                sb.Append("</menu>");

                return sb.ToString();
            }

            return null;
        }

        /// <summary>
        /// Inverse of TryGetCustomPropertyId: "42" becomes "cpButton42".
        /// </summary>
        private static string GetControlIdOfCustomProperty(string definitionId)
        {
            return PrefixCustomPropertyButton + definitionId;
        }

        #endregion
    }
}
