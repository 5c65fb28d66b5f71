/*
 * Connects Word events and ribbon callbacks to the plugin's document tasks. The ribbon first calls
 * GetOperation with a control id. That id is stored in the shared controlId field, and the same
 * instance is returned, so the GetLabel, GetEnabled, GetImage, GetContent and Action calls that
 * follow all switch on the id set by the most recent GetOperation call. Opening a document
 * registers it in docCollection through taskProvider. Closing a tracked document asks taskProvider
 * whether the close may go ahead, and unregisters it when it does. Version comparison runs in a
 * hidden Word instance, and the marked-up result is then shown in a separate visible instance.
 * Save types are built from the extension-to-format table on first use and cached.
 */
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Operation.Base;
using Obnevio.OfficePlugin.Resource.Error;
using Obnevio.OfficePlugin.Resource.Properties;
using Obnevio.OfficePlugin.UI;

namespace Obnevio.OfficePlugin.Operation.ComponentModel.Word
{
    /// <summary>
    /// The base class of operation for handling Word event.
    /// </summary>
    abstract class WordOperationBaseEx : WordOperationBase, IOperation, IOperationCollection
    {
        #region constance
        /// <summary>
        /// Prefix of the ribbon control ids generated for custom-property buttons; the rest of the
        /// id is the property definition id, so definition "7" becomes "cpButton7".
        /// </summary>
        private const string PrefixCustomPropertyButton = "cpButton";
        #endregion

        #region fields
        /// <summary>
        /// Null until the first GetSupportedSaveTypes call fills it; nothing in this class clears
        /// it afterwards, so the list is built once per instance.
        /// </summary>
        private List<DocumentSaveType> copyTypeList;
        #endregion

        #region protected methods

        protected WordOperationBaseEx(Microsoft.Office.Interop.Word.Application application)
            : base(application)
        {
        }

