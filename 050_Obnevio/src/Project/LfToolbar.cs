using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Resources;
using System.Diagnostics;
using System.Drawing;
using Obnevio.ComponentModel;
using Obnevio.Serialization;
using Obnevio.UI;

namespace Obnevio.Project
{
	/// <summary>
	/// A custom UI toolbar.  The LfToolbar will load from a Toolbar or menu resources.
	/// It will load any custom menu items and also load all custom toolbar buttons.
	/// </summary>
    public class LfToolbar : IDisposable
	{
        #region Public static variables
        /// <summary>
        /// Customizable string that defines the text of the overflow buttons.
        /// </summary>
        public static ResourceString OverflowButtonText = new ResourceString();

        /// <summary>
        /// Customizable string that defines the checkbox text for a resized menu.
        /// </summary>
        public static ResourceString LargeIconText = new ResourceString();

        /// <summary>
        /// Customizable string that defines the checkbox text for a show text menu item
        /// </summary>
        public static ResourceString ShowTextText = new ResourceString();
        #endregion Public static variables

        #region Members
        int m_Left;
        int m_Top;
        LfToolbarItemCollection m_items;
        ResourceString m_Name;
        bool m_Dirty;
        int m_Rank;
        WeakReference m_toolstripitem;
        bool m_bVisible;
        ToolbarPosition m_position;
        bool m_bLargeIcon;
        bool m_bShowText;
        bool showCustomizeItem;
        bool stretch;
        #endregion Members

        #region Constructors
        /// <summary>
        /// Constructor for creating a custom LfToolbar.
        /// </summary>
        public LfToolbar()
        {
            m_items = new LfToolbarItemCollection(this);
            m_Dirty = false;

            m_Name = new ResourceString();
            m_Rank = 0;
            Location = ToolbarPosition.Top;
            m_bVisible = true;
            m_bLargeIcon = false;
        }

		/// <summary>
		/// Destructor
		/// </summary>
		~LfToolbar()
		{
			Dispose();
		}
		#endregion Constructors

		#region Implement IDisposable Pattern
        /// <summary>
        /// Disposes of this object, releasing associated resources.
        /// </summary>
		public void Dispose()
		{
            if (this.UIItem != null)
            {
                // The strip is detached from its parent before disposal and the reference cleared,
                // so a second Dispose call finds no strip to remove.
                if (this.UIItem.Parent != null
                    && this.UIItem.Parent.Controls.Contains(this.UIItem))
                    this.UIItem.Parent.Controls.Remove(this.UIItem);
                this.UIItem.Dispose();
                this.UIItem = null;
            }
            Dispose(true);
		}

        /// <summary>
        /// Disposes of the object's resources.
        /// </summary>
        /// <param name="disposing">Whether unmanaged resources should be released.</param>
		protected virtual void Dispose(bool disposing)
		{
        }
		#endregion
        
        #region Location
        /// <summary>
		/// The <see cref="ToolbarPosition"/> of this Toolbar.  
		/// </summary>
        public virtual ToolbarPosition Location
		{
            get { return m_position; }
            set
            {
                // Events fire only on a real change. The constructor's assignment of Top matches
                // the field's default, so no LocationChanged is raised during construction.
                if (m_position != value)
                {
                    m_position = value;
                    NotifyLocationChanged();
                }
            }
        }

        /// <summary>
        /// This event is generated when the Location value has changed.
        /// </summary>
        public event EventHandler LocationChanged;

        /// <summary>
        /// Triggers the LocationChanged event.
        /// </summary>
        protected void NotifyLocationChanged()
        {
            if (this.LocationChanged != null)
                this.LocationChanged(this, EventArgs.Empty);
        }
        #endregion Location

        #region Items and Name
        /// <summary>
        /// Gets a collection of Items that this toolbar contains.
        /// </summary>
        public LfToolbarItemCollection Items
        {
            [DebuggerStepThrough()]
            get { return m_items; }
        }

        /// <summary>
        /// Gets the name of this Toolbar object, which is a <see cref="ResourceString"/>. 
        /// </summary>
        public ResourceString ResourceName
        {
            [DebuggerStepThrough()]
            get { return m_Name; }
        }
		
        /// <summary>
        /// Gets or Sets the name of the Toolbar.
        /// </summary>
        public String Name
        {
            [DebuggerStepThrough()]
            get
            {
                return (string)m_Name;
            }
            [DebuggerStepThrough()]
            set
            {
                // Setting the name writes the ResourceString's ID, while reading goes through
                // ResourceString's string conversion.
                m_Name.ID = value;
            }
        }
        #endregion Items and Name
        #region Dirty
        /// <summary>
        /// Checks to see if anything has been changed in this toolbar or
        /// any of its children.  Setting it to false will clear all of the 
        /// children dirty values.
        /// </summary>
        public Boolean Dirty
        {
            [DebuggerStepThrough()]
            get
            {
                // True if the toolbar itself or any of its items is dirty.
                if (m_Dirty)
                    return m_Dirty;
                return m_items.IsDirty();
            }
            [DebuggerStepThrough()]
            set
            {
                m_Dirty = value;
                // Setting false also clears every item's flag. Setting true leaves the items as
                // they are.
                if (!m_Dirty)
                    m_items.SetNotDirty();
            }
        }
        #endregion Dirty

        #region Rank
        /// <summary>
        /// Obtains and sets the rank setting which determines which order this toolbar
        /// will be loaded on another toolbar.  It is suggested that the toolbar ranks
        /// are based on its numeric ID.
        /// </summary>
        public virtual Int32 Rank
        {
            [DebuggerStepThrough()]
            get { return m_Rank; }
            [DebuggerStepThrough()]
            set { m_Rank = value; }
        }
        #endregion Rank

        /// <summary>
        /// The attribute of that type the toolbar's class carries, or null.
        /// </summary>
        public T GetAttribute<T>()
        {
            return AttributeHelper.GetAttribute<T>(this);
        }

        #region UIItem
        /// <summary>
        /// Returns the Control that is attached to it.. this should always be safe to call, if 
        /// this is null, the UIItem would have to be recreated.
        /// </summary>
        internal ToolStrip UIItem
        {
            [DebuggerStepThrough()]
            get
            {
                // The toolbar holds the strip only weakly, so it does not keep a discarded strip
                // alive. Once the strip is collected this returns null and a new strip has to be
                // generated.
                if (m_toolstripitem == null || false == m_toolstripitem.IsAlive)
                    return null;
                return (ToolStrip)m_toolstripitem.Target;
            }
            [DebuggerStepThrough()]
            set
            {
                // Assigning null stores a reference whose target is null, and the getter reports
                // that as null.
                m_toolstripitem = new WeakReference(value);
            }
        }
        #endregion UIItem

        #region Visible
        /// <summary>
        /// Returns whether the toolbar control is visible or not.
        /// </summary>
        public Boolean Visible
        {
            [DebuggerStepThrough()]
            get
            {
                return this.m_bVisible;
            }
            set
            {
                if (this.m_bVisible != value)
                {
                    this.m_bVisible = value;
                    NotifyVisibleChanged();
                }
            }
        }

        /// <summary>
		/// This event is generated when the Visible value has changed.
		/// </summary>
		public event EventHandler VisibleChanged;

        /// <summary>
        /// Triggers the VisibleChanged event.
        /// </summary>
		protected void NotifyVisibleChanged()
		{
			if ( this.VisibleChanged != null )
				this.VisibleChanged( this, EventArgs.Empty );
		}
        #endregion Visible

        #region LargeIcon
        /// <summary>
        /// Returns whether we have custom icons and hence need larger image size.
        /// </summary>
        public Boolean LargeIcon
        {
            [DebuggerStepThrough()]
            get
            {
                return this.m_bLargeIcon;
            }
            [DebuggerStepThrough()]
            set
            {
                if (this.m_bLargeIcon != value)
                {
                    this.m_bLargeIcon = value;
                    NotifyLargeIconChanged();
                }
            }
        }

        public event EventHandler LargeIconChanged;

        protected void NotifyLargeIconChanged()
        {
            if (this.LargeIconChanged != null)
                this.LargeIconChanged(this, EventArgs.Empty);
        }
        #endregion LargeIcon

        #region ShowCustomizeItem
        /// <summary>
        /// The "Customize" item shows up when the toolbar is opened with the overflow button
        /// </summary>
        public bool ShowCustomizeItem
        {
            // Read only when a strip is generated, so changing it later does not add or remove the
            // Customize entry.
            get { return this.showCustomizeItem; }
            set { this.showCustomizeItem = value; }
        }
        #endregion showCustomizeItem

        #region Stretch
        /// <summary>
        /// If a toolbar control is anchored on the right of another toolbar, setting this to true will tell it to stretch across
        /// automatically
        /// </summary>
        public bool Stretch
        {
            get { return this.stretch; }
            set
            {
                if (this.stretch != value)
                {
                    this.stretch = value;
                    // A live strip is updated at once. Otherwise the value is applied the next
                    // time a strip is generated.
                    if (this.UIItem != null)
                        this.UIItem.Stretch = this.stretch;
                }
            }
        }
        #endregion Stretch
        #region UpdateIdleToolbar

