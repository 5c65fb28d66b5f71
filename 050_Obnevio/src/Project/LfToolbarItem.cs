using System;
using Obnevio.Project.Drawing;
using Obnevio.Project.Design;
using System.Windows.Forms;
using System.Drawing;
using Obnevio.Project.Tools;
using System.Xml;

namespace Obnevio.Project
{
    /// <summary>
    /// This class hold all the information about toolbar items. An item is either a button, a seperator, or drop down. 
    /// A drop down may or may not have menu items associated with it.
    /// </summary>
    public class LfToolbarItem
    {
        #region Methods

        #region Constructor

        /// <summary>
        /// Creates a new instance of the <see cref="LfToolbarItem"/> class.
        /// </summary>
        public LfToolbarItem()
        {
            // Separators get a placeholder command so that ID, Save and the getters have something
            // to read; ConstructSeparator relies on it to store the ID.
            CreateCommand();
            AttachCommand(command);

            itemType = LfToolbarItemType.Separator;
            isVisible = true;

            textAlignment = ContentAlignment.MiddleCenter;
        }
        /// <summary>
        /// Creates a new instance of the <see cref="LfToolbarItem"/> class.
        /// </summary>
        /// <param name="parent">Toolbar that this item belongs to.</param>
        public LfToolbarItem(LfToolbar parent)
        {
            // Same setup as the default constructor, with the owning toolbar recorded for icon
            // sizing.
            CreateCommand();
            AttachCommand(command);

            itemType = LfToolbarItemType.Separator;
            isVisible = true;

            this.parent = parent;

            textAlignment = ContentAlignment.MiddleCenter;
        }
        /// <summary>
        /// Creates a new instance of the <see cref="LfToolbarItem"/> class.
        /// </summary>
        /// <param name="command">Command represented by this item.</param>
        public LfToolbarItem(Command command)
        {
            this.command = command;
            AttachCommand(this.command);

            // A null command is allowed here; the item then keeps the defaults, hidden and rank 0.
            if (this.command != null)
            {
                isVisible = command.Visible;
                suggestedRank = command.SuggestedRank;
            }

            itemType = LfToolbarItemType.Button;

            textAlignment = ContentAlignment.MiddleCenter;
        }
        /// <summary>
        /// Creates a new instance of the <see cref="LfToolbarItem"/> class.
        /// </summary>
        /// <param name="command">Command represented by this item.</param>
        /// <param name="visible">True to show; False to hide.</param>
        public LfToolbarItem(Command command, bool visible)
        {
            this.command = command;
            AttachCommand(this.command);

            itemType = LfToolbarItemType.Button;
            isVisible = visible;

            // Unlike the single-argument constructor, this one requires a non-null command.
            this.suggestedRank = command.SuggestedRank;

            textAlignment = ContentAlignment.MiddleCenter;
        }
        #endregion