        /// <summary>
        /// Reads an embedded resource whose name comes from GetManifestResourceNames, so the name
        /// exists; the reader is disposed by the using block once the whole text is read.
        /// </summary>
        private static string ReadResource(Assembly assembly, string resourceName)
        {
            using (var reader = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Manifest resource names carry a namespace prefix, so a match is made by suffix. Every
        /// name ending in id qualifies, and the first one in the order GetManifestResourceNames
        /// returns wins. The result is null when no name matches.
        /// </summary>
        private static string GetCustomUI(string id)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string[] resourceNames = executingAssembly.GetManifestResourceNames();
            return resourceNames
                .Where(resourceName => resourceName.EndsWith(id))
                .Select(resourceName => ReadResource(executingAssembly, resourceName))
                .FirstOrDefault();
        }

        /// <summary>
        /// Ribbon XML for the Word tab, taken from the embedded resource whose name ends in
        /// WordRibbon.xml.
        /// </summary>
        public static string GetCustomUI()
        {
            return GetCustomUI("WordRibbon.xml");
        }

        /// <summary>
        /// Provides additional processing for the user interface of the Microsoft Office application
        /// with a chance to execute custom user processes.
        /// </summary>
        protected override void OnUpdateWordUI()
        {
            // Subscribers are notified before the repaint, so any ribbon state they change is
            // drawn by the same refresh.
            if (WordUIUpdated != null)
            {
                this.WordUIUpdated(this, EventArgs.Empty);
            }
            // With no document window open there is nothing to repaint, so ScreenRefresh is only
            // called when ActiveWindow is set.
            if (this.application.ActiveWindow != null)
            {
                this.application.ScreenRefresh();
            }
        }

        /// <summary>
        /// Compares two saved files in a hidden Word instance, so the user's own instance and its
        /// open documents are left alone. The marked-up result is written to diffPath, or to a .doc
        /// variant of it when the documents are signed. The result is then opened read-only in a
        /// new visible instance.
        /// </summary>
        protected override void CompareVersionChanges(
            string prevVersion, string curVersion, string diffPath)
        {
            // Declared outside the try so the finally block can quit the hidden instance even when
            // opening, converting or comparing throws.
            Microsoft.Office.Interop.Word.Application tmp = null;

            object oCurVersion = curVersion;
            object oPrevVersion = prevVersion;
            object oDiffPath = diffPath;

            object oFalse = false;
            object oTrue = true;
            object missing = Missing.Value;
            bool needConvert = false;

            object oCurConvertVersion = null;
            object oPrevConvertVersion = null;
            // Used only in the signed-document branch, where both versions are converted to the
            // binary .doc format before comparing.
            object saveFormat = WdSaveFormat.wdFormatDocument;

            try
            {
                tmp = new Microsoft.Office.Interop.Word.ApplicationClass();
                tmp.Visible = false;
                Microsoft.Office.Interop.Word.Documents docs = tmp.Documents;

                // The fourth Open argument is AddToRecentFiles, set to false so the files opened
                // for the comparison do not appear in the user's recent list.
                Document prevDoc =
                    docs.Open(ref oPrevVersion, ref missing, ref missing,
                        ref oFalse, ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing, ref missing, ref missing);

                Document curDoc =
                    docs.Open(ref oCurVersion, ref missing, ref missing,
                        ref oFalse, ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing, ref missing, ref missing);

                var format = prevDoc.SaveFormat;

                // a document signed by word application 2007 can not be compared when saving as .doc format due to the incompatibility
                if (prevDoc.Signatures.Count > 0 || curDoc.Signatures.Count > 0)
                {
                    // Conversion only happens when both paths contain a dot; otherwise the signed
                    // originals are compared unchanged. For "C:\t\v1.docx" the copy becomes
                    // "C:\t\v1_conv.doc". In this branch diffPath must also contain a dot, or the
                    // Substring at the diff path receives -1 and throws.
                    if (prevVersion.IndexOf('.') != -1 && curVersion.IndexOf('.') != -1)
                    {
                        oPrevConvertVersion = prevVersion.Substring(0, prevVersion.LastIndexOf('.')) + "_conv.doc";
                        oCurConvertVersion = curVersion.Substring(0, curVersion.LastIndexOf('.')) + "_conv.doc";
                        prevDoc.SaveAs(ref oPrevConvertVersion, ref saveFormat,
                                        ref missing, ref missing, ref missing,
                                        ref missing, ref missing, ref missing,
                                        ref missing, ref missing, ref missing,
                                        ref missing, ref missing, ref missing,
                                        ref missing, ref missing);
                        curDoc.SaveAs(ref oCurConvertVersion, ref saveFormat,
                                        ref missing, ref missing, ref missing,
                                        ref missing, ref missing, ref missing,
                                        ref missing, ref missing, ref missing,
                                        ref missing, ref missing, ref missing,
                                        ref missing, ref missing);
                        // The diff path takes the .doc extension to match the converted inputs,
                        // e.g. "C:\t\diff.docx" becomes "C:\t\diff.doc".
                        oDiffPath = diffPath.Substring(0, diffPath.LastIndexOf('.')) + ".doc";
                        needConvert = true;
                    }
                }

                // Compare takes the current version by file name, so only prevDoc has to stay
                // open; curDoc is closed without saving (SaveChanges false).
                curDoc.Close(ref oFalse, ref missing, ref missing);               

                // prevDoc is still the signed original here, so it is closed and reopened from its
                // converted copy before Compare runs on it.
                if (needConvert)
                {
                    prevDoc.Close(ref oFalse, ref missing, ref missing);
                    prevDoc = docs.Open(ref oPrevConvertVersion, ref missing, ref missing,
                        ref oFalse, ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing, ref missing, ref missing);
                }

                object author = "";
                // wdCompareTargetCurrent writes the revision marks into prevDoc itself, which is
                // why prevDoc, not a new document, is saved to oDiffPath below.
                object compareTarget = WdCompareTarget.wdCompareTargetCurrent;
                object detectFormatChanges = true;
                // When no conversion happened, FileFormat is left Missing so SaveAs uses Word's
                // own choice. When converting, the diff is saved as .doc to match its path.
                object oSaveFormat = needConvert ? saveFormat : missing;
                object ignoreAllComparisonWarnings = true;
                object addToRecentFiles = true;
                // The compare target is the converted copy when signatures forced conversion, and
                // the caller's current-version path otherwise.
                prevDoc.Compare(needConvert ? (string)oCurConvertVersion : curVersion, ref author, ref compareTarget, ref detectFormatChanges,
                                    ref ignoreAllComparisonWarnings, ref addToRecentFiles, ref missing, ref missing);
                // The fifth SaveAs argument is AddToRecentFiles, set to false so the diff file is
                // kept out of the recent list.
                prevDoc.SaveAs(ref oDiffPath, ref oSaveFormat, ref missing,
                                ref missing, ref oFalse, ref missing,
                                ref missing, ref missing, ref missing,
                                ref missing, ref missing, ref missing,
                                ref missing, ref missing, ref missing, ref missing);
                
                // Closed without saving, since the diff is already on disk at oDiffPath; the
                // finally block then quits the hidden instance.
                prevDoc.Close(ref oFalse, ref missing, ref missing);
            }
            finally
            {
                if (tmp != null)
                {
                    // Quit with SaveChanges false, so nothing left open in the hidden instance is
                    // saved, whether or not the try block finished.
                    tmp.Quit(ref oFalse, ref missing, ref missing);
                }
            }

            // Runs only after the hidden instance has quit. The diff opens in its own visible
            // instance using the host window's state, read-only (third Open argument true) and not
            // added to recent files.
            Microsoft.Office.Interop.Word.Application newApp = new Microsoft.Office.Interop.Word.ApplicationClass();
            newApp.Visible = true;
            newApp.WindowState = application.WindowState;
            Microsoft.Office.Interop.Word.Documents newDocs = newApp.Documents;
            Microsoft.Office.Interop.Word.Document newCompariedDoc = newDocs.Open(
                    ref oDiffPath, ref missing, ref oTrue, ref oFalse, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            newApp.ShowMe();
            // Top
            newCompariedDoc.ActiveWindow.SetFocus();
            newCompariedDoc.Application.Activate();

            // Word will open Word differece document in foreground forcefully, we set the difference window on top 
            var handle = GetWindowHandleFromCaptain(newCompariedDoc.ActiveWindow.Caption);
            // The foreground call is made only when a non-zero handle comes back for the diff
            // window's caption.
            if (handle != IntPtr.Zero)
            {
                Obnevio.OfficePlugin.Base.Utility.SystemMethod.SetForegroundWindow(handle);
            }
        }

        /// <summary>
        /// Opens path in a fresh visible Word instance with default Open options, so the document
        /// is editable and added to recent files as Word decides. The window is then raised the
        /// same way as the comparison result.
        /// </summary>
        protected override void OpenDocumentInNewWindow(string path)
        {
            Microsoft.Office.Interop.Word.Application newApp = new Microsoft.Office.Interop.Word.ApplicationClass();
            newApp.Visible = true;
            newApp.WindowState = application.WindowState;
            Microsoft.Office.Interop.Word.Documents newDocs = newApp.Documents;
            object oPath = path;
            object missing = Missing.Value;
            Microsoft.Office.Interop.Word.Document newCompariedDoc = newDocs.Open(
                    ref oPath, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            newApp.ShowMe();
            // Top
            newCompariedDoc.ActiveWindow.SetFocus();
            newCompariedDoc.Application.Activate();
            var handle = GetWindowHandleFromCaptain(newCompariedDoc.ActiveWindow.Caption);
            if (handle != IntPtr.Zero)
            {
                Obnevio.OfficePlugin.Base.Utility.SystemMethod.SetForegroundWindow(handle);
            }
        }

        /// <summary>
        /// Each entry of GetSupportedFileFormats becomes a save type in table order, and only
        /// ".pdf" passes true as the second argument to GetFromExtension. The cached list object
        /// itself is returned, so a caller that changes it changes what every later call sees.
        /// </summary>
        protected override List<DocumentSaveType> GetSupportedSaveTypes()
        {
            if (this.copyTypeList != null)
            {
                return this.copyTypeList;
            }

            var formats = GetSupportedFileFormats();
            var result = new List<DocumentSaveType>();

            foreach (var kvp in formats)
            {
                result.Add(DocumentSaveType.GetFromExtension(kvp.Key, kvp.Key == ".pdf"));
            }

            this.copyTypeList = result;

            return this.copyTypeList;
        }

        /// <summary>
        /// Translates Word's DefaultSaveFormat name into an extension. The empty name maps to
        /// ".docx", and any name not listed, such as an external converter's, yields "".
        /// </summary>
        protected override string GetDefaultSaveExtension()
        {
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
                    return "";
            }
        }

        /// <summary>
        /// Extension-to-WdSaveFormat pairs, eight in all. Their order decides the order of the
        /// cached save-type list.
        /// </summary>
        protected override List<KeyValuePair<string, object>> GetSupportedFileFormats()
        {
            return new List<KeyValuePair<string, object>>()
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

        /// <summary>
        /// The found flag of TryGetWordDocumentId is ignored. An untracked document passes whatever
        /// id the out parameter holds to OpenOfficeDoc, and the id OpenOfficeDoc returns is the one
        /// stored for the document.
        /// </summary>
        protected override void WordDocumentOpenCore(Microsoft.Office.Interop.Word.Document doc)
        {
            DocIdentity wordDocId;
            this.docCollection.TryGetWordDocumentId(doc, out wordDocId);

            wordDocId = taskProvider.OpenOfficeDoc(wordDocId, doc.FullName, doc.ReadOnly);
            this.docCollection.AddWordDocument(doc, wordDocId);
            // The ribbon is refreshed only for documents taskProvider recognises as its own, so
            // their buttons reflect the newly opened state.
            if (taskProvider.IsObnevioDoc(wordDocId))
            {                
                OnUpdateWordUI(); // to update UI for any case (e.g. New - Edit - Save)                   
            }
        }

        /// <summary>
        /// Only documents registered in docCollection are handled; an untracked document leaves
        /// cancel as Word passed it.
        /// </summary>
        protected override void WordDocumentBeforeCloseCore(Microsoft.Office.Interop.Word.Document doc, ref bool cancel)
        {
            DocIdentity wordDocId;
            if (this.docCollection.TryGetWordDocumentId(doc, out wordDocId))
            {
                // Recorded before CloseOfficeDoc runs and used afterwards to decide whether to
                // mark the document saved.
                bool isLFDoc = this.taskProvider.IsObnevioDoc(wordDocId);

                // CloseOfficeDoc receives the save types and the current change state, and its
                // false result cancels Word's close.
                cancel = !this.taskProvider.CloseOfficeDoc(wordDocId, doc.FullName, this.GetSupportedSaveTypes(), IsWordDocumentChanged(doc));
                if (!cancel)
                {
                    if (isLFDoc)
                    {
                        // Marking the document saved stops Word from raising its own save prompt
                        // for a document the plugin has already handled.
                        doc.Saved = true;
                    }
                    // A cancelled close keeps the document registered, so a later close attempt
                    // still finds its id.
                    this.docCollection.RemoveWordDocument(doc);
                }
            }
        }

        /// <summary>
        /// Each window activation refreshes the ribbon so button states follow the newly active
        /// document. A null doc is logged with an empty name.
        /// </summary>
        protected override void WordWindowActivateCore(Microsoft.Office.Interop.Word.Document doc, Microsoft.Office.Interop.Word.Window wn)
        {
            OnUpdateWordUI();
            string caption = (doc != null ? doc.Name : string.Empty);
            EventLogger.TraceDebug("The Word document ['{0}'] is activated.", caption);
        }

        /// <summary>
        /// Shows the dialog modally; the using block disposes it once the dialog is closed.
        /// </summary>
        protected override void HandleDebugInformation()
        {
            using (var d = new AboutOfficeIntegration())
            {
                d.ShowDialog();
            }
        }

        /// <summary>
        /// A new list is built on each call, and it holds only the four Word document and template
        /// types. Unlike the save types, it leaves out .rtf, the macro-enabled formats and .pdf.
        /// </summary>
        public override List<DocumentSaveType> GetSupportedOpenTypes()
        {
            var supportedOpenTypes = new List<DocumentSaveType>()
            {
                new DocumentSaveType()
                {
                    Extension = ".docx",
                    Application = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
                    Description = "Word Document"
                },
                new DocumentSaveType()
                {                    
                    Extension = ".dotx",
                    Application = "application/vnd.openxmlformats-officedocument.wordprocessingml.template",
                    Description = "Word Template"
                },
                new DocumentSaveType()
                {                    
                    Extension = ".doc",
                    Application = "application/msword",
                    Description = "Word 97-2003 Document"
                },
                new DocumentSaveType()
                {                    
                    Extension = ".dot",
                    Application = "application/msword",
                    Description = "Word 97-2003 Template"
                },
            };

            return supportedOpenTypes;
        }
        #endregion

        #region privileted methods

        /// <summary>
        /// Builds the ribbon id for a property button, e.g. definition "7" gives "cpButton7";
        /// TryGetCustomPropertyId reverses this.
        /// </summary>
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
            // The bare prefix is rejected, so "cpButton" alone is not a property button while
            // "cpButton7" is.
            return ctrlId.StartsWith(PrefixCustomPropertyButton) && ctrlId != PrefixCustomPropertyButton;
        }

        /// <summary>
        /// Applies the same test as IsControlIdOfCustomProperty and strips the prefix, so
        /// "cpButton7" yields "7". On failure the out value is null.
        /// </summary>
        private static bool TryGetCustomPropertyId(string ctrlId, out string customPropertyId)
        {
            if (!string.IsNullOrEmpty(ctrlId) && ctrlId.StartsWith(PrefixCustomPropertyButton) && ctrlId != PrefixCustomPropertyButton)
            {
                customPropertyId = ctrlId.Substring(PrefixCustomPropertyButton.Length);
                return true;
            }

            customPropertyId = null;
            return false;
        }

        /// <summary>
        /// Builds the dynamic menu XML for tokensContentMenu, returning null when the active
        /// document is not tracked. Each button's onAction is "Action", so a click returns through
        /// GetOperation and Action with the button id. Action's default branch then recovers the
        /// property id from that id.
        /// </summary>
        private string GetInsertMenuContent()
        {
            Document doc = GetActiveDocument();

            DocIdentity docId;
            if (this.docCollection.TryGetWordDocumentId(doc, out docId))
            {
                var availableProperties = this.taskProvider.GetAvailableCustomProperties(docId, true);
                var buffer = new System.Text.StringBuilder(256);
                buffer.Append(@"<menu xmlns=""http://schemas.microsoft.com/office/2006/01/customui"">");

                // Placeholder {2} appears twice, so each property's description serves as both the
                // button description and its supertip.
                const string ButtonContentString = @"<button id=""{0}"" label=""{1}"" description=""{2}"" onAction=""Action"" supertip=""{2}"" />";
                foreach (var d in availableProperties)
                {
                    // Names and descriptions are XML-escaped so that characters such as quotes or
                    // '<' in them keep the menu XML valid.
                    var buttonXmlContent = string.Format(ButtonContentString,
                        GetControlIdOfCustomProperty(d.Id),
                        System.Security.SecurityElement.Escape(d.Name),  // label
                        System.Security.SecurityElement.Escape(d.Description));  // description

                    buffer.Append(buttonXmlContent);
                }
                {
                    // A fixed last entry after the property buttons; Action handles
                    // "allTokensButton" by calling HandleCustomProperty with null.
                    var buttonXmlContent = string.Format(ButtonContentString,
                        "allTokensButton",
                        "...",  // label
                        Resources.CustomProperty_Captain);  // description

                    buffer.Append(buttonXmlContent);
                }


                buffer.Append(@"</menu>");
                return buffer.ToString();
            }

            return null;
        }

        #endregion privileted methods

        #region IOperationCollection

        /// <summary>
        /// The id is kept in a field and the same object is returned. Each getter therefore answers
        /// for the id of the latest call, and this relies on the ribbon calling the getter right
        /// after GetOperation.
        /// </summary>
        public IOperation GetOperation(string uiID)
        {
            this.controlId = uiID;
            return this;
        }

        #endregion

        #region IOperation

        /// <summary>
        /// Empty until the first GetOperation call, so getters called before it fall through to
        /// their default results.
        /// </summary>
        private string controlId = string.Empty;

        /// <summary>
        /// Supplies XML only for the two dynamic menus. The save menu's content depends on whether
        /// the current document came from Obnevio, and every other id gets null.
        /// </summary>
        public string GetContent()
        {
            switch (this.controlId)
            {
                case "saveToLFDynamicMenuButton":
                    if (this.IsCurrentDocFromObnevio())
                    {
                        return GetCustomUI("WordMenuContentCurrentDocFromLF.xml");
                    }
                    else
                    {
                        return GetCustomUI("WordMenuContent.xml");
                    }
                case "tokensContentMenu":
                    return GetInsertMenuContent();
            }
            return null;
        }

        public string GetDescription()
        {
            return null;
        }

        /// <summary>
        /// Ids not listed, and any exception from the checks, give false; the exception is logged,
        /// so a failing check disables the button instead of reaching Office.
        /// </summary>
        public bool GetEnabled()
        {
            try
            {
                switch (this.controlId)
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
                    case "saveAsNewVerMenuButton":
                        return CanCurrentDocBeSavedAsNewVersion();
                    case "saveAsNewDocMenuButton":
                        return CanCurrentDocBeSavedAsNewDocument();
                    case "saveAsNewInLnkGrpMenuButton":
                        return CanCurrentDocBeSavedAsNewInLinkGroup();
                    case "updateTokenButton":
                        return CanUpdateCustomProperty();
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
        /// Unlisted ids and image conversion failures both return null, the failure after being
        /// logged.
        /// </summary>
        public stdole.IPictureDisp GetImage()
        {
            try
            {
                switch (this.controlId)
                {
                    case "saveToLFDynamicMenuButton":
                        return PictureConverter.GetImage(ButtonIcons.Logo);

                    case "checkOutButton":
                        return PictureConverter.GetImage(ButtonIcons.CheckOut);

                    case "checkInButton":
                        return PictureConverter.GetImage(ButtonIcons.CheckIn);

                    case "undoCheckOutButton":
                        return PictureConverter.GetImage(ButtonIcons.UndoCheckOut);

                    case "commentButton":
                        return PictureConverter.GetImage(ButtonIcons.VersionComment);

                    case "metadataButton":
                        return PictureConverter.GetImage(ButtonIcons.Metadata);

                    case "saveAsNewDocMenuButton":
                    case "saveToLFButton":
                        return PictureConverter.GetImage(ButtonIcons.SaveToLF);

                    case "helpMenu":
                    case "helpContentButton":
                        return PictureConverter.GetImage(ButtonIcons.Help);

                    case "lfwebSiteButton":
                        return PictureConverter.GetImage(ButtonIcons.Web);

                    case "lfsupportButton":
                        return PictureConverter.GetImage(ButtonIcons.Support);

                    case "updateTokenButton":
                        return PictureConverter.GetImage(ButtonIcons.Refresh);

                    case "tokensContentMenu":
                        return PictureConverter.GetImage(ButtonIcons.Insert);

                    case "debugButton":
                        return PictureConverter.GetImage(ButtonIcons.Lfdoc);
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
            switch (this.controlId)
            {
                case "saveToLFDynamicMenuButton":
                    return Resources.RES12031;
                case "obnevioPluginTab":
                    // ApplicationCaption comes from the subclass; for the Word 2007 subclass it is
                    // "Word 2007", so the tab reads "Obnevio".
                    if (this.ApplicationCaption.Contains("2013"))
                    {
                        return "OBNEVIO";
                    }
                    else
                    {
                        return "Obnevio";
                    }
                case "saveToLFGroup":
                    return Resources.RES13508;
                case "checkOutButton":
                    return Resources.RES12043;
                case "checkInButton":
                    return Resources.RES12041;
                case "undoCheckOutButton":
                    return Resources.RES12029;
                case "commentGroup":
                case "commentButton":
                    return Resources.RES13605;
                case "metadataGroup":
                case "metadataButton":
                    return Resources.RES13505;
                case "saveAsNewVerMenuButton":
                    return Resources.RES13610;
                case "saveAsNewDocMenuButton":
                case "saveToLFButton":
                    return Resources.RES13611;
                case "saveAsNewInLnkGrpMenuButton":
                    return Resources.RES13612;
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
                case "quickPartsGroup":
                    return Resources.Ribbon_Quick_Parts;
                case "tokensContentMenu":
                    return Resources.Ribbon_Obnevio_Tokens;
                case "updateTokenButton":
                    return Resources.Ribbon_Update_Tokens;
                case "debugGroup":
                case "debugButton":
                    return "Debug";
            }
            return null;
        }

        /// <summary>
        /// Several ids share one tip, and any id not listed gets null.
        /// </summary>
        public string GetSupertip()
        {
            switch (this.controlId)
            {
                case "saveToLFDynamicMenuButton":
                    return Resources.RES13501;
                case "checkOutButton":
                case "checkInButton":
                case "undoCheckOutButton":
                    return Resources.RES12031;
                case "commentButton":
                    return Resources.RES13606;
                case "metadataButton":
                    return Resources.RES13506;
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
                case "debugButton":
                    return "Debug";
            }
            return null;
        }

        /// <summary>
        /// Only the link-group save button can be visible, and only when its check passes. Every
        /// other id, and any exception, gives false.
        /// </summary>
        public bool GetVisible()
        {
            try
            {
                switch (this.controlId)
                {
                    case "saveAsNewInLnkGrpMenuButton":
                        return CanCurrentDocBeSavedAsNewInLinkGroup();
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        /// <summary>
        /// Runs the handler for the id set by the last GetOperation call. Exceptions are logged and
        /// not rethrown, so a failing handler does not reach Office.
        /// </summary>
        public void Action()
        {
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
                        WebsiteUtil.GotoWebSite(OPWebsites.ReleaseHelp);
                        break;
                    case "lfwebSiteButton":
                        WebsiteUtil.GotoWebSite(OPWebsites.Obnevio);
                        break;
                    case "lfsupportButton":
                        WebsiteUtil.GotoWebSite(OPWebsites.Support);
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
                        // Any id not matched above is tried as a generated custom-property button
                        // id; ids without the "cpButton" prefix are ignored.
                        string customPropertyId = null;
                        if (TryGetCustomPropertyId(controlId, out customPropertyId))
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

        /// <summary>
        /// Raised from OnUpdateWordUI before the screen refresh, each time the ribbon state is
        /// updated.
        /// </summary>
        public event EventHandler WordUIUpdated;
    }
}
