using Obnevio.Metadata.Services;
using System;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Represents Obnevio tag in metadata component.
    /// </summary>
    public sealed class ObnevioTag : ObnevioItem, IEquatable<ObnevioTag>, IComparable<ObnevioTag> // published class
    {
        /// <summary>
        /// Gets or sets localized name of tag colleciton.
        /// </summary>
        public string LocalizedName { get; set; }

        /// <summary>
        /// Gets the display name of the tag.
        /// If LocalizedName is not empty, return LocalizedName.
        /// Else return Name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // This test repeats ToString's own check on LocalizedName, so it gives the same
                // result as calling ToString directly.
                if (!string.IsNullOrEmpty(this.LocalizedName))
                {
                    return this.LocalizedName; // return localized name if it exists
                }
                return ToString(); // return non-localized name
            }
        }

        /// <summary>
        /// Gets or sets is secure tag.
        /// Secure tags only can be managed by admin users.
        /// </summary>
        public bool IsSecure { get; set; }

        /// <summary>
        /// Gets or sets description of this tag.
        /// It is used for tool tip in tag pages.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets watermark text for this tag.
        /// </summary>
        public string WatermarkText { get; set; }

        /// <summary>
        /// Gets or sets tag value.
        /// </summary>
        public string TagValue
        {
            get
            {
                // A tag built with the two-argument constructor has no store, so reading
                // TagValue on it gives an empty string and writing it throws NullReferenceException.
                string result = this.valueStore != null ? this.valueStore[this.Name] : null;
                if (result != null)
                {
                    return result;
                }
                else
                {
                    // A null stored value reads as an empty string, so CompareTo can call
                    // TagValue.CompareTo without a null check.
                    return string.Empty;
                }
            }
            set
            {
                this.valueStore[this.Name] = value;
            }
        }

        private ITagValueStore valueStore;

        /// <summary>
        /// Initializes a new instance of the ObnevioTag class.
        /// </summary>
        /// <param name="id">The tag id.</param>
        /// <param name="name">The tag name.</param>
        public ObnevioTag(int id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        /// <summary>
        /// Initializes a new instance of the ObnevioTag class.
        /// </summary>
        /// <param name="id">The tag id.</param>
        /// <param name="name">The tag name.</param>
        /// <param name="valueStore">Tag value store.</param>
        public ObnevioTag(int id, string name, ITagValueStore valueStore)
        {
            // Only this constructor checks for a null store; the id/name constructor leaves it
            // unset.
            if (valueStore == null)
            {
                throw Error.ER.NewArgumentNullException("valueStore");
            }
            this.Id = id;
            this.Name = name;
            this.valueStore = valueStore;
        }

        /// <summary>
        /// Overrides the ToString method.
        /// If localized name is null, return Name.
        /// Else return localized name.
        /// </summary>
        /// <returns>Return localized name if not null. Otherwise return Name.</returns>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(LocalizedName))
            {
                return LocalizedName;
            }
            return base.ToString(); // MSDN recommends the base call.
        }

        /// <summary>
        /// Implements IEquatable for ObnevioTag.
        /// </summary>
        /// <param name="other">The tag to compare.</param>
        /// <returns>Return true if this and tag are equal. Otherwise return false.</returns>
        public bool Equals(ObnevioTag other)
        {
            return this.CompareTo(other) == 0;
        }

        /// <summary>
        /// Implements the IComparable method for ObnevioTag.
        /// </summary>
        /// <param name="other">The tag to compare.</param>
        /// <returns>Return 0 if two tags are equal, 1 if this is bigger than the specified tag, otherwise return -1.</returns>
        public int CompareTo(ObnevioTag other)
        {
            if (other == null) // if other is null => this is greater than other.
            {
                return 1; // this is greater than other.
            }
            // Ordered first by display name and then by value, so tags with the same name and
            // different values are not equal. Both values are read through the store.
            int result = this.DisplayName.CompareTo(other.DisplayName); // defer to string comparison
            if (result == 0) // if two tags have the same name.
            { // then compare tag values
                return this.TagValue.CompareTo(other.TagValue);
            }
            return result;
        }
    } //ObnevioTag
} //Obnevio.Metadata.ComponentModel
