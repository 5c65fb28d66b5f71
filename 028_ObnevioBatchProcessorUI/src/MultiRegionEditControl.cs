/*
 * Edits a ZoneCollection through a list box that mirrors the collection's zones and a panel that
 * shows the selected zone's name and rectangle. Changes flow both ways: collection events (add,
 * remove, change, select, clear) update the list box, while leaving the name box or a numeric box
 * writes back to the selected zone, and picking a list entry writes SelectedIndex back to the
 * collection. SetValueInUI moves the event subscriptions from the old collection to the new one
 * and refills the list; it runs on Load and whenever the value changes. The doingSelection and
 * updatingName flags stop handlers from reacting to changes the control makes itself. Add and
 * remove go through the IZoneEditor found on Context.Instance, and the zone count limits come from
 * the IZoneItem found there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.UI
{
	/// <summary>
	/// EditControl for a <see cref="ZoneCollection"/>.
	/// </summary>
	public class MultiRegionEditControl : EditPanelControlBase, ICustomSelectionFocus
	{
        /// <summary>
        /// True while uxRegions_SelectedIndexChanged fills the panel, so that uxName_TextChanged
        /// does not validate text copied in from a zone.
        /// </summary>
        private bool doingSelection;
        /// <summary>
        /// True while Collection_ZoneChanged removes and reinserts a zone in the list box, so the
        /// selection handler ignores the passing index changes.
        /// </summary>
        private bool updatingName;
        /// <summary>
        /// Created on first use by the ToolTip property; shared by the list box and the name error
        /// icon.
        /// </summary>
        private Obnevio.UI.ToolTip tooltip;

		/// <summary>
		/// Creates a new <see cref="MultiRegionEditControl"/>.
		/// </summary>
		public MultiRegionEditControl()
		{
			InitializeComponent();

            // The error icon starts hidden and is shown only by uxName_TextChanged when the typed
            // name fails validation.
            uxNameError.Image = (Image)Resources.ValidationErrorMini;

            // One handler serves all four numeric boxes, and it writes the whole rectangle back at
            // once whenever any of them loses focus.
            EventHandler handler = new EventHandler(this.SelectedRegionControl_LostFocus);
            this.nudTop.LostFocus += handler;
            this.nudLeft.LostFocus += handler;
            this.nudHeight.LostFocus += handler;
            this.nudWidth.LostFocus += handler;

            // The name is committed to the zone only on losing focus; each keystroke only
            // validates and toggles the error icon.
            this.uxName.LostFocus += uxName_LostFocus;
            this.uxName.TextChanged += uxName_TextChanged;
		}

		/// <summary>
		/// Creates a new <see cref="MultiRegionEditControl"/> whose zone list shows <paramref name="instructions"/> as its tooltip.
		/// </summary>
		public MultiRegionEditControl(string instructions)
			: this()
		{
			this.ToolTip.SetToolTip(this.uxRegions, instructions);
		}

        /// <summary>
        /// Built lazily, taking right-to-left layout from the control's setting at the moment of
        /// first use, with text wrapped at a width of 200.
        /// </summary>
        private Obnevio.UI.ToolTip ToolTip
        {
            get
            {
                if (this.tooltip == null)
                {
                    this.tooltip = new Obnevio.UI.ToolTip(this.RightToLeft == RightToLeft.Yes);
                    this.tooltip.MaxWidth = 200;
                }

                return this.tooltip;
            }
        }

        /// <summary>
        /// Commits the typed name when the box loses focus. An invalid name is never stored: the
        /// box is reset to the zone's current name instead. Nothing happens with no selected zone
        /// or unchanged text.
        /// </summary>
        void uxName_LostFocus(object sender, EventArgs e)
        {
            Zone zoneToRename = (Zone)this.uxRegions.SelectedItem;
            if ((zoneToRename != null) && (zoneToRename.Name != this.uxName.Text))
            {
                if (this.IsNameValid(zoneToRename, this.uxName.Text))
                {
                    zoneToRename.Name = this.uxName.Text;
                }
                else
                {
                    this.uxName.Text = zoneToRename.Name;
                }
            }
        }

        /// <summary>
        /// Shows or hides the error icon and resizes the name box to make room for it. With no
        /// selected zone or with focus outside the name box, the icon is hidden. Left to right, the
        /// box ends at the icon's right edge when hidden and at its left edge when shown; for the
        /// designer layout (box at 44, icon at 140 to 156) that gives widths 112 and 96.
        /// </summary>
        void uxName_TextChanged(object sender, EventArgs e)
        {
            // Do not validate the name while the UI listbox selection is being updated.
            if (!this.doingSelection)
            {
                Zone zoneToRename = (Zone)this.uxRegions.SelectedItem;
                if ((zoneToRename == null) || (!this.uxName.ContainsFocus) || (this.IsNameValid(zoneToRename, this.uxName.Text)))
                {
                    this.uxNameError.Visible = false;
                    if (this.RightToLeft == RightToLeft.No)
                    {
                        this.uxName.Width = this.uxNameError.Right - this.uxName.Left;
                    }
                    else
                    {
                        // Right to left mirrors the same sums, measuring from the name box's right
                        // edge to the icon's edges.
                        this.uxName.Width = this.uxName.Right - this.uxNameError.Left;
                    }
                }
                else
                {
                    if (this.RightToLeft == RightToLeft.No)
                    {
                        this.uxName.Width = this.uxNameError.Left - this.uxName.Left;
                    }
                    else
                    {
                        this.uxName.Width = this.uxName.Right - this.uxNameError.Right;
                    }
                    this.uxNameError.Visible = true;
                    
                }
            }
        }

        /// <summary>
        /// Sets the zone values when a SelectedRegionControl loses focus.
        /// </summary>
        /// <remarks>
        /// Since we are no longer capable of limiting input to a parent, this is to prevent
        /// updating the parent with an invalid value.
        /// </remarks>
        private void SelectedRegionControl_LostFocus(object sender, EventArgs e)
        {
            // Writes back only when focus has left the box and all its child parts. The rectangle
            // is built as left, top, width, height from the decimal values cast to int, and it is
            // assigned only when it differs, so an unchanged zone gets no new value.
            if (((Control)sender).ContainsFocus == false)
            {
                Rectangle rect = new Rectangle((int)this.nudLeft.Value, (int)this.nudTop.Value, (int)this.nudWidth.Value, (int)this.nudHeight.Value);
                Zone selectedZone = (Zone)this.uxRegions.SelectedItem;
                if ((selectedZone != null) && (rect != selectedZone.Rectangle))
                {
                    selectedZone.Rectangle = rect;
                }
            }
        }

        /// <summary>
        /// Checks three rules in order and stops at the first failure: not empty, not whitespace
        /// only, and not equal to the name of another zone in the list. The reason goes into the
        /// error icon's tooltip; on success that tooltip is cleared. For example, "   " passes the
        /// first check and fails the second.
        /// </summary>
        private bool IsNameValid(Zone zoneToRename, string proposedName)
        {
            if (string.IsNullOrEmpty(proposedName))
            {
                this.ToolTip.SetToolTip(this.uxNameError, Resources.ZoneValidation_NameIsEmpty);
                return false;
            }
            else
            {
                // Check if the name is all spaces
                bool containsNonWhitespace = false;
                foreach (char c in proposedName)
                {
                    // The loop does not stop early; any single non-whitespace character makes the
                    // name pass this check.
                    containsNonWhitespace |= !char.IsWhiteSpace(c);
                }
                if (!containsNonWhitespace)
                {
                    this.ToolTip.SetToolTip(this.uxNameError, Resources.ZoneValidation_NameIsWhitespace);
                    return false;
                }
                else
                {
                    // Check the new zone name
                    foreach (Zone z in this.uxRegions.Items)
                    {
                        // Zones are told apart by Id, so a zone keeping its own name is not a
                        // duplicate; names are compared with ==, which is case-sensitive.
                        if ((z.Name == proposedName) && (z.Id != zoneToRename.Id))
                        {
                            this.ToolTip.SetToolTip(this.uxNameError, string.Format(Resources.ZoneValidation_NameNotUnique, proposedName));
                            return false;
                        }
                    }
                    this.ToolTip.SetToolTip(this.uxNameError, null);
                    return true;
                }
            }
        }

        /// <summary>
        /// Order matters: detach from the old collection, clear the list, attach to the new one,
        /// copy its zones in, then copy its selection. Load passes the same collection twice, so
        /// its handlers are removed and then added once again rather than piling up.
        /// </summary>
        private void SetValueInUI(ZoneCollection oldCollection, ZoneCollection collection)
        {
            // Detach to old handlers.
            if (oldCollection != null)
            {
                oldCollection.ZoneAdded -= this.Collection_ZoneAdded;
                oldCollection.ZonesAdded -= this.Collection_ZonesAdded;
                oldCollection.ZoneRemoved -= this.Collection_ZoneRemoved;
                oldCollection.ZonesRemoved -= this.Collection_ZonesRemoved;
                oldCollection.ZoneChanged -= this.Collection_ZoneChanged;
                oldCollection.SelectedZoneChanged -= this.Collection_SelectedZoneChanged;
                oldCollection.ZonesCleared -= this.Collection_ZonesCleared;
            }

            // The list is cleared even when the new collection is null, leaving the control empty.
            this.uxRegions.Items.Clear();

            if (collection != null)
            {
                // Attach event handlers
                collection.ZoneAdded += this.Collection_ZoneAdded;
                collection.ZonesAdded += this.Collection_ZonesAdded;
                collection.ZoneRemoved += this.Collection_ZoneRemoved;
                collection.ZonesRemoved += this.Collection_ZonesRemoved;
                collection.ZoneChanged += this.Collection_ZoneChanged;
                collection.SelectedZoneChanged += this.Collection_SelectedZoneChanged;
                collection.ZonesCleared += this.Collection_ZonesCleared;


                // Copy over Zoness
                for (int i = 0; i < collection.Count; i++)
                {
                    this.uxRegions.Items.Add(collection[i]);
                }

                // Set the selection
                this.uxRegions.SelectedIndex = collection.SelectedIndex;
            }

            // The buttons are refreshed in every case, including a null collection.
            UpdateAddRemoveButtons();
        }

        /// <summary>
        /// Collection events only mirror the change in the list box and refresh the buttons; the
        /// zones themselves are changed elsewhere.
        /// </summary>
        void Collection_ZoneAdded(object sender, EventArgs<Zone> e)
        {
            this.uxRegions.Items.Add(e.Value);

            UpdateAddRemoveButtons();
        }

        void Collection_ZonesAdded(object sender, EventArgs<Zone[]> e)
        {
            this.uxRegions.Items.AddRange(e.Value);

            UpdateAddRemoveButtons();
        }

        void Collection_ZoneRemoved(object sender, EventArgs<Zone> e)
        {
            this.uxRegions.Items.Remove(e.Value);

            UpdateAddRemoveButtons();
        }

        void Collection_ZonesRemoved(object sender, EventArgs<Zone[]> e)
        {
            foreach (Zone rect in e.Value)
            {
                this.uxRegions.Items.Remove(rect);
            }

            UpdateAddRemoveButtons();
        }

        /// <summary>
        /// Refreshes the panel from the changed zone, then removes and reinserts it at the same
        /// index so the list box shows its new name, and reselects it. For a zone at index 2:
        /// IndexOf gives 2, it is removed, inserted at 2, and SelectedIndex is set to 2.
        /// </summary>
        void Collection_ZoneChanged(object sender, ZoneChangedEventArgs e)
        {
            this.SetSelectedRegionValue(e.Zone);

            // Update name in listbox since we can't listen to ValueChanged on individual
            // zones.  We turn off the selection changed because it destroys the zone.

            updatingName = true;

            int index = this.uxRegions.Items.IndexOf(e.Zone);
            this.uxRegions.Items.Remove(e.Zone);
            this.uxRegions.Items.Insert(index, e.Zone);
            this.uxRegions.SelectedIndex = index;

            updatingName = false;
        }

        /// <summary>
        /// Setting SelectedItem here raises uxRegions_SelectedIndexChanged, which writes the same
        /// index back to the collection.
        /// </summary>
        void Collection_SelectedZoneChanged(object sender, ChangedEventArgs<Zone> e)
        {
            this.uxRegions.SelectedItem = e.NewValue;

            UpdateAddRemoveButtons();
        }

        void Collection_ZonesCleared(object sender, EventArgs<Zone[]> e)
        {
            this.uxRegions.Items.Clear();

            UpdateAddRemoveButtons();
        }

        /// <summary>
        /// Splits the width between Add and Remove, with Remove flush right. With width 156 and
        /// margins of 3 and 3: (156 - 3 - 3) / 2 = 75, so Add is 75 wide and Remove sits at x = 81.
        /// The null check skips resizes that arrive before the buttons exist.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if ((this.uxAdd != null) && (this.uxRemove != null))
            {
                int width = (this.Width - this.uxAdd.Margin.Right - this.uxRegions.Margin.Left) / 2;

                this.uxAdd.Width = width;
                this.uxRemove.Bounds = new Rectangle(this.Width - width, this.uxRemove.Top, width, this.uxRemove.Height);
            }
        }

        /// <summary>
        /// Ctrl+N adds and Delete removes, but only while the list has focus and the matching
        /// button is enabled; every other key goes to the base handling.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (this.uxRegions.ContainsFocus)
            {
                if ((keyData == (Keys.N | Keys.Control)) && this.uxAdd.Enabled)
                {
                    this.uxAdd_Click(this.uxAdd, EventArgs.Empty);
                    return true;
                }
                else if ((keyData == Keys.Delete) && this.uxRemove.Enabled)
                {
                    this.uxRemove_Click(this.uxRemove, EventArgs.Empty);
                    return true;
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        #region EditControl Members

        /// <summary>
        /// Selects the first zone and focuses the list, or focuses Add when there are no zones.
        /// </summary>
        public override void EditProperty()
        {
            if (this.uxRegions.Items.Count > 0)
            {
                this.uxRegions.SelectedIndex = 0;
                this.uxRegions.Focus();
            }
            else
            {
                this.uxAdd.Focus();
            }
        }

        /// <summary>
        /// Each call moves focus one step through list or buttons, name, top, left, height, width,
        /// then on to the next property. Numeric text is selected first so typing replaces it. With
        /// no zones, it goes from anywhere to Add, and from Add to the next property.
        /// </summary>
        public override void EditValue()
        {
            if (this.uxRegions.Items.Count > 0)
            {
                // Doesn't have anything selected, select the first item.
                if (this.uxRegions.SelectedItem == null)
                {
                    this.uxRegions.SelectedIndex = 0;
                    this.uxName.SelectAll();
                    this.uxName.Select();
                }
                else if (this.uxAdd.Focused || this.uxRemove.Focused || this.uxRegions.Focused)
                {
                    this.uxName.SelectAll();
                    this.uxName.Select();
                }
                else if (this.uxName.Focused)
                {
                    // Select(start, length) selects the number's text, with the length taken from
                    // the current value's string form.
                    this.nudTop.Select(0, this.nudTop.Value.ToString().Length);
                    this.nudTop.Select();
                }
                else if (this.nudTop.Focused)
                {
                    this.nudLeft.Select(0, this.nudLeft.Value.ToString().Length);
                    this.nudLeft.Select();
                }
                else if (this.nudLeft.Focused)
                {
                    this.nudHeight.Select(0, this.nudHeight.Value.ToString().Length);
                    this.nudHeight.Select();
                }
                else if (this.nudHeight.Focused)
                {
                    this.nudWidth.Select(0, this.nudWidth.Value.ToString().Length);
                    this.nudWidth.Select();
                }
                else
                {
                    this.SelectNextProperty();
                }
            }
            else
            {
                if (this.uxAdd.Focused)
                {
                    this.SelectNextProperty();
                }
                else
                {
                    this.uxAdd.Focus();
                }
            }
        }

        /// <summary>
        /// Moving focus to the list raises LostFocus on the name or numeric box being edited, which
        /// commits any pending value.
        /// </summary>
        public override void Save()
        {
            this.uxRegions.Focus();
        }

        public override void Load()
        {
            // Same collection as old and new, so handlers are rebound once and the list is rebuilt
            // from the current contents.
            SetValueInUI(this.Value as ZoneCollection, this.Value as ZoneCollection);
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);

            SetValueInUI(e.OldValue as ZoneCollection, e.NewValue as ZoneCollection);
        }

        protected override void OnReadOnlyChanged()
        {
            // Read-only disables the whole control, including the list and buttons.
            this.Enabled = !this.ReadOnly;
        }

        public override Type ExpectedValueType
        {
            get { return typeof(ZoneCollection); }
        }
        #endregion // EditControl Members

        #region ICustomSelectionFocus Members

        /// <summary>
        /// Entering forwards behaves like EditProperty; entering backwards lands on the last field,
        /// width, when the panel is enabled, and otherwise on the list.
        /// </summary>
        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            if (!fromBack)
            {
                this.EditProperty();
            }
            else
            {
                if (this.uxSelectedRegion.Enabled)
                {
                    this.nudWidth.Select(0, this.nudWidth.Value.ToString().Length);
                    this.nudWidth.Select();
                }
                else
                {
                    this.uxRegions.Focus();
                }
            }
        }

        #endregion

        /// <summary>
        /// Fills the panel from the selected zone, enables the panel only when something is
        /// selected, writes the index back to the collection and refreshes the buttons. Validation
        /// is run again after doingSelection is cleared so the error icon matches the newly
        /// selected zone.
        /// </summary>
        private void uxRegions_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Do not update the Zone if we're updating the UI listbox.  Updating the zone will cause make
            // subsequent changes in the UI listbox invalidate.
            if (this.updatingName == false)
            {
                this.doingSelection = true;

                if (this.uxRegions.SelectedItem != null)
                {
                    Zone zone = (Zone)this.uxRegions.SelectedItem;
                    this.SetSelectedRegionValue(zone);

                    this.uxSelectedRegion.Enabled = true;
                }
                else
                {
                    this.uxSelectedRegion.Enabled = false;
                }

                //Update Zone Collection if not already updated from management console or manually
                if (this.Value != null)
                {
                    ((ZoneCollection)this.Value).SelectedIndex = this.uxRegions.SelectedIndex;
                }

                this.UpdateAddRemoveButtons();

                this.doingSelection = false;

                // Retest the validity
                this.uxName_TextChanged(this.uxName, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Asks the editor to add a 100 by 100 zone at the origin with a suggested name; the list
        /// gets the new entry through the collection's ZoneAdded event.
        /// </summary>
        private void uxAdd_Click(object sender, EventArgs e)
        {
            this.ZoneEditor.AddZone(new Zone(Point.Empty, new Size(100, 100), ZoneItem.SuggestNewZoneName()));
        }

        /// <summary>
        /// The list loses the entry through the collection's ZoneRemoved event, not here.
        /// </summary>
        private void uxRemove_Click(object sender, EventArgs e)
        {
            this.ZoneEditor.RemoveZone((Zone)this.uxRegions.SelectedItem);
        }

        /// <summary>
        /// Context.Instance when it implements IZoneItem, otherwise null; it supplies the zone
        /// count limits and suggested names.
        /// </summary>
        private IZoneItem ZoneItem
        {
            get
            {
                if (this.Context != null)
                {
                    if (this.Context.Instance is IZoneItem)
                    {
                        return (IZoneItem)this.Context.Instance;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Context.Instance when it implements IZoneEditor, otherwise null; adding and removing
        /// zones go through it.
        /// </summary>
        private IZoneEditor ZoneEditor
        {
            get
            {
                if (this.Context != null)
                {
                    if (this.Context.Instance is IZoneEditor)
                    {
                        return (IZoneEditor)this.Context.Instance;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Remove needs a selection and more zones than the minimum; Add needs fewer zones than the
        /// maximum. With a minimum of 1 and a maximum of 4: at 1 zone Remove is off, at 4 zones Add
        /// is off. Without an IZoneItem both are off.
        /// </summary>
        private void UpdateAddRemoveButtons()
        {
            if (this.ZoneItem != null)
            {
                // Disable the remove button if there are no zones, or we're at the minimum number.
                this.uxRemove.Enabled = (this.uxRegions.SelectedItem != null) && (this.uxRegions.Items.Count > this.ZoneItem.MinimumZones);

                // Disable the add button if we've reached the maximum number of zones.
                this.uxAdd.Enabled = (this.uxRegions.Items.Count < this.ZoneItem.MaximumZones);

              
            }
            else
            {
                this.uxRemove.Enabled = false;
                this.uxAdd.Enabled = false;
            }
        }

        /// <summary>
        /// Setting the name text raises TextChanged, so callers that should not trigger validation
        /// set doingSelection first. The numeric boxes accept values up to 10000, as set in
        /// InitializeComponent.
        /// </summary>
        private void SetSelectedRegionValue(Zone zone)
        {
            this.uxName.Text = zone.Name;
            this.nudTop.Value = zone.Top;
            this.nudLeft.Value = zone.Left;
            this.nudHeight.Value = zone.Height;
            this.nudWidth.Value = zone.Width;
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the list, the Add and Remove buttons, a separator line and the selected-zone
		/// panel; the numeric boxes allow up to 10000, and width and height start at 100.
		/// </summary>
		private void InitializeComponent()
		{
            this.uxRegions = new System.Windows.Forms.ListBox();
            this.uxAdd = new System.Windows.Forms.Button();
            this.uxRemove = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.uxSelectedRegion = new System.Windows.Forms.Panel();
            this.uxNameError = new System.Windows.Forms.PictureBox();
            this.nudWidth = new Obnevio.UI.LfNumericUpDown();
            this.nudHeight = new Obnevio.UI.LfNumericUpDown();
            this.lblWidth = new System.Windows.Forms.Label();
            this.lblHeight = new System.Windows.Forms.Label();
            this.lblLeft = new System.Windows.Forms.Label();
            this.nudLeft = new Obnevio.UI.LfNumericUpDown();
            this.lblTop = new System.Windows.Forms.Label();
            this.nudTop = new Obnevio.UI.LfNumericUpDown();
            this.uxName = new Obnevio.UI.SelneDorBox();
            this.uxNameLabel = new System.Windows.Forms.Label();
            this.uxSelectedRegion.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxNameError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTop)).BeginInit();
            this.SuspendLayout();
            // 
            // uxRegions
            // 
            this.uxRegions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uxRegions.FormattingEnabled = true;
            this.uxRegions.Location = new System.Drawing.Point(0, 0);
            this.uxRegions.Name = "uxRegions";
            this.uxRegions.Size = new System.Drawing.Size(156, 69);
            this.uxRegions.TabIndex = 0;
            this.uxRegions.SelectedIndexChanged += new System.EventHandler(this.uxRegions_SelectedIndexChanged);
            // 
            // uxAdd
            // 
            this.uxAdd.Location = new System.Drawing.Point(0, 75);
            this.uxAdd.Name = "uxAdd";
            this.uxAdd.Size = new System.Drawing.Size(75, 23);
            this.uxAdd.TabIndex = 1;
            this.uxAdd.Text = "&Add";
            this.uxAdd.UseVisualStyleBackColor = true;
            this.uxAdd.Click += new System.EventHandler(this.uxAdd_Click);
            // 
            // uxRemove
            // 
            this.uxRemove.Location = new System.Drawing.Point(81, 75);
            this.uxRemove.Name = "uxRemove";
            this.uxRemove.Size = new System.Drawing.Size(75, 23);
            this.uxRemove.TabIndex = 2;
            this.uxRemove.Text = "&Remove";
            this.uxRemove.UseVisualStyleBackColor = true;
            this.uxRemove.Click += new System.EventHandler(this.uxRemove_Click);
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Location = new System.Drawing.Point(0, 104);
            this.label1.Margin = new System.Windows.Forms.Padding(3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(219, 2);
            this.label1.TabIndex = 4;
            // 
            // uxSelectedRegion
            // 
            this.uxSelectedRegion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uxSelectedRegion.Controls.Add(this.uxNameError);
            this.uxSelectedRegion.Controls.Add(this.nudWidth);
            this.uxSelectedRegion.Controls.Add(this.nudHeight);
            this.uxSelectedRegion.Controls.Add(this.lblWidth);
            this.uxSelectedRegion.Controls.Add(this.lblHeight);
            this.uxSelectedRegion.Controls.Add(this.lblLeft);
            this.uxSelectedRegion.Controls.Add(this.nudLeft);
            this.uxSelectedRegion.Controls.Add(this.lblTop);
            this.uxSelectedRegion.Controls.Add(this.nudTop);
            this.uxSelectedRegion.Controls.Add(this.uxName);
            this.uxSelectedRegion.Controls.Add(this.uxNameLabel);
            this.uxSelectedRegion.Location = new System.Drawing.Point(0, 112);
            this.uxSelectedRegion.Name = "uxSelectedRegion";
            this.uxSelectedRegion.Size = new System.Drawing.Size(156, 124);
            this.uxSelectedRegion.TabIndex = 5;
            // 
            // uxNameError
            // 
            this.uxNameError.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.uxNameError.BackColor = System.Drawing.Color.Transparent;
            this.uxNameError.Location = new System.Drawing.Point(140, 2);
            this.uxNameError.Name = "uxNameError";
            this.uxNameError.Size = new System.Drawing.Size(16, 16);
            this.uxNameError.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.uxNameError.TabIndex = 27;
            this.uxNameError.TabStop = false;
            this.uxNameError.Visible = false;
            // 
            // nudWidth
            // 
            this.nudWidth.Location = new System.Drawing.Point(44, 104);
            this.nudWidth.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudWidth.Name = "nudWidth";
            this.nudWidth.Size = new System.Drawing.Size(60, 20);
            this.nudWidth.TabIndex = 26;
            this.nudWidth.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // nudHeight
            // 
            this.nudHeight.Location = new System.Drawing.Point(44, 78);
            this.nudHeight.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudHeight.Name = "nudHeight";
            this.nudHeight.Size = new System.Drawing.Size(60, 20);
            this.nudHeight.TabIndex = 24;
            this.nudHeight.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // lblWidth
            // 
            this.lblWidth.AutoSize = true;
            this.lblWidth.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblWidth.Location = new System.Drawing.Point(0, 106);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(38, 13);
            this.lblWidth.TabIndex = 25;
            this.lblWidth.Text = "&Width:";
            // 
            // lblHeight
            // 
            this.lblHeight.AutoSize = true;
            this.lblHeight.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblHeight.Location = new System.Drawing.Point(0, 80);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new System.Drawing.Size(41, 13);
            this.lblHeight.TabIndex = 23;
            this.lblHeight.Text = "&Height:";
            // 
            // lblLeft
            // 
            this.lblLeft.AutoSize = true;
            this.lblLeft.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblLeft.Location = new System.Drawing.Point(0, 54);
            this.lblLeft.Name = "lblLeft";
            this.lblLeft.Size = new System.Drawing.Size(28, 13);
            this.lblLeft.TabIndex = 21;
            this.lblLeft.Text = "&Left:";
            // 
            // nudLeft
            // 
            this.nudLeft.Location = new System.Drawing.Point(44, 52);
            this.nudLeft.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudLeft.Name = "nudLeft";
            this.nudLeft.Size = new System.Drawing.Size(60, 20);
            this.nudLeft.TabIndex = 22;
            // 
            // lblTop
            // 
            this.lblTop.AutoSize = true;
            this.lblTop.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblTop.Location = new System.Drawing.Point(0, 28);
            this.lblTop.Name = "lblTop";
            this.lblTop.Size = new System.Drawing.Size(29, 13);
            this.lblTop.TabIndex = 19;
            this.lblTop.Text = "&Top:";
            // 
            // nudTop
            // 
            this.nudTop.Location = new System.Drawing.Point(44, 26);
            this.nudTop.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudTop.Name = "nudTop";
            this.nudTop.Size = new System.Drawing.Size(60, 20);
            this.nudTop.TabIndex = 20;
            // 
            // uxName
            // 
            this.uxName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uxName.Location = new System.Drawing.Point(44, 0);
            this.uxName.Name = "uxName";
            this.uxName.Size = new System.Drawing.Size(112, 20);
            this.uxName.TabIndex = 18;
            // 
            // uxNameLabel
            // 
            this.uxNameLabel.AutoSize = true;
            this.uxNameLabel.Location = new System.Drawing.Point(0, 3);
            this.uxNameLabel.Name = "uxNameLabel";
            this.uxNameLabel.Size = new System.Drawing.Size(38, 13);
            this.uxNameLabel.TabIndex = 17;
            this.uxNameLabel.Text = "&Name:";
            // 
            // MultiRegionEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxSelectedRegion);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxRemove);
            this.Controls.Add(this.uxAdd);
            this.Controls.Add(this.uxRegions);
            this.Name = "MultiRegionEditControl";
            this.Size = new System.Drawing.Size(156, 236);
            this.uxSelectedRegion.ResumeLayout(false);
            this.uxSelectedRegion.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxNameError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTop)).EndInit();
            this.ResumeLayout(false);

		}

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the Zone objects themselves, so SelectedItem and Items can be cast straight to
        /// Zone.
        /// </summary>
        private System.Windows.Forms.ListBox uxRegions;
        private System.Windows.Forms.Button uxAdd;
        private System.Windows.Forms.Button uxRemove;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Enabled only while a zone is selected in the list.
        /// </summary>
        private System.Windows.Forms.Panel uxSelectedRegion;
        /// <summary>
        /// Its tooltip holds the reason set by IsNameValid.
        /// </summary>
        private System.Windows.Forms.PictureBox uxNameError;
        private Obnevio.UI.LfNumericUpDown nudWidth;
        private Obnevio.UI.LfNumericUpDown nudHeight;
        private System.Windows.Forms.Label lblWidth;
        private System.Windows.Forms.Label lblHeight;
        private System.Windows.Forms.Label lblLeft;
        private Obnevio.UI.LfNumericUpDown nudLeft;
        private System.Windows.Forms.Label lblTop;
        private Obnevio.UI.LfNumericUpDown nudTop;
        private Obnevio.UI.SelneDorBox uxName;
        private System.Windows.Forms.Label uxNameLabel;
	}
}
