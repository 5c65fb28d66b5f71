/*
 * Exposes repository data to the Office plugin through the session `lfdb`. It builds template,
 * field and tag descriptions with names localized for `this.Language`, and recomputes form-logic
 * dropdown lists from client values. It also derives an entry's security flags and handles
 * locking, export and version control. `GetFullTemplate` and `GetFormFieldsNeedUpdate` both get
 * their rule set from `cacheManager` and fill lists through `GetFormFieldList`. `GetFullTemplate`
 * and the PDF branch of `ExportEdoc` read `connectorOptions` directly, while `GetOptions` creates
 * it on first use if it is unset. Exports report progress through `ProgressPercent`, and `Lock`
 * and `PersistentUnlock` drop the entry's cache item so later reads do not reuse stale state.
 */
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.DocumentServices;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Audit;
using Obnevio.RepositoryAccess.Common;
using Obnevio.WebAccess.ClientLib;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security.Principal;
using System.Text;
using System.Xml;

namespace Obnevio.OfficePlugin.Connector.LFSOImpl
{
    internal partial class LFSOConnector : IOPConnector, IDisposable
    {
        /// <summary>
        /// Builds a complete template in two passes. The first pass converts each field and
        /// attaches its localized name, list values, form-logic marking, group id and required
        /// flag. The second pass, run only when form-logic rules exist, fills the lists of
        /// top-level form fields from the fields' default values.
        /// </summary>
        public CommonTemplate GetFullTemplate(int templateId)
        {
            var templateInfo = Template.GetInfo(templateId, true, lfdb);
            var cTemplate = LFSOConverter.From(templateInfo);
            var formLogicRule = this.cacheManager.GetTemplateFormLogicRule(templateInfo);
            var fields = new List<CommonField>();
            // Filled with Dictionary.Add, so two fields with the same name in one template would
            // throw ArgumentException.
            var cGroups = new Dictionary<string, int>();
            var cRequiredFields = new List<string>();
            foreach (var templateField in templateInfo.Fields)
            {
                var field = LFSOConverter.From(templateField, false);
                field.LocalizedName = GetLocalizedName(templateField.Name, this.AllFieldLocalizedNames);
                if (templateField.FieldType == FieldType.List)
                {
                    field.ListValues = MetadataHelper.NormalizeFieldListValue(GetFieldListValue(templateField));
                    // Only a positive MaxDropDownLength caps the list; zero or a negative value
                    // leaves MaxListCount as the converter set it.
                    if (this.connectorOptions.MaxDropDownLength > 0)
                        field.MaxListCount = this.connectorOptions.MaxDropDownLength;
                }
                // The field is passed by ref so the rule may update or replace it before it is
                // added to the list.
                formLogicRule.SetFormField(ref field);
                fields.Add(field);
                cGroups.Add(field.Name, templateInfo.GetFieldGroupId(field.Name));
                if (templateInfo.IsFieldRequiredForTemplate(field.Name))
                    cRequiredFields.Add(field.Name);
            }

            if (formLogicRule.Count > 0)
            {
                // Seeded with every field's default value, because no user input exists yet when a
                // template is first loaded.
                var fieldValues = new FieldValueCollection();
                foreach (var templateField in fields)
                    fieldValues[templateField.Name] = templateField.DefaultValue;

                foreach (var fld in fields)
                {
                    // Rules are evaluated only for form fields the current user may read or write.
                    if (fld.IsFormField && (fld.HasRight(ObnevioFieldSecurities.Read) || fld.HasRight(ObnevioFieldSecurities.Write)))
                    {
                        var ruleInfo = formLogicRule[fld.Id];
                        // A non-null, zero-length ParentFields marks a rule that depends on no
                        // other field, so its list can be computed from defaults alone; a null
                        // array is skipped.
                        if (ruleInfo.ParentFields != null && ruleInfo.ParentFields.Length == 0)
                        {
                            fld.ListValues = MetadataHelper.NormalizeFieldListValue(this.GetFormFieldList(ruleInfo, fieldValues, fld.Name));
                            if (this.connectorOptions.MaxDropDownLength > 0)
                                fld.MaxListCount = this.connectorOptions.MaxDropDownLength;
                        }
                    }
                }
            }

            cTemplate.Fields = fields;
            cTemplate.Groups = cGroups;
            cTemplate.RequiredFields = cRequiredFields;
            cTemplate.LocalizedName = this.GetLocalizedName(templateInfo.Name, this.AllTemplateLocalizedNames);

            return cTemplate;
        }