        /// <summary>
        /// Used to update the toolbar quickly and safely whenever it is possible
        /// from the main thread.
        /// </summary>
        public void IdleUpdateToolbar()
        {
            // Off the UI thread the method runs itself again through Invoke, which blocks until
            // the UI thread has finished the update. The delegate is created once and reused.
            if (this.UIItem != null && this.UIItem.InvokeRequired)
            {
                if (this.theHandler == null)
                {
                    this.theHandler = new IdleUpdateHandler(IdleUpdateToolbar);
                }
                this.UIItem.Invoke(this.theHandler);
            }
            else
            {
                if (this.UIItem != null)
                {
                    try
                    {
                        // Update may change the collection. The loop stops as soon as the count
                        // differs from the starting count, so it never indexes past a shrunken
                        // list.
                        int oldItemCount = this.Items.Count;
                        for (int i = 0; i < this.Items.Count; i++)
                        {
                            LfToolbarItem itm = this.Items[i];
                            // The logical item is refreshed first, and the control then mirrors
                            // Enabled, effective visibility and, for toggle buttons, Checked.
                            itm.Update();
                            ToolStripItem item = itm.InterfaceItem;
                            if (item != null)
                            {
                                item.Enabled = itm.Enabled;
                                item.Visible = itm.IsVisibleEffective;
                                if (item is ToolStripButton &&
                                    itm.ItemType == LfToolbarItemType.ToggleButton)
                                    ((ToolStripButton)item).Checked = itm.Checked;
                            }

                            // This might cause weird behavior if the Items are added through 
                            // the UI dynamically.. But creating a new collection interface each
                            // time is just not feasible.  Hence ToolbarItems added dynamically in
                            // the UI should be handled by CommandHandler.QueryTooolbarState and then
                            // a whole new toolbar should be built.
                            if (this.Items.Count != oldItemCount)
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure is reported with the toolbar's name instead of propagating
                        // to the caller.
                        BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(
                            200, ex, this.m_Name.ToString()), true);
                    }
                }
            }
        }

        private delegate void IdleUpdateHandler();
        /// <summary>
        /// Internal used for idle updating.
        /// </summary>
        private IdleUpdateHandler theHandler;
        #endregion UpdateIdleToolbar
        
        #region ShowText
        public Boolean ShowText
        {
            [DebuggerStepThrough()]
            get
            {
                return m_bShowText;
            }
            set
            {
                if (this.m_bShowText != value)
                {
                    this.m_bShowText = value;
                    NotifyShowTextChanged();
                }
            }
        }

        public event EventHandler ShowTextChanged;
        
        protected void NotifyShowTextChanged()
        {
            if (this.ShowTextChanged != null)
                this.ShowTextChanged(this, EventArgs.Empty);
        }
        #endregion ShowText
        #region Generate Toolbar
        public static ToolStrip GenerateToolStrip(LfToolbar toolbar)
        {
            return GenerateToolStrip(toolbar, true);
        }
        /// <summary>
        /// Builds a new strip for the toolbar and makes it the toolbar's UIItem. Separators get
        /// their item as Tag but InterfaceItem stays null, so update passes skip them.
        /// </summary>
        public static ToolStrip GenerateToolStrip(LfToolbar toolbar, bool sortByRank)
        {
            LfToolStrip toolStripControl = new LfToolStrip();
            toolStripControl.Layout += new LayoutEventHandler(strip_Layout);
            toolStripControl.MouseClick += new MouseEventHandler(strip_MouseClick);
            toolStripControl.MouseDown += new MouseEventHandler(strip_MouseDown);
            toolStripControl.MouseUp += new MouseEventHandler(strip_MouseUp);
            toolStripControl.OverflowButton.DropDown.Opening += new CancelEventHandler(OverflowDropDown_Opening);
            toolStripControl.OverflowButton.DropDownClosed += new EventHandler(OverflowButton_DropDownClosed);
            
            toolStripControl.CanOverflow = true;

            toolStripControl.Name = toolbar.Name;
            toolStripControl.ShowItemToolTips = true;
            toolStripControl.Tag = toolbar;
            toolStripControl.Left = toolbar.Left;
            toolStripControl.Top = toolbar.Top;
            toolStripControl.Stretch = toolbar.Stretch;
            
            // Only a weak reference is kept, so the caller must hold the returned strip or UIItem
            // becomes null once the strip is collected.
            toolbar.UIItem = toolStripControl;


            foreach (LfToolbarItem toolbaritem in toolbar.Items)
            {
                if (toolbaritem.ItemType == LfToolbarItemType.Separator)
                {
                    ToolStripSeparator sep = new ToolStripSeparator();
                    toolStripControl.Items.Add(sep);

                    toolbaritem.InterfaceItem = null;
                    sep.Tag = toolbaritem;
                    sep.Visible = toolbaritem.Visible;
                }
                else
                {
                    ToolStripItem ui = GenerateToolStripItem(toolbaritem);
                    if (ui != null)
                    {
                        ui.Tag = toolbaritem;

                        // This is set inside the loop, so it applies only if at least one item
                        // produced a control: 32 by 32 for large icons, 16 by 16 otherwise.
                        toolStripControl.ImageScalingSize = (toolbar.LargeIcon ? new Size(32, 32) : new Size(16, 16));

                        toolbaritem.InterfaceItem = ui;

                        if (toolbaritem.ItemType == LfToolbarItemType.SplitButton)
                        {
                            ((ToolStripSplitButton)ui).ButtonClick += new EventHandler(ToolBarButton_Click);
                        }
                        else if (toolbaritem.ItemType == LfToolbarItemType.SearchBox)
                        {
                            Control control = ((ToolStripControlHost)ui).Control;
                        }
                        else if (toolbaritem.ItemType == LfToolbarItemType.DropDown ||
                         toolbaritem.ItemType == LfToolbarItemType.ProgressBar ||
                         toolbaritem.ItemType == LfToolbarItemType.EditBox)
                        {
                            // DropDown buttons, ProgressBar, and EditBox don't get direct clicks.
                        }
                        else
                        {
                            ui.Click += new EventHandler(ToolBarButton_Click);
                        }

                        if (null != toolbaritem.Icon &&
                            toolbaritem.ItemType != LfToolbarItemType.StatusLabel)
                            ui.Image = toolbaritem.Icon;

                        // A linked item takes its enabled and visible state from the item it is
                        // linked to and never moves into the overflow drop-down.
                        ui.Enabled = (toolbaritem.LinkedItem == null) ? toolbaritem.Enabled : toolbaritem.LinkedItem.Enabled;
                        ui.Visible = (toolbaritem.LinkedItem == null) ? toolbaritem.IsVisibleEffective : toolbaritem.LinkedItem.IsVisibleEffective;
                        if (toolbaritem.LinkedItem != null)
                        {
                            ui.Overflow = ToolStripItemOverflow.Never;
                        }
                       
                        // Placement, text, display style and hover subscriptions happen only for
                        // items with a Command. For an item without one, the control is created
                        // and stored in InterfaceItem but not added to the strip.
                        if (toolbaritem.Command != null)
                        {
                            Int32 id;
                            Int32.TryParse(toolbaritem.Command.ID, out id);
                            ui.Name = toolbaritem.Command.ID;
                            // Combo, edit and search boxes keep the text set when they were
                            // created. Other items show Text, or Name when Text is empty.
                            if (toolbaritem.ItemType != LfToolbarItemType.ComboBox &&
                                toolbaritem.ItemType != LfToolbarItemType.EditBox &&
                                toolbaritem.ItemType != LfToolbarItemType.SearchBox)
                            {
                                if (String.IsNullOrEmpty(toolbaritem.Text))
                                {
                                    ui.Text = toolbaritem.Name;
                                }
                                else
                                {
                                    ui.Text = toolbaritem.Text;
                                }
                            }

                            // Labels are text only and other items image only. ShowText on the
                            // toolbar turns both into image and text, and ShowTextOnRight forces
                            // image and text with the image first.
                            if (toolbaritem.ItemType == LfToolbarItemType.Label)
                            {
                                ui.DisplayStyle = ToolStripItemDisplayStyle.Text;
                            }
                            else
                            {
                                ui.DisplayStyle = ToolStripItemDisplayStyle.Image;
                            }

                            if (toolbar.ShowText)
                            {
                                ui.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                            }

                            ui.Alignment = toolbaritem.Alignment;
                            ui.TextAlign = toolbaritem.TextAlignment;

                            if (toolbaritem.ShowTextOnRight)
                            {
                                ui.TextImageRelation = TextImageRelation.ImageBeforeText;

                                ui.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                            }
                            else
                                ui.TextImageRelation = TextImageRelation.ImageAboveText;

                            // Figure out where in the toolbar to put the item.  Items with a higher
                            // rank go before items with a lower rank.
                            int temp = -1;
                            // With sorting on, the strip stays in ascending rank order. The scan
                            // runs back from the end to the last entry whose rank is at or below
                            // this one, and the item goes right after it, so equal ranks keep
                            // their generation order. Example: ranks [1, 3, 5] and a new rank 3
                            // gives index 2, so the strip becomes [1, 3, 3, 5]. If no entry
                            // qualifies, the item goes first. If sorting is off, temp stays -1 and
                            // the item is appended.
                            if (sortByRank)
                            {
                                for (temp = toolStripControl.Items.Count - 1; temp >= 0; temp--)
                                {
                                    // The cast holds because every entry added so far, separators
                                    // included, carries its LfToolbarItem as Tag.
                                    if (((LfToolbarItem)toolStripControl.Items[temp].Tag).Rank <= toolbaritem.Rank)
                                        break;
                                }
                            }

                            if (!sortByRank)
                                toolStripControl.Items.Add(ui);
                            else
                                toolStripControl.Items.Insert(temp + 1, ui);

                            SubscribeSubItemToToolbarItem(toolbaritem);
                        }
                    }
                }
            }
            // The toolbar's change events go to static handlers that reach the strip through
            // UIItem, so they act on the most recently generated strip.
            toolbar.LargeIconChanged += new EventHandler(toolbar_LargeIconChanged);
            toolbar.ShowTextChanged += new EventHandler(toolbar_ShowTextChanged);
            toolbar.VisibleChanged += new EventHandler(toolbar_VisibleChanged);
            // Overflow and Customize are added after all items so they sit at the end and are
            // never reached by the rank scan, whose cast would fail on their Tag.
            DoOverflowButton(toolStripControl);
            if (toolbar.ShowCustomizeItem)
                DoCustomizeButton(toolStripControl);
            
            // Clears the toolbar's flag and, through the Dirty setter, every item's flag.
            toolbar.Dirty = false;
            return toolStripControl;
        }

