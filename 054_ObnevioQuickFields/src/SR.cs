/*
 * Gives lazy, shared access to the assembly's Resources string table. It also supplies attribute
 * classes that take a resource name and return the looked-up text as a property's display name,
 * description or category.
 */
using System.Reflection;
using System.ComponentModel;
using System;
using SR_proto = System.Resources;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Provides support for accessing strings in the resource file
    /// </summary>
    internal sealed class SR
    {
        /// <summary>
        /// Created on first access; its ResourceManager is built once with the namespace-based base
        /// name.
        /// </summary>
        private static SR Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SR();
                }
                return instance;
            }
        }

        public static SR_proto.ResourceManager Resources
        {
            get
            {
                return Instance.resources;
            }
        }

        public static object GetObject(string name)
        {
            if (Instance == null)
            {
                return null;
            }

            return Instance.resources.GetObject(name);
        }

        /// <summary>
        /// Returns null when the name is not in the resources, as ResourceManager does; lookups use
        /// the current UI culture.
        /// </summary>
        public static string GetString(string name)
        {
            if (Instance == null)
            {
                return null;
            }

            return Instance.resources.GetString(name);
        }

        private SR()
        {
            resources = new SR_proto.ResourceManager(resourceClass,
                                                     this.GetType().Assembly);
        }

        private SR_proto.ResourceManager resources;

        private static SR instance;

        internal const string HelpFile = "QuickFields.chm";

        /// <summary>
        /// Initialized before the constructor body runs, giving the base name of the SR namespace
        /// followed by ".Resources".
        /// </summary>
        private string resourceClass = typeof(SR).Namespace + ".Resources";
    }

    [AttributeUsage(
        AttributeTargets.All)]
    internal sealed class SRDisplayNameAttribute : DisplayNameAttribute
    {
        public SRDisplayNameAttribute(string stringId)
            : base(stringId)
        {
        }

        /// <summary>
        /// On the first read, the stored resource name is replaced by its looked-up text, and the
        /// replaced flag stops later reads from looking it up again. A name that is missing from
        /// the resources leaves a null display name.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                if (!replaced)
                {
                    DisplayNameValue = SR.GetString(base.DisplayName);
                    replaced = true;
                }

                return base.DisplayName;
            }
        }

        private bool replaced;
    }

    [AttributeUsage(
        AttributeTargets.All)]
    internal sealed class SRDescriptionAttribute : DescriptionAttribute
    {
        public SRDescriptionAttribute(string stringId)
            : base(stringId)
        {
        }

        /// <summary>
        /// Same one-time replacement as the display name, applied to the description.
        /// </summary>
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

        private bool replaced;
    }
    [AttributeUsage(
        AttributeTargets.All)]
    internal sealed class SRCategoryAttribute : CategoryAttribute
    {
        public SRCategoryAttribute(string stringId)
            : base(stringId)
        {
        }

        /// <summary>
        /// Called by CategoryAttribute to turn the category name into its text through SR.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            return SR.GetString(value);
        }
    }
}
