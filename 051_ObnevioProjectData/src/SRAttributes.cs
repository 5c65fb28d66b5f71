/*
 * Component-model attributes that take a resource id instead of literal text and translate it
 * through SR. The display-name and description attributes swap the stored id for the looked-up
 * text on their first read. The category attribute relies on the base CategoryAttribute calling
 * GetLocalizedString.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Obnevio.Project.Data
{
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        /// <summary>
        /// Set after the first lookup, so the id is translated at most once per attribute instance
        /// and later reads return the stored result.
        /// </summary>
        private bool replaced;

        public SRDisplayNameAttribute(string stringId) : base(stringId) { }

        public override string DisplayName
        {
            get
            {
                if (!replaced)
                {
                    // Overwrites the id with the text through the protected setter, so
                    // base.DisplayName returns the translated text from then on.
                    DisplayNameValue = SR.GetString(base.DisplayName);
                    replaced = true;
                }
                return base.DisplayName;
            }
        }
    }


    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRDescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        private bool replaced;

        public SRDescriptionAttribute(string stringId) : base(stringId) { }

        public override string Description
        {
            get
            {
                if (!replaced)
                {
                    DescriptionValue = SR.GetString(base.Description);
                    replaced = true;
                }
                return base.Description;
            }
        }
    }


    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRCategoryAttribute : System.ComponentModel.CategoryAttribute
    {
        public SRCategoryAttribute(string stringId) : base(stringId) { }

        /// <summary>
        /// CategoryAttribute calls this with the id passed to the constructor when the category is
        /// first requested.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            string result = value;
            result = SR.GetString(result);
            return result;
        }
    }
}
