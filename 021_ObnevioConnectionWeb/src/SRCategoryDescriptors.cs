/*
 * Three attributes extend the System.ComponentModel display name, description and category
 * attributes so that the string given to each constructor is used as an id for SR.GetString, and
 * its result is shown instead. Display name and description do the lookup on first read and store
 * it in the base value; category uses CategoryAttribute's GetLocalizedString hook.
 */
namespace Obnevio.Connection.Web
{
    using System;
    using System.ComponentModel;
    using System.Resources;

    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// Set after the first lookup, so later reads return the stored text without calling
        /// SR.GetString again.
        /// </summary>
        private bool replaced;
        
        public SRDisplayNameAttribute(string stringId) : base(stringId)
        {
        }
        
        public override string DisplayName
        {
            get
            {
                if (!replaced)
                {
                    // base.DisplayName still returns the constructor's id here, so the lookup uses
                    // the id, and the new DisplayNameValue is what base returns afterwards.
                    DisplayNameValue = SR.GetString(base.DisplayName);
                    replaced = true;
                }
                return base.DisplayName;
            }
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRDescriptionAttribute : DescriptionAttribute
    {
        private bool replaced;
        
        public SRDescriptionAttribute(string stringId) : base(stringId)
        { }
 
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
    internal sealed class SRCategoryAttribute : CategoryAttribute
    {
        public SRCategoryAttribute(string stringId) : base(stringId) 
        {}


        /// <summary>
        /// CategoryAttribute calls this on first Category read and caches the result; a null return
        /// keeps the id as the category.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            return SR.GetString(value);
        }
   }
}
