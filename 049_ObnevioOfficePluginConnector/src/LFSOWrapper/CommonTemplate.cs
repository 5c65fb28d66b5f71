using System;
using System.Collections.Generic;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Represents the common model for Obnevio repository template information
    /// </summary>
    public sealed class CommonTemplate : CommonObnevioItem
    {
        private List<CommonField> fields = new List<CommonField>();

        /// <summary>
        /// Gets or sets the fields.
        /// </summary>
        /// <value>The fields.</value>
        public List<CommonField> Fields
        {
            get
            {
                return fields;
            }
            set
            {
                // Copies the input list; a null value throws.
                fields = new List<CommonField>(value);
            }
        }

        private Dictionary<string, int> groups = new Dictionary<string, int>();

        /// <summary>
        /// Gets or sets the groups.
        /// </summary>
        /// <value>The groups.</value>
        public Dictionary<string, int> Groups
        {
            get
            {
                return groups;
            }
            set
            {
                // Stored by reference, not copied, unlike Fields.
                groups = value;
            }
        }

        private List<string> requiredFields = new List<string>();

        /// <summary>
        /// Gets or sets the required fields.
        /// </summary>
        /// <value>
        /// A collection of names of required fields.
        /// </value>
        public List<string> RequiredFields
        {
            get
            {
                return requiredFields;
            }
            set
            {
                // Stored by reference and may be null, which would break callers that read the
                // list.
                requiredFields = value;
            }
        }

        /// <summary>
        /// Gets or sets the localized name.
        /// </summary>
        public string LocalizedName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (!String.IsNullOrEmpty(LocalizedName))
                    return LocalizedName;

                return Name;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonTemplate"/> class.
        /// </summary>
        public CommonTemplate()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonTemplate"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        public CommonTemplate(int id, String name)
        {
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Determines whether [contains form fields].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [contains form fields]; otherwise, <c>false</c>.
        /// </returns>
        public bool ContainsFormFields()
        {
            // Linear scan that stops at the first form field; an empty template returns false.
            foreach (CommonField field in fields)
            {
                if (field.IsFormField)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
