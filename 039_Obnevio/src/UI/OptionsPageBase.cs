/*
 * Base user control for a page in an options dialog. It holds the page's title, description,
 * group, owning window, rank, image, help topic and dirty flag. The explicit IOptionsPage methods
 * call public Raise methods, and those call protected virtual On hooks that derived pages override
 * to load, save or discard their settings. Changing Title, Description or Group raises the Changed
 * event, while changes to the parent window, rank, image and help topic raise nothing. Dispose
 * also disposes the page image.
 */
namespace Obnevio.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Obnevio.ComponentModel;
    using Obnevio.UI.Design;

    /// <summary>
    /// The main user control options page for the UI Options page collection controls.
    /// </summary>
    [Designer(typeof(OptionsPageDesigner))]
    public class OptionsPageBase : RtlUserControl, IOptionsPage
    {
        #region Private Variables

        /// <summary>
        /// A new GUID per instance, so the key is unique within a run but differs each time the
        /// page is created.
        /// </summary>
        private readonly string key = Guid.NewGuid().ToString();

        private bool showGridLines = true;

        private Container components;

        /// <summary>
        /// Set by SetDirty or the IsDirty setter; only the IsDirty setter clears it, and applying
        /// or cancelling through this class does not.
        /// </summary>
        private bool isModified;

        private int rank;

        private System.Drawing.Image image;

        private string title;

        private string description;

        private IWin32Window parent;

        private OptionsGroup group;

        private string helpTopic;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionsPageBase" /> class.
        /// </summary>
        public OptionsPageBase()
        {
            // This call is required by the Windows Form Designer.
            this.InitializeComponent();
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the options page changes.
        /// </summary>
        public event EventHandler Changed;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether to show the bounding box for the options page call
        /// to help with designing and visualization of the options pages. This setting is in-memory only
        /// and does not save into the user's settings.
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShowBoundingBox
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.showGridLines; }

            [System.Diagnostics.DebuggerStepThrough]
            set { this.showGridLines = value; }
        }

        [Browsable(true)]
        [Bindable(true)]
        [System.ComponentModel.Localizable(true)]
        public string Title
        {
            get 
            {
                return this.title; 
            }
            
            set
            {
                // The equality check stops repeated assignment of the same title from raising
                // events. OnTitleChanged runs before Changed.
                if (this.title != value)
                {
                    this.title = value;
                    this.OnTitleChanged();
                    this.OnChanged();
                }
            }
        }

        [Browsable(true)]
        public string Description
        {
            get 
            {
                return this.description; 
            }
            
            set
            {
                if (value != this.description)
                {
                    this.description = value;
                    this.OnDescriptionChanged();
                    this.OnChanged();
                }
            }
        }

        public OptionsGroup Group
        {
            get 
            { 
                return this.group; 
            }

            set
            {
                // Compared by reference. Changed is raised before OnOptionsGroupChanged, the
                // reverse of the order used by Title and Description.
                if (object.ReferenceEquals(this.group, value) == false)
                {
                    this.group = value;
                    this.OnChanged();
                    this.OnOptionsGroupChanged();
                }
            }
        }

        public IWin32Window OptionsPageParent
        {
            get 
            { 
                return this.parent; 
            }
            
            set
            {
                // A new parent calls only the hook; the Changed event is not raised.
                if (object.ReferenceEquals(this.parent, value) == false)
                {
                    this.parent = value;
                    this.OnOptionsPageParentChanged();
                }
            }
        }

        public string Key
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.key; }
        }

        public bool IsDirty
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.isModified; }
            [System.Diagnostics.DebuggerStepThrough]
            set { this.isModified = value; }
        }

        public int Rank
        {
            get { return this.rank; }
            set { this.rank = value; }
        }

        public System.Drawing.Image Image
        {
            get { return this.image; }
            set { this.image = value; }
        }

        public string HelpTopic
        { 
            get { return this.helpTopic; } 
            set { this.helpTopic = value; } 
        }
        #endregion

        #region Methods

        void IOptionsPage.ApplyChanges()
        {
            this.RaiseOnApply();
        }

        void IOptionsPage.CancelChanges()
        {
            this.RaiseOnCancel();
        }

        void IOptionsPage.BeforeShow()
        {
            this.RaiseBeforeShow();
        }

        /// <summary>
        /// AfterHide is routed to RaiseBeforeHide and so to OnBeforeHide; the class has no separate
        /// after-hide hook.
        /// </summary>
        void IOptionsPage.AfterHide()
        {
            this.RaiseBeforeHide();
        }

        /// <summary>
        /// Sets the this.Dirty flag to indicate that an property has changed and that
        /// changes need to be committed.
        /// </summary>
        public void SetDirty()
        {
            this.isModified = true;
        }

        /// <summary>
        /// These public methods let an owner run the hooks without going through the IOptionsPage
        /// interface.
        /// </summary>
        public void RaiseBeforeShow()
        {
            this.OnBeforeShow();
        }

        public void RaiseBeforeHide()
        {
            this.OnBeforeHide();
        }

        public void RaiseOnApply()
        {
            this.OnApplyChanges();
        }

        public void RaiseOnCancel()
        {
            this.OnCancelChanges();
        }

        /// <summary>
        /// The null check means that with no subscribers, property changes only run the hooks.
        /// </summary>
        protected virtual void OnChanged()
        {
            if (this.Changed != null)
            {
                this.Changed(this, EventArgs.Empty);
            }
        }

        protected virtual void OnDescriptionChanged()
        {
        }

        protected virtual void OnTitleChanged()
        {
        }

        protected virtual void OnOptionsPageParentChanged()
        {
        }

        protected virtual void OnOptionsGroupChanged()
        {
        }

        protected virtual void OnBeforeShow()
        {
        }

        protected virtual void OnBeforeHide()
        {
        }

        protected virtual void OnApplyChanges()
        {
        }

        protected virtual void OnCancelChanges()
        {
        }

        /// <summary>
        /// Releases the components and the page image.
        /// </summary>
        /// <param name="dispose"><c>true</c> to release managed resources.</param>
        protected override void Dispose(bool dispose)
        {
            if (dispose && this.components != null)
            {
                this.components.Dispose();
            }

            // The page disposes its Image, so it owns any image assigned to it. Sharing one Image
            // instance with another page or with a group would leave the others holding a disposed
            // image.
            if (dispose && this.image != null)
            {
                this.image.Dispose();
            }

            base.Dispose(dispose);
        }

        /// <summary>
        /// Only applies the resources stored for "$this" to the page; it creates no child controls.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionsPageBase));
            this.SuspendLayout();
            this.Name = "OptionsPageBase";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }

        #endregion
    }
}
