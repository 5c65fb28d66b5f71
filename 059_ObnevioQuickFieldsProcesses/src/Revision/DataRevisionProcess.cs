/*
 * Defines an abstract revision process that reacts to field events on a session item, plus two
 * action types that its subclasses can hold. A value change passes only if the changed field is in
 * the trigger's field list. A key hit passes only if it matches the trigger's accelerator key. In
 * both cases a match goes to the subclass's PerformAction and a miss marks the event cancelled. A
 * post-value-change event runs the action only when the trigger's WhenProcessed flag is set. Name,
 * description, enabled flag, source, trigger and action are written to session XML and read back
 * in that fixed order, and output strings get their tokens resolved from field values and column
 * results packed into one property bag.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.Project.Data;
using Obnevio.Project.Data.UI;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Processes.Revision.UI;
using Obnevio.QuickFields.Runtime.Revision;
using Obnevio.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace Obnevio.QuickFields.Processes.Revision
{
    /// <summary>
    /// DataRevisionProcess is the top level class in the Revision Process class hierarchy. 
    /// This class inherits from RevisionProcess to allow a RevisionProcess to be a QF Revision User Action.
    /// </summary>
    [EditPanelHeaderAttribute()]
    public abstract class DataRevisionProcess : RevisionProcess
    {
        #region Properties and Fields
        /// <summary>
        /// Source, trigger and action exist from construction, so their getters return non-null
        /// objects until a setter assigns something else; subclasses swap in a specific action
        /// through the Action setter.
        /// </summary>
        SourceInformation source = new SourceInformation();
        DataProcessTrigger trigger = new DataProcessTrigger();
        DataProcessAction action = new DataProcessAction();

        Dictionary<string, bool> fieldNameMap = new Dictionary<string, bool>();
        /// <summary>
        /// Starts empty rather than null, so Summary and the XML writer emit an empty string for a
        /// process whose description was never set.
        /// </summary>
        string description = string.Empty;
        #endregion

        protected DataRevisionProcess()
        {
        }

        #region Public Methods

        /// <summary>
        /// Gets or sets a SourceInformation object which containes information about this processes
        /// data source and unique id key field.
        /// </summary>
        [Sortable(20)]
        [SRDisplayName("SourceDisplayName")]
        [SRInstructions("SourceInstructions")]
        [EditControl(typeof(DataSourceEditControl),false)]
        public virtual SourceInformation Source
        {
            get
            {
                return source;
            }
            set
            {
                source = value;
            }
        }


        /// <summary>
        /// The DataProcessTrigger which determines the conditions for performing the data process's action.
        /// </summary>
        [Sortable(60)]
        [EditControl(typeof(TriggerEditControl), false)]
        [SRDisplayName("TriggerDisplayName")]
        [SRInstructions("TriggerInstructions")]
        public virtual DataProcessTrigger Trigger
        {
            get
            {
                return trigger;
            }
            set
            {
                trigger = value;
            }
        }


        /// <summary>
        /// Gets or sets the <see cref="DataProcessAction"/> which defines what to do with matched data.
        /// </summary>
        [Sortable(50)]
        [EditControl(typeof(LookupOutputActionControl), false)]
        [SRDisplayName("ActionDisplayName")]
        [SRInstructions("ActionInstructions")]
        public virtual DataProcessAction Action
        {
            get
            {
                return action;
            }
            set
            {
                action = value;
            }
        }

        /// <summary>
        /// Gets or sets the summary in a <see cref="Pair{First,Second}"/> object, 
        /// where the First instance represents the name of this data process and 
        /// Second instance represents the description of this data process.
        /// </summary>
        [Sortable(10)]
        [SRDisplayName("SummaryDisplayName")]
        [EditControl(typeof(SummaryEditControl), false)]
        public Pair<string, string> Summary
        {
            get
            {
                // Each read builds a new pair, so changing the returned pair does not touch the
                // process; assign a whole pair to update Name and Description together.
                return new Pair<string, string>(Name, Description);
            }
            set
            {
                Name = value.First;
                Description = value.Second;
            }
        }

        /// <summary>
        /// Hidden from browsing because the name is edited through Summary, which carries the edit
        /// control.
        /// </summary>
        [Browsable(false)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        [Browsable(false)]
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        public override string ToString()
        {
            return Name;
        }


        public override bool SupportsPropertyAction(SessionItemType itemType, RevisionPropertyAction action)
        {
            return base.SupportsPropertyAction(itemType, action);
        }


        /// <summary>
        /// Processes a property value change according to the process' data processing mode.
        /// </summary>
        /// <param name="item">The item containing the property that is changing.</param>
        /// <param name="eventArgs">Contains the property value, session, and any
        /// other information about the change.</param>
        public override void ProcessPropertyAction(ISessionItem item, PropertyActionEventArgs eventArgs)
        {
            // Each branch acts only when the event arguments are of the expected event type; any
            // other type falls through to the base call with Cancel untouched.
            if (eventArgs.Action == RevisionPropertyAction.ValueChanged)
            {
                FieldChangedEvent fieldEvent = eventArgs as FieldChangedEvent;
                if (fieldEvent != null)
                {
                    // A change to a field outside the trigger's list leaves the action unrun and
                    // sets Cancel.
                    if (CheckTrigger(fieldEvent))
                    {
                        PerformAction(item, fieldEvent);
                    }
                    else
                    {
                        eventArgs.Cancel = true;
                    }
                }
            }
            else if (eventArgs.Action == RevisionPropertyAction.KeyHit)
            {
                FieldKeyEvent keyEvent = eventArgs as FieldKeyEvent;
                if (keyEvent != null)
                {
                    // For example, if the trigger's accelerator key is F5, then F5 runs the action
                    // and clears Cancel, while any other key sets Cancel.
                    if (keyEvent.OriginalKey == this.Trigger.AcceleratorKey)
                    {
                        this.PerformAction(item, keyEvent);
                        // Cancel is reset explicitly, so a flag set earlier in the event's
                        // handling does not survive a matching key.
                        eventArgs.Cancel = false;
                    }
                    else
                    {
                        eventArgs.Cancel = true;
                    }
                }
            }
            else if (eventArgs.Action == RevisionPropertyAction.PostValueChange)
            {
                DocumentProcessingEvent revisionEvent = eventArgs as DocumentProcessingEvent;
                if (revisionEvent != null)
                {
                    // Unlike the two branches above, a post-value-change event never sets Cancel;
                    // when WhenProcessed is false nothing happens.
                    if (Trigger.WhenProcessed)
                    {
                        PerformAction(item, revisionEvent);
                    }
                }
            }



            // The base handler runs for every event, after any PerformAction call and after Cancel
            // has been set.
            base.ProcessPropertyAction(item, eventArgs);
        }

        protected internal virtual void ResetProperties()
        {
            // Only trigger and action go back to plain default instances; source, name and
            // description are kept.
            this.trigger = new DataProcessTrigger();
            this.action = new DataProcessAction();
        }

        /// <summary>
        /// Called from ProcessPropertyAction with the event that passed the trigger check, so the
        /// implementation can read current field values from it.
        /// </summary>
        protected abstract void PerformAction(ISessionItem item, IFieldEvent fieldEvent);
        #endregion
        #region I/O Methods
        /// <summary>
        /// Writes additional XML about this process to the specified writer.
        /// </summary>
        /// <param name="writer">An XML writer that will write the data for this process to the proper location.</param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Order matters: OnReadSessionXmlProperties expects Name, Description and Enabled
            // first, then source, trigger and action, so a change here must be mirrored there.
            base.OnWriteSessionXmlProperties(writer, provider);
            writer.WriteElementString("Name", this.Name);
            writer.WriteElementString("Description", this.Description);

            XmlUtility.WriteElementString(writer, "Enabled", this.Enabled);

            source.WriteXml(writer, provider);
            trigger.WriteXml(writer, provider);
            action.WriteXml(writer, provider);
        }

        /// <summary>
        /// Resolves any field tokens that appear in the output string.
        /// </summary>
        /// <param name="match">Type of token to resolve.</param>
        /// <param name="invariantTokenName">The token name.</param>
        /// <param name="userData">The field event that supplies the field values.</param>
        /// <param name="tokenValue">The value of the resolved match, if resolved successfully. Null otherwise.</param>
        /// <returns>True if the match was resolved; otherwise false.</returns>
        protected virtual bool ResolveFieldToken(TokenParserMatch match, string invariantTokenName, object userData, out object tokenValue)
        {
            // An unresolved token leaves null here, while the column and combined resolvers below
            // hand back an empty string.
            tokenValue = null;

            IFieldEvent keyEvent = userData as IFieldEvent;
            if (keyEvent != null)
            {
                // The token name match ignores case; the named field's current value must be a
                // List<object>, since the cast throws for any other type, and it comes back as an
                // array.
                if (string.Equals(match.CustomTokenName, Resources.FieldsCustomTokenName, StringComparison.OrdinalIgnoreCase))
                {
                    tokenValue = ((List<object>)keyEvent.GetCurrentValue(match.CustomTokenValue).Value).ToArray();
                    return true;
                }
            }
            return false;
        }

        protected virtual bool ShouldResolveFieldToken(TokenParserMatch match, string name, object userData, out bool shouldResolve)
        {
            // Always reports that it handled the decision; resolution is asked for only when the
            // user data is a field event.
            IFieldEvent keyEvent = userData as IFieldEvent;
            shouldResolve = (keyEvent != null);
            return true;
        }

        protected string ResolveResultTokens(ISessionItem item, List<Pair<string, string>> results, string value, IFieldEvent fieldEvent, out bool verified)
        {
            // Always true on return; nothing in this method sets it to false.
            verified = true;
            // The item must be a QFDocument, otherwise the cast throws before any token is
            // resolved.
            QFDocument document = (QFDocument)item;
            PropertyBag propertyBag = new PropertyBag();
            // The keys "ColumnTokens" and "FieldTokens" must match the lookups in the callback
            // overload of ResolveResultTokens below.
            propertyBag.Add("ColumnTokens", results);
            propertyBag.Add("FieldTokens", fieldEvent);

            using (var tokenResolver = new BPTokenResolver(document.Tokens))
            {
                // The method group picks the four-argument ResolveResultTokens overload, whose
                // signature fits the callback.
                tokenResolver.CustomTokenCallback = ResolveResultTokens;
                tokenResolver.CustomShouldResolveTokenCallback = ShouldResolveResultToken;
                tokenResolver.UserData = propertyBag;

                // The resolver is disposed when the using block ends, after the resolved string
                // has been returned.
                return tokenResolver.ResolveTokens(value);
            }
        }

        protected virtual bool ResolveColumnToken(TokenParserMatch match, string invariantTokenName, object userData, out object tokenValue)
        {
            // User data must be a list of name/value pairs, or the cast throws. For example, with
            // results [("Zip","12345")], a token whose custom value is "Zip" resolves to "12345".
            var columns = (List<Pair<string, string>>)userData;
            if (string.Equals(match.CustomTokenName, Resources.DataProcessColumnTokenPrefix, StringComparison.OrdinalIgnoreCase))
            {
                foreach (var result in columns)
                {
                    // The token name is compared ignoring case, but the column name uses ordinal
                    // ==, so in the example above "zip" would not match "Zip".
                    if (result.First == match.CustomTokenValue)
                    {
                        tokenValue = result.Second;
                        return true;
                    }
                }
            }
            // A miss yields an empty string and false; with duplicate column names the first pair
            // in the list wins.
            tokenValue = string.Empty;
            return false;
        }

        protected virtual bool ShouldResolveColumnToken(TokenParserMatch match, string name, object userData, out bool shouldResolve)
        {
            // Always asks for resolution, whatever the match or user data.
            shouldResolve = true;
            return true;
        }

        protected virtual bool ResolveResultTokens(TokenParserMatch match, string invariantTokenName, object userData, out object tokenValue)
        {
            // Field tokens are tried before column tokens; user data that is not a property bag
            // yields an empty string and false.
            var propertyBag = userData as PropertyBag;
            if ((propertyBag != null))
            {
                if (ResolveFieldToken(match, invariantTokenName, propertyBag["FieldTokens"], out tokenValue))
                {
                    return true;
                }

                if (ResolveColumnToken(match, invariantTokenName, propertyBag["ColumnTokens"], out tokenValue))
                {
                    return true;
                }
            }

            tokenValue = string.Empty;
            return false;
        }

        protected virtual bool ShouldResolveResultToken(TokenParserMatch match, string name, object userData, out bool shouldResolve)
        {
            // Always asks for resolution, whatever the match or user data.
            shouldResolve = true;
            return true;
        }

        protected virtual void SetFieldVerificationMark(IFieldValueTransaction trans, string fieldName, bool verified, bool setMark, string markId)
        {
            // With setMark, the verified flag picks Verified or Suspect; without it the field is
            // marked Verified whatever the flag says.
            if (setMark)
            {
                trans.SetFieldVerificationMark(fieldName, markId, (verified ? FieldVerificationStatus.Verified : FieldVerificationStatus.Suspect));
            }
            else
            {
                trans.SetFieldVerificationMark(fieldName, markId, FieldVerificationStatus.Verified);
            }
        }

        protected virtual bool CheckTrigger(FieldChangedEvent fieldChangedEvent)
        {
            // A context that does not implement IFieldValueChanged, or an empty trigger field
            // list, makes the check fail.
            var context = fieldChangedEvent.Context as IFieldValueChanged;
            if (context != null)
            {
                // Check that the changed field is in the trigger's field list.
                foreach (var field in Trigger.Fields)
                {
                    // The check ignores case under the invariant culture, so a trigger field
                    // "Total" matches a change to "TOTAL".
                    if (string.Equals(field.Name, context.FieldName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Loads additional properties from Xml about this process assigned from the specified reader.
        /// </summary>
        /// <param name="reader">An Xml reader set at the location where the data for this process was written.</param>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);

            // Name, Description and Enabled are each read only when the reader sits on that
            // element, so XML without them still loads with the current values kept.
            if (reader.Name == "Name")
            {
                Name = reader.ReadElementString("Name");
            }

            if (reader.Name == "Description")
            {
                Description = reader.ReadElementString("Description");
            }

            if (reader.Name == "Enabled")
            {
                // bool.Parse throws on text other than true or false, in any letter case.
                this.Enabled = bool.Parse(reader.ReadElementString("Enabled"));
            }

            // Source is replaced by a newly loaded object, whereas trigger and action are read
            // into the existing instances, so the action type the process already holds is the one
            // that gets populated.
            source = DataProcessProxy.LoadSourceInformation(reader, version, provider);
            trigger.ReadXml(reader, version, provider);
            action.ReadXml(reader, version, provider);
        }

        protected override void OnCloneProperties(RevisionProcess process)
        {
            // The target must be a DataRevisionProcess, or the as cast yields null and the first
            // assignment throws.
            base.OnCloneProperties(process);

            (process as DataRevisionProcess).Name = this.Name;
            (process as DataRevisionProcess).Description = this.Description;

            (process as DataRevisionProcess).Source = this.source.Clone();
            (process as DataRevisionProcess).Trigger = this.trigger.Clone();
            (process as DataRevisionProcess).action = this.action.Clone();
        }
        #endregion
    }

    /// <summary>
    /// Pairs a field with two flags, one for clearing data and one for marking the field, stored as
    /// one VerificationField element.
    /// </summary>
    [MemberwiseSerializable]
    public class DataVerificationField
    {
        FieldProperties field;
        bool clearData;
        bool markField;

        public DataVerificationField()
        {

        }

        /// <summary>
        /// Copies the field reference rather than the FieldProperties object itself, so the copy
        /// and the original share one FieldProperties.
        /// </summary>
        public DataVerificationField(DataVerificationField fieldToCopy)
        {
            field = fieldToCopy.field;
            clearData = fieldToCopy.clearData;
            markField = fieldToCopy.markField;
        }

        public DataVerificationField(FieldProperties field, bool clearData, bool markField)
        {
            this.field = field;
            this.clearData = clearData;
            this.markField = markField;
        }

        public FieldProperties Field
        {
            get
            {
                return field;
            }
            set
            {
                field = value;
            }
        }
        public bool ClearData
        {
            get
            {
                return clearData;
            }
            set
            {
                clearData = value;
            }
        }

        public bool MarkField
        {
            get
            {
                return markField;
            }
            set
            {
                markField = value;
            }
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            // Layout: VerificationField holds the optional field element, then ClearData and
            // MarkField in that order.
            writer.WriteStartElement("VerificationField");

            // A null field writes nothing, which ReadXml detects by finding ClearData as the first
            // child.
            if (field != null)
            {
                field.WriteXml(writer, provider);
            }
            XmlUtility.WriteElementString(writer, "ClearData", clearData);
            XmlUtility.WriteElementString(writer, "MarkField", markField);
            writer.WriteEndElement();
        }

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // If the reader is not on a VerificationField element, nothing is consumed and all
            // values stay unchanged.
            if (reader.Name == "VerificationField")
            {
                reader.Read();

                // Any first child other than ClearData is taken as the field's own element, so the
                // field element must come before the flags.
                if (reader.Name != "ClearData")
                {
                    field = new FieldProperties();
                    field.ReadXml(reader, version, provider);
                }

                // ClearData must come right before MarkField; each call parses the element's
                // boolean text and moves past the element.
                clearData = reader.ReadElementContentAsBoolean();
                markField = reader.ReadElementContentAsBoolean();
                reader.ReadEndElement();
            }
        }

        public override string ToString()
        {
            if (field != null)
            {
                return field.ToString();
            }
            else
            {
                // Falls back to the type name when no field is set.
                return base.ToString();
            }
        }
    };

    /// <summary>
    /// An action holding a list of verification fields, written as a VerificationFields element
    /// after the base action's properties.
    /// </summary>
    public sealed class DataVerificationProcessAction : DataProcessAction
    {
        List<DataVerificationField> verificationFields = new List<DataVerificationField>();
        
        #region Ctor & Properties
        public DataVerificationProcessAction()
        {

        }

        public List<DataVerificationField> VerificationFields
        {
            get
            {
                return this.verificationFields;
            }
            set
            {
                this.verificationFields = value;
            }
        }
        #endregion

        public override DataProcessAction Clone()
        {
            DataVerificationProcessAction verification = new DataVerificationProcessAction();
            foreach (DataVerificationField field in this.verificationFields)
            {
                // Each entry is copied through the copy constructor, so the new list is separate
                // but the FieldProperties objects are shared.
                verification.verificationFields.Add(new DataVerificationField(field));
            }
            return verification;
        }

        #region I/O Methods

        protected override void OnWriteXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteXmlProperties(writer, provider);

            // The wrapper element is always written, even for an empty list, which the reader
            // handles as an empty element.
            writer.WriteStartElement("VerificationFields");
            foreach (DataVerificationField field in this.verificationFields)
            {
                field.WriteXml(writer, provider);
            }
            writer.WriteEndElement(); // End VerificationFields Element
        }

        protected override void OnReadXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadXmlProperties(reader, version, provider);

            if (reader.Name == "VerificationFields")
            {
                // Clearing first means the loaded list replaces the current one instead of adding
                // to it.
                this.verificationFields.Clear();
                if (reader.IsEmptyElement)
                {
                    // A self-closing element takes a single Read to pass, and the list stays
                    // empty.
                    reader.Read();
                    return;
                }
                reader.Read();

                // At least one field is read; the loop ends when the reader reaches the closing
                // VerificationFields tag, which ReadEndElement then consumes.
                do
                {
                    DataVerificationField field = new DataVerificationField();
                    field.ReadXml(reader, version, provider);
                    this.verificationFields.Add(field);

                }
                while (reader.Name != "VerificationFields");

                reader.ReadEndElement();

            }
        }
        #endregion
    }

    /// <summary>
    /// An action holding a list of output fields plus two flags, one for field verification and one
    /// for output field protection; the flags are stored as attributes and the list as an
    /// OutputFields element.
    /// </summary>
    public sealed class DataOutputFieldProcessAction : DataProcessAction
    {
        bool fieldVerification;
        bool outputFieldProtection;
        List<DataOutputField> outputFields = new List<DataOutputField>();

        #region Ctor & Properties
        public DataOutputFieldProcessAction()
        {

        }

        public bool FieldVerification
        {
            get
            {
                return fieldVerification;
            }
            set
            {
                fieldVerification = value;
            }
        }

        public bool ProtectOutputFields
        {
            get
            {
                return outputFieldProtection;
            }
            set
            {
                outputFieldProtection = value;
            }
        }

        public List<DataOutputField> OutputFields
        {
            get
            {
                return this.outputFields;
            }
            set
            {
                this.outputFields = value;
            }
        }
        #endregion

        /// <summary>
        /// Both flags are copied, and each output field goes through its copy constructor into a
        /// new list.
        /// </summary>
        public override DataProcessAction Clone()
        {
            DataOutputFieldProcessAction lookup = new DataOutputFieldProcessAction();
            lookup.fieldVerification = this.fieldVerification; 
            lookup.outputFieldProtection = this.outputFieldProtection;

            foreach (DataOutputField field in this.outputFields)
            {
                lookup.outputFields.Add(new DataOutputField(field));
            }
            return lookup;
        }

        #region I/O Methods

        protected override void OnWriteXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteXmlProperties(writer, provider);

            // The wrapper element is always written, even for an empty list, which the reader
            // handles as an empty element.
            writer.WriteStartElement("OutputFields");
            foreach (DataOutputField field in this.outputFields)
            {
                field.WriteXml(writer, provider);
            }
            writer.WriteEndElement(); // End OutputFields Element
        }

        protected override void OnReadXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadXmlProperties(reader, version, provider);

            if (reader.Name == "OutputFields")
            {
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return;
                }
                reader.Read();

                // At least one output field is read; the loop ends when the reader reaches the
                // closing OutputFields tag.
                do
                {
                    DataOutputField field = new DataOutputField();
                    field.ReadXml(reader, version, provider);
                    this.outputFields.Add(field);

                }
                while (reader.Name != "OutputFields");

                reader.ReadEndElement();

            }
        }

        protected override void OnWriteXmlAttributes(XmlWriter writer, IServiceProvider provider)
        {
            // The flags are written as lowercase "true" or "false" before the base attributes.
            writer.WriteAttributeString("FieldVerification", this.fieldVerification.ToString().ToLowerInvariant());
            writer.WriteAttributeString("ProtectOutputFields", this.outputFieldProtection.ToString().ToLowerInvariant());
            base.OnWriteXmlAttributes(writer, provider);
        }

        protected override void OnReadXmlAttributes(XmlReader reader, Version version, IServiceProvider provider)
        {
            // A missing or unparseable attribute sets the flag to false, because TryParse writes
            // false to its out argument on failure.
            bool.TryParse(reader.GetAttribute("FieldVerification"), out this.fieldVerification);
            bool.TryParse(reader.GetAttribute("ProtectOutputFields"), out this.outputFieldProtection);

            base.OnReadXmlAttributes(reader, version, provider);
        }
        #endregion
    }
}
