namespace Obnevio.Project
{
    using EventArgs = Obnevio.EventArgs<Obnevio.Project.LfMenuItem>;

    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Diagnostics;


    using System.Xml;
    using System.Xml.Serialization;
    using Obnevio.Project;
    using Obnevio.Project.Design;
    
    /// <summary>
    /// This class wraps the LfCommand from BaseCommands, LfChoices or LfComboChoices
    /// with additional properties so it can be used as a menu in a user interface.
    /// </summary>
    public class LfMenuItem : IDisposable, IXmlSerializable
    {
        /// <summary>this whole object shouldn't be here, it's just a remnent</summary>
        private object actualItem = null;

        /// <summary>used to determine if images need mirrored on RightToLeft locations</summary>
        private bool rightToLeftAutoMirrorImage;

        /// <summary>for when a short version of the command's description can be shown as a tool-tip</summary>
        private bool autoShowToolTipInStatus;

        // the type of the menu item (determines how this menu item is displayed
        private LfMenuItemType menuItemType;

        // the command associated with this menu item, null only when a separator
        private Command command;

        // this flag is raised when any properties of this menu item have changed and it needs to be IProcessed
        private bool isDirty = false;

        // if this is a menu of options, then store it here
        private LfMenu subMenu;

        // this item's rank, (used to sort the menu items)
        private int itemRank;

        // if this item belongs to some context menu, store a reference to it.
        private object contextItem;

        // this are the properties that this menu item wraps around
        private string text;
        /// <summary>
        /// This is only the local part of visibility. The Visible getter also checks the commands.
        /// </summary>
        private bool isVisible = true;
        private object tag;
        private Image customImage;

        /// <summary>
        /// use this to determine which skin the object that was passed is for
        /// </summary>
        private Command contextCommand = null;

        // property store for UpdateContext
        private bool updateContext = true;
        private bool autoCallDoEvents = true;
        /// <summary>
        /// Shared by every menu item in the process.
        /// </summary>
        private static bool globalAutoCallDoEvents = true;

        /// <summary>
        /// Initializes a new instance of the LfMenuItem.
        /// </summary>
        public LfMenuItem()
        {
            // Even a separator gets a non-null blank command here. CreateDynamicMenuItem depends
            // on this when it writes Name, IconFile and ID straight into Command.
            command = new Command();
            menuItemType = LfMenuItemType.Separator;
            // Attaching copies the command's SuggestedRank into Rank. Any rank set before this is
            // overwritten.
            AttachCommand(command);
        }

        /// <summary>
        /// Initializes a new instance of the LfMenuItem.
        /// </summary>
        /// <param name="command">The command to attach to this menu item.</param>
        public LfMenuItem(Command command)
        {
            this.command = command;

            // A null command is accepted. Attach ignores it, and the getters fall back to empty or
            // default values.
            AttachCommand(this.command);

            menuItemType = LfMenuItemType.Button;
        }

        /// <summary>
        /// Initializes a new instance of the LfMenuItem.
        /// </summary>
        /// <param name="command">The command to attach to this menu item.</param>
        /// <param name="context">The context for this specific item.</param>
        /// <param name="text">The title of the menu.</param>
        public LfMenuItem(Command command, object context, string text)
        {
            this.command = command;

            AttachCommand(this.command);

            menuItemType = LfMenuItemType.Choice;

            contextItem = context;
            if (context != null)
            {
                // An item created with a context does not look up a different command for the
                // current context.
                updateContext = false;
            }

            this.text = text;
        }

        /// <summary>
        /// This is sent when this object is notified that and of it's properties have changed.
        /// </summary>
        public event EventHandler DirtyChanged;

        /// <summary>
        /// This is sent when this object is notified that it's targeted command has been disposed.
        /// </summary>
        public event EventHandler Disposed;

        /// <summary>
        /// This is sent when this object is notified that the value of the Visible property has changed.
        /// </summary>
        public event EventHandler VisibleChanged;

        /// <summary>
        /// Set this to determine type of the menu item.
        /// </summary>
        public LfMenuItemType ItemType
        {
            [DebuggerStepThrough]
            get
            {
                return menuItemType;
            }
            [DebuggerStepThrough]
            set
            {
                menuItemType = value;
            }
        }