        private static void strip_MouseUp(object sender, MouseEventArgs e)
        {
        }

        private static void strip_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private static void strip_MouseClick(object sender, MouseEventArgs e)
        {
        }

        private static void toolbar_VisibleChanged(object sender, EventArgs e)
        {
            LfToolbar toolbar = (LfToolbar)sender;

            if (toolbar.UIItem != null)
            {
                toolbar.UIItem.Visible = toolbar.Visible;
            }          
        }

        /// <summary>
        /// Depending on the type of control object, the renderer will have different objects
        /// associated with it and we will need to create different toolbar objects
        /// </summary>
        /// <param name="toolbaritem"></param>
        /// <returns></returns>
        protected static ToolStripItem GenerateToolStripItem(LfToolbarItem toolbaritem)
        {
            // Returns null for an unknown type or for an item whose class does not fit its type,
            // such as a ComboBox that is not an LfToolbarComboBoxItem. The caller then leaves that
            // item without a control. The caller sets Tag after this returns, and every handler
            // wired here depends on it.
            try
            {
                ToolStripItem ui;
                if (toolbaritem.ItemType == LfToolbarItemType.Button)
                {
                    ui = new ToolStripButton();
                    // As of .NET 2.0 this is the recommended way to add tooltips
                    if (!string.IsNullOrEmpty(toolbaritem.Tooltip))
                        ui.ToolTipText = toolbaritem.Tooltip;
                }
                else if (toolbaritem.ItemType == LfToolbarItemType.ToggleButton)
                {
                    ToolStripButton button = new ToolStripButton();
                    ui = button;
                    // CheckOnClick lets the button toggle itself, and CheckedChanged copies the
                    // new state back to the item.
                    button.CheckOnClick = true;
                    button.Checked = toolbaritem.Checked;
                    button.CheckedChanged += new EventHandler(ToolBarButton_CheckedChanged);
                    // As of .NET 2.0 this is the recommended way to add tooltips
                    if (!string.IsNullOrEmpty(toolbaritem.Tooltip))
                        ui.ToolTipText = toolbaritem.Tooltip;
                }
                else if (toolbaritem.ItemType == LfToolbarItemType.ComboBox)
                {
                    // Make sure this item can be converted to a combo box
                    if (toolbaritem is LfToolbarComboBoxItem)
                    {
                        LfToolbarComboBoxItem combo = toolbaritem as LfToolbarComboBoxItem;
                        LfToolStripComboBox box = new LfToolStripComboBox();
                        // The box sizes itself unless the item gives a positive Size, which fixes
                        // the width instead.
                        box.AutoSize = true;
                        box.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
                        box.DropDown += new EventHandler(combo_DropDown);
                        ui = box;
                        foreach (object o in combo.Choices)
                            box.Items.Add(o);
                        box.SelectedItem = combo.SelectedItem;
                        box.Text = combo.SelectedText;
                        box.Padding = new Padding(1, 0, 1, 0);
                        box.SelectedIndexChanged += new EventHandler(combo_SelectedIndexChanged);
                        box.LostFocus += new EventHandler(combo_LostFocus);
                        box.KeyUp += new KeyEventHandler(combo_KeyUp);
                        if (combo.Size > 0)
                        {
                            box.Width = combo.Size;
                            box.AutoSize = false;
                        }

                        // Subscribe these to the events on the logical interface item
                        combo.RefreshChoiceList += new EventHandler(lfcombo_RefreshChoiceList);
                        combo.SelectionChanged += new EventHandler(lfcombo_SelectionChanged);
                        combo.TextChanged += new EventHandler(lfcombo_TextChanged);

                        // Editable items allow typing; otherwise the user can only pick from the
                        // list.
                        if (combo.AllowUserEdit)
                            box.DropDownStyle = ComboBoxStyle.DropDown;
                        else
                            box.DropDownStyle = ComboBoxStyle.DropDownList;
                        // As of .NET 2.0 this is the recommended way to add tooltips
                        if (!string.IsNullOrEmpty(toolbaritem.Tooltip))
                            ui.ToolTipText = toolbaritem.Tooltip;
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (toolbaritem.ItemType == LfToolbarItemType.DropDown)
                {
                    if (toolbaritem is LfToolbarGroupItem)
                    {
                        LfToolbarGroupItem sub = toolbaritem as LfToolbarGroupItem;
                        ToolStripDropDownButton typedItem = new ToolStripDropDownButton();
                        ui = typedItem;
                        if (sub.Menu != null)
                        {
                            typedItem.DropDownOpening += new EventHandler(dropdown_DropDownOpening);
                            LfMenu menu = sub.Menu;
                            ToolStripMenuItem item = LfMenu.GenerateToolStripItems(menu);
                            // Only the drop-down of the generated menu item is taken over.
                            // MenuChanged repeats this when the menu is replaced.
                            typedItem.DropDown = item.DropDown;
                        }

                        sub.MenuChanged += new EventHandler(lfgroup_MenuChanged);

                        // As of .NET 2.0 this is the recommended way to add tooltips
                        if (!string.IsNullOrEmpty(toolbaritem.Tooltip))
                            ui.ToolTipText = toolbaritem.Tooltip;
                    }
                    else if (toolbaritem is LfDynamicDropDownToolbarItem)
                    {
                        ToolStripDropDownButton typedItem = new ToolStripDropDownButton();
                        ui = typedItem;
                        // If this part of a dynamic drop-down, we need to listen for when to update the dropdown menu
                        // that will show up when you open the menu
                        typedItem.DropDownOpening += new EventHandler(dropdown_DropDownOpening);
                        // We also need to add some dropdownitems so the drop-down looks like it can expand.
                        typedItem.DropDown.Items.Add(string.Empty);
                        // On close, the empty placeholder is restored if the list ended up empty,
                        // so the arrow keeps showing.
                        typedItem.DropDownClosed += new EventHandler(dropDown_DropDownClosed);
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (toolbaritem.ItemType == LfToolbarItemType.SplitButton)
                {
                    if (toolbaritem is LfToolbarGroupItem)
                    {
                        LfToolbarGroupItem sub = toolbaritem as LfToolbarGroupItem;
                        ToolStripSplitButton typedItem = new ToolStripSplitButton();
                        ui = typedItem;
                        if (sub.Menu != null)
                        {
                            typedItem.DropDownOpening += new EventHandler(dropdown_DropDownOpening);
                            LfMenu menu = sub.Menu;
                            ToolStripMenuItem item = LfMenu.GenerateToolStripItems(menu);
                            typedItem.DropDown = item.DropDown;
                        }

                        sub.MenuChanged += new EventHandler(lfgroup_MenuChanged);

                        // As of .NET 2.0 this is the recommended way to add tooltips
                        if (!string.IsNullOrEmpty(toolbaritem.Tooltip))
                            ui.ToolTipText = toolbaritem.Tooltip;
                    }
                    else
                    {
                        ToolStripSplitButton typedItem = new ToolStripSplitButton();
                        ui = typedItem;
                        // As of .NET 2.0 this is the recommended way to add tooltips
                        if (!string.IsNullOrEmpty(toolbaritem.Tooltip))
                            ui.ToolTipText = toolbaritem.Tooltip;
                    }
                }
                else if (toolbaritem.ItemType == LfToolbarItemType.Label)
                {
                    ToolStripLabel label = new ToolStripLabel();
                    ui = label;
                    label.Text = toolbaritem.Text;
                    // As of .NET 2.0 this is the recommended way to add tooltips
                    if (!string.IsNullOrEmpty(toolbaritem.Tooltip))
                        ui.ToolTipText = toolbaritem.Tooltip;
                }
                else if (toolbaritem.ItemType == LfToolbarItemType.StatusLabel)
                {
                    // Status and progress items are built by LfToolbarStatusItem. A mismatched
                    // class fails the cast and is reported by the catch below.
                    return LfToolbarStatusItem.GenereteStatusBarItem((LfToolbarStatusItem)toolbaritem);
                }
                else if (toolbaritem.ItemType == LfToolbarItemType.ProgressBar)
                {
                    return LfToolbarStatusItem.GenerateStatusProgressItem((LfToolbarProgressItem)toolbaritem);
                }
                else if (toolbaritem.ItemType == LfToolbarItemType.EditBox)
                {
                    if (toolbaritem as LfToolbarTextBoxItem != null)
                    {
                        LfToolbarTextBoxItem lftextbox = toolbaritem as LfToolbarTextBoxItem;

                        LfToolStripTextBox textbox = new LfToolStripTextBox();
                        ui = textbox;
                        // Edit boxes always take the item's Size as a fixed width.
                        textbox.AutoSize = false;
                        textbox.Width = lftextbox.Size;
                        textbox.Padding = new Padding(1, 0, 1, 0);
                        textbox.Text = lftextbox.SelectedText;
                        textbox.LostFocus += new EventHandler(textBox_LostFocus);
                        textbox.KeyUp += new KeyEventHandler(textBox_KeyUp);
                        textbox.KeyPress += new KeyPressEventHandler(textBox_KeyPress);
                        lftextbox.TextChanged += new EventHandler(selneDorBox_TextChanged);
                        // As of .NET 2.0 this is the recommended way to add tooltips
                        if (!string.IsNullOrEmpty(toolbaritem.Tooltip))
                            ui.ToolTipText = toolbaritem.Tooltip;
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (toolbaritem.ItemType == LfToolbarItemType.SearchBox)
                {
                    LFToolbarSearchBoxItem lfSearchBox = toolbaritem as LFToolbarSearchBoxItem;
                    if (lfSearchBox != null)
                    {
                        SearchTextBox textbox = new SearchTextBox();
                        ToolStripControlHost toolStripHost = new ToolStripControlHost(textbox);
                        ui = toolStripHost;
                        toolStripHost.AutoSize = false;
                        toolStripHost.Padding = new Padding(1, 0, 1, 0);
                        textbox.OnlySearchWhenCompleted = true;
                        textbox.AutoSize = false;
                        textbox.Text = lfSearchBox.SelectedText;
                        // Search text changes go through the same handler as edit boxes. The
                        // SearchTextBox gets its own Tag because that handler receives the hosted
                        // control, not the host item.
                        textbox.SearchTextChanged += new EventHandler(textBox_LostFocus);
                        textbox.Tag = toolbaritem;
                        toolStripHost.ControlAlign = System.Drawing.ContentAlignment.MiddleCenter;
                        // The hosted search control never moves into the overflow drop-down.
                        toolStripHost.Overflow = ToolStripItemOverflow.Never;
                        // As of .NET 2.0 this is the recommended way to add tooltips
                        if (!string.IsNullOrEmpty(toolbaritem.Tooltip))
                            ui.ToolTipText = toolbaritem.Tooltip;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    // Unsupported type!
                    return null;
                }
                return ui;
            }
            catch (Exception ex)
            {
                // Describing the item can itself throw, so that step is guarded separately, and
                // any secondary message is attached to the original exception.
                try
                {
                    ex.Data["CommandValid"] = (toolbaritem.Command != null);
                    ex.Data["ItemType"] = toolbaritem.ItemType.ToString();
                    ex.Data["Tooltip"] = toolbaritem.Tooltip;
                    ex.Data["Text"] = toolbaritem.Text;
                    if (toolbaritem.Command != null)
                        ex.Data["Command"] = toolbaritem.Command.ID;
                }
                catch (Exception ex2)
                {
                    ex.Data["InnerError"] = ex2.Message;
                }
                // The error is reported and null returned, so one failing item does not stop the
                // rest of the toolbar from being built.
                BaseProject.ShowErrorMessage(ex, true);
                return null;
            }
        }

        private static void subItem_MouseLeave(object sender, EventArgs e)
        {
            BaseProject.SetStatusMessage();
        }

        private static void subItem_MouseEnter(object sender, EventArgs e)
        {
            ToolStripItem item = (ToolStripItem)sender;
            if (item == null)
                return;
            LfToolbarItem lfitem = item.Tag as LfToolbarItem;
            if (lfitem != null)
            {
                try
                {
                    // The status bar shows the first non-empty value among the command
                    // description, the tooltip and the command display name. Failures are
                    // swallowed so hovering never raises.
                    if (lfitem.Command != null && !string.IsNullOrEmpty(lfitem.Command.Description))
                        BaseProject.SetStatusMessage(sender, lfitem.Command.Description);
                    else if (!string.IsNullOrEmpty(lfitem.Tooltip))
                        BaseProject.SetStatusMessage(sender, lfitem.Tooltip);
                    else if (lfitem.Command != null && !string.IsNullOrEmpty(lfitem.Command.DisplayName))
                        BaseProject.SetStatusMessage(sender, lfitem.Command.DisplayName);
                }
                catch (Exception)
                {
                }
            }
        }
        
        /// <summary>
        /// After the overflow's dropdown closes, set all items back to normal visibility.
        /// Note: I don't know why, but ToolStripManager.ToolStrip seems to get cleared right after the DropDownClosed event
        /// so don't use it.  I use the sender as the ToolStripDropDown.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OverflowButton_DropDownClosed(object sender, EventArgs e)
        {
            ToolStripDropDown dropdown = sender as ToolStripDropDown;
            if (dropdown != null)
            {
                foreach (ToolStripItem subitem in dropdown.Items)
                {
                    subitem.Visible = false;
                }
            }
        }

        /// <summary>
        /// When the overflow's dropdown opens, set the visibility of all the 
        /// items with the Tag being a LfToolbarItem to match the visibility on the
        /// LfToolbarItem
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OverflowDropDown_Opening(object sender, CancelEventArgs e)
        {
            // Entries of the strip's built-in overflow drop-down follow their item's Visible flag.
            // Entries without an LfToolbarItem, such as _Overflow and Customize, are always shown.
            ToolStripDropDown dropdown = sender as ToolStripDropDown;
            if (dropdown != null)
            {
                foreach (ToolStripItem subitem in dropdown.Items)
                {
                    LfToolbarItem lfitem = subitem.Tag as LfToolbarItem;
                    if (lfitem != null)
                        subitem.Visible = lfitem.Visible;
                    else
                        subitem.Visible = true;
                }
            }
        }

        private static void strip_Layout(object sender, LayoutEventArgs e)
        {
            StripSeperators(((ToolStrip)sender).Items);
        }
        
        /// <summary>
        /// This routine removes unnecessary separators from the toolbar (those with nothing between them).  
        /// This can happen when
        /// the toolbar width is changed by the user or items are hidden.
        /// </summary>
        internal static void StripSeperators(ToolStripItemCollection tsItems)
        {
            // This is a single pass. Every separator is hidden, and only the last separator of a
            // run that follows a visible item is shown again, once another visible item comes
            // after it. Example: [A, S1, S2, B, S3] shows A S2 B. S1 is dropped as a duplicate and
            // S3 as trailing. A leading separator never shows because havePrevious is still false.
            // The _Overflow entry counts as visible but never releases a pending separator.
            bool havePrevious = false;
            ToolStripItem Seperator = null;
            // Implement correct hiding of sepearators (no double or leading
            // seperators).
            foreach (ToolStripItem item in tsItems)
            {
                // An entry hidden by an earlier pass reports Available as false, so it is still
                // remembered here when something visible precedes it. Without this, a separator
                // hidden once could never be shown again.
                if (item.Available == false)
                {
                    if (item is ToolStripSeparator && havePrevious)
                        Seperator = item;
                    continue;
                }
                if (item is ToolStripSeparator)
                {
                    item.Visible = false;
                    if (havePrevious)
                        Seperator = item;
                }
                else if (Seperator != null && item.Name != "_Overflow")
                {
                    // _Overflow is available but doesn't have an "Owner". If _Overflow is in the tsItems, then there are other items that are hidden
                    Seperator.Visible = true;
                    havePrevious = true;
                    Seperator = null;
                }
                else
                    havePrevious = true;
            };
        }

        private static void toolbar_ShowTextChanged(object sender, EventArgs e)
        {
            LfToolbar toolbar = (LfToolbar)sender;

            if (toolbar.UIItem != null)
                toolbar.UIItem.SuspendLayout();
            MarkItemsDirty(toolbar);
            if (toolbar.UIItem != null)
                toolbar.UIItem.ResumeLayout();
        }
            
        protected static void MarkItemsDirty(LfToolbar tb)
        {
            foreach (LfToolbarItem item in tb.Items)
                item.Dirty = true;
        }
        private static void toolbar_LargeIconChanged(object sender, EventArgs e)
        {
            LfToolbar toolbar = (LfToolbar)sender;

            // Without a live strip there is nothing to resize, and returning before SuspendLayout
            // keeps the suspend and resume calls paired.
            if (toolbar.UIItem != null)
                toolbar.UIItem.SuspendLayout();
            else return;
            if (toolbar.LargeIcon)
                toolbar.UIItem.ImageScalingSize = new Size(32, 32);
            else
                toolbar.UIItem.ImageScalingSize = new Size(16, 16);

            MarkItemsDirty(toolbar);
            if (toolbar.UIItem != null)
            {
                toolbar.UIItem.ResumeLayout(true);

                // Widening the strip by one pixel triggers another layout pass after the image
                // size change.
                toolbar.UIItem.Width = toolbar.UIItem.Width + 1;
            }
        }


        /// <summary>
        /// Generates an overflow for the toolbar, this is a hidden button whose
        /// sole task is to popup a menu with any toolbar options chosen by the user
        /// </summary>
        /// <param name="strip"></param>
        private static void DoOverflowButton(ToolStrip strip)
        {
            OverflowMenuItem overflow = new OverflowMenuItem();
            overflow.DropDown = new ThemedContextMenuStrip();
            ((ContextMenuStrip)overflow.DropDown).ShowCheckMargin = true;
            ((ContextMenuStrip)overflow.DropDown).ShowImageMargin = true;
            overflow.DropDown.AutoClose = true;

            // Cancelling the close on item clicks lets several items be toggled in one opening.
            overflow.DropDown.Closing += new ToolStripDropDownClosingEventHandler(DropDown_Closing);
            // The drop-down starts with placeholder entries so HasDropDownItems is true and the
            // submenu can open. The real list is built in overflowmenu_DropDownOpening and cleared
            // again on close.
            overflow.DropDown.Items.Add(new ToolStripMenuItem());
            // A non-empty OverflowButtonText overrides the built-in resource text.
            if (OverflowButtonText != null && OverflowButtonText.ToString().Length > 0)
                overflow.Text = OverflowButtonText.ToString();
            else
                overflow.Text = Obnevio.Resource.LfToolbar_OverflowText.Replace(".", " ");
            // The strip is kept in Tag so the opening handler can enumerate its entries. Because
            // that Tag is not an LfToolbarItem, Save and the reorder skip this entry, and
            // StripSeperators recognises it by the name _Overflow.
            overflow.Tag = strip;
            overflow.Name = "_Overflow";
            // Dropdown menus to not resize properly if they have no items on them even though there will
            // be items when the event is fired ( it is a race condition )
            overflow.DropDown.Items.Add(new ToolStripMenuItem("Placeholder"));
            overflow.DropDownOpening += new EventHandler(overflowmenu_DropDownOpening);
            overflow.DropDownClosed += new EventHandler(overflowmenu_DropDownClosed);
            overflow.Overflow = ToolStripItemOverflow.Always;

            strip.Items.Add(overflow);
        }

        /// <summary>
        /// Generates a Customize button for the toolbar, this is a hidden button whose
        /// sole task is to popup a menu with the toolbar options for the customize dialog.
        /// </summary>
        /// <param name="strip"></param>
        private static void DoCustomizeButton(ToolStrip strip)
        {
            ToolStripButton customize = new ToolStripButton();
            customize.Text = Obnevio.Resource.LfToolbar_CustomizeText;
            customize.Name = "Customize";
            customize.DisplayStyle = ToolStripItemDisplayStyle.Text;
            // Always placed in the overflow drop-down and shown as text only.
            customize.Overflow = ToolStripItemOverflow.Always;
            customize.Click += new EventHandler(CustomizeButton_Click);
            strip.Items.Add(customize);
        }
        
        private static void CustomizeButton_Click(object sender, EventArgs e)
        {
        }

        internal static ContextMenuStrip CreateCheckImageContextMenuStrip()
        {
            ContextMenuStrip checkContext = new ThemedContextMenuStrip();
            return checkContext;
        }

        private static void DropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // We only want the user to be able to close it via clicking away from it, not clicking
            // on an item in the window or on the arrow.
            if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
                e.Cancel = true;
        }

        private static void overflowmenu_DropDownOpening(object sender, EventArgs e)
        {
            ToolStripMenuItem overflow = (ToolStripMenuItem)sender;
            ToolStrip strip = (ToolStrip)overflow.Tag;

            // No need to repeat code here, simply clear all the old items, and rebuild the list.

            overflow.DropDownItems.Clear();
            LfToolbar toolbar = null;
            bool hasImage = false;
            foreach (ToolStripItem item in strip.Items)
            {
                // The list is rebuilt on every opening. Separators, the overflow entry itself and
                // entries whose Tag is not an LfToolbarItem, such as Customize, are left out.
                if (item is ToolStripSeparator || (object)overflow == (object)item)
                    continue;
                LfToolbarItem lfitem = item.Tag as LfToolbarItem;
                if (lfitem == null || lfitem.LinkedItem != null)
                    continue; // don't add linked items to the menu

                ToolStripMenuItem menuitem = new ToolStripMenuItem();

                if (item is ToolStripComboBox || lfitem.Command != null)
                    menuitem.Text = lfitem.Command.DisplayName;
                else
                    menuitem.Text = item.Text;

                // The check shows whether the strip entry is currently visible. Items that are not
                // user-visible are hidden from the list.
                menuitem.Checked = item.Visible;
                menuitem.Tag = item;
                menuitem.Image = item.Image;
                menuitem.Visible = lfitem.IsUserVisible;
                if (menuitem.Image != null)
                    hasImage = true;

                menuitem.Click += new EventHandler(OverflowButtonClick);
                overflow.DropDownItems.Add(menuitem);
                if (toolbar == null)
                {
                    LfToolbarItem lfToolbarItem = item.Tag as LfToolbarItem;
                    if (lfToolbarItem != null)
                        toolbar = lfToolbarItem.Toolbar;
                }
            }
            ((ContextMenuStrip)overflow.DropDown).ShowImageMargin = hasImage;
        }

        private static void overflowmenu_DropDownClosed(object sender, EventArgs e)
        {
            ToolStripMenuItem overflow = (ToolStripMenuItem)sender;

            // Handlers are detached before clearing. Removing a freshly created delegate works
            // because delegates compare equal by target and method.
            foreach (ToolStripItem item in overflow.DropDownItems)
                item.Click -= new EventHandler(OverflowButtonClick);
            overflow.DropDownItems.Clear();
        }
        private static void OverflowButtonClick(object sender, EventArgs e)
        {
            ToolStripMenuItem clicked = (ToolStripMenuItem)sender;
            // The menu item has no CheckOnClick, so the check is toggled here, and the new state
            // becomes the item's visibility.
            clicked.Checked = !clicked.Checked;
            ToolStripItem item = (ToolStripItem)clicked.Tag;
            LfToolbarItem subitem = (LfToolbarItem)item.Tag;
            // Layout is suspended on the strip so both visibility changes are laid out together.
            item.Owner.SuspendLayout();

            subitem.Visible = clicked.Checked;
            // Only the first item linked to the clicked one follows its visibility.
            foreach (LfToolbarItem subitem2 in subitem.Toolbar.Items)
            {
                if ((object)subitem2.LinkedItem == (object)subitem)
                {
                    subitem2.Visible = clicked.Checked;
                    break;
                }
            }
            item.Owner.ResumeLayout();
        }       

        #region ToolStrip Controls
        private static void lfgroup_MenuChanged(object sender, EventArgs e)
        {
            if (sender is LfToolbarGroupItem)
            {
                LfToolbarGroupItem item = sender as LfToolbarGroupItem;
                // Rebuilds the drop-down from the new menu for whichever button type the item was
                // generated as. A split button is not a ToolStripDropDownButton, so at most one
                // branch applies.
                if (item.InterfaceItem is ToolStripDropDownButton)
                {
                    ToolStripDropDownButton typedItem = (ToolStripDropDownButton)item.InterfaceItem;
                    LfMenu menu = item.Menu;
                    ToolStripMenuItem tsitem = LfMenu.GenerateToolStripItems(menu);
                    typedItem.DropDown = tsitem.DropDown;
                }
                if (item.InterfaceItem is ToolStripSplitButton)
                {
                    ToolStripSplitButton typedItem = (ToolStripSplitButton)item.InterfaceItem;
                    LfMenu menu = item.Menu;
                    ToolStripMenuItem tsitem = LfMenu.GenerateToolStripItems(menu);
                    typedItem.DropDown = tsitem.DropDown;
                }
            }
        }

        private static void dropdown_DropDownOpening(object sender, EventArgs e)
        {
            if (sender is ToolStripDropDownButton)
            {
                ToolStripDropDownButton typedItem = sender as ToolStripDropDownButton;
                // If this is a dynamic button, check if we need to update the drop-down first before
                // updating the tooltip item state.
                LfDynamicDropDownToolbarItem dropdownitm = typedItem.Tag as LfDynamicDropDownToolbarItem;
                // The dynamic list is rebuilt only when NotifyMenuOpening returns true. Otherwise
                // the previous entries, or the placeholder, stay.
                if ((dropdownitm != null) && dropdownitm.DynamicItem.NotifyMenuOpening())
                {
                    // Clear all the old items off
                    typedItem.DropDown.Items.Clear();
                    // Get the newly generated items and add them to the top menu uh..
                    ToolStripMenuItem item = LfMenu.GenerateToolStripItems(dropdownitm.DynamicItem.Menu);
                    if (item != null)
                    {
                        // The items are copied to an array first because a ToolStripItem belongs
                        // to one collection at a time. Adding it elsewhere removes it from
                        // DropDownItems, which must not change while it is being read.
                        ToolStripItem[] items = new ToolStripItem[item.DropDownItems.Count];
                        item.DropDownItems.CopyTo(items, 0);
                        typedItem.DropDown.Items.AddRange(items);
                    }
                }
                foreach (ToolStripItem item in typedItem.DropDownItems)
                {
                    if (item.Tag is LfMenuItem)
                    {
                        LfMenuItem menu = (LfMenuItem)item.Tag;
                        menu.Update();
                        item.Enabled = menu.Enabled;
                        item.Visible = menu.Visible;
                        if (item is ToolStripButton)
                            ((ToolStripButton)item).Checked = menu.Checked;
                    }
                }
            }
            else if (sender is ToolStripSplitButton)
            {
                foreach (ToolStripItem item in (sender as ToolStripSplitButton).DropDownItems)
                {
                    if (item.Tag is LfMenuItem)
                    {
                        LfMenuItem menu = (LfMenuItem)item.Tag;
                        menu.Update();
                        item.Enabled = menu.Enabled;
                        item.Visible = menu.Visible;
                        if (item is ToolStripButton)
                            ((ToolStripButton)item).Checked = menu.Checked;
                    }
                }
            }
        }
        private static void dropDown_DropDownClosed(object sender, EventArgs e)
        {
            if (sender is ToolStripDropDownButton)
            {
                ToolStripDropDownButton typedItem = sender as ToolStripDropDownButton;
                LfDynamicDropDownToolbarItem dropdownitm = typedItem.Tag as LfDynamicDropDownToolbarItem;
                if ((dropdownitm != null) && typedItem.DropDown.Items.Count == 0)
                    // After closing, add a dummy item so it will appear to have a dropdown option
                    typedItem.DropDown.Items.Add(string.Empty);
            }
        }

        private static void combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is ToolStripComboBox)
            {
                ToolStripComboBox typedItem = sender as ToolStripComboBox;
                LfToolbarComboBoxItem combo = typedItem.Tag as LfToolbarComboBoxItem;
                if ((combo != null) && (combo.Command is CommandChoice))
                {
                    combo.CommandChoice.SelectedText = typedItem.Text;
                    combo.CommandChoice.SelectedObject = typedItem.SelectedItem;
                }
            }
        }

        private static void combo_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter commits the typed text to the item when it differs, then moves focus to the
            // next control on the form.
            if (e.KeyCode == Keys.Enter)
            {
                ToolStripComboBox typedItem = sender as ToolStripComboBox;
                if (typedItem != null)
                {
                    LfToolbarComboBoxItem combo = typedItem.Tag as LfToolbarComboBoxItem;
                    if (combo != null)
                    {
                        if (typedItem.Text != combo.SelectedText)
                            combo.SelectedText = typedItem.Text;
                    }
                    // tab to next control
                    typedItem.ComboBox.FindForm().SelectNextControl(typedItem.ComboBox, true, false, false, false);
                }
            }
        }

        private static void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // All control characters, Enter and Backspace among them, are swallowed here.
            // Backspace is carried out in LfToolStripTextBox.ProcessDialogKey instead.
            if (Char.IsControl(e.KeyChar))
                e.Handled = true;

        }
        private static void textBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                ToolStripTextBox typedItem = sender as ToolStripTextBox;
                if (typedItem != null)
                {
                    LfToolbarTextBoxItem textbox = typedItem.Tag as LfToolbarTextBoxItem;
                    if (textbox != null)
                    {
                        if (typedItem.Text != textbox.SelectedText)
                            textbox.SelectedText = typedItem.Text;
                    }
                    // tab to next control
                    typedItem.TextBox.FindForm().SelectNextControl(typedItem.TextBox, true, true, false, false);
                }
            }
        }

