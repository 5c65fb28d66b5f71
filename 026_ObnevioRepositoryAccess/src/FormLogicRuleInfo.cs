using System;
using System.Data;
using System.Xml;
using System.Collections.Generic;
using Obnevio.RepositoryAccess.Data;
using Obnevio.RepositoryAccess.Diagnostics;

namespace Obnevio.RepositoryAccess;

/// <summary>
/// Data comprising a form logic rule.
/// </summary>
public class FormLogicRuleInfo : ObnevioObject, IFormLogicRuleInfo
{
    private const string CrNamespace = "http://obnevio.example/namespaces/cr/";

    internal FormLogicRuleProperties setProps;
    private IFormLogicRuleInfo Interface => this;

    /// <summary>
    /// Creates a new unsaved form logic rule.
    /// </summary>
    public FormLogicRuleInfo()
    {
    }

    /// <summary>
    /// Marks a rule that already exists on the server. From here on the TemplateId and FieldId
    /// setters throw, so FromXml writes the ids straight into the backing fields.
    /// </summary>
    internal FormLogicRuleInfo(ISession session)
        : base(session)
    {
        isNew = false;
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <param name="info">Object to copy from.</param>
    public FormLogicRuleInfo(FormLogicRuleInfo info)
    {
        // The TemplateId and FieldId setters throw unless the rule is new, so this must come
        // before them. Ids below 1 are skipped because those setters reject them.
        isNew = true;
        if (info.TemplateId > 0)
        {
            TemplateId = info.TemplateId;
        }
        if (info.FieldId > 0)
        {
            FieldId = info.FieldId;
        }
        if (!string.IsNullOrEmpty(info.boundCol))
        {
            BoundColumn = info.boundCol;
        }
        if (info.boundTable > 0)
        {
            BoundTable = info.boundTable;
        }
        if (!string.IsNullOrEmpty(info.sortCol))
        {
            SortColumn = info.sortCol;
        }
        // Copied through the setters, so a value is flagged as modified only where it differs from
        // this instance's default.
        Validate = info.validate;
        IsValueRequired = info.required;
        SortDirection = info.sortDir;
        // Assigning Queries makes the rule non-simple when the list is non-empty. That clears the
        // bound column, bound table, sort column and required values copied above, without
        // clearing their modification flags.
        if (info.queries != null && info.queries.Count > 0)
        {
            Queries = info.queries.ToArray();
        }
        if (info.parentIds != null && info.parentIds.Count > 0)
        {
            ParentFields = info.parentIds.ToArray();
        }
    }

    /// <summary>
    /// The field initializer has already left isNew true, so the id setters accept these values.
    /// Only after that is the rule marked as existing.
    /// </summary>
    internal FormLogicRuleInfo(int templateId, int fieldId, ISession session)
        : base(session)
    {
        TemplateId = templateId;
        FieldId = fieldId;
        isNew = false;
    }

    #region Internals

    /// <summary>
    /// Starts true, which is what lets the public and copy constructors set the ids. Save and
    /// Refresh also read it.
    /// </summary>
    private bool isNew = true;

    bool validate;

    /// <summary>
    /// True when this form logic rule has been created locally but has not been saved.
    /// </summary>
    public override bool IsNew => isNew;

    /// <summary>
    /// True if any field in the query has been modified locally.
    /// </summary>
    public override bool IsModified => setProps != 0;

    /// <summary>
    /// Locally stored bound column for this FormLogic object.
    /// </summary>
    private string boundCol = "";

    /// <summary>
    /// Locally stored sort column for this FormLogic object.
    /// </summary>
    private string sortCol = "";

    /// <summary>
    /// Locally stored direction for sortcol. 0 if ascending, otherwise descending.
    /// </summary>
    private SortDirection sortDir;

    /// <summary>
    /// Defaults to true, which is the value a simple rule always has.
    /// </summary>
    private bool required = true;

    private List<FormLogicQuery> queries;
    private List<int> parentIds;

    private int psetId;
    private int fieldId;
    private int boundTable;
    private bool isSimple = true;
    #endregion

    #region IFormLogicRuleInfo Members

    /// <summary>
    /// Form logic rule's associated template id.
    /// </summary>
    /// <exception cref="InvalidOperationException">Thrown if this is not a new rule.</exception>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> must be a positive integer.</exception>
    public int TemplateId
    {
        get => psetId;
        set
        {
            if (!isNew)
            {
                throw new InvalidOperationException();
            }
            if (value < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }
            psetId = value;
        }
    }
    /// <summary>
    /// Form logic rule's associated field id.
    /// </summary>
    /// <exception cref="InvalidOperationException">Thrown if this is not a new rule.</exception>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> must be a positive integer.</exception>
    public int FieldId
    {
        get => fieldId;
        set
        {
            if (!isNew)
            {
                throw new InvalidOperationException();
            }
            if (value < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }
            fieldId = value;
        }
    }
    /// <summary>
    /// Is the value of this field required for all new entries and documents.
    /// </summary>
    public bool IsValueRequired
    {
        get => required;
        set
        {
            if (value != required)
            {
                required = value;
                NoteModification(FormLogicRuleProperties.Required);
            }
        }
    }
    /// <summary>
    /// Does this field have a validator that must be run during check-in.
    /// </summary>
    public bool Validate
    {
        get => validate;
        set
        {
            if (value != validate)
            {
                validate = value;
                NoteModification(FormLogicRuleProperties.Validate);
            }
        }
    }
    /// <summary>
    /// What field is this field bound to.
    /// </summary>
    public string BoundColumn
    {
        get => boundCol;
        set
        {
            if (value != boundCol)
            {
                boundCol = value;
                NoteModification(FormLogicRuleProperties.BoundColumn);
            }
        }
    }
    /// <summary>
    /// Id of the datasource for the column this rule is bound to.
    /// </summary>
    public int BoundTable
    {
        get => boundTable;
        set
        {
            if (value != boundTable)
            {
                boundTable = value;
                NoteModification(FormLogicRuleProperties.BoundTable);
            }
        }
    }
    /// <summary>
    /// The field that this field should be sorted by.
    /// </summary>
    public string SortColumn
    {
        get => sortCol;
        set
        {
            if (value != sortCol)
            {
                sortCol = value;
                NoteModification(FormLogicRuleProperties.SortColumn);
            }
        }
    }
    /// <summary>
    /// Direction in which the field should be sorted.
    /// </summary>
    public SortDirection SortDirection
    {
        get => sortDir;
        set
        {
            if (value != sortDir)
            {
                sortDir = value;
                NoteModification(FormLogicRuleProperties.SortOrder);
            }
        }
    }

    /// <summary>
    /// Rule is simple if it is comprised of one required value and no queries.
    /// </summary>
    public bool IsSimple
    {
        get => isSimple;
        // Bypasses NoteModification, so the values it clears or forces are not flagged for saving.
        // True forces required on. False clears the binding and sort settings and turns required
        // off.
        private set
        {
            if (value)
            {
                this.required = true;
            }
            else
            {
                boundCol = "";
                this.boundTable = 0;
                sortCol = "";
                required = false;
            }
            isSimple = value;
        }
    }

    /// <summary>
    /// A list of field ids that this FormLogicRule depends on.
    /// </summary>
    public int[] ParentFields
    {
        get
        {
            // Never returns null. The result is a copy, so changing the returned array does not
            // change the rule.
            if (parentIds == null)
            {
                parentIds = new List<int>();
            }
            return parentIds.ToArray();
        }

        set
        {
            // Null leaves an empty list. The change is flagged even when the new ids equal the old
            // ones.
            if (parentIds == null)
            {
                parentIds = new List<int>();
            }
            else
            {
                parentIds.Clear();
            }
            if (value != null)
            {
                parentIds.AddRange(value);
            }
            NoteModification(FormLogicRuleProperties.ParentFields);
        }
    }

    /// <summary>
    /// The queries that control the contents of this field.
    /// </summary>
    public FormLogicQuery[] Queries
    {
        get
        {
            if (queries == null)
            {
                queries = new List<FormLogicQuery>();
            }
            return queries.ToArray();
        }

        set
        {
            if (queries == null)
            {
                queries = new List<FormLogicQuery>();
            }
            else
            {
                queries.Clear();
            }
            if (value != null)
            {
                queries.AddRange(value);
            }
            // Null or empty makes the rule simple, which sets required to true. Any query makes it
            // non-simple, which wipes the binding, sort and required values.
            IsSimple = value == null || value.Length == 0;
            NoteModification(FormLogicRuleProperties.Queries);
        }
    }

    /// <summary>
    /// Returns the ids of the fields that this field is related to.
    /// </summary>
    /// <param name="relationship">Whether to list of the fields who depend on this field, or the fields this field depends on.</param>
    /// <returns>A list of field ids.</returns>
    public int[] GetRelatedFields(FormLogicRuleRelationship relationship)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        return FormLogicRule.GetRelatedFields(this.TemplateId, this.FieldId, relationship, this.Session);
    }

