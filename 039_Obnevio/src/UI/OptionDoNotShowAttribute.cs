namespace Obnevio.UI
{
    using System;

    /// <summary>
    /// Options Do not show attribute prevents an option from being shown in the UI, yet can still be retrieved
    /// programmatically.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public sealed class OptionDoNotShowAttribute : System.Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OptionDoNotShowAttribute" /> class.
        /// </summary>
        public OptionDoNotShowAttribute()
        {
        }
    }
}