        /// <summary>
        /// Constructs a separator.
        /// </summary>
        /// <param name="id">ID of the separator as a string.</param>
        /// <returns>A new LfToolbarItem object representing a separator.</returns>
        public static LfToolbarItem ConstructSeparator(string id)
        {
            LfToolbarItem item = new LfToolbarItem();
            item.command.ID = id;
            return item;
        }
        /// <summary>
        /// Releases resources used by this item.
        /// </summary>
        public void Dispose()
        {
            // Listeners hear about disposal before the command subscriptions and the interface
            // item are released.
            NotifyDispose();

            // Only the command currently subscribed is detached; the base command was detached
            // when the context command took over.
            if (contextCommand != null)
            {
                DetachCommand(contextCommand);
                contextCommand = null;
            }
            else
            {
                DetachCommand(command);
            }
            if(InterfaceItem != null)
            {
                InterfaceItem.Dispose();
                InterfaceItem = null;
            }
        }
        /// <summary>
        /// Click notification.
        /// </summary>
        public virtual void Click()
        {
            // Drop-downs show their menu rather than running a command.
            if (ItemType != LfToolbarItemType.DropDown)
            {
                if (contextCommand != null)
                {
                    contextCommand.Click(this, this.Tag, CommandSource.Toolbar);
                }
                else if (command != null)
                {
                    command.Click(this, this.Tag, CommandSource.Toolbar);
                }
            }
        }
        /// <summary>
        /// Update state of the item.
        /// </summary>
        public virtual void Update()
        {

            if (command != null)
            {
                // The active command is looked up by this item's own command ID, so an item whose
                // command was disposed (command is null) stops following the context.
                Command activeCommand = BaseProject.CommandManager.GetActiveCommand(command.ID);
                    // Subscriptions move only when the active command differs from the one already
                    // followed, so repeated updates do not stack handlers.
                    if (activeCommand != contextCommand)
                    {
                        // A null result, or the item's own command, means no context override
                        // applies; fall back to the base command.
                        if ((activeCommand == null) || (activeCommand == command))
                        {
                            if (contextCommand != null)
                            {
                                DetachCommand(contextCommand);
                                contextCommand = null;
                                // Re-subscribing to the base command is required because switching
                                // to a context command detached it.
                                AttachCommand(command);

                                // Reverting to the base command changes name, icon and state, so
                                // the toolbar must redraw.
                                isChanged = true;
                            }
                        }
                        else
                        {
                            // Exactly one command is subscribed at a time: the context command if
                            // set, otherwise the base command.
                            if (contextCommand != null)
                            {
                                DetachCommand(contextCommand);
                            }
                            else
                            {
                                DetachCommand(command);
                            }
                            contextCommand = activeCommand;
                            AttachCommand(contextCommand);
                            isChanged = true;
                        }
                    }

                    // The update request goes to whichever command currently drives the item,
                    // letting that command refresh enabled, checked and visible state.
                    if (contextCommand != null)
                    {
                        contextCommand.RequestUpdate(this, Tag, CommandSource.Toolbar);
                    }
                    else
                    {
                        command.RequestUpdate(this, Tag, CommandSource.Toolbar);
                    }

                    // isChanged may also have been set earlier by Changed events, property setters
                    // or the revert above; one dirty notification covers them all.
                    if (isChanged)
                    {
                        NotifyDirty();
                    }
                    // Cleared unconditionally so the next Update reports only changes made after
                    // this one.
                    isChanged = false;
            }
        }
        /// <summary>
        /// Saves information about this item into the provided <paramref name="writer"/>.
        /// </summary>
        /// <param name="writer">XmlWriter object to save the data to.</param>
        public virtual void Save(XmlWriter writer)
        {
            // Items without a command are not saved, as there is no ID to restore them by.
            if (command != null)
            {
                writer.WriteStartElement("ToolbarItem");
                writer.WriteAttributeString("Command", command.ID);
                // Written in lower case, e.g. "true"; bool.Parse in Load accepts either case.
                writer.WriteAttributeString("Visible", this.Visible.ToString().ToLowerInvariant());
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Loads information about this item from the provided <paramref name="reader"/>.
        /// </summary>
        /// <param name="reader">XmlReader object to load the data from.</param>
        public virtual void Load(XmlReader reader)
        {
            // bool.Parse throws when the Visible attribute is missing or not a boolean.
            bool saveVisible = bool.Parse(reader.GetAttribute("Visible"));
            // Goes through the property so a change marks the item dirty and raises
            // VisibleChanged.
            this.Visible = saveVisible;


        }

        protected virtual void CreateCommand()
        {
            command = new Command();
        }
        protected virtual void AttachCommand(Command command)
        {
            if (command != null)
            {
                command.Disposed += HandleCommandDisposed;
                command.Changed += HandleCommandChanged;
            }
        }
        protected virtual void DetachCommand(Command command)
        {
            if (command != null)
            {
                command.Disposed -= HandleCommandDisposed;
                command.Changed -= HandleCommandChanged;
            }
        }

        /// <summary>
        /// Notify Visible changed.
        /// </summary>
        protected virtual void NotifyVisibleChanged()
        {
            if (InterfaceItem != null)
            {
                // Events are raised on the thread that owns the tool strip, re-entering this
                // method through Invoke when called from another thread.
                ToolStrip strip = InterfaceItem.GetCurrentParent();
                if (strip != null)
                {
                    // With no interface item or no parent strip yet, the event is raised on the
                    // calling thread.
                    if (strip.InvokeRequired == true)
                    {
                        strip.Invoke(new VoidDelegate(NotifyVisibleChanged));
                        return;
                    }
                }
            }

            if (VisibleChanged != null)
            {
                VisibleChanged(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Notify dirty.
        /// </summary>
        protected void NotifyDirty()
        {
            if (InterfaceItem != null)
            {
                ToolStrip strip = InterfaceItem.GetCurrentParent();
                if (strip != null)
                {
                    if (strip.InvokeRequired == true)
                    {
                        strip.Invoke(new VoidDelegate(NotifyDirty));
                        return;
                    }
                }
            }

            if (OnDirty != null)
            {
                OnDirty(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Notify dirty. 
        /// Raise <see cref="OnDirty"/>.
        /// </summary>
        public void RaiseOnDirty()
        {
            NotifyDirty();
        }
        /// <summary>
        /// Notify Dispose.
        /// </summary>
        protected void NotifyDispose()
        {
            // Raised synchronously on the caller's thread, unlike the visible and dirty
            // notifications.
            if (OnDispose != null)
            {
                OnDispose(this, EventArgs.Empty);
            }
        }

        #region Event Processing

        void HandleCommandChanged(object sender, EventArgs e)
        {
            isChanged = true;
        }
        /// <summary>
        /// Drops the reference to a disposed command so the getters fall back to the remaining
        /// command or the defaults.
        /// </summary>
        void HandleCommandDisposed(object source, Command e)
        {
            if (contextCommand == e)
            {
                DetachCommand(e);
                contextCommand = null;
            }
            else if (e == command)
            {
                DetachCommand(command);
                command = null;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when the <see cref="Visible"/> property has changed.
        /// </summary>
        public event EventHandler VisibleChanged;

        /// <summary>
        /// Occurs when the item settings have changed.
        /// </summary>
        public event EventHandler OnDirty;

        /// <summary>
        /// Occurs when this item is being released.
        /// </summary>
        public event EventHandler OnDispose;

        #endregion

        #endregion

        #region Public Properties

        public static ResourceImage DefaultIcon
        {
            get
            {
                return defaultIcon;
            }
        }

        /// <summary>
        /// Gets or sets the name of this item.
        /// </summary>
        public string Name
        {
            get
            {
                if (contextCommand != null)
                {
                    return contextCommand.DisplayName;
                }

                if (command != null)
                {
                    return command.DisplayName;
                }

                return string.Empty;
            }
            set 
            {
                if (contextCommand != null)
                {
                    contextCommand.DisplayName = value;
                }
                else if (command != null)
                {
                    command.DisplayName = value;
                }
            }
        }
        /// <summary>
        /// Gets the icon for this item.
        /// </summary>
        public virtual Image Icon
        {
            get 
            {
                if (contextCommand != null)
                {
                    int size = 16;

                    if (parent != null)
                    {
                        // Icons are 32 pixels on a large-icon toolbar and 16 otherwise, including
                        // when no toolbar is set.
                        size = parent.LargeIcon ? 32 : 16;
                    }

                    return contextCommand.GetCommandImage(size);
                }

                if (command != null)
                {
                    int size = 16;

                    if (parent != null)
                    {
                        size = parent.LargeIcon ? 32 : 16;
                    }

                    return command.GetCommandImage(size);
                }

                // Reached only when no command is left; status labels show no fallback icon.
                if (ItemType != LfToolbarItemType.StatusLabel && DefaultIcon != null && DefaultIcon.Image != null)
                {
                    if (parent == null)
                    {
                        // DefaultIcon is shared by all items, so its size is set on every read to
                        // match this item's toolbar.
                        DefaultIcon.Size = 16;
                    }
                    else
                    {
                        DefaultIcon.Size = parent.LargeIcon ? 32 : 16;
                    }

                    return DefaultIcon.Image;
                }

                return null;
            }
        }
        /// <summary>
        /// Gets the tooltip for this item.
        /// </summary>
        public virtual string Tooltip
        {
            get
            {
                string message = string.Empty;

                if (contextCommand != null)
                {
                    message = string.IsNullOrEmpty(contextCommand.Description) ? contextCommand.DisplayName : contextCommand.Description;
                }
                else if (command != null)
                {
                    message = string.IsNullOrEmpty(command.Description) ? command.DisplayName : command.Description;
                }

                // Guards against a null display name so the string calls below do not throw.
                if (string.IsNullOrEmpty(message))
                {
                    message = string.Empty;
                }

                // Removes the mnemonic marker, e.g. "&Open" becomes "Open".
                message = message.Replace("&", string.Empty);

                // A trailing ellipsis is dropped, so "Save As" plus the ellipsis shows as "Save
                // As".
                if (message.EndsWith(Resource.Ellipsis))
                {
                    message = message.Substring(0, message.Length - Resource.Ellipsis.Length);
                }


                return message;
            }
        }
        /// <summary>
        /// Gets or sets the suggested rank for this item. 
        /// The <see cref="LfToolbar"/> is supposed to use this rank, but it may possibly choose not to use it.
        /// </summary>
        public int Rank
        {
            get
            {
                return suggestedRank;
            }
            set
            {
                // Only a real change marks the item dirty; the toolbar is told at the next Update.
                if (suggestedRank != value)
                {
                    suggestedRank = value;
                    isChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets the shortcut key for this item if one is assigned.
        /// </summary>
        public Keys ShortcutKey
        {
            get
            {
                if (contextCommand != null)
                {
                    return contextCommand.Key;
                }

                if (command != null)
                {
                    return command.Key;
                }

                return Keys.None;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether a control is enabled.
        /// </summary>
        public virtual bool Enabled
        {
            get 
            {
                if (contextCommand != null)
                {
                    return contextCommand.Enabled;
                }

                if (command != null)
                {
                    return command.Enabled;
                }

                return false;
            }
            set
            {
                if (contextCommand != null)
                {
                    contextCommand.Enabled = value;
                }
                else if (command != null)
                {
                    command.Enabled = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this item is visible.
        /// </summary>
        public bool Visible
        {
            get 
            {
                // A hidden command hides the item whatever isVisible says; the setter only changes
                // the item's own flag.
                if (contextCommand != null && !contextCommand.Visible)
                {
                    return false;
                }
                else if (command != null && !command.Visible)
                {
                    return false;
                }

                return isVisible;
            }
            set
            {
                // Compares against the stored flag, not the getter, so hiding via the command does
                // not block setting the flag.
                if (isVisible != value)
                {
                    isVisible = value;
                    isChanged = true;

                    NotifyVisibleChanged();
                }
            }
        }

        /// <summary>
        /// Gets the effective visibility of this item.
        /// </summary>
        public bool IsVisibleEffective
        {
            // Both the item's own visibility and the user's authorization must allow it.
            get { return Visible && IsUserVisible; }
        }

        /// <summary>
        /// Is this item visible to the user? is the plug-in authorized.
        /// </summary>
        public bool IsUserVisible
        {
            get
            {
                return isUserVisible;
            }
            set
            {
                if (isUserVisible != value)
                {
                    isUserVisible = value;
                    isChanged = true;
                    NotifyVisibleChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this item is checked.
        /// </summary>
        public bool Checked
        {
            get 
            {
                if (contextCommand != null)
                {
                    return contextCommand.Checked;
                }

                if (command != null)
                {
                    return command.Checked;
                }

                return false;
            }
            set
            {
                if (contextCommand != null)
                {
                    contextCommand.Checked = value;
                }
                else if (command != null)
                {
                    // With no context command the base command is used, as in the other setters.
                    command.Checked = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the linked item to this one.
        /// </summary>
        public LfToolbarItem LinkedItem
        {
            get
            {
                // Held weakly so a link does not keep the other item alive; a collected item reads
                // as null.
                if ((linkedItem != null) && (linkedItem.IsAlive == true))
                {
                    return (LfToolbarItem)linkedItem.Target;
                }

                return null;
            }
            set
            {
                if (value != null)
                {
                    linkedItem = new WeakReference(value);
                }
                else
                {
                    linkedItem = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets a user-defined object.
        /// </summary>
        public virtual object Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }
        /// <summary>
        /// Gets or sets the type of item that this instance is.
        /// </summary>
        public LfToolbarItemType ItemType
        {
            get 
            {
                return itemType;
            }
            set
            {
                itemType = value;
            }
        }
        /// <summary>
        /// Gets or sets the menu that is show when this item is clicked.
        /// </summary>
        public LfMenu Menu  
        {
            get 
            {
                return menu;
            }
            set
            {
                menu = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance has something changed about it.
        /// </summary>
        public bool Dirty
        {
            get
            {
                return isChanged;
            }
            set
            {
                bool old = isChanged;

                isChanged = value;

                // Notifies only on a false-to-true transition, so repeated sets raise one event.
                if ((old == false) && (isChanged == true))
                {
                    NotifyDirty();
                }
            }
        }
        /// <summary>
        /// Gets or sets the command that this item is associated with.
        /// </summary>
        public Command Command
        {
            get
            {
                return command;
            }
            set
            {
                // Moves the event subscriptions with the command so the old one no longer marks
                // this item changed.
                DetachCommand(command);
                command = value;
                AttachCommand(command);
            }
        }
        /// <summary>
        /// Gets or sets the Toolbar that this item belongs to.
        /// </summary>
        public LfToolbar Toolbar
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the text of the item is displayed on the right of the icon.
        /// </summary>
        public bool ShowTextOnRight
        {
            get
            {
                return showTextOnRight;
            }
            set
            {
                if (showTextOnRight != value)
                {
                    showTextOnRight = value;
                    NotifyDirty();
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the text of the item is displayed.
        /// </summary>
        public bool ShowText
        {
            get
            {
                return showText;
            }
            set
            {
                if (showText != value)
                {
                    showText = value;
                    NotifyDirty();
                }
            }
        }
        /// <summary>
        /// Gets or sets the text alignment.
        /// </summary>
        public ContentAlignment TextAlignment
        {
            get
            {
                return textAlignment;
            }
            set
            {
                if (textAlignment != value)
                {
                    textAlignment = value;
                    NotifyDirty();
                }
            }
        }
        /// <summary>
        /// Gets or sets the text displayed next to the icon.
        /// </summary>
        public string Text
        {
            get
            {
                if (contextCommand != null)
                {
                    return contextCommand.Text;
                }

                if (command != null)
                {
                    return command.Text;
                }

                // The local text is used only when no command exists, which is how labels built
                // without a command keep their text.
                return text;
            }
            set
            {
                if (contextCommand != null)
                {
                    contextCommand.Text = value;
                }
                else if (command != null)
                {
                    command.Text = value;
                }
                else
                {
                    text = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the side of the toolbar that the item will be positioned on.
        /// </summary>
        public ToolStripItemAlignment Alignment
        {
            get
            {
                return alignment;
            }
            set
            {
                alignment = value;
            }
        }
        /// <summary>
        /// Gets assoicated <see cref="ToolStripItem"/> control. If not existed, return Null.
        /// </summary>
        internal ToolStripItem InterfaceItem
        {
            get
            {
                // Held weakly so the item does not keep a discarded ToolStripItem alive; a
                // collected control reads as null.
                if ((interfaceItem != null) && (interfaceItem.IsAlive == true))
                {
                    return (ToolStripItem)interfaceItem.Target;
                }

                return null;
            }
            set
            {
                if (value != null)
                {
                    interfaceItem = new WeakReference(value);
                }
                else
                {
                    interfaceItem = null;
                }
            }
        }
        #endregion

        #region Internal Variables

        private object tag;
        /// <summary>
        /// Shared by every toolbar item; its Size is changed on each Icon read.
        /// </summary>
        private static ResourceImage defaultIcon = new ResourceImage();
        private Command command;
        private Command contextCommand;
        private LfToolbar parent;
        private WeakReference interfaceItem;
        private LfMenu menu;
        private bool isChanged;
        private bool isVisible;
        private int suggestedRank;
        private LfToolbarItemType itemType;
        private bool showTextOnRight;
        private bool showText;
        private ContentAlignment textAlignment;

        /// <summary>
        /// Starts true so items are shown until authorization says otherwise.
        /// </summary>
        private bool isUserVisible = true;
        private string text;
        private ToolStripItemAlignment alignment;

        private WeakReference linkedItem;

        #endregion

    }
}