        /// <summary>
        /// Shared by edit boxes on focus loss and by search boxes on search text change, and the
        /// sender's type decides which item is updated. Both directions compare before writing, so
        /// a change made here does not bounce back from selneDorBox_TextChanged.
        /// </summary>
        private static void textBox_LostFocus(object sender, EventArgs e)
        {
            ToolStripTextBox typedItem = sender as ToolStripTextBox;
            if (typedItem != null)
            {
                LfToolbarTextBoxItem textbox = typedItem.Tag as LfToolbarTextBoxItem;
                if (textbox != null)
                {
                    if (typedItem.Text != textbox.SelectedText)
                    {
                        textbox.SelectedText = typedItem.Text;
                        return;
                    }
                }
            }
            else
            {
                SearchTextBox searchBox = sender as SearchTextBox;
                if (searchBox != null)
                {
                    LFToolbarSearchBoxItem lfSearchBoxItem = searchBox.Tag as LFToolbarSearchBoxItem;
                    if (lfSearchBoxItem != null)
                    {
                        if (searchBox.Text != lfSearchBoxItem.Text)
                        {
                            lfSearchBoxItem.SelectedText = searchBox.Text;
                        }
                    }
                }
            }
        }
        private static void combo_LostFocus(object sender, EventArgs e)
        {
            ToolStripComboBox typedItem = sender as ToolStripComboBox;
            if (typedItem != null)
            {
                LfToolbarComboBoxItem combo = typedItem.Tag as LfToolbarComboBoxItem;
                if (combo != null)
                {
                    if (typedItem.Text != combo.SelectedText)
                    {
                        combo.SelectedText = typedItem.Text;
                    }
                }
            }
        }

