/*
 * Keeps a document's field set in step with a template. It swaps templates while carrying over
 * chosen additional fields, their designs and, optionally, their values. It re-keys stored values
 * and designs after fields are migrated, and it restores a document's fields from a repository
 * archive against its class's fields. Designs live in Designs under lower-cased field names, and
 * values live in FieldValueStore by field name. Most methods snapshot one of these, clear it, then
 * refill it by walking the current Fields.
 */
using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Globalization;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.Serialization;

namespace Obnevio.QuickFields.ComponentModel
{
    public class QFFields : BPFields
    {
        /// <summary>
        /// Set only by RestoreDocumentFields: true when the class template compares unequal to this
        /// template, and then no class designs are reused.
        /// </summary>
        private bool isDisconnectedFromClass;

        public QFFields()
            : base()
        {
        }

        public bool IsDisconnected
        {
            get { return isDisconnectedFromClass; }
        }

        /// <summary>
        /// Returns a new dictionary, so callers can edit it without touching Designs; the design
        /// objects in it are the same instances.
        /// </summary>
        public IDictionary<string, BPFieldDesign> GetFieldDesigns()
        {
            return new Dictionary<string, BPFieldDesign>(Designs);
        }

        /// <summary>
        /// Replaces every design with the given pairs, keeping keys as given, so callers pass
        /// lower-cased names to match the lookups in this class.
        /// </summary>
        public void SetFieldDesigns(IDictionary<string, BPFieldDesign> designs)
        {
            Designs.Clear();

            foreach (KeyValuePair<string, BPFieldDesign> pair in designs)
            {
                Designs.Add(pair);
            }
        }

        /// <summary>
        /// Gives these fields the template and the fields chosen in the metadata dialog: each chosen
        /// field that the template lacks becomes an additional field. A field that already had a
        /// design keeps it; a new field takes a copy of the design it was chosen with. With
        /// keepValues, every field that stays keeps its value (else all values start over from the
        /// template's defaults). The repository, when there is one, keeps the template and the
        /// additional fields for the long term.
        /// </summary>
        public void ChangeTemplate(RepositoryInfo repository, TemplateProperties template, IEnumerable<Pair<FieldProperties, BPFieldDesign>> designedFields, bool keepValues)
        {
            // Old designs and values are snapshotted first because both are still needed after the
            // template is replaced.
            IDictionary<string, BPFieldDesign> oldDesigns = GetFieldDesigns();
            FieldValueStore oldValues = new FieldValueStore(this.FieldValueStore);
            if (!keepValues)
            {
                // With the store cleared, the template setter finds no values and template fields
                // start from their defaults.
                this.FieldValueStore.Clear();
            }

            // The template setter keeps the values of its own fields and fills in their defaults.
            Template = template ?? new TemplateProperties();
            // Rebuilt from the new template so the IsTemplateRequiredField flags set below match
            // it.
            TemplateRequiredFields.Clear();
            TemplateRequiredFields.AddRange(Template.TemplateRequiredFields);

            List<FieldProperties> additionalFields = new List<FieldProperties>();
            Dictionary<string, BPFieldDesign> newDesigns = new Dictionary<string, BPFieldDesign>();
            foreach (Pair<FieldProperties, BPFieldDesign> designedField in designedFields)
            {
                FieldProperties field = designedField.First;
                // Only fields outside the template become additional fields, and their values are
                // copied back from the snapshot explicitly when keepValues is set.
                if (!Template.ContainsField(field.Name))
                {
                    additionalFields.Add(field);
                    object[] values = null;
                    if (keepValues && oldValues.TryGetValue(field.Name, out values))
                    {
                        this.FieldValueStore[field.Name] = values;
                    }
                }

                // Designs are keyed by lower-cased name, so a later pair whose name differs only
                // in case overwrites newDesigns[key].
                string key = field.Name.ToLowerInvariant();
                BPFieldDesign design = null;
                if (!oldDesigns.TryGetValue(key, out design))
                {
                    // A supplied design is cloned so the caller's object is not shared; with none,
                    // a fresh design is built for the field.
                    design = designedField.Second != null ? CloneFieldDesign(designedField.Second) : CreateFieldDesign(field);
                }
                // Even a reused design is pointed at the new FieldProperties instance.
                design.DesignedField = field;
                design.IsTemplateRequiredField = TemplateRequiredFields.Contains(field.InvariantName);
                newDesigns[key] = design;
            }
            // newDesigns holds only chosen fields, so designs of fields not chosen are dropped.
            AdditionalFields = additionalFields;
            SetFieldDesigns(newDesigns);

            if (repository != null)
            {
                repository.ArchiveTemplate(Template);
                repository.ArchiveAdditionalFields(AdditionalFields);
            }
        }

