/*
 * Implements the Word side of the add-in's ribbon and document handling on top of
 * WordOperationBase. The ribbon first calls GetOperation with a control id, which is stored in the
 * single controlId field, and then calls one of the Get* callbacks or Action, each of which
 * switches on that stored id. Each callback must therefore directly follow its own GetOperation
 * call. Document open and close events register documents in docCollection and report them to
 * TaskProvider, which decides whether a close may go ahead. Version comparison and opening a
 * document aside each start new Word instances rather than using the hosting one.
 */
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Resource;
using Obnevio.OfficePlugin.Resource.Error;
using Microsoft.Office.Interop.Word;
using stdole;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// Abstract so that each Word version supplies its caption and its local save step. The class
    /// also acts as its own ribbon operation and hands back this from GetOperation.
    /// </summary>
    internal abstract class WordOperationBaseEx : WordOperationBase, ILfRibbonOperation, ILfRibbonOperationCollection
    {
        #region Private Fields
        /// <summary>
        /// Raised from OnUpdateWordUI just before the screen refresh.
        /// </summary>
        public event EventHandler WordUIUpdated;
        /// <summary>
        /// Id of the ribbon control that the next callback is about. It is set only by GetOperation
        /// and read by every Get* method and by Action.
        /// </summary>
        private string controlId = string.Empty;
        /// <summary>
        /// Cache for GetSupportedSaveTypes; it stays null until the first call builds it.
        /// </summary>
        private List<DocumentSaveType> copyTypeList = null;
        #endregion

        /// <summary>
        /// Custom-property menu buttons get ids made of this prefix followed by the property's
        /// definition id, and Action later splits that id apart again.
        /// </summary>
        private const string PrefixCustomPropertyButton = "cpButton";
        protected WordOperationBaseEx(Microsoft.Office.Interop.Word.Application application) : base(application)
        {

        }

        /// <summary>
        /// Reads a whole embedded resource as text; disposing the reader also closes the resource
        /// stream.
        /// </summary>
        private static string ReadResource(Assembly assembly, string resourceName)
        {
            using (var streamReader = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
            {
                return streamReader.ReadToEnd();
            }
        }

        private static string GetCustomUI(string id)
        {
            var assembly = Assembly.GetExecutingAssembly();
            // Picks the first embedded resource whose name ends with id, so a short file name
            // matches a namespace-qualified resource name; it returns null when nothing matches.
            return assembly.GetManifestResourceNames().Where(resourceName => resourceName.EndsWith(id)).Select(resourceName => ReadResource(assembly, resourceName)).FirstOrDefault();
        }

        /// <summary>
        /// The method to get the custom ui.
        /// </summary>
        /// <returns>The content for the custom ui.</returns>
        public static string GetCustomUI()
        {
            // Ribbon XML that describes the add-in's tab and controls.
            return GetCustomUI("WordRibbon.xml");
        }

        /// <summary>
        /// The method to update the ui of Word.
        /// </summary>
        protected override void OnUpdateWordUI()
        {
            // Subscribers are notified first; the null-conditional call skips the raise when
            // nobody has subscribed.
            this.WordUIUpdated?.Invoke(this, EventArgs.Empty);
            // The screen refresh is skipped when Word reports no active window.
            if (this.application.ActiveWindow != null)
            {
                this.application.ScreenRefresh();
            }
        }

        /// <summary>
        /// Builds a comparison of two files in a hidden Word instance, saves it to diffPath, then
        /// shows it in a second, visible instance.
        /// </summary>
        protected override void CompareVersionChanges(string prevVersion, string curVersion, string diffPath)
        {
            Microsoft.Office.Interop.Word.Application app = null;
            object miss = Missing.Value;
            object path1 = curVersion;
            object path2 = prevVersion;
            object diffPath1 = diffPath;
            // fOpen is false and is reused for each false argument below: AddToRecentFiles on
            // Open, SaveChanges on Close and Quit, and AddToRecentFiles on the final SaveAs.
            object fOpen = false;
            // Passed as the ReadOnly argument when the finished diff is opened, so the comparison
            // view opens read-only.
            object fVisible = true;
            object oSaveFormat = WdSaveFormat.wdFormatDocument;
            bool convert = false;

            object compPath1 = null, compPath2 = null;
            try
            {
                // Hidden instance used only for the comparison; the finally block quits it without
                // saving, whether or not the steps below succeed.
                app = new ApplicationClass
                {
                    Visible = false
                };

                Microsoft.Office.Interop.Word.Documents docs = app.Documents;
                // doc1 is the previous version and doc2 the current one; Compare later runs on
                // doc1 with the current file as the revised side.
                Microsoft.Office.Interop.Word.Document doc1 = docs.Open(ref path2, ref miss, ref miss, ref fOpen, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss);
                Microsoft.Office.Interop.Word.Document doc2 = docs.Open(ref path1, ref miss, ref miss, ref fOpen, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss);

                // When either file carries digital signatures, both are first saved as Word
                // 97-2003 .doc copies and the comparison runs on those. This conversion happens
                // only when both paths contain a dot; otherwise the originals are compared
                // directly.
                if (doc1.Signatures.Count > 0 || doc2.Signatures.Count > 0)
                {
                    if (prevVersion.IndexOf('.') != -1 && curVersion.IndexOf('.') != -1)
                    {
                        // Example: "C:\v\a.docx" becomes "C:\v\a_conv.doc", beside the original.
                        // Likewise the diff path "C:\t\diff.docx" becomes "C:\t\diff.doc", so its
                        // extension matches the .doc format it is saved in.
                        compPath1 = prevVersion.Substring(0, prevVersion.LastIndexOf('.')) + "_conv.doc";
                        compPath2 = curVersion.Substring(0, curVersion.LastIndexOf('.')) + "_conv.doc";

                        doc1.SaveAs(ref compPath1, ref oSaveFormat);
                        doc2.SaveAs(ref compPath2, ref oSaveFormat);
                        diffPath1 = diffPath.Substring(0, diffPath.LastIndexOf('.')) + ".doc";
                        convert = true;
                    }
                }
                // Compare reads the current version through its path, so its open copy is closed
                // here without saving.
                doc2.Close(ref fOpen, ref miss, ref miss);

                if (convert)
                {
                    // The previous version is reopened from its converted copy, so that both sides
                    // of the comparison are .doc files.
                    doc1.Close(ref fOpen, ref miss, ref miss);
                    doc1 = docs.Open(ref compPath1, ref miss, ref miss, ref fOpen, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss);
                }

                object authorName = string.Empty;
                // wdCompareTargetCurrent writes the comparison into doc1 itself, which is why doc1
                // is the document saved as the diff.
                object compareTarget = WdCompareTarget.wdCompareTargetCurrent;
                // With conversion the diff is saved in .doc format; otherwise the format argument
                // is Missing and Word chooses.
                object saveFormat = convert ? oSaveFormat : miss;
                object detectFormat = true;
                object ignoreAllComparisonWarnings = true;
                doc1.Compare(convert ? (string)compPath2 : curVersion, ref authorName, ref compareTarget, ref detectFormat, ref ignoreAllComparisonWarnings, ref miss, ref miss, ref miss);
                doc1.SaveAs(ref diffPath1, ref saveFormat, ref miss, ref miss, ref fOpen);
                doc1.Close(ref fOpen, ref miss, ref miss);
            }
            finally
            {
                if (app != null)
                {
                    // Quits without saving even when Open, SaveAs or Compare threw, so the hidden
                    // instance does not stay running.
                    app.Quit(ref fOpen, ref miss, ref miss);
                }
            }

            // A separate visible instance shows the result. It is not quit here, so it stays open
            // until the user closes it.
            ApplicationClass appWordComparisonView = new ApplicationClass()
            {
                Visible = true,
            };
            
            // Takes over the window state of the hosting Word, for example maximized.
            appWordComparisonView.WindowState = application.WindowState;

            Microsoft.Office.Interop.Word.Document wordComparisonViewInstance = appWordComparisonView.Documents.Open(ref diffPath1, ref miss, ref fVisible, ref fOpen, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss);
            appWordComparisonView.ShowMe();
            wordComparisonViewInstance.ActiveWindow.SetFocus();
            wordComparisonViewInstance.Application.Activate();
            // The window is pushed to the foreground only when a non-zero handle is found for its
            // caption.
            IntPtr winHandle = GetWindowHandleFromCaptain(wordComparisonViewInstance.ActiveWindow.Caption);
            if (winHandle != IntPtr.Zero)
            {
                SystemMethod.SetForegroundWindow(winHandle);
            }
        }

        /// <summary>
        /// Opens path in a new visible Word instance, with every open option left at Word's
        /// default.
        /// </summary>
        protected override void OpenDocumentInNewWindow(string path)
        {
            ApplicationClass app = new ApplicationClass()
            {
                Visible = true,
            };
            
            app.WindowState = application.WindowState;
            Microsoft.Office.Interop.Word.Documents docs = app.Documents;

            Microsoft.Office.Interop.Word.Document doc;
            object filename = path;
            object confirmConversions = Type.Missing;
            object readOnly = Type.Missing;
            object addToRecentFiles = Type.Missing;
            object passwordDocument = Type.Missing;
            object passwordTemplate = Type.Missing;
            object revert = Type.Missing;
            object writePasswordDocument = Type.Missing;
            object writePasswordTemplate = Type.Missing;
            object format = Type.Missing;
            object encoding = Type.Missing;
            object visible = Type.Missing;
            object openAndRepair = Type.Missing;
            object documentDirection = Type.Missing;
            object noEncodingDialog = Type.Missing;
            doc = docs.Open(ref filename,
                ref confirmConversions, ref readOnly,
                ref addToRecentFiles, ref passwordDocument,
                ref passwordTemplate, ref revert,
                ref writePasswordDocument,
                ref writePasswordTemplate, ref format,
                ref encoding, ref visible, ref openAndRepair,
                ref documentDirection, ref noEncodingDialog);

            // The opened document is added to the recent-files list of the hosting application,
            // not of the new instance.
            Microsoft.Office.Interop.Word.RecentFiles recentFiles = application.RecentFiles;
            object fileName = doc;
            object missingWithName = Missing.Value;
            recentFiles.Add(ref fileName, ref missingWithName);

            app.ShowMe();
            doc.ActiveWindow.SetFocus();
            doc.Application.Activate();
            IntPtr winHandle = GetWindowHandleFromCaptain(doc.ActiveWindow.Caption);
            if (winHandle != IntPtr.Zero)
            {
                SystemMethod.SetForegroundWindow(winHandle);
            }
        }

        protected override List<DocumentSaveType> GetSupportedSaveTypes()
        {
            // Built once per instance and reused afterwards, so every caller gets the same list
            // object.
            if (this.copyTypeList != null)
            {
                return this.copyTypeList;
            }

            var supportedFileFormats = GetSupportedFileFormats();
            var docSaveTypeList = new List<DocumentSaveType>();

            foreach (var supportedFileFormat in supportedFileFormats)
            {
                // One entry per supported format, in table order; the flag passed as the second
                // argument is true only for ".pdf".
                docSaveTypeList.Add(DocumentSaveType.GetFromExtension(supportedFileFormat.Key, supportedFileFormat.Key == ".pdf"));
            }

            return this.copyTypeList = docSaveTypeList;
        }

        protected override string GetDefaultSaveExtension()
        {
            // Maps Word's DefaultSaveFormat string to an extension. An empty setting maps to
            // ".docx", and any value not listed yields an empty string.
            switch (this.application.DefaultSaveFormat)
            {
                case "":
                    return ".docx";
                case "Template":
                    return ".dotx";
                case "Doc":
                    return ".doc";
                case "Dot":
                    return ".dot";
                case "Rtf":
                    return ".rtf";
                case "MacroEnabledDocument":
                    return ".docm";
                case "MacroEnabledTemplate":
                    return ".dotm";
                default:
                    return string.Empty;
            }
        }

        protected override List<KeyValuePair<string, object>> GetSupportedFileFormats()
        {
            // Extension to WdSaveFormat table with eight rows. Its keys drive
            // GetSupportedSaveTypes, so a row added here also becomes a save type.
            return new List<KeyValuePair<string, object>>
            {
                new KeyValuePair<string, object>(".docx", WdSaveFormat.wdFormatDocumentDefault),
                new KeyValuePair<string, object>(".dotx", WdSaveFormat.wdFormatXMLTemplate),
                new KeyValuePair<string, object>(".doc", WdSaveFormat.wdFormatDocument),
                new KeyValuePair<string, object>(".dot", WdSaveFormat.wdFormatTemplate),
                new KeyValuePair<string, object>(".rtf", WdSaveFormat.wdFormatRTF),
                new KeyValuePair<string, object>(".docm", WdSaveFormat.wdFormatXMLDocumentMacroEnabled),
                new KeyValuePair<string, object>(".dotm", WdSaveFormat.wdFormatXMLTemplateMacroEnabled),
                new KeyValuePair<string, object>(".pdf", WdSaveFormat.wdFormatPDF),
            };
        }

        protected override void WordDocumentOpenCore(Document doc)
        {
            DocIdentity docId;
            // The found flag is ignored: an untracked document passes the out default to
            // OpenOfficeDoc, and the id it returns is stored for the document either way.
            this.docCollection.TryGetWordDocumentId(doc, out docId);
            docId = TaskProvider.OpenOfficeDoc(docId, doc.FullName, doc.ReadOnly);
            this.docCollection.AddWordDocument(doc, docId);
            // Ribbon state is refreshed only when TaskProvider.IsObnevioDoc accepts the opened
            // document's id.
            if (TaskProvider.IsObnevioDoc(docId))
            {
                this.OnUpdateWordUI();
            } 
        }

        protected override void WordDocumentBeforeCloseCore(Document doc, ref bool cancel)
        {
            DocIdentity docId;
            // Documents that are not tracked skip all of this and close normally.
            if (this.docCollection.TryGetWordDocumentId(doc, out docId))
            {
                // Evaluated before CloseOfficeDoc runs, so the choice below depends on the
                // document's status from before the close step.
                bool isObnevioDoc = TaskProvider.IsObnevioDoc(docId);
                // CloseOfficeDoc receives the supported save types and whether the document
                // changed, and returns whether the close may proceed; a false result cancels
                // Word's close.
                cancel = !(TaskProvider.CloseOfficeDoc(docId, doc.FullName, this.GetSupportedSaveTypes(), this.IsWordDocumentChanged(doc)));
                if (!cancel)
                {
                    if (isObnevioDoc)
                    {
                        // Marking the document as saved stops Word from asking to save it again
                        // during this close.
                        doc.Saved = true;
                    }

                    // Only a close that goes ahead removes the document from tracking; a cancelled
                    // close leaves it registered.
                    this.docCollection.RemoveWordDocument(doc);
                }
            }
        }

        protected override void WordWindowActivateCore(Document doc, Window wn)
        {
            this.OnUpdateWordUI();
            // The document may be null here, in which case an empty name is logged.
            string docName = doc?.Name ?? string.Empty;
            EventLogger.TraceDebug("The Word document ['{0}'] is activated.", docName);
        }

        protected override void HandleDebugInformation()
        {
            using (var aboutOfficeIntegration = new UI.AboutOfficeIntegration())
            {
                aboutOfficeIntegration.ShowDialog();
            }
        }

        /// <summary>
        /// Only the four Word document and template formats can be opened, fewer than the eight
        /// save formats.
        /// </summary>
        public override List<DocumentSaveType> GetSupportedOpenTypes()
        {
            return new List<DocumentSaveType>
            {
                new DocumentSaveType{ Extension = ".docx", Application = "application/vnd.openxmlformats-officedocument.wordprocessingml.document", Description = "Word Document" },
                new DocumentSaveType{ Extension = ".dotx", Application = "application/vnd.openxmlformats-officedocument.wordprocessingml.template", Description = "Word Template" },
                new DocumentSaveType{ Extension = ".doc", Application = "application/msword", Description = "Word 97-2003 Document" },
                new DocumentSaveType{ Extension = ".dot", Application = "application/msword", Description = "Word 97-2003 Template" },
            };
        }

        private static string GetControlIdOfCustomProperty(string definitionId)
        {
            return PrefixCustomPropertyButton + definitionId;
        }

        private static bool IsControlIdOfCustomProperty(string ctrlId)
        {
            if (string.IsNullOrEmpty(ctrlId))
            {
                return false;
            }

            return ctrlId.StartsWith(PrefixCustomPropertyButton) && ctrlId != PrefixCustomPropertyButton;
        }

        /// <summary>
        /// Try to get the definition Id from the customized property control Id.
        /// </summary>
        /// <param name="ctrlId">The customized property control id.</param>
        /// <param name="customPropertyId">The definition Id.</param>
        /// <returns>Return true when success.</returns>
        private static bool TryGetCustomPropertyId(string ctrlId, out string customPropertyId)
        {
            // Example: "cpButton42" gives "42" and true; "cpButton" alone, an empty string or null
            // gives null and false.
            if (!string.IsNullOrEmpty(ctrlId) && ctrlId.StartsWith(PrefixCustomPropertyButton) && ctrlId != PrefixCustomPropertyButton)
            {
                customPropertyId = ctrlId.Substring(PrefixCustomPropertyButton.Length);
                return true;
            }
            customPropertyId = null;
            return false;
        }

        /// <summary>
        /// Builds the XML for the dynamic tokens menu from the active document's available custom
        /// properties. It returns null when the active document is not tracked.
        /// </summary>
        private string GetInsertMenuContent()
        {
            Document doc = this.GetActiveDocument();
            DocIdentity docId;
            if (this.docCollection.TryGetWordDocumentId(doc, out docId))
            {
                var customProperties = TaskProvider.GetAvailableCustomProperties(docId, true);

                StringBuilder builder = new StringBuilder(256);
                // Root element of a ribbon dynamic menu. Every button added names Action as its
                // handler, so a click arrives at Action with that button's id.
                builder.Append("<menu xmlns=\"http://schemas.microsoft.com/office/2006/01/customui\">");
                foreach (var customProperty in customProperties)
                {
                    // Name and description come from property data and are XML-escaped. The
                    // description fills both the description and the supertip attributes through
                    // placeholder 2.
                    string content = string.Format(CultureInfo.InvariantCulture, "<button id=\"{0}\" label=\"{1}\" description=\"{2}\" onAction=\"Action\" supertip=\"{2}\" />",
                        GetControlIdOfCustomProperty(customProperty.Id),
                        System.Security.SecurityElement.Escape(customProperty.Name),
                        System.Security.SecurityElement.Escape(customProperty.Description));
                    builder.Append(content);
                }
                // Trailing "allTokensButton" entry, which Action handles by passing a null
                // property id.
                builder.Append(string.Format(CultureInfo.InvariantCulture, "<button id=\"{0}\" label=\"{1}\" description=\"{2}\" onAction=\"Action\" supertip=\"{2}\" />", "allTokensButton", "...", Resource.Properties.Resources.CustomProperty_Captain));
                builder.Append("</menu>");
                return builder.ToString();
            }

            return null;
        }
        #region UI Handler

        /// <summary>
        /// Stores uiID in the shared controlId and returns this instance, so the ribbon's next
        /// callback on the result answers for uiID.
        /// </summary>
        public ILfRibbonOperation GetOperation(string uiID)
        {
            this.controlId = uiID;
            return this;
        }

        public string GetContent()
        {
            // For the save menu, the current-document variant is used only when
            // IsCurrentDocFromObnevio holds; otherwise the break falls through to the general menu
            // below. Unknown ids return null.
            switch (this.controlId)
            {
                case "saveToLFDynamicMenuButton":
                    if (this.IsCurrentDocFromObnevio())
                    {
                        return GetCustomUI("WordMenuContentCurrentDocFromLF.xml");
                    }

                    break;
                case "tokensContentMenu":
                    return GetInsertMenuContent();
                default:
                    return null;
            }

            return GetCustomUI("WordMenuContent.xml");
        }

        public string GetDescription()
        {
            return null;
        }

        public bool GetEnabled()
        {
            // Only the listed controls can be enabled. An unknown id, or any exception, which is
            // logged, leaves the control disabled.
            try
            {
                switch (this.controlId)
                {
                    case "checkOutButton":
                        return this.CanCurrentDocBeCheckedOut();
                    case "checkInButton":
                        return this.CanCurrentDocBeCheckedIn();
                    case "undoCheckOutButton":
                        return this.CanCurrentDocCheckOutBeUndone();
                    case "commentButton":
                        return this.CanCurrentDocVersionCommentBeEdited();
                    case "metadataButton":
                        return this.CanCurrentDocMetadataBeModified();
                    case "saveMenuButton":
                        return this.CanCurrentDocBeOverritten();
                    case "saveAsNewVerMenuButton":
                        return this.CanCurrentDocBeSavedAsNewVersion();
                    case "saveAsNewDocMenuButton":
                        return this.CanCurrentDocBeSavedAsNewDocument();
                    case "saveAsNewInLnkGrpMenuButton":
                        return this.CanCurrentDocBeSavedAsNewInLinkGroup();
                    case "updateTokenButton":
                        return this.CanUpdateCustomProperty();
                    case "tokensContentMenu":
                        return CanInsertCustomProperty();
                    case "debugButton":
                        return true;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        public object GetImage()
        {
            try
            {
                // Some controls share an icon, for example saveToLFButton and
                // saveAsNewDocMenuButton. Unknown ids and failures, which are logged, give null,
                // so no image is shown.
                switch (this.controlId)
                {
                    case "saveToLFDynamicMenuButton":
                        return PictureConverter.GetImage(ButtonIcons.SaveInLF);
                    case "checkOutButton":
                        return PictureConverter.GetImage(ButtonIcons.CheckOut);
                    case "checkInButton":
                        return PictureConverter.GetImage(ButtonIcons.CheckIn);
                    case "undoCheckOutButton":
                        return PictureConverter.GetImage(ButtonIcons.UndoCheckOut);
                    case "commentButton":
                        return PictureConverter.GetImage(ButtonIcons.Comment);
                    case "metadataButton":
                        return PictureConverter.GetImage(ButtonIcons.Metadata);
                    case "saveToLFButton":
                    case "saveAsNewDocMenuButton":
                        return PictureConverter.GetImage(ButtonIcons.SaveAsNewDocumentInLF);
                    case "helpMenu":
                    case "helpContentButton":
                        return PictureConverter.GetImage(ButtonIcons.OnlineDocumentation);
                    case "lfwebSiteButton":
                        return PictureConverter.GetImage(ButtonIcons.ObnevioWebSite);
                    case "lfsupportButton":
                        return PictureConverter.GetImage(ButtonIcons.ObnevioSupportSite);
                    case "updateTokenButton":
                        return PictureConverter.GetImage(ButtonIcons.UpdateTokens);
                    case "tokensContentMenu":
                        return PictureConverter.GetImage(ButtonIcons.ObnevioTokens);
                    case "debugButton":
                        return PictureConverter.GetImage(ButtonIcons.Debug);
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return null;
        }

        public string GetLabel()
        {
            // Groups and their buttons share labels, such as commentGroup and commentButton;
            // unknown ids return null.
            switch (this.controlId)
            {
                case "saveToLFDynamicMenuButton":
                    return Resource.Properties.Resources.RES12031;
                case "obnevioPluginTab":
                    // With this class's "Word 2013" caption the tab label comes back in its
                    // upper-case form.
                    return this.ApplicationCaption.Contains("2013") ? "OBNEVIO" : "Obnevio";
                case "saveToLFGroup":
                    return Resource.Properties.Resources.RES13508;
                case "checkOutButton":
                    return Resource.Properties.Resources.RES12043;
                case "checkInButton":
                    return Resource.Properties.Resources.RES12041;
                case "undoCheckOutButton":
                    return Resource.Properties.Resources.RES12029;
                case "commentGroup":
                case "commentButton":
                    return Resource.Properties.Resources.RES13605;
                case "metadataGroup":
                case "metadataButton":
                    return Resource.Properties.Resources.RES13505;
                case "saveMenuButton":
                    return Resource.Properties.Resources.OverwriteDocument_Option;
                case "saveAsNewVerMenuButton":
                    return Resource.Properties.Resources.RES13610;
                case "saveAsNewDocMenuButton":
                case "saveToLFButton":
                    return Resource.Properties.Resources.RES13611;
                case "saveAsNewInLnkGrpMenuButton":
                    return Resource.Properties.Resources.RES13612;
                case "helpGroup":
                case "helpMenu":
                    return Resource.Properties.Resources.RES12074;
                case "helpContentButton":
                    return Resource.Properties.Resources.Office_Integration_Help_Content;
                case "lfwebSiteButton":
                    return Resource.Properties.Resources.Obnevio_Web_Site;
                case "lfsupportButton":
                    return Resource.Properties.Resources.Obnevio_Support_Site;
                case "aboutButton":
                    return Resource.Properties.Resources.About_Office_Integration;
                case "quickPartsGroup":
                    return Resource.Properties.Resources.Ribbon_Quick_Parts;
                case "tokensContentMenu":
                    return Resource.Properties.Resources.Ribbon_Obnevio_Tokens;
                case "updateTokenButton":
                    return Resource.Properties.Resources.Ribbon_Update_Tokens;
                case "debugGroup":
                case "debugButton":
                    return "Debug";
                default:
                    break;
            }
            return null;
        }

        public string GetSupertip()
        {
            // The check-out, check-in and undo-check-out buttons share one supertip; unknown ids
            // return null.
            switch (this.controlId)
            {
                case "saveToLFDynamicMenuButton":
                    return Resource.Properties.Resources.RES13501;
                case "checkOutButton":
                case "checkInButton":
                case "undoCheckOutButton":
                    return Resource.Properties.Resources.RES12031;
                case "commentButton":
                    return Resource.Properties.Resources.RES13606;
                case "metadataButton":
                    return Resource.Properties.Resources.RES13506;
                case "helpMenu":
                    return Resource.Properties.Resources.RES12074;
                case "helpContentButton":
                    return Resource.Properties.Resources.Office_Integration_Help_Content;
                case "lfwebSiteButton":
                    return Resource.Properties.Resources.Obnevio_Web_Site;
                case "lfsupportButton":
                    return Resource.Properties.Resources.Obnevio_Support_Site;
                case "aboutButton":
                    return Resource.Properties.Resources.About_Office_Integration;
                case "debugButton":
                    return "Debug";
                default:
                    break;
            }
            return null;
        }

        public bool GetVisible()
        {
            try
            {
                // Only saveAsNewInLnkGrpMenuButton can become visible, and only while the current
                // document can be saved into its link group. Every other id, and any exception,
                // yields false.
                if (this.controlId == "saveAsNewInLnkGrpMenuButton")
                {
                    return this.CanCurrentDocBeSavedAsNewInLinkGroup();
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        public void Action()
        {
            // Runs the handler for the stored control id. Exceptions are logged and not passed
            // back to the ribbon.
            try
            {
                switch (this.controlId)
                {
                    case "saveToLFButton":
                        this.HandleSaveToLF();
                        break;
                    case "checkOutButton":
                        this.HandleCheckOutFromLF();
                        break;
                    case "checkInButton":
                        this.HandleCheckInToLF();
                        break;
                    case "undoCheckOutButton":
                        this.HandleUndoCheckOutFromLF();
                        break;
                    case "commentButton":
                        this.HandleLFVersionComments();
                        break;
                    case "metadataButton":
                        this.HandleLFMetadata();
                        break;
                    case "saveMenuButton":
                        this.HandleOverwrite();
                        break;
                    case "saveAsNewVerMenuButton":
                        this.HandleSaveAsNewLFVersion();
                        break;
                    case "saveAsNewDocMenuButton":
                        this.HandleSaveAsNewLFDoc();
                        break;
                    case "saveAsNewInLnkGrpMenuButton":
                        this.HandleSaveAsNewInEvsaTroGroup();
                        break;
                    case "helpContentButton":
                        WebsiteUtil.GotoWebSite(OPWebsites.OnlineDocumentation);
                        break;
                    case "lfwebSiteButton":
                        WebsiteUtil.GotoWebSite(OPWebsites.ObnevioWebSite);
                        break;
                    case "lfsupportButton":
                        WebsiteUtil.GotoWebSite(OPWebsites.ObnevioSupportSite);
                        break;
                    case "aboutButton":
                        this.HandleAboutInformation();
                        break;
                    case "updateTokenButton":
                        this.HandleRefreshCustomProperty();
                        break;
                    case "allTokensButton":
                        this.HandleCustomProperty(null);
                        break;
                    case "debugButton":
                        this.HandleDebugInformation();
                        break;
                    default:
                        // Any other id is tried as a generated custom-property button; an id that
                        // fails the prefix check does nothing.
                        String customPropertyId = null;
                        if (TryGetCustomPropertyId(this.controlId, out customPropertyId))
                        {
                            this.HandleCustomProperty(customPropertyId);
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
    }
}
