/*
 * Connects Excel workbook events and the plugin's ribbon to the document-management layer. The
 * open, window-activate and before-close handlers register or drop workbooks in
 * workBookCollection, consult taskProvider, and raise SaveDestinationChanged so listeners can
 * refresh. Ribbon callbacks share one field: GetOperation stores a control id and returns this
 * same object, and the next callback (content, label, image, enabled or visible state, action)
 * answers for that stored id, so each query must follow its own GetOperation call. Most ribbon XML
 * is read from embedded resources, while the tokens menu is built per request from the active
 * workbook's custom properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Microsoft.Office.Interop.Excel;
using LFPropertyDefinition = Obnevio.OfficePlugin.Base.CustomPropertyDefinition;

namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// A base operation for Excel which also implements all ribbon controls that handle
    /// Obnevio functionality.
    /// </summary>
    internal abstract class ExcelOperationBaseEx : ExcelOperationBase, ILfRibbonOperation, ILfRibbonOperationCollection
    {
        #region Constants

        /// <summary>
        /// Control ID used to represent of the Save To LF button.
        /// </summary>
        private const string CONTROL_SAVE_TO_LF_DYNAMIC_MENU_BUTTON = "saveToLFDynamicMenuButton";

        /// <summary>
        /// Control ID used to represent of the Obnevio Plugin tab.
        /// </summary>
        private const string CONTROL_OBNEVIO_PLUGIN_TAB = "obnevioPluginTab";

        /// <summary>
        /// Control ID used to represent of the Obnevio Save To LF group.
        /// </summary>
        private const string CONTROL_SAVE_TO_LF_GROUP = "saveToLFGroup";

        /// <summary>
        /// Control ID used to represent of the Check Out button.
        /// </summary>
        private const string CONTROL_CHECK_OUT_BUTTON = "checkOutButton";

        /// <summary>
        /// Control ID used to represent of the Check In button.
        /// </summary>
        private const string CONTROL_CHECK_IN_BUTTON = "checkInButton";

        /// <summary>
        /// Control ID used to represent of the Undo Check Out button.
        /// </summary>
        private const string CONTROL_UNDO_CHECK_OUT_BUTTON = "undoCheckOutButton";

        /// <summary>
        /// Control ID used to represent of the Comments group.
        /// </summary>
        private const string CONTROL_COMMENT_GROUP = "commentGroup";

        /// <summary>
        /// Control ID used to represent of the comments button.
        /// </summary>
        private const string CONTROL_COMMENT_BUTTON = "commentButton";

        /// <summary>
        /// Control ID used to represent of the Metadata group.
        /// </summary>
        private const string CONTROL_METADATA_GROUP = "metadataGroup";

        /// <summary>
        /// Control ID used to represent of the metadata button.
        /// </summary>
        private const string CONTROL_METADATA_BUTTON = "metadataButton";

        /// <summary>
        /// Control ID used to represent of the save menu button.
        /// </summary>
        private const string CONTROL_SAVE_MENU_BUTTON = "saveMenuButton";

        /// <summary>
        /// Control ID used to represent of the save as menu button.
        /// </summary>
        private const string CONTROL_SAVE_AS_NEW_VER_MENU_BUTTON = "saveAsNewVerMenuButton";

        /// <summary>
        /// Control ID used to represent of the save as new doc menu button.
        /// </summary>
        private const string CONTROL_SAVE_AS_NEW_DOC_MENU_BUTTON = "saveAsNewDocMenuButton";

        /// <summary>
        /// Control ID used to represent of the save to LF button.
        /// </summary>
        private const string CONTROL_SAVE_TO_LF_BUTTON = "saveToLFButton";

        /// <summary>
        /// Control ID used to represent of the save as menu button.
        /// </summary>
        private const string CONTROL_SAVE_AS_NEW_IN_LNK_GRP_MENU_BUTTON = "saveAsNewInLnkGrpMenuButton";

        /// <summary>
        /// Control ID used to represent of the help group.
        /// </summary>
        private const string CONTROL_HELP_GROUP = "helpGroup";

        /// <summary>
        /// Standard MIME types; in GetSupportedOpenTypes the legacy .xls and .xlt entries share
        /// APPLICATION_EXCEL.
        /// </summary>
        private const string APPLICATION_EXCEL = "application/vnd.ms-excel";

        private const string APPLICATION_SHEET = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

        private const string APPLICATION_TEMPLATE = "application/vnd.openxmlformats-officedocument.spreadsheetml.template";

        private const string EXCEL_WORKBOOK = "Excel Workbook";

        private const string EXCEL_97_2003_WORKBOOK = "Excel 97-2003 Workbook";

        private const string EXCEL_TEMPLATE = "Excel Template";

        private const string EXCEL_97_2003_TEMPLATE = "Excel 97-2003 Template";

        private const string EXTENSION_PDF = ".pdf";

        private const string EXTENSION_XLS = ".xls";

        private const string EXTENSION_XLT = ".xlt";

        private const string EXTENSION_XLTX = ".xltx";

        private const string EXTENSION_XLTM = ".xltm";

        private const string EXTENSION_XLSX = ".xlsx";

        private const string EXTENSION_XLSM = ".xlsm";

        private const string EXTENSION_CSV = ".csv";

        private const string OBNEVIO_UPPERCASE = "OBNEVIO";

        private const string OBNEVIO_LOWERCASE = "Obnevio";

        private const string XML_EXCEL_RIBBON = "ExcelRibbon.xml";

        private const string XML_EXCEL_MENU_CONTENT = "ExcelMenuContent.xml";

        private const string XML_EXCEL_MENU_CONTENT_CURRENT_DOC_FROM_LF = "ExcelMenuContentCurrentDocFromLF.xml";

        /// <summary>
        /// Control ID used to represent of the Obnevio Support button.
        /// </summary>
        private const string CONTROL_LF_SUPPORT_BUTTON = "lfsupportButton";

        /// <summary>
        /// Control ID used to represent of the Obnevio website button.
        /// </summary>
        private const string CONTROL_LF_WEB_SITE_BUTTON = "lfwebSiteButton";

        /// <summary>
        /// Control ID used to represent of the help content button.
        /// </summary>
        private const string CONTROL_HELP_CONTENT_BUTTON = "helpContentButton";

        /// <summary>
        /// Control ID used to represent of the help menu button.
        /// </summary>
        private const string CONTROL_HELP_MENU = "helpMenu";

        /// <summary>
        /// Control ID used to represent of the About button.
        /// </summary>
        private const string CONTROL_ABOUT_BUTTON = "aboutButton";

        /// <summary>
        /// Control ID used to represent of the custom property button.
        /// </summary>
        private const string CP_BUTTON = "cpButton";

        /// <summary>
        /// Ribbon button markup: {0} is the id, {1} the label, and {2} fills both description and
        /// supertip. onAction routes clicks to the Action callback. Callers must XML-escape any
        /// argument that may hold quotes or ampersands, since each lands inside attribute quotes.
        /// </summary>
        private const string BUTTON_HTML_FORMAT = "<button id=\"{0}\" label=\"{1}\" description=\"{2}\" onAction=\"Action\" supertip=\"{2}\" />";

        /// <summary>
        /// GetLabel searches ApplicationCaption for this text to choose the uppercase tab label.
        /// </summary>
        private const string VER_2013 = "2013";

        private const string CONTROL_TOKENS_CONTENT_MENU = "tokensContentMenu";

        /// <summary>
        /// Fixed id of the trailing "..." entry in the tokens menu; Action sends null to
        /// HandleCustomProperty for it instead of a property id.
        /// </summary>
        private const string CONTROL_ALL_TOKENS_BUTTON = "allTokensButton";

        #endregion

        /// <summary>
        /// Id of the ribbon control last passed to GetOperation; every ribbon callback below
        /// switches on it. It starts empty, which matches no case, so query callbacks made before
        /// any GetOperation return their defaults (null or false).
        /// </summary>
        private string controlId = string.Empty;

        /// <summary>
        /// Filled on the first GetSupportedSaveTypes call and returned as the same list afterwards;
        /// it is never rebuilt during the instance's life.
        /// </summary>
        private List<DocumentSaveType> copyTypeList;

        /// <summary>
        /// Raised by OnChangeSaveDestination, which runs when an Obnevio workbook opens and on
        /// every window activation.
        /// </summary>
        public event EventHandler SaveDestinationChanged;

        /// <summary>
        /// Initializes a new instance of the ExcelOperationBaseEx class.
        /// </summary>
        protected ExcelOperationBaseEx(Application application)
            : base(application)
        {

        }

        /// <summary>
        /// The add-in's ProcessWebAccessUrl, for workbooks opened from a folder the web client checked them out to.
        /// </summary>
        private readonly SellaDexBase.ProcessWebAccessUrlDelegate processWebAccessUrlFunc;

        /// <summary>
        /// Stores the callback used by ExcelWorkbookOpenCore; the other constructor leaves it null,
        /// which turns that step off.
        /// </summary>
        protected ExcelOperationBaseEx(Application application, SellaDexBase.ProcessWebAccessUrlDelegate processWebAccessUrlFunc)
            : base(application)
        {
            this.processWebAccessUrlFunc = processWebAccessUrlFunc;
        }

        /// <summary>
        /// Reads one embedded resource as text; disposing the reader also closes the resource
        /// stream.
        /// </summary>
        private static string ReadResource(Assembly assembly, string resourceName)
        {
            using (StreamReader readXmlCode = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
            {
                return readXmlCode.ReadToEnd();
            }
        }

        /// <summary>
        /// Returns the text of the first manifest resource whose name ends with id, or null if none
        /// does. Matching by suffix lets callers pass only the file name rather than the full
        /// manifest name with its namespace and folder prefix. Select is lazy, so FirstOrDefault
        /// opens only the first matching resource.
        /// </summary>
        private static string GetCustomUI(string id)
        {
            var assembly = Assembly.GetExecutingAssembly();
            var resources = assembly.GetManifestResourceNames();

            return resources.Where(resourceName => resourceName.EndsWith(id)).Select(resourceName => ReadResource(assembly, resourceName)).FirstOrDefault();
        }

        /// <summary>
        /// Gets the custom ribbon.
        /// </summary>
        public static string GetCustomUI()
        {
            return GetCustomUI(XML_EXCEL_RIBBON);
        }

        /// <summary>
        /// Setup the current save type of the application window.
        /// </summary>
        protected override void OnChangeSaveDestination()
        {
            // With no subscribers the null-conditional skips the call.
            SaveDestinationChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Builds the save-type list from GetSupportedFileFormats at most once per instance.
        /// </summary>
        protected override List<DocumentSaveType> GetSupportedSaveTypes()
        {
            if (copyTypeList != null)
            {
                return copyTypeList;
            }

            var fileFormats = this.GetSupportedFileFormats();
            var types = new List<DocumentSaveType>();
            foreach (var pair in fileFormats)
            {
                // The second argument is true only for the .pdf entry. With the eight formats
                // listed below, the result has eight entries in the same order.
                types.Add(DocumentSaveType.GetFromExtension(pair.Key, pair.Key == EXTENSION_PDF));
            }
            copyTypeList = types;
            return types;
        }

        public override List<DocumentSaveType> GetSupportedOpenTypes()
        {
            // Builds a new list on each call with four openable types; .csv, the macro-enabled
            // formats and .pdf are not among them even though GetSupportedFileFormats lists them.
            var types = new List<DocumentSaveType>()
            {
                new DocumentSaveType
                {
                    Extension = EXTENSION_XLSX,
                    Application = APPLICATION_SHEET,
                    Description = EXCEL_WORKBOOK
                },

                new DocumentSaveType
                {
                    Extension = EXTENSION_XLTX,
                    Application = APPLICATION_TEMPLATE,
                    Description = EXCEL_TEMPLATE
                },

                new DocumentSaveType
                {
                    Extension = EXTENSION_XLS,
                    Application = APPLICATION_EXCEL,
                    Description = EXCEL_97_2003_WORKBOOK
                },

                new DocumentSaveType
                {
                    Extension = EXTENSION_XLT,
                    Application = APPLICATION_EXCEL,
                    Description = EXCEL_97_2003_TEMPLATE
                }
            };

            return types;
        }

        protected override string GetDefaultSaveExtension()
        {
            // Reads Excel's configured default save format as text and maps its numeric value to
            // an extension.
            var format = OfficeUtil.GetDefaultOfficeFormat(OfficeSoftware.Excel);

            int number;
            // A value that is not an integer, such as empty text, yields an empty extension
            // instead of an exception.
            if (int.TryParse(format, out number))
            {
                return GetExtensionBasedOnFormat(number);
            }
            return "";
        }

        private string GetExtensionBasedOnFormat(int format)
        {
            // Maps XlFileFormat numbers back to extensions. Example: the number of
            // xlOpenXMLWorkbook returns .xlsx, while any format without a case here,
            // xlOpenXMLTemplate included, returns an empty string.
            switch (format)
            {
                case (int)XlFileFormat.xlCSV:
                    return EXTENSION_CSV;
                case (int)XlFileFormat.xlTemplate:
                    return EXTENSION_XLT;
                case (int)XlFileFormat.xlOpenXMLWorkbook:
                    return EXTENSION_XLSX;
                case (int)XlFileFormat.xlOpenXMLWorkbookMacroEnabled:
                    return EXTENSION_XLSM;
                case (int)XlFileFormat.xlOpenXMLTemplateMacroEnabled:
                    return EXTENSION_XLTM;
                case (int)XlFileFormat.xlExcel8:
                    return EXTENSION_XLS;
                default:
                    return "";
            }
        }

        protected override List<KeyValuePair<string, object>> GetSupportedFileFormats()
        {
            // Pairs each extension with the value used to save it, and GetSupportedSaveTypes keeps
            // this order. The .pdf entry holds an int taken from XlFixedFormatType rather than an
            // XlFileFormat, so code reading the values must not assume a single enum type.
            var fileFormats = new List<KeyValuePair<string, object>>()
            {
                new KeyValuePair<string, object>(EXTENSION_XLSX, XlFileFormat.xlOpenXMLWorkbook),
                new KeyValuePair<string, object>(EXTENSION_XLTX, XlFileFormat.xlOpenXMLTemplate),
                new KeyValuePair<string, object>(EXTENSION_XLS, XlFileFormat.xlExcel8),
                new KeyValuePair<string, object>(EXTENSION_CSV, XlFileFormat.xlCSV),
                new KeyValuePair<string, object>(EXTENSION_XLSM, XlFileFormat.xlOpenXMLWorkbookMacroEnabled),
                new KeyValuePair<string, object>(EXTENSION_XLT, XlFileFormat.xlTemplate),
                new KeyValuePair<string, object>(EXTENSION_XLTM, XlFileFormat.xlOpenXMLTemplateMacroEnabled),
                new KeyValuePair<string, object>(EXTENSION_PDF, (int)XlFixedFormatType.xlTypePDF)
            };

            return fileFormats;
        }

        /// <summary>
        /// Called when an Excel workbook is opened.
        /// </summary>
        /// <param name="workBook">The workbook that is opened.</param>
        protected override void ExcelWorkbookOpenCore(Workbook workBook)
        {
            DocIdentity docId;
            // addToCollection is false, so an unknown workbook gets a fresh DocIdentity without
            // being registered; only Obnevio documents are added below.
            this.workBookCollection.TryGetExcelWorkbookId(workBook, out docId, false);
            // The identity returned here replaces the one looked up and is the one tested and
            // stored.
            docId = this.taskProvider.OpenOfficeDoc(docId, workBook.FullName, workBook.ReadOnly);
            if (this.taskProvider.IsObnevioDoc(docId))
            {
                GetActiveWorkbook();
                workBookCollection.AddExcelWorkbook(workBook, docId);
                // Listeners are notified on open only when the workbook belongs to Obnevio.
                this.OnChangeSaveDestination();
            }
            // GetDirectoryName gives null for a root path and an empty string for a bare file
            // name; both skip the web-access step.
            string folder = Path.GetDirectoryName(workBook.FullName);
            // Runs for every opened workbook, Obnevio or not, when a callback was supplied and
            // ObnevioDocInfo reports info present in that folder.
            if (this.processWebAccessUrlFunc != null && !string.IsNullOrEmpty(folder) && WebAccess.Monitor.ObnevioDocInfo.Exists(folder))
            {
                this.processWebAccessUrlFunc(folder);
            }
        }

        protected override void ExcelWorkbookBeforeCloseCore(Workbook workBook, ref bool cancel)
        {
            DocIdentity docId;
            // The default addToCollection is true, so a workbook not yet tracked is added here; it
            // is removed again below unless the close is cancelled.
            if (this.workBookCollection.TryGetExcelWorkbookId(workBook, out docId))
            {
                // Read before CloseOfficeDoc runs, so the later Saved decision uses the document's
                // status at the start of the close.
                bool isLfDoc = this.taskProvider.IsObnevioDoc(docId);
                // CloseOfficeDoc returning false cancels Excel's close; the change flag tells it
                // whether the workbook has unsaved edits.
                cancel = !this.taskProvider.CloseOfficeDoc(docId, workBook.FullName, this.GetSupportedSaveTypes(), this.IsExcelWorkbookChanged(workBook));
                if (!cancel)
                {
                    if (isLfDoc)
                    {
                        // Marking an Obnevio workbook saved stops Excel from showing its own save
                        // prompt after the plugin has handled the close.
                        workBook.Saved = true;
                    }
                    // Dropped only when the close goes ahead; a cancelled close keeps the entry.
                    this.workBookCollection.RemoveExcelWorkbook(workBook);
                }
            }
        }

        protected override void ExcelWindowActivateCore(Workbook workBook, Window wn)
        {
            // Each activation re-announces the save destination so listeners see the newly active
            // workbook.
            this.OnChangeSaveDestination();
        }

        protected override void CompareVersionChanges(string prevVersion, string curVersion, string diffPath)
        {
            // Delegates the comparison of two versions to OfficeUtil, which writes its result to
            // diffPath.
            OfficeUtil.CompareWithSpreadSheet(prevVersion, curVersion, diffPath);
        }

        #region Ribbon Control
        /// <summary>
        /// Stores the id and returns this instance, so one object serves every control; its next
        /// callback must come before another GetOperation call changes the id.
        /// </summary>
        public ILfRibbonOperation GetOperation(string uiID)
        {
            controlId = uiID;
            return this;
        }

        public string GetContent()
        {
            // The dynamic save menu picks between two embedded menu XMLs, depending on whether the
            // current document came from Obnevio, while the tokens menu is generated; any other id
            // has no content.
            switch (controlId)
            {
                case CONTROL_SAVE_TO_LF_DYNAMIC_MENU_BUTTON:
                    if (IsCurrentDocFromObnevio())
                    {
                        return GetCustomUI(XML_EXCEL_MENU_CONTENT_CURRENT_DOC_FROM_LF);
                    }
                    return GetCustomUI(XML_EXCEL_MENU_CONTENT);
                case CONTROL_TOKENS_CONTENT_MENU:
                    return GetInsertMenuContent();
                default:
                    return null;
            }
        }

        public string GetDescription()
        {
            return null;
        }

        public bool GetEnabled()
        {
            // Any exception from a capability check is logged and the control reported disabled,
            // so the ribbon callback never throws. Ids without a case are disabled.
            try
            {
                switch (controlId)
                {
                    case CONTROL_CHECK_OUT_BUTTON:
                        return this.CanCurrentDocBeCheckedOut();
                    case CONTROL_CHECK_IN_BUTTON:
                        return this.CanCurrentDocBeCheckedIn();
                    case CONTROL_UNDO_CHECK_OUT_BUTTON:
                        return this.CanCurrentDocCheckOutBeUndone();
                    case CONTROL_COMMENT_BUTTON:
                        return this.CanCurrentDocVersionCommentBeEdited();
                    case CONTROL_METADATA_BUTTON:
                        return this.CanCurrentDocMetadataBeModified();
                    case CONTROL_SAVE_MENU_BUTTON:
                        return this.CanCurrentBeOverwritten();
                    case CONTROL_SAVE_AS_NEW_VER_MENU_BUTTON:
                        return this.CanCurrentDocBeSavedAsNewVersion();
                    case CONTROL_SAVE_AS_NEW_DOC_MENU_BUTTON:
                        return this.CanCurrentDocBeSavedAsNewDocument();
                    case CONTROL_SAVE_AS_NEW_IN_LNK_GRP_MENU_BUTTON:
                        return this.CanCurrentDocBeSavedAsNewInLinkGroup();
                    case CONTROL_TOKENS_CONTENT_MENU:
                        return CanInsertCustomProperty();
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
            // Ids without a case and image-loading failures both return null, leaving the control
            // without a custom image.
            try
            {
                switch (controlId)
                {
                    case CONTROL_SAVE_TO_LF_DYNAMIC_MENU_BUTTON:
                        return PictureConverter.GetImage(ButtonIcons.SanitizeDoc);
                    case CONTROL_CHECK_OUT_BUTTON:
                        return PictureConverter.GetImage(ButtonIcons.CheckOutFromLF);
                    case CONTROL_CHECK_IN_BUTTON:
                        return PictureConverter.GetImage(ButtonIcons.CheckInToLF);
                    case CONTROL_UNDO_CHECK_OUT_BUTTON:
                        return PictureConverter.GetImage(ButtonIcons.UndoCheckOutFromLF);
                    case CONTROL_COMMENT_BUTTON:
                        return PictureConverter.GetImage(ButtonIcons.LFComments);
                    case CONTROL_METADATA_BUTTON:
                        return PictureConverter.GetImage(ButtonIcons.LfMetadata);
                    case CONTROL_SAVE_AS_NEW_DOC_MENU_BUTTON:
                    case CONTROL_SAVE_TO_LF_BUTTON:
                        return PictureConverter.GetImage(ButtonIcons.SaveAs);
                    case CONTROL_HELP_MENU:
                    case CONTROL_HELP_CONTENT_BUTTON:
                        return PictureConverter.GetImage(ButtonIcons.Help);
                    case CONTROL_LF_WEB_SITE_BUTTON:
                        return PictureConverter.GetImage(ButtonIcons.LfWebSite);
                    case CONTROL_LF_SUPPORT_BUTTON:
                        return PictureConverter.GetImage(ButtonIcons.LfSupport);
                    case CONTROL_TOKENS_CONTENT_MENU:
                        return PictureConverter.GetImage(ButtonIcons.Tokens);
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
            // Several ids share one label, for example a group and its button, or the
            // save-as-new-document and save-to-LF buttons.
            switch (controlId)
            {
                case CONTROL_SAVE_TO_LF_DYNAMIC_MENU_BUTTON:
                    return Resource.Properties.Resources.RES12031;
                case CONTROL_OBNEVIO_PLUGIN_TAB:
                    // Example: a caption containing 2013 gives OBNEVIO; any other caption gives
                    // Obnevio.
                    if (this.ApplicationCaption.Contains(VER_2013))
                    {
                        return OBNEVIO_UPPERCASE;
                    }
                    return OBNEVIO_LOWERCASE;
                case CONTROL_SAVE_TO_LF_GROUP:
                    return Resource.Properties.Resources.RES13508;
                case CONTROL_CHECK_OUT_BUTTON:
                    return Resource.Properties.Resources.RES12043;
                case CONTROL_CHECK_IN_BUTTON:
                    return Resource.Properties.Resources.RES12041;
                case CONTROL_UNDO_CHECK_OUT_BUTTON:
                    return Resource.Properties.Resources.RES12029;
                case CONTROL_COMMENT_GROUP:
                case CONTROL_COMMENT_BUTTON:
                    return Resource.Properties.Resources.RES13605;
                case CONTROL_METADATA_GROUP:
                case CONTROL_METADATA_BUTTON:
                    return Resource.Properties.Resources.RES13505;
                case CONTROL_SAVE_MENU_BUTTON:
                    return Resource.Properties.Resources.OverwriteDocument_Option;
                case CONTROL_SAVE_AS_NEW_VER_MENU_BUTTON:
                    return Resource.Properties.Resources.RES13610;
                case CONTROL_SAVE_AS_NEW_DOC_MENU_BUTTON:
                case CONTROL_SAVE_TO_LF_BUTTON:
                    return Resource.Properties.Resources.RES13611;
                case CONTROL_SAVE_AS_NEW_IN_LNK_GRP_MENU_BUTTON:
                    return Resource.Properties.Resources.RES13612;
                case CONTROL_HELP_GROUP:
                case CONTROL_HELP_MENU:
                    return Resource.Properties.Resources.RES12074;
                case CONTROL_HELP_CONTENT_BUTTON:
                    return Resource.Properties.Resources.Office_Integration_Help_Content;
                case CONTROL_LF_WEB_SITE_BUTTON:
                    return Resource.Properties.Resources.Obnevio_Web_Site;
                case CONTROL_LF_SUPPORT_BUTTON:
                    return Resource.Properties.Resources.Obnevio_Support_Site;
                case CONTROL_ABOUT_BUTTON:
                    return Resource.Properties.Resources.About_Office_Integration;
                case CONTROL_TOKENS_CONTENT_MENU:
                    return Resource.Properties.Resources.Ribbon_Obnevio_Tokens;
                default:
                    return null;
            }
        }

        public string GetSupertip()
        {
            // Ids without a case have no supertip and return null.
            switch (controlId)
            {
                case CONTROL_SAVE_TO_LF_DYNAMIC_MENU_BUTTON:
                    return Resource.Properties.Resources.RES13501;
                case CONTROL_CHECK_OUT_BUTTON:
                case CONTROL_CHECK_IN_BUTTON:
                case CONTROL_UNDO_CHECK_OUT_BUTTON:
                    return Resource.Properties.Resources.RES12031;
                case CONTROL_COMMENT_BUTTON:
                    return Resource.Properties.Resources.RES13606;
                case CONTROL_METADATA_BUTTON:
                    return Resource.Properties.Resources.RES13506;
                case CONTROL_HELP_MENU:
                    return Resource.Properties.Resources.RES12074;
                case CONTROL_HELP_CONTENT_BUTTON:
                    return Resource.Properties.Resources.Office_Integration_Help_Content;
                case CONTROL_LF_WEB_SITE_BUTTON:
                    return Resource.Properties.Resources.Obnevio_Web_Site;
                case CONTROL_LF_SUPPORT_BUTTON:
                    return Resource.Properties.Resources.Obnevio_Support_Site;
                case CONTROL_ABOUT_BUTTON:
                    return Resource.Properties.Resources.About_Office_Integration;
                default:
                    return null;
            }
        }

        public bool GetVisible()
        {
            // Only the link-group save button has a computed visibility; every other id, and any
            // exception, gives false.
            try
            {
                switch (controlId)
                {
                    case CONTROL_SAVE_AS_NEW_IN_LNK_GRP_MENU_BUTTON:
                        return this.CanCurrentDocBeSavedAsNewInLinkGroup();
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

        public void Action()
        {
            // Works in two passes. Help, website, about and custom-property buttons act at once
            // without checking interactivity; every other id must first pass IsInteractive, and
            // otherwise a warning is logged and a message box shown before returning.
            try
            {
                switch (controlId)
                {
                    case CONTROL_HELP_CONTENT_BUTTON:
                        WebsiteUtil.GotoWebSite(OPWebsites.CustomerSupportCenter);
                        return;
                    case CONTROL_LF_WEB_SITE_BUTTON:
                        WebsiteUtil.GotoWebSite(OPWebsites.Homepage);
                        return;
                    case CONTROL_LF_SUPPORT_BUTTON:
                        WebsiteUtil.GotoWebSite(OPWebsites.LFSupport);
                        return;
                    case CONTROL_ABOUT_BUTTON:
                        this.HandleAboutInformation();
                        return;
                    case CONTROL_ALL_TOKENS_BUTTON:
                        this.HandleCustomProperty(null);
                        return;
                    default:
                        string customPropertyId = null;
                        // Generated token buttons carry their property id inside the control id;
                        // see TryGetCustomPropertyId.
                        if (TryGetCustomPropertyId(controlId, out customPropertyId))
                        {
                            this.HandleCustomProperty(customPropertyId);
                            return;
                        }
                        break;
                }

                // Reached by every id not handled above, including ids that no case in the second
                // switch matches.
                if (!this.IsInteractive())
                {
                    EventLogger.LogWarning(Resource.Properties.Resources.ERR13036);
                    MessageBoxUtil.ShowMessage(Resource.Properties.Resources.ERR13036, Resource.Properties.Resources.ERROR_CAPTAIN);
                    return;
                }

                switch (controlId)
                {
                    case CONTROL_SAVE_TO_LF_BUTTON:
                        HandleSaveToLF();
                        break;
                    case CONTROL_CHECK_OUT_BUTTON:
                        HandleCheckOutFromLF();
                        break;
                    case CONTROL_CHECK_IN_BUTTON:
                        HandleCheckInToLF();
                        break;
                    case CONTROL_UNDO_CHECK_OUT_BUTTON:
                        HandleUndoCheckOutFromLF();
                        break;
                    case CONTROL_COMMENT_BUTTON:
                        HandleLFVersionComments();
                        break;
                    case CONTROL_METADATA_BUTTON:
                        HandleLFMetadata();
                        break;
                    case CONTROL_SAVE_MENU_BUTTON:
                        HandleOverwrite();
                        break;
                    case CONTROL_SAVE_AS_NEW_VER_MENU_BUTTON:
                        HandleSaveAsNewLFVersion();
                        break;
                    case CONTROL_SAVE_AS_NEW_DOC_MENU_BUTTON:
                        HandleSaveAsNewLFDoc();
                        break;
                    case CONTROL_SAVE_AS_NEW_IN_LNK_GRP_MENU_BUTTON:
                        HandleSaveAsNewInEvsaTroGroup();
                        break;
                    default:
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
            // Always throws; only the parameterless Action does any work.
            throw Resource.Error.ER.NewNotImplementedException();
        }

        private static bool TryGetCustomPropertyId(string ctrlId, out string customPropertyId)
        {
            // Example: cpButtonX yields X. The bare prefix, null and empty ids return false with a
            // null id, so none of them is treated as a property button.
            if (!string.IsNullOrEmpty(ctrlId) && ctrlId.StartsWith(CP_BUTTON) && ctrlId != CP_BUTTON)
            {
                customPropertyId = ctrlId.Substring(CP_BUTTON.Length);
                return true;
            }
            customPropertyId = null;
            return false;
        }

        private string GetInsertMenuContent()
        {
            // Returns null when there is no active workbook, which TryGetExcelWorkbookId reports
            // by returning false; a workbook not yet tracked is added to the collection by that
            // lookup.
            Workbook workBook = GetActiveWorkbook();
            DocIdentity docId;
            if (this.workBookCollection.TryGetExcelWorkbookId(workBook, out docId))
            {
                var customProperties = this.taskProvider.GetAvailableCustomProperties(docId, true);
                // 256 is only the starting capacity; the builder grows as buttons are appended.
                StringBuilder xmlContent = new StringBuilder(256);
                // Dynamic menu content for the ribbon must carry the customUI namespace on its
                // root element.
                xmlContent.Append("<menu xmlns=\"http://schemas.microsoft.com/office/2006/01/customui\">");
                foreach (var property in customProperties)
                {
                    // Id, name and description are escaped because each is placed inside attribute
                    // quotes; an unescaped quote or ampersand in a property name would break the
                    // menu markup.
                    var buttonXml = string.Format(BUTTON_HTML_FORMAT, SecurityElement.Escape(GetControlIdOfCustomProperty(property.Id)), SecurityElement.Escape(property.Name), SecurityElement.Escape(property.Description));
                    xmlContent.Append(buttonXml);
                }
                // Closing "..." entry with the fixed all-tokens id; its id and label are
                // constants, so only the description needs escaping.
                xmlContent.Append(string.Format(BUTTON_HTML_FORMAT, CONTROL_ALL_TOKENS_BUTTON, "...", SecurityElement.Escape(Resource.Properties.Resources.CustomProperty_Captain)));
                xmlContent.Append("</menu>");
                return xmlContent.ToString();
            }
            return null;
        }

        private static string GetControlIdOfCustomProperty(string definitionId)
        {
            // Reverse of TryGetCustomPropertyId: the prefix plus the definition id, so X becomes
            // cpButtonX.
            return CP_BUTTON + definitionId;
        }

        #endregion
    }
}
