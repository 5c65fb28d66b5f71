using System;


namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Attribute used to specify a warning link and its details.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public class WarningLinkAttribute : Attribute
    {
        public WarningLinkAttribute() : this(string.Empty, string.Empty) { }
        /// <summary>
        /// Stores the link text and the warning text shown for it; the empty default has both
        /// empty.
        /// </summary>
        public WarningLinkAttribute(string linkText, string warningText)
        {
            this.LinkTextValue = linkText;
            this.WarningTextValue = warningText;
        }

        /// <summary>
        /// Gets the warning link text.
        /// </summary>
        public virtual string LinkText
        {
            get { return LinkTextValue; }
        }

        /// <summary>
        /// Gets the warning's elaboration text
        /// </summary>
        public virtual string WarningText
        {
            get
            {
                return WarningTextValue;
            }
        }

        /// <summary>
        /// Gets the warning link text.
        /// </summary>
        protected string LinkTextValue
        {
            get { return linkText; }
            set { linkText = value; }
        }

        /// <summary>
        /// Gets the warning's elaboration text
        /// </summary>
        protected string WarningTextValue
        {
            get { return warningText; }
            set { warningText = value; }
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;

            WarningLinkAttribute other = obj as WarningLinkAttribute;
            // Equality is by link text and warning text only.
            return ((other != null) && (other.LinkText == LinkText && other.WarningText == WarningText));
        }

        public override int GetHashCode()
        {
            // Concatenated hash: "ab" with "c" and "a" with "bc" collide, though Equals tells them
            // apart.
            return (LinkText + WarningText).GetHashCode();
        }

        public static readonly WarningLinkAttribute Default = new WarningLinkAttribute();

        private string linkText;
        private string warningText;
    }
}
