using System;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Represents the class or interface that will contain a reference to the property manager (ex; GlobalSettings) that will verify access to property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ProtectedFieldAttribute : Attribute
    {
        /// <summary>
        /// The name is stored, but no member of this class exposes it; it can be read only through
        /// reflection.
        /// </summary>
        private string property = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProtectedFieldAttribute"/> class.
        /// </summary>
        /// <param name="property">An HtmlRenderable field that can verify access to the property.</param>
        public ProtectedFieldAttribute(string property)
        {
            this.property = property;
        }
    }
}