        /// <summary>
        /// Re-keys values after migration: each field takes the value stored under its original
        /// name if migrated, else under its own name. For example, a migrated field renamed from
        /// "Date" to "InvoiceDate" picks up the value stored as "Date". The returned store holds
        /// only the values that no current field claimed.
        /// </summary>
        public FieldValueStore SynchronizeValues()
        {
            FieldValueStore oldValues = new FieldValueStore(this.FieldValueStore);
            this.FieldValueStore.Clear();
            //
            // Move previous values to ones with matching name or original name.
            //
            foreach (FieldProperties fProps in Fields)
            {
                string key = fProps.IsMigrated ? fProps.OriginalItem.Name : fProps.Name;

                object[] values = null;
                if (oldValues.TryGetValue(key, out values))
                {
                    FieldValueStore[fProps] = values;
                }

                // remove field value from old value store
                oldValues.DeleteFieldValue(key);
            }
            return oldValues;
        }

        /// <summary>
        /// Does for designs what SynchronizeValues does for values: a design found under the
        /// original (or current) lower-cased name is rebound to the field, tidied, and stored under
        /// the current name; designs matching no field are discarded.
        /// </summary>
        public void SynchronizeDesignCache()
        {
            IDictionary<string, BPFieldDesign> oldDesigns = new Dictionary<string, BPFieldDesign>(Designs);
            Designs.Clear();
            //
            // Migrate the designs from the current template values to the backup template ones.
            //
            foreach (FieldProperties fProps in this.Fields)
            {
                string key = fProps.IsMigrated ? fProps.OriginalItem.Name : fProps.Name;
                key = key.ToLowerInvariant();
                BPFieldDesign fDesign = null;
                if (oldDesigns.TryGetValue(key, out fDesign))
                {
                    fDesign.DesignedField = fProps;
                    // A Required setting of true on the design is cleared to null when the field
                    // itself is already required.
                    if (fProps.IsRequired && fDesign.Required == true)
                    {
                        fDesign.Required = null;
                    }
                    fDesign.IsTemplateRequiredField = TemplateRequiredFields.Contains(fProps.InvariantName);                        

                    if (!string.IsNullOrEmpty(fProps.Regex) && !string.IsNullOrEmpty(fDesign.CustomMask))
                    {
                        // don't need mask if already have regular expression
                        fDesign.CustomMask = null;
                        fDesign.CustomMaskError = null;
                    }

                    // A zoom field refers to its field by name, so a renamed field's zoom name is
                    // updated to match.
                    QFFieldDesign qfDesign = fDesign as QFFieldDesign;
                    if (qfDesign != null && qfDesign.ZoomField != null)
                    {
                        qfDesign.ZoomField.FieldName = fProps.Name;
                    }

                    // The key switches to the current name so later lookups by the field's present
                    // name succeed.
                    key = fProps.Name.ToLowerInvariant();
                    Designs[key] = fDesign;
                }
            }
        }

