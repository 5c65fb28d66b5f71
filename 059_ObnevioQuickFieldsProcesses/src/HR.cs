namespace Obnevio.QuickFields.Processes
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Resources;
    using Obnevio.ComponentModel;

    /// <summary>
    /// Help Resources
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    internal sealed class HR
    {
        private static HR instance = null;
        private ResourceManager resources;
        /// <summary>
        /// This must match the base name the generated HelpResources class uses. Both classes share
        /// this namespace, so they read the same .resources. Moving HR to another namespace breaks
        /// every lookup.
        /// </summary>
        private string resourceClass = typeof(HR).Namespace + ".HelpResources";

        private HR()
        {
            // Resources are loaded from the assembly that contains HR.
            this.resources = new ResourceManager(this.resourceClass, this.GetType().Assembly);
        }

        private static HR Instance
        {
            get
            {
                // The instance is created on first access. After this getter runs it is never
                // null.
                if (instance == null)
                    instance = new HR();
                return instance;
            }
        }

        /// <summary>
        /// Resource manager
        /// </summary>
        public static ResourceManager Resources
        {
            get
            {
                return Instance.resources;
            }
        }

        /// <summary>
        /// Gets an object from the resource file.
        /// </summary>
        /// <param name="name">Name of the object.</param>
        /// <returns>Object value</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", Justification = "Literal will be a localization ID")]
        public static object GetObject(string name)
        {
            if (Instance == null) return null;
            // Like GetString, this uses the current UI culture and ignores HelpResources.Culture.
            return Instance.resources.GetObject(name);
        }

        /// <summary>
        /// Gets an string from the resource file
        /// </summary>
        /// <param name="name">Name of the string.</param>
        /// <returns>String value</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", Justification = "Literal will be a localization ID")]
        public static string GetString(string name)
        {
            if (Instance == null) return null;
            // No culture is passed, so the lookup follows the current thread's UI culture.
            // HelpResources.Culture does not apply here. An unknown name gives null.
            return Instance.resources.GetString(name);
        }

    }


    /// <summary>
    /// Wraps a <see cref="System.ComponentModel.DisplayNameAttribute" /> which knows
    /// how to retrieve its string from a resource.
    /// </summary>
    /// <remarks>
    /// Requires that HR.cs is part of the project as most DisplayNameAttributes will use
    /// HR.GetString(name) by default. 
    /// </remarks>
    [AttributeUsage(AttributeTargets.All)]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "This is a display name attribute")]
    internal sealed class HRDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// This stays false until the first DisplayName read. After that, DisplayNameValue holds
        /// localized text instead of an id.
        /// </summary>
        private bool replaced = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="HRDisplayNameAttribute"/> class.
        /// </summary>
        /// <param name="stringId">The string id.</param>
        public HRDisplayNameAttribute(string stringId)
            : base(stringId)
        { }

        /// <summary>
        /// Gets the name of the attribute.
        /// </summary>
        /// <value>A localized string of the name.</value>
        public override string DisplayName
        {
            get
            {
                if (!replaced)
                {
                    // The first read swaps the stored resource id for its localized text. Later
                    // reads return that text, so looking it up again would treat the text as an
                    // id. A missing id leaves null here.
                    DisplayNameValue = HR.GetString(base.DisplayName);
                    replaced = true;
                }
                return base.DisplayName;
            }
        }
    }



    /// <summary>
    /// Wraps a <see cref="System.ComponentModel.DescriptionAttribute" /> which knows
    /// how to retrieve its string from a resource.
    /// </summary>
    /// <remarks>
    /// Requires that HR.cs is part of the project as most DescriptionAttributes will use
    /// HR.GetString(name) by default. 
    /// </remarks>
    [AttributeUsage(AttributeTargets.All)]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "This is a description attribute")]
    internal sealed class HRDescriptionAttribute : DescriptionAttribute
    {
        private bool replaced = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="HRDescriptionAttribute" /> class.
        /// </summary>
        /// <param name="stringId">The string id.</param>
        public HRDescriptionAttribute(string stringId)
            : base(stringId)
        { }

        /// <summary>
        /// Gets the description stored in this attribute.
        /// </summary>
        /// <value>The description stored in this attribute.</value>
        public override string Description
        {
            get
            {
                if (!replaced)
                {
                    // As with the display name, the id is replaced by its text once. The culture
                    // in effect at the first read is the one that sticks.
                    DescriptionValue = HR.GetString(base.Description);
                    replaced = true;
                }
                return base.Description;
            }
        }
    }

    /// <summary>
    /// Wraps a <see cref="System.ComponentModel.CategoryAttribute" /> which knows
    /// how to retrieve its string from a resource.
    /// </summary>
    /// <remarks>
    /// Requires that HR.cs is part of the project, as it uses HR.GetString
    /// to resolve category names.
    /// </remarks>
    [AttributeUsage(AttributeTargets.All)]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "This is a category attribute")]
    internal sealed class HRCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HRCategoryAttribute" /> class.
        /// </summary>
        /// <param name="stringId">The string id.</param>
        public HRCategoryAttribute(string stringId)
            : base(stringId)
        { }

        /// <summary>
        /// Looks up the localized name of the specified category.
        /// </summary>
        /// <param name="value">The identifer for the category to look up.</param>
        /// <returns>The localized name of the category, or a null reference if a localized name does not exist.</returns>
        protected override string GetLocalizedString(string value)
        {
            // CategoryAttribute asks for this once, when Category is first read. If this returns
            // null, the category shows the raw id.
            return HR.GetString(value);
        }
    }


    /// <summary>
    /// Help message for edit panel local to this assembly.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "This is an edit panel help attribute")]
    internal sealed class HREditPanelHelpAttribute : EditPanelHelpAttribute
    {
        public HREditPanelHelpAttribute(string titleId, string textId)
            : base(titleId, textId) { }

        public override string Text
        {
            // Base Text keeps the id. Unlike the display name attribute, this looks the text up on
            // every read, so it follows the current UI culture each time.
            get { return HR.GetString(base.Text); }
        }

        public override string Title
        {
            get { return HR.GetString(base.Title); }
        }
    }

    /// <summary>
    /// Help message for a particular item in an edit panel.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "This is an edit panel help item attribute")]
    internal sealed class HREditPanelHelpItemAttribute : EditPanelHelpItemAttribute
    {
        /// <summary>
        /// With no example id, Example returns an empty string without a resource lookup.
        /// </summary>
        public HREditPanelHelpItemAttribute(string titleId, string textId, int rank)
            : base(titleId, textId, string.Empty, rank) { }

        public HREditPanelHelpItemAttribute(string titleId, string textId, string exampleId, int rank)
            : base(titleId, textId, exampleId, rank) { }

        public override string Example
        {
            get
            {
                // An empty example id skips the lookup and returns an empty string, not null.
                if (string.IsNullOrEmpty(base.Example))
                    return string.Empty;
                else
                    return HR.GetString(base.Example);
            }
        }

        public override string Text
        {
            get { return HR.GetString(base.Text); }
        }

        public override string Title
        {
            get { return HR.GetString(base.Title); }
        }
    }

}
