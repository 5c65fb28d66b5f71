/*
 * Keeps one metadata field definition on the client, checks each edit against the field's type and
 * format, and moves the definition to and from the server as XML. Setters and ChangeType record
 * what changed as FieldProperties bits. Save, ToXml and Refresh read those bits to choose what to
 * send or which local edits to keep over server values. FromXml loads a server prop element and
 * parses the default value only once the whole element has been read. TryParseValue turns text
 * into the CLR value each field type uses, and the DefaultValue setter, ChangeType and FromXml all
 * call it. A field whose record was expunged is addressed by name, document id and version instead
 * of by id.
 */
namespace Obnevio.RepositoryAccess
{
    using Obnevio.RepositoryAccess.Common;
    using Obnevio.RepositoryAccess.Properties;
    using MileVia.Security.Principal;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Security;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// One metadata field definition. Each setter records the changed property in setProps, and
    /// Save sends only those properties unless the field is new. Security comes from
    /// SecureObnevioObject and is tracked under FieldProperties.Security.
    /// </summary>
    [Serializable]
    public class FieldInfo : SecureObnevioObject, IFieldInfo, ISerializable, IObnevioObject
    {
        /// <summary>
        /// Bit masks inside the flags word. Each boolean property below owns one bit, its setter
        /// keeps that bit in step with the boolean, and FromXml decodes the bits back into the
        /// booleans. For example, a required, indexed field carries 0x2 | 0x4 = 6.
        /// </summary>
        private const int PROP_FLAG_MULTIVALUE = 0x1;
        private const int PROP_FLAG_REQUIRED = 0x2;
        private const int PROP_FLAG_INDEXED = 0x4;
        private const int PROP_FLAG_WARN_BLANK = 0x10;
        private const int PROP_FLAG_HIDE_LIST_VALUES = 0x20;
        private const int PROP_FLAG_INDEXED_FOR_REPORTING = 0x40;
        private const int PROP_FLAG_AUTO_EXTRACT = 0x80;
        /// <summary>
        /// These starting values, String with length 40, are the same ones ChangeType sets when a
        /// field becomes a string.
        /// </summary>
        internal FieldType type = FieldType.String;
        internal string name;
        internal int length = 40;
        internal object defaultValue;
        internal string constraint = "";
        internal string constraintError = "";
        /// <summary>
        /// The raw word that ToXml writes as propflags. The boolean fields that follow are decoded
        /// copies, and every writer of this class updates the word and the booleans together.
        /// </summary>
        internal int flags;
        internal bool isRequired;
        internal bool isMultiValue;
        internal bool isIndexed;
        internal bool warnIfBlank;
        internal bool hideListValues;
        internal bool isIndexedForReporting;
        internal bool autoExtract;
        internal string description = "";
        /// <summary>
        /// Both counts come from the server. No setter records them, ToXml never writes them, and
        /// Refresh overwrites them whether or not local changes are kept.
        /// </summary>
        internal int entryCount;
        internal int containingTemplateCount;
        /// <summary>
        /// Filled by FromXml, ListValuesFromXml or SetItemList. ChangeType clears it when a List
        /// field becomes any other type.
        /// </summary>
        internal FieldItemList listItems = new FieldItemList();
        internal FieldFormat format;
        internal string currency = "";
        internal string formatPattern = "";
        /// <summary>
        /// Read from the briefcaseid attribute and kept through serialization, but ToXml does not
        /// send it.
        /// </summary>
        internal int briefcaseId;
        /// <summary>
        /// -1 until the server sends a groupid attribute. Setting it through FieldGroupId does not
        /// mark the field as modified.
        /// </summary>
        internal int fieldGroupid = -1;
        internal int fieldLocalflags;
        /// <summary>
        /// Left out of serialization, so a deserialized copy starts with no recorded changes and
        /// IsModified then depends only on the base class.
        /// </summary>
        [NonSerialized]
        internal FieldProperties setProps;
        /// <summary>
        /// docid and version are set only by the expunged-field constructor and are used only to
        /// build the URI of that expunged record.
        /// </summary>
        private int docid;
        private List<TemplateInfo> containingTemplates = new List<TemplateInfo>();
        private int version;

        /// <summary>
        /// Any recorded property bit, Security included, counts as a modification, as does any
        /// pending state the base class reports.
        /// </summary>
        public override bool IsModified =>
            this.setProps != 0 || base.IsModified;

        /// <summary>
        /// A field counts as new only while it has no server id and either its name came in through
        /// the Name setter or it has no name. A field built with the internal name constructor has
        /// Id 0 and a name but no Name bit, so it is not new and GetUri finds it by name.
        /// </summary>
        public override bool IsNew =>
            this.Id == 0 && (this.IsPropertyModified(FieldProperties.Name) || string.IsNullOrEmpty(this.name));

        public string Description
        {
            get
            {
                return this.description;
            }
            // A null value is rejected, and assigning the current text again changes nothing and
            // records nothing.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (value != this.description)
                {
                    this.description = value;
                    this.NoteModification(FieldProperties.Description);
                }
            }
        }

        /// <summary>
        /// 0 means the server has not assigned an id. IsNew, GetUri and Save all test for that
        /// value.
        /// </summary>
        public int Id { get; internal set; }

