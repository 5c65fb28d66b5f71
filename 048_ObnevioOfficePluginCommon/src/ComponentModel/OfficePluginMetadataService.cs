/*
 * Builds and edits the metadata of one repository entry for an Office plug-in: its template, the
 * fields outside that template, and its tags, plus the rules for which metadata operations and
 * fields may be shown or edited. Initialize turns a CommonMetadataValue into ObnevioField and
 * ObnevioTag objects that all read and write values through the shared fieldValues and tagValues
 * stores. When a message parser is supplied, TryAssociateFields fills mapped fields from the
 * e-mail's sender, recipients, subject, times, priority or hashed identifiers.
 * GetUpdatedMetadataValue turns the edited objects back into a CommonMetadataValue and compares it
 * with OriginalMetadata to set change flags. The security checks use a lazily fetched entry
 * security object and the fromExistEntry flag to choose between assignment and modification
 * rights.
 */
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Services;
using Obnevio.Metadata.Token;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Resource.Error;
using Obnevio.OfficePlugin.Resource.Properties;
using Obnevio.OfficePlugin.UI;
using Obnevio.WebAccess.ClientLib;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Error = Obnevio.OfficePlugin.Resource.Error;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    public sealed class OfficePluginMetadataService : IMetadataService
    {
        /// <summary>
        /// Connection to the repository; assigned in Initialize and used by every lookup, security
        /// check and token counter call.
        /// </summary>
        private IOPConnector connector;
        /// <summary>
        /// Options read from the connector in Initialize; they supply the e-mail field map and the
        /// session counter used for token resolution.
        /// </summary>
        private OPConnectorOptions opts;

        /// <summary>
        /// Cache behind the Security property; stays null until the first security check runs.
        /// </summary>
        private CommonEntrySecurity security;
    
        /// <summary>
        /// Parent entry id, or -1 when not given; it is used only as a token value, and only when
        /// it is greater than zero.
        /// </summary>
        private int parentId = -1;
        /// <summary>
        /// Entry id, or -1 for a new entry; it is used to read metadata and security and to resolve
        /// the entry id token.
        /// </summary>
        private int entryId = -1;
        /// <summary>
        /// When true, default field values that contain tokens are resolved; only the two
        /// constructors that take a parent id set it.
        /// </summary>
        private bool paserDefaultTokens = false;
        /// <summary>
        /// True for constructors that bind to an existing entry; it switches the checks from
        /// assignment right to modification right and sets FromExistEntry on the produced metadata.
        /// </summary>
        private bool fromExistEntry = false;
        /// <summary>
        /// Names of fields already filled from the e-mail, so a later TryAssociateFields call does
        /// not ask for or overwrite those fields again.
        /// </summary>
        private List<string> mappedFields = new List<string>();

        /// <summary>
        /// Shared value store handed to every ObnevioField built here, so a value set on a field
        /// lands in this store and the reverse.
        /// </summary>
        private FieldValueStore fieldValues;
        /// <summary>
        /// Tags of the entry; Initialize replaces it with a new list, so references taken before a
        /// re-initialization keep the old objects.
        /// </summary>
        private List<ObnevioTag> tags;
        private TagValueStore tagValues;
        /// <summary>
        /// E-mail source for mapped fields; only the first constructor sets it, so the other
        /// constructors never map e-mail values.
        /// </summary>
        private IMessageParser messageParser;

        /// <summary>
        /// Interface view of the same store object; fields and GetFields write values through it.
        /// </summary>
        private IFieldValueStore FieldValueStore => fieldValues;
        private ITagValueStore TagValueStore => tagValues;

        /// <summary>
        /// Template plus fields outside the template that the editor shows; Initialize and
        /// ReloadTemplateField replace it.
        /// </summary>
        public ObnevioTemplateField EntryTemplateField { get; private set; }
        public ICollection<ObnevioTag> EntryTags => tags;
        /// <summary>
        /// Baseline that GetUpdatedMetadataValue compares against to set TemplateChanged,
        /// FieldsChanged and TagValuesChanged.
        /// </summary>
        public CommonMetadataValue OriginalMetadata { get; private set; }

        /// <summary>The connector and the entry (-1 for a new one) the service edits the metadata of.</summary>
        public IOPConnector Connector
        {
            get { return connector; }
        }

        public int EntryId
        {
            get { return entryId; }
        }

        private CommonEntrySecurity Security
        {
            get
            {
                // The security object is fetched once with the current entryId and reused, so a
                // change to the entry's rights or locks after that point is not seen by later
                // checks.
                if (security == null)
                    security = connector.GetEntrySecurity(entryId);
                return security;
            }
        }

        /// <summary>
        /// Constructor for metadata that does not yet belong to an entry: entryId stays -1,
        /// fromExistEntry stays false and OriginalMetadata is an empty value. Every supplied value
        /// therefore counts as a change against that empty baseline.
        /// </summary>
        public OfficePluginMetadataService(IOPConnector connector, CommonMetadataValue metadataValue, IMessageParser messageParser)
        {
            if (connector == null) throw Error.ER.NewArgumentNullException("connector");
            if (metadataValue == null) throw Error.ER.NewArgumentNullException("metadataValue");

            OriginalMetadata = new CommonMetadataValue();

            // The parser is stored before Initialize because Initialize calls TryAssociateFields,
            // which only maps e-mail values when a parser is already present.
            this.messageParser = messageParser;

            Initialize(connector, metadataValue);
        }

        /// <summary>
        /// Constructor for an existing entry: it reads the entry's metadata from the repository and
        /// uses it both as the baseline and as the source of the fields. Default-value tokens are
        /// left unresolved.
        /// </summary>
        public OfficePluginMetadataService(IOPConnector connector, int entryId)
        {
            if (connector == null) throw Error.ER.NewArgumentNullException("connector");

            this.entryId = entryId;
            fromExistEntry = true;
            OriginalMetadata = connector.GetEntryMetadata(this.entryId);

            Initialize(connector, OriginalMetadata);
        }

        /// <summary>
        /// Like the entry-only constructor, but it also records the parent id and turns on token
        /// resolution for default values.
        /// </summary>
        public OfficePluginMetadataService(IOPConnector connector, int parentId, int entryId)
        {
            if (connector == null) throw Error.ER.NewArgumentNullException("connector");

            this.parentId = parentId;
            this.entryId = entryId;
            paserDefaultTokens = true;
            fromExistEntry = true;
            OriginalMetadata = connector.GetEntryMetadata(this.entryId);

            Initialize(connector, OriginalMetadata);
        }

        /// <summary>
        /// Uses the supplied metadata instead of reading the entry, and keeps that same object as
        /// the baseline; Initialize may clear its template properties if the template lookup fails.
        /// </summary>
        public OfficePluginMetadataService(IOPConnector connector, CommonMetadataValue metadataValue, int parentId, int entryId)
        {
            if (connector == null) throw Error.ER.NewArgumentNullException("connector");
            if (metadataValue == null) throw Error.ER.NewArgumentNullException("metadataValue");

            this.parentId = parentId;
            this.entryId = entryId;
            paserDefaultTokens = true;
            fromExistEntry = true;
            OriginalMetadata = metadataValue;

            Initialize(connector, OriginalMetadata);
        }

        /// <summary>
        /// Maps a connector field type to the editor's field type. Unknown throws
        /// NotSupportedException, and any value not listed falls back to String.
        /// </summary>
        private static ObnevioFieldType CommonFieldTypeToFieldType(CommonFieldType fieldType)
        {
            switch (fieldType)
            {
                case CommonFieldType.Blob:
                    return ObnevioFieldType.Blob;
                case CommonFieldType.Date:
                    return ObnevioFieldType.Date;
                case CommonFieldType.Time:
                    return ObnevioFieldType.Time;
                case CommonFieldType.List:
                    return ObnevioFieldType.List;
                case CommonFieldType.Number:
                    return ObnevioFieldType.Number;
                case CommonFieldType.ShortInteger:
                    return ObnevioFieldType.ShortInteger;
                case CommonFieldType.LongInteger:
                    return ObnevioFieldType.LongInteger;
                case CommonFieldType.String:
                    return ObnevioFieldType.String;
                case CommonFieldType.DateTime:
                    return ObnevioFieldType.DateTime;
                case CommonFieldType.Unknown:
                    throw Error.ER.NewNotSupportedException();
                default:
                    return ObnevioFieldType.String;
            }
        }

        /// <summary>
        /// Maps the other way; any type not listed becomes Unknown, which
        /// CommonFieldTypeToFieldType would reject.
        /// </summary>
        private static CommonFieldType FieldTypeToCommonFieldType(ObnevioFieldType fieldType)
        {
            switch (fieldType)
            {
                case ObnevioFieldType.Blob:
                    return CommonFieldType.Blob;
                case ObnevioFieldType.Date:
                    return CommonFieldType.Date;
                case ObnevioFieldType.Time:
                    return CommonFieldType.Time;
                case ObnevioFieldType.List:
                    return CommonFieldType.List;
                case ObnevioFieldType.Number:
                    return CommonFieldType.Number;
                case ObnevioFieldType.ShortInteger:
                    return CommonFieldType.ShortInteger;
                case ObnevioFieldType.LongInteger:
                    return CommonFieldType.LongInteger;
                case ObnevioFieldType.String:
                    return CommonFieldType.String;
                case ObnevioFieldType.DateTime:
                    return CommonFieldType.DateTime;
                default:
                    return CommonFieldType.Unknown;
            }
        }

        /// <summary>
        /// Rebuilds the whole in-memory model from metadataValue: the template and its fields, then
        /// the fields outside the template, then the tags. Lookup failures are caught and leave
        /// that part empty instead of stopping the rest. The fields are created with values taken
        /// from fieldValues, so this store must be replaced first.
        /// </summary>
        private void Initialize(IOPConnector connector, CommonMetadataValue metadataValue)
        {
            this.connector = connector;
            opts = connector.GetOptions();

            EntryTemplateField = new ObnevioTemplateField();
            // A new store is created from the metadata's values and row numbers; fields built
            // afterwards are bound to it, and older fields keep the store they were built with.
            fieldValues = new FieldValueStore(metadataValue.FieldValues, metadataValue.RowNumbers);

            List<string> templateFieldName = new List<string>();

            // With an empty template, no template fields are loaded, so every stored field name is
            // treated as a field outside the template below.
            if (!metadataValue.EmptyTemplate)
            {
                CommonTemplate template = null;

                try
                {
                    template = this.connector.GetTemplateByName(metadataValue.TemplateName);
                }
                catch
                {
                    // When the template cannot be found by name, the metadata object itself is
                    // changed to an empty template with no options, so later change checks treat
                    // it as template-less.
                    template = null;
                    metadataValue.Options = CommonMetadataOptions.None;
                    metadataValue.EmptyTemplate = true;
                    metadataValue.TemplateName = string.Empty;
                }

                // Two lookups are needed: the name lookup gives the id and name for the template
                // header, and the full lookup by id gives fields, groups and required names. If
                // the second lookup fails, the header remains but has no fields.
                if (template != null)
                {
                    EntryTemplateField.Template = new ObnevioTemplate(template.Id, template.Name);

                    try
                    {
                        template = this.connector.GetFullTemplate(template.Id);
                    }
                    catch
                    {
                        template = null;
                    }

                    if (template != null)
                    {
                        List<ObnevioField> fields = new List<ObnevioField>();

                        foreach (CommonField field in template.Fields)
                        {
                            ObnevioField lfField = new ObnevioField(field.Id, field.Name,
                                CommonFieldTypeToFieldType(field.Type), CommonFieldTypeToFieldType(field.OriginalType),
                                field.Format, field.FormatPattern, field.Securities, FieldValueStore);

                            lfField.LocalizedName = field.LocalizedName;
                            lfField.Size = field.Size;
                            lfField.MaxListCount = field.MaxListCount;
                            lfField.RegexError = field.RegexError;
                            lfField.Regex = field.Regex;
                            // A field is required if it is required on its own or if the template
                            // lists its name as required.
                            lfField.IsRequired = (field.IsRequired) || (template.RequiredFields.Contains(field.Name));
                            lfField.IsMultiValued = field.IsMultiValued;
                            lfField.IsFormField = field.IsFormField;
                            lfField.IsParentFormField = field.IsParentFormField;
                            lfField.IsRestricted = field.IsRestricted;
                            // Tokens in the default value are resolved only when
                            // paserDefaultTokens is set; otherwise the default is copied
                            // unchanged.
                            lfField.DefaultValue = GetDefaultValueForFieldHasToken(field.DefaultValue);
                            lfField.ListValues = field.ListValues;
                            fields.Add(lfField);
                            templateFieldName.Add(lfField.Name);
                        }

                        // E-mail mapping runs after all template fields exist, so each mapped
                        // value is written into the shared store through its field.
                        TryAssociateFields(fields);

                        EntryTemplateField.Template.Fields = fields;
                        EntryTemplateField.Template.Groups = template.Groups;
                        EntryTemplateField.Template.FullLoaded = true;
                        EntryTemplateField.Template.LocalizedName = template.LocalizedName;
                    }
                }
            }

            // Values stored under names that the template does not define become separate fields.
            // For example, stored names A, B, C with template fields A and B produce one lookup
            // for C.
            IEnumerable<string> noTemplateField = fieldValues.FieldNames.Where(field => !templateFieldName.Contains(field));
            if (noTemplateField.Count() > 0)
            {
                ICollection<CommonField> fields = null;

                try
                {
                    // If the lookup fails, these values stay in the store but get no ObnevioField
                    // objects, so EntryTemplateField.Fields keeps its earlier contents.
                    fields = this.connector.GetFieldsByName(noTemplateField.ToArray());
                }
                catch
                {
                    fields = null;
                }

                if (fields != null)
                {
                    List<ObnevioField> noTemplateFields = new List<ObnevioField>(fields.Count);

                    foreach (CommonField field in fields)
                    {
                        ObnevioField lfField = new ObnevioField(field.Id, field.Name,
                            CommonFieldTypeToFieldType(field.Type), CommonFieldTypeToFieldType(field.OriginalType),
                            field.Format, field.FormatPattern, field.Securities, FieldValueStore);

                        lfField.LocalizedName = field.LocalizedName;
                        lfField.Size = field.Size;
                        lfField.MaxListCount = field.MaxListCount;
                        lfField.RegexError = field.RegexError;
                        lfField.Regex = field.Regex;
                        // Fields outside a template take only their own required flag; form-field
                        // and restriction flags are not copied here.
                        lfField.IsRequired = field.IsRequired;
                        lfField.IsMultiValued = field.IsMultiValued;
                        lfField.DefaultValue = GetDefaultValueForFieldHasToken(field.DefaultValue);
                        lfField.ListValues = field.ListValues;
                        noTemplateFields.Add(lfField);
                    }

                    TryAssociateFields(noTemplateFields);

                    EntryTemplateField.Fields = noTemplateFields;
                }
            }

            // Tags.
            tags = new List<ObnevioTag>();
            // The tag store is built from the tag values, and each tag created below is bound to
            // it.
            tagValues = new TagValueStore(metadataValue.TagValues);

            // Tags are fetched by the names of the stored tag values. If that lookup fails, the
            // entry has an empty tag list while the values remain in the store.
            if (metadataValue.TagValues.Count > 0)
            {
                string[] tagNames = new string[metadataValue.TagValues.Count];
                metadataValue.TagValues.Keys.CopyTo(tagNames, 0);

                ICollection<ObnevioTag> tags = null;

                try
                {
                    tags = this.connector.GetTagsByName(tagNames);
                }
                catch
                {
                    tags = null;
                }

                if (tags != null)
                {
                    List<ObnevioTag> entryTags = new List<ObnevioTag>(tags.Count);

                    foreach (ObnevioTag tag in tags)
                    {
                        // A new tag object bound to this service's store replaces the returned
                        // one, so its value comes from tagValues.
                        ObnevioTag entryTag = new ObnevioTag(tag.Id, tag.Name, TagValueStore);

                        entryTag.LocalizedName = tag.LocalizedName;
                        entryTag.Description = tag.Description;
                        entryTag.IsSecure = tag.IsSecure;
                        entryTag.WatermarkText = tag.WatermarkText;

                        entryTags.Add(entryTag);
                    }

                    this.tags = entryTags;
                }
            }
        }

        /// <summary>
        /// Fills one field from the e-mail according to the mapped id. Recipient ids give an array
        /// for multi-valued fields and a single joined string otherwise. Sent and received times
        /// use the invariant culture. Ids 11 and 12 give hex hash strings. String fields are then
        /// trimmed and cut to the field size, and the value is assigned only when the array is not
        /// empty.
        /// </summary>
        private void FillMappedValue(int mappedId, ObnevioField field)
        {
            List<object> values = new List<object>();

            switch (mappedId)
            {
                case 1:
                    values.Add(messageParser.SenderName);
                    break;
                case 2:
                    values.Add(messageParser.SenderEmailAddress);
                    break;
                case 3:
                    if (field.IsMultiValued)
                        values.AddRange(messageParser.RecipientsTo);
                    else
                        values.Add(messageParser.RecipientsTo_String);
                    break;
                case 4:
                    if (field.IsMultiValued)
                        values.AddRange(messageParser.RecipientsCC);
                    else
                        values.Add(messageParser.RecipientsCC_String);
                    break;
                case 5:
                    if (field.IsMultiValued)
                        values.AddRange(messageParser.RecipientsBCC);
                    else
                        values.Add(messageParser.RecipientsBCC_String);
                    break;
                case 6:
                    if (field.IsMultiValued)
                        values.AddRange(messageParser.RecipientsToAddress);
                    else
                        values.Add(messageParser.RecipientsToAddress_String);
                    break;
                case 7:
                    values.Add(messageParser.MailSubject);
                    break;
                case 8:
                    // The invariant culture keeps the date text the same whatever the user's
                    // locale is.
                    values.Add(messageParser.TimeSent.ToString(CultureInfo.InvariantCulture));
                    break;
                case 9:
                    values.Add(messageParser.TimeReceived.ToString(CultureInfo.InvariantCulture));
                    break;
                case 10:
                    // Priority is written as a number for numeric fields and as text for string
                    // fields; for any other type no value is added and the field is left
                    // untouched.
                    if (field.OriginalType == ObnevioFieldType.LongInteger
                        || field.OriginalType == ObnevioFieldType.Number
                        || field.OriginalType == ObnevioFieldType.ShortInteger)
                    {
                        values.Add(messageParser.Priority.ToString());
                    }
                    else if (field.OriginalType == ObnevioFieldType.String)
                    {
                        values.Add(messageParser.Priority_String);
                    }
                    break;
                case 11:
                    // Hash of the subject with reply and forward prefixes removed, so a reply and
                    // its original give the same identifier.
                    string normalizedTopic = GetNormalizedTopic(messageParser.MailSubject);
                    values.Add(GenerateMessageId(normalizedTopic));
                    break;
                case 12:
                    string messageIdClue = GetNormalizedTopic(messageParser.MailSubject);
                    DateTime timeSent = messageParser.TimeSent;
                    // The sent time is converted to UTC before formatting, so the same message
                    // gives the same hash in any time zone.
                    timeSent = timeSent.ToUniversalTime();
                    string emailDate = timeSent.ToString("yyyy-MM-ddTHH:mm:ssZ");
                    string emailFrom = messageParser.SenderName;
                    string[] emailTo = messageParser.RecipientsTo;
                    string emailToAsString = string.Join("; ", emailTo);

                    // The clue is the normalized subject, the UTC time, the sender name and the To
                    // recipients joined with "; ", concatenated with no separator, for example
                    // "Plan" + UTC time + "Ann" + "Bob; Cy". Any change to one of them changes the
                    // hash.
                    string clue = string.Format("{0}{1}{2}{3}", messageIdClue, emailDate, emailFrom, emailToAsString);
                    values.Add(GenerateMessageId(clue));
                    break;
                case 13:
                    if (field.IsMultiValued)
                        values.AddRange(messageParser.RecipientsCCAddress);
                    else
                        values.Add(messageParser.RecipientsCCAddress_String);
                    break;
                case 14:
                    if (field.IsMultiValued)
                        values.AddRange(messageParser.RecipientsBCCAddress);
                    else
                        values.Add(messageParser.RecipientsBCCAddress_String);
                    break;
                // Id 0 and any id not listed give a single empty string, which the emptiness check
                // below may keep from being assigned.
                case 0:
                default:
                    values.Add(string.Empty);
                    break;
            }

            // Only multi-valued To, CC, BCC and To-address lists have every element checked. For
            // other ids, including the CC and BCC address lists, only the first value is checked.
            if ((mappedId == 3 || mappedId == 4 || mappedId == 5 || mappedId == 6) && field.IsMultiValued)
            {
                if (field.OriginalType == ObnevioFieldType.String)
                {
                    for (var i = 0; i < values.Count; i++)
                    {
                        string value = (string)values[i];
                        value = value.Trim();
                        if (field.Size < value.Length)
                            values[i] = value.Substring(0, field.Size);
                    }
                }
            }
            else if (field.OriginalType == ObnevioFieldType.String && values.Count > 0)
            {
                // With Size 5, " Alice Smith " is trimmed to "Alice Smith", and because 5 < 11 the
                // stored value becomes "Alice".
                string value = (string)values[0];
                value = value.Trim();
                if (field.Size < value.Length)
                    values[0] = value.Substring(0, field.Size);
            }

            // MetadataHelper.IsNullOrEmpty decides whether the array counts as empty; only a
            // non-empty array replaces the field's current value.
            object[] fieldValue = values.ToArray();
            if (!MetadataHelper.IsNullOrEmpty(fieldValue))
                field.FieldValue = fieldValue;
        }

        /// <summary>
        /// The prefixes are separated by '|' and each keeps its trailing space, so "RE:Budget"
        /// without a space is not stripped.
        /// </summary>
        private const string SUBJ_PREFIXES = "RE: |FW: |FWD: |SV: |VS: |VL: |TR: |AW: |WG: |R: |RIF: |I: |FS: |VB: |RV: |RES: |ENC: |Odp: |PD: ";

        /// <summary>
        /// Given the message's subject, this function returns a normalized subject clue, by
        /// stripping off any leading prefix.
        /// </summary>
        private string GetNormalizedTopic(string subject)
        {
            // Removes known prefixes again and again until no pass changes the text. For "RE: FW:
            // Budget", the first pass strips "RE: " and then "FW: " (the prefixes are checked in
            // list order), and the second pass finds nothing, which gives "Budget". Matching
            // ignores case under the current culture.
            string normalizedTopic = subject;

            string prefixes = null;
            if (string.IsNullOrEmpty(prefixes))
                prefixes = SUBJ_PREFIXES;

            string[] pfxArr = prefixes.Split('|');

            if (pfxArr != null)
            {
                bool replaceOnce = true;
                // The loop repeats while the last pass removed something, so prefixes stacked in
                // any order are all removed.
                while (replaceOnce)
                {
                    replaceOnce = false;
                    foreach (string pfx in pfxArr)
                    {
                        if (normalizedTopic.StartsWith(pfx, StringComparison.CurrentCultureIgnoreCase))
                        {
                            normalizedTopic = normalizedTopic.Substring(pfx.Length);
                            replaceOnce = true;
                        }
                    }
                }
            }

            return normalizedTopic;
        }

        private string GenerateMessageId(string clue)
        {
            // The clue is hashed with SHA-256 over its UTF-8 bytes; the 32-byte digest becomes 64
            // lowercase hex characters.
            byte[] sourceBytes = Encoding.UTF8.GetBytes(clue);
            byte[] messageIdBin;
            using (SHA256 sha256 = new SHA256CryptoServiceProvider())
            {
                messageIdBin = sha256.ComputeHash(sourceBytes);
            }

            if (messageIdBin == null)
                return String.Empty;

            StringBuilder messageIdHex = new StringBuilder(128);// each byte typically requires two hex characters

            for (var i = 0; i < messageIdBin.Length; i++)
                messageIdHex.Append(messageIdBin[i].ToString("x2")); // "x2" formats the number as a string of 2 hex characters, including a leading zero.

            return messageIdHex.ToString();
        }

        /// <summary>
        /// Asks the options which of the given fields, not yet mapped, are tied to e-mail
        /// properties, and fills each one that matches. Nothing happens without a message parser.
        /// </summary>
        private void TryAssociateFields(IEnumerable<ObnevioField> fields)
        {
            if (messageParser != null)
            {
                // Names already in mappedFields are left out, so a field filled once keeps its
                // value when the same name is loaded again through GetFields or
                // GetFullTemplateFields.
                IEnumerable<string> allFieldNames = fields.Where((ObnevioField field) => !mappedFields.Contains(field.Name))
                                                            .Select((ObnevioField field) => field.Name);
                IDictionary<string, int> fieldNameMap = opts.GetEmailFieldMap(allFieldNames);

                if (fieldNameMap.Count > 0)
                {
                    foreach (ObnevioField field in fields)
                    {
                        // The map only has entries for mapped names. The field is recorded before
                        // it is filled, so it counts as mapped even if the e-mail gives no value.
                        if (fieldNameMap.TryGetValue(field.Name, out int mappedId))
                        {
                            mappedFields.Add(field.Name);
                            FillMappedValue(mappedId, field);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// return a resolved default value of a field which has a default value with tokens.
        /// </summary>
        /// <param name="defaultValue">the default field value</param>
        /// <returns>resolved default value</returns>
        private string GetDefaultValueForFieldHasToken(string defaultValue)
        {
            // Resolves tokens in a default value in two stages. First the session count token: if
            // that changes the text (ignoring case), the session counter is advanced. Then the
            // entry id and parent id tokens, which never advance the counter. Without
            // paserDefaultTokens, or without any tokens, the input is returned as is.
            string resolvedValue = defaultValue;
            if (paserDefaultTokens && TokenParser.HasTokens(defaultValue))
            {
                TokenResolver tokenResolver = new TokenResolver();
                // The resolver gets the current session count, so each default that really uses
                // the token makes the counter move once.
                tokenResolver.AddToken(NoTranslateStrings.SessionCountTokenName, opts.GetSessionCount());
                if (tokenResolver.ContainsTokens(defaultValue))
                {
                    resolvedValue = tokenResolver.ResolveTokens(defaultValue);
                    // The counter moves only when resolution actually changed the text, not merely
                    // because a token was found.
                    if (!string.Equals(resolvedValue, defaultValue, StringComparison.OrdinalIgnoreCase))
                    {
                        opts.UpdateSessionCount();
                    }
                }
                // The same resolver is reused, so the second stage also knows the session count
                // token; the entry id may be -1 when no entry exists.
                tokenResolver.AddToken(NoTranslateStrings.EntryIdTokenName, entryId.ToString());
                // The parent id token is defined only for positive parent ids; otherwise it stays
                // in the text unresolved.
                if (parentId > 0)
                {
                    tokenResolver.AddToken(NoTranslateStrings.ParentIdTokenName, parentId.ToString());
                }
                if (tokenResolver.ContainsTokens(resolvedValue))
                {
                    resolvedValue = tokenResolver.ResolveTokens(resolvedValue);
                }
            }

            return resolvedValue;
        }

        /// <summary>
        /// Rebuilds the model from the given metadata and converts it straight back, so the result
        /// carries change flags against OriginalMetadata and resolved default values. This replaces
        /// EntryTemplateField, the tags and the value store.
        /// </summary>
        public CommonMetadataValue GetUpdatedMetadataValue(CommonMetadataValue metadata)
        {
            Initialize(connector, metadata);

            return GetUpdatedMetadataValue(EntryTemplateField, tags);
        }

        /// <summary>
        /// Converts the edited template, fields and tags into a new CommonMetadataValue. It
        /// collects the values, compacts table columns into values plus row numbers, fills empty
        /// form fields from their defaults, and records whether each field may be written. It also
        /// sets the change flags by comparison with OriginalMetadata.
        /// </summary>
        public CommonMetadataValue GetUpdatedMetadataValue(ObnevioTemplateField newTemplateField, ICollection<ObnevioTag> newTags)
        {
            CommonMetadataValue metadataValue = new CommonMetadataValue();

            metadataValue.EmptyTemplate = newTemplateField.Template.EmptyTemplate;
            metadataValue.TemplateName = newTemplateField.Template.Name;

            metadataValue.FromExistEntry = fromExistEntry;

            // The template counts as changed when emptiness differs, or when both are non-empty
            // and the names differ apart from case; two empty templates never count as changed.
            if (OriginalMetadata.EmptyTemplate != newTemplateField.Template.EmptyTemplate)
            {
                metadataValue.Options |= CommonMetadataOptions.TemplateChanged;
            }
            else if (!OriginalMetadata.EmptyTemplate &&
                !string.Equals(OriginalMetadata.TemplateName, newTemplateField.Template.Name, StringComparison.OrdinalIgnoreCase))
            {
                metadataValue.Options |= CommonMetadataOptions.TemplateChanged;
            }

            // Fields outside the template are added first and template fields after them;
            // Dictionary.Add throws if a name appears in both lists, which Initialize avoids by
            // building them from disjoint name sets.
            Dictionary<string, object[]> fieldValues = new Dictionary<string, object[]>();
            foreach (ObnevioField field in newTemplateField.Fields)
            {
                fieldValues.Add(field.Name, (object[])field.FieldValue);
                metadataValue.SetFieldTypeMap(field.Name, FieldTypeToCommonFieldType(field.Type));
            }

            Dictionary<string, int[]> rowNumbers = new Dictionary<string, int[]>();
            // Template fields are handled in one of three ways: table columns are compacted, form
            // fields with a single empty value take their default, and all others are copied as
            // they are.
            foreach (ObnevioField field in newTemplateField.Template.Fields)
            {
                object[] fieldValue = field.FieldValue;

                // A group number above zero marks a table column, and its rows are stored without
                // gaps.
                if (newTemplateField.Template.Groups.TryGetValue(field.Name, out int group)
                    && (group > 0)) // table field.
                {
                    List<int> rowNumberList = new List<int>();
                    List<object> rowValueList = new List<object>();

                    // For example, values ["a", "", null, "b"] give values ["a", "b"] with row
                    // numbers [1, 4], since the rows are numbered from one.
                    for (int index = 0; index < fieldValue.Length; index++)
                    {
                        object value = fieldValue[index];
                        if ((value != null) && !(value is String && string.IsNullOrEmpty((string)value)))
                        {
                            rowNumberList.Add(index + 1);
                            rowValueList.Add(value);
                        }
                    }

                    fieldValues.Add(field.Name, rowValueList.ToArray());
                    rowNumbers.Add(field.Name, rowNumberList.ToArray());
                    metadataValue.SetFieldTypeMap(field.Name, FieldTypeToCommonFieldType(field.Type));
                }
                else if (field.IsFormField && fieldValue != null && fieldValue.Length == 1 && string.IsNullOrEmpty(fieldValue[0] as string) && !string.IsNullOrEmpty(field.DefaultValue))
                {
                    //this is a form field and its value is equal to empty because its value has not been set before. So set its value to its new default value
                    fieldValues.Add(field.Name, new object[] { field.DefaultValue });
                }
                else
                {
                    fieldValues.Add(field.Name, fieldValue);
                    metadataValue.SetFieldTypeMap(field.Name, FieldTypeToCommonFieldType(field.Type));
                }
            }

            // MetadataHelper compares the baseline values with the new ones; only when they differ
            // are FieldsChanged set and the date values re-read.
            if (MetadataHelper.FieldValuesAreDiff(OriginalMetadata.FieldValues, fieldValues))
            {
                metadataValue.Options |= CommonMetadataOptions.FieldsChanged;

                ObnevioCalendar lfCalendar = ObnevioCalendar.CurrentLfCalendar;

                // When the current calendar reports that it is not the same calendar, each date,
                // time or date-time value is read again as a string (non-strings become null) and
                // stored as a string array.
                if (lfCalendar != null && !lfCalendar.IsSameCalendar())
                {
                    //persian date case
                    foreach (ObnevioField field in newTemplateField.Fields)
                    {
                        if (fieldValues.ContainsKey(field.Name))
                        {
                            if (field.Type == ObnevioFieldType.Date || field.Type == ObnevioFieldType.DateTime || field.Type == ObnevioFieldType.Time)
                            {
                                var lstValues = fieldValues[field.Name].Select(value => value as string);

                                List<string> gregorianDates = new List<string>();

                                foreach (var strValue in lstValues)
                                {
                                    gregorianDates.Add(strValue);
                                }

                                fieldValues[field.Name] = gregorianDates.ToArray();
                            }
                        }
                    }

                    foreach (ObnevioField field in newTemplateField.Template.Fields)
                    {
                        if (fieldValues.ContainsKey(field.Name))
                        {
                            if (field.Type == ObnevioFieldType.Date || field.Type == ObnevioFieldType.DateTime || field.Type == ObnevioFieldType.Time)
                            {
                                var lstValues = fieldValues[field.Name].Select(value => value as string);

                                List<string> gregorianDates = new List<string>();

                                foreach (var strValue in lstValues)
                                {
                                    gregorianDates.Add(strValue);
                                }

                                fieldValues[field.Name] = gregorianDates.ToArray();
                            }
                        }
                    }
                }
            }

            // Records for each field name that has a value whether the entry may write it. Blob
            // fields never may. A new entry needs the assignment right, and an existing entry
            // needs the modification right.
            Dictionary<string, bool> fieldCanBeAssigned = new Dictionary<string, bool>();

            foreach (ObnevioField field in newTemplateField.Fields)
            {
                if (fieldValues.ContainsKey(field.Name))
                {
                    bool canBeAssigned = true;

                    if (field.Type == ObnevioFieldType.Blob)
                    {
                        canBeAssigned = false;
                    }
                    else
                    {
                        if (!fromExistEntry && !field.HasRight(ObnevioFieldSecurities.AssignmentRight))
                            canBeAssigned = false;

                        if (fromExistEntry && !field.HasRight(ObnevioFieldSecurities.ModificationRight))
                            canBeAssigned = false;
                    }

                    fieldCanBeAssigned.Add(field.Name, canBeAssigned);
                }
            }

            foreach (ObnevioField field in newTemplateField.Template.Fields)
            {
                if (fieldValues.ContainsKey(field.Name))
                {
                    bool canBeAssigned = true;

                    if (field.Type == ObnevioFieldType.Blob)
                    {
                        canBeAssigned = false;
                    }
                    else
                    {
                        if (!fromExistEntry && !field.HasRight(ObnevioFieldSecurities.AssignmentRight))
                            canBeAssigned = false;

                        if (fromExistEntry && !field.HasRight(ObnevioFieldSecurities.ModificationRight))
                            canBeAssigned = false;
                    }

                    fieldCanBeAssigned.Add(field.Name, canBeAssigned);
                }
            }

            // Tag values are keyed by tag name; duplicate tag names in newTags would make Add
            // throw.
            Dictionary<string, string> tagValues = new Dictionary<string, string>();

            foreach (ObnevioTag tag in newTags)
            {
                tagValues.Add(tag.Name, tag.TagValue);
            }

            // Only a difference with the baseline tag values, as judged by MetadataHelper, sets
            // TagValuesChanged.
            if (MetadataHelper.TagValuesAreDiff(OriginalMetadata.TagValues, tagValues))
            {
                metadataValue.Options |= CommonMetadataOptions.TagValuesChanged;
            }

            metadataValue.FieldValues = fieldValues;
            metadataValue.RowNumbers = rowNumbers;
            metadataValue.FieldCanBeAssigned = fieldCanBeAssigned;

            metadataValue.TagValues = tagValues;

            return metadataValue;
        }

        /// <summary>
        /// Returns a copy of the given values in which only the session count token is resolved.
        /// Each value that the resolution changes advances the session counter once. Unchanged
        /// values and non-string values are kept as the original objects, and the input dictionary
        /// is not changed.
        /// </summary>
        public IDictionary<string, object[]> ResolveCustomTokens(IDictionary<string, object[]> fieldValues)
        {
            Dictionary<string, object[]> resolvedFieldValues = new Dictionary<string, object[]>();
            foreach (KeyValuePair<string, object[]> fieldValue in fieldValues)
            {
                List<object> resolvedValues = new List<object>();
                foreach (object value in fieldValue.Value)
                {
                    string stringValue = value as string;
                    string resolvedValue = stringValue;
                    // A new resolver is made per value, so each value gets the session count as it
                    // stands after any update made for the previous value.
                    if (TokenParser.HasTokens(stringValue))
                    {
                        TokenResolver tokenResolver = new TokenResolver();
                        tokenResolver.AddToken(NoTranslateStrings.SessionCountTokenName, opts.GetSessionCount());
                        if (tokenResolver.ContainsTokens(stringValue))
                        {
                            resolvedValue = tokenResolver.ResolveTokens(stringValue);
                        }
                    }
                    // Non-string values give a null string, which equals the null result, so they
                    // take the else branch and are kept as they are.
                    if (!string.Equals(resolvedValue, stringValue, StringComparison.OrdinalIgnoreCase))
                    {
                        opts.UpdateSessionCount();
                        resolvedValues.Add(resolvedValue);
                    }
                    else
                    {
                        resolvedValues.Add(value);
                    }
                }
                resolvedFieldValues.Add(fieldValue.Key, resolvedValues.ToArray());
            }

            return resolvedFieldValues;
        }

        /// <summary>
        /// Replaces the baseline, so later change flags are computed against this metadata; fields
        /// and tags are not rebuilt.
        /// </summary>
        public void UpdateMetadataValue(CommonMetadataValue metadataValue)
        {
            OriginalMetadata = metadataValue;
        }

        /// <summary>
        /// Decides whether a metadata operation is shown at all. Loading and form refresh are
        /// always shown. Template assignment is hidden for read-only connections and, for existing
        /// entries, when metadata rights are missing or the entry is locked by someone else.
        /// Version label and tag features follow the connector's hide flags, and unknown operations
        /// are hidden.
        /// </summary>
        public bool OperationVisible(MetadataOperation operation)
        {
            switch (operation)
            {
                case MetadataOperation.LoadEntryTemplateField:
                case MetadataOperation.LoadNoEntryTemplateField:
                case MetadataOperation.RefreshFormField:
                case MetadataOperation.LoadEntryTag:
                    return true;

                case MetadataOperation.AssignEntryTemplateField:
                    {
                        if (connector.IsReadOnly())
                            return false;

                        // Existing entries need the ModifyMetadata right and must not be locked,
                        // or permanently locked, by another user; new entries skip these checks.
                        if (fromExistEntry)
                        {
                            if (!Security.HasRight(CommonEntryRights.ModifyMetadata))
                                return false;

                            if (Security.IsPlocked && !Security.IsPlockByMe)
                                return false;

                            if (Security.IsLocked && !Security.IsLockedByMe)
                                return false;
                        }
                    }
                    return true;

                case MetadataOperation.AssignEntryVersionLabel:
                    {
                        if (connector.GetConnectorInfo().HideVersionLabel)
                            return false;

                        // The version label is shown for a new entry, or for an existing entry
                        // with the ModifyMetadata right.
                        return (!fromExistEntry || Security.HasRight(CommonEntryRights.ModifyMetadata));
                    }

                case MetadataOperation.AssignEntryTagValues:
                    {
                        return !connector.GetConnectorInfo().HideTagComments;
                    }
                case MetadataOperation.AssignTagWatermark:
                    {
                        return !connector.GetConnectorInfo().HideTagWatermark;
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Decides whether a shown operation can be used. Template assignment also needs the
        /// ApplyTemplate privilege. Loading the entry template also needs the modification right on
        /// every non-blob template field of an existing entry. The other loads need the usual
        /// read-only, rights and lock checks, and form refresh is always allowed.
        /// </summary>
        public bool OperationEnabled(MetadataOperation operation)
        {
            switch (operation)
            {
                case MetadataOperation.AssignEntryTemplateField:
                    {
                        if (connector.IsReadOnly())
                            return false;

                        // The extended privilege value is cast to the connector's privilege type
                        // for the check.
                        if (!connector.HasPrivilege((CommonPrivileges)CommonPrivilegesEx.ApplyTemplate))
                            return false;

                        if (fromExistEntry)
                        {
                            if (!Security.HasRight(CommonEntryRights.ModifyMetadata))
                                return false;

                            if (Security.IsPlocked && !Security.IsPlockByMe)
                                return false;

                            if (Security.IsLocked && !Security.IsLockedByMe)
                                return false;
                        }
                    }
                    return true;

                case MetadataOperation.LoadEntryTemplateField:
                    {
                        if (connector.IsReadOnly())
                            return false;

                        if (fromExistEntry)
                        {
                            if (!Security.HasRight(CommonEntryRights.ModifyMetadata))
                                return false;

                            if (Security.IsPlocked && !Security.IsPlockByMe)
                                return false;

                            if (Security.IsLocked && !Security.IsLockedByMe)
                                return false;

                            // A single non-blob template field without the modification right
                            // disables loading the template for an existing entry.
                            foreach (ObnevioField field in EntryTemplateField.Template.Fields)
                            {
                                if (field.Type != ObnevioFieldType.Blob && !field.HasRight(ObnevioFieldSecurities.ModificationRight))
                                    return false;
                            }
                        }
                    }
                    return true;

                case MetadataOperation.LoadNoEntryTemplateField:
                case MetadataOperation.LoadEntryTag:
                    {
                        if (connector.IsReadOnly())
                            return false;

                        if (fromExistEntry)
                        {
                            if (!Security.HasRight(CommonEntryRights.ModifyMetadata))
                                return false;

                            if (Security.IsPlocked && !Security.IsPlockByMe)
                                return false;

                            if (Security.IsLocked && !Security.IsLockedByMe)
                                return false;
                        }
                    }
                    return true;

                // Form refresh stays enabled even on read-only connections.
                case MetadataOperation.RefreshFormField:
                    return true;

                case MetadataOperation.AssignEntryVersionLabel:
                    {
                        if (connector.GetConnectorInfo().HideVersionLabel)
                            return false;

                        return true;
                    }

                default:
                    return false;
            }
        }

        /// <summary>
        /// A field is editable only on a writable connection, and never when it is a blob inside a
        /// template. For existing entries it also needs the ModifyMetadata right, no foreign lock
        /// and the field's modification right. New entries need only the field's assignment right.
        /// </summary>
        public bool FieldEnabled(ObnevioField field, bool insideTemplate)
        {
            if (connector.IsReadOnly())
                return false;

            if (insideTemplate && field.Type == ObnevioFieldType.Blob)
                return false;

            if (fromExistEntry)
            {
                if (!Security.HasRight(CommonEntryRights.ModifyMetadata))
                    return false;

                if (Security.IsPlocked && !Security.IsPlockByMe)
                    return false;

                if (Security.IsLocked && !Security.IsLockedByMe)
                    return false;

                return field.HasRight(ObnevioFieldSecurities.ModificationRight);
            }

            return field.HasRight(ObnevioFieldSecurities.AssignmentRight);
        }

        /// <summary>
        /// Template fields are always visible. Blob fields outside a template are hidden, and other
        /// fields outside a template need the modification right for existing entries or the
        /// assignment right for new ones.
        /// </summary>
        public bool FieldVisible(ObnevioField field, bool insideTemplate)
        {
            if (insideTemplate)
                return true;

            if (field.Type == ObnevioFieldType.Blob)
                return false;

            if (fromExistEntry)
                return field.HasRight(ObnevioFieldSecurities.ModificationRight);

            return field.HasRight(ObnevioFieldSecurities.AssignmentRight);
        }

        /// <summary>
        /// Reads an existing entry's metadata again and rebuilds the template and non-template
        /// fields into local objects. Only when everything succeeds are OriginalMetadata,
        /// EntryTemplateField and fieldValues replaced together. Unlike Initialize, it does not map
        /// e-mail values, rebuild tags or clear the template on a failed lookup. For new entries it
        /// returns the current model unchanged.
        /// </summary>
        public ObnevioTemplateField ReloadTemplateField()
        {
            try
            {
                // New entries have nothing stored to reload, so the current template field is
                // returned as it is.
                if (fromExistEntry)
                {
                    CommonMetadataValue metadataValue = connector.GetEntryMetadata(entryId);

                    ObnevioTemplateField entryTemplateField = new ObnevioTemplateField();

                    FieldValueStore fieldValues = new FieldValueStore(metadataValue.FieldValues, metadataValue.RowNumbers);
                    List<string> templateFieldName = new List<string>();
                    if (!metadataValue.EmptyTemplate)
                    {
                        CommonTemplate template = null;

                        try
                        {
                            template = this.connector.GetTemplateByName(metadataValue.TemplateName);
                        }
                        catch
                        {
                            template = null;
                        }

                        if (template != null)
                        {
                            entryTemplateField.Template = new ObnevioTemplate(template.Id, template.Name);

                            try
                            {
                                template = this.connector.GetFullTemplate(template.Id);
                            }
                            catch
                            {
                                template = null;
                            }

                            if (template != null)
                            {
                                List<ObnevioField> fields = new List<ObnevioField>();

                                foreach (CommonField field in template.Fields)
                                {
                                    ObnevioField lfField = new ObnevioField(field.Id,
                                        field.Name, CommonFieldTypeToFieldType(field.Type), CommonFieldTypeToFieldType(field.OriginalType),
                                        field.Format, field.FormatPattern, field.Securities, fieldValues);

                                    lfField.LocalizedName = field.LocalizedName;
                                    lfField.Size = field.Size;
                                    lfField.MaxListCount = field.MaxListCount;
                                    lfField.RegexError = field.RegexError;
                                    lfField.Regex = field.Regex;
                                    lfField.IsRequired = (field.IsRequired) || (template.RequiredFields.Contains(field.Name));
                                    lfField.IsMultiValued = field.IsMultiValued;
                                    lfField.IsFormField = field.IsFormField;
                                    lfField.IsParentFormField = field.IsParentFormField;
                                    lfField.IsRestricted = field.IsRestricted;
                                    lfField.DefaultValue = GetDefaultValueForFieldHasToken(field.DefaultValue);
                                    lfField.ListValues = field.ListValues;
                                    fields.Add(lfField);
                                    templateFieldName.Add(lfField.Name);
                                }

                                entryTemplateField.Template.Groups = template.Groups;
                                entryTemplateField.Template.Fields = fields;
                                entryTemplateField.Template.LocalizedName = template.LocalizedName;
                                entryTemplateField.Template.FullLoaded = true;
                            }
                        }
                    }

                    IEnumerable<string> noTemplateField = fieldValues.FieldNames.Where(field => !templateFieldName.Contains(field));
                    if (noTemplateField.Count() > 0)
                    {
                        ICollection<CommonField> fields = null;

                        try
                        {
                            fields = this.connector.GetFieldsByName(noTemplateField.ToArray());
                        }
                        catch
                        {
                            fields = null;
                        }

                        if (fields != null)
                        {
                            List<ObnevioField> noTemplateFields = new List<ObnevioField>(fields.Count);

                            foreach (CommonField field in fields)
                            {
                                ObnevioField lfField = new ObnevioField(field.Id, field.Name,
                                    CommonFieldTypeToFieldType(field.Type), CommonFieldTypeToFieldType(field.OriginalType),
                                    field.Format, field.FormatPattern, field.Securities, fieldValues);

                                lfField.LocalizedName = field.LocalizedName;
                                lfField.Size = field.Size;
                                lfField.MaxListCount = field.MaxListCount;
                                lfField.RegexError = field.RegexError;
                                lfField.Regex = field.Regex;
                                lfField.IsRequired = field.IsRequired;
                                lfField.IsMultiValued = field.IsMultiValued;
                                lfField.DefaultValue = GetDefaultValueForFieldHasToken(field.DefaultValue);
                                lfField.ListValues = field.ListValues;
                                noTemplateFields.Add(lfField);
                            }

                            entryTemplateField.Fields = noTemplateFields;
                        }
                    }

                    // The three members are assigned together at the end, so an exception earlier
                    // leaves the previous model whole.
                    this.OriginalMetadata = metadataValue;
                    this.EntryTemplateField = entryTemplateField;
                    this.fieldValues = fieldValues;
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user instead of rethrown, and the previous
                // EntryTemplateField is returned.
                LFMessageBoxUtil.ShowException(ex);
            }

            return EntryTemplateField;
        }

        /// <summary>
        /// Retrieves all templates from the repository.
        /// </summary>
        /// <returns>return templates</returns>
        public ICollection<ObnevioTemplate> GetAllTemplates()
        {
            // Builds light template objects holding id, name and localized name. On failure the
            // error is shown and an empty or partial list is returned.
            List<ObnevioTemplate> templates = new List<ObnevioTemplate>();
            try
            {
                ICollection<CommonTemplate> everyTemplate = connector.GetTemplates();
                foreach (CommonTemplate template in everyTemplate)
                {
                    ObnevioTemplate everyObnevioTemplate = new ObnevioTemplate(template.Id, template.Name);
                    everyObnevioTemplate.LocalizedName = template.LocalizedName;
                    templates.Add(everyObnevioTemplate);
                }

                // The list is ordered by the comparison that ObnevioTemplate defines.
                templates.Sort();
            }
            catch (Exception ex)
            {
                LFMessageBoxUtil.ShowException(ex);
            }

            return templates;
        }

        /// <summary>
        /// Retrieves all fields from the repository.
        /// Note: These fields are not full loaded, do not
        /// contain values such as the size, format, regex, etc.
        ///       To obtain the full information of the field,
        /// call GetFields with correct fields' names
        /// </summary>
        /// <returns>return fields</returns>
        public ICollection<ObnevioField> GetAllFields()
        {
            // Returns light field objects with id, name, type and localized name only, bound to
            // the shared value store. Errors are shown, and the list built so far is returned.
            List<ObnevioField> fields = new List<ObnevioField>();

            try
            {
                ICollection<CommonField> everyField = connector.GetFields();
                foreach (CommonField field in everyField)
                {
                    // This shorter constructor takes no original type, format or securities, so
                    // rights checks on these objects depend on ObnevioField's defaults.
                    ObnevioField everyObnevioField = new ObnevioField(field.Id, field.Name,
                        CommonFieldTypeToFieldType(field.Type), this.FieldValueStore);
                    everyObnevioField.LocalizedName = field.LocalizedName;
                    fields.Add(everyObnevioField);
                }

                fields.Sort();
            }
            catch (Exception ex)
            {
                LFMessageBoxUtil.ShowException(ex);
            }

            return fields;
        }

        /// <summary>
        /// Retrieves all tags from the repository
        /// </summary>
        /// <returns>return tags</returns>
        public ICollection<ObnevioTag> GetAllTags()
        {
            // Unlike the other getters, errors here are not caught and reach the caller. Each
            // returned tag is bound to the shared tag store.
            ICollection<ObnevioTag> commonTags = connector.GetTags();

            List<ObnevioTag> tags = new List<ObnevioTag>(commonTags.Count);
            foreach (ObnevioTag tag in commonTags)
            {
                ObnevioTag newTag = new ObnevioTag(tag.Id, tag.Name, this.TagValueStore);
                newTag.LocalizedName = tag.LocalizedName;
                newTag.Description = tag.Description;
                newTag.IsSecure = tag.IsSecure;
                newTag.WatermarkText = tag.WatermarkText;
                tags.Add(newTag);
            }

            return tags;
        }

        /// <summary>
        /// Retrieves a collection of fields by their names.
        /// </summary>
        /// <param name="fieldsName">the names of the fields to get</param>
        /// <returns>return fields</returns>
        public ICollection<ObnevioField> GetFields(string[] fieldsName)
        {
            // Loads full field definitions by name, binds them to the shared store and then
            // applies e-mail mapping to those not yet mapped; connector errors reach the caller.
            ICollection<CommonField> fields = connector.GetFieldsByName(fieldsName);
            List<ObnevioField> commonFields = new List<ObnevioField>(fields.Count);
            foreach (CommonField field in fields)
            {
                ObnevioField commField = new ObnevioField(field.Id, field.Name,
                    CommonFieldTypeToFieldType(field.Type), CommonFieldTypeToFieldType(field.OriginalType),
                    field.Format, field.FormatPattern, field.Securities, this.FieldValueStore);
                commField.LocalizedName = field.LocalizedName;
                commField.Size = field.Size;
                commField.MaxListCount = field.MaxListCount;
                commField.RegexError = field.RegexError;
                commField.Regex = field.Regex;
                commField.IsRequired = field.IsRequired;
                commField.IsMultiValued = field.IsMultiValued;
                // A non-empty default whose tokens resolve also overwrites the field's stored value.
                // Such a call can therefore replace what the user entered and advance the session counter.
                if (!string.IsNullOrEmpty(field.DefaultValue))
                {
                    //if the token resolution of default value has effects, just do it and update default value and field value to session number updated value.
                    commField.DefaultValue = this.GetDefaultValueForFieldHasToken(field.DefaultValue);
                    if (!string.Equals(commField.DefaultValue, field.DefaultValue, StringComparison.Ordinal))
                        this.FieldValueStore[field.Name] = new object[] { commField.DefaultValue };
                }
                commField.ListValues = field.ListValues;
                commonFields.Add(commField);
            }

            // Mapping runs after the default values may have been written, so an e-mail value can
            // replace a resolved default in the store.
            TryAssociateFields(commonFields);

            return commonFields;
        }

        /// <summary>
        /// Retrieves a full loaded template from the repository
        /// some field parameters are not obtained from GetAllFields,
        /// such as size, format, number of lines, regex,
        /// use this method to obtain the full template
        /// </summary>
        /// <param name="templateId">the id of the template</param>
        /// <param name="groups">get the groups that the fields in this template belong to</param>
        /// <param name="requiredFields">get the required field names in this template</param>
        /// <returns>return fields</returns>
        public ICollection<ObnevioField> GetFullTemplateFields(int templateId,
            out Dictionary<string, int> groups, out List<string> requiredFields)
        {
            // Loads a template's fields, groups and required names by id. The out parameters are
            // always assigned: empty collections when the template is missing or the lookup fails,
            // with the error shown to the user.
            List<ObnevioField> fields = new List<ObnevioField>();

            try
            {
                CommonTemplate template = connector.GetFullTemplate(templateId);
                if (template != null)
                {
                    foreach (CommonField field in template.Fields)
                    {
                        ObnevioField commField = new ObnevioField(field.Id, field.Name,
                            CommonFieldTypeToFieldType(field.Type), CommonFieldTypeToFieldType(field.OriginalType),
                            field.Format, field.FormatPattern, field.Securities, this.FieldValueStore);
                        commField.LocalizedName = field.LocalizedName;
                        commField.Size = field.Size;
                        commField.MaxListCount = field.MaxListCount;
                        commField.RegexError = field.RegexError;
                        commField.Regex = field.Regex;
                        commField.IsRequired = (field.IsRequired) || (template.RequiredFields.Contains(field.Name));
                        commField.IsMultiValued = field.IsMultiValued;
                        commField.IsFormField = field.IsFormField;
                        commField.IsParentFormField = field.IsParentFormField;
                        commField.IsRestricted = field.IsRestricted;
                        commField.DefaultValue = GetDefaultValueForFieldHasToken(field.DefaultValue);
                        commField.ListValues = field.ListValues;
                        fields.Add(commField);
                    }

                    // The template's own collections are passed back to the caller, not copies
                    // made here.
                    groups = template.Groups;
                    requiredFields = template.RequiredFields;
                }
                else
                {
                    groups = new Dictionary<string, int>();
                    requiredFields = new List<string>();
                }
            }
            catch (Exception ex)
            {
                LFMessageBoxUtil.ShowException(ex);

                groups = new Dictionary<string, int>();
                requiredFields = new List<string>();
            }

            // Mapping also runs after a failure, but then the list is empty and nothing is filled.
            TryAssociateFields(fields);

            return fields;
        }

        /// <summary>
        /// Retrieves the form fields ids which need to be updated.
        /// Calculated form fields are always returned.
        /// Conditionalized form fields (only the field required to update) are returned when exists
        /// </summary>
        /// <param name="firstLoadOrTemplateChange">indicates if this is first time loading</param>
        /// <param name="newFieldValues">the field values got from refresh or empty</param>
        /// <param name="fieldPreValue">the updated field's old value for guid, users don't change guid</param>
        public IDictionary<int, IList<string>> GetFormFieldsNeedUpdate(int templateId, int updatedFieldId,
            bool firstLoadOrTemplateChange, IDictionary<string, object[]> newFieldValues, object[] fieldPreValue)
        {
            // Asks the connector which form fields must be refreshed. With no new values it sends
            // the stored values. Otherwise it adds each stored value whose name is missing from
            // newFieldValues, so caller values take precedence, and this changes the caller's
            // dictionary.
            try
            {
                if (newFieldValues == null)
                {
                    return connector.GetFormFieldsNeedUpdate(templateId, updatedFieldId, firstLoadOrTemplateChange, fieldValues, fieldPreValue);
                }

                // For example, stored {A: [1], B: [2]} and new {B: [9]} send {B: [9], A: [1]}.
                foreach (KeyValuePair<string, object[]> fieldValue in fieldValues)
                {
                    if (!newFieldValues.ContainsKey(fieldValue.Key))
                    {
                        newFieldValues.Add(fieldValue);
                    }
                }

                return connector.GetFormFieldsNeedUpdate(templateId, updatedFieldId, firstLoadOrTemplateChange, newFieldValues, fieldPreValue);
            }
            catch (Exception ex)
            {
                LFMessageBoxUtil.ShowException(ex);
            }

            // Reached only after an error, so callers get an empty map and no fields are
            // refreshed.
            return new Dictionary<int, IList<string>>();
        }

        /// <summary>
        /// createNewTag Creates the new tag and returns it.
        /// </summary>
        public ObnevioTag CreateNewTag(string name, string description)
        {
            // Creates the tag through the connector and wraps it in a tag bound to the shared
            // store with an empty value. The localized name is not copied. On failure the error is
            // shown and null is returned.
            try
            {
                ObnevioTag tag = connector.CreateNewTag(name, description);
                return new ObnevioTag(tag.Id, tag.Name, this.TagValueStore) { Description = tag.Description, IsSecure = tag.IsSecure, WatermarkText = tag.WatermarkText, TagValue = string.Empty };
            }
            catch (Exception ex)
            {
                LFMessageBoxUtil.ShowException(ex);
            }

            return null;
        }
    }
}