        /// <summary>
        /// Get/Set the title of the menu item.
        /// </summary>
        public string Text
        {
            get
            {
                // Only null falls back to Name. An empty string is returned as is, while Name
                // skips an empty text.
                if (text == null)
                {
                    return Name;
                }
                else
                {
                    return text;
                }
            }
            set
            {
                text = value;
            }
        }

        /// <summary>
        /// Get/Set a general purpose data object, similar to the Control.Tag property
        /// </summary>
        public object Tag
        {
            [DebuggerStepThrough]
            get
            {
                return tag;
            }
            [DebuggerStepThrough]
            set
            {
                tag = value;
            }
        }

        /// <summary>
        /// Get/Set the sub-menu asscotiated with this menu item, can use instead of a command.
        /// </summary>
        public LfMenu Menu
        {
            [DebuggerStepThrough]
            get
            {
                return subMenu;
            }
            [DebuggerStepThrough]
            set
            {
                subMenu = value;
            }
        }

        /// <summary>
        /// Determins if the internal data needs to be updated.
        /// </summary>
        public bool Dirty
        {
            [DebuggerStepThrough]
            get
            {
                return isDirty;
            }
            set
            {
                // DirtyChanged is raised only on a false-to-true change made through this setter.
                // Rank, Visible, command changes and Update set the field directly and raise
                // nothing.
                if (isDirty != value)
                {
                    isDirty = value;

                    if (isDirty)
                    {
                        NotifyDirty();
                    }
                }
            }
        }

        /// <summary>
        /// Determins if the menu item will call Application.DoEvents() before raising its corresponding event e.g., Click.
        /// This may be overridden with the GlobalAutoCallDoEvents property.
        /// </summary>
        public bool AutoCallDoEvents
        {
            [DebuggerStepThrough]
            get
            {
                return autoCallDoEvents;
            }
            [DebuggerStepThrough]
            set
            {
                autoCallDoEvents = value;
            }
        }

        /// <summary>
        /// Determines if the menu item will call Application.DoEvents() before raising its corresponding event e.g., Click.
        /// This setting overrides whatever is set in AutoCallDoEvents.
        /// </summary>
        public static bool GlobalAutoCallDoEvents
        {
            [DebuggerStepThrough]
            get
            {
                return globalAutoCallDoEvents;
            }
            [DebuggerStepThrough]
            set
            {
                globalAutoCallDoEvents = value;
            }
        }

        /// <summary>
        /// Gets the ID of the command object.
        /// </summary>
        public string ID
        {
            get
            {
                return command != null ? command.ID : string.Empty;
            }
        }

        /// <summary>
        /// Gets/Sets the display name of the command object.
        /// </summary>
        public string Name
        {
            get
            {
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }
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
                // Choice items and command-less items keep their own text. For any other item, the
                // name is written into the shared command and changes every item that uses it.
                if (menuItemType == LfMenuItemType.Choice || command == null)
                {
                    text = value;
                }
                else if (contextCommand != null)
                {
                    contextCommand.DisplayName = value;
                }
                else
                {
                    command.DisplayName = value;
                }
            }
        }

