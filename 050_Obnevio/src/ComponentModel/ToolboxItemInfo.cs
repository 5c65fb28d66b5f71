namespace Obnevio.ComponentModel
{
    using System.Drawing;

    /// <summary>Class to use for custom ToolItems</summary>
    public class ToolboxItemInfo
    {
        /// <summary>Private Name variable.</summary>
        private string name;

        /// <summary>Private Category variable.</summary>
        private string category;

        /// <summary>Private Key variable.</summary>
        private string key;

        /// <summary>Private Description variable.</summary>
        private string description;

        /// <summary>Private Image variable.</summary>
        private Image image;

        /// <summary>Private Data variable.</summary>
        private object data;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolboxItemInfo" /> class.
        /// </summary>
        /// <param name="name">The name to display in the popup.</param>
        /// <param name="category">The category to assign this button to.</param>
        /// <param name="key">The key to use for identifying this button.</param>
        /// <param name="description">The description to display in the status bar.</param>
        /// <param name="image">The image to use on the button.</param>
        /// <param name="data">The data object to associate with the button.</param>
        public ToolboxItemInfo( string name, string category, string key, string description, Image image, object data )
        {
            // Every field is stored as given, with no check for null.
            this.name = name;
            this.category = category;
            this.key = key;
            this.description = description;
            this.image = image;
            this.data = data;
        }

        /// <summary>
        /// Gets or sets the displayed name.
        /// </summary>
        /// <value>
        /// The displayed name.
        /// </value>
        public string Name
        {
            // Name is the text shown in the popup.
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Gets or sets the category this icon is under.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public string Category
        {
            // Category groups the button with others of the same category.
            get { return this.category; }
            set { this.category = value; }
        }

        /// <summary>
        /// Gets or sets the key used to identify this icon.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public string Key
        {
            // Key identifies the button, so two items should not share one.
            get { return this.key; }
            set { this.key = value; }
        }

        /// <summary>
        /// Gets or sets the description displayed in the status bar.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            // Description is shown in the status bar.
            get { return this.description; }
            set { this.description = value; }
        }

        /// <summary>
        /// Gets or sets the image used to display the button.
        /// </summary>
        /// <value>
        /// The image.
        /// </value>
        public Image Image
        {
            // The image is stored by reference and is not copied or disposed here.
            get { return this.image; }
            set { this.image = value; }
        }

        /// <summary>
        /// Gets or sets the data value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public object Data
        {
            // Data is an arbitrary payload handed back with the button.
            get { return this.data; }
            set { this.data = value; }
        }
    }
}
