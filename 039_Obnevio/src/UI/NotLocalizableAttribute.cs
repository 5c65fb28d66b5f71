namespace Obnevio.UI
{
    using System;

    /// <summary>
    /// Not inherited: classes derived from a marked class do not carry the mark.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public sealed class NotLocalizableAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotLocalizableAttribute"/> class.
        /// </summary>
        public NotLocalizableAttribute()
        {
        }
    }
}
