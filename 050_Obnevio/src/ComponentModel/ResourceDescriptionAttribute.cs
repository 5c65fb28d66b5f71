namespace Obnevio.ComponentModel
{
    using System;
    using System.ComponentModel;
    using Obnevio.Project;

    /// <summary>
    /// Retrieves the description from the resource file for a given property.
    /// </summary>
    [Obsolete( "Use SR Attributes" )]
    public class ResourceDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>The guid of the resource assembly.</summary>
        private Guid m_ResourceAssembly;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceDescriptionAttribute"/> class.
        /// </summary>
        /// <param name="resourceId">The resource ID.</param>
        public ResourceDescriptionAttribute(string resourceId)
        {
            // The base text holds the resource id, and the real text is looked up on every read.
            DescriptionValue = resourceId;
            // An all-zero Guid is the default passed to the lookup when no assembly is given.
            m_ResourceAssembly = new Guid();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceDescriptionAttribute"/> class.
        /// </summary>
        /// <param name="resourceId">The resource ID.</param>
        /// <param name="resourceAssembly">The resource assembly guid.</param>
        public ResourceDescriptionAttribute(string resourceId, string resourceAssembly)
        {
            DescriptionValue = resourceId;
            // Throws a FormatException if the text is not a Guid, when the attribute is
            // constructed.
            m_ResourceAssembly = new Guid(resourceAssembly);
        }

        /// <summary>Gets the description stored in this attribute.</summary>
        /// <value>The description stored in this attribute.</value>
        public override string Description
        {
            // Each read goes through the project resource manager with the id and the assembly
            // guid.
            get { return BaseProject.ResourceManager.GetString(DescriptionValue, m_ResourceAssembly); }
        }
    }

    /// <summary>
    /// Retrieves the description from the resource file for a given property. Attach with a Description
    /// </summary>
    [Obsolete( "Use SR Attributes" )]
    public class GeneralResourceDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>The path of the resource to look for.</summary>
        private string m_ResourcePath;

        /// <summary>The resource manager of the assembly.</summary>
        private System.Resources.ResourceManager m_Rm;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralResourceDescriptionAttribute"/> class.
        /// </summary>
        /// <param name="resourceId">The resource id.</param>
        /// <param name="resourcePath">The resource path.</param>
        public GeneralResourceDescriptionAttribute(string resourceId, string resourcePath)
        {
            // The resource path names the resource set, which is looked up in the executing
            // assembly.
            DescriptionValue = resourceId;
            m_ResourcePath = resourcePath;
        }

        /// <summary>Gets the description stored in this attribute.</summary>
        /// <value>The description stored in this attribute.</value>
        public override string Description
        {
            get
            {
                // The manager is created on first read and reused after that.
                if (m_Rm == null)
                    m_Rm = new System.Resources.ResourceManager(m_ResourcePath, System.Reflection.Assembly.GetExecutingAssembly());

                // The constructor never returns null, so the empty fallback is not reached; a
                // missing key yields null from GetString.
                if (m_Rm != null)
                    return m_Rm.GetString(DescriptionValue, System.Globalization.CultureInfo.CurrentCulture);
                else
                    return string.Empty;
            }
        }
    }
}
