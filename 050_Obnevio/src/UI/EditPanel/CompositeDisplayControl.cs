/*
 * Stacks two edit controls in one panel: a base control at the top, then a clickable collapse
 * label with a separator line, then a second control that the label can hide or show. Both
 * children's ValueChanged events copy their value into this control's Value, and OnValueChanged
 * calls Load, which writes Value back into both children. The BaseEditControl, EditControl and
 * Collapsed setters each reposition the labels or children and recompute Height. Provider, Context
 * and ReadOnly are forwarded to whichever children are assigned at that moment. Edit menu commands
 * go to the focused child when it implements ISupportEditMenu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using System.Xml.XPath;

namespace Obnevio.UI.EditPanel
{
    /// <summary>
    /// This class exists to display two sets of attributes in a single panel
    /// </summary>
    internal class CompositeDisplayControl : EditPanelControlBase, ISupportEditMenu
    {
        /// <summary>
        /// Vertical spacing between panel controls.
        /// </summary>
        private const int verticalSpacing = 6;
        /// <summary>
        /// Whether the panel is collapsed.
        /// </summary>
        bool collapsed;
        /// <summary>
        /// Base edit control.
        /// </summary>
        EditPanelControlBase baseEditControl;
        /// <summary>
        /// Edit control on top of the base edit control.
        /// </summary>
        EditPanelControlBase editControl;

        private IContainer components;
        private Label SeparatorLabel;
        private EvsaTroLabel CollapseLabel;


        public CompositeDisplayControl()
        {
            // InitializeComponent creates both labels, so it has to run before the next lines
            // touch CollapseLabel.
            InitializeComponent();

            // InitializeComponent sets TabStop to true, so it is turned off again here, after the
            // designer code has run.
            CollapseLabel.TabStop = false;

            // The handler turns TabStop back off whenever anything sets it to true, so the
            // collapse label stays out of the tab order.
            this.CollapseLabel.TabStopChanged += new EventHandler(CollapseLabel_TabStopChanged);
        }

        /// <summary>
        /// Gets/sets the base edit control.
        /// </summary>
        public EditPanelControlBase BaseEditControl
        {
            get { return baseEditControl; }
            set
            {
                // Assigning the same control again does nothing, which avoids subscribing its
                // ValueChanged handler twice.
                if (baseEditControl != value)
                {
                    if (baseEditControl != null)
                    {
                        // A new delegate for the same method and target compares equal, so this
                        // removes the handler added when the old control was assigned.
                        baseEditControl.ValueChanged -= new EventHandler<PropertyValueChangedEventArgs>(BaseEditControl_ValueChanged);
                        Controls.Remove(baseEditControl.Control);
                    }
                    baseEditControl = value;
                    if (baseEditControl != null)
                    {
                        baseEditControl.ValueChanged += new EventHandler<PropertyValueChangedEventArgs>(BaseEditControl_ValueChanged);
                        // The base control always sits at the top-left and stretches with the
                        // panel's width.
                        baseEditControl.Control.Location = new Point(0,0);
                        baseEditControl.Control.Width = Width;
                        baseEditControl.Control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                        Controls.Add(baseEditControl.Control);
                        CollapseLabel.Top = baseEditControl.Control.Bottom + verticalSpacing;
                        // Centres the separator on the collapse label. Example: base bottom 40 and
                        // label height 13 give a label top of 46, and a separator top of 40 + 6 +
                        // Ceiling(6.5) = 53.
                        SeparatorLabel.Top = baseEditControl.Control.Bottom + verticalSpacing + (int)Math.Ceiling((CollapseLabel.Height / 2.0));
                        if (EditControl != null)
                        {
                            // Moves an existing edit control below the label's new position so the
                            // two children do not overlap.
                            EditControl.Control.Top = CollapseLabel.Bottom + verticalSpacing;
                        }
                        // Height ends at the edit control's bottom when it is shown. When it is
                        // hidden or absent, Height ends at the collapse label's bottom.
                        Height = (EditControl != null && EditControl.Control.Visible) ? EditControl.Control.Bottom : CollapseLabel.Bottom;
                    }
                    else
                    {
                        // With no base control, the label and separator move up to the top of the
                        // panel.
                        CollapseLabel.Top = 0;
                        SeparatorLabel.Top = (int)Math.Ceiling((CollapseLabel.Height / 2.0));
                        if (EditControl != null)
                        {
                            EditControl.Control.Top = CollapseLabel.Bottom + verticalSpacing;
                        }
                        Height = (EditControl != null && EditControl.Control.Visible) ? EditControl.Control.Bottom : CollapseLabel.Bottom;
                    }
                }
            }
        }
        /// <summary>
        /// Gets/sets the regular edit control.
        /// </summary>
        public EditPanelControlBase EditControl
        {
            get { return editControl; }
            set
            {
                if (editControl != value)
                {
                    if (editControl != null)
                    {
                        editControl.ValueChanged -= new EventHandler<PropertyValueChangedEventArgs>(EditControl_ValueChanged);
                        Controls.Remove(editControl.Control);
                        // Height shrinks to end at the label before any replacement control is
                        // measured. If value is null, it stays that way.
                        Height = CollapseLabel.Bottom;
                    }
                    editControl = value;
                    if (editControl != null)
                    {
                        // The edit control is placed one spacing below the collapse label.
                        editControl.Control.Location = new Point(0, CollapseLabel.Bottom + verticalSpacing);
                        // Only a control anchored both left and right is stretched to the panel
                        // width. Other controls keep their own width.
                        if ((editControl.Control.Anchor & AnchorStyles.Left) == AnchorStyles.Left &&
                            (editControl.Control.Anchor & AnchorStyles.Right) == AnchorStyles.Right)
                        {
                            editControl.Control.Width = Width;
                        }
                        // A control assigned while the panel is collapsed starts hidden.
                        editControl.Control.Visible = !Collapsed;
                        // Example: label bottom 59 and control height 100 give a Height of 59 + 6
                        // + 100 = 165. When collapsed, the result is 65.
                        Height = CollapseLabel.Bottom + verticalSpacing + ((Collapsed) ? 0 : editControl.Control.Height);
                        editControl.ValueChanged += new EventHandler<PropertyValueChangedEventArgs>(EditControl_ValueChanged);
                        Controls.Add(editControl.Control);
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets collapsed.
        /// </summary>
        public bool Collapsed
        {
            get
            {
                return collapsed;
            }
            set
            {
                if (collapsed != value)
                {
                    collapsed = value;
                    if (collapsed)
                    {
                        // The link text invites expanding when collapsed and collapsing when
                        // expanded. Both strings come from resources.
                        CollapseLabel.Text = Resource.ShowDetails;
                        SeparatorLabel.Visible = false;
                        if (editControl != null)
                        {
                            editControl.Control.Visible = false;
                        }
                        // When collapsed, the panel ends one spacing below the label, and the
                        // separator and second control are hidden.
                        Height = CollapseLabel.Bottom + verticalSpacing;
                    }
                    else
                    {
                        CollapseLabel.Text = Resource.HideDetails;
                        SeparatorLabel.Visible = true;
                        if(editControl != null)
                        {
                            editControl.Control.Visible = true;
                        }
                        // The edit control's height is added only when one is assigned.
                        Height = CollapseLabel.Bottom + verticalSpacing + ((editControl != null && editControl.Control != null) ? editControl.Control.Height : 0);
                    }
                }
            }
        }

        /// <summary>
        /// Watch for changes in base edit control.
        /// </summary>
        private void BaseEditControl_ValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            // Copies the base child's value into this control. When the base class reports the
            // change through OnValueChanged, Load pushes it into both children.
            this.Value = baseEditControl.Value;
        }

        /// <summary>
        /// Watch for changes in edit control.
        /// </summary>
        private void EditControl_ValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            // Works like the base handler, so an edit in either child reaches the other through
            // Load.
            this.Value = editControl.Value;
        }

        /// <summary>
        /// Handles collapsing/expanding panel when collapse link clicked.
        /// </summary>
        private void CollapseLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Toggling goes through the Collapsed setter, which updates the label text, visibility
            // and Height.
            Collapsed = !Collapsed;            
        }

        /// <summary>
        /// change to never tab stop.
        /// </summary>
        void CollapseLabel_TabStopChanged(object sender, EventArgs e)
        {
            // Only a change to true is undone, so setting false here does not loop.
            if(CollapseLabel.TabStop)
            {
                CollapseLabel.TabStop = false;
            }
        }

        /// <summary>
        /// Saves the two controls.
        /// </summary>
        public override void Save()
        {
            // Only the base child's value is read here. The second child's edits reach Value
            // through its ValueChanged handler.
            this.Value = this.baseEditControl.Value;
        }
        /// <summary>
        /// Loads the current xml into the edit controls.
        /// </summary>
        public override void Load()
        {
            // Both children are dereferenced without null checks, so both need to be assigned
            // before Load runs or Value changes.
            BaseEditControl.Value = Value;
            EditControl.Value = Value;
        }

        /// <summary>
        /// Detect a change to the Value.
        /// </summary>
        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Runs after the base handler so that every Value change is mirrored into both
            // children.
            Load();
        }

        /// <summary>
        /// Forwards the service provider to the children assigned at this moment. Children assigned
        /// later do not receive it from this setter.
        /// </summary>
        public override IServiceProvider Provider
        {
            get
            {
                return base.Provider;
            }
            set
            {
                base.Provider = value;
                if (BaseEditControl != null)
                {
                    BaseEditControl.Provider = value;
                }
                if (EditControl != null)
                {
                    EditControl.Provider = value;
                }
            }
        }
        /// <summary>
        /// Sets the context.
        /// </summary>
        public override ITypeDescriptorContext Context
        {
            get
            {
                return base.Context;
            }
            set
            {
                // The base context is stored first, then copied to each assigned child.
                base.Context = value;
                if (BaseEditControl != null)
                {
                    BaseEditControl.Context = value;
                }
                if (EditControl != null)
                {
                    EditControl.Context = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the theme.
        /// </summary>
        public override IEditPanelTheme Theme
        {
            get
            {
                return base.Theme;
            }
            set
            {
                base.Theme = value;
                // Reads the theme back after storing it, so the separator line and link text share
                // the panel border colour.
                SeparatorLabel.BackColor = this.Theme.PanelBorderColor;
                CollapseLabel.LinkColor = this.Theme.PanelBorderColor;
            }
        }

        /// <summary>
        /// Watches for changes to ReadOnly.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            // Keeps both children's ReadOnly in step with this panel. Children assigned later are
            // not updated here.
            if (EditControl != null)
            {
                EditControl.ReadOnly = this.ReadOnly;
            }
            if (BaseEditControl != null)
            {
                BaseEditControl.ReadOnly = this.ReadOnly;
            }
        }


        /// <summary>
        /// Implementation of IsResizable. Always returns true.
        /// </summary>
        public override bool IsResizable
        {
            get { return true; }
        }

        /// <summary>
        /// Performs the default edit property operation.
        /// </summary>
        public override void EditProperty()
        {
            // The base control takes precedence. The second control is used only when there is no
            // base control.
            if (BaseEditControl != null)
            {
                BaseEditControl.EditProperty();
            }
            else if (EditControl != null)
            {
                EditControl.EditProperty();
            }
        }

        /// <summary>
        /// Performs the default edit value operation.
        /// </summary>
        public override void EditValue()
        {
            // The request goes to whichever child holds focus. If neither does, focus moves to the
            // next property.
            if ((BaseEditControl != null) && BaseEditControl.Control.ContainsFocus)
            {
                BaseEditControl.EditValue();
            }
            else if ((EditControl != null) && EditControl.Control.ContainsFocus)
            {
                EditControl.EditValue();
            }
            else
            {
                SelectNextProperty();
            }
        }

        /// <summary>
        /// Returns the focused child when it implements ISupportEditMenu, checking the base child
        /// first. It returns null when no child qualifies.
        /// </summary>
        private ISupportEditMenu GetEditMenuSupporter()
        {
            if(BaseEditControl != null && BaseEditControl.Control.ContainsFocus && BaseEditControl is ISupportEditMenu)
            {
                return (ISupportEditMenu) BaseEditControl;
            }
            else if(EditControl != null && EditControl.Control.ContainsFocus && EditControl is ISupportEditMenu)
            {
                return (ISupportEditMenu)EditControl;
            }
            return null;
        }

        /// <summary>
        /// With no qualifying child, every Can method below returns false and every command does
        /// nothing.
        /// </summary>
        public bool CanUndo()
        {
            ISupportEditMenu e = GetEditMenuSupporter();
            if (e == null)
            {
                return false;
            }
            return e.CanUndo();
        }

        public bool CanRedo()
        {
            ISupportEditMenu e = GetEditMenuSupporter();
            if (e == null)
            {
                return false;
            }
            return e.CanRedo();
        }

        public bool CanCut()
        {
            ISupportEditMenu e = GetEditMenuSupporter();
            if (e == null)
            {
                return false;
            }
            return e.CanCut();
        }

        public bool CanCopy()
        {
            ISupportEditMenu e = GetEditMenuSupporter();
            if (e == null)
            {
                return false;
            }
            return e.CanCopy();
        }

        public bool CanPaste()
        {
            ISupportEditMenu e = GetEditMenuSupporter();
            if (e == null)
            {
                return false;
            }
            return e.CanPaste();
        }

        public bool CanDelete()
        {
            ISupportEditMenu e = GetEditMenuSupporter();
            if (e == null)
            {
                return false;
            }
            return e.CanDelete();
        }

        public bool CanSelectAll()
        {
            ISupportEditMenu e = GetEditMenuSupporter();
            if (e == null)
            {
                return false;
            }
            return e.CanSelectAll();
        }

        /// <summary>
        /// The edit commands below follow the same pattern: resolve the focused child and delegate
        /// the call only if one is found.
        /// </summary>
        public void Undo()
        {
            ISupportEditMenu e = GetEditMenuSupporter();
            if (e != null)
            {
                e.Undo();
            }
        }

        public void Redo()
        {
            ISupportEditMenu e = GetEditMenuSupporter();
            if (e != null)
            {
                e.Redo();
            }
        }

        public void Cut()
        {
            ISupportEditMenu e = GetEditMenuSupporter();
            if (e != null)
            {
                e.Cut();
            }
        }

        public void Copy()
        {
            ISupportEditMenu e = GetEditMenuSupporter();
            if (e != null)
            {
                e.Copy();
            }
        }

        public void Paste()
        {
            ISupportEditMenu e = GetEditMenuSupporter();
            if (e != null)
            {
                e.Paste();
            }
        }

        public void Delete()
        {
            ISupportEditMenu e = GetEditMenuSupporter();
            if (e != null)
            {
                e.Delete();
            }
        }

        public void SelectAll()
        {
            ISupportEditMenu e = GetEditMenuSupporter();
            if (e != null)
            {
                e.SelectAll();
            }
        }

        /// <summary>
        /// The designer container is disposed only on explicit disposal and only when it exists.
        /// The base class then disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds both labels, applies their localized layout and text from resources, and wires
        /// the link click that toggles Collapsed. Layout is suspended so all changes are applied in
        /// one pass.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CompositeDisplayControl));
            this.SeparatorLabel = new Label();
            this.CollapseLabel = new EvsaTroLabel();
            this.SuspendLayout();
            resources.ApplyResources(this.SeparatorLabel, "SeparatorLabel");
            this.SeparatorLabel.Name = "SeparatorLabel";
            resources.ApplyResources(this.CollapseLabel, "CollapseLabel");
            this.CollapseLabel.Cursor = Cursors.Hand;
            this.CollapseLabel.LinkBehavior = LinkBehavior.HoverUnderline;
            this.CollapseLabel.Name = "CollapseLabel";
            this.CollapseLabel.TabStop = true;
            this.CollapseLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(CollapseLabel_LinkClicked);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.CollapseLabel);
            this.Controls.Add(this.SeparatorLabel);
            this.Name = "CompositeDisplayControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
