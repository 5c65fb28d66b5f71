using System;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Indicates that a property or member should be ignored by WizardControls.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class WizardIgnoreAttribute : Attribute
    {
        /// <summary>
        /// Without arguments the target is marked as ignored.
        /// </summary>
        public WizardIgnoreAttribute() : this(true) { }
        public WizardIgnoreAttribute(bool ignore)
        {
            this.ignore = ignore;
        }

        public bool Ignore
        {
            get { return ignore; }
        }

        bool ignore;
    }
}