        /// <summary>
        /// Captures the stored value before the base stores the new one, then notifies the current
        /// item designer with old and new (field, value) pairs only when FieldValueDiffers reports
        /// a change.
        /// </summary>
        protected override void OnSetValue(FieldProperties field, object[] value)
        {
            if (field == null)
            {
                throw ER.NewArgumentNullException("field");
            }
            else if (field.Name == null)
            {
                throw ER.NewArgumentNullException("field.name");
            }

            // null when nothing was stored, so a first assignment is compared against null.
            object[] oldValue = this.FieldValueStore.ContainsField(field.Name) ?
                (object[])this.FieldValueStore[field.Name] : null;

            base.OnSetValue(field, value);

            bool valueChanged = FieldValueUtility.FieldValueDiffers(oldValue, value);
            if (BPManager.Instance.CurrentItemDesigner != null & valueChanged)
            {
                ((IPropertyViewerItemDesigner)BPManager.Instance.CurrentItemDesigner).OnPropertyChanged("Fields",
                    new Pair<FieldProperties, object[]>(field, oldValue),
                    new Pair<FieldProperties, object[]>(field, value));
            }
        }

        /// <summary>
        /// Rewrites current-date and current-date-time entries in place before the base formatting:
        /// each non-null entry whose text holds no tokens goes through LfCalendar, while token
        /// entries stay unchanged.
        /// </summary>
        protected override void FormatFieldValue(FieldProperties field, BPFieldDesign design, object[] value)
        {
            //
            // Parse out dates
            //
            bool isCurrentDate = field.Type == FieldType.CurrentDate;
            bool isCurrentDateTime = field.Type == FieldType.CurrentDateTime;
            if (value != null)
            {
                for (int i = 0; i < value.Length; i++)
                {
                    if ((isCurrentDate || isCurrentDateTime) && value[i] != null && !TokenParser.HasTokens(value[i].ToString()))
                    {
                        if (isCurrentDateTime)
                        {
                            value[i] = Obnevio.Globalization.LfCalendar.FormatDateTime(value[i].ToString(), true);
                        }
                        else
                        {
                            // An empty FormatDate result keeps the original entry, whereas the
                            // date-time branch always assigns.
                            string date = Obnevio.Globalization.LfCalendar.FormatDate(value[i].ToString());
                            if(!string.IsNullOrEmpty(date))
                            {
                                value[i] = date;
                            }
                        }
                    }
                }
            }

            base.FormatFieldValue(field, design, value);
        }

        protected override BPFields CreateCloneObject()
        {
            return new QFFields();
        }

        /// <summary>
        /// These overrides make the clones and designs built by the base and by ChangeTemplate
        /// QuickFields types.
        /// </summary>
        protected override BPFieldDesign CreateFieldDesign(FieldProperties field)
        {
            return new QFFieldDesign(field);
        }

        protected override BPFieldDesign CloneFieldDesign(BPFieldDesign fieldDesign)
        {
            return new QFFieldDesign(fieldDesign);
        }

