using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.Project.Design;
using Obnevio.Project.Feedback;

namespace Obnevio.Project
{
    /// <summary>
    /// A command of the application: an id, its texts, image and key, its state (enabled,
    /// visible, checked) and the handlers that run when it is clicked or asked to update its
    /// state. Menu items and toolbar buttons show a command and click it.
    /// </summary>
    public class Command : IDisposable
    {
        private string id = string.Empty;
        private string displayName;
        private string description;
        private string text;
        private bool enabled = true;
        private bool visible = true;
        private bool isChecked;
        private Keys key = Keys.None;
        private Icon iconFile;
        private readonly MetadataItemCollection metadata = new MetadataItemCollection();

        /// <summary>
        /// Raised when the command is clicked.
        /// </summary>
        public event CommandClickHandler Clicked;

        /// <summary>
        /// Raised when a menu or toolbar asks the command to bring its state up to date.
        /// </summary>
        public event CommandUpdateHandler Update;

        /// <summary>
        /// Raised when a text, the image, the key or the state of the command changes.
        /// </summary>
        public event EventHandler Changed;

        public event CommandEventHandler Disposed;

        public string ID
        {
            get { return id; }
            set { id = value ?? string.Empty; }
        }

        public string DisplayName
        {
            get { return string.IsNullOrEmpty(displayName) ? id : displayName; }
            set { SetField(ref displayName, value); }
        }

        public string Description
        {
            get { return description; }
            set { SetField(ref description, value); }
        }

        /// <summary>
        /// The text shown on a menu item or button, with its mnemonic; DisplayName when empty.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { SetField(ref text, value); }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { SetField(ref enabled, value); }
        }

        public bool Visible
        {
            get { return visible; }
            set { SetField(ref visible, value); }
        }

        public bool Checked
        {
            get { return isChecked; }
            set { SetField(ref isChecked, value); }
        }

        /// <summary>
        /// The shortcut key shown beside the command.
        /// </summary>
        public Keys Key
        {
            get { return key; }
            set { SetField(ref key, value); }
        }

        /// <summary>
        /// The rank a menu or toolbar places the command at when it has none of its own.
        /// </summary>
        public int SuggestedRank { get; set; }

        /// <summary>
        /// The icon of the command.
        /// </summary>
        public Icon IconFile
        {
            get { return iconFile; }
            set { SetField(ref iconFile, value); }
        }

        /// <summary>
        /// Values that group the command (for example the shortcut dialog's categories).
        /// </summary>
        public MetadataItemCollection Metadata
        {
            get { return metadata; }
        }

        /// <summary>
        /// The name the command is listed under (its DisplayName).
        /// </summary>
        public string Name
        {
            get { return DisplayName; }
        }

        /// <summary>
        /// The command's small (16 pixel) image; null when it has no icon.
        /// </summary>
        public Image Icon
        {
            get { return GetCommandImage(16); }
        }

        /// <summary>
        /// Adds a value that groups the command (a category name, an item type).
        /// </summary>
        public void AddMetadata(string value)
        {
            metadata.Add(new MetadataItem(value));
        }

        public void AddMetadata(object value)
        {
            metadata.Add(value);
        }

        public bool HasMetadata(object value)

        {
            return metadata.Contains(value);
        }

        /// <summary>
        /// The command's image at the size (16 or 32); null when it has no icon.
        /// </summary>
        public Image GetCommandImage(int size)
        {
            if (iconFile == null)
            {
                return null;
            }
            using (Icon sized = new Icon(iconFile, size, size))
            {
                return sized.ToBitmap();
            }
        }

        /// <summary>
        /// Runs the click handlers of the command and records the click.
        /// </summary>
        public void Click(object sender, object userData = null, CommandSource source = CommandSource.Unknown, Point clickLocation = default(Point))
        {
            CommandTracker.RecordCommand(id, source.ToString(), null);
            CommandClickHandler handler = Clicked;
            if (handler != null)
            {
                CommandClickedArgs args = new CommandClickedArgs(this, userData);
                args.EventContext = new CommandContext(source);
                handler(sender, args);
            }
        }

        /// <summary>
        /// Asks the update handlers to bring the command's state up to date.
        /// </summary>
        public void RequestUpdate(object sender)
        {
            RequestUpdate(sender, null, CommandSource.Unknown);
        }

        public void RequestUpdate(object sender, object userData, CommandSource source)
        {
            CommandUpdateHandler handler = Update;
            if (handler != null)
            {
                CommandUpdateArgs args = new CommandUpdateArgs(this, userData);
                args.EventContext = new CommandContext(source);
                handler(sender, args);
            }
        }

        public void Dispose()
        {
            CommandEventHandler handler = Disposed;
            if (handler != null)
            {
                handler(this, this);
            }
        }

        public override string ToString()
        {
            return DisplayName;
        }

        private void SetField<T>(ref T field, T value)
        {
            if (!Equals(field, value))
            {
                field = value;
                EventHandler handler = Changed;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }
    }
}