        /// <summary>
        /// Two-level lookup, first by primary name and then by the session language. When either
        /// level has no entry the result is String.Empty, so callers always get a string rather
        /// than a missing-key exception.
        /// </summary>
        private string GetLocalizedName(string primaryName, Dictionary<string, Dictionary<string, string>> localizedNamePool)
        {
            string result;
            Dictionary<string, string> byLanguage;
            if (!localizedNamePool.TryGetValue(primaryName, out byLanguage))
                result = String.Empty;
            else if (!byLanguage.TryGetValue(this.Language, out result))
                result = String.Empty;
            return result;
        }

        /// <summary>
        /// Maps the common field type to the repository FieldType and delegates to the overload
        /// below.
        /// </summary>
        private bool TryParseDateTime(object v, CommonFieldType type, out DateTime dt)
        {
            return this.TryParseDateTime(v, LFSOConverter.To(type), out dt);
        }

        /// <summary>
        /// Parses a client value as a date or time using the invariant culture. A value that is not
        /// a string becomes null through `as`, so it fails to parse. Any other type returns false
        /// with dt set to DateTime.MinValue.
        /// </summary>
        private bool TryParseDateTime(object v, FieldType type, out DateTime dt)
        {
            bool result = false;
            if (type == FieldType.Date)
                result = DateTime.TryParse(v as string, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
            else if (type == FieldType.DateTime)
                result = DateTime.TryParse(v as string, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
            else if (type == FieldType.Time && v is string)
            {
                // APSEVEN-1296: Server expects a short day to follow when setting time only
                result = DateTime.TryParse("1/1/1970 " + (v as string).Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)
                    || DateTime.TryParse((v as string).Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
            }
            else
                dt = DateTime.MinValue;
            return result;
        }

        /// <summary>
        /// Recomputes dropdown lists after a field changes. Client strings are first converted into
        /// typed values in a FieldValueCollection. Then every rule that GetEffectiveRules returns
        /// for updatedFieldId is evaluated, mapping field id to its normalized list. An unknown
        /// template or a template without rules yields an empty dictionary.
        /// </summary>
        public IDictionary<int, IList<string>> GetFormFieldsNeedUpdate(int templateId, int updatedFieldId, bool firstLoadOrTemplateChange, IDictionary<string, object[]> fieldValues, object[] fieldValue)
        {
            var fieldsNeedUpdate = new Dictionary<int, IList<string>>();
            var templateInfo = Template.GetInfo(templateId, lfdb);
            if (templateInfo != null)
            {
                var formLogicRule = this.cacheManager.GetTemplateFormLogicRule(templateInfo);
                if (formLogicRule.Count > 0)
                {
                    var fieldValueCollection = new FieldValueCollection();
                    foreach (var fld in templateInfo.Fields)
                    {
                        var fieldName = fld.Name;
                        // Only fields present in the client dictionary are copied; others stay
                        // absent from the collection the rules see.
                        if (fieldValues.ContainsKey(fieldName))
                        {
                            // Each element of a Date or DateTime array is replaced by its parsed
                            // DateTime, and unparsable elements are kept as sent. A null array
                            // leaves the field out of the collection entirely.
                            if (fld.FieldType == FieldType.Date || fld.FieldType == FieldType.DateTime)
                            {
                                object[] vv = fieldValues[fieldName];
                                if (vv != null)
                                {
                                    object[] newVV = new object[vv.Length];
                                    int i = 0;
                                    foreach (var v in vv)
                                    {
                                        DateTime dt;
                                        if (this.TryParseDateTime(v, fld.FieldType, out dt))
                                            newVV[i] = dt;
                                        else
                                            newVV[i] = v;
                                        i++;
                                    }
                                    fieldValueCollection[fieldName] = newVV;
                                }
                            }
                            else if (fld.FieldType == FieldType.Time)
                            {
                                object[] vv = fieldValues[fieldName];
                                if (vv != null)
                                {
                                    object[] newVV = new object[vv.Length];
                                    int i = 0;
                                    foreach (var v in vv)
                                    {
                                        DateTime dt;
                                        if (this.TryParseDateTime(v, fld.FieldType, out dt))
                                            newVV[i] = new TimeOfDay(dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
                                        else
                                            newVV[i] = v;

                                        i++;
                                    }
                                    fieldValueCollection[fieldName] = newVV;
                                }
                            }
                            else
                            {
                                fieldValueCollection[fieldName] = fieldValues[fieldName];
                            }
                        }
                    }

                    // Each affected rule gets its own list. Dictionary.Add throws if two rules
                    // report the same FieldId.
                    foreach (var fieldInfo in formLogicRule.GetEffectiveRules(updatedFieldId))
                    {
                        var fieldList = new List<string>();
                        fieldList.AddRange(MetadataHelper.NormalizeFieldListValue(GetFormFieldList(fieldInfo, fieldValueCollection)));
                        fieldsNeedUpdate.Add(fieldInfo.FieldId, fieldList);
                    }
                }
            }
            return fieldsNeedUpdate;
        }

        /// <summary>
        /// Lists every field definition with its localized name; the enumerator is disposed by the
        /// using block.
        /// </summary>
        public ICollection<CommonField> GetFields()
        {
            List<CommonField> result = new List<CommonField>();
            using (var reader = Field.EnumAll(lfdb))
                foreach (FieldInfo field in reader)
                {
                    var cField = LFSOConverter.From(field, true);
                    cField.LocalizedName = this.GetLocalizedName(field.Name, this.AllFieldLocalizedNames);
                    result.Add(cField);
                }
            return result;
        }

        /// <summary>
        /// Lists every template with its localized name but without field details, unlike
        /// GetFullTemplate.
        /// </summary>
        public ICollection<CommonTemplate> GetTemplates()
        {
            List<CommonTemplate> result = new List<CommonTemplate>();
            using (var reader = Template.EnumAll(lfdb))
                foreach (TemplateInfo t in reader)
                {
                    var cTemplate = LFSOConverter.From(t);
                    cTemplate.LocalizedName = this.GetLocalizedName(t.Name, this.AllTemplateLocalizedNames);
                    result.Add(cTemplate);
                }
            return result;
        }

        /// <summary>
        /// Enumerates only the tags the session is authorized to see.
        /// </summary>
        public ICollection<ObnevioTag> GetTags()
        {
            List<ObnevioTag> result = new List<ObnevioTag>();
            using (var reader = this.lfdb.EnumAuthorizedTags())
                foreach (TagInfo t in reader)
                {
                    var tag = LFSOConverter.From(t);
                    tag.LocalizedName = this.GetLocalizedName(t.Name, this.AllTagLocalizedNames);
                    result.Add(tag);
                }
            return result;
        }

        /// <summary>
        /// Combines effective rights, parent-volume rights and state flags into one result. A first
        /// listing reads link, lock, checkout and redaction-log columns. A second listing reads the
        /// creator and parent volume. Ownership is decided by comparing column strings with the
        /// session identity's string form.
        /// </summary>
        public CommonEntrySecurity GetEntrySecurity(int docId)
        {
            var lfdbUserName = this.lfdb.UserIdentity.ToString();
            var entry = RepositoryAccessHelper.GetEntryInfoSafely(docId, this.lfdb);
            var effectiveRights = entry.GetEffectiveRights();
            EntryListingSettings sqlSettings = new EntryListingSettings();
            sqlSettings.AddColumn(SystemColumn.FlagsEx);
            sqlSettings.AddColumn(SystemColumn.Flags);              /* for "Is Link" security */
            sqlSettings.AddColumn(SystemColumn.IsPersistentLocked);
            sqlSettings.AddColumn(SystemColumn.Locker);             /* for "Is Locked and Owned By User" security */
            sqlSettings.AddColumn(SystemColumn.CheckoutUser);       /* for "Is Checked Out and Owned By User" security */
            sqlSettings.AddColumn(SystemColumn.DocLockingUser);     /* for "Is Checked In and Locked and Owned By User" security */
            sqlSettings.AddColumn(SystemColumn.IsRedactLog);        /* for "Is Redaction Log" security */
            var listing = new SingleEntryListing(docId, sqlSettings, this.lfdb);
            bool isLink = false;
            // Row 1 is the only row, since SingleEntryListing covers the single entry docId.
            var flags = listing.GetDatum(1, SystemColumn.Flags);
            if (((int)flags & (int)EntryFlags.LinkEntry) == (int)EntryFlags.LinkEntry)
                isLink = true;

            // Write is always set as the starting flag; every other flag is OR-ed onto it.
            CommonEntrySecurityFlags securityFlags = CommonEntrySecurityFlags.Write;

            CommonEntrySecurityFlags clientFlags = securityFlags;
            if (isLink)
            {
                clientFlags |= CommonEntrySecurityFlags.IsLink;
            }
            var isLocked = listing.GetDatum(1, SystemColumn.IsPersistentLocked);
            // The cast to bool? treats a null datum like false, so only an explicit true marks the
            // entry locked.
            if (((bool?)isLocked) == true)
            {
                clientFlags |= CommonEntrySecurityFlags.IsLocked;
            }

            var lockOwner = listing.GetDatumAsString(1, SystemColumn.Locker);
            if (!string.IsNullOrEmpty(lockOwner))
            {
                clientFlags |= CommonEntrySecurityFlags.IsLockedAndUserDefined;

                // An exact, case-sensitive string comparison between the locker column and the
                // session identity.
                if (lockOwner == lfdbUserName)
                    clientFlags |= CommonEntrySecurityFlags.IsLockedAndOwnedByUser;
            }

            var checkoutUser = listing.GetDatumAsString(1, SystemColumn.CheckoutUser);
            if (!string.IsNullOrEmpty(checkoutUser))
            {
                clientFlags |= CommonEntrySecurityFlags.IsCheckedOutAndUserDefined;

                if (checkoutUser == lfdbUserName)
                    clientFlags |= CommonEntrySecurityFlags.IsCheckedOutAndOwnedByUser;
            }

            var docLockingUser = listing.GetDatumAsString(1, SystemColumn.DocLockingUser);
            // Unlike the lock and checkout columns, this column only sets the owned-by-user flag
            // and has no user-defined counterpart.
            if (!string.IsNullOrEmpty(docLockingUser) && docLockingUser == lfdbUserName)
                clientFlags |= CommonEntrySecurityFlags.IsDocLockedAndOwnedByUser;

            var redactLog = listing.GetDatum(1, SystemColumn.IsRedactLog);
            // The datum must be a boxed int equal to 1; any other type or value leaves the flag
            // unset.
            if (redactLog is int && (int)redactLog == 1)
                clientFlags |= CommonEntrySecurityFlags.IsRedactLog;
            listing.Dispose();

            EntryListingSettings sqlSettings2 = new EntryListingSettings();
            sqlSettings2.AddColumn(SystemColumn.Creator);
            sqlSettings2.AddColumn(SystemColumn.IsPersistentLocked);
            sqlSettings2.AddColumn(SystemColumn.ParentVolume);
            string parentVolume;
            using (var listing2 = new SingleEntryListing(docId, sqlSettings2, this.lfdb))
            {
                var creatorSidString = listing2.GetDatum(1, SystemColumn.Creator)?.ToString();
                // The creator column holds a SID string; a null datum leaves creatorSid null,
                // which later skips the direct creator match.
                var creatorSid = creatorSidString == null ? null : new SecurityIdentifier(creatorSidString);
                parentVolume = listing2.GetDatumAsString(1, SystemColumn.ParentVolume);

                // Version Control ?
                VersionGroup vg = null;
                // Only document entries can carry a version group, so folders and links never get
                // IsVersionControlled.
                var doc = entry as DocumentInfo;
                if (doc != null)
                {
                    vg = RepositoryAccessHelper.GetDocumentInfoVersionGroup(doc);
                }
                if (vg != null)
                {
                    clientFlags |= CommonEntrySecurityFlags.IsVersionControlled;
                }

                // Redaction Log
                if ((clientFlags & CommonEntrySecurityFlags.IsRedactLog) == CommonEntrySecurityFlags.IsRedactLog)
                {
                    // A creator SID equal to the session identity grants the creator flag
                    // directly. Otherwise a successful exclusive lock is taken as proof of the
                    // right, and any exception from the attempt leaves the flag unset.
                    if (creatorSid != null && this.lfdb.UserIdentity == creatorSid)
                        clientFlags |= CommonEntrySecurityFlags.UserIsRedactLogCreator;
                    else
                    {
                        // might be a different creator, let's try for the assignment explicitly
                        var sourceDoc = GetActiveDocument(docId);
                        try
                        {
                            sourceDoc.LockWithCheck(LockType.Exclusive);
                            clientFlags |= CommonEntrySecurityFlags.UserIsRedactLogCreator;
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // Repository rights are converted to the common enums by numeric cast, so the two enum
            // sets must share bit values.
            var commonEntrySecurity = new CommonEntrySecurity
            {
                EffectiveRight = (CommonEntryRights)effectiveRights,
                VolumeRights = (CommonVolumeRights)Volume.GetInfo(parentVolume, lfdb).GetEffectiveRights(),
                Flags = clientFlags
            };
            return commonEntrySecurity;
        }

        /// <summary>
        /// Creates the options on first call from the session; later calls return the same
        /// instance.
        /// </summary>
        public OPConnectorOptions GetOptions()
        {
            if (this.connectorOptions == null)
                this.connectorOptions = new LFSOConnectorOptions(this.lfdb);
            return this.connectorOptions;
        }

        /// <summary>
        /// Refreshes the document before locking so the lock check sees current state. A null
        /// comment is sent as an empty string. Only the lock's UTC creation time is returned.
        /// </summary>
        public CommonPLockData PersistentLock(int entryId, string comment)
        {
            var sourceDoc = GetActiveDocument(entryId);
            sourceDoc.Refresh(false);

            PersistentLock l = sourceDoc.LockPersistentlyWithCheck(comment ?? "");

            CommonPLockData cPLock = new CommonPLockData { LockDateTime = l.CreationTimestampUtc };
            return cPLock;
        }

        /// <summary>
        /// Creates a tag with the given name and description and returns it converted to the common
        /// form.
        /// </summary>
        public ObnevioTag CreateNewTag(string tagName, string tagDescription)
        {
            var tagInfo = Tag.Create(new TagInfo { Name = tagName, Description = tagDescription }, false, this.lfdb);
            return LFSOConverter.From(tagInfo);
        }


        /// <summary>
        /// Releases a persistent lock only when one exists, but removes the entry's cache item in
        /// every case.
        /// </summary>
        public void PersistentUnlock(int entryId, bool checkin)
        {
            var sourceDoc = GetActiveDocument(entryId);
            if (sourceDoc.IsPersistentlyLocked)
                sourceDoc.Unlock();

            this.cacheManager.RemoveItem(entryId);
        }

        public void Lock(int entryId)
        {
            // we might be locking to purge versions so let's invalidate whatever we have
            this.cacheManager.RemoveItem(entryId);

            // GetActiveDocument may return null here, in which case nothing is locked.
            var sourceDoc = GetActiveDocument(entryId);
            if (sourceDoc != null)
                sourceDoc.LockWithCheck(LockType.Exclusive);
        }

        /// <summary>
        /// Unlocking consists only of disposing the document object returned by GetActiveDocument.
        /// </summary>
        public void Unlock(int entryId)
        {
            try
            {
                RepositoryAccessHelper.DisposeDocumentInfo(GetActiveDocument(entryId));
            }
            catch
            {
                // in case it doesnt exist, we are removing the lock anyway
            }
        }

        /// <summary>
        /// Copies the electronic file to filePath in 16 KB chunks. Progress is bytes written over
        /// ElecDocumentSize, clamped to at least 1 to avoid division by zero. For a 40,000-byte
        /// file, the first chunk gives 100 * 16384 / 40000 = 40.
        /// </summary>
        public string ExportEdoc(int entryId, string filePath)
        {
            var sourceDoc = GetActiveDocument(entryId);
            string ext;
            using (var stream = sourceDoc.ReadEdoc(out ext))
            {
                byte[] buffer = new byte[16 * 1024];
                using (var fileStream = LongFile.Create(filePath))
                {
                    long fileSize = Math.Max(1, sourceDoc.ElecDocumentSize);
                    for (;;)
                    {
                        int read = stream.Read(buffer, 0, buffer.Length);
                        if (read == 0)
                            break;
                        fileStream.Write(buffer, 0, read);
                        this.ProgressPercent = (int)((100L * fileStream.Length) / fileSize);
                    }
                }
                // Set after the loop, so progress always ends at 100 even when the reported size
                // differs from the bytes copied.
                this.ProgressPercent = 100;
            }
            // Returns the document's Extension property, not the ext value reported by ReadEdoc.
            return sourceDoc.Extension;
        }

        /// <summary>
        /// Resolves the entry to a document, following a link to its target when the target is a
        /// document. It then writes either an XML reference, the raw electronic file, or a PDF of
        /// the pages. It returns the extension of what was written and records an audit event when
        /// a reason with a positive id is given.
        /// </summary>
        public string ExportEdoc(int entryId, ExportDocFormat format, CommonAuditReason reason, string filePath)
        {
            DocumentInfo sourceDoc = null;
            var sourceEntry = RepositoryAccessHelper.GetEntryInfoSafely(entryId, this.lfdb);
            if (sourceEntry.EntryType == EntryType.Document)
                sourceDoc = (DocumentInfo)sourceEntry;
            else if (sourceEntry.EntryType == EntryType.Link)
            {
                var shortcut = (ShortcutInfo)sourceEntry;
                if (shortcut.TargetType == EntryType.Document)
                    sourceDoc = Document.GetDocumentInfo(shortcut.TargetId, this.lfdb);
            }

            // APSEVEN-2147: request for entries other than documents (i.e., folders, Etc.) should always be returned as
            // XML.
            if (sourceDoc == null || format == ExportDocFormat.Xlf)
            {
                // Writes a UTF-16 XML reference of the form obnevio/repository[@name]/entry[@id]
                // instead of content, and reports the extension "lfe".
                var settings = new XmlWriterSettings();
                settings.Encoding = Encoding.Unicode;
                using (var stream = LongFile.Create(filePath))
                using (StreamWriter w = new StreamWriter(stream, Encoding.Unicode))
                using (XmlWriter xw = XmlWriter.Create(w, settings))
                {
                    xw.WriteStartElement("obnevio");
                    xw.WriteStartElement("repository");
                    xw.WriteAttributeString("name", this.lfdb.Repository.Name);
                    xw.WriteStartElement("entry");
                    xw.WriteAttributeString("id", XmlConvert.ToString(entryId));
                    xw.WriteEndElement();
                    xw.WriteEndElement();
                    xw.WriteEndElement();
                }

                return "lfe";
            }

            // A non-empty extension means the document has an electronic file, which is copied
            // unchanged; otherwise its pages are rendered to PDF.
            if (!string.IsNullOrEmpty(sourceDoc.Extension))
            {
                string ext;
                using (var stream = sourceDoc.ReadEdoc(out ext))
                {
                    byte[] buffer = new byte[16 * 1024];
                    using (var fileStream = LongFile.Create(filePath))
                    {
                        long fileSize = Math.Max(1, sourceDoc.ElecDocumentSize);
                        for (;;)
                        {
                            int read = stream.Read(buffer, 0, buffer.Length);
                            if (read == 0)
                                break;
                            fileStream.Write(buffer, 0, read);
                            this.ProgressPercent = (int)((100L * fileStream.Length) / fileSize);
                        }
                    }
                    this.ProgressPercent = 100;
                }

                // Auditing happens only after a successful copy, and records the document's own
                // extension as the format.
                if (reason != null && reason.Id > 0)
                {
                    var e = new AuditEvent(AuditEventType.ExportDoc, this.lfdb);
                    e.AuditReasonId = reason.Id;
                    e.Format = sourceDoc.Extension;
                    e.EntryId = sourceDoc.Id;
                    e.Comment = reason.Comment;
                    e.ReportAuditEvent();
                }
                return sourceDoc.Extension;
            }
            else
            {
                var exporter = new DocumentExporter();
                // Base PDF options. The connector settings below only add to them or adjust the
                // exporter.
                PdfExportOptions pdfExportOptions = PdfExportOptions.ExcludeDocInfo | PdfExportOptions.ExportPageSetup;

                // APSEVEN-897: add settings to match the desktop client
                // Annotations settings
                exporter.IncludeAnnotations = connectorOptions.ExportImageIncludeAnnotations;
                exporter.BlackoutRedactions = connectorOptions.ExportImageIncludeRedacts;

                // When ExportImageConvertPdfAnnotations is true, annotations are included whatever
                // ExportImageIncludeAnnotations says. Any other value, including null, adds
                // IgnoreObjPdf instead.
                if (connectorOptions.ExportImageConvertPdfAnnotations == true)
                {
                    exporter.IncludeAnnotations = true;
                }
                else
                {
                    pdfExportOptions |= PdfExportOptions.IgnoreObjPdf;
                }

                // PDF/A-1b output
                if (connectorOptions.ExportImagePdfA == true)
                {
                    pdfExportOptions |= PdfExportOptions.PerformPdfAConversion;
                }

                // Lossless jpeg compression. 
                if (connectorOptions.ExportImagePdfLossless == true)
                {
                    // A quality of 100 is used when lossless output is requested; otherwise the
                    // exporter keeps its own default.
                    exporter.CompressionQuality = 100;
                }

                // ReplaceRedactionsWithText
                if (connectorOptions.ExportTextRedactText == true)
                {
                    // Only the first character is used, so padding never changes it. An empty
                    // setting gives 'X', "#" becomes "# " and gives '#', and "AB" gives 'A'.
                    string rc = connectorOptions.RedactCharacter;
                    if (string.IsNullOrEmpty(rc))
                        rc = "X ";
                    else if (rc.Length < 2)
                        rc = rc + " ";
                    exporter.RedactionCharacter = rc[0];
                }

                // Exports every page of the document to filePath with the options built above.
                exporter.ExportPdf(sourceDoc, sourceDoc.AllPages, pdfExportOptions, filePath);

                if (reason != null && reason.Id > 0)
                {
                    var e = new AuditEvent(AuditEventType.ExportDoc, this.lfdb);
                    e.AuditReasonId = reason.Id;
                    e.Format = "pdf";
                    e.EntryId = sourceDoc.Id;
                    e.Comment = reason.Comment;
                    if (sourceDoc.PageCount > 0)
                    {
                        // The audited range covers all pages, for example "1-12" for a 12-page
                        // document; a document with no pages gets no range.
                        var rangeStr = "1-" + Convert.ToString(sourceDoc.PageCount, CultureInfo.InvariantCulture);
                        e.PageRange = new PageRange(rangeStr);
                    }
                    e.ReportAuditEvent();
                }
                return "pdf";
            }
        }

        /// <summary>
        /// Checks out only a document not already checked out. It then clears the comment and
        /// saves, so the working copy starts without the previous comment.
        /// </summary>
        public void Checkout(int entryId)
        {
            var doc = GetActiveDocument(entryId);
            if (!doc.IsCheckedOut)
            {
                doc.CheckOut();
                doc.Comment = string.Empty;
                doc.Save();
            }
        }

        /// <summary>
        /// Saves any new comment before check-in so it lands on the created version. Then it splits
        /// Label on semicolons, trims each part, skips empty parts, and adds the rest to the last
        /// entry of the version history. For example, "draft; v2;;" adds "draft" and "v2".
        /// </summary>
        public void Checkin(int entryId, CommonNewVersionOptions options)
        {
            var doc = GetActiveDocument(entryId);
            if (!string.IsNullOrEmpty(options.Comment))
                doc.Comment = options.Comment;
            doc.Save();
            doc.CheckIn();
            if (!string.IsNullOrEmpty(options.Label))
            {
                var version = doc.GetVersionHistory().Last();
                var labels = options.Label.Split(';');
                foreach (var l in labels)
                {
                    var tl = l.Trim();
                    if (!string.IsNullOrEmpty(tl))
                        version.AddLabel(tl);
                }
                version.Save();
            }
        }

        public void RevertToVersion(int entryId, int version)
        {
            var doc = GetActiveDocument(entryId);
            doc.Revert(version);
        }

        /// <summary>
        /// Uses the same comment-then-label sequence as Checkin, but starts version control instead
        /// of checking in; the labels go to the last version in the history.
        /// </summary>
        public void PutUnderVersionControl(int entryId, CommonNewVersionOptions options)
        {
            var doc = GetActiveDocument(entryId);
            if (!string.IsNullOrEmpty(options.Comment))
                doc.Comment = options.Comment;
            doc.Save();
            doc.PutUnderVersionControl();
            if (!string.IsNullOrEmpty(options.Label))
            {
                var version = doc.GetVersionHistory().Last();
                var labels = options.Label.Split(';');
                foreach (var l in labels)
                {
                    var tl = l.Trim();
                    if (!string.IsNullOrEmpty(tl))
                        version.AddLabel(tl);
                }
                version.Save();
            }
        }

        /// <summary>
        /// Looks up the version by number; an unknown number is a silent no-op.
        /// </summary>
        public void DeleteVersion(int entryId, int version)
        {
            var doc = GetActiveDocument(entryId);
            var v = doc.GetVersionHistory().Where(x => x.Version == version).FirstOrDefault();
            if (v != null)
            {
                v.Delete(""); // NOTE: do not take reason here, fails if it requires one and none given
                v.Save();
            }
        }

        /// <summary>
        /// View mode on the repository adapter wins first. A missing session is also treated as
        /// read-only, so callers never dereference a null lfdb through this check.
        /// </summary>
        public bool IsReadOnly()
        {
            bool isReadOnly = RepositoryAdapter != null && RepositoryAdapter.ViewMode;
            if (isReadOnly)
                return true;
            return this.lfdb == null || this.lfdb.IsReadOnly;
        }

        /// <summary>
        /// Resolves the folder by path and asks it for a name for a new child based on docName.
        /// </summary>
        public string GetSuggestedName(string folderPath, string docName)
        {
            var nsn = Folder.GetFolderInfo(folderPath, lfdb);
            return nsn.GetNameSuggestionForChild(docName);
        }
    }
}
