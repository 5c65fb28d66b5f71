namespace Obnevio.BatchProcessor.UI {
    using System;
    using System.ComponentModel;
    using System.Resources;

    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRDescriptionAttribute : DescriptionAttribute {
        private bool replaced;

        public SRDescriptionAttribute(String stringId) : base(stringId) {
        }

        public override String Description {
            get {
                if (!replaced) {
                    DescriptionValue = SR.GetString(base.Description);
                    replaced = true;
                }            
                return base.Description;
            }
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRDisplayNameAttribute : DisplayNameAttribute {
        private bool replaced;

        public SRDisplayNameAttribute(String stringId) : base(stringId) {
        }

        public override String DisplayName {
            get {
                if (!replaced) {
                    DisplayNameValue = SR.GetString(base.DisplayName);
                    replaced = true;
                }            
                return base.DisplayName;
            }
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple=true)]
    internal sealed class SRCategoryAttribute : CategoryAttribute {
        public SRCategoryAttribute(String stringId) : base(stringId) {
        }

        protected override String GetLocalizedString(String value) {
            return SR.GetString(value);
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    internal sealed class SRBitmapAttribute : Obnevio.ComponentModel.BitmapAttribute {
        public SRBitmapAttribute(String id) : base(id) {
        }

        protected override Object GetObject() {
            return SR.GetObject(ResourceId);
        }
    }

    internal sealed class SR {
        static SR instance;
        ResourceManager resources;
        string resourceClass = typeof(SR).Namespace + ".Resources";
        private SR() {
            this.resources = new ResourceManager(resourceClass, GetType().Assembly);
        }

        static SR Instance {
            get {
                if (instance == null)
                    instance = new SR();

                return instance;
            }
        }

        public static ResourceManager Resources {
            get {
                return Instance.resources;
            }
        }

        public static String GetString(String name) {
            SR sys = Instance;
            if (sys == null)
                return null;

            return sys.resources.GetString(name);

        }

        public static Object GetObject(String name) {
            SR sys = Instance;
            if (sys == null)
                return null;

            return sys.resources.GetObject(name);
        }

        #region Editor actions
        internal const String EditDeletePage = "Edit.DeletePage";
        #endregion
        #region Property viewer
        internal const string FieldNamePrefix = "Field_";
        #endregion

        #region UI Key Strings
        internal const string ThumbnailsDisplayKey = "Thumbnails";
        internal const string SessionTreeKey = "Scanning Explorer";
        internal const string PropertyViewerKey = "Document Properties";
        internal const string ProcessResultsKey = "Output";
        internal const string OutputViewKey = "Output Log";
        #endregion

        internal const string ActionTestProcess = "Action.TestProcess";
        internal const string ActionApplyProcess = "Action.ApplyProcess";
        internal const string ActionAddProcessToProfile = "Action.AddProcessToProfileLink";
        internal const string Pages = "Pages";
        internal const string ViewToggleThumbnailMode = "View.ToggleThumbnailMode";
        internal const string ActionAddProcess = "Action.AddProcess";
    }
}
