using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Collections;
using Obnevio.UI;

namespace Obnevio.Project
{
    /// <summary>
    /// A command that opens a menu (a drop-down or split button).
    /// </summary>
    public class CommandGroup : Command
    {
        private LfMenu menu;
        private readonly System.Collections.Generic.List<Command> commands = new System.Collections.Generic.List<Command>();

        public event EventHandler MenuChanged;

        public CommandGroup()
        {
            // A click on the group runs its active command only, or else each of its commands.
            Clicked += (sender, e) =>
            {
                if (ClickActiveCommandOnly)
                {
                    if (ActiveCommand != null)
                    {
                        ActiveCommand.Click(sender);
                    }
                }
                else
                {
                    foreach (Command command in commands.ToArray())
                    {
                        command.Click(sender);
                    }
                }
            };
        }

        /// <summary>
        /// The command a click on the group runs when ClickActiveCommandOnly is set.
        /// </summary>
        public Command ActiveCommand { get; set; }

        public bool ClickActiveCommandOnly { get; set; }

        /// <summary>
        /// Puts the command of that id into the group and its menu; returns the command (null
        /// when no command has that id).
        /// </summary>
        public Command AddCommand(string id)
        {
            Command command = BaseProject.CommandManager[id];
            if (command != null)
            {
                commands.Add(command);
            }
            if (Menu == null)
            {
                Menu = new LfMenu();
            }
            Menu.Items.Add(id);
            return command;
        }

        /// <summary>
        /// Brings the group's commands up to date; the group stays visible only while one of
        /// them is, and becomes enabled when one of them is visible and enabled.
        /// </summary>
        public void RequestGroupUpdate(object source, ref bool visible, ref bool enabled)
        {
            bool anyVisible = false;
            foreach (Command command in commands)
            {
                command.RequestUpdate(source);
                anyVisible |= command.Visible;
                enabled |= command.Visible && command.Enabled;
            }
            visible &= anyVisible;
        }

