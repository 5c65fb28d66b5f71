/*
 * Describes a metadata template with its fields, named groups and required field names;
 * DisplayName prefers the localized name.
 */
using System.Collections.Generic;

namespace Obnevio.WebAccess.ClientLib
{
    /// <summary>
    /// Stores the information for a metadata template.
    /// </summary>
    public sealed class CommonTemplate : CommonObnevioItem
    {
        /// <summary>
        /// The getter hands out this live list, so additions through Fields change the template.
        /// </summary>
        private List<CommonField> fields = new List<CommonField>();

        public string LocalizedName { get; set; }

        public string DisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(LocalizedName))
                {
                    return LocalizedName;
                }

                return Name;
            }
        }

        public List<CommonField> Fields
        {
            get
            {
                return fields;
            }

            set
            {
                // Copies into a new list, so later changes to the caller's list don't reach the
                // template; null throws.
                fields = new List<CommonField>(value);
            }
        }

        public Dictionary<string, int> Groups { get; set; } = new Dictionary<string, int>();

        public List<string> RequiredFields { get; set; } = new List<string>();

        /// <summary>
        /// Id stays -1 and Name null, as the base constructor leaves them.
        /// </summary>
        public CommonTemplate()
        {
        }

        public CommonTemplate(int id, string name)
            : base(name, id, null, null)
        {
        }

        /// <summary>
        /// Stops at the first form field; an empty template returns false.
        /// </summary>
        public bool ContainsFormFields()
        {
            foreach (var f in fields)
            {
                if (f.IsFormField)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
