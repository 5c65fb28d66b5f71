namespace Obnevio.ComponentModel
{
    using System;
    using System.ComponentModel;
    using Obnevio.Project;

    /// <summary>
    /// Retrieves the display name from the resource file for a given property.
    /// </summary>
    [Obsolete( "Use SR Attributes" )]
    public class ResourceDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>The guid of the resource assembly.</summary>
        private System.Guid m_ResourceAssembly;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceDisplayNameAttribute"/> class.
        /// </summary>
        /// <param name="resourceId">The resource ID.</param>
        public ResourceDisplayNameAttribute(string resourceId)
        {
            // The base text holds the resource id, and the real name is looked up on every read.
            DisplayNameValue = resourceId;
            // An all-zero Guid is the default passed to the lookup when no assembly is given.
            m_ResourceAssembly = new Guid();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceDisplayNameAttribute"/> class.
        /// </summary>
        /// <param name="resourceId">The resource ID.</param>
        /// <param name="resourceAssembly">The resource assembly guid.</param>
        public ResourceDisplayNameAttribute(string resourceId, string resourceAssembly)
        {
            DisplayNameValue = resourceId;
            // Throws a FormatException if the text is not a Guid.
            m_ResourceAssembly = new System.Guid(resourceAssembly);
        }

        /// <summary>Gets the display name stored in this attribute.</summary>
        /// <value>The display name stored in this attribute.</value>
        public override string DisplayName
        {
            // Each read goes through the project resource manager with the id and the assembly
            // guid.
            get { return BaseProject.ResourceManager.GetString(DisplayNameValue, m_ResourceAssembly); }
        }
    }

    /// <summary>
    /// Retrieves the display name from the resource file for a given property. Attach with a DisplayName
    /// </summary>
    [Obsolete( "Use SR Attributes" )]
    public class GeneralResourceDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>Resource path to check.</summary>
        private string m_ResourcePath;

        /// <summary>Resource manager for the resources.</summary>
        private System.Resources.ResourceManager m_Rm;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralResourceDisplayNameAttribute"/> class.
        /// </summary>
        /// <param name="resourceId">The resource id.</param>
        /// <param name="resourcePath">The resource path.</param>
        public GeneralResourceDisplayNameAttribute(string resourceId, string resourcePath)
        {
            // The resource path names the resource set, which is looked up in the executing
            // assembly.
            DisplayNameValue = resourceId;
            m_ResourcePath = resourcePath;
        }

        /// <summary>Gets the display name stored in this attribute.</summary>
        /// <value>The display name stored in this attribute.</value>
        public override string DisplayName
        {
            get
            {
                // The manager is created on first read and reused after that.
                if (m_Rm == null)
                    m_Rm = new System.Resources.ResourceManager(m_ResourcePath, System.Reflection.Assembly.GetExecutingAssembly());

                // A missing key yields null from GetString.
                if (m_Rm != null)
                    return m_Rm.GetString(DisplayNameValue, System.Globalization.CultureInfo.CurrentCulture);
                else
                    return string.Empty;
            }
        }
    }
}