        public LfMenu Menu
        {
            get { return menu; }
            set
            {
                if (menu != value)
                {
                    menu = value;
                    if (MenuChanged != null)
                    {
                        MenuChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A toolbar drop-down or split button that shows the menu of its command group.
    /// </summary>
    public class LfToolbarGroupItem : LfToolbarItem
    {
        public event EventHandler MenuChanged;

        public LfToolbarGroupItem(CommandGroup group)
            : base(group)
        {
            ItemType = LfToolbarItemType.DropDown;
            if (group != null)
            {
                group.MenuChanged += new EventHandler(Group_MenuChanged);
            }
        }

        public CommandGroup CommandGroup
        {
            get { return Command as CommandGroup; }
        }

        public new LfMenu Menu
        {
            get { return CommandGroup != null ? CommandGroup.Menu : base.Menu; }
            set
            {
                if (CommandGroup != null)
                {
                    CommandGroup.Menu = value;
                }
                else
                {
                    base.Menu = value;
                    Group_MenuChanged(this, EventArgs.Empty);
                }
            }
        }

        private void Group_MenuChanged(object sender, EventArgs e)
        {
            if (MenuChanged != null)
            {
                MenuChanged(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A toolbar combo box over the choices of its command; choices may be loaded only when the
    /// box is first opened (DelayLoad).
    /// </summary>
    public class LfToolbarComboBoxItem : LfToolbarItem
    {
        private readonly NoisyList<object> ownChoices = new NoisyList<object>();

        public event EventHandler RefreshChoiceList;

        public event EventHandler SelectionChanged;

        public event EventHandler TextChanged;

        /// <summary>
        /// Raised when the box is opened with DelayLoad set; the handler fills Choices.
        /// </summary>
        public event EventHandler DelayLoadChoices;

        /// <summary>
        /// The name other callers give <see cref="DelayLoadChoices"/>.
        /// </summary>
        public event EventHandler DelayLoadRequested
        {
            add { DelayLoadChoices += value; }
            remove { DelayLoadChoices -= value; }
        }

        /// <summary>
        /// A box whose choices, with delayLoad, are loaded only when it is first opened.
        /// </summary>
        public LfToolbarComboBoxItem(CommandChoice choice, bool delayLoad)
            : this(choice)
        {
            DelayLoad = delayLoad;
        }

        public LfToolbarComboBoxItem(CommandChoice choice)
            : base(choice)
        {
            ItemType = LfToolbarItemType.ComboBox;
            Choices.ContentsChanged += new NoisyList<object>.ContentsChangedEventHandler(Choices_ContentsChanged);
            if (choice != null)
            {
                choice.SelectionChanged += new EventHandler(Choice_SelectionChanged);
                choice.TextChanged += new EventHandler(Choice_TextChanged);
            }
        }

        public CommandChoice CommandChoice
        {
            get { return Command as CommandChoice; }
        }

        public NoisyList<object> Choices
        {
            get { return CommandChoice != null ? CommandChoice.Choices : ownChoices; }
        }

        public object SelectedItem
        {
            get { return CommandChoice != null ? CommandChoice.SelectedObject : null; }
            set
            {
                if (CommandChoice != null)
                {
                    CommandChoice.SelectedObject = value;
                }
            }
        }

        public string SelectedText
        {
            get { return CommandChoice != null ? CommandChoice.SelectedText : null; }
            set
            {
                if (CommandChoice != null)
                {
                    CommandChoice.SelectedText = value;
                }
            }
        }

        public bool AllowUserEdit
        {
            get { return CommandChoice != null && CommandChoice.AllowCustomEdit; }
            set
            {
                if (CommandChoice != null)
                {
                    CommandChoice.AllowCustomEdit = value;
                }
            }
        }

        /// <summary>
        /// The width of the box; 0 sizes it to its content.
        /// </summary>
        public int Size { get; set; }

        /// <summary>
        /// Whether the choices are still to be loaded when the box is first opened.
        /// </summary>
        public bool DelayLoad { get; set; }

        /// <summary>
        /// Whether a choice picked in the box is handed to the command as soon as it is picked,
        /// not only when the box is left; the toolbar does so for every combo box.
        /// </summary>
        public bool UpdateSelectionsImmediately { get; set; }

        public void RequestDelayLoad()
        {
            if (DelayLoadChoices != null)
            {
                DelayLoadChoices(this, EventArgs.Empty);
            }
        }

        private void Choices_ContentsChanged(object sender, EventArgs e)
        {
            if (RefreshChoiceList != null)
            {
                RefreshChoiceList(this, EventArgs.Empty);
            }
        }

        private void Choice_SelectionChanged(object sender, EventArgs e)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        private void Choice_TextChanged(object sender, EventArgs e)
        {
            if (TextChanged != null)
            {
                TextChanged(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A toolbar text box whose text is the selected text of its command.
    /// </summary>
    public class LfToolbarTextBoxItem : LfToolbarItem
    {
        private string selectedText;

        public event EventHandler TextChanged;

        public LfToolbarTextBoxItem(Command command)
            : base(command)
        {
            ItemType = LfToolbarItemType.EditBox;
            CommandText text = command as CommandText;
            if (text != null)
            {
                text.TextChanged += new EventHandler(Command_TextChanged);
            }
        }

        /// <summary>
        /// The width of the box.
        /// </summary>
        public int Size { get; set; }

        public string SelectedText
        {
            get
            {
                CommandText text = Command as CommandText;
                return text != null ? text.SelectedText : selectedText;
            }
            set
            {
                CommandText text = Command as CommandText;
                if (text != null)
                {
                    text.SelectedText = value;
                }
                else if (selectedText != value)
                {
                    selectedText = value;
                    Command_TextChanged(this, EventArgs.Empty);
                }
            }
        }

        private void Command_TextChanged(object sender, EventArgs e)
        {
            if (TextChanged != null)
            {
                TextChanged(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// The search box of a toolbar.
    /// </summary>
    public class LFToolbarSearchBoxItem : LfToolbarTextBoxItem
    {
        public LFToolbarSearchBoxItem()
            : base(null)
        {
            ItemType = LfToolbarItemType.SearchBox;
        }
    }

    /// <summary>
    /// A label of a status bar; IdleUpdate lets its owner refresh the text while the
    /// application is idle.
    /// </summary>
    public class LfToolbarStatusItem : LfToolbarItem
    {
        public event EventHandler IdleUpdate;

        private string imageKey;
        private string tooltip;

        /// <summary>
        /// Raised when the label is clicked.
        /// </summary>
        public event EventHandler Clicked;

        public LfToolbarStatusItem()
            : base(new Command())
        {
            ItemType = LfToolbarItemType.StatusLabel;
        }

        /// <summary>
        /// A label that shows only its image when imageOnly is set.
        /// </summary>
        public LfToolbarStatusItem(bool imageOnly)
            : this()
        {
            ShowText = !imageOnly;
        }

        /// <summary>
        /// Whether the label has a border on its left.
        /// </summary>
        public bool ShowLeftBorder { get; set; }

        /// <summary>
        /// The least width of the label, in pixels.
        /// </summary>
        public int MinWidth { get; set; }

        /// <summary>
        /// The key of the label's image in the project's small image list.
        /// </summary>
        public string ImageKey
        {
            get { return imageKey; }
            set
            {
                imageKey = value;
                RaiseOnDirty();
            }
        }

        /// <summary>
        /// The image under ImageKey, else the command's.
        /// </summary>
        public override Image Icon
        {
            get
            {
                if (!string.IsNullOrEmpty(imageKey))
                {
                    return BaseProject.SmallImageList.Images.ContainsKey(imageKey) ? BaseProject.SmallImageList.Images[imageKey] : null;
                }
                return base.Icon;
            }
        }

        /// <summary>
        /// The tool tip set with SetTooltip, else the command's.
        /// </summary>
        public override string Tooltip
        {
            get { return tooltip ?? base.Tooltip; }
        }

        public void SetTooltip(string text)
        {
            tooltip = text;
            RaiseOnDirty();
        }

        public override void Click()
        {
            base.Click();
            if (Clicked != null)
            {
                Clicked(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Whether the label takes the free width of the status bar.
        /// </summary>
        public bool Spring { get; set; }

        /// <summary>
        /// Whether the label has a border on its right.
        /// </summary>
        public bool ShowRightBorder { get; set; }

        public override void Update()
        {
            base.Update();
            if (IdleUpdate != null)
            {
                IdleUpdate(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Builds the status strip label of the item.
        /// </summary>
        public static ToolStripItem GenereteStatusBarItem(LfToolbarStatusItem item)
        {
            ToolStripStatusLabel label = new ToolStripStatusLabel();
            label.Spring = item.Spring;
            label.BorderSides = (item.ShowRightBorder ? ToolStripStatusLabelBorderSides.Right : ToolStripStatusLabelBorderSides.None)
                | (item.ShowLeftBorder ? ToolStripStatusLabelBorderSides.Left : ToolStripStatusLabelBorderSides.None);
            label.TextAlign = item.TextAlignment;
            label.Text = item.ShowText ? item.Text : string.Empty;
            label.Image = item.Icon;
            if (!string.IsNullOrEmpty(item.Tooltip))
            {
                label.ToolTipText = item.Tooltip;
            }
            label.Click += delegate { item.Click(); };
            ApplyMinWidth(label, item.MinWidth);
            return label;
        }

        /// <summary>
        /// Builds the status strip progress bar of the item.
        /// </summary>
        public static ToolStripItem GenerateStatusProgressItem(LfToolbarProgressItem item)
        {
            ToolStripProgressBar bar = new ToolStripProgressBar();
            bar.Style = item.Marquee ? ProgressBarStyle.Marquee : (item.Block ? ProgressBarStyle.Blocks : ProgressBarStyle.Continuous);
            bar.Minimum = item.Min;
            bar.Maximum = item.Max;
            bar.Value = Math.Max(item.Min, Math.Min(item.Max, item.Position));
            return bar;
        }

        /// <summary>
        /// Shows the state of the item (sender) on its status strip item.
        /// </summary>
        public static void UpdateStatusBarItem(object sender, EventArgs e)
        {
            LfToolbarItem item = sender as LfToolbarItem;
            if (item == null || item.InterfaceItem == null)
            {
                return;
            }
            ToolStripItem ui = item.InterfaceItem;
            LfToolbarProgressItem progress = item as LfToolbarProgressItem;
            if (progress != null && ui is ToolStripProgressBar)
            {
                ToolStripProgressBar bar = (ToolStripProgressBar)ui;
                bar.Style = progress.Marquee ? ProgressBarStyle.Marquee : (progress.Block ? ProgressBarStyle.Blocks : ProgressBarStyle.Continuous);
                bar.Minimum = progress.Min;
                bar.Maximum = progress.Max;
                bar.Value = Math.Max(progress.Min, Math.Min(progress.Max, progress.Position));
            }
            else
            {
                ui.Text = item.ShowText ? item.Text : string.Empty;
                ui.Image = item.Icon;
                ui.ToolTipText = item.Tooltip;
                if (item is LfToolbarStatusItem)
                {
                    ApplyMinWidth(ui, ((LfToolbarStatusItem)item).MinWidth);
                }
            }
            ui.Enabled = item.Enabled;
            ui.Visible = item.IsVisibleEffective;
        }

        /// <summary>
        /// Keeps the label at least minWidth wide, else lets it size to its content.
        /// </summary>
        private static void ApplyMinWidth(ToolStripItem ui, int minWidth)
        {
            ui.AutoSize = true;
            if (minWidth > 0 && ui.GetPreferredSize(Size.Empty).Width < minWidth)
            {
                ui.AutoSize = false;
                ui.Width = minWidth;
            }
        }

        /// <summary>
        /// Shows or hides the status strip item of the item (sender).
        /// </summary>
        public static void UpdateStatusBarItemVisible(object sender, EventArgs e)
        {
            LfToolbarItem item = sender as LfToolbarItem;
            if (item != null && item.InterfaceItem != null)
            {
                item.InterfaceItem.Visible = item.IsVisibleEffective;
            }
        }
    }

    /// <summary>
    /// A progress bar of a status bar.
    /// </summary>
    public class LfToolbarProgressItem : LfToolbarStatusItem
    {
        private int min;
        private int max = 100;
        private int step = 1;
        private int position;
        private string description;

        /// <summary>
        /// The description given to Initialize, else the item's own tool tip.
        /// </summary>
        public override string Tooltip
        {
            get { return string.IsNullOrEmpty(description) ? base.Tooltip : description; }
        }

        public delegate void InitializeHandler(int min, int max, int step, string description);

        public delegate void SetPositionHandler(int position);

        public LfToolbarProgressItem()
        {
            ItemType = LfToolbarItemType.ProgressBar;
            Block = true;
        }

        /// <summary>
        /// Whether the bar fills in blocks rather than continuously.
        /// </summary>
        public bool Block { get; set; }

        /// <summary>
        /// The amount Increment moves the bar on.
        /// </summary>
        public int Step
        {
            get { return step; }
            set { step = value; }
        }

        public bool Marquee { get; set; }

        public int Min
        {
            get { return min; }
            set { min = value; Dirty = true; }
        }

        public int Max
        {
            get { return max; }
            set { max = value; Dirty = true; }
        }

        public int Position
        {
            get { return position; }
            set { SetPosition(value); }
        }

        /// <summary>
        /// Sets the range and step, puts the bar at its start and shows it.
        /// </summary>
        public void Initialize(int min, int max, int step, string description)
        {
            this.min = min;
            this.max = max;
            this.step = step;
            this.position = min;
            this.description = description;
            Visible = true;
            Dirty = true;
        }

        public void SetPosition(int position)
        {
            this.position = Math.Max(min, Math.Min(max, position));
            Dirty = true;
        }

        /// <summary>
        /// Moves the bar on by one step.
        /// </summary>
        public void Increment()
        {
            SetPosition(position + step);
        }
    }

    /// <summary>
    /// The combo box a toolbar shows for a combo box item.
    /// </summary>
    public class LfToolStripComboBox : ToolStripComboBox
    {
    }
}
