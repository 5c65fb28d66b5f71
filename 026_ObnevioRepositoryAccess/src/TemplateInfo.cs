using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.Xml;
using System.Xml.XPath;
using LFIdentityReference = MileVia.Security.Principal.LFIdentityReference;

namespace Obnevio.RepositoryAccess
{
    #region TemplateInfo

    /// <summary>
    /// Contains the properties of a template and provides methods to add, update and delete template definitions.
    /// </summary>
    [Serializable]
    public class TemplateInfo : SecureObnevioObject, ISerializable, ITemplateInfo
    {
        /// <summary>
        /// Routes the public typed members through the explicit ITemplateInfo implementations, so
        /// each rule lives in one place and the public member only casts the result.
        /// </summary>
        private ITemplateInfo Interface
        {
            get { return this; }
        }

        /// <summary>
        /// Gets whether this template or any of its properties has changed.
        /// </summary>
        public override bool IsModified
        {
            // Any bit in setProps counts as a local change, as do pending changes the base class
            // tracks, such as security edits.
            get { return setProps != 0 || base.IsModified; }
        }

        /// <summary>
        /// Gets whether this template exists in the repository.
        /// </summary>
        public override bool IsNew
        {
            // A template counts as new only while it has no Id and its name is either unset or was
            // set locally. A template built from a name alone, with no Id, is treated as existing
            // and is found by that name.
            get { return Id == 0 && (IsPropertyModified(TemplateProperties.Name) || String.IsNullOrEmpty(name)); }
        }

