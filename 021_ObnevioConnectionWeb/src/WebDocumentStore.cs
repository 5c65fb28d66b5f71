/*
 * Stores scanned documents through the web service. CreateDocument runs a fixed sequence on one
 * service instance: create the document if it has no Id yet, then rewrite date and time values
 * into an invariant format and send metadata. It then imports each page in order, and signs the
 * document and clears the scan document when pages were imported. Server locale data and the
 * calendar comparison are fetched once and kept on WebManager. A per-store folder cache keyed by
 * parent folder name carries the folder used for one document into the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.LFSO92;
using Obnevio.BatchProcessor.Runtime;
using DocumentProperties = Obnevio.BatchProcessor.ComponentModel.DocumentProperties;
using Obnevio.BatchProcessor.Scanning;
using Obnevio.BatchProcessor.Scanning.Logging;
using Obnevio.Project;
using Obnevio.Connection.Web.WebAccess;
using System.Globalization;
using Obnevio.ComponentModel;

namespace Obnevio.Connection.Web
{
    /// <summary>
    /// A new store comes from each CreateDocumentStore call. Its only state is the folder cache.
    /// </summary>
    class WebDocumentStore : IDocumentStore
    {
        #region public methods
        public WebDocumentStore()
        {

        }
        #region CreateFolder

        public DocumentStoreResult<FolderProperties> CreateFolder(FolderProperties folder, CreateFolderOptions options)
        {
            return null;
        }
        #endregion

        #region CreateDocument
        /// <summary>
        /// Any exception from creation, metadata or page import leaves the method after the using
        /// block disposes the service. Signing errors are instead recorded in result.Errors, and
        /// Success stays true.
        /// </summary>
        public DocumentStoreResult<DocumentProperties> CreateDocument(
            DocumentProperties document,
            FolderProperties parentFolder,
            CreateDocumentOptions options,
            bool silent,
            IDocumentStoreEvents storeEvents)
        {
            DocumentStoreResult<DocumentProperties> result = new DocumentStoreResult<DocumentProperties> { Success = true };

            bool shouldRetryOperations = false;


            bool createdNewScanDocument = false;

            // Only Name and Id are carried over. The service receives this copy or a cached
            // folder, never parentFolder itself.
            FolderProperties workingFolder = new FolderProperties() { Name = parentFolder.Name, Id = parentFolder.Id };
            // Captured before the create step, so a document that arrives without an Id is
            // reported as new to the metadata update. For example, Id 0 gives false and Id 42
            // gives true.
            bool isExistingDocument = document.Id > 0;

            using (IWebAccessService service = WebAccessServiceBase.Create())
            {
                shouldRetryOperations = false;

                if (document.Id <= 0)
                {
                    do
                    {
                        try
                        {
                            // A folder cached under this name by an earlier document replaces the
                            // copy. For example, a second document for folder "Inbox" reuses the
                            // FolderProperties object the first one stored.
                            if (folderCache.ContainsKey(workingFolder.Name))
                                workingFolder = folderCache[workingFolder.Name];
                            service.CreateDocument(document, workingFolder);
                            // Cached under the parent's name only after CreateDocument returns
                            // without throwing, so a failed create stores nothing.
                            folderCache[parentFolder.Name] = workingFolder;
                            // Remembered so that the scan document is cleared only for documents
                            // this call created.
                            createdNewScanDocument = true;
                        }
                        catch
                        {
                            throw;
                        }
                    } while (shouldRetryOperations);
                }

                shouldRetryOperations = false;

                do
                {
                    try
                    {
                        // Date and time values are rewritten before the metadata that carries them
                        // is sent.
                        AdjustDateTimeLocale(document);
                        service.UpdateDocumentMetadata(document, isExistingDocument);
                    }
                    catch
                    {
                        throw;
                    }
                }
                while (shouldRetryOperations);

                shouldRetryOperations = false;

                // Signing and clearing the scan document sit inside this branch. A document with
                // no pages therefore goes through creation and metadata only.
                if (document.PageStore.Count > 0)
                {
                    PageStore pageStore = document.PageStore;

                    for (int i = 0; i < pageStore.Count; i++)
                    {
                        shouldRetryOperations = false;

                        try
                        {
                            do
                            {
                                try
                                {
                                    // Pages go in store order with 1-based numbers, so index 0 is
                                    // sent as page 1.
                                    service.ImportPage(document, i + 1, document.PageStore[i]);
                                }
                                catch
                                {
                                    throw;
                                }
                            }
                            while (shouldRetryOperations);
                        }
                        catch
                        {
                            throw;
                        }

                        // Fires after each page import returns, with the same 1-based number the
                        // server received.
                        if (storeEvents != null)
                            storeEvents.FireOnPageStored(document.Name, i + 1);
                    }

                    try
                    {
                        // Signing problems are logged, shown and added to result.Errors, but the
                        // store still goes on to the clear step.
                        SignDocument(document);
                    }
                    catch (Exception exception)
                    {
                        ScanningLogger.Current.HandleError(exception);
                        BaseProject.ShowErrorMessage(exception);
                        result.Errors.Add(exception);
                    }

                    if (createdNewScanDocument)
                    {
                        try
                        {
                            // A failure here is only shown to the user; it is not added to
                            // result.Errors.
                            service.ClearScanDocument2(document.Id);
                        }
                        catch (Exception exception)
                        {

                            BaseProject.ShowErrorMessage(exception, true);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// As the other overload; the web service takes no page-merge or metadata-update options, so
        /// pageOptions and metaOptions are not sent. pageStored is called after each page imported.
        /// </summary>
        public DocumentStoreResult<DocumentProperties> CreateDocument(
            DocumentProperties document,
            FolderProperties parentFolder,
            CreateDocumentOptions options,
            UpdatePageOptions pageOptions,
            MetadataUpdateOptions metaOptions,
            bool silent,
            Obnevio.BatchProcessor.Scanning.Output.ScanningOutputEvents.OnPageStoredEventHandler pageStored)
        {
            // A null handler passes null events, which CreateDocument checks before firing, so no
            // page notifications are made.
            return CreateDocument(document, parentFolder, options, silent, pageStored == null ? null : new PageStoredEvents(pageStored));
        }

        /// <summary>Hands each stored page on to an OnPageStored handler.</summary>
        class PageStoredEvents : IDocumentStoreEvents
        {
            /// <summary>
            /// Never null, because the overload builds this wrapper only for a non-null handler.
            /// </summary>
            readonly Obnevio.BatchProcessor.Scanning.Output.ScanningOutputEvents.OnPageStoredEventHandler handler;

            public PageStoredEvents(Obnevio.BatchProcessor.Scanning.Output.ScanningOutputEvents.OnPageStoredEventHandler handler)
            {
                this.handler = handler;
            }

            public void FireOnPageStored(string documentName, int pageNumber)
            {
                handler(documentName, pageNumber);
            }
        }

        /// <summary>
        /// When working with a web-services adapter, we need to make sure that the
        /// string representations of each date time field value uses the locale of the server
        /// machine, NOT the locale of our own machine.
        /// </summary>
        private void AdjustDateTimeLocale(DocumentProperties document)
        {
            // To change default localization date to server
            if (document.Template.Id == -1)
                return;

            // Fetched once through its own service instance and kept on WebManager, so later
            // documents reuse the server's locale without another request.
            if (WebManager.ServerLocaleInfo == null)
            {
                using (IWebAccessService service = WebAccessServiceBase.Create())
                {
                    WebManager.ServerLocaleInfo = service.GetDateTimeInfo();
                }
            }


            // Computed once, and only after a local calendar exists. Names compare
            // case-insensitively, so "Gregorian" on the server against "gregorian" locally gives
            // false.
            if (WebManager.IsDifferentCalendar == null && LfCalendar.CurrentLfCalendar != null)
            {

                WebManager.IsDifferentCalendar = !WebManager.ServerLocaleInfo.Calendar.Equals(LfCalendar.CurrentLfCalendar.CurrentCalendarType, StringComparison.InvariantCultureIgnoreCase);
            }

            IList<FieldProperties> fields = null;
            // Field definitions come from the "WebScanningLFSOStore" data store under "Template:"
            // plus the template name, for example "Template:Invoices". Without that store, fields
            // stays null and no value changes.
            if (BaseProject.HasDataStore("WebScanningLFSOStore"))
            {
                fields = BaseProject.GetDataStore("WebScanningLFSOStore").
                    GetData<TemplateProperties>(string.Format("Template:{0}", document.Template.Name)).Fields;
            }
            if (fields != null)
            {
                for (int fieldIndex = 0; fieldIndex < fields.Count; ++fieldIndex)
                {
                    // Only Date, DateTime and Time fields are converted; values of other field
                    // types are left as they are.
                    if (fields[fieldIndex].Type == FieldType.Date ||
                        fields[fieldIndex].Type == FieldType.DateTime ||
                        fields[fieldIndex].Type == FieldType.Time)
                    {

                        // Missing or empty value arrays are skipped. Each value is read as a
                        // string, so a non-string value reaches ConvertCalendar as null.
                        object[] data = document.FieldValues[fields[fieldIndex].Name];
                        if (data != null && data.Length > 0)
                        {
                            List<object> fieldList = new List<object>();
                            foreach (var val in data)
                            {
                                var dateTime = ConvertCalendar(val as string, fields[fieldIndex].Type);
                                fieldList.Add(dateTime);
                            }

                            // The converted values replace the originals, in the same order.
                            document.FieldValues[fields[fieldIndex].Name] = fieldList.ToArray();
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Maps a calendar name to a .NET Calendar. Any unlisted name, including "gregorian", falls
        /// back to GregorianCalendar.
        /// </summary>
        private Calendar GetCalendar(string lfCalendarName)
        {
            // Default is Gregorian
            Calendar actualCalendar = new GregorianCalendar();

            switch (lfCalendarName)
            {
                case "islamic-saudi":
                    actualCalendar = new UmAlQuraCalendar();
                    break;
                case "islamic-civil":
                    actualCalendar = new HijriCalendar();
                    break;
                case "chinese":
                    actualCalendar = new ChineseLunisolarCalendar();
                    break;
                case "hebrew":
                    actualCalendar = new HebrewCalendar();
                    break;
                case "japanese":
                    actualCalendar = new JapaneseCalendar();
                    break;
                case "persian":
                    actualCalendar = new PersianCalendar();
                    break;
                case "roc":
                    actualCalendar = new TaiwanCalendar();
                    break;
                case "buddhist":
                    actualCalendar = new ThaiBuddhistCalendar();
                    break;
            }
            return actualCalendar;
        }

        /// <summary>
        /// Reformats a value parsed with the current culture into the invariant short patterns,
        /// month/day/year and 24-hour hours:minutes. The sent text then no longer depends on this
        /// machine's culture.
        /// </summary>
        private string ConvertCalendar(string dateTime, FieldType fieldType)
        {
            var serverCalendar = WebManager.ServerLocaleInfo.Calendar;
            GetCalendar(serverCalendar);

            DateTime dt;
            if (DateTimeUtility.TryParse(dateTime, CultureInfo.CurrentCulture, DateTimeStyles.None, out dt))
            {
                if (fieldType == FieldType.DateTime)
                {
                    // Date and time joined by a space. For example, day 25 of month 6 at 9:30 pm
                    // parsed under a day-first culture comes out as "06/25/" plus the four-digit
                    // year, then "21:30".
                    var formatter = CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.InvariantCulture.DateTimeFormat.ShortTimePattern;
                    return dt.ToString(formatter, CultureInfo.InvariantCulture);
                }
                else if (fieldType == FieldType.Date)
                {
                    // Date fields keep only the date part; any time of day in the input is
                    // dropped.
                    return dt.ToString(CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern, CultureInfo.InvariantCulture);
                }
                else if (fieldType == FieldType.Time)
                {
                    // Time fields keep hours and minutes in 24-hour form; seconds are dropped.
                    return dt.ToString(CultureInfo.InvariantCulture.DateTimeFormat.ShortTimePattern, CultureInfo.InvariantCulture);
                }
            }

            // Text the current culture cannot parse, and any other field type, is returned
            // unchanged and sent as is.
            return dateTime;
        }


        /// <summary>
        /// Convert .Net culture name to Obnevio calendar type name.
        /// </summary>
        private string ConvertToLfCalendarName(CultureInfo culture)
        {
            string lfCalendarName = "gregorian";

            System.Globalization.Calendar calendar = culture.Calendar;

            if (calendar is UmAlQuraCalendar)
            {
                lfCalendarName = "islamic-saudi";
            }
            else if (calendar is HijriCalendar)
            {
                lfCalendarName = "islamic-civil";
            }
            else if (calendar is ChineseLunisolarCalendar)
            {
                lfCalendarName = "chinese";
            }
            else if (calendar is HebrewCalendar)
            {
                lfCalendarName = "hebrew";
            }
            else if (calendar is JapaneseCalendar)
            {
                lfCalendarName = "japanese";
            }
            else if (calendar is PersianCalendar)
            {
                lfCalendarName = "persian";
            }
            else if (calendar is TaiwanCalendar)
            {
                lfCalendarName = "roc";
            }
            else if (calendar is ThaiBuddhistCalendar)
            {
                lfCalendarName = "buddhist";
            }

            return lfCalendarName;
        }

        private string LocalizeDateTimeFieldValue(string data, FieldType fieldType)
        {
            string dateValue = data;
            switch (fieldType)
            {
                case FieldType.Date:
                    dateValue = LfCalendar.CurrentLfCalendar.ConvertDateString(data, WebManager.ServerLocaleInfo.Calendar, WebManager.ServerLocaleInfo.Locale, WebManager.ServerLocaleInfo.TimeZoneId);
                    break;
                case FieldType.Time:
                    dateValue = LfCalendar.CurrentLfCalendar.ConvertTimeString(data, WebManager.ServerLocaleInfo.Calendar, WebManager.ServerLocaleInfo.Locale, WebManager.ServerLocaleInfo.TimeZoneId);
                    break;
                case FieldType.DateTime:
                    dateValue = LfCalendar.CurrentLfCalendar.ConvertDateTimeString(data, WebManager.ServerLocaleInfo.Calendar, WebManager.ServerLocaleInfo.Locale, WebManager.ServerLocaleInfo.TimeZoneId);
                    break;
            }
            return dateValue;
        }
        #endregion

        #region SuggestName
        public string SuggestName(FolderProperties folder, string documentName)
        {
            throw ER.NewNotSupportedException();
        }
        #endregion

        #endregion

        #region private methods

        /// <summary>
        /// Signs only when the document carries a signature. The server's manifest is fetched,
        /// signed locally with the certificate found by thumbprint, and sent back with the
        /// signature image and the public certificate, through a service instance separate from
        /// CreateDocument's.
        /// </summary>
        private void SignDocument(DocumentProperties document)
        {
            if (document.Signature != null)
            {
                SignatureProperties signature = document.Signature;
                string thumbprint = signature.Thumbprint;
                byte[] image = signature.Image;
                string comment = signature.Reason;
                string hashAlgorithm = string.Empty;

                using (IWebAccessService service = WebAccessServiceBase.Create())
                {
                    string serverVersion = WebManager.ScanningNegotiationResult == null ? string.Empty : WebManager.ScanningNegotiationResult.WebAccessVersion;
                    Version webAccessVersion = string.IsNullOrEmpty(serverVersion) ? new Version("9.0.0.0") : new Version(serverVersion);
                    bool ignoreAdapterType = webAccessVersion.Major < 11;

                    var certificate = CertificateSigning.GetX509CertificateByThumbprint(thumbprint);
                    byte[] manifest = service.GetDocumentManifest();
                    // hashAlgorithm starts empty and is filled by the signer through ref, then
                    // sent in the properties.
                    var signatureData = CertificateSigning.SignManifestByCertThumbprint(certificate, manifest, image, comment, ignoreAdapterType, ref hashAlgorithm);
                    var certificateData = CertificateSigning.GetPublicCertificateByThumbprint(thumbprint);

                    ScanningSignatureProperties properties = new ScanningSignatureProperties();
                    properties.Comment = comment;
                    properties.Thumbprint = thumbprint;
                    properties.SignatureImage = image;
                    properties.ImageMIMEType = signature.ImageMimeType;
                    // Asks the server to remove earlier signatures when this one is applied.
                    properties.RemovePreviousSignatures = true;
                    properties.SignatureData = signatureData;
                    properties.CertificateData = certificateData;
                    properties.HashAlgorithm = hashAlgorithm;
                    service.SignDocument(properties);
                }
            }
        }

        private string ReplaceNativeNumerals(string dateTime, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(dateTime))
            {
                return dateTime;
            }

            string cleanedDate;
            if (culture.TextInfo.IsRightToLeft)
            {
                cleanedDate = dateTime.Replace("\u200F", string.Empty);
            }
            else
            {
                cleanedDate = dateTime;
            }

            List<string> nativeDigits = new List<string>(culture.NumberFormat.NativeDigits);
            StringBuilder convertedDateTime = new StringBuilder();

            for (int i = 0; i < cleanedDate.Length; i++)
            {
                string convertedDigit = cleanedDate[i].ToString();
                int replacement = nativeDigits.IndexOf(convertedDigit);
                if (replacement >= 0)
                {
                    string replacementDigit = replacement.ToString(CultureInfo.InvariantCulture);
                    convertedDateTime.Append(replacementDigit);
                }
                else
                {
                    convertedDateTime.Append(convertedDigit);
                }
            }
            return convertedDateTime.ToString();
        }
        #endregion

        #region public variables

        /// <summary>
        /// Forgets folders cached by earlier documents, so the next CreateDocument starts from a
        /// copy of its parent folder.
        /// </summary>
        public void ClearCache()
        {
            folderCache.Clear();
        }

        #endregion

        #region private variables

        /// <summary>
        /// Keyed by parent folder name. CreateDocument fills it and only ClearCache empties it, so
        /// it lives as long as this store.
        /// </summary>
        Dictionary<string, FolderProperties> folderCache = new Dictionary<string, FolderProperties>();

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
