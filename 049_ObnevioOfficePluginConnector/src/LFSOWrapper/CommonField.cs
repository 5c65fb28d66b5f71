using System;
using System.Collections.Generic;
using Obnevio.OfficePlugin.Base;
using System.Linq;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Represents the common model for Obnevio repository field information
    /// </summary>
    public sealed class CommonField : CommonObnevioItem
    {
        List<string> listValues;

        /// <summary>
        /// Gets or sets the localized name.
        /// </summary>
        /// <value>The localized name.</value>
        public string LocalizedName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value></value>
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
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public CommonFieldType Type
        {
            get;
            set;
        }

        /// <summary>
        ///Gets the format.
        /// </summary>
        public CommonFieldFormat Format
        {
            get;
            set;
        }

        /// <summary>
        ///Gets the  type.
        /// </summary>
        public CommonFieldType OriginalType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the security flags.
        /// </summary>
        public CommonFieldSecurities Securities
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the format pattern.
        /// </summary>
        /// <value>The format pattern.</value>
        public string FormatPattern
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <value>The default value.</value>
        public string DefaultValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is multi-valued.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is multi-valued; otherwise, <c>false</c>.
        /// </value>
        public bool IsMultiValued
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is form field.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is form field; otherwise, <c>false</c>.
        /// </value>
        public bool IsFormField
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is parent form field.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is parent form field; otherwise, <c>false</c>.
        /// </value>
        public bool IsParentFormField
        {
            get;
            set;
        }

        /// <summary>
        ///  Gets a value indicating whether this instance is restricted.
        /// </summary>
        /// <value></value>
        public bool IsRestricted
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the regular expression error message.
        /// </summary>
        /// <value>The regular expression error message.</value>
        public string RegexError
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the regular expression.
        /// </summary>
        /// <value>The regular expression.</value>
        public string Regex
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is required.
        /// </summary>
        /// <value><c>true</c> if this instance is required; otherwise, <c>false</c>.</value>
        public bool IsRequired
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the size.
        /// </summary>
        /// <value>The size.</value>
        public int Size
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the max list count.
        /// </summary>
        /// <value>The max list count.</value>
        public int MaxListCount
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the list values.
        /// </summary>
        /// <value>The list values.</value>
        public IEnumerable<string> ListValues
        {
            get
            {
                // Created lazily, so the getter never returns null.
                if (listValues == null)
                    listValues = new List<string>();

                return listValues;
            }
            set
            {
                // Null or empty input is ignored, so existing values cannot be cleared through
                // this setter.
                if (value != null && value.Count() > 0)
                {
                    if (listValues == null)
                        listValues = new List<string>(value);
                    else
                    {
                        // Reuses the existing list so the reference the getter already handed out
                        // stays valid. Count() enumerates value before it is copied.
                        var newValues = value.ToList();
                        listValues.Clear();
                        listValues.AddRange(newValues);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public Object Value
        {
            get;
            set;
        }

        /// <summary>
        /// Determines whether this instance has right.
        /// </summary>
        /// <param name="security">The security.</param>
        /// <returns>
        ///   <c>true</c> if the specified security has right; otherwise, <c>false</c>.
        /// </returns>
        public bool HasRight(CommonFieldSecurities security)
        {
            // All-bits test: true only when every requested security flag is set.
            return (this.Securities & security) == security;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonField"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>

        public CommonField(int id, String name)
        {
            Id = id;
            Name = name;
        }
    }
}