        /// <summary>
        /// Restores this document's fields from the repository and aligns them with the class
        /// fields. It returns true when anything was re-keyed or restored, or when a stored value
        /// matches no field.
        /// </summary>
        public bool RestoreDocumentFields(QFFields classFields, RepositoryInfo repository, DocumentClass documentClass)
        {
            bool changed = false;
            //
            // Re-synchronize the class designs since the entry is loaded after the template.
            //
            IList<FieldProperties> newFields;
            // Fields handed back by the template restore are appended to the additional fields
            // before those are restored in turn.
            changed = repository.RestoreFromArchive(this.Template, out newFields);

            List<FieldProperties> additionalFields = new List<FieldProperties>(AdditionalFields);
            if (newFields != null)
            {
                additionalFields.AddRange(newFields);
            }
            changed |= repository.RestoreFromArchive(additionalFields, out newFields);

            HashSet<int> fieldIds = null;
            // Walking backward lets RemoveAt drop entries without skipping any; the template id
            // set is built lazily on the first pass.
            for (int i = additionalFields.Count - 1; i >= 0; i--)
            {
                if (fieldIds == null)
                {
                    fieldIds = new HashSet<int>();
                    foreach (FieldProperties fp in this.Template.Fields)
                    {
                        fieldIds.Add(fp.Id);
                    }
                }

                // Attempt to preserve rank if field is not already in the template
                additionalFields[i].Rank = fieldIds.Count + i + 500;
                // Rank is set before this check: with 10 template fields, index 2 gets 10 + 2 +
                // 500 = 512. A field whose id is already in the template is then dropped.
                if (fieldIds.Contains(additionalFields[i].Id))
                {
                    additionalFields.RemoveAt(i);
                }
            }
            AdditionalFields = additionalFields;

            //
            // Rehook up with the designs and check to see if the designs are out of date.
            //
            Dictionary<string, BPFieldDesign> newDesigns = new Dictionary<string, BPFieldDesign>();
            Designs.Clear();
            // When disconnected, newDesigns stays empty, so Designs ends up empty.
            this.isDisconnectedFromClass = classFields.Template.CompareTo(this.Template) != 0;
            FieldValueStore oldValues = new FieldValueStore(this.FieldValueStore);
            this.FieldValueStore.Clear();
            //
            // Migrate the designs from the current template values to the backup template ones.
            //

            IDictionary<string, FieldVerificationMarkMap> verificationMaps = null;
            // Taken from the snapshot, because the live store's map is refilled under current
            // names below.
            if (oldValues.HasVerificationMap)
            {
                verificationMaps = oldValues.VerificationMap;
            }

            foreach (FieldProperties fProps in this.Fields)
            {
                string tempName = fProps.Name;
                string invariantName = tempName.ToLowerInvariant();
                BPFieldDesign designValue = null;

                if (!this.isDisconnectedFromClass && classFields.Designs.TryGetValue(invariantName, out designValue))
                {
                    newDesigns[invariantName] = designValue;
                }

                tempName = fProps.IsMigrated ? fProps.OriginalItem.Name : fProps.Name;

                object[] values = null;
                // The value is looked up by the current name first, then by the original name for
                // a migrated field.
                if (oldValues.TryGetValue(fProps.Name, out values)
                    || (fProps.IsMigrated && oldValues.TryGetValue(fProps.OriginalItem.Name, out values))
                    )
                {
                    FieldValueStore[fProps.Name] = values;
                }

                // remove field value from old value store
                oldValues.DeleteFieldValue(fProps.Name);

                // For a migrated field, the entry under the original name is removed too, and the
                // re-keying counts as a change.
                if (!string.Equals(fProps.Name, tempName))
                {
                    oldValues.DeleteFieldValue(tempName);
                    changed = true;
                }

                if (verificationMaps != null && verificationMaps.ContainsKey(tempName))
                {
                    this.FieldValueStore.VerificationMap.Assign(fProps.Name, verificationMaps[tempName]);
                }
            }
            this.TemplateRequiredFields.Clear();
            this.TemplateRequiredFields.AddRange(Template.TemplateRequiredFields);

            SetFieldDesigns(newDesigns);

            // Leftover values belonged to no current field, which also counts as a change.
            return changed || oldValues.FieldCount != 0;
        }

        /// <summary>
        /// Handles only a TemplateProperties element: it becomes the template, and a separate copy
        /// is archived when the provider supplies a RepositoryInfo.
        /// </summary>
        internal void MigrationDeserialize(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == "TemplateProperties")
            {
                TemplateProperties tProps = new TemplateProperties();
                tProps.ReadXml(reader, version, provider);
                Template = tProps;
                RepositoryInfo repository = (RepositoryInfo)provider.GetService(typeof(RepositoryInfo));
                if (repository != null)
                {
                    // Also need to publish a clean copy since this template being from an older backup
                    // may not be compatible
                    TemplateProperties clonedTProps = new TemplateProperties(Template);
                    repository.ArchiveTemplate(clonedTProps);
                }            
            }            
        }        
    }
}