    /// <summary>
    /// Returns a Datatable with the results of the query defining this field.
    /// </summary>
    /// <param name="fieldVals">A FieldValueCollection containing any of the dependency fields that are not empty.</param>
    /// <returns>A Data.LfDataReader with the results of the relevant query this form logic rule.</returns>
    public LfDataReader GetDataReader(FieldValueCollection? fieldVals) => (LfDataReader)Interface.GetDataReader(fieldVals);

    ILfDataReader IFormLogicRuleInfo.GetDataReader(FieldValueCollection fieldVals)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // -1 asks for the first query.
        int queryIndex = -1;
        return GetDataReader(fieldVals, ref queryIndex);
    }

    /// <summary>
    /// Returns a LfDataReader with the results of the query defining this field.
    /// </summary>
    /// <param name="fieldVals">A FieldValueCollection containing any of the dependency fields that are not empty.</param>
    /// <param name="index">First value should be -1. Each call will return the index of the next query.</param>
    /// <returns>A LfDataReader with the results of the relevant query this form logic rule.</returns>
    public LfDataReader GetDataReader(FieldValueCollection? fieldVals, ref int index) =>
        (LfDataReader)Interface.GetDataReader(fieldVals, ref index);

    ILfDataReader IFormLogicRuleInfo.GetDataReader(FieldValueCollection? fieldVals, ref int index)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // The URI is built from the incoming index. The index is then passed by reference, so the
        // caller gets back the value GetQueryOperation leaves in it.
        var queryUri = FormLogicRule.GetQueryUri(TemplateId, FieldId, index);
        var operation =
            FormLogicRule.GetQueryOperation(queryUri, mySession, fieldVals, ref index);
        return new LfDataReader(mySession, operation, TableType.BuiltIn, CommandBehavior.Default);
    }
    #endregion

    /// <summary>
    /// Deletes this form logic rule.
    /// </summary>
    public void Delete()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // Only marks the rule. The server delete happens on the next Save.
        WillDelete = true;
    }

    /// <summary>
    /// Refreshes the server-side data.
    /// </summary>
    /// <param name="keepChanges">True if you would like to keep any unsaved changes you've made to the form logic rule.</param>
    /// <exception cref="InvalidOperationException">Thrown if this form logic rule doesn't yet exist on the server.</exception>
    /// <exception cref="NoConnectionException">Thrown if there is no connection to update the form logic rule with.</exception>
    public override void Refresh(bool keepChanges)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // A rule that has never been saved has no server copy to read.
        if (IsNew)
        {
            throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
        }

        if (!IsConnected)
        {
            throw new NoConnectionException();
        }

        // Reads into a separate instance so each property below can choose between the local and
        // the server value.
        var server =
            new FormLogicRuleInfo(this.TemplateId, this.FieldId, (ISession)this.Session);
        FormLogicRule.GetFromServer(server, GetUri(), this.Session);

        // Clearing the flags first lets every property below take the server value, including a
        // pending delete being dropped.
        if (!keepChanges)
        {
            this.WillDelete = false;
            setProps = 0;
        }
        if (!IsPropertyModified(FormLogicRuleProperties.BoundColumn))
        {
            boundCol = server.boundCol;
        }

        if (!IsPropertyModified(FormLogicRuleProperties.BoundTable))
        {
            boundTable = server.boundTable;
        }
        if (!IsPropertyModified(FormLogicRuleProperties.SortColumn))
        {
            sortCol = server.sortCol;
        }
        if (!IsPropertyModified(FormLogicRuleProperties.SortOrder))
        {
            sortDir = server.sortDir;
        }
        if (!IsPropertyModified(FormLogicRuleProperties.Validate))
        {
            validate = server.validate;
        }
        if (!IsPropertyModified(FormLogicRuleProperties.Required))
        {
            required = server.required;
        }
        if (!IsPropertyModified(FormLogicRuleProperties.Queries))
        {
            queries = server.queries;
        }
        if (!IsPropertyModified(FormLogicRuleProperties.ParentFields))
        {
            parentIds = server.parentIds;
        }
        if (!IsPropertyModified(FormLogicRuleProperties.FieldId))
        {
            fieldId = server.fieldId;
        }
        if (!IsPropertyModified(FormLogicRuleProperties.TemplateId))
        {
            psetId = server.psetId;
        }
        // Follows whichever queries were kept, local or from the server.
        isSimple = queries == null || queries.Count == 0;

        // The object stays pending while a delete or an unsaved change remains.
        if (WillDelete == false && setProps == 0)
        {
            ClearPending();
        }
    }

    /// <summary>
    /// Saves the changes you've made to the form logic rule.
    /// </summary>
    /// <exception cref="NoConnectionException">Thrown when attempting to save if there is no connection to save over.</exception>
    public override void Save()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (!IsConnected)
        {
            throw new NoConnectionException();
        }

        // A pending delete wins over any other change. Afterwards the rule counts as new, so a
        // later Save would create it again.
        if (WillDelete)
        {
            FormLogicRule.DeleteFromServer(GetUri(), this.Session);
            isNew = true;
            setProps = 0;
        }
        else if (IsNew || IsModified)
        {
            // IsNew is passed so the server call can tell a create from an update.
            FormLogicRule.SaveToServer(this, GetUri(), IsNew, this.Session);
            isNew = false;
            setProps = 0;
        }
        else
        {
            // Nothing to send, so the pending state is left as it is.
            return;
        }
        ClearPending();
    }

    private HttpUrl GetUri()
    {
        // Both ids must be positive, for example TemplateId 3 and FieldId 7. If either is 0, this
        // throws.
        if (TemplateId > 0 && FieldId > 0)
        {
            return FormLogicRule.GetUri(TemplateId, FieldId);
        }
        throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
    }

    internal void FromXml(XmlReader reader)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // Missing attributes give 0. Matching child elements read below override these ids.
        psetId = XmlConvert.ToInt32(reader.GetAttribute("psetid") ?? "0");
        fieldId = XmlConvert.ToInt32(reader.GetAttribute("propid") ?? "0");

        if (!reader.IsEmptyElement)
        {
            while (!reader.EOF)
            {
                // Stops at this rule's own closing tag. Elements in other namespaces are skipped,
                // and so are unknown names.
                if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == CrNamespace && reader.LocalName == "formlogicrule")
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == CrNamespace)
                {
                    switch (reader.LocalName)
                    {
                        case "pset_id":
                            psetId = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        case "prop_id":
                            fieldId = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        case "bound_column":
                            boundCol = reader.ReadString();
                            break;
                        case "lfe-tblId":
                            boundTable = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        case "sort_column":
                            sortCol = reader.ReadString();
                            break;
                        case "sortasc":
                            // Only "1" means ascending. Any other text, including empty, gives
                            // descending.
                            sortDir = reader.ReadString() == "1" ? SortDirection.Ascending : SortDirection.Descending;
                            break;
                        case "validate":
                            validate = reader.ReadString() == "1";
                            break;
                        case "value_required":
                            // Anything except "0" counts as required. If the element is absent,
                            // the current value is kept.
                            required = reader.ReadString() != "0";
                            break;
                        case "query_list":
                            QueryListFromXml(reader);
                            break;
                        case "parent_list":
                            this.ParentListFromXml(reader);
                            break;
                        default:
                            break;
                    }
                }
                reader.Read();
            }
        }
        // Runs after all elements are read. A simple rule therefore ends up required even if
        // value_required was "0", and a rule with queries loses the binding and sort values read
        // above.
        IsSimple = queries == null || queries.Count == 0;
    }

    private void ParentListFromXml(XmlReader reader)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // Replaced rather than appended, so an empty parent_list element leaves an empty list, not
        // null.
        parentIds = new List<int>();

        if (!reader.IsEmptyElement)
        {
            while (!reader.EOF)
            {
                if (reader.LocalName == "parent_list" && reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == CrNamespace)
                {
                    break;
                }

                if (reader.LocalName == "parent_prop_id" && reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == CrNamespace)
                {
                    parentIds.Add(XmlConvert.ToInt32(reader.ReadString()));
                }

                reader.Read();
            }
        }
    }

    private void QueryListFromXml(XmlReader reader)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // Replaced rather than appended, so an empty query_list element leaves an empty list, not
        // null.
        queries = new List<FormLogicQuery>();

        if (!reader.IsEmptyElement)
        {
            while (!reader.EOF)
            {
                if (reader.LocalName == "query_list" && reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == CrNamespace)
                {
                    break;
                }

                if (reader.LocalName == "form_logic_query" && reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == CrNamespace)
                {
                    queries.Add(FormLogicQuery.FromXml(reader));
                }

                reader.Read();
            }
        }
    }

    internal void ToXml(XmlWriter writer)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // Only flagged properties are written, except the two ids, which are always written.
        // Booleans are written as "T" or "F".
        writer.WriteStartElement("LF", "formlogicrule", CrNamespace);
        // Required, sort, binding and parent fields are written only for a simple rule, even when
        // they are flagged.
        if (IsPropertyModified(FormLogicRuleProperties.Required) && IsSimple)
        {
            writer.WriteElementString("LF", "value_required", CrNamespace, required ? "T" : "F");
        }

        if (IsPropertyModified(FormLogicRuleProperties.SortOrder) && IsSimple)
        {
            writer.WriteElementString("LF", "sortasc", CrNamespace, sortDir == SortDirection.Ascending ? "T" : "F");
        }
        if (IsPropertyModified(FormLogicRuleProperties.BoundColumn) && IsSimple)
        {
            writer.WriteElementString("LF", "bound_column", CrNamespace, boundCol);
        }

        if (IsPropertyModified(FormLogicRuleProperties.BoundTable) && IsSimple)
        {
            writer.WriteElementString("LF", "lfe-tblId", CrNamespace, boundTable.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        if (IsPropertyModified(FormLogicRuleProperties.SortColumn) && IsSimple)
        {
            writer.WriteElementString("LF", "sort_column", CrNamespace, sortCol);
        }

        // Written under template_id and template_field_id, not the pset_id and prop_id names read
        // by FromXml.
        writer.WriteElementString("LF", "template_id", CrNamespace, XmlConvert.ToString(TemplateId));
        writer.WriteElementString("LF", "template_field_id", CrNamespace, XmlConvert.ToString(FieldId));
        if (IsPropertyModified(FormLogicRuleProperties.ParentFields) && IsSimple)
        {
            writer.WriteStartElement("LF", "parent_list", CrNamespace);
            if (parentIds != null)
            {
                foreach (var parentId in parentIds)
                {
                    writer.WriteElementString("LF", "parent_prop_id", CrNamespace, XmlConvert.ToString(parentId));
                }
            }
            writer.WriteEndElement();
        }
        if (IsPropertyModified(FormLogicRuleProperties.Queries))
        {
            writer.WriteStartElement("LF", "query_list", CrNamespace);
            if (queries != null)
            {
                foreach (var query in queries)
                {
                    // A query with null or empty text is left out. A null condition is written as
                    // an empty element.
                    if (!string.IsNullOrEmpty(query.Query))
                    {
                        writer.WriteStartElement("LF", "form_logic_query", CrNamespace);
                        writer.WriteElementString("LF", "query_text", CrNamespace, query.Query);
                        writer.WriteElementString("LF", "query_condition", CrNamespace, query.Condition ?? "");
                        writer.WriteElementString("LF", "value_required", CrNamespace, query.ValueRequired ? "T" : "F");
                        writer.WriteEndElement();
                    }
                }
            }
            writer.WriteEndElement();
        }
        if (IsPropertyModified(FormLogicRuleProperties.Validate))
        {
            writer.WriteElementString("LF", "validate", CrNamespace, validate ? "T" : "F");
        }
        writer.WriteEndElement();
    }

    #region Modification Flags

    /// <summary>
    /// Each change both sets its bit and marks the object as pending.
    /// </summary>
    private void NoteModification(FormLogicRuleProperties property)
    {
        setProps |= property;
        SetPending();
    }

    private bool IsPropertyModified(FormLogicRuleProperties property)
    {
        return (setProps & property) != 0;
    }

    /// <summary>
    /// Each member is a separate bit, so several can be combined in setProps. A value of 0 means
    /// nothing is modified. AllWritable and All hold the same bits.
    /// </summary>
    [Flags]
    internal enum FormLogicRuleProperties
    {
        TemplateId = 1,
        FieldId = 2,
        Validate = 4,
        Required = 8,
        BoundColumn = 16,
        BoundTable = 32,
        SortColumn = 64,
        SortOrder = 128,
        ParentFields = 256,
        Queries = 512,
        AllWritable = TemplateId | FieldId | Validate | Required | BoundColumn | BoundTable | SortColumn | SortOrder | ParentFields | Queries,   // all the writable items
        All = TemplateId | FieldId | Validate | Required | BoundColumn | BoundTable | SortColumn | SortOrder | ParentFields | Queries
        // all the items
    }

    #endregion

}