        private static void selneDorBox_TextChanged(object sender, EventArgs e)
        {
            LfToolbarTextBoxItem lfcombo = sender as LfToolbarTextBoxItem;
            if (lfcombo != null)
            {
                ToolStripTextBox combo = lfcombo.InterfaceItem as ToolStripTextBox;
                if (combo != null && combo.Text != lfcombo.SelectedText)
                {
                    combo.Text = lfcombo.SelectedText;
                }
            }
        }

        private static void lfcombo_TextChanged(object sender, EventArgs e)
        {
            if (sender is LfToolbarComboBoxItem)
            {
                LfToolbarComboBoxItem lfcombo = sender as LfToolbarComboBoxItem;
                ToolStripComboBox combo = lfcombo.InterfaceItem as ToolStripComboBox;
                if (combo != null && combo.Text != lfcombo.SelectedText)
                {
                    // When the command holds a selected object, that object is selected first. The
                    // text is forced afterwards only if selecting did not already produce it.
                    if (lfcombo.Command is CommandChoice && lfcombo.CommandChoice.SelectedObject != null)
                    {
                        combo.SelectedItem = lfcombo.CommandChoice.SelectedObject;
                        if (combo.Text != lfcombo.SelectedText)
                            combo.Text = lfcombo.SelectedText;
                    }
                    else
                        combo.Text = lfcombo.SelectedText;
                }
            }
        }