        public virtual string Name
        {
            get
            {
                return this.name;
            }
            // Null and empty names are rejected. Setting a name on a field with Id 0 makes IsNew
            // true through the Name bit.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(Resources.EIC_INVALID_NAME, "value");
                }
                if (value != this.name)
                {
                    this.name = value;
                    this.NoteModification(FieldProperties.Name);
                }
            }
        }

        public FieldType FieldType
        {
            get
            {
                return this.type;
            }
            // Internal, so outside code changes the type through ChangeType, which also resets the
            // properties that depend on the type.
            internal set
            {
                if (this.type == value)
                {
                    return;
                }
                this.ChangeType(value);
            }
        }

        public int Length
        {
            get
            {
                return this.length;
            }
            // The Length bit is recorded only when the value actually differs from the stored one.
            set
            {
                if (this.length < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                if (value != this.length)
                {
                    this.length = value;
                    this.NoteModification(FieldProperties.Length);
                }
            }
        }
        /// <summary>
        /// Plain accessor with no change tracking. ToXml does not write this value.
        /// </summary>
        internal int FieldGroupId
        {
            get
            {
                return this.fieldGroupid;
            }
            set
            {
                this.fieldGroupid = value;
            }
        }
        /// <summary>
        /// Like FieldGroupId, it is filled from the localflags attribute and is neither tracked nor
        /// written by ToXml.
        /// </summary>
        internal int FieldLocalflags
        {
            get
            {
                return this.fieldLocalflags;
            }
            set
            {
                this.fieldLocalflags = value;
            }
        }

        public object DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
            // Null clears the default. Other values must be of one of the listed CLR types and
            // must parse under the field's current type, otherwise the setter throws
            // FormatException or ArgumentException.
            set
            {
                if (value == null)
                {
                    if (this.defaultValue != null)
                    {
                        this.defaultValue = null;
                        this.NoteModification(FieldProperties.DefaultValue);
                    }
                }
                else
                {
                    Type c = value.GetType();
                    if (c == typeof(string) || c == typeof(DateTime) || c == typeof(TimeOfDay) || c == typeof(double) || c == typeof(decimal) || c == typeof(long) || c == typeof(uint) || c == typeof(int) || c == typeof(ushort) || c == typeof(short) || c == typeof(byte[]))
                    {
                        object v;
                        // The value goes through its string form and back, so the stored object
                        // has the type TryParseValue gives for this field type, for example a
                        // decimal on a Number field. Text containing % or $ is stored as a string
                        // without parsing.
                        if (TryParseValue(Field.ValueToString(value), this.type, out v))
                        {
                            if (this.defaultValue != v)
                            {
                                this.defaultValue = v;
                                this.NoteModification(FieldProperties.DefaultValue);
                            }
                        }
                        else
                        {
                            throw new FormatException("Field default value is not in the correct format");
                        }
                    }
                    else
                    {
                        throw new ArgumentException("Value is of wrong type.", "value");
                    }
                }
            }
        }

        public string Constraint
        {
            get
            {
                // ChangeType and FromXml can leave the field null, so the getter maps null to an
                // empty string for callers.
                return this.constraint ?? "";
            }
            // A null value is rejected and an unchanged value records nothing. The constraint text
            // is stored as given, with no check here.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (value != this.constraint)
                {
                    this.constraint = value;
                    this.NoteModification(FieldProperties.Constraint);
                }
            }
        }

        public string ConstraintError
        {
            get
            {
                // Same null-to-empty mapping as Constraint, since the stored text may be null
                // after deserialization.
                return this.constraintError ?? "";
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (value != this.constraintError)
                {
                    this.constraintError = value;
                    this.NoteModification(FieldProperties.ConstraintError);
                }
            }
        }

        /// <summary>
        /// Each boolean setter changes its own bit in flags and records the shared Flags bit, so on
        /// save the whole flag word is sent even when only one option changed.
        /// </summary>
        public bool IsRequired
        {
            get
            {
                return this.isRequired;
            }
            set
            {
                if (value != this.isRequired)
                {
                    this.isRequired = value;
                    if (this.isRequired)
                    {
                        this.flags = this.flags | PROP_FLAG_REQUIRED;
                    }
                    else
                    {
                        // -3 is the complement of 0x2, so this clears only PROP_FLAG_REQUIRED and
                        // keeps every other bit.
                        this.flags = this.flags & -3;
                    }
                    this.NoteModification(FieldProperties.Flags);
                }
            }
        }

        public bool IsMultiValue
        {
            get
            {
                return this.isMultiValue;
            }
            set
            {
                if (value != this.isMultiValue)
                {
                    this.isMultiValue = value;
                    if (this.isMultiValue)
                    {
                        this.flags = this.flags | PROP_FLAG_MULTIVALUE;
                    }
                    else
                    {
                        // -2 is the complement of 0x1 and clears only the multi-value bit.
                        this.flags = this.flags & -2;
                    }
                    this.NoteModification(FieldProperties.Flags);
                }
            }
        }

        public bool IsIndexed
        {
            get
            {
                return this.isIndexed;
            }
            set
            {
                if (value != this.isIndexed)
                {
                    this.isIndexed = value;
                    if (this.isIndexed)
                    {
                        this.flags = this.flags | PROP_FLAG_INDEXED;
                    }
                    else
                    {
                        // -5 is the complement of 0x4 and clears only the indexed bit.
                        this.flags = this.flags & -5;
                    }
                    this.NoteModification(FieldProperties.Flags);
                }
            }
        }

        public bool IsIndexedForReporting
        {
            get
            {
                return this.isIndexedForReporting;
            }
            set
            {
                if (value != this.isIndexedForReporting)
                {
                    this.isIndexedForReporting = value;
                    if (this.isIndexedForReporting)
                    {
                        this.flags = this.flags | PROP_FLAG_INDEXED_FOR_REPORTING;
                    }
                    else
                    {
                        // -65 is the complement of 0x40 and clears only the reporting-index bit.
                        this.flags = this.flags & -65;
                    }
                    this.NoteModification(FieldProperties.Flags);
                }
            }
        }

        public bool WarnIfBlank
        {
            get
            {
                return this.warnIfBlank;
            }
            set
            {
                if (value != this.warnIfBlank)
                {
                    this.warnIfBlank = value;
                    if (this.warnIfBlank)
                    {
                        this.flags = this.flags | PROP_FLAG_WARN_BLANK;
                    }
                    else
                    {
                        // -17 is the complement of 0x10 and clears only the warn-if-blank bit.
                        this.flags = this.flags & -17;
                    }
                    this.NoteModification(FieldProperties.Flags);
                }
            }
        }

        public bool HideListValues
        {
            get
            {
                return this.hideListValues;
            }
            set
            {
                if (value != this.hideListValues)
                {
                    this.hideListValues = value;
                    if (this.hideListValues)
                    {
                        this.flags = this.flags | PROP_FLAG_HIDE_LIST_VALUES;
                    }
                    else
                    {
                        // -33 is the complement of 0x20 and clears only the hide-list-values bit.
                        this.flags = this.flags & -33;
                    }
                    this.NoteModification(FieldProperties.Flags);
                }
            }
        }

        public bool AutoExtract
        {
            get
            {
                return this.autoExtract;
            }
            set
            {
                if (value != this.autoExtract)
                {
                    this.autoExtract = value;
                    if (this.autoExtract)
                    {
                        this.flags = this.flags | PROP_FLAG_AUTO_EXTRACT;
                    }
                    else
                    {
                        // -129 is the complement of 0x80 and clears only the auto-extract bit.
                        this.flags = this.flags & -129;
                    }
                    this.NoteModification(FieldProperties.Flags);
                }
            }
        }

        public FieldFormat Format
        {
            get
            {
                return this.format;
            }
            // A new format must be valid for the current type. Changing it resets the pattern
            // unless the new format is Custom and the currency unless it is Currency, and records
            // both. For example, GeneralNumber to Percent records Format, FormatPattern and
            // Currency, so all three are sent on save.
            set
            {
                if (value != this.format)
                {
                    if (!this.IsValidFormat(value))
                    {
                        throw new InvalidOperationException("The specified format is not valid for this field type.");
                    }
                    this.format = value;
                    if (value != FieldFormat.Custom)
                    {
                        this.formatPattern = "";
                        this.NoteModification(FieldProperties.FormatPattern);
                    }
                    if (value != FieldFormat.Currency)
                    {
                        this.currency = "";
                        this.NoteModification(FieldProperties.Currency);
                    }
                    this.NoteModification(FieldProperties.Format);
                }
            }
        }

        public string Currency
        {
            get
            {
                return this.currency ?? "";
            }
            // Throws for any non-numeric type once the value differs. The copy constructor
            // therefore sets Currency only after the type has been copied and only for numeric
            // types.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (value != this.currency)
                {
                    if (this.type != FieldType.Number && this.type != FieldType.ShortInteger && this.type != FieldType.LongInteger)
                    {
                        throw new InvalidOperationException("The Currency property can only be set for numeric fields.");
                    }
                    this.currency = value;
                    this.NoteModification(FieldProperties.Currency);
                }
            }
        }

        public string FormatPattern
        {
            get
            {
                return this.formatPattern ?? "";
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (value != this.formatPattern)
                {
                    // The pattern is accepted only after Format has been set to Custom, so callers
                    // must set Format first. The Format setter clears the pattern again when it
                    // moves away from Custom.
                    if (this.format != FieldFormat.Custom)
                    {
                        throw new InvalidOperationException("The FormatPattern property can only be set on fields with a custom format.");
                    }
                    this.formatPattern = value;
                    this.NoteModification(FieldProperties.FormatPattern);
                }
            }
        }

        /// <summary>
        /// Read-only view of the raw flag word. It is changed only through the boolean setters,
        /// SetFlags, FromXml, Refresh and deserialization.
        /// </summary>
        public int Flags =>
            this.flags;

        public int ContainingTemplateCount =>
            this.containingTemplateCount;

        /// <summary>
        /// True only for the constructor that builds a deleted record from a document id and
        /// version. GetUri and the security object use it to address that record.
        /// </summary>
        public bool IsExpunged { get; private set; }

        /// <summary>
        /// Creates a field with no session. Save, Refresh and the other server calls need a
        /// connection, and without one they throw NoConnectionException or fail on the server call.
        /// </summary>
        public FieldInfo()
        {
        }

        /// <summary>
        /// ChangeType sets up the type's defaults. Clearing setProps and the pending state
        /// afterwards means a freshly typed field is not reported as modified before anything is
        /// set on it.
        /// </summary>
        public FieldInfo(FieldType type)
        {
            this.ChangeType(type);
            this.setProps = 0;
            this.ClearPending();
        }

        /// <summary>
        /// Used as a scratch target for server reads in Refresh and GetAssignedEntryCount,
        /// identified only by id.
        /// </summary>
        internal FieldInfo(int fieldId, ISession session) : base(session)
        {
            this.Id = fieldId;
        }

        internal FieldInfo(ISession session) : base(session)
        {
        }

        /// <summary>
        /// Copies a definition through the public setters, so every copied value is recorded as a
        /// change. With Id left at 0 and a name set, the copy counts as new and saves in full. The
        /// order matters: the type comes first so that Length, Format and DefaultValue are checked
        /// against it, and Format comes before FormatPattern because that setter requires Custom.
        /// </summary>
        public FieldInfo(FieldInfo source)
        {
            if (!string.IsNullOrEmpty(source.name))
            {
                this.Name = source.name;
            }
            if (source.type != FieldType.String)
            {
                // Skipped for String because that is already the starting type. ChangeType would
                // return at once anyway.
                this.ChangeType(source.type);
            }
            // Uses the public Length getter of the source, which returns the same stored value.
            if (source.length >= 0)
            {
                this.Length = source.Length;
            }
            this.Format = source.format;
            if (!string.IsNullOrEmpty(source.formatPattern) && source.format == FieldFormat.Custom)
            {
                this.FormatPattern = source.formatPattern;
            }
            if (source.defaultValue != null)
            {
                // The source default is parsed again under the copy's type, so a default that
                // fails to parse throws here.
                this.DefaultValue = source.defaultValue;
            }
            if (!string.IsNullOrEmpty(source.description))
            {
                this.Description = source.description;
            }
            if (!string.IsNullOrEmpty(source.constraint))
            {
                this.Constraint = source.constraint;
            }
            if (!string.IsNullOrEmpty(source.constraintError))
            {
                this.ConstraintError = source.constraintError;
            }
            // The raw word is copied first, including any bits with no boolean behind them. Each
            // boolean setter then records Flags only if its value differs from false.
            this.flags = source.flags;
            this.IsRequired = source.isRequired;
            this.IsMultiValue = source.isMultiValue;
            this.IsIndexed = source.isIndexed;
            this.IsIndexedForReporting = source.isIndexedForReporting;
            this.WarnIfBlank = source.warnIfBlank;
            this.HideListValues = source.hideListValues;
            this.AutoExtract = source.autoExtract;
            // The Currency setter throws on non-numeric types, so it is called only when the
            // copied type is numeric.
            if (this.type == FieldType.Number || this.type == FieldType.ShortInteger || this.type == FieldType.LongInteger)
            {
                this.Currency = source.Currency;
            }
            // SetItemList builds a new list, so the copy does not share the source's item list.
            if (source.listItems != null && source.listItems.Count > 0)
            {
                this.SetItemList(source.listItems);
            }
        }

        /// <summary>
        /// Stores the name directly without recording a change, so IsNew stays false and GetUri
        /// finds the field by name.
        /// </summary>
        internal FieldInfo(string fieldName, ISession session) : base(session)
        {
            this.name = fieldName;
        }

        /// <summary>
        /// Describes an expunged field. GetUri can build a URI for it only from the name, a
        /// positive document id and a positive version. An existing security object is marked as
        /// belonging to a deleted object.
        /// </summary>
        internal FieldInfo(int docId, int ver, string fieldName, ISession session) : base(session)
        {
            this.name = fieldName;
            this.docid = docId;
            this.version = ver;
            this.IsExpunged = true;
            if (this.security != null)
            {
                this.security.DeletedObject = true;
            }
        }

        /// <summary>
        /// Reads back every entry written by GetObjectData under the same key names. Renaming a key
        /// on either side breaks reading of data stored earlier.
        /// </summary>
        protected FieldInfo(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            this.Id = (int)info.GetValue("Id", typeof(int));
            this.name = (string)info.GetValue("name", typeof(string));
            this.type = (FieldType)info.GetValue("type", typeof(FieldType));
            this.length = (int)info.GetValue("length", typeof(int));
            this.defaultValue = info.GetValue("defaultValue", typeof(object));
            this.constraint = (string)info.GetValue("constraint", typeof(string));
            this.constraintError = (string)info.GetValue("constraintError", typeof(string));
            this.flags = (int)info.GetValue("flags", typeof(int));
            this.isRequired = (bool)info.GetValue("isRequired", typeof(bool));
            this.isMultiValue = (bool)info.GetValue("isMultiValue", typeof(bool));
            this.isIndexed = (bool)info.GetValue("isIndexed", typeof(bool));
            this.isIndexedForReporting = (bool)info.GetValue("isIndexedForReporting", typeof(bool));
            this.warnIfBlank = (bool)info.GetValue("warnIfBlank", typeof(bool));
            this.hideListValues = (bool)info.GetValue("hideListValues", typeof(bool));
            // GetValue throws SerializationException when the entry is missing. In that case the
            // flag is derived from bit 0x80 of the flags word that was already read.
            try
            {
                this.autoExtract = (bool)info.GetValue("autoExtract", typeof(bool));
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                this.autoExtract = (this.flags & PROP_FLAG_AUTO_EXTRACT) != 0;
            }
            this.description = (string)info.GetValue("description", typeof(string));
            this.entryCount = (int)info.GetValue("entryCount", typeof(int));
            this.containingTemplateCount = (int)info.GetValue("containingTemplateCount", typeof(int));
            this.listItems = (FieldItemList)info.GetValue("listItems", typeof(FieldItemList));
            this.format = (FieldFormat)info.GetValue("format", typeof(FieldFormat));
            this.currency = (string)info.GetValue("currency", typeof(string));
            this.formatPattern = (string)info.GetValue("formatPattern", typeof(string));
            this.briefcaseId = (int)info.GetValue("briefcaseId", typeof(int));
            this.docid = (int)info.GetValue("docid", typeof(int));
            this.version = (int)info.GetValue("version", typeof(int));
            this.containingTemplates = (List<TemplateInfo>)info.GetValue("containingTemplates", typeof(List<TemplateInfo>));
            this.fieldGroupid = (int)info.GetValue("fieldGroupId", typeof(int));
            this.fieldLocalflags = (int)info.GetValue("fieldLocalflags", typeof(int));
        }

        /// <summary>
        /// Writes the base class state first and then each field under its key. setProps is not
        /// written, so recorded changes do not survive serialization.
        /// </summary>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Id", this.Id);
            info.AddValue("name", this.name);
            info.AddValue("type", this.type);
            info.AddValue("length", this.length);
            info.AddValue("defaultValue", this.defaultValue);
            info.AddValue("constraint", this.constraint);
            info.AddValue("constraintError", this.constraintError);
            info.AddValue("flags", this.flags);
            info.AddValue("isRequired", this.isRequired);
            info.AddValue("isMultiValue", this.isMultiValue);
            info.AddValue("isIndexed", this.isIndexed);
            info.AddValue("isIndexedForReporting", this.isIndexedForReporting);
            info.AddValue("warnIfBlank", this.warnIfBlank);
            info.AddValue("hideListValues", this.hideListValues);
            info.AddValue("autoExtract", this.autoExtract);
            info.AddValue("description", this.description);
            info.AddValue("entryCount", this.entryCount);
            info.AddValue("containingTemplateCount", this.containingTemplateCount);
            info.AddValue("listItems", this.listItems);
            info.AddValue("format", this.format);
            info.AddValue("currency", this.currency);
            info.AddValue("formatPattern", this.formatPattern);
            info.AddValue("briefcaseId", this.briefcaseId);
            info.AddValue("docid", this.docid);
            info.AddValue("version", this.version);
            info.AddValue("containingTemplates", this.containingTemplates);
            info.AddValue("fieldGroupId", this.fieldGroupid);
            info.AddValue("fieldLocalflags", this.fieldLocalflags);
        }

        /// <summary>
        /// Converts the field to a new type and resets the properties that depend on it.
        /// Constraint, error text and length are kept between related types: String and List, Date
        /// and DateTime, and the three numeric types. The default value is parsed again under the
        /// new type, list items are dropped when leaving List, and an invalid format is replaced
        /// with the type's default format.
        /// </summary>
        public void ChangeType(FieldType newType)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Changing to the same type keeps everything, including list items and the current
            // default.
            if (newType == this.type)
            {
                return;
            }
            FieldFormat defaultFormat = FieldFormat.None;
            switch (newType)
            {
                case FieldType.String:
                    // List to String keeps the constraint and length. From any other type they are
                    // cleared, and the length goes back to 40 unless the old type was Blob, whose
                    // length is kept.
                    if (this.type != FieldType.List)
                    {
                        this.constraint = null;
                        this.constraintError = "";
                        if (this.type != FieldType.Blob)
                        {
                            this.length = 40;
                        }
                        defaultFormat = FieldFormat.None;
                        this.NoteModification(FieldProperties.Length | FieldProperties.Constraint | FieldProperties.ConstraintError);
                    }
                    break;
                case FieldType.List:
                    if (this.type != FieldType.String)
                    {
                        this.constraint = null;
                        this.constraintError = "";
                        if (this.type != FieldType.Blob)
                        {
                            this.length = 40;
                        }
                        defaultFormat = FieldFormat.None;
                        this.NoteModification(FieldProperties.Length | FieldProperties.Constraint | FieldProperties.ConstraintError);
                    }
                    break;
                // A blob always loses its constraint. The length becomes 1 except when coming from
                // String or List, where the old length is kept.
                case FieldType.Blob:
                    this.constraint = null;
                    this.constraintError = "";
                    if (this.type != FieldType.String && this.type != FieldType.List)
                    {
                        this.length = 1;
                    }
                    defaultFormat = FieldFormat.None;
                    this.NoteModification(FieldProperties.Length | FieldProperties.Constraint | FieldProperties.ConstraintError);
                    break;
                case FieldType.Date:
                    // Date and DateTime keep each other's constraint and length. From any other
                    // type the length becomes 0, without recording the Length bit.
                    if (this.type != FieldType.DateTime)
                    {
                        this.constraint = null;
                        this.constraintError = "";
                        this.length = 0;
                        this.NoteModification(FieldProperties.Constraint | FieldProperties.ConstraintError);
                    }
                    defaultFormat = FieldFormat.ShortDate;
                    break;
                case FieldType.DateTime:
                    if (this.type != FieldType.Date)
                    {
                        this.constraint = null;
                        this.constraintError = "";
                        this.length = 0;
                        this.NoteModification(FieldProperties.Constraint | FieldProperties.ConstraintError);
                    }
                    defaultFormat = FieldFormat.ShortDateTime;
                    break;
                // Time has no related type here, so its constraint is cleared and its length set
                // to 0 on every change into it.
                case FieldType.Time:
                    this.constraint = null;
                    this.constraintError = "";
                    this.length = 0;
                    this.NoteModification(FieldProperties.Constraint | FieldProperties.ConstraintError);
                    defaultFormat = FieldFormat.ShortTime;
                    break;
                case FieldType.Number:
                    // Number, ShortInteger and LongInteger keep each other's constraint. Each
                    // picks GeneralNumber as its fallback format.
                    if (this.type != FieldType.ShortInteger && this.type != FieldType.LongInteger)
                    {
                        this.constraint = null;
                        this.constraintError = "";
                        this.length = 0;
                        this.NoteModification(FieldProperties.Constraint | FieldProperties.ConstraintError);
                    }
                    defaultFormat = FieldFormat.GeneralNumber;
                    break;
                case FieldType.ShortInteger:
                    if (this.type != FieldType.Number && this.type != FieldType.LongInteger)
                    {
                        this.constraint = null;
                        this.constraintError = "";
                        this.length = 0;
                        this.NoteModification(FieldProperties.Constraint | FieldProperties.ConstraintError);
                    }
                    defaultFormat = FieldFormat.GeneralNumber;
                    break;
                case FieldType.LongInteger:
                    if (this.type != FieldType.Number && this.type != FieldType.ShortInteger)
                    {
                        this.constraint = null;
                        this.constraintError = "";
                        this.length = 0;
                        this.NoteModification(FieldProperties.Constraint | FieldProperties.ConstraintError | FieldProperties.DefaultValue);
                    }
                    defaultFormat = FieldFormat.GeneralNumber;
                    break;
            }
            // For typed targets the old default is turned back into text and parsed under the new
            // type. For example, decimal 12 moving to LongInteger becomes long 12, while text that
            // no longer parses becomes null.
            if (newType != FieldType.List && newType != FieldType.String)
            {
                string value = Field.ValueToString(this.defaultValue);
                // Text containing % or $ is left exactly as it was, without parsing.
                if (!MayContainToken(value))
                {
                    if (!TryParseValue(value, newType, out this.defaultValue))
                    {
                        this.defaultValue = null;
                    }
                }
            }
            else
            {
                // A field becoming String or List loses its default value in every case.
                this.defaultValue = null;
            }
            // DefaultValue is recorded even when the value did not change, so a type change always
            // sends the default on the next save.
            this.NoteModification(FieldProperties.DefaultValue);
            // This runs while this.type still holds the old type, which is why it must stay before
            // the assignment below.
            if (this.type == FieldType.List)
            {
                this.listItems.Clear();
                this.NoteModification(FieldProperties.ListItems);
            }
            // The type is assigned only after all the checks above that compare against the old
            // type. IsValidFormat below reads the new one.
            this.type = newType;
            this.NoteModification(FieldProperties.Type);
            // For example, a Number field with Currency format changed to Date fails this check
            // and gets ShortDate. A Date field in ShortDate changed to String gets None and loses
            // its pattern.
            if (!this.IsValidFormat(this.format))
            {
                if (defaultFormat == FieldFormat.None)
                {
                    this.formatPattern = "";
                    this.NoteModification(FieldProperties.FormatPattern);
                }
                this.format = defaultFormat;
                this.NoteModification(FieldProperties.Format);
            }
        }

        /// <summary>
        /// Replaces the whole flag word and records Flags only when the value differs. The boolean
        /// fields are not updated here.
        /// </summary>
        private void SetFlags(int newFlags)
        {
            if (newFlags != this.flags)
            {
                this.flags = newFlags;
                this.NoteModification(FieldProperties.Flags);
            }
        }

        /// <summary>
        /// Only marks the field. The server delete happens in the next Save, and a field that was
        /// never identified cannot be marked.
        /// </summary>
        public void Delete()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsNew)
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }
            base.WillDelete = true;
        }

        /// <summary>
        /// Reads the server copy into a temporary object. When keepChanges is false, the delete
        /// mark and every recorded change are dropped first, so each property below takes the
        /// server value. Otherwise only the properties without a recorded bit are overwritten.
        /// </summary>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsNew)
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }
            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }
            // A separate instance is read into so that the server values can be merged property by
            // property instead of overwriting this one.
            FieldInfo fProps = new FieldInfo(this.Id, (ISession)this.Session);
            Field.GetFromServer(fProps, this.GetUri(true), this.Session);
            if (!keepChanges)
            {
                base.WillDelete = false;
                this.setProps = 0;
            }
            if (!this.IsPropertyModified(FieldProperties.Name))
            {
                this.name = fProps.name;
            }
            if (!this.IsPropertyModified(FieldProperties.Type))
            {
                this.type = fProps.type;
            }
            // The flag word and all seven booleans are taken as one group, because any boolean
            // setter records the same Flags bit.
            if (!this.IsPropertyModified(FieldProperties.Flags))
            {
                this.flags = fProps.flags;
                this.isIndexed = fProps.isIndexed;
                this.isIndexedForReporting = fProps.isIndexedForReporting;
                this.isMultiValue = fProps.isMultiValue;
                this.isRequired = fProps.isRequired;
                this.warnIfBlank = fProps.warnIfBlank;
                this.hideListValues = fProps.hideListValues;
                this.autoExtract = fProps.autoExtract;
            }
            if (!this.IsPropertyModified(FieldProperties.Constraint))
            {
                this.constraint = fProps.constraint;
            }
            if (!this.IsPropertyModified(FieldProperties.Description))
            {
                this.description = fProps.description;
            }
            if (!this.IsPropertyModified(FieldProperties.ConstraintError))
            {
                this.constraintError = fProps.constraintError;
            }
            if (!this.IsPropertyModified(FieldProperties.Length))
            {
                this.length = fProps.length;
            }
            if (!this.IsPropertyModified(FieldProperties.DefaultValue))
            {
                this.defaultValue = fProps.defaultValue;
            }
            if (!this.IsPropertyModified(FieldProperties.Format))
            {
                this.format = fProps.format;
            }
            if (!this.IsPropertyModified(FieldProperties.FormatPattern))
            {
                this.formatPattern = fProps.formatPattern;
            }
            if (!this.IsPropertyModified(FieldProperties.Currency))
            {
                this.currency = fProps.currency;
            }
            if (!this.IsPropertyModified(FieldProperties.ListItems))
            {
                this.listItems = fProps.listItems;
            }
            // Server-only values are always replaced, whatever changes are being kept.
            this.entryCount = fProps.entryCount;
            this.containingTemplateCount = fProps.containingTemplateCount;
            this.briefcaseId = fProps.briefcaseId;
            this.Id = fProps.Id;
            // Pending state is cleared only when nothing is left to save, either a delete or a
            // kept property change.
            if (!base.WillDelete && this.setProps == 0)
            {
                this.ClearPending();
            }
        }

        /// <summary>
        /// When a delete is marked, the field is removed on the server and left looking new, with
        /// Id 0 and every bit in All recorded. Otherwise it returns early when there is nothing to
        /// save. The definition goes to the server only for a new field or when a bit in All is
        /// set, and the base Save runs after setProps has been reset.
        /// </summary>
        public override void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }
            if (base.WillDelete)
            {
                // GetUri(false) uses the id or the name. For an expunged field it throws
                // NotSupportedException.
                Field.DeleteFromServer(this.GetUri(false), this.Session);
                this.Id = 0;
                // All includes Name, so with Id 0 the object now counts as new and a later Save
                // would send every property.
                this.setProps = FieldProperties.All;
            }
            else
            {
                if (!this.IsNew && !this.IsModified)
                {
                    return;
                }
                // Security (0x4000) lies outside All, so a change to access control alone skips
                // this call and is handled by the base Save.
                if (this.IsNew || this.IsPropertyModified(FieldProperties.All))
                {
                    Field.SaveToServer(this, this.GetUri(false), this.IsNew, this.Session);
                }
                // Reset before the base Save, so IsModified no longer counts the property bits
                // while the base class saves its own state.
                this.setProps = 0;
                this.security.IgnoreOwnerChanges();
                base.Save();
            }
            this.ClearPending();
        }

        /// <summary>
        /// Needs an identified and connected field, and asks the server for the containing
        /// templates by adding l=2 to the field URI.
        /// </summary>
        public TemplateInfo[] GetContainingTemplates()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsNew)
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }
            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }
            HttpUrl uri = this.GetUri(false);
            uri.InsertQuery("l", 2);
            return Field.GetContainingTemplatesFromServer(uri, this.Session).ToArray();
        }

        /// <summary>
        /// Same URI and checks as GetContainingTemplates but with l=5. The count read into a
        /// scratch object replaces the cached entryCount and is returned.
        /// </summary>
        public int GetAssignedEntryCount()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsNew)
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }
            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }
            HttpUrl uri = this.GetUri(false);
            uri.InsertQuery("l", 5);
            FieldInfo fProps = new FieldInfo(this.Id, (ISession)this.Session);
            Field.GetFromServer(fProps, uri, this.Session);
            this.entryCount = fProps.entryCount;
            return this.entryCount;
        }

        /// <summary>
        /// A new field gets a fresh empty list and keeps its own list unchanged. Otherwise the
        /// server values are loaded into this field's list and that same list object is returned.
        /// </summary>
        public FieldItemList GetItemList()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsNew)
            {
                return new FieldItemList();
            }
            HttpUrl uri = this.GetUri(false);
            uri.InsertQuery("l", 3);
            // No connection check is made here, unlike the other server calls in this class.
            Field.GetListValuesFromServer(this, uri, this.Session);
            return this.listItems;
        }

        /// <summary>
        /// Builds a new list from the strings and records ListItems. The field type is not checked,
        /// and ToXml writes the list only for List fields.
        /// </summary>
        public void SetItemList(IEnumerable<string> list)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.listItems = new FieldItemList(list);
            this.NoteModification(FieldProperties.ListItems);
        }

        /// <summary>
        /// Uses the session locale when connected and an OfflineLocale otherwise, so formatting
        /// also works on a field with no session.
        /// </summary>
        public string ValueToString(object value)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            ILfLocale sessionLocale = null;
            if (base.IsConnected)
            {
                sessionLocale = this.mySession.GetSessionLocale();
            }
            else
            {
                sessionLocale = new OfflineLocale();
            }
            return this.ValueToString(value, sessionLocale);
        }

        /// <summary>
        /// Formats a value the way the field's type and format would show it. Null gives an empty
        /// string, and a null locale goes back through the overload that picks one.
        /// </summary>
        public string ValueToString(object value, ILfLocale locale)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (value == null)
            {
                return "";
            }
            if (locale == null)
            {
                return this.ValueToString(value);
            }
            // For a multi-value field each element is formatted alone and the results are joined
            // with newline characters. A two-item list gives two lines, and an empty list gives an
            // empty string.
            if (this.IsMultiValue && value is IList list)
            {
                StringBuilder stringBuilder = new StringBuilder(64);
                foreach (object item in list)
                {
                    if (stringBuilder.Length != 0)
                    {
                        stringBuilder.Append("\n");
                    }
                    stringBuilder.Append(this.ValueToString(item, locale));
                }
                return stringBuilder.ToString();
            }
            if (this.type == FieldType.Number || this.type == FieldType.LongInteger || this.type == FieldType.ShortInteger)
            {
                if (this.format == FieldFormat.Scientific)
                {
                    return locale.Format(value, LocaleFormat.Scientific);
                }
                if (this.format == FieldFormat.Percent)
                {
                    return locale.Format(value, LocaleFormat.Percent);
                }
                if (this.format == FieldFormat.Currency)
                {
                    // An empty currency or the literal LOCALE uses the locale's own currency
                    // format. Any other value is passed to FormatCurrency as the currency to use.
                    if (string.IsNullOrEmpty(this.currency) || this.currency == "LOCALE")
                    {
                        return locale.Format(value, LocaleFormat.Currency);
                    }
                    return locale.FormatCurrency(value, this.Currency);
                }
                // Custom with no pattern gives an empty string instead of the unformatted number.
                if (this.format == FieldFormat.Custom)
                {
                    if (string.IsNullOrEmpty(this.FormatPattern))
                    {
                        return "";
                    }
                    return locale.FormatCustom(value, this.FormatPattern);
                }
                // None, GeneralNumber and any other format not handled above fall back to general
                // number formatting.
                return locale.Format(value, LocaleFormat.GeneralNumber);
            }
            if (this.type == FieldType.Date || this.type == FieldType.DateTime || this.type == FieldType.Time)
            {
                // A format that fits none of the cases falls through to the per-type defaults
                // below.
                switch (this.format)
                {
                    case FieldFormat.LongDate:
                        return locale.Format(value, LocaleFormat.LongDate);
                    case FieldFormat.LongDateTime:
                        return locale.Format(value, LocaleFormat.LongDateTime);
                    case FieldFormat.ShortDate:
                        return locale.Format(value, LocaleFormat.ShortDate);
                    case FieldFormat.LongTime:
                        return locale.Format(value, LocaleFormat.LongTime);
                    case FieldFormat.ShortTime:
                        return locale.Format(value, LocaleFormat.ShortTime);
                    case FieldFormat.ShortDateTime:
                        return locale.Format(value, LocaleFormat.ShortDateTime);
                    case FieldFormat.Custom:
                        if (string.IsNullOrEmpty(this.FormatPattern))
                        {
                            return "";
                        }
                        return locale.FormatCustom(value, this.FormatPattern);
                }
                // The per-type fallbacks are ShortDate for Date, ShortDateTime for DateTime and
                // LongTime for Time.
                if (this.type == FieldType.Date)
                {
                    return locale.Format(value, LocaleFormat.ShortDate);
                }
                if (this.type == FieldType.DateTime)
                {
                    return locale.Format(value, LocaleFormat.ShortDateTime);
                }
                return locale.Format(value, LocaleFormat.LongTime);
            }
            // String, List, Blob and any other type use the value's own ToString.
            return value.ToString();
        }

        public FieldSecurity GetAccessControl()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return (FieldSecurity)this.GetSecurity();
        }

        /// <summary>
        /// The new security object is told whether the field is expunged before it is attached. The
        /// Security bit is recorded, and Save passes it to the base Save without sending the
        /// definition itself.
        /// </summary>
        public void SetAccessControl(FieldSecurity fieldSecurity)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (fieldSecurity != null)
            {
                fieldSecurity.DeletedObject = this.IsExpunged;
            }
            this.SetSecurity(fieldSecurity);
            this.NoteModification(FieldProperties.Security);
        }

        /// <summary>
        /// The overloads below return the base class masks cast to FieldRights, for the current
        /// user, a given identity or a given account.
        /// </summary>
        public FieldRights GetEffectiveRights()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return (FieldRights)base.GetEffectiveMask();
        }

        public FieldRights GetEffectiveRights(LFIdentityReference ident)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return (FieldRights)this.GetEffectiveMask(ident);
        }

        public FieldRights GetEffectiveRights(AccountReference lfAcct)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return (FieldRights)base.GetEffectiveMask(lfAcct);
        }

        public FieldRights GetAclDisplayRights(AccountReference lfAcct)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return (FieldRights)base.GetAclDisplayMask(lfAcct);
        }

        public FieldRights GetAclDisplayRights(LFIdentityReference ident)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return (FieldRights)base.GetAclDisplayMask(ident);
        }

        /// <summary>
        /// Called for every element in the repository namespace inside FromXml, before the built-in
        /// element names are checked. Derived classes can read extra properties from it.
        /// </summary>
        protected virtual void ParseMoreProperties(XmlReader reader)
        {
        }

        /// <summary>
        /// Replaces the list items with the text of every listval element in the namespace, found
        /// anywhere after the reader's current position, with XML escapes undone.
        /// </summary>
        internal void ListValuesFromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.listItems.Clear();
            while (reader.ReadToFollowing("listval", "http://obnevio.com/namespaces/cr/"))
            {
                this.listItems.Add(XmlUtil.UnEscapeXML(reader.ReadString()));
            }
        }

        /// <summary>
        /// Loads the field from a server prop element. Attributes are read first and then child
        /// elements. The default value is parsed after the loop so that it uses the final type,
        /// whatever order def and proptype arrive in. Bad default text ends in
        /// MalformedDataException.
        /// </summary>
        public void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Resets the values that may be missing from the response, so none of them keep a
            // value left from a previous load.
            this.length = 0;
            this.format = FieldFormat.None;
            this.formatPattern = null;
            this.currency = "";
            // XmlReader atomizes names through its NameTable, so the namespace URI of each node
            // can be matched by reference with this atomized string instead of by text.
            object nameTable = reader.NameTable.Add("http://obnevio.com/namespaces/cr/");
            if (reader.GetAttribute("id") != null)
            {
                this.Id = XmlConvert.ToInt32(reader.GetAttribute("id"));
            }
            if (reader.GetAttribute("name") != null)
            {
                this.name = reader.GetAttribute("name");
            }
            if (reader.GetAttribute("proptype") != null)
            {
                this.type = Field.ParseType(reader.GetAttribute("proptype"));
            }
            // The flag word and the seven booleans decoded from it are set together, the same way
            // as in the propflags child element below.
            if (reader.GetAttribute("propflags") != null)
            {
                this.flags = XmlConvert.ToInt32(reader.GetAttribute("propflags"));
                this.isIndexed = (this.flags & PROP_FLAG_INDEXED) != 0;
                this.isIndexedForReporting = (this.flags & PROP_FLAG_INDEXED_FOR_REPORTING) != 0;
                this.isMultiValue = (this.flags & PROP_FLAG_MULTIVALUE) != 0;
                this.isRequired = (this.flags & PROP_FLAG_REQUIRED) != 0;
                this.warnIfBlank = (this.flags & PROP_FLAG_WARN_BLANK) != 0;
                this.hideListValues = (this.flags & PROP_FLAG_HIDE_LIST_VALUES) != 0;
                this.autoExtract = (this.flags & PROP_FLAG_AUTO_EXTRACT) != 0;
            }
            if (reader.GetAttribute("maxlength") != null)
            {
                this.length = XmlConvert.ToInt32(reader.GetAttribute("maxlength"));
            }
            if (reader.GetAttribute("briefcaseid") != null)
            {
                this.briefcaseId = int.Parse(reader.GetAttribute("briefcaseid"), NumberStyles.Integer, CultureInfo.InvariantCulture);
            }
            if (reader.GetAttribute("groupid") != null)
            {
                this.fieldGroupid = int.Parse(reader.GetAttribute("groupid"), NumberStyles.Integer, CultureInfo.InvariantCulture);
            }
            if (reader.GetAttribute("localflags") != null)
            {
                this.fieldLocalflags = int.Parse(reader.GetAttribute("localflags"), NumberStyles.Integer, CultureInfo.InvariantCulture);
            }
            // A self-closing prop element has no children, so the method returns here without
            // parsing or changing the default value.
            if (reader.IsEmptyElement)
            {
                return;
            }
            // Holds the def text until the loop ends. If no def element appears, null parses to a
            // null default.
            string str = null;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (object.ReferenceEquals(reader.NamespaceURI, nameTable))
                    {
                        this.ParseMoreProperties(reader);
                        if (reader.LocalName == "id")
                        {
                            this.Id = XmlConvert.ToInt32(reader.ReadString());
                        }
                        else if (reader.LocalName == "proptype")
                        {
                            // A List type clears the items before any list element that follows
                            // can add to them.
                            this.type = Field.ParseType(reader.ReadString());
                            if (this.type == FieldType.List)
                            {
                                this.listItems.Clear();
                            }
                        }
                        else if (reader.LocalName == "propflags")
                        {
                            this.flags = XmlConvert.ToInt32(reader.ReadString());
                            this.isIndexed = (this.flags & PROP_FLAG_INDEXED) != 0;
                            this.isIndexedForReporting = (this.flags & PROP_FLAG_INDEXED_FOR_REPORTING) != 0;
                            this.isMultiValue = (this.flags & PROP_FLAG_MULTIVALUE) != 0;
                            this.isRequired = (this.flags & PROP_FLAG_REQUIRED) != 0;
                            this.warnIfBlank = (this.flags & PROP_FLAG_WARN_BLANK) != 0;
                            this.hideListValues = (this.flags & PROP_FLAG_HIDE_LIST_VALUES) != 0;
                            this.autoExtract = (this.flags & PROP_FLAG_AUTO_EXTRACT) != 0;
                        }
                        else if (reader.LocalName == "condition")
                        {
                            // Empty condition text is stored as null. The Constraint getter still
                            // returns an empty string.
                            this.constraint = reader.ReadString();
                            if (string.IsNullOrEmpty(this.constraint))
                            {
                                this.constraint = null;
                            }
                        }
                        else if (reader.LocalName == "descrip")
                        {
                            this.description = reader.ReadString() ?? "";
                        }
                        else if (reader.LocalName == "conditionerror")
                        {
                            this.constraintError = reader.ReadString();
                        }
                        else if (reader.LocalName == "maxlength")
                        {
                            this.length = XmlConvert.ToInt32(reader.ReadString());
                        }
                        else if (reader.LocalName == "def")
                        {
                            str = reader.ReadString();
                        }
                        else if (reader.LocalName == "propformat")
                        {
                            // The number is cast straight to FieldFormat with no check against the
                            // field's type.
                            this.format = (FieldFormat)XmlConvert.ToInt32(reader.ReadString());
                        }
                        else if (reader.LocalName == "proppattern")
                        {
                            this.formatPattern = reader.ReadString();
                            if (string.IsNullOrEmpty(this.formatPattern))
                            {
                                this.formatPattern = null;
                            }
                        }
                        else if (reader.LocalName == "currency")
                        {
                            this.currency = reader.ReadString() ?? "";
                        }
                        else if (reader.LocalName == "list")
                        {
                            // Reads listval children until the matching end tag of list, so nested
                            // items are not seen by the outer loop.
                            if (!reader.IsEmptyElement)
                            {
                                while (reader.Read())
                                {
                                    if (reader.NodeType == XmlNodeType.Element &&
                                        reader.NamespaceURI == "http://obnevio.com/namespaces/cr/" &&
                                        reader.LocalName == "listval")
                                    {
                                        this.listItems.Add(XmlUtil.UnEscapeXML(reader.ReadString()));
                                    }
                                    else if (reader.NodeType == XmlNodeType.EndElement &&
                                        reader.NamespaceURI == "http://obnevio.com/namespaces/cr/" &&
                                        reader.LocalName == "list")
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        else if (reader.LocalName == "psetcount")
                        {
                            this.containingTemplateCount = XmlConvert.ToInt32(reader.ReadString());
                        }
                        else if (reader.LocalName == "entrycount")
                        {
                            this.entryCount = XmlConvert.ToInt32(reader.ReadString());
                        }
                        else if (reader.LocalName == "property_deleted")
                        {
                            this.IsExpunged &= XmlUtil.ToBoolean(reader.ReadString());
                        }
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && 
                    object.ReferenceEquals(reader.NamespaceURI, nameTable) && 
                    reader.LocalName == "prop")
                {
                    // The closing tag of prop ends the read and leaves the reader on that end tag.
                    break;
                }
            }
            // If a default such as a DateTime fails to parse under the final type, the whole
            // response is treated as bad data.
            if (!TryParseValue(str, this.type, out this.defaultValue))
            {
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
            }
        }

        /// <summary>
        /// Writes a prop element in the repository namespace. The name attribute is always written,
        /// and each property element only when allProps is set or its bit is recorded, so an update
        /// sends only what changed.
        /// </summary>
        internal virtual void ToXml(XmlWriter writer, bool allProps)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            writer.WriteStartElement("LF", "prop", "http://obnevio.com/namespaces/cr/");
            writer.WriteAttributeString("xmlns", "D", null, "DAV:");
            // The name is always present because the server receives it as an attribute even in
            // partial updates.
            writer.WriteAttributeString("name", this.name);
            if (allProps || this.IsPropertyModified(FieldProperties.Type))
            {
                writer.WriteElementString("proptype", "http://obnevio.com/namespaces/cr/", Field.TypeToString(this.type));
            }
            if (allProps || this.IsPropertyModified(FieldProperties.Flags))
            {
                writer.WriteElementString("propflags", "http://obnevio.com/namespaces/cr/", this.flags.ToString("g"));
            }
            if (allProps || this.IsPropertyModified(FieldProperties.Constraint))
            {
                writer.WriteElementString("condition", "http://obnevio.com/namespaces/cr/", this.constraint ?? "");
            }
            if (allProps || this.IsPropertyModified(FieldProperties.Description))
            {
                writer.WriteElementString("descrip", "http://obnevio.com/namespaces/cr/", this.description ?? "");
            }
            if (allProps || this.IsPropertyModified(FieldProperties.ConstraintError))
            {
                writer.WriteElementString("conditionerror", "http://obnevio.com/namespaces/cr/", this.constraintError);
            }
            // maxlength is also sent when the list items changed, so the server gets the length
            // together with the new list.
            if (allProps || this.IsPropertyModified(FieldProperties.Length) || this.IsPropertyModified(FieldProperties.ListItems))
            {
                writer.WriteElementString("maxlength", "http://obnevio.com/namespaces/cr/", this.length.ToString("g"));
            }
            if (allProps || this.IsPropertyModified(FieldProperties.DefaultValue))
            {
                // Written through Field.ValueToString, so a stored default is sent back as text.
                writer.WriteElementString("def", "http://obnevio.com/namespaces/cr/", Field.ValueToString(this.defaultValue));
            }
            if (allProps || this.IsPropertyModified(FieldProperties.Format))
            {
                // The format goes out as its integer value in invariant culture, which is the form
                // FromXml reads back.
                writer.WriteElementString("propformat", "http://obnevio.com/namespaces/cr/", ((int)this.format).ToString(CultureInfo.InvariantCulture));
            }
            if (allProps || this.IsPropertyModified(FieldProperties.FormatPattern))
            {
                writer.WriteElementString("proppattern", "http://obnevio.com/namespaces/cr/", this.formatPattern ?? "");
            }
            if (allProps || this.IsPropertyModified(FieldProperties.Currency))
            {
                writer.WriteElementString("currency", "http://obnevio.com/namespaces/cr/", this.currency ?? "");
            }
            if (allProps || this.IsPropertyModified(FieldProperties.ListItems))
            {
                // A ListItems change on a non-List field writes no list element.
                if (this.type == FieldType.List)
                {
                    writer.WriteStartElement("list", "http://obnevio.com/namespaces/cr/");
                    if (this.listItems != null)
                    {
                        foreach (string item in listItems)
                        {
                            // Each item is escaped with XmlUtil.EscapeXML before being written as
                            // a v element.
                            writer.WriteElementString("v", "http://obnevio.com/namespaces/cr/", XmlUtil.EscapeXML(item));
                        }
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Converts the wire or text form of a value into the CLR type for the given field type. A
        /// null or empty input gives a null value and counts as success, so a missing default is
        /// never an error. FormatException and OverflowException, for example from ushort.Parse on
        /// "70000", are turned into a false result.
        /// </summary>
        internal static bool TryParseValue(string str2, FieldType type, out object v)
        {
            if (string.IsNullOrEmpty(str2))
            {
                v = null;
                return true;
            }
            // Escapes are undone before the token test and the parse, so escaped text is tested
            // and parsed in its plain form.
            string str = XmlUtil.UnEscapeXML(str2);
            // Text with % or $ is kept as a string for every field type, even Number or Date. For
            // example, "$x" on a Number field is stored as the string "$x".
            if (MayContainToken(str))
            {
                v = str;
                return true;
            }
            try
            {
                switch (type)
                {
                    case FieldType.String:
                    case FieldType.List:
                        v = str;
                        break;
                    case FieldType.Blob:
                        v = Convert.FromBase64String(str);
                        break;
                    case FieldType.Date:
                        // Only the first 16 characters are parsed. With "ddd, dd MMM yyyy" that is
                        // a 5-character weekday part, 3 for the day, 4 for the month and 4 for the
                        // year, and any time or zone after them is ignored.
                        if (str.Length < 16)
                        {
                            v = null;
                            return false;
                        }
                        v = DateTime.ParseExact(str.Substring(0, 16), "ddd, dd MMM yyyy", CultureInfo.InvariantCulture);
                        break;
                    case FieldType.DateTime:
                        // The 25 characters are the 16 of the date pattern plus a space and eight
                        // for HH:mm:ss.
                        if (str.Length < 25)
                        {
                            v = null;
                            return false;
                        }
                        v = DateTime.ParseExact(str.Substring(0, 25), "ddd, dd MMM yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                        break;
                    case FieldType.Time:
                        // Only FormatException and OverflowException are caught below, so any
                        // other exception from TimeOfDay.Parse reaches the caller.
                        v = TimeOfDay.Parse(str);
                        break;
                    case FieldType.Number:
                        // Invariant culture means a point is always the decimal separator,
                        // whatever the session locale is.
                        v = decimal.Parse(str, CultureInfo.InvariantCulture);
                        break;
                    // ShortInteger values are parsed as unsigned 16-bit numbers, so "-1" fails
                    // and gives false.
                    case FieldType.ShortInteger:
                        v = ushort.Parse(str, CultureInfo.InvariantCulture);
                        break;
                    case FieldType.LongInteger:
                        v = long.Parse(str, CultureInfo.InvariantCulture);
                        break;
                    // An unknown type gives a null value but still reports success.
                    default:
                        v = null;
                        break;
                }
            }
            catch (FormatException)
            {
                v = null;
                return false;
            }
            catch (OverflowException)
            {
                v = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// A value with % or $ is treated as a possible token and is never parsed as a typed value.
        /// </summary>
        private static bool MayContainToken(string value) =>
            value.IndexOfAny(new char[] { '%', '$' }) != -1;

        /// <summary>
        /// For a live field the URI is built from the id when one exists, otherwise from the name,
        /// and with neither the method throws. An expunged field can only be addressed for the
        /// deleted-object case, by name plus document id and version.
        /// </summary>
        private HttpUrl GetUri(bool deletedObj)
        {
            if (!this.IsExpunged)
            {
                if (this.Id != 0)
                {
                    return Field.GetUri(this.Id);
                }
                if (!string.IsNullOrEmpty(this.name))
                {
                    return Field.GetUri(this.name);
                }
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }
            if (deletedObj)
            {
                if (string.IsNullOrEmpty(this.name))
                {
                    throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
                }
                // Both the document id and the version must be positive. A value of 0, the
                // starting value, means the record cannot be identified.
                if (this.docid <= 0 || this.version <= 0)
                {
                    throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
                }
                HttpUrl uri = Field.GetUri(this.name);
                uri.InsertQuery("docid", this.docid);
                uri.InsertQuery("version", this.version);
                return uri;
            }
            // Reached for an expunged field when deletedObj is false, as in the Save and
            // GetItemList paths.
            throw new NotSupportedException();
        }

        /// <summary>
        /// New security objects copy the expunged state, so rights are read for the deleted record
        /// when the field is expunged.
        /// </summary>
        internal override ObnevioObjectSecurity CreateNewSecurity() => new FieldSecurity
        {
            DeletedObject = this.IsExpunged
        };

        /// <summary>
        /// Passes true, so security for an expunged field goes to its document id and version URI,
        /// while a live field uses its id or name.
        /// </summary>
        internal override HttpUrl GetSecurityUri() =>
            this.GetUri(true);

        /// <summary>
        /// None is accepted for every type. Numeric types accept the formats from GeneralNumber to
        /// Currency in enum order, plus Custom. Dates, date-times and times accept their own short
        /// and long forms plus Custom. Every other type accepts only None.
        /// </summary>
        private bool IsValidFormat(FieldFormat format)
        {
            if (format == FieldFormat.None)
            {
                return true;
            }
            switch (this.type)
            {
                case FieldType.ShortInteger:
                case FieldType.LongInteger:
                case FieldType.Number:
                    return format >= FieldFormat.GeneralNumber && format <= FieldFormat.Currency || format == FieldFormat.Custom;
                case FieldType.Date:
                    return format == FieldFormat.ShortDate || format == FieldFormat.LongDate || format == FieldFormat.Custom;
                case FieldType.DateTime:
                    return format == FieldFormat.ShortDateTime || format == FieldFormat.LongDateTime || format == FieldFormat.Custom;
                case FieldType.Time:
                    return format == FieldFormat.ShortTime || format == FieldFormat.LongTime || format == FieldFormat.Custom;
                default:
                    return format == FieldFormat.None;
            }
        }

        /// <summary>
        /// Each change ORs its bit into setProps and calls SetPending, so IsModified becomes true
        /// for any recorded property.
        /// </summary>
        private void NoteModification(FieldProperties property)
        {
            this.setProps |= property;
            this.SetPending();
        }

        /// <summary>
        /// True when any bit of the argument is recorded. Passing All therefore asks whether any
        /// definition property changed.
        /// </summary>
        internal bool IsPropertyModified(FieldProperties property) =>
            (this.setProps & property) != 0;

        /// <summary>
        /// One bit per trackable property, used in setProps and checked by IsPropertyModified,
        /// ToXml, Refresh and Save.
        /// </summary>
        [Flags]
        internal enum FieldProperties
        {
            Id = 0x1,
            Name = 0x2,
            Type = 0x4,
            Length = 0x8,
            Constraint = 0x10,
            ConstraintError = 0x20,
            DefaultValue = 0x40,
            Flags = 0x80,
            Format = 0x100,
            Currency = 0x200,
            FormatPattern = 0x400,
            Description = 0x800,
            ContainingTemplateCount = 0x1000,
            ListItems = 0x2000,
            /// <summary>
            /// All covers bits 0x1 to 0x2000, which is 16383. It leaves out Security, so a security
            /// change alone does not send the definition.
            /// </summary>
            All = Id | Name | Type | Length | Constraint | ConstraintError | DefaultValue | Flags | Format | Currency | FormatPattern | Description | ContainingTemplateCount | ListItems,
            Security = 0x4000,
            /// <summary>
            /// 32766 is 0x7FFE, which sets every bit from Name through Security and leaves out only
            /// Id.
            /// </summary>
            AllWritable = 32766
        }
    }
}
