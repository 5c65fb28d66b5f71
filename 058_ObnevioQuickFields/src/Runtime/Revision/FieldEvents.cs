using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Runtime.Revision
{
    /// <summary>What happened to a field property that revision processes are asked about.</summary>
    public enum RevisionPropertyAction
    {
        PropertySelected,
        PropertyChanged,
        PropertyKeyUp,
        // The names other callers give the same actions; a processed document's pass is raised
        // as PropertySelected (see DocumentProcessingEvent).
        ValueChanged = PropertyChanged,
        KeyHit = PropertyKeyUp,
        PostValueChange = PropertySelected
    }

    /// <summary>Event data handed to a revision process for a property action; a process may cancel it.</summary>
    public class PropertyActionEventArgs : CancelEventArgs
    {
        public PropertyActionEventArgs(RevisionPropertyAction action)
        {
            Action = action;
        }

        public RevisionPropertyAction Action { get; }
    }

    /// <summary>A field's value.</summary>
    public class FieldValue : IFieldValue
    {
        public FieldValue(string fieldName, object[] value) : this(fieldName, value, false) { }

        public FieldValue(string fieldName, object[] value, bool isDeleted)
        {
            FieldName = fieldName;
            Value = value != null ? new List<object>(value) : new List<object>();
            IsDeleted = isDeleted;
        }

        public string FieldName { get; }
        public List<object> Value { get; }
        public bool IsDeleted { get; }
    }

    /// <summary>A change of a field's value from one value to another.</summary>
    public class FieldValueChanged : IFieldValueChanged
    {
        public FieldValueChanged(string fieldName, object[] oldValue, object[] newValue) : this(fieldName, oldValue, newValue, false) { }

        public FieldValueChanged(string fieldName, object[] oldValue, object[] newValue, bool isDeleted)
        {
            FieldName = fieldName;
            OldValue = oldValue != null ? new List<object>(oldValue) : new List<object>();
            NewValue = newValue != null ? new List<object>(newValue) : new List<object>();
            IsDeleted = isDeleted;
        }

        public string FieldName { get; }
        public List<object> OldValue { get; }
        public List<object> NewValue { get; }
        public bool IsDeleted { get; }
    }

    /// <summary>
    /// A set of field changes and verification marks a revision process makes; they count once committed,
    /// and a rollback drops them.
    /// </summary>
    public class FieldValueTransaction : IFieldValueTransaction
    {
        readonly FieldEvent owner;
        readonly Dictionary<string, FieldValue> changes = new Dictionary<string, FieldValue>();
        readonly bool logDetails;
        FieldVerificationMarkMap verificationMarks;

        internal FieldValueTransaction(FieldEvent owner, string name, bool logDetails)
        {
            this.owner = owner;
            this.logDetails = logDetails;
            Name = name;
            Id = Guid.NewGuid().ToString();
        }

        public string Name { get; }
        public string Id { get; }
        public DateTime CommitTime { get; private set; }
        public bool IsCommitted { get; private set; }

        /// <summary>Whether the transaction sets verification marks.</summary>
        public bool HasVerificationMap { get { return verificationMarks != null && verificationMarks.Count > 0; } }

        /// <summary>The marks the transaction sets, by field name.</summary>
        public FieldVerificationMarkMap FieldVerificationMarkMap
        {
            get { return verificationMarks ?? (verificationMarks = new FieldVerificationMarkMap()); }
        }

        internal IEnumerable<string> ChangedFields { get { return changes.Keys; } }

        public IFieldValue GetTransactionChange(string fieldName)
        {
            FieldValue value;
            return changes.TryGetValue(fieldName, out value) ? value : null;
        }

        public void AddChange(string field, List<object> newValue)
        {
            changes[field] = new FieldValue(field, newValue != null ? newValue.ToArray() : new object[0]);
        }

        public void DeleteChange(string field)
        {
            changes.Remove(field);
        }

        public void DeleteField(string field)
        {
            changes[field] = new FieldValue(field, new object[0], true);
        }

        public void CommitTransaction()
        {
            CommitTime = DateTime.Now;
            IsCommitted = true;
            owner.Commit(this);
        }

        public void RollbackTransaction()
        {
            changes.Clear();
            verificationMarks = null;
            owner.Rollback(this);
        }

        public void SetFieldVerificationMark(string field, string mark, FieldVerificationStatus status)
        {
            SetFieldVerificationMark(field, new FieldVerificationMark(Name, mark, status));
        }

        public void SetFieldVerificationMark(string field, FieldVerificationMark mark)
        {
            FieldVerificationMarkMap[field] = mark;
        }

        /// <summary>Writes each change of the transaction to the output pane when details are logged.</summary>
        public void PrintTransactionDetails(ISessionItem sessionItem)
        {
            foreach (FieldValue change in changes.Values)
            {
                string text = change.IsDeleted ? "(deleted)" : string.Join(", ", change.Value.Select(v => Convert.ToString(v)));
                Obnevio.Project.BaseProject.ShowDebugMessage(string.Format("{0} [{1}] {2}: {3} = {4}", CommitTime.ToString("T"), Name, sessionItem is INamedItem ? ((INamedItem)sessionItem).Name : string.Empty, change.FieldName, text));
            }
        }

        internal bool LogDetails { get { return logDetails; } }
    }

    /// <summary>
    /// Base of the field events revision processes receive: the values as they stand after the transactions
    /// committed so far, and the transactions the processes begin and commit.
    /// </summary>
    public abstract class FieldEvent : PropertyActionEventArgs, IFieldEvent
    {
        readonly List<FieldValueTransaction> committed;
        readonly List<FieldValueTransaction> committedHere = new List<FieldValueTransaction>();

        protected FieldEvent(RevisionPropertyAction action, ISessionItem item, BPItemDesigner designer, BPFields fields, PropertyInfo property, IFieldValue originalValue, List<FieldValueTransaction> transactions)
            : base(action)
        {
            Context = item;
            Designer = designer;
            Fields = fields;
            Property = property;
            OriginalValue = originalValue;
            committed = transactions != null ? new List<FieldValueTransaction>(transactions) : new List<FieldValueTransaction>();
        }

        /// <summary>The item (document or document class) whose field the event is about.</summary>
        public ISessionItem Context { get; }
        public BPItemDesigner Designer { get; }
        public BPFields Fields { get; }
        public PropertyInfo Property { get; }
        public IFieldValue OriginalValue { get; protected set; }
        public IFieldValueTransaction CurrentTransaction { get; private set; }

        /// <summary>Whether processes' transactions are written to the output pane.</summary>
        public bool LogOutputMessages { get; set; }

        /// <summary>The transactions committed before and during this event, in commit order.</summary>
        public IEnumerable<FieldValueTransaction> CommitedTransactions { get { return committed; } }

        /// <summary>The fields the transactions committed during this event changed.</summary>
        public IEnumerable<string> ChangedFields
        {
            get { return committedHere.SelectMany(t => t.ChangedFields).Distinct().ToList(); }
        }

        public IFieldValueTransaction BeginFieldValueTransaction(string transactionName)
        {
            return BeginFieldValueTransaction(transactionName, LogOutputMessages);
        }

        public IFieldValueTransaction BeginFieldValueTransaction(string transactionName, bool logDetails)
        {
            FieldValueTransaction transaction = new FieldValueTransaction(this, transactionName, logDetails);
            CurrentTransaction = transaction;
            return transaction;
        }

        internal void Commit(FieldValueTransaction transaction)
        {
            committed.Add(transaction);
            committedHere.Add(transaction);
            if (CurrentTransaction == transaction)
                CurrentTransaction = null;
            if (transaction.LogDetails)
                transaction.PrintTransactionDetails(Context);
        }

        internal void Rollback(FieldValueTransaction transaction)
        {
            if (CurrentTransaction == transaction)
                CurrentTransaction = null;
        }

        /// <summary>The field's value: the open transaction's change, else the last committed change, else the stored value.</summary>
        public IFieldValue GetCurrentValue(string fieldName)
        {
            IFieldValue value = CurrentTransaction != null ? CurrentTransaction.GetTransactionChange(fieldName) : null;
            for (int i = committed.Count - 1; value == null && i >= 0; i--)
                value = committed[i].GetTransactionChange(fieldName);
            if (value != null)
                return value;
            if (OriginalValue != null && OriginalValue.FieldName == fieldName && committed.Count == 0)
                return OriginalValue;
            object[] stored = null;
            if (Fields != null)
                Fields.TryGetFieldValue(fieldName, out stored);
            return new FieldValue(fieldName, stored);
        }

        public FieldProperties GetFieldProperties(string fieldName)
        {
            if (Fields == null || Fields.Template == null)
                return null;
            return Fields.Template.Fields.FirstOrDefault(f => string.Equals(f.Name, fieldName, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>A field was selected for editing.</summary>
    public class FieldSelectedEvent : FieldEvent, IFieldSelectedEvent
    {
        public FieldSelectedEvent(ISessionItem item, BPItemDesigner designer, BPFields fields, PropertyInfo property, FieldValue value, FieldProperties field, List<FieldValueTransaction> transactions)
            : base(RevisionPropertyAction.PropertySelected, item, designer, fields, property, value, transactions)
        {
            SelectedField = field;
        }

        public FieldProperties SelectedField { get; }
    }

    /// <summary>A key was released in a field; processes may replace the key.</summary>
    public class FieldKeyEvent : FieldEvent, IFieldKeyPressedEvent
    {
        public FieldKeyEvent(ISessionItem item, BPItemDesigner designer, BPFields fields, PropertyInfo property, FieldValue value, Keys originalKey, Keys currentKey, List<FieldValueTransaction> transactions)
            : base(RevisionPropertyAction.PropertyKeyUp, item, designer, fields, property, value, transactions)
        {
            OriginalKey = originalKey;
            Key = currentKey;
        }

        public Keys OriginalKey { get; }
        public Keys Key { get; set; }

        Keys IFieldKeyPressedEvent.UserKeyPressed { get { return OriginalKey; } }
        Keys IFieldKeyPressedEvent.CurrentKey { get { return Key; } set { Key = value; } }
        public bool KeyWasChanged { get { return Key != OriginalKey; } }
    }

    /// <summary>A field's value changed, by the user or by a process in the cascade.</summary>
    public class FieldChangedEvent : FieldEvent, IFieldChangedEvent
    {
        public FieldChangedEvent(ISessionItem item, BPItemDesigner designer, BPFields fields, PropertyInfo property, IFieldValueChanged userChange, IFieldValueChanged change, List<FieldValueTransaction> transactions)
            : base(RevisionPropertyAction.PropertyChanged, item, designer, fields, property, new FieldValue(change.FieldName, change.NewValue.ToArray()), transactions)
        {
            UserChange = userChange;
            Change = change;
        }

        public IFieldValueChanged UserChange { get; }

        /// <summary>The change this event is about: the user's, or one a process made earlier in the cascade.</summary>
        public IFieldValueChanged Change { get; }
    }

    /// <summary>A document was processed; processes may set any of its fields.</summary>
    public class DocumentProcessingEvent : FieldEvent
    {
        public DocumentProcessingEvent(IDocument document, BPItemDesigner designer, DocumentClass documentClass, BPFields fields)
            : base(RevisionPropertyAction.PropertySelected, document, designer, fields, null, null, null)
        {
            DocumentClass = documentClass;
        }

        public DocumentClass DocumentClass { get; }
    }
}
