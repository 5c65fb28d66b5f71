using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// A window hosted by the main form: a tabbed document or a tool window around one
    /// control, whose title and description follow the control's Text and Name.
    /// </summary>
    public abstract class BackendItemBase : IBackendItem
    {
        /// <summary>
        /// Protected so subclasses can set it; IsTabbedDocument is virtual as well.
        /// </summary>
        protected bool m_IsTabbed;
        private readonly Control control;
        private string description;
        private bool visible = true;

        public event TitleChangedEventHandler TitleChanged;

        public event DescriptionChangedEventHandler DescriptionChanged;

        public event EventHandler VisibleChanged;

        /// <summary>
        /// The control must not be null: Title, Control and Key all read it.
        /// </summary>
        protected BackendItemBase(Control control)
        {
            this.control = control;
        }

        /// <summary>
        /// The one-argument constructor leaves the item visible and not tabbed.
        /// </summary>
        protected BackendItemBase(Control control, bool isTabbed, bool visible)
            : this(control)
        {
            m_IsTabbed = isTabbed;
            this.visible = visible;
        }

        public string Title
        {
            get { return control.Text; }
            set
            {
                // The event is raised only on a real change, after the control's Text is updated,
                // with the old and new titles.
                if (control.Text != value)
                {
                    string previous = control.Text;
                    control.Text = value;
                    if (TitleChanged != null)
                    {
                        TitleChanged(this, new TitleChangedEventArgs(previous, value));
                    }
                }
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                if (description != value)
                {
                    string previous = description;
                    description = value;
                    if (DescriptionChanged != null)
                    {
                        DescriptionChanged(this, new DescriptionChangedEventArgs(previous, value));
                    }
                }
            }
        }

        public virtual Image Image
        {
            // No icon unless a subclass supplies one.
            get { return null; }
        }

        public virtual bool IsTabbedDocument
        {
            get { return m_IsTabbed; }
        }

        /// <summary>
        /// This only records the flag and raises VisibleChanged; the control's own Visible is not
        /// touched here.
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible != value)
                {
                    visible = value;
                    if (VisibleChanged != null)
                    {
                        VisibleChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public Control Control
        {
            get { return control; }
        }

        public string Key
        {
            get { return control.Name; }
        }
    }
}