        private static void lfcombo_SelectionChanged(object sender, EventArgs e)
        {
            if (sender is LfToolbarComboBoxItem)
            {
                LfToolbarComboBoxItem lfcombo = sender as LfToolbarComboBoxItem;
                ToolStripComboBox combo = lfcombo.InterfaceItem as ToolStripComboBox;
                // The comparison is by reference.
                if (combo != null && combo.SelectedItem != lfcombo.SelectedItem)
                {
                    combo.SelectedItem = lfcombo.SelectedItem;
                }
            }
        }

        private static void lfcombo_RefreshChoiceList(object sender, EventArgs e)
        {
            if (sender is LfToolbarComboBoxItem)
            {
                LfToolbarComboBoxItem lfcombo = sender as LfToolbarComboBoxItem;
                ToolStripComboBox combo = lfcombo.InterfaceItem as ToolStripComboBox;
                if (combo != null)
                {
                    // Clearing the items also clears the box's selection, and it is not restored
                    // here.
                    combo.Items.Clear();
                    foreach (object o in lfcombo.Choices)
                        combo.Items.Add(o);

                }
            }
        }
        /// <summary>
        /// Update the drop down with the ChoiceList if there is such a list on this
        /// combobox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void combo_DropDown(object sender, EventArgs e)
        {
            ToolStripComboBox typedItem = (ToolStripComboBox)sender;
            LfToolbarComboBoxItem combo = typedItem.Tag as LfToolbarComboBoxItem;
            // Delay-loaded choices are fetched on the first opening only. The flag is cleared
            // before the request, so the request is not repeated.
            if (combo != null && combo.DelayLoad == true)
            {
                combo.DelayLoad = false;
                combo.RequestDelayLoad();
                object selected = typedItem.SelectedItem;
                for (int i = typedItem.Items.Count - 1; i >= 0; i--)
                {
                    typedItem.Items.RemoveAt(i);
                }
                for (int i = 0; i < combo.Choices.Count; i++)
                {
                    // The selection is moved to the matching instance in the new list, so
                    // SelectedItem can find it there. Values are matched with Equals.
                    if (object.Equals(selected, combo.Choices[i]))
                    {
                        selected = combo.Choices[i];
                    }
                    typedItem.Items.Insert(i, combo.Choices[i]);
                }
                typedItem.SelectedItem = selected;
            }
        }