        /// <summary>
        /// The unique identifying number assigned to the specified template. 
        /// </summary>
        public int Id
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets or sets the name of the template.
        /// </summary>
        public virtual string Name
        {
            get { return name; }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "value");
                }
                else if (value != name)
                {
                    name = value;
                    NoteModification(TemplateProperties.Name);
                }
            }
        }

        /// <summary>
        /// Gets or sets the description of the specified template.
        /// </summary>
        public string Description
        {
            get { return description; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else if (value != description)
                {
                    description = value;
                    NoteModification(TemplateProperties.Description);
                }
            }
        }

        /// <summary>
        /// Gets all the fields belonging to the specified template.
        /// </summary>
        public FieldInfo[] Fields
        {
            get
            {
                // The cast works because the list holds only FieldInfo instances, even though the
                // interface hands back an IFieldInfo array.
                return (FieldInfo[])Interface.Fields;
            }
        }

        IFieldInfo[] ITemplateInfo.Fields
        {
            get
            {
                // Returns a copy, so callers can reorder or replace array items without touching
                // the template's own list. The FieldInfo objects inside are still shared with the
                // template.
                return containingFields.ToArray();
            }
        }

        /// <summary>
        /// Gets the field information based on name.
        /// </summary>
        public FieldInfo this[string fieldName]
        {
            get { return (FieldInfo)Interface[fieldName]; }
        }

        IFieldInfo ITemplateInfo.this[string fieldName]
        {
            get
            {
                if (fieldName == null)
                {
                    throw new ArgumentNullException("fieldName");
                }
                // PositionOfField is one-based and returns 0 for no match, so 0 here means the
                // name is not in this template.
                int pos = PositionOfField(fieldName);
                if (pos == 0)
                {
                    throw new ObjectNotFoundException(Properties.Resources.EIC_FIELD_NAME_NOT_EXIST);
                }
                return this[pos];
            }
        }

        /// <summary>
        /// Gets the field information at the specified position.
        /// </summary>
        public FieldInfo this[int position]
        {
            get
            {
                return (FieldInfo)Interface[position];
            }
        }

        IFieldInfo ITemplateInfo.this[int position]
        {
            get
            {
                // Positions are one-based: position 1 is list index 0. A position outside
                // 1..FieldCount is not checked here and fails in the list indexer.
                return containingFields[position - 1];
            }
        }

        /// <summary>
        /// Get the field group id for a field within this template.
        /// </summary>
        /// <param name="fieldName">The name of the field to look up.</param>
        /// <returns>The field group id.</returns>
        public int GetFieldGroupId(string fieldName)
        {
            if (fieldName == null)
            {
                throw new ArgumentNullException("fieldName");
            }
            int index = PositionOfField(fieldName);
            if (index == 0)
            {
                throw new ObjectNotFoundException(Properties.Resources.EIC_FIELD_NAME_NOT_EXIST);
            } return GetFieldGroupId(index);
        }

        /// <summary>
        /// Get the field group id for a field at a specified position within this template.
        /// </summary>
        /// <param name="position">The position of the field.</param>
        /// <returns>The field group id.</returns>
        public int GetFieldGroupId(int position)
        {
            // One-based like the other position overloads, with no range check of its own.
            return containingFields[position - 1].FieldGroupId;
        }

        /// <summary>
        /// Set the field group id for a field within this template.  
        /// By grouping fields into field groups, fields can be displayed more logically in various User Interface elements.
        /// </summary>
        /// <param name="fieldName">The name of the field to modify.</param>
        /// <param name="newId">The group id of the field.</param>
        /// <exception cref="ObjectNotFoundException">Throws an ObjectNotFoundException when a field with the given name 
        /// is not found in this template.</exception>
        /// <exception cref="ArgumentNullException">Throws an ArgumentNullException when <paramref name="fieldName"/> is null</exception>
        /// <exception cref="ArgumentOutOfRangeException">Throws an ArgumentOutOfRangeException when <paramref name="newId"/> is not a non-negative integer.</exception> 
        public void SetFieldGroupId(string fieldName, int newId)
        {
            if (fieldName == null)
            {
                throw new ArgumentNullException("fieldName");
            }
            // Checked before the name lookup, so a negative id is reported even when the field
            // name is also unknown.
            if (newId < 0)
            {
                throw new ArgumentOutOfRangeException("newId", "Field group IDs must be non-negative integers.");
            }
            int index = PositionOfField(fieldName);
            if (index == 0)
            {
                throw new ObjectNotFoundException(Properties.Resources.EIC_FIELD_NAME_NOT_EXIST);
            }

            SetFieldGroupId(index, newId);
        }

        /// <summary>
        /// Set the field group id for a field at a specified position within this template.  
        /// By grouping fields into field groups, fields can be displayed more logically in various User Interface elements.
        /// </summary>
        /// <param name="position">The position of the field to modify.</param>
        /// <param name="newId">The group id of the field.  This value must not be negative.</param>
        /// <exception cref="ArgumentOutOfRangeException">Throws ArgumentOutOfRangeException if <paramref name="newId"/> is not 
        /// a non-negative integer.</exception>
        public void SetFieldGroupId(int position, int newId)
        {
            if (newId < 0)
            {
                throw new ArgumentOutOfRangeException("newId", "Field group IDs must be non-negative integers.");
            }
            // Group changes are recorded under Fields, not GroupNames, because the group id is
            // written as an attribute of each field when the template is saved.
            containingFields[position - 1].FieldGroupId = newId;
            NoteModification(TemplateProperties.Fields);
        }

        /// <summary>
        /// Get the name of a field group within this template.
        /// </summary>
        /// <param name="groupId">The id of the group.</param>
        /// <returns>The name of the group, or null if no name is assigned to it.</returns>
        public string GetFieldGroupNameById(int groupId)
        {
            string s;
            if (fieldGroups.TryGetValue(groupId, out s))
            {
                return s;
            } return null;
        }

        /// <summary>
        /// Set the name of a field group within this template.  
        /// By grouping fields into field groups, fields can be displayed more logically in various User Interface elements.
        /// </summary>
        /// <param name="groupId">The id of the group.</param>
        /// <param name="name">The new name of the group, or null to remove any name associated with the id.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="groupId"/> is not a positive integer.</exception>
        public void SetFieldGroupNameById(int groupId, string name)
        {
            // Group names need ids of 1 or more, yet a field may hold group id 0, which therefore
            // can never have a name.
            if (groupId < 1)
            {
                throw new ArgumentOutOfRangeException("groupId", "Field group IDs must be positive integers.");
            }
            // A null name removes the entry. Removing an id that has no name still marks the group
            // names as modified.
            if (name != null)
            {
                fieldGroups[groupId] = name;
            }
            else
            {
                fieldGroups.Remove(groupId);
            }
            NoteModification(TemplateProperties.GroupNames);
        }

        /// <summary>
        /// Get the field local flags for a field within this template.
        /// </summary>
        /// <returns>The field local flags for this field, which consists of a collection of flags.</returns>
        public int GetFieldLocalFlags(string fieldName)
        {
            if (fieldName == null)
            {
                throw new ArgumentNullException("fieldName");
            }
            int index = PositionOfField(fieldName);
            if (index == 0)
            {
                throw new ObjectNotFoundException(Properties.Resources.EIC_FIELD_NAME_NOT_EXIST);
            }

            return GetFieldLocalFlags(index);
        }

        /// <summary>
        /// Get the field local flags for a field at a specified position within this template.
        /// </summary>
        /// <returns>The field local flags for this field, which consists of a collection of flags.</returns>
        public int GetFieldLocalFlags(int position)
        {
            // One-based, with no range check of its own.
            return containingFields[position - 1].FieldLocalflags;
        }

        /// <summary>
        /// Set the field local flags for a field within this template.
        /// </summary>
        /// <param name="fieldName">The name of the field to modify.</param>
        /// <param name="newId">The field local flags to assign to this field.</param>
        /// <exception cref="ObjectNotFoundException">Throws an ObjectNotFoundException when a field with the given name 
        /// is not found in this template.</exception>
        /// <exception cref="ArgumentNullException">Throws an ArgumentNullException when <paramref name="fieldName"/> is null.</exception>
        public void SetFieldLocalFlags(string fieldName, int newId)
        {
            if (fieldName == null)
            {
                throw new ArgumentNullException("fieldName");
            }
            int index = PositionOfField(fieldName);
            if (index == 0)
            {
                throw new ObjectNotFoundException(Properties.Resources.EIC_FIELD_NAME_NOT_EXIST);
            }

            SetFieldLocalFlags(index, newId);
        }

        /// <summary>
        /// Set the field local flags for a field within this template.
        /// </summary>
        /// <param name="position">The position of the field to modify.</param>
        /// <param name="newId">The field local flags to assign to this field.</param>
        public void SetFieldLocalFlags(int position, int newId)
        {
            // Any int is accepted. Writing the whole value replaces every flag, including the
            // required bit.
            containingFields[position - 1].FieldLocalflags = newId;
            NoteModification(TemplateProperties.Fields);
        }

        /// <summary>
        /// Returns whether or not a field is required to save an entry in this template.  
        /// Required fields cannot be null.
        /// </summary>
        /// <param name="fieldName">The name of the field.</param>
        /// <returns>True if the field is required for entries using this template.</returns>
        public bool IsFieldRequiredForTemplate(string fieldName)
        {
            if (fieldName == null)
            {
                throw new ArgumentNullException("fieldName");
            }
            int index = PositionOfField(fieldName);
            if (index == 0)
            {
                throw new ObjectNotFoundException(Properties.Resources.EIC_FIELD_NAME_NOT_EXIST);
            }

            return IsFieldRequiredForTemplate(index);
        }

        /// <summary>
        /// Returns whether or not a field is required to save an entry in this template.  
        /// Required fields cannot be null.
        /// </summary>
        /// <param name="position">The position of the field to modify.</param>
        /// <returns>True if the field is required for entries using this template.</returns>
        public bool IsFieldRequiredForTemplate(int position)
        {
            // Only the PROP_FLAG_REQUIRED bit decides this; the other local flag bits are ignored.
            return (containingFields[position - 1].FieldLocalflags & PROP_FLAG_REQUIRED) != 0;
        }

        /// <summary>
        /// Sets a field as required for entries in this template.  
        /// Required fields cannot be null.
        /// </summary>
        /// <param name="fieldName">The name of the field.</param>
        /// <param name="isRequired">A Boolean denoting whether the field is required for this template.</param>
        public void SetFieldRequiredForTemplate(string fieldName, bool isRequired)
        {
            if (fieldName == null)
            {
                throw new ArgumentNullException("fieldName");
            }
            int index = PositionOfField(fieldName);
            if (index == 0)
            {
                throw new ObjectNotFoundException(Properties.Resources.EIC_FIELD_NAME_NOT_EXIST);
            }

            SetFieldRequiredForTemplate(index, isRequired);
        }

        /// <summary>
        /// Sets a field as required for entries in this template.  
        /// Required fields cannot be null.
        /// </summary>
        /// <param name="position">The position of the field to modify.</param>
        /// <param name="isRequired">A Boolean denoting whether the field is required for this template.</param>
        public void SetFieldRequiredForTemplate(int position, bool isRequired)
        {
            // Sets or clears only the required bit, leaving the other local flags as they are.
            if (isRequired)
            {
                containingFields[position - 1].FieldLocalflags |= PROP_FLAG_REQUIRED;
            }
            else
            {
                containingFields[position - 1].FieldLocalflags &= ~PROP_FLAG_REQUIRED;
            }
            NoteModification(TemplateProperties.Fields);
        }

        /// <summary>
        /// Gets the count of fields belonging to this template.
        /// </summary>
        public int FieldCount
        {
            get { return containingFields.Count; }
        }

        /// <summary>
        /// The color of the template.
        /// </summary>
        public LfColor? Color
        {
            get { return color; }
            set
            {
                if (value != color)
                {
                    color = value;
                    NoteModification(TemplateProperties.Color);
                }
            }
        }

        /// <summary>
        /// Flags indicating which TemplateInfo properties have been set.
        /// </summary>
        [Flags]
        internal enum TemplateProperties
        {
            /// <summary>
            /// Each value is a single bit, so they can be combined in setProps. All (63) is the sum
            /// of the six bits, 1+2+4+8+16+32.
            /// </summary>
            Id = 1,
            Name = 2,
            Description = 4,
            Fields = 8,
            Color = 16,
            GroupNames = 32,
            All = 63
        }

        /// <summary>
        /// Bit 2 of a field's local flags marks the field as required for this template.
        /// </summary>
        private const int PROP_FLAG_REQUIRED = 2;

        internal string name;
        private string description = "";
        private List<FieldInfo> containingFields = new List<FieldInfo>();
        private int entryCount;
        private int accessmask;
        private Dictionary<int, string> fieldGroups = new Dictionary<int, string>();
        private Dictionary<string, string> fieldDescriptions = new Dictionary<string, string>();
        private LfColor? color;
        private bool? hasFormLogicRule;

        /// <summary>
        /// Not serialized and not written by GetObjectData, so a deserialized copy reports no
        /// property changes.
        /// </summary>
        [NonSerialized]
        internal TemplateProperties setProps;

        /// <summary>
        /// Constructs a blank Template.
        /// </summary>
        public TemplateInfo()
            : base()
        { }

        /// <summary>
        /// Constructs a blank Template in the specified session.
        /// </summary>
        /// <param name="session">A Session instance that contains connectivity information.</param>
        public TemplateInfo(ISession session)
            : base(session)
        { }

        /// <summary>
        /// Constructs a Template specified by the given Template ID.
        /// </summary>
        /// <param name="templateId">The id of the template.</param>
        /// <param name="session">The Session to use when connecting to the server.</param>
        internal TemplateInfo(int templateId, ISession session)
            : base(session)
        {
            // Only the Id is set here. Other properties stay at their defaults until the template
            // is loaded from the server.
            this.Id = templateId;
        }

        /// <summary>
        /// Constructs a Template specified by the given Template name.
        /// </summary>
        /// <param name="templateName">The name of the template.</param>
        /// <param name="session">The Session to use when connecting to the server.</param>
        internal TemplateInfo(string templateName, ISession session)
            : base(session)
        {
            // Written to the field directly rather than through the Name property, so no change is
            // recorded and IsNew stays false.
            name = templateName;
        }

        /// <summary>
        /// Constructs a new Template with properties duplicated from another.
        /// </summary>
        /// <param name="source">The source TemplateInfo object.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="source"/> is null.</exception>
        public TemplateInfo(TemplateInfo source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            try
            {
                // Copies go through the property setters, so each copied value is marked modified
                // and a later Save sends it as new data.
                if (!String.IsNullOrEmpty(source.name))
                {
                    this.Name = source.name;
                }
                if (!String.IsNullOrEmpty(source.description))
                {
                    this.Description = source.description;
                }
                if (source.Color.HasValue)
                {
                    this.Color = source.Color.Value;
                }
                if (source.containingFields != null)
                {
                    this.containingFields = new List<FieldInfo>(source.containingFields.Count);
                    foreach (FieldInfo fi in source.containingFields)
                    {
                        // The local flags and group id are copied after the FieldInfo copy
                        // constructor runs, so their values always come from the source field.
                        FieldInfo new_fi = new FieldInfo(fi);
                        new_fi.fieldLocalflags = fi.fieldLocalflags;
                        new_fi.fieldGroupid = fi.fieldGroupid;
                        this.containingFields.Add(new_fi);
                    }
                    // The fields count as modified even when the source list is empty.
                    NoteModification(TemplateProperties.Fields);
                }
                if (source.fieldDescriptions.Count > 0)
                {
                    // The descriptions are copied without calling NoteModification. They are still
                    // sent on save when Fields is also modified, which is true whenever the source
                    // field list is not null.
                    this.fieldDescriptions = new Dictionary<string, string>(source.fieldDescriptions);
                }
            }
            catch (MemberAccessException)
            {
                return;
            }
        }

        /// <summary>
        /// Deserializes a serialized Template object. 
        /// </summary>
        /// <param name="info">The binary serialization information session.</param>
        /// <param name="context">The streaming context for the serialization.</param>
        protected TemplateInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Keys must match the ones written in GetObjectData. fieldDescriptions is not among
            // them, so it keeps its default empty dictionary after deserialization.
            this.name = (string)info.GetValue("name", typeof(string));
            this.Id = (int)info.GetValue("Id", typeof(int));
            this.description = (string)info.GetValue("description", typeof(string));
            this.containingFields = (List<FieldInfo>)info.GetValue("containingFields", typeof(List<FieldInfo>));
            this.entryCount = (int)info.GetValue("entryCount", typeof(int));
            this.accessmask = (int)info.GetValue("accessmask", typeof(int));
            this.color = (LfColor?)info.GetValue("color", typeof(LfColor?));
            this.hasFormLogicRule = (bool?)info.GetValue("hasFormLogicRule", typeof(bool?));
            this.fieldGroups = (Dictionary<int, string>)info.GetValue("fieldGroups", typeof(Dictionary<int, string>));
        }

        /// <summary>
        /// Serializes this Template object. 
        /// </summary>
        /// <param name="info">The binary serialization information session.</param>
        /// <param name="context">The streaming context for the serialization.</param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("name", name);
            info.AddValue("Id", Id);
            info.AddValue("description", description);
            info.AddValue("containingFields", containingFields);
            info.AddValue("entryCount", entryCount);
            info.AddValue("accessmask", accessmask);
            info.AddValue("color", color);
            info.AddValue("hasFormLogicRule", hasFormLogicRule);
            info.AddValue("fieldGroups", fieldGroups);
        }

        /// <summary>
        /// Adds a new member field that belongs to this template at the specified position.
        /// </summary>
        /// <param name="position">The position of the new field. The position must be between 1 and the 
        /// number (plus one) of fields already belonging to this template.</param>
        /// <param name="fieldName">The name of the field to add.</param>
        /// <returns>The added field information.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="position"/> value is out of range based on the
        /// number of fields assigned.</exception>
        /// <exception cref="ArgumentException"><paramref name="fieldName"/> is an invalid name</exception>
        public FieldInfo InsertField(int position, string fieldName)
        {
            return (FieldInfo)Interface.InsertField(position, fieldName);
        }

        IFieldInfo ITemplateInfo.InsertField(int position, string fieldName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "fieldName");
            }
            // The upper bound is Count + 1 so a field can be inserted at the end, after the last
            // field.
            if (position < 1 || position > containingFields.Count + 1)
            {
                throw new ArgumentOutOfRangeException("position");
            }
            // Adding a name that already exists, compared without regard to case, returns the
            // existing field and leaves the order unchanged, even when a different position was
            // asked for.
            int existingPos = PositionOfField(fieldName);
            if (existingPos != 0)
            {
                return containingFields[existingPos - 1];
            }

            FieldInfo newField = new FieldInfo(fieldName, Session);
            containingFields.Insert(position - 1, newField);
            NoteModification(TemplateProperties.Fields);
            return newField;
        }

        /// <summary>
        /// Appends a new member field to this template.
        /// </summary>
        /// <param name="fieldName">The name of the field to add.</param>
        /// <returns>The added (or existing) field information.</returns>
        /// <exception cref="ArgumentException"><paramref name="fieldName"/> is an invalid name</exception>
        public FieldInfo AddField(string fieldName)
        {
            return (FieldInfo)Interface.AddField(fieldName);
        }

        IFieldInfo ITemplateInfo.AddField(string fieldName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "fieldName");
            }
            // A duplicate name returns the existing field instead of adding a second one, and no
            // change is recorded.
            int existingPos = PositionOfField(fieldName);
            if (existingPos != 0)
            {
                return containingFields[existingPos - 1];
            }

            FieldInfo newField = new FieldInfo(fieldName, Session);
            containingFields.Add(newField);
            NoteModification(TemplateProperties.Fields);
            return newField;
        }

        /// <summary>
        /// Removes the first occurrence of a specific field from this template.
        /// </summary>
        /// <param name="fieldName">The name of the field to remove.</param>
        /// <returns>True if the field was successfully found and removed; otherwise, false.</returns>
        public bool RemoveField(string fieldName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // PositionOfField throws ArgumentNullException when fieldName is null; an unknown name
            // returns false.
            int pos = PositionOfField(fieldName);
            if (pos == 0)
            {
                return false;
            }

            RemoveFieldAt(pos);
            return true;
        }

        /// <summary>
        /// Removes the member field at the specified one-based position.
        /// </summary>
        /// <param name="position">The one-based position of the field to remove.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="position"/> is out of lower bounds or 
        /// upper bounds.</exception>
        public void RemoveFieldAt(int position)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (position < 1 || position > containingFields.Count)
            {
                throw new ArgumentOutOfRangeException("position");
            }

            containingFields.RemoveAt(position - 1);
            NoteModification(TemplateProperties.Fields);
        }

        /// <summary>
        /// Moves a member field for a specified field name to another position in the indexing order of the template.
        /// </summary>
        /// <param name="fieldName">The name of the field being moved.</param>
        /// <param name="newPosition">The new position of the field.</param>
        /// <returns>The new position of the field. Returns a 0 if the field is not 
        /// found.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="newPosition"/> is out of range based on the 
        /// number of fields assigned.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="fieldName"/> is null.</exception>
        public int MoveField(string fieldName, int newPosition)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (fieldName == null)
            {
                throw new ArgumentNullException("fieldName");
            }
            // The new position may be at most Count. After the removal below that is the end of
            // the shortened list, so List.Insert still accepts it.
            if (newPosition < 1 || newPosition > containingFields.Count)
            {
                throw new ArgumentOutOfRangeException("newPosition");
            }

            int oldPosition = PositionOfField(fieldName);
            // An unknown field returns 0 and a move to the same position returns the old position;
            // neither records a change.
            if (oldPosition == 0 || newPosition == oldPosition)
            {
                return oldPosition;
            }

            FieldInfo thefield = containingFields[oldPosition - 1];
            // The field is removed before it is inserted, so newPosition counts positions in the
            // shortened list. For example, in A,B,C, moving A to position 2 gives B,A,C.
            containingFields.RemoveAt(oldPosition - 1);
            containingFields.Insert(newPosition - 1, thefield);
            NoteModification(TemplateProperties.Fields);
            return newPosition;
        }

        /// <summary>
        /// Moves a member field in from one position in the indexing order of the template to another.
        /// </summary>
        /// <param name="oldPosition">The old position of the field to move.</param>
        /// <param name="newPosition">The new position of the field.</param>
        /// <returns>The new position of the field.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="oldPosition"/> value is out of lower bounds or 
        /// upper bounds.</exception>
        public int MoveFieldAt(int oldPosition, int newPosition)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (oldPosition < 1 || oldPosition > containingFields.Count)
            {
                throw new ArgumentOutOfRangeException("oldPosition");
            }
            if (newPosition < 1 || newPosition > containingFields.Count)
            {
                throw new ArgumentOutOfRangeException("newPosition");
            }

            if (oldPosition == newPosition)
            {
                return oldPosition;
            }

            // Remove-then-insert, as in MoveField, so newPosition is measured after the field is
            // taken out.
            FieldInfo thefield = containingFields[oldPosition - 1];
            containingFields.RemoveAt(oldPosition - 1);
            containingFields.Insert(newPosition - 1, thefield);
            NoteModification(TemplateProperties.Fields);
            return newPosition;
        }

        /// <summary>
        /// Determines if the template contains the specified field.
        /// </summary>
        /// <param name="fieldName">The name of the field to locate.</param>
        /// <returns>True if <paramref name="fieldName"/> is found in the template; otherwise, false.</returns>
        public bool ContainsField(string fieldName)
        {
            return PositionOfField(fieldName) != 0;
        }

        /// <summary>
        /// Returns the index of the first occurrence of a given field name in the template.
        /// </summary>
        /// <param name="fieldName">The name of the member field to be located.</param>
        /// <returns>The position of the first instance of <paramref name="fieldName"/> in the template; zero if the 
        /// field is not found.</returns>
        public int PositionOfField(string fieldName)
        {
            if (fieldName == null)
            {
                throw new ArgumentNullException("fieldName");
            }
            for (int i = 0; i < containingFields.Count; ++i)
            {
                // Names match without regard to case or culture, so "Date" and "DATE" are the same
                // field.
                if (String.Compare(fieldName, containingFields[i].Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return i + 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Clears the assigned fields.
        /// </summary>
        public void ClearFields()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Clearing an already empty field list records no change.
            if (containingFields != null && containingFields.Count > 0)
            {
                containingFields.Clear();
                NoteModification(TemplateProperties.Fields);
            }
        }

        /// <summary>
        /// Deletes the template from the repository.
        /// Calling this method will force any subsequent <see cref="Save()"/> on this TemplateInfo
        /// instance to delete the corresponding template.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The template does not exist on the repository.</exception>
        public void Delete()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsNew)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            // Nothing is sent to the server here. The delete happens on the next Save.
            WillDelete = true;
        }

        /// <summary>
        /// Updates the contents of this instance from the corresponding template data on the 
        /// repository.
        /// </summary>
        /// <param name="keepChanges">True to preserve any currently pending changes that have not been saved by
        /// calling <see cref="Save"/>.  False to discard such changes.</param>
        /// <exception cref="System.InvalidOperationException">The type has not been saved on 
        /// the repository or it has been deleted.</exception>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            Refresh(keepChanges, true);
        }

        /// <summary>
        /// Updates the contents of this instance from the corresponding template data on the 
        /// repository.
        /// </summary>
        /// <param name="keepChanges">True to preserve any currently pending changes that have not been saved by
        /// calling <see cref="Save"/>.  False to discard such changes.</param>
        /// <param name="preloadFields">True to retrieve the field definitions of the template. False to leave them empty.</param>
        /// <exception cref="System.InvalidOperationException">The type has not been saved on 
        /// the repository or it has been deleted.</exception>
        public void Refresh(bool keepChanges, bool preloadFields)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            //check exceptions
            if (IsNew)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            HttpUrl url = GetUri();
            // CompleteRefresh asks the server for the full template; preloadprops decides whether
            // field definitions come back too.
            url.InsertQuery("l", (int)TemplateRefreshLevel.CompleteRefresh);
            url.InsertQuery("preloadprops", preloadFields ? 1 : 0);

            TemplateInfo refreshed;
            // When changes are discarded, this instance is filled in directly and its pending
            // delete and change bits are reset first. When changes are kept, a separate copy is
            // loaded and merged below.
            if (!keepChanges)
            {
                refreshed = this;
                WillDelete = false;
                setProps = 0;
            }
            else
            {
                refreshed = new TemplateInfo(Id, Session);
            }

            // A fresh instance built from an Id is not IsNew, so this load targets the same
            // template by Id.
            Template.GetFromServer(refreshed, url, Session);
            if (keepChanges)
            {
                if (!IsPropertyModified(TemplateProperties.Name))
                {
                    this.name = refreshed.name;
                }
                if (!IsPropertyModified(TemplateProperties.Description))
                {
                    description = refreshed.description;
                }
                if (!IsPropertyModified(TemplateProperties.Fields))
                {
                    // The refreshed list object is taken as it is, not copied.
                    containingFields = refreshed.containingFields;
                }
                if (!IsPropertyModified(TemplateProperties.Color))
                {
                    color = refreshed.color;
                }
                // These values are never edited locally, so the server's values always replace
                // them. Field group names are replaced only if GroupNames was not modified
                // locally.
                hasFormLogicRule = refreshed.hasFormLogicRule;
                entryCount = refreshed.entryCount;
                accessmask = refreshed.accessmask;
                Id = refreshed.Id;
                if (!IsPropertyModified(TemplateProperties.GroupNames))
                {
                    fieldGroups = new Dictionary<int, string>(refreshed.fieldGroups);
                }
            }

            // Passes false to the base class, so base-level pending changes are dropped whatever
            // keepChanges was.
            base.Refresh(false);

            // Clears the pending state only when no delete or local property change remains.
            if (!WillDelete && setProps == 0)
            {
                ClearPending();
            }
        }

        /// <summary>
        /// Sends any pending changes to the repository.  If no changes are 
        /// pending, the server is not contacted.
        /// 
        /// Changes which take place without additional confirmation:
        /// <list type="Table">
        /// <item>Name change causes the template to be renamed.</item>
        /// <item>All other changes are saved to the server silently.</item>
        /// </list>
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The template does not exist on the repository.</exception>
        /// <exception cref="ObnevioException">The name was invalid.</exception>
        /// <exception cref="ObjectNotFoundException">The template does not exist on this repository, perhaps because it has already been deleted.</exception>
        /// <exception cref="NoConnectionException">There is no session to save to.</exception>
        public override void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            // Save Changes
            if (WillDelete)
            {
                // After a delete the Id is reset and every property is marked set, so a later Save
                // would create the template again with the current data.
                Template.DeleteFromServer(GetUri(), Session);
                Id = 0;
                setProps = TemplateProperties.All;
            }
            else if (IsNew || IsModified)
            {
                // Server traffic happens only if the template is new or a tracked property
                // changed. Base-only changes, such as security, go through base.Save below.
                if (IsNew || IsPropertyModified(TemplateProperties.All))
                {
                    Template.SaveToServer(this, GetUri(), IsNew, Session);
                }
                setProps = 0;
                // The property bits are cleared before base.Save. If base.Save throws, the
                // template changes are already marked saved.
                security.IgnoreOwnerChanges();
                base.Save();
            }
            else
            {
                // With nothing pending the method returns early, so ClearPending is not called and
                // no request is made.
                return;
            }
            ClearPending();
        }

        /// <summary>
        /// Caches the answer. The first call with no cached value fetches every form logic rule
        /// from the server, which needs a saved, connected template.
        /// </summary>
        public bool HasFormLogicRules()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (hasFormLogicRule.HasValue)
            {
                return hasFormLogicRule.Value;
            }
            hasFormLogicRule = GetFormLogicRules().Length != 0;
            return hasFormLogicRule.Value;
        }

        /// <summary>
        /// Gets the number of entries that currently use the specified template.
        /// </summary>
        /// <returns>The number of entries.</returns>
        /// <exception cref="System.InvalidOperationException">The template has not been saved on the repository.</exception>
        public int GetAssignedEntryCount()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // check exceptions
            if (IsNew)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            HttpUrl url = GetUri();
            url.InsertQuery("l", (int)TemplateRefreshLevel.EntryCountOnly);
            url.InsertQuery("preloadprops", 0);

            // Loads into this instance with the entry-count-only level, so only the count is
            // expected to change.
            Template.GetFromServer(this, url, Session);
            return entryCount;
        }

        /// <summary>
        /// Gets an array of the form logic rules assigned to this template.
        /// </summary>
        /// <returns>An array of <see cref="FormLogicRuleInfo"/> instances assigned to this template.</returns>
        /// <exception cref="InvalidOperationException">Thrown if this instance represents an unsaved or deleted
        /// template.</exception>
        /// <exception cref="NoConnectionException">Thrown if this instance is not connected to a server.</exception>
        public IFormLogicRuleInfo[] GetFormLogicRules()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsNew)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            List<FormLogicRuleInfo> rules = new List<FormLogicRuleInfo>();
            // The reader is disposed even if enumeration throws.
            using (FormLogicRuleInfoReader reader = FormLogicRule.GetAll(Id, Session))
            {
                foreach (FormLogicRuleInfo rule in reader)
                {
                    rules.Add(rule);
                }
            }

            return rules.ToArray();
        }

        /// <summary>
        /// Gets the access control list for this template.
        /// </summary>
        /// <returns>The <see cref="TemplateSecurity"/> containing the access control list for the 
        /// template.</returns>
        /// <exception cref="System.InvalidOperationException">The template has not been saved on the 
        /// repository or it has been deleted.</exception>
        /// <exception cref="ObnevioException">The template no longer exists on the repository (it may have been 
        /// removed externally).</exception>
        public TemplateSecurity GetAccessControl()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return (TemplateSecurity)GetSecurity();
        }

        /// <summary>
        /// Sets the access control list for this template.
        /// </summary>
        /// <param name="templateSecurity">The <see cref="TemplateSecurity"/> containing the access control list for the 
        /// template.</param>
        /// <exception cref="System.InvalidOperationException">The template has not been saved to the 
        /// repository or it has been deleted.</exception>
        /// <exception cref="ObnevioException">The access control list was improperly formatted.</exception>
        public void SetAccessControl(TemplateSecurity templateSecurity)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            SetSecurity(templateSecurity);
        }

        /// <summary>
        /// Gets the effective template rights for the account that was used when connecting to the repository.
        /// </summary>
        /// <returns>The effective template rights of the user.</returns>
        /// <exception cref="System.InvalidOperationException">The template has not been saved to the 
        /// repository or it has been deleted.</exception>
        /// <exception cref="ObnevioException">The effective access rights could not be determined by the server. Possible 
        /// reasons include: the Session object is not validated, or the template no longer exists on the 
        /// repository.</exception>
        public TemplateRights GetEffectiveRights()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return (TemplateRights)GetEffectiveMask();
        }

        /// <summary>
        /// Gets the effective template rights for a given LFIdentityReference.
        /// </summary>
        /// <param name="ident">The LFIdentityReference for which to look up effective rights.</param>
        /// <returns>The effective template rights of the user.</returns>
        /// <exception cref="System.InvalidOperationException">The template has not been saved to the 
        /// repository or it has been deleted.</exception>
        /// <exception cref="ObnevioException">The effective access rights could not be determined by the server. Possible 
        /// reasons include: the Session object is not validated, or the template no longer exists on the 
        /// repository.</exception>
        public TemplateRights GetEffectiveRights(LFIdentityReference ident)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return (TemplateRights)GetEffectiveMask(ident);
        }

        /// <summary>
        /// Gets the effective template rights for a given AccountReference.
        /// </summary>
        /// <param name="lfAcct">The AccountReference for which to look up effective rights.</param>
        /// <returns>The effective template rights of the user.</returns>
        /// <exception cref="System.InvalidOperationException">The template has not been saved to the 
        /// repository or it has been deleted.</exception>
        /// <exception cref="ObnevioException">The effective access rights could not be determined by the server. Possible 
        /// reasons include: the Session object is not validated, or the template no longer exists on the 
        /// repository.</exception>
        public TemplateRights GetEffectiveRights(AccountReference lfAcct)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return (TemplateRights)GetEffectiveMask(lfAcct);
        }

        /// <summary>
        /// Gets the template rights of a given AccountReference that are explicitly allowed or denied for this template.  
        /// Group permissions and inherited permissions are not counted.
        /// </summary>
        /// <returns>The template rights of the user.</returns>
        /// <exception cref="System.InvalidOperationException">The template has not been saved to the 
        /// repository or it has been deleted.</exception>
        /// <exception cref="ObnevioException">The template rights could not be determined by the server. Possible 
        /// reasons include: the Session object is not validated, or the template no longer exists on the 
        /// repository.</exception>
        public TemplateRights GetAclDisplayRights(AccountReference lfAcct)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return (TemplateRights)GetAclDisplayMask(lfAcct);
        }

        /// <summary>
        /// Gets the template rights of a given LFIdentityReference that are explicitly allowed or denied for this template.  
        /// Group permissions and inherited permissions are not counted.
        /// </summary>
        /// <returns>The template rights of the user.</returns>
        /// <exception cref="System.InvalidOperationException">The template has not been saved to the 
        /// repository or it has been deleted.</exception>
        /// <exception cref="ObnevioException">The template rights could not be determined by the server. Possible 
        /// reasons include: the Session object is not validated, or the template no longer exists on the 
        /// repository.</exception>
        public TemplateRights GetAclDisplayRights(LFIdentityReference ident)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return (TemplateRights)GetAclDisplayMask(ident);
        }

        /// <summary>
        /// Gets the template rights of a given IdentityReference that are explicitly allowed or denied for this template.  
        /// Group permissions and inherited permissions are not counted.
        /// </summary>
        /// <returns>The template rights of the user.</returns>
        /// <exception cref="System.InvalidOperationException">The template has not been saved to the 
        /// repository or it has been deleted.</exception>
        /// <exception cref="ObnevioException">The template rights could not be determined by the server. Possible 
        /// reasons include: the Session object is not validated, or the template no longer exists on the 
        /// repository.</exception>
        public TemplateRights GetAclDisplayRights(IdentityReference ident)
        {
            // Converted to an LFIdentityReference and handled by that overload.
            return GetAclDisplayRights(LFIdentityReference.ConvertToLFIdentityReference(ident));
        }

        /// <summary>
        /// Reads the attributes of a pset element and then its child elements, up to the matching
        /// end tag. Attributes that are not in the switch are ignored.
        /// </summary>
        public void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "id":
                        Id = XmlConvert.ToInt32(reader.Value);
                        break;
                    case "name":
                        name = reader.Value;
                        break;
                    case "descrip":
                        description = reader.Value;
                        break;
                    case "has_form_logic_rules":
                        hasFormLogicRule = XmlConvert.ToBoolean(reader.Value);
                        break;
                    case "color":
                        if (String.IsNullOrEmpty(reader.Value))
                        {
                            color = null;
                        }
                        else
                        {
                            // Color is stored as a hex string in BGR order. The value -1 (hex
                            // ffffffff) means transparent, and an empty value means no color.
                            int bgr = Convert.ToInt32(reader.Value, 16);
                            color = (bgr == -1) ? LfColor.TRANSPARENT : LfColor.FromBgr(bgr);
                        }
                        break;
                }
            }

            reader.MoveToElement();
            // For an empty element there are no children and no end tag, so the reader is moved
            // past it and the method returns.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            while (reader.Read())
            {
                // Stops at the closing pset tag in this namespace. Any element outside the
                // namespace is skipped.
                if (reader.NodeType == XmlNodeType.EndElement
                    && reader.NamespaceURI == IConstants.CUSTOM_ROLLS_NAMESPACE
                    && reader.LocalName == "pset")
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == IConstants.CUSTOM_ROLLS_NAMESPACE)
                {
                    if (reader.LocalName == "entrycount")
                    {
                        entryCount = XmlConvert.ToInt32(reader.ReadString());
                    }
                    else if (reader.LocalName == "accessmask")
                    {
                        accessmask = XmlConvert.ToInt32(reader.ReadString());
                    }
                    else if (reader.LocalName == "properties")
                    {
                        // The field list from the server replaces the current list; it is not
                        // merged with it.
                        containingFields.Clear();
                        if (!reader.IsEmptyElement)
                        {
                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == IConstants.CUSTOM_ROLLS_NAMESPACE && reader.LocalName == "properties")
                                {
                                    break;
                                }
                                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == IConstants.CUSTOM_ROLLS_NAMESPACE && reader.LocalName == "prop")
                                {
                                    FieldInfo fieldInfo = new FieldInfo(Session);
                                    // FieldInfo.FromXml reads the prop element it is positioned
                                    // on.
                                    fieldInfo.FromXml(reader);
                                    containingFields.Add(fieldInfo);
                                }
                            }
                        }
                    }
                    else if (reader.LocalName == "propgroup")
                    {
                        string idstr = reader.GetAttribute("id");
                        string name = reader.GetAttribute("name");
                        int groupId;
                        // A group whose id does not parse as an int is skipped. A missing name
                        // attribute stores null.
                        if (int.TryParse(idstr, out groupId))
                        {
                            fieldGroups[groupId] = name;
                        }
                    }
                    else if (reader.LocalName == "propdescrip")
                    {
                        string fieldName = reader.GetAttribute("name");
                        string description = reader.GetAttribute("descrip");
                        // A repeated field name overwrites the earlier description.
                        fieldDescriptions[fieldName] = description;
                    }
                }
            }
        }

        /// <summary>
        /// Writes a serialized XML structure that is similar to the wire protocol format from an instance 
        /// of a TemplateInfo.
        /// </summary>
        /// <param name="writer">An XML writer on which to write the XML document.</param>
        /// <param name="serverVer">The LFVersion of the server which will be receiving this XML.</param>
        /// <param name="allProps">Whether to include all props in the XML even if <see cref="IsPropertyModified(TemplateProperties)"/>
        /// is false.</param>
        /// <exception cref="UnsupportedFeatureException">A color is written but 
        /// the writer is writing XML directed at an incompatible server.</exception>
        internal void ToXml(XmlWriter writer, LFVersion serverVer, bool allProps)
        {
            // Without allProps only modified parts are written, so an update leaves unsent data
            // unchanged on the server.
            MethodTracer.GetMethodTracer().TraceMethod();
            writer.WriteStartElement("LF", "pset", IConstants.CUSTOM_ROLLS_NAMESPACE);
            // The id attribute is left out for a template that has not been saved yet.
            if (Id > 0)
            {
                writer.WriteAttributeString("id", Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if (allProps || IsPropertyModified(TemplateProperties.Name))
            {
                writer.WriteAttributeString("name", name);
            }
            if (allProps || IsPropertyModified(TemplateProperties.Description))
            {
                writer.WriteAttributeString("descrip", description);
            }
            // Because of "|| color != null", any color that is set is always written, modified or
            // not. That throws on servers older than LF_83.
            if ((allProps || IsPropertyModified(TemplateProperties.Color)) || color != null)
            {
                if (serverVer < LFVersion.LF_83)
                {
                    throw new UnsupportedFeatureException(LFVersion.LF_83, "color");
                }
                // An empty value clears the color, matching how FromXml reads it back.
                writer.WriteAttributeString("color", color != null ? XmlConvert.ToString(color.Value.ToBgr()) : "");
            }

            if (allProps || IsPropertyModified(TemplateProperties.Fields))
            {
                writer.WriteStartElement("properties", IConstants.CUSTOM_ROLLS_NAMESPACE);
                foreach (FieldInfo field in containingFields)
                {
                    writer.WriteStartElement("prop", IConstants.CUSTOM_ROLLS_NAMESPACE);
                    writer.WriteAttributeString("name", field.Name);
                    // These numbers use the current culture's formatting, unlike the id above,
                    // which uses the invariant culture.
                    writer.WriteAttributeString("groupid", field.FieldGroupId.ToString());
                    writer.WriteAttributeString("localflags", field.FieldLocalflags.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            if (allProps || IsPropertyModified(TemplateProperties.GroupNames))
            {
                // The whole group-name map is sent, so names removed locally are simply missing
                // from the new list.
                writer.WriteStartElement("propgroups", IConstants.CUSTOM_ROLLS_NAMESPACE);
                foreach (KeyValuePair<int, string> kvp in fieldGroups)
                {
                    writer.WriteStartElement("propgroup", IConstants.CUSTOM_ROLLS_NAMESPACE);
                    writer.WriteAttributeString("id", XmlConvert.ToString(kvp.Key));
                    writer.WriteAttributeString("name", kvp.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            // Local descriptions are sent only together with the field list, because
            // SetFieldLocalDescription records its changes under Fields.
            if (allProps || IsPropertyModified(TemplateProperties.Fields))
            {
                if (fieldDescriptions.Count > 0)
                {
                    writer.WriteStartElement("propdescrips", IConstants.CUSTOM_ROLLS_NAMESPACE);
                    foreach (var kvp in fieldDescriptions)
                    {
                        // Only save description for fields associated with this template.
                        if (PositionOfField(kvp.Key) != 0)
                        {
                            writer.WriteStartElement("propdescrip", IConstants.CUSTOM_ROLLS_NAMESPACE);
                            writer.WriteAttributeString("name", kvp.Key);
                            writer.WriteAttributeString("descrip", kvp.Value);
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Determines the target URI for propagating the object.
        /// </summary>
        /// <returns>The HttpUrl for the template on the target server.</returns>
        /// <exception cref="InvalidOperationException">Thrown when neither the Id nor the Name properties have been set.</exception>
        private HttpUrl GetUri()
        {
            // The Id takes priority over the name when building the address, so a renamed template
            // still resolves to the same template.
            if (Id != 0)
            {
                return Template.GetUri(Id);
            }
            else if (!String.IsNullOrEmpty(name))
            {
                return Template.GetUri(name);
            }
            else
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
        }

        internal override ObnevioObjectSecurity CreateNewSecurity()
        {
            return new TemplateSecurity();
        }

        internal override HttpUrl GetSecurityUri()
        {
            return GetUri();
        }

        private void NoteModification(TemplateProperties property)
        {
            setProps |= property;
            // SetPending is called for every change, so IsModified turns true through setProps as
            // well as through the base class.
            SetPending();
        }

        private bool IsPropertyModified(TemplateProperties property)
        {
            return (setProps & property) != 0;
        }

        /// <summary>
        /// Gets the local description of the given field within this template, used instead of the global description when displaying the field to the user.  If this template has no local description for the field, this method will return null.
        /// </summary>
        /// <param name="fieldName">Field name.</param>
        /// <returns>The local description.</returns>
        public string GetFieldLocalDescription(string fieldName)
        {
            if (fieldName == null)
            {
                throw new ArgumentNullException("fieldName");
            }
            if (PositionOfField(fieldName) == 0)
            {
                throw new ObjectNotFoundException(Properties.Resources.EIC_FIELD_NAME_NOT_EXIST);
            }
            // Lookup here is case-sensitive, unlike PositionOfField, so a name that differs only
            // in case passes the check above but returns null.
            if (fieldDescriptions.ContainsKey(fieldName))
            {
                return fieldDescriptions[fieldName];
            }
            return null;
        }

        /// <summary>
        /// Sets the local description of the given field within this template.  This description will be used instead of the global description when displaying the field to the user.
        /// </summary>
        /// <param name="fieldName">Field name.</param>
        /// <param name="description">The new local description.</param>
        public void SetFieldLocalDescription(string fieldName, string description)
        {
            // Checked before the null and existence checks, so on an older server every call
            // fails, whatever the arguments.
            if (SessionHelper.GetLFVersion(Session) < LFVersion.LF_12)
            {
                throw new UnsupportedFeatureException(LFVersion.LF_1202);
            }
            if (fieldName == null)
            {
                throw new ArgumentNullException("fieldName");
            }
            if (PositionOfField(fieldName) == 0)
            {
                throw new ObjectNotFoundException(Properties.Resources.EIC_FIELD_NAME_NOT_EXIST);
            }
            if (description == null)
            {
                fieldDescriptions.Remove(fieldName);
            }
            else
            {
                // The key is stored exactly as given. Names that differ only in case create
                // separate entries, and ToXml writes each of them.
                fieldDescriptions[fieldName] = description;
            }
            NoteModification(TemplateProperties.Fields);
        }
    }
    #endregion
}
