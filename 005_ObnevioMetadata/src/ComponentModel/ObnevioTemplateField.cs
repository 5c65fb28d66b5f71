using System;
using System.Collections.Generic;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Represents ObnevioTemplateField class.
    /// </summary>
    public sealed class ObnevioTemplateField //published class
    {
        /// <summary>
        /// Gets or sets TemplateChanged flag indicating whether template was changed.
        /// </summary>
        public bool TemplateChanged { get; set; }

        /// <summary>
        /// Gets or sets Template.
        /// </summary>
        public ObnevioTemplate Template
        {
            get { return this.template; }
            set
            {
                // null is ignored. TemplateChanged is set only for a different instance; a new
                // instance that compares equal still counts as a change. The flag is never reset
                // here.
                if (value != null)
                {
                    if (this.template != value)
                    {
                        this.template = value;
                        this.TemplateChanged = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the fields of the template.
        /// </summary>
        public ICollection<ObnevioField> Fields
        {
            get { return this.fields; }
            set
            {
                if (value != null)
                {
                    if (value.Count > 0)
                    {
                        this.fields = new List<ObnevioField>(value);
                    }
                    else
                    {
                        this.fields.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Starts with a parameterless template, whose Name is the no-template resource string and
        /// whose Id is 0.
        /// </summary>
        private ObnevioTemplate template = new ObnevioTemplate();
        private List<ObnevioField> fields = new List<ObnevioField>();

        /// <summary>
        /// Initializes a new instance of the ObnevioTemplateField class.
        /// </summary>
        public ObnevioTemplateField()
        {
        }

        /// <summary>
        /// Implements the Equals method.
        /// </summary>
        /// <param name="templateField1">First template.</param>
        /// <param name="templateField2">Second template.</param>
        /// <returns>True if the specified object is a valid ObnevioTemplateField instance. Otherwise, the return false.</returns>
        public static bool Equals(ObnevioTemplateField templateField1, ObnevioTemplateField templateField2)
        {
            // Two nulls are equal; one null and one non-null are not.
            if (templateField1 != null)
            {
                return templateField1.Equals(templateField2);
            }
            if (templateField2 != null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Checks whether the specified object is a valid ObnevioTemplateField instance.
        /// </summary>
        /// <param name="obj">The specified obj.</param>
        /// <returns>True if the specified object is a valid ObnevioTemplateField instance. Otherwise, the return false.</returns>
        public override bool Equals(object obj)
        {
            var obnevioTemplateField = obj as ObnevioTemplateField;
            if (obnevioTemplateField != null)
            {
                // Templates are compared by DisplayName through ObnevioTemplate.Equals.
                if (!this.template.Equals(obnevioTemplateField.template))
                {
                    return false;
                }
                // With the counts equal, each field here must have an equal field there, matched
                // by DisplayName. Duplicates are not counted, so [A,A] equals [A,B] only if B
                // matches A.
                if (this.fields.Count != obnevioTemplateField.fields.Count)
                {
                    return false;
                }
                foreach (ObnevioField field in this.fields)
                {
                    ObnevioField fieldFound = obnevioTemplateField.fields.Find(otherField => otherField.Equals(field));
                    if (fieldFound == null)
                    {
                        return false;
                    }
                }
                return true;
            }
            // For anything other than a ObnevioTemplateField, this falls back to reference
            // equality.
            return base.Equals(obj);
        }

        /// <summary>
        /// Call the overridden Object.GetHashCode method.
        /// </summary>
        /// <returns>An integer value.</returns>
        public override int GetHashCode()
        {
            // The hash is by reference while Equals is by value, so equal instances can hash
            // differently in dictionaries.
            return base.GetHashCode();
        }
    } //ObnevioTemplateField
} //Obnevio.Metadata.ComponentModel
