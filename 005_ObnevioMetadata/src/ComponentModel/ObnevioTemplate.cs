using System;
using System.Collections.Generic;
using Obnevio.Metadata.Properties;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Represents Obnevio template in metadata component.
    /// </summary>
    public sealed class ObnevioTemplate : ObnevioItem, IEquatable<ObnevioTemplate>, IComparable<ObnevioTemplate> //published class
    {

        /// <summary>
        /// Gets a indicating if this this template is an empty template.
        /// An empty template always has -1 as template Id.
        /// </summary>
        public bool EmptyTemplate
        {
            // Id -1 marks the placeholder template made by the parameterless constructor.
            get
            {
                return this.Id == -1;
            }
        }
          
        /// <summary>
        /// Gets or sets a value indicating whether all fields in this template have been loaded.
        /// </summary>
        public bool FullLoaded
        {
            get
            {
                // An empty template always reports itself as loaded, whatever was set, because it
                // has no fields to fetch.
                return this.EmptyTemplate || this.fullLoaded;
            }
            set
            {
                this.fullLoaded = value;
            }
        }

        private string _localizedName;
        /// <summary>
        /// Gets or sets the Localized name.
        /// </summary>
        public string LocalizedName
        {
            get
            {
                return _localizedName;
            }
            set
            {
                // Assigning the same value returns early and changes nothing.
                if (_localizedName == value)
                {
                    return;
                }
                _localizedName = value;
            }
        }
        /// <summary>
        /// Gets the display name of this instance.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(_localizedName))
                {
                    return _localizedName; // return localized name if it exists
                }
                return ToString(); // return non-localized name
            }
        }

        private bool fullLoaded;

        /// <summary>
        /// Initializes a new instance of the ObnevioTemplate class.
        /// </summary>
        public ObnevioTemplate()
        {
            // The base constructor has set Id to -1, so this placeholder is an empty template.
            this.Name = NoTemplateName;
        }

        /// <summary>
        /// Gets or sets the collection of ObnevioField.
        /// </summary>
        public ICollection<ObnevioField> Fields
        {
            get { return this.fields; }
            set
            {
                // null is ignored. An empty collection clears the current list in place. A
                // non-empty one is copied into a new list, so earlier references to Fields no
                // longer see updates.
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
        /// Gets or sets the list of required field names.
        /// </summary>
        public List<string> RequiredFields
        {
            get { return this.requiredFields; }
            set
            {
                // Unlike Fields, this keeps the caller's list instance rather than copying it, and
                // null leaves the old list in place.
                if (value != null)
                {
                    this.requiredFields = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the dictionary of field name to group number.
        /// </summary>
        public Dictionary<string, int> Groups
        {
            get { return this.groups; }
            set
            {
                if (value != null)
                {
                    this.groups = value;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the ObnevioTemplate class.
        /// </summary>
        /// <param name="id">The template id.</param>
        /// <param name="name">The template name.</param>
        public ObnevioTemplate(int id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        private List<ObnevioField> fields = new List<ObnevioField>();
        private List<string> requiredFields = new List<string>();
        private Dictionary<string, int> groups = new Dictionary<string, int>();

        /// <summary>
        /// Implements IEquatable for ObnevioTemplate.
        /// </summary>
        /// <param name="other">The ObnevioTemplate to compare.</param>
        /// <returns>True if this and ObnevioTemplate are equal. Otherwise return false.</returns>
        public bool Equals(ObnevioTemplate other)
        {
            return this.CompareTo(other) == 0;
        }

        /// <summary>
        /// Implements the IComparable method for ObnevioTemplate.
        /// </summary>
        /// <param name="other">The ObnevioTemplate to compare.</param>
        /// <returns>Return 0 if two templates are equal, 1 if this is bigger than the specified template, otherwise return -1.</returns>
        public int CompareTo(ObnevioTemplate other)
        {
            if (other == null) // if other is null => this is greater than other.
            {
                return 1; // this is greater than other.
            }
            // Templates compare by DisplayName alone, so Id plays no part in equality.
            return this.DisplayName.CompareTo(other.DisplayName); // defer to string comparison
        }

        /// <summary>
        /// Represents the "Use Parent template" string in UI.
        /// </summary>
        public static readonly string UseParentTemplate = Resources.UseParentTemplate;

        /// <summary>
        /// Represents the "No Template" string.
        /// </summary>
        private static readonly string NoTemplateName = Resources.NoTemplateName;
    } //ObnevioTemplate
} //namespace Obnevio.Metadata.ComponentModel
