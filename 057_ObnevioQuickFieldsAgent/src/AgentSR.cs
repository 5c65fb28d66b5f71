using System;
using System.ComponentModel;
using Obnevio.QuickFields.Agent;

namespace Obnevio.QuickFields.Agent
{
    /// <summary>
    /// Entry point into the localized string resources.
    /// </summary>
    public sealed class AgentSR
    {
        private static AgentSR instance;

        private System.Resources.ResourceManager resources;
        /// <summary>
        /// Yields the same base name the generated Resources class uses, so both read one resource
        /// set. Moving this class to another namespace changes the name looked up.
        /// </summary>
        private string resourceClass = typeof(AgentSR).Namespace + ".Resources";

        private AgentSR()
        {
            resources = new System.Resources.ResourceManager(resourceClass, GetType().Assembly);
        }
        /// <summary>
        /// Built on first access; later calls share the one ResourceManager.
        /// </summary>
        private static AgentSR Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AgentSR();
                }
                return instance;
            }
        }
        /// <summary>
        /// Gets the ResourceManager class for the localized strings.
        /// </summary>
        /// <value>The resources.</value>
        /// <example>
        /// 	<code>
        /// 	using SR = ApplicationName.AgentSR;
        ///
        /// 	void Foo(string param)
        /// 	{
        /// 		string message = string.Format(SR.Resources.PageIndexError, param);
        /// 		Debug.WriteLine(message);
        /// 	}
        /// 	</code>
        /// </example>
        public static System.Resources.ResourceManager Resources
        {
            get { return Instance.resources; }
        }
        /// <summary>
        /// Gets the object resource with name.
        /// </summary>
        /// <param name="name">The resource name.</param>
        /// <returns></returns>
        public static object GetObject(string name)
        {
            if (Instance == null)
            {
                return null;
            }
            return Instance.resources.GetObject(name);
        }
        /// <summary>
        /// Gets the string resource with name.
        /// </summary>
        /// <param name="name">The resource name.</param>
        /// <returns></returns>
        public static string GetString(string name)
        {
            if (Instance == null)
            {
                return null;
            }
            // No culture is passed, so the current UI culture picks the text. A name with no
            // resource returns null.
            return Instance.resources.GetString(name);
        }
    }
    /// <summary>
    /// Specifies the display name for a property, event, or public void method. This class cannot be inherited.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class AgentDisplayNameAttribute : DisplayNameAttribute
    {
        private bool replaced;
        /// <summary>
        /// Initializes a new instance of the <see cref="AgentDisplayNameAttribute"/> class using the text found in the <see cref="T:System.ComponentModel.DisplayNameAttribute" /> for the given DisplayName.
        /// </summary>
        /// <param name="stringId">Description.</param>
        public AgentDisplayNameAttribute(string stringId) : base(stringId) { }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public override string DisplayName
        {
            get
            {
                if (!replaced)
                {
                    // The constructor stored the resource key as the name. The first read swaps in
                    // the looked-up text, and the flag stops later reads from treating that text
                    // as a key. A key with no resource leaves the name null.
                    DisplayNameValue = AgentSR.GetString(base.DisplayName);
                    replaced = true;
                }
                return base.DisplayName;
            }
        }
    }
    /// <summary>
    /// Specifies a description for a property, event, or public void method. This class cannot be inherited.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class AgentDescriptionAttribute : DescriptionAttribute
    {
        private bool replaced;
        /// <summary>
        /// Initializes a new instance of the <see cref="AgentDescriptionAttribute"/> class using the text found in the <see cref="P:System.ComponentModel.DescriptionAttribute.Description" /> for the given DisplayName.
        /// </summary>
        /// <param name="stringId">Description.</param>
        public AgentDescriptionAttribute(string stringId) : base(stringId) { }
        /// <summary>
        /// Gets the description stored in this attribute.
        /// </summary>
        /// <returns>A string value.</returns>
        public override string Description
        {
            get
            {
                if (!replaced)
                {
                    // Same one-time swap as the display name: the key becomes the looked-up text,
                    // or null when no resource has that key.
                    DescriptionValue = AgentSR.GetString(base.Description);
                    replaced = true;
                }
                return base.Description;
            }
        }
    }
    /// <summary>
    /// Specifies the name of the category in which to group the property or event when displayed in a <see cref="T:System.Windows.Forms.PropertyGrid" /> control set to Categorized mode. This class cannot be inherited.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class AgentCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AgentCategoryAttribute"/> class.
        /// </summary>
        /// <param name="stringId">Category.</param>
        public AgentCategoryAttribute(string stringId) : base(stringId) { }

        /// <summary>
        /// Looks up the localized name of a specified category.
        /// </summary>
        /// <param name="value">The identifer for the category to look up.</param>
        /// <returns>
        /// The localized name of the category, or null if a localized name does not exist.
        /// </returns>
        protected override string GetLocalizedString(string value)
        {
            // CategoryAttribute keeps the original id when this returns null, so an unknown key
            // shows the key itself. The name and description attributes show null instead.
            return AgentSR.GetString(value);
        }
    }
}
