namespace Obnevio.UI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Represents an options group that contains pages.
    /// </summary>
    public class OptionsGroup
    {
        private string text;
        private string name;
        private IWin32Window parent;
        private Image image;
        private string description;

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionsGroup" /> class.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="image">The image.</param>
        public OptionsGroup(string text, Image image)
        {
            // Each instance gets a new GUID as its name, and nothing else assigns it. Groups with
            // the same text still have distinct names.
            this.name = System.Guid.NewGuid().ToString();
            this.text = text;
            this.image = image;
        }

        /// <summary>
        /// Event for when the group changes.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Gets or sets the options group parent.
        /// </summary>
        /// <value>
        /// The options group parent.
        /// </value>
        public IWin32Window OptionsGroupParent
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.parent; }
            set
            {
                // Compared by reference. Assigning the same window raises nothing.
                if (object.ReferenceEquals(this.parent, value) == false)
                {
                    this.parent = value;
                    // The parent and Text setters raise Changed before their specific hook, while
                    // the Image and Description setters raise it after.
                    this.OnChanged();
                    this.OnOptionsGroupParentChanged();
                }
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.name; }
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        public string Text
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.text; }
            set 
            {
                // Assignments take effect only while the current text is non-null. Those that do
                // raise Changed, then OnTextChanged, without comparing values.
                if (this.text != null)
                {
                    this.text = value;
                    this.OnChanged();
                    this.OnTextChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        /// <value>
        /// The image.
        /// </value>
        public Image Image
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.image; }
            set
            {
                // Compared by reference, so an equal but distinct image still counts as a change.
                // The old image is not disposed here.
                if (object.ReferenceEquals(this.image, value) == false)
                {
                    this.image = value;
                    this.OnImageChanged();
                    this.OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.description; }
            set 
            {
                if (this.description != value)
                {
                    this.description = value;
                    this.OnDescriptionChanged();
                    this.OnChanged();
                }
            }
        }

        /// <summary>
        /// Called when an option page group changes.
        /// </summary>
        protected virtual void OnChanged()
        {
            // Every property-specific change also passes through here, so subscribers to Changed
            // need not watch each property.
            if (this.Changed != null)
            {
                this.Changed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when [description changed].
        /// </summary>
        protected virtual void OnDescriptionChanged()
        {
        }

        /// <summary>
        /// Called when [image changed].
        /// </summary>
        protected virtual void OnImageChanged()
        {
        }

        /// <summary>
        /// Called when [name changed].
        /// </summary>
        protected virtual void OnNameChanged()
        {
        }

        /// <summary>
        /// Called when [text changed].
        /// </summary>
        protected virtual void OnTextChanged()
        {
        }

        /// <summary>
        /// Called when [options group parent changed].
        /// </summary>
        protected virtual void OnOptionsGroupParentChanged()
        {
        }
    }
}