        /// <summary>
        /// Gets the icon associated with the associated command.
        /// </summary>
        public Image Icon
        {
            get
            {
                if (customImage != null)
                {
                    return customImage;
                }
                if (contextCommand != null)
                {
                    // Command images are always requested at 16 pixels. CustomImage, if set, takes
                    // priority.
                    return contextCommand.GetCommandImage(16);
                }
                if (command != null)
                {
                    return command.GetCommandImage(16);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets/Sets the icon associated with the command.
        /// </summary>
        public Image CustomImage
        {
            get
            {
                return customImage;
            }
            set
            {
                customImage = value;
            }
        }

        /// <summary>
        /// Gets/Sets the tooltip associated with the command.
        /// </summary>
        public string Tooltip
        {
            get
            {
                if (contextCommand != null)
                {
                    return contextCommand.Description;
                }
                if (command != null)
                {
                    return command.Description;
                }
                return string.Empty;
            }
            set
            {
                if (contextCommand != null)
                {
                    contextCommand.Description = value;
                }
                else if (command != null)
                {
                    command.Description = value;
                }
            }
        }

        /// <summary>
        /// Get's/Sets the rank of the command.
        /// </summary>
        public int Rank
        {
            [DebuggerStepThrough]
            get
            {
                return itemRank;
            }
            set
            {
                if (itemRank != value)
                {
                    itemRank = value;
                    // Dirty is flagged without raising DirtyChanged.
                    isDirty = true;
                }
            }
        }

        /// <summary>
        /// Gets the key associated with the command.
        /// </summary>
        public System.Windows.Forms.Keys ShortcutKey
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
                return System.Windows.Forms.Keys.None;
            }
        }

        /// <summary>
        /// Gets/Sets if the associated command is enabled.
        /// </summary>
        public bool Enabled
        {
            get
            {
                if (contextCommand != null)
                {
                    return contextCommand.Enabled;
                }
                return (command != null) ? command.Enabled : false;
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
        /// Gets/Sets if the associated command is visible.
        /// </summary>
        public bool Visible
        {
            get
            {
                // A command that is hidden wins over the local flag. The local flag can hide an
                // item but cannot show one that its command hides.
                if (contextCommand != null && !contextCommand.Visible)
                {
                    return contextCommand.Visible;
                }
                if (command != null && !command.Visible)
                {
                    return false;
                }
                return isVisible;
            }
            set
            {
                // Only the local flag changes here, so setting true can still leave the item
                // hidden. Dirty is set directly, without DirtyChanged.
                if (isVisible != value)
                {
                    isVisible = value;
                    isDirty = true;
                    NotifyVisibleChanged();
                }
            }
        }

        /// <summary>
        /// Gets/Sets if the associated command is checked.
        /// </summary>
        public bool Checked
        {
            get
            {
                // Checked always reads and writes the base command, even when a context command is
                // active.
                return command != null ? command.Checked : false;
            }
            set
            {
                if (command != null)
                {
                    command.Checked = value;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the wrapped object.
        /// </summary>
        public object ActualItem
        {
            get
            {
                return actualItem;
            }
            set
            {
                actualItem = value;
            }
        }

        /// <summary>
        /// Gets/Sets if the icon for this menu item should be automatically mirrored when the Text Direction is RightToLeft.
        /// </summary>
        public bool RightToLeftAutoMirrorImage
        {
            get
            {
                return rightToLeftAutoMirrorImage;
            }
            set
            {
                rightToLeftAutoMirrorImage = value;
            }
        }

        /// <summary>
        /// Gets/Sets if the tooltip can be automatically shown in the status bar.
        /// </summary>
        public bool AutoShowToolTipInStatus
        {
            get
            {
                return autoShowToolTipInStatus;
            }
            set
            {
                autoShowToolTipInStatus = value;
            }
        }

        /// <summary>
        /// Gets/Sets if the command associated with this menu item,
        /// should be null if the menu item is a separator.
        /// </summary>
        public Command Command
        {
            get
            {
                return command;
            }
            set
            {
                // While a context command is active, the hooks belong to that command. The base
                // command is swapped without attaching, so the new base command gets no hooks
                // until the context command goes away.
                if (contextCommand == null)
                {
                    DetachCommand(command);
                }
                command = value;
                if (contextCommand == null)
                {
                    AttachCommand(command);
                }
            }
        }

        /// <summary>
        /// Gets the context command, if no context exists <seealso cref="Command"/> will be returned
        /// </summary>
        public Command ContextCommand
        {
            get
            {
                // Returns null when no context command is active. Callers that need a command must
                // use Command in that case.
                return contextCommand;
            }
        }

        /// <summary>
        ///  Gets or sets the context of this menu item (if any).
        /// </summary>
        public object Context
        {
            get
            {
                return contextItem;
            }

            set
            {
                contextItem = value;
            }
        }

        /// <summary>
        /// Gets/Sets if the system should try to get the proper command for the current item it's using.
        /// </summary>
        internal bool UpdateContext
        {
            get
            {
                return updateContext;
            }
            set
            {
                updateContext = value;
            }
        }

        /// <summary>
        /// Gets if this menu item can raise a click event.
        /// </summary>
        protected internal virtual bool SupportsClickEvent
        {
            get
            {
                // Only Button items click. Separators and Choice items do not.
                return ItemType == LfMenuItemType.Button;
            }
        }

        /// <summary>
        /// Dynamically creates a button. A command will be generated so that it can be attached to a menu and treated the same
        /// way as a command attached defined through LFC.
        /// </summary>
        /// <param name="text">Display text of the button.</param>
        /// <example>
        ///   <code language="C#">
        /// LfMenuItem mnuItem = LfMenuItem.CreateDynamicMenuItem("Test");
        /// LfMenu mnuMenu = new LfMenu();
        /// mnuMenu.Items.Add(mnuItem);
        /// BaseProject.ActiveProject.PublishMenu(mnuMenu);
        ///   </code>
        /// </example>
        /// <returns></returns>
        public static LfMenuItem CreateDynamicMenuItem(string text)
        {
            // The cast to Icon picks the Icon overload. Without it, a bare null would be ambiguous
            // between the Icon and Image overloads.
            return CreateDynamicMenuItem(text, string.Empty, (Icon)null, null, null, (CommandClickHandler)null, (CommandUpdateHandler)null);
        }

        /// <summary>
        /// Dynamically creates a button. A command will be generated so that it can be attached to a menu and treated the same
        /// way as a command attached defined through LFC.
        /// </summary>
        /// <param name="text">Display text of the button.</param>
        /// <param name="clickHandler">The eventhandler to call when this command is clicked.</param>
        /// <example>
        ///   <code language="C#">
        /// LfMenuItem mnuItem = LfMenuItem.CreateDynamicMenuItem("Test", (sender, e) => MessageBox.Show("CommandClicked"));
        /// LfMenu mnuMenu = new LfMenu();
        /// mnuMenu.Items.Add(mnuItem);
        /// BaseProject.ActiveProject.PublishMenu(mnuMenu);
        ///   </code>
        /// </example>
        /// <returns></returns>
        public static LfMenuItem CreateDynamicMenuItem(string text, CommandClickHandler clickHandler)
        {
            return CreateDynamicMenuItem(text, string.Empty, (Icon)null, null, null, clickHandler, (CommandUpdateHandler)null);
        }

        /// <summary>
        /// Dynamically creates a button. A command will be generated so that it can be attached to a menu and treated the same
        /// way as a command attached defined through LFC.
        /// </summary>
        /// <param name="text">Display text of the button.</param>
        /// <param name="clickHandler">The eventhandler to call when this command is clicked.</param>
        /// <example>
        ///   <code language="C#">
        /// LfMenuItem mnuItem = LfMenuItem.CreateDynamicMenuItem("Test", (sender, e) => MessageBox.Show("CommandClicked"));
        /// LfMenu mnuMenu = new LfMenu();
        /// mnuMenu.Items.Add(mnuItem);
        /// BaseProject.ActiveProject.PublishMenu(mnuMenu);
        ///   </code>
        /// </example>
        /// <returns></returns>
        public static LfMenuItem CreateDynamicMenuItem(string text, CommandClickHandler clickHandler, CommandUpdateHandler updateHandler)
        {
            return CreateDynamicMenuItem(text, string.Empty, (Icon)null, null, null, clickHandler, updateHandler);
        }

        /// <summary>
        /// Dynamically creates a button. A command will be generated so that it can be attached to a menu and treated the same
        /// way as a command attached defined through LFC.
        /// </summary>
        /// <param name="text">Display text of the button.</param>
        /// <param name="tooltip">Text that can appear if the cursor hovers over this button.</param>
        /// <param name="image">Icon of the button.</param>
        /// <param name="userData">Any data associated with this button, accessable through the <see cref="Command.ContextMenuObject"/>.</param>
        /// <param name="id">ID of the command</param>
        /// <returns></returns>
        public static LfMenuItem CreateDynamicMenuItem(string text, string tooltip, Icon image, object userData, string id, CommandClickHandler clickHandler, CommandUpdateHandler updateHandler = null)
        {
            LfMenuItem newItem = new LfMenuItem();

            // Name of the command the menuitem is linked to
            newItem.Name = text;

            // Title of the menu
            if (!string.IsNullOrEmpty(newItem.Text) && !newItem.Text.Contains("&"))
            {
                newItem.Text = ("&" + newItem.Text);
            }
            else
            {
                newItem.Text = text;
            }

            newItem.Tooltip = tooltip;
            // The type is set to Button only after Name, so the Name setter writes through to the
            // command instead of storing local text.
            newItem.ItemType = LfMenuItemType.Button;
            newItem.Command.IconFile = image;
            newItem.Tag = userData;

            if (!string.IsNullOrEmpty(id))
            {
                newItem.Command.ID = id;
            }
            if (clickHandler != null)
            {
                newItem.command.Clicked += clickHandler;
            }
            if (updateHandler != null)
            {
                newItem.command.Update += updateHandler;
            }

            return newItem;
        }

        /// <summary>
        /// Dynamically creates a button. A command will be generated so that it can be attached to a menu and treated the same
        /// way as a command attached defined through LFC.
        /// </summary>
        /// <param name="text">Display text of the button.</param>
        /// <param name="tooltip">Text that can appear if the cursor hovers over this button.</param>
        /// <param name="image">Icon of the button.</param>
        /// <param name="context">Any data associated with this button, accessable through the <see cref="Command.ContextMenuObject"/>.</param>
        /// <param name="id">ID of the command</param>
        /// <returns></returns>
        public static LfMenuItem CreateDynamicMenuItem(string text, string tooltip, Image image, object context, string id, CommandClickHandler clickHandler, CommandUpdateHandler updateHandler)
        {
            LfMenuItem newItem = new LfMenuItem();

            // Name of the command the menuitem is linked to
            newItem.Name = text;

            // Title of the menu
            newItem.Text = text;
            newItem.Tooltip = tooltip;
            newItem.ItemType = LfMenuItemType.Button;
            // This overload keeps the image on the item, not on the command, so Icon returns it
            // ahead of any command image.
            newItem.CustomImage = image;

            newItem.Tag = context;

            if (!string.IsNullOrEmpty(id))
            {
                newItem.Command.ID = id;
            }

            if (clickHandler != null)
            {
                newItem.command.Clicked += clickHandler;
            }

            if (updateHandler != null)
            {
                newItem.command.Update += updateHandler;
            }

            return newItem;
        }

        /// <summary>
        /// Send the dispose event and detach from the command.
        /// </summary>
        public void Dispose()
        {
            // Listeners are told before the hooks are removed. Only the hooks on the active
            // command are removed, and neither command is disposed.
            NotifyDispose();
            if (contextCommand != null)
            {
                DetachCommand(contextCommand);
                contextCommand = null;
            }
            else
            {
                DetachCommand(command);
            }
        }

        /// <summary>
        /// This occurs when a menu item needs to be bound to an accessor (command choice list) but one can't be found.
        /// This allows the user of the menu item to provide one. Not needed when the menu items are hard-coded. This
        /// event is usually used by <see cref="ILfMenu"/>.
        /// </summary>
        public static event EventHandler<EventArgs> MenuItemMissingAccessor;

        /// <summary>
        /// Simulates what happens when the menu item is clicked (Uses the default context).
        /// </summary>
        public void Click()
        {
            Click(this.Context);
        }

        /// <summary>
        /// Simulates what happens when the menu item is clicked.
        /// </summary>
        /// <param name="context">The context to use when determining the command.</param>
        public void Click(object context, Point clickLocation = default)
        {
            // DoEvents runs only when both the process-wide flag and this item's flag are true.
            // Clearing either one suppresses it.
            if (GlobalAutoCallDoEvents && this.AutoCallDoEvents)
            {
                Application.DoEvents();
            }

            if (command != null)
            {
                CommandSource source = CommandSource.MainMenu;
                // The source is decided by reference equality on object. A context identical to
                // the stored one counts as ContextMenu, any other non-null context as
                // Programmatic, and null as MainMenu. Click() passes Context, so an item built
                // with a context reports ContextMenu.
                if (contextItem != null && context == contextItem)
                {
                    source = CommandSource.ContextMenu;
                }
                else if (context != null)
                {
                    source = CommandSource.Programmatic;
                }

                // The context command is used only for main-menu clicks. Context-menu and
                // programmatic clicks always go to the base command.
                if (source == CommandSource.MainMenu && contextCommand != null)
                {
                    contextCommand.Click(context, Tag, source, clickLocation);
                }
                else
                {
                    command.Click(context, Tag, source, clickLocation);
                }
            }
        }

        /// <summary>
        /// Simulates what happens when a menu popus up (uses default context).
        /// </summary>
        public void Update()
        {
            Update(Context);
        }

        /// <summary>
        /// Simulates what happens when a menu popus up.
        /// </summary>
        /// <param name="context"></param>
        public void Update(object context)
        {
            if (command != null)
            {
                // default source is main menu
                CommandSource source = CommandSource.MainMenu;

                // determine actual source based on context
                if (contextItem != null && context == contextItem)
                {
                    source = CommandSource.ContextMenu;
                }
                else if (context != null)
                {
                    source = CommandSource.Programmatic;
                }
                if (source != CommandSource.MainMenu)
                {
                    // context or source is not main which means that it's not allowed to fire off different skins
                    command.RequestUpdate(context, Tag, source);
                }
                else
                {
                    // On the main-menu path the item can swap to a different command for the same
                    // ID. If the manager has none, or returns the base command, the item falls
                    // back to the base command. Otherwise it moves its event hooks onto the
                    // returned command. Attaching also resets Rank to that command's
                    // SuggestedRank.
                    Command localcommand = BaseProject.CommandManager.GetActiveCommand(command.ID);
                    if (localcommand != contextCommand)
                    {

                        if (localcommand == null || localcommand == command)
                        {
                            if (contextCommand != null)
                            {
                                DetachCommand(contextCommand);
                                contextCommand = null;
                                AttachCommand(command);
                                isDirty = true;
                            }
                        }
                        else
                        {
                            if (contextCommand != null)
                            {
                                DetachCommand(contextCommand);
                            }
                            else
                            {
                                DetachCommand(command);
                            }
                            contextCommand = localcommand;
                            AttachCommand(contextCommand);
                        }

                    }

                    if (contextCommand != null)
                    {
                        contextCommand.RequestUpdate(context, Tag, source);
                    }
                    else
                    {
                        // context or source is actually main
                        command.RequestUpdate(context, Tag, source);
                    }
                }
                // Visibility is copied from the base command even when a context command is
                // active. Because this goes through the property, VisibleChanged can fire during
                // an update.
                this.Visible = command.Visible;
                this.Enabled = (source == CommandSource.MainMenu && contextCommand != null) ? contextCommand.Enabled : command.Enabled;
                // Dirty is cleared last so that flags raised by the Visible and Enabled
                // assignments above, and by a swap back to the base command, do not outlive the
                // update. DirtyChanged is not raised here.
                isDirty = false;
            }
        }

        // used in debugging
        public override string ToString()
        {
            return string.Format(
                "Name={0}; Type={1}; Command={2}; Submenu={3};",
                this.Name,
                this.ItemType,
                this.Command != null ? this.Command.ID : "None",
                this.Menu != null ? this.Name : "None");
        }

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            throw ER.NewNotImplementedException();
        }

        /// <summary>
        /// This sets up this custom menu item from xml.
        /// </summary>
        /// <param name="reader">The custom xml deserialization reader.</param>
        public void ReadXml(XmlReader reader)
        {
            // The reader must be on a MenuItem element, otherwise nothing is read or advanced. The
            // Separator, Rank and Visible attributes are read without a presence check. Only
            // Separator and Button are restored, so a Choice item comes back as a Button.
            if (reader.Name == "MenuItem")
            {
                menuItemType = (reader.GetAttribute("Separator").CompareTo(bool.TrueString) == 0) ? LfMenuItemType.Separator : LfMenuItemType.Button;

                string rank = reader.GetAttribute("Rank");
                // Parsed with the current culture, which matches how WriteXml formats Rank.
                itemRank = int.Parse(rank);

                string visible = reader.GetAttribute("Visible");
                isVisible = (visible.CompareTo(bool.TrueString) == 0);

                // read in the command name
                if (menuItemType != LfMenuItemType.Separator)
                {
                    // ReadString consumes the ID text and leaves the reader on the next node,
                    // which may be a nested Menu element.
                    command.ID = reader.ReadString();
                }
                else
                {
                    // The content of a separator is consumed but not used.
                    reader.ReadString();
                }

                // if we found a menu within this menu item, try to read it too. If all it's subitems are invalid then scrap it because
                // otherwise it will be an empty menu appear and might result in problems.
                if (reader.Name == "Menu")
                {
                    subMenu = new LfMenu();
                    subMenu.ReadXml(reader);

                    // A submenu whose items all failed to load is dropped, so no empty menu is
                    // shown.
                    if (subMenu.Items.Count == 0)
                    {
                        subMenu = null;
                    }
                }
                reader.Read();
            }
        }

        /// <summary>
        /// Writes out specific values to the writer parameter.
        /// </summary>
        /// <param name="writer">Serialization object</param>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("MenuItem");
            writer.WriteAttributeString("Separator", menuItemType == LfMenuItemType.Separator ? bool.TrueString : bool.FalseString);
            // The local flag is written, not the value of the Visible getter, so visibility that
            // comes from a command is not stored.
            writer.WriteAttributeString("Visible", isVisible ? bool.TrueString : bool.FalseString);
            writer.WriteAttributeString("Rank", itemRank.ToString());
            // ID is empty when there is no command. ReadXml assigns this text back to the
            // command's ID.
            writer.WriteString(ID);
            if (Menu != null)
            {
                Menu.WriteXml(writer);
            }
            writer.WriteEndElement();
        }

        protected void NotifyVisibleChanged()
        {
            if (VisibleChanged != null)
            {
                VisibleChanged(this, System.EventArgs.Empty);
            }
        }

        protected void NotifyDirty()
        {
            if (DirtyChanged != null)
            {
                DirtyChanged(this, System.EventArgs.Empty);
            }
        }

        protected void NotifyDispose()
        {
            if (Disposed != null)
            {
                Disposed(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Helper function to attach to a command and perform additional setup.
        /// </summary>
        /// <param name="command">Command to attach to.</param>
        private void AttachCommand(Command command)
        {
            if (command != null)
            {
                command.Disposed += new CommandEventHandler(HandleCommandDisposed);
                command.Changed += new EventHandler(HandleCommandChanged);
                this.itemRank = command.SuggestedRank;
            }
        }

        /// <summary>
        /// This will mark this menu item as dirty and needs to be reprocessed.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void HandleCommandChanged(object source, System.EventArgs e)
        {
            isDirty = true;
        }

        /// <summary>
        /// When a command is disposed, we need to make sure that this menu item doesn't reference it anymore.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void HandleCommandDisposed(object source, Command e)
        {
            // If the context command goes away, the item falls back to the base command and Rank
            // is reset to its SuggestedRank. If the base command goes away, ID becomes empty and
            // Click and Update do nothing.
            if (contextCommand == e)
            {
                DetachCommand(e);
                contextCommand = null;
                AttachCommand(command);
            }
            else if (e == command)
            {
                DetachCommand(command);
                command = null;
            }
        }

        /// <summary>
        /// Unhook the events of the specified object from this object.
        /// </summary>
        /// <param name="command">Object to unhook from.</param>
        private void DetachCommand(Command command)
        {
            if (command != null)
            {
                // A new delegate for the same method and target compares equal, so it removes the
                // subscription that AttachCommand added.
                command.Disposed -= new CommandEventHandler(HandleCommandDisposed);
                command.Changed -= new EventHandler(HandleCommandChanged);
            }
        }

        /// <summary>
        /// This is a static event, so its handlers, and any objects they reference, stay alive
        /// until they are removed.
        /// </summary>
        internal static void NotifyMissingAccessor(LfMenuItem item)
        {
            if (MenuItemMissingAccessor != null)
            {
                MenuItemMissingAccessor(item, new EventArgs(item));
            }
        }
    }
}
