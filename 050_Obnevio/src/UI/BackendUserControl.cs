/*
 * A user control that carries a key, title, description, image and visibility for hosts that work
 * through IBackendItem. Title and Description changes raise their own events with old and new
 * values. When a change comes from another thread, the raise is moved to the UI thread with
 * Invoke. Visibility requests are kept in a private field. SetVisibleCore updates that field and
 * raises this class's VisibleChanged, and OnParentChanged reapplies the field after reparenting.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    public class BackendUserControl : RtlUserControl, IBackendItem, IBackendItemEx
    {
        #region Private Fields

        /// <summary>
        /// Set to the concrete type's full name by the parameterless constructor; only derived
        /// classes can change it afterwards.
        /// </summary>
        private string key;
        /// <summary>
        /// Starts as an empty string rather than null; Description does the same.
        /// </summary>
        private string title = string.Empty;
        private string description = string.Empty;
        private Image image;
        /// <summary>
        /// The last value passed to SetVisibleCore. Control.Visible, by contrast, also reflects the
        /// parent chain.
        /// </summary>
        private bool visible;
        private bool isTabbedDocument;
        private System.ComponentModel.IContainer components;

        #endregion

        #region Public Events

        /// <summary>
        /// Occurs when the title of the control is changed.
        /// </summary>
        public event TitleChangedEventHandler TitleChanged;

        /// <summary>
        /// Occurs when the description of the control is changed.
        /// </summary>
        public event DescriptionChangedEventHandler DescriptionChanged;

        /// <summary>
        /// Occurs when the visibility of the control is changed.
        /// </summary>
        public event EventHandler VisibleChanged;

        /// <summary>
        /// Occurs when the image of the control changed.
        /// </summary>
        public event EventHandler ImageChanged;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the image icon of the control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image Image
        {
            get
            {
                return image;
            }
            protected set
            {
                // Reference comparison: assigning the same Image instance raises nothing, while
                // any other instance raises ImageChanged.
                if (image != value)
                {
                    image = value;
                    OnImageChanged();
                }
            }
        }

        /// <summary>
        /// Gets whether the tab will be placed inside the MDI client area
        /// or in the docking manager's floating windows.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsTabbedDocument
        {
            get
            {
                return isTabbedDocument;
            }
            protected set
            {
                // No event is raised here, unlike Image, Title and Description.
                isTabbedDocument = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="System.Windows.Forms.Control"/> of this control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Windows.Forms.Control Control
        {
            // Returns this instance, so hosts can add the item to their control trees.
            get { return this; }
        }

        /// <summary>
        /// Gets the key of the control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Key
        {
            get { return key; }
            protected set { key = value; }
        }

        /// <summary>
        /// Gets or sets the title of the control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Title
        {
            get { return title; }
            set
            {
                // String comparison is by value; the old value is captured before overwriting so
                // the event carries both.
                if (title != value)
                {
                    var oldValue = title;
                    title = value;
                    FireTitleChanged(oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the description of the control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Description
        {
            get { return description; }
            set
            {
                if (description != value)
                {
                    var oldValue = description;
                    description = value;
                    FireDescriptionChanged(oldValue, value);
                }
            }
        }

        #endregion

        #region Constructor

        public BackendUserControl()
        {
            // Goes through SetVisibleCore, so the field turns true and VisibleChanged fires,
            // though nothing can be subscribed yet.
            InitializeComponent();
            ((IBackendItem)this).Visible = true;
            // Example: a derived class in namespace A named B gets the key "A.B".
            key = GetType().FullName;
        }

        public BackendUserControl(string key)
        {
            InitializeComponent();
            ((IBackendItem)this).Visible = true;
            this.key = key;
        }
        #endregion

        #region Protected Methods

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // After reparenting, Control.Visible can read differently from the recorded request
            // because it depends on the parents; reassigning the recorded value restores the
            // request.
            if (Visible != visible)
                Visible = visible;
        }

        protected override void SetVisibleCore(bool value)
        {
            // The custom event fires only when the requested value changes and before the base
            // call, while the base is always called.
            if (visible != value)
            {
                visible = value;
                OnVisibleChanged();
            }
            base.SetVisibleCore(value);
        }

        /// <summary>
        /// Fires <see cref="TitleChanged"/> event
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        protected virtual void FireTitleChanged(string oldValue, string newValue)
        {
            // From a non-UI thread, Invoke re-enters this method on the UI thread and blocks the
            // caller until handlers finish; the return prevents a second raise.
            if (InvokeRequired)
            {
                Invoke(new FireChangeDelegate(FireTitleChanged), new object[] { oldValue, newValue });
                return;
            }

            OnTitleChanged(oldValue, newValue);
        }

        /// <summary>
        /// Fires <see cref="DescriptionChanged"/> event
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        protected virtual void FireDescriptionChanged(string oldValue, string newValue)
        {
            // Same marshalling as FireTitleChanged, applied to description changes.
            if (InvokeRequired)
            {
                Invoke(new FireChangeDelegate(FireDescriptionChanged), new object[] { oldValue, newValue });
                return;
            }

            OnDescriptionChanged(oldValue, newValue);
        }

        protected virtual void OnTitleChanged(string oldValue, string newValue)
        {
            if (TitleChanged != null)
                TitleChanged(this, new TitleChangedEventArgs(oldValue, newValue));
        }

        protected virtual void OnDescriptionChanged(string oldValue, string newValue)
        {
            if (DescriptionChanged != null)
                DescriptionChanged(this, new DescriptionChangedEventArgs(oldValue, newValue));
        }

        /// <summary>
        /// Raises this class's own VisibleChanged, which is separate from the base
        /// Control.VisibleChanged notification.
        /// </summary>
        protected virtual void OnVisibleChanged()
        {
            if (VisibleChanged != null)
                VisibleChanged(this, EventArgs.Empty);
        }

        protected virtual void OnImageChanged()
        {
            if (ImageChanged != null)
                ImageChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Disposes the designer container before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        /// <summary>
        /// Matches the signature of FireTitleChanged and FireDescriptionChanged so either can be
        /// passed to Invoke.
        /// </summary>
        private delegate void FireChangeDelegate(string oldValue, string newValue);

        #endregion

        #region IBackendItem Members

        /// <summary>
        /// Reads return Control.Visible, which depends on the parents; writes go through
        /// SetVisibleCore and the recorded field.
        /// </summary>
        bool IBackendItem.Visible
        {
            get { return Visible; }
            set { Visible = value; }
        }
        #endregion
    }
}