        protected static void SubscribeSubItemToToolbarItem(LfToolbarItem toolbaritem)
        {
            // Status and progress items are refreshed by LfToolbarStatusItem. All others use
            // toolbaritem_OnDirty plus hover handlers, which requires InterfaceItem to be set
            // already.
            if (toolbaritem.ItemType == LfToolbarItemType.StatusLabel ||
                toolbaritem.ItemType == LfToolbarItemType.ProgressBar)
            {
                toolbaritem.OnDirty += new EventHandler(LfToolbarStatusItem.UpdateStatusBarItem);
                toolbaritem.VisibleChanged += new EventHandler(LfToolbarStatusItem.UpdateStatusBarItemVisible);
            }
            else
            {
                toolbaritem.OnDirty += new EventHandler(toolbaritem_OnDirty);
                toolbaritem.InterfaceItem.MouseEnter += new EventHandler(subItem_MouseEnter);
                toolbaritem.InterfaceItem.MouseLeave += new EventHandler(subItem_MouseLeave);
            }
        }
        private static void UnSubscribeSubItemToToolbarItem(LfToolbarItem toolbaritem)
        {
            if (toolbaritem.ItemType == LfToolbarItemType.StatusLabel)
            {
                toolbaritem.OnDirty -= new EventHandler(LfToolbarStatusItem.UpdateStatusBarItem);
                toolbaritem.VisibleChanged -= new EventHandler(LfToolbarStatusItem.UpdateStatusBarItemVisible);
            }
            else
            {
                toolbaritem.OnDirty -= new EventHandler(toolbaritem_OnDirty);
                toolbaritem.InterfaceItem.MouseEnter -= new EventHandler(subItem_MouseEnter);
                toolbaritem.InterfaceItem.MouseLeave -= new EventHandler(subItem_MouseLeave);
            }
        }
        /// <summary>
        /// Re-applies every property of a logical item to its control when the item reports dirty,
        /// then clears the item's flag.
        /// </summary>
        private static void toolbaritem_OnDirty(object sender, EventArgs e)
        {
            if (sender is LfToolbarItem)
            {
                LfToolbarItem lfitem = (LfToolbarItem)sender;
                if (lfitem.InterfaceItem != null)
                {
                    ToolStripItem item = lfitem.InterfaceItem;
                    // The control's Name becomes the item's name, replacing the command ID
                    // assigned at generation.
                    item.Name = lfitem.Name;
                    if (lfitem.ItemType != LfToolbarItemType.ComboBox &&
                        lfitem.ItemType != LfToolbarItemType.EditBox &&
                        lfitem.ItemType != LfToolbarItemType.SearchBox)
                    {
                        // Labels fall back to Name when Text is empty and are assigned only on a
                        // change. Other types use Text, or Name when Text is empty, except status
                        // labels, which always take Text.
                        if (lfitem.ItemType == LfToolbarItemType.Label)
                        {
                            if (String.IsNullOrEmpty(lfitem.Text) && lfitem.Name != item.Text)
                                item.Text = lfitem.Name;
                            else if (!String.IsNullOrEmpty(lfitem.Text) && lfitem.Text != item.Text)
                                item.Text = lfitem.Text;
                        }
                        else
                            if (String.IsNullOrEmpty(lfitem.Text) &&
                            lfitem.ItemType != LfToolbarItemType.StatusLabel)
                            item.Text = lfitem.Name;
                        else
                            item.Text = lfitem.Text;
                    }

                    item.Image = lfitem.Icon;
                    // As of .NET 2.0 this is the recommended way to add tooltips
                    item.ToolTipText = lfitem.Tooltip;

                    item.Visible = (lfitem.LinkedItem == null) ? lfitem.IsVisibleEffective : lfitem.LinkedItem.IsVisibleEffective;
                    item.Enabled = (lfitem.LinkedItem == null) ? lfitem.Enabled : lfitem.LinkedItem.Enabled;

                    // Strip all of the '&'s in the text
                    if (!string.IsNullOrEmpty(item.Text) &&
                        lfitem.ItemType != LfToolbarItemType.EditBox &&
                        lfitem.ItemType != LfToolbarItemType.SearchBox)
                        item.Text = item.Text.Replace("&", String.Empty);
                    // Delete out the command key specification from the name also.
                    if (!String.IsNullOrEmpty(item.Name))
                        item.Name = item.Name.Replace("&", String.Empty);

                    
                    // Display style follows the same rules as generation: ShowText gives image and
                    // text, labels show text only, and others show the image only. ShowTextOnRight
                    // and status items then force image and text, each with its own image
                    // placement.
                    ToolStripItemDisplayStyle displayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    if (lfitem.Toolbar.ShowText)
                    {
                        displayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    }
                    else if (lfitem.ItemType == LfToolbarItemType.Label)
                        displayStyle = ToolStripItemDisplayStyle.Text;
                    else
                        displayStyle = ToolStripItemDisplayStyle.Image;

                    if (lfitem.ShowTextOnRight)
                    {
                        item.TextImageRelation = TextImageRelation.ImageBeforeText;
                        displayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    }
                    else if (lfitem is LfToolbarStatusItem)
                    {
                        item.TextImageRelation = TextImageRelation.TextBeforeImage;
                        displayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    }
                    else
                        item.TextImageRelation = TextImageRelation.ImageAboveText;

                    if (item.DisplayStyle != displayStyle)
                        item.DisplayStyle = displayStyle;

                    item.TextAlign = lfitem.TextAlignment;

                    switch (lfitem.ItemType)
                    {
                        case LfToolbarItemType.ToggleButton:
                            ToolStripButton button = item as ToolStripButton;
                            if (button != null)
                                button.Checked = lfitem.Checked;
                            break;
                        case LfToolbarItemType.DropDown:
                            // A drop-down with ShowText but no image shows only its text.
                            if (lfitem.ShowText && item.Image == null)
                                item.DisplayStyle = ToolStripItemDisplayStyle.Text;
                            break;
                        case LfToolbarItemType.ComboBox:
                            LfToolbarComboBoxItem combo = lfitem as LfToolbarComboBoxItem;
                            // For a non-editable box the list is rebuilt only when the count
                            // differs or a choice is missing. Example: choices {A, B} against box
                            // items {A, C} have equal counts, but B is missing, so the list is
                            // replaced and the selection restored.
                            if (combo != null && !combo.AllowUserEdit)
                            {
                                ToolStripComboBox combobox = item as ToolStripComboBox;
                                if (combobox != null)
                                {
                                    bool update = false;
                                    if (combo.Choices.Count != combobox.Items.Count)
                                        update = true;
                                    else
                                    {
                                        foreach (object o in combo.Choices)
                                        {
                                            if (!combobox.Items.Contains(o))
                                            {
                                                update = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (update)
                                    {
                                        combobox.Items.Clear();
                                        combobox.Items.AddRange(combo.Choices.ToArray());
                                        combobox.SelectedItem = combo.SelectedItem;
                                    }
                                }
                            }
                            break;
                        case LfToolbarItemType.ProgressBar:
                            // These casts throw if the control or item class does not fit the
                            // type. Value must lie between Minimum and Maximum or the setter
                            // throws, which is why it is assigned last.
                            ToolStripProgressBar barprogress = (ToolStripProgressBar)item;
                            LfToolbarProgressItem lfbarprogress = (LfToolbarProgressItem)lfitem;
                            barprogress.Minimum = lfbarprogress.Min;
                            barprogress.Maximum = lfbarprogress.Max;
                            barprogress.Value = lfbarprogress.Position;
                            break;
                    }
                }
                lfitem.Dirty = false;
            }
        }

        protected static void ToolBarButton_Click(object sender, EventArgs e)
        {
            LfToolbarItem lfitem = ((ToolStripItem)sender).Tag as LfToolbarItem;
            lfitem.Click();     // perform our click handling
        }

        private static void ToolBarButton_CheckedChanged(object sender, EventArgs e)
        {
            ToolStripButton button = (ToolStripButton)sender;
            LfToolbarItem lfitem = button.Tag as LfToolbarItem;
            lfitem.Checked = button.Checked;

            // Don't put anything in here or we'll get an endless loop!
        }
        #endregion ToolStrip Controls
        #endregion Generate Toolbar

        #region SAVE
        /// <summary>
        /// Saves this item as a toolbar tag and all of its properties inside of it.
        /// </summary>
        /// <param name="writer"></param>
        public void SaveWithWrapper(XmlWriter writer)
        {
            writer.WriteStartElement("Toolbar");
            Save(writer);
            writer.WriteEndElement();
        }
        /// <summary>
        /// Begins with the name of the toolbar and writes all of the settings and the items.
        /// This will not write the wrapper Toolbar tag.
        /// </summary>
        /// <param name="writer"></param>
        public void Save(XmlWriter writer)
        {
            // This element order is the order Load reads back by position. The Size element
            // carries the LargeIcon flag.
            writer.WriteElementString("Name", this.Name);
            XmlUtility.WriteElementString(writer, "Size", this.LargeIcon);
            XmlUtility.WriteElementString(writer, "ShowText", this.ShowText);
            writer.WriteStartElement("Items");
            XmlUtility.WriteAttributeString(writer, "UsesCommandId", true);
            XmlUtility.WriteAttributeString(writer, "LoadItemOrder", true);
            // Strip order is used only when the strip holds exactly one entry per item plus
            // _Overflow, e.g. 5 items and 6 strip entries. With a Customize entry, or with items
            // that were never placed on the strip, the count differs and collection order is
            // written instead.
            if (this.UIItem != null && this.UIItem.Items.Count == this.Items.Count + 1)
            {
                // Use the _Overflow item for it's index
                foreach (ToolStripItem itm in this.UIItem.Items)
                {
                    // Don't save the _Overflow or Customize controls
                    if (itm.Tag is LfToolbarItem)
                        ((LfToolbarItem)itm.Tag).Save(writer);
                }
            }
            else
            {
                foreach (LfToolbarItem item in this.Items)
                    item.Save(writer);
            }
            writer.WriteEndElement();
        }
        #endregion SAVE

        #region LOAD
        /// <summary>
        /// This loads settings onto this toolbar from an XML file.  It assumes that it
        /// is wrapped by an enlcosing "Toolbar" tag.
        /// </summary>
        /// <param name="reader"></param>
        public void Load(XmlReader reader)
        {
            // This snapshot of the current items is what the overload applies settings to, and
            // later uses to restore any entry missing from Items.
            List<LfToolbarItem> items = new List<LfToolbarItem>();
            foreach (LfToolbarItem item in Items)
                items.Add(item);
            // The Toolbar wrapper is optional. With it, the reader is moved inside and past its
            // end tag; without it, reading starts at the Name element.
            bool hasWrapper = reader.IsStartElement("Toolbar");
            if (hasWrapper)
            {
                reader.ReadStartElement("Toolbar");
            }
            Load(reader, items);
            if (hasWrapper)
            {
                reader.ReadEndElement();
            }
        }
        /// <summary>
        /// This loads settings onto this toolbar from an XML file.  It is safe to assume that
        /// reader is positioned on a tag that enclosed all these other settings. 
        /// It does not do this via the XML serializer because the XML serializer creates
        /// a new object when it deserializes something, causing us to to re-initialize
        /// the toolbar.
        /// </summary>
        /// <param name="reader"></param>
        public void Load(XmlReader reader, List<LfToolbarItem> items)
        {
            // These reads are positional and check no element names. They consume whatever
            // elements come next, so the file must follow the Name, Size, ShowText, Items order
            // that Save writes.
            this.Name = reader.ReadElementContentAsString();
            this.LargeIcon = reader.ReadElementContentAsBoolean();
            this.ShowText = reader.ReadElementContentAsBoolean();


            // Both attributes default to false for files written without them. Save always writes
            // them as true.
            bool useCommandID = XmlUtility.GetAttributeAsBoolean(reader, "UsesCommandId", false);
            bool loadItemOrder = XmlUtility.GetAttributeAsBoolean(reader, "LoadItemOrder", false);
            List<String> itemOrder = new List<string>();
            // An empty Items element holds no entries. itemOrder stays empty, so a later reorder
            // appends every strip entry in its current order.
            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("Items");
                if (useCommandID)
                {

                    // Visibility is keyed by command ID and seeded with the current values, so
                    // items absent from the file keep their visibility. When several items share a
                    // command ID, the first one seeds the entry and all of them receive the same
                    // value below.
                    Dictionary<string, bool> visibilities = new Dictionary<string, bool>();
                    foreach (LfToolbarItem item in items)
                    {
                        if (item.Command != null)
                        {
                            // Use the first one we find, we're ignoring duplicates for now
                            if (!visibilities.ContainsKey(item.Command.ID))
                                visibilities.Add(item.Command.ID, item.Visible);
                        }
                    }
                    // When using the Command ID, it doesn't matter what the names say, just parse for
                    // the Command ID's and their Visible Property
                    while (reader.IsStartElement("ToolbarItem"))
                    {
                        // Every ToolbarItem ID is recorded in itemOrder, including IDs that no
                        // item has; those simply find no entry when reordering. Read moves past
                        // the element in one step, which relies on each ToolbarItem being an empty
                        // element.
                        string id = reader.GetAttribute("Command");
                        bool vis = XmlUtility.GetAttributeAsBoolean(reader, "Visible", true);
                        if (!string.IsNullOrEmpty(id) && visibilities.ContainsKey(id))
                            visibilities[id] = vis;
                        itemOrder.Add(id);
                        reader.Read();
                    }
                    foreach (LfToolbarItem item in items)
                    {
                        if (item.Command != null)
                            item.Visible = visibilities[item.Command.ID];
                    }
                }
                else
                {
                    // Name matching is positional. An entry is consumed only if it names the
                    // current item, so the file must list items in collection order, and an
                    // unmatched item leaves the reader where it is.
                    foreach (LfToolbarItem item in items)
                    {
                        if (reader.IsStartElement() && reader.GetAttribute("Name") == item.Name)
                        {
                            item.Visible = XmlUtility.GetAttributeAsBoolean(reader, "Visible", true);
                            reader.Read();
                        }
                        if (item.Command != null)
                            itemOrder.Add(item.Command.ID);
                    }
                }
                reader.ReadEndElement();
            }
            if (loadItemOrder && UIItem != null)
            {
                ToolStripItem[] temps;
                // The strip is rebuilt from a copy. Each entry whose item's command ID appears in
                // itemOrder is re-added in file order, and each match is nulled in the copy so a
                // repeated ID claims the next entry rather than the same one twice. Example: strip
                // [A, B, C, _Overflow] with saved order [C, A] becomes [C, A, B, _Overflow].
                ToolStripItem[] unsortedItems = temps = new ToolStripItem[UIItem.Items.Count];
                UIItem.Items.CopyTo(unsortedItems, 0);
                UIItem.Items.Clear();
                foreach (string cmdid in itemOrder)
                {
                    for (int i = 0; i < unsortedItems.Length; i++)
                    {
                        if (unsortedItems[i] != null && unsortedItems[i].Tag is LfToolbarItem &&
                            ((LfToolbarItem)unsortedItems[i].Tag).Command != null &&
                            ((LfToolbarItem)unsortedItems[i].Tag).Command.ID == cmdid)
                        {
                            UIItem.Items.Add(unsortedItems[i]);
                            unsortedItems[i] = null;
                            break;
                        }
                    }
                }
                // Entries the saved order did not claim, including _Overflow and Customize, are
                // appended in their previous relative order, so nothing is dropped from the strip.
                for (int i = 0; i < unsortedItems.Length; i++)
                {
                    if (unsortedItems[i] != null)
                        UIItem.Items.Add(unsortedItems[i]);
                }
            }
            else
            {
                // Without a reorder, any item from the snapshot that is no longer in Items is
                // added back at the end. Membership is checked by reference.
                foreach (LfToolbarItem item in items)
                {
                    bool found = false;
                    foreach (LfToolbarItem item2 in Items)
                    {
                        if ((object)item == (object)item2)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        Items.Add(item);
                }
            }
            // Linked items are handled last so they copy the visibility their linked item received
            // above.
            foreach (LfToolbarItem item in Items)
            {
                if (item.LinkedItem != null)
                {
                    item.Visible = item.LinkedItem.Visible;
                }
            }

        }

        /// <summary>
        /// This loads settings onto this toolbar from an XML file.  It is safe to assume that
        /// reader is positioned on a tag that enclosed all these other settings. 
        /// It does not do this via the XML serializer because the XML serializer creates
        /// a new object when it deserializes something, causing us to to re-initialize
        /// the toolbar.
        /// </summary>
        /// <param name="reader"></param>
        public void LoadSettings(XmlReader reader)
        {
            this.Name = reader.ReadElementContentAsString();
            this.LargeIcon = reader.ReadElementContentAsBoolean();
            this.ShowText = reader.ReadElementContentAsBoolean();
            reader.ReadStartElement("Items");
            // Unlike Load, this overload expects no wrapper and loops while the current node is
            // named ToolbarItem.
            while (reader.Name == "ToolbarItem")
            {
                string name = reader.GetAttribute("Name");
                // Lookup is by the Name attribute first. When no item has that name, the first
                // item whose command ID equals the Command attribute is used, and entries matching
                // neither are skipped.
                LfToolbarItem item = this.Items[name];

                if (item == null)
                {
                    string command = reader.GetAttribute("Command");
                    // Can't find item with matching name, try to load via 
                    // the command
                    foreach (LfToolbarItem item2 in this.Items)
                    {
                        if (item2.Command != null && item2.Command.ID == command)
                        {
                            item = item2;
                            break;
                        }
                    }
                }
                if (item != null)
                {
                    item.Load(reader);
                }
                reader.Read();
            }
        }

        public void Load(List<LfToolbarItem> items)
        {
            foreach (LfToolbarItem item in items)
                Items.Add(item);
        }
        #endregion LOAD


        #region Internal Properties

        internal int Left
        {
            [DebuggerStepThrough()]
            get
            {
                return m_Left;
            }
            [DebuggerStepThrough()]
            set
            {
                m_Left = value;
            }
        }
        internal int Top
        {
            [DebuggerStepThrough()]
            get
            {
                return m_Top;
            }
            [DebuggerStepThrough()]
            set
            {
                m_Top = value;
            }
        }

        #endregion Internal Properties

        private class OverflowMenuItem : ToolStripMenuItem
        {
            /// <summary>
            /// Counts the drop-down's own items, so the placeholders make the entry report a
            /// submenu before the real list exists.
            /// </summary>
            public override bool HasDropDownItems
            {
                get
                {
                    return DropDown.Items.Count > 0;
                }
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                if (Owner != null)
                {
                    ToolStripRenderer renderer = Owner.Renderer;
                    RightToLeft rightToLeft = RightToLeft;
                    ArrowDirection ad = ArrowDirection.Down;

                    // Highlight text when selected or pressed, menu text otherwise, and
                    // ControlDark whenever the entry is disabled.
                    Color ds = Selected || Pressed ? SystemColors.HighlightText : SystemColors.MenuText;
                    ds = Enabled ? ds : SystemColors.ControlDark;
                    
                    Size size = new Size(5, 3);
                    // Example: a 100 by 22 clip gives a 5 by 3 arrow at x = 91, y = 9, since 19
                    // divided by 2 is truncated.
                    int x = e.ClipRectangle.Width - size.Width - 4;
                    int y = (e.ClipRectangle.Height - size.Height) / 2;
                    Rectangle dropDownArrowRect = new Rectangle(x, y, size.Width, size.Height);
                    renderer.DrawArrow(new ToolStripArrowRenderEventArgs(e.Graphics, this, dropDownArrowRect, ds, ad));
                }
            }
        }

        #region SelneDorBox Controls
        internal class LfToolStripTextBox : ToolStripTextBox, ISupportEditMenu
        {
            protected override bool ProcessDialogKey(Keys keyData)
            {
                // Backspace is applied by hand here because the KeyPress handler discards control
                // characters. With nothing selected and the caret past the start, one character
                // before the caret is removed. Otherwise the selection is deleted, which changes
                // nothing at the start with no selection.
                if (keyData == Keys.Back)
                {
                    TextBoxBase tb = this.Control as TextBoxBase;
                    if (tb != null)
                    {
                        // We don't want to handle the special case of selected text removal.
                        if (tb.SelectedText.Length == 0 && tb.SelectionStart != 0)
                        {
                            int start = tb.SelectionStart;
                            tb.Text = tb.Text.Remove(tb.SelectionStart - 1, 1);
                            tb.SelectionStart = start;
                        }
                        else
                        {
                            tb.SelectedText = String.Empty;
                        }
                    }
                }

                return base.ProcessDialogKey(keyData);
            }

            #region ISupportEditMenu Members

            bool ISupportEditMenu.CanUndo()
            {
                return this.TextBox.CanUndo;
            }

            bool ISupportEditMenu.CanRedo()
            {
                return false;
            }

            bool ISupportEditMenu.CanCut()
            {
                return (!String.IsNullOrEmpty(this.TextBox.SelectedText));
            }

            bool ISupportEditMenu.CanCopy()
            {
                return (!String.IsNullOrEmpty(this.TextBox.SelectedText));
            }

            bool ISupportEditMenu.CanPaste()
            {
                // Paste is offered whenever the clipboard holds text.
                return Clipboard.ContainsText();
            }

            bool ISupportEditMenu.CanDelete()
            {
                return (!String.IsNullOrEmpty(this.TextBox.SelectedText));
            }

            bool ISupportEditMenu.CanSelectAll()
            {
                return (!String.IsNullOrEmpty(this.TextBox.SelectedText));
            }

            void ISupportEditMenu.Undo()
            {
                this.TextBox.Undo();
            }

            void ISupportEditMenu.Redo()
            {
            }

            void ISupportEditMenu.Cut()
            {
                this.TextBox.Cut();
            }

            void ISupportEditMenu.Copy()
            {
                this.TextBox.Copy();
            }

            void ISupportEditMenu.Paste()
            {
                this.TextBox.Paste();
            }

            void ISupportEditMenu.Delete()
            {
                this.TextBox.SelectedText = string.Empty;
            }

            void ISupportEditMenu.SelectAll()
            {
                this.TextBox.SelectAll();
            }

            #endregion
        }
        #endregion SelneDorBox Controls

        #region Enum ToolbarPositions
        /// <summary>
        /// An enum containing the possible locations for toolbars.
        /// </summary>
        public enum ToolbarPosition
        {
            /// <summary>
            /// Docked to the top of the Application Window
            /// </summary>
            Top,
            /// <summary>
            /// Docked to the left of the Application Window
            /// </summary>
            Left,
            /// <summary>
            /// Docked to the right of the Application Window
            /// </summary>
            Right,
            /// <summary>
            /// Docked to the bottom of the Application Window (with the statusbar)
            /// </summary>
            Bottom
        }
        #endregion
    }
}
