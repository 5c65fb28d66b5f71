/*
 * Shows one condition as a horizontal row of link controls: a type link, a target link and an
 * operator link built at start, followed by value controls that are rebuilt whenever the
 * condition's value format changes. Setting Condition moves the event subscriptions from the old
 * condition to the new one, passes it to the three links and calls SetupValueControls. That method
 * removes every other child, reshapes the stored value list to the current format and adds value
 * links, separator labels and, for lists, add and remove links. Edits flow both ways: a value
 * link's change is written into a copied list and assigned back to Condition.Value, while the
 * condition's own change events push values into the links or rebuild them. Every added or removed
 * child renumbers tab indexes in child order, and each added child also realigns the row.
 */
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TypeDescriptorContext = Obnevio.Metadata.ComponentModel.TypeDescriptorContext;

namespace Obnevio.BatchProcessor.UI.Conditions
{
    /// <summary>
    /// The condition field, Host, Provider, Factory, ReadOnly, IsValid and ValidationErrors used
    /// throughout are not declared here and come from ConditionExLinkPanelBase.
    /// </summary>
    public class ConditionExLinkPanel : ConditionExLinkPanelBase
    {
        #region Initialize
        #region Members

        /// <summary>
        /// The three fixed links. SetupValueControls removes every child except these three, so
        /// anything else added to the panel lasts only until the next rebuild.
        /// </summary>
        private ConditionExTypeLink conditionTypeLink1;
        private ConditionExTargetLink conditionTargetLink1;
        private ConditionExOperatorLink conditionOperatorLink1;

        /// <summary>
        /// The format the value controls were last built for. The condition change handlers compare
        /// it with Condition.ValueFormat to decide whether to rebuild.
        /// </summary>
        private ValueFormat currentFormat;
        /// <summary>
        /// Holds the format from before the latest rebuild and is passed as the source format to
        /// ConvertValueToDifferentFormat.
        /// </summary>
        private ValueFormat prevFormat;
        #endregion

        public ConditionExLinkPanel()
        {
            // The designer code adds the type, target and operator links in that order, and that
            // child order becomes the tab and left-to-right order.
            this.InitializeComponent();

            this.conditionTypeLink1.Color = Color.Green;
            this.conditionOperatorLink1.Color = Color.Brown;

            // Add Handlers
            this.conditionOperatorLink1.DropDownMenu.Closed += new ToolStripDropDownClosedEventHandler(this.DropDownMenu_Closed);

            // UpdateLayout sets the same 32-pixel left margin again each time it runs, because it
            // overwrites every child's margin.
            this.conditionTypeLink1.Margin = new Padding(32, 0, 0, 0);
            this.conditionTypeLink1.DropDownMenu.Closed += new ToolStripDropDownClosedEventHandler(this.DropDownMenu_Closed);
        }

        private void DropDownMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Only an item click advances focus; closing the menu by Escape or by clicking
            // elsewhere leaves focus where it is.
            if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
                this.SelectNextLink(); // Logically that would make sense to tab to next link
        }

        #endregion

        #region Properties

        public override IConditionNode ConditionNode
        {
            get { return Condition; }
            // A node that is not a ConditionEx makes this explicit cast throw
            // InvalidCastException.
            set { Condition = (ConditionEx)value; }
        }

        public ConditionEx Condition
        {
            get
            {
                return (ConditionEx)condition;
            }
            set
            {
                // Assigning the same instance again does nothing, so handlers are never subscribed
                // twice and the controls are not rebuilt.
                if (Condition != value)
                {
                    if (Condition != null)
                    {
                        // The old condition is unhooked first, so its later changes no longer
                        // drive this panel.
                        Condition.TargetValueChanged -= new EventHandler<ChangedEventArgs<object>>(Condition_TargetValueChanged);
                        Condition.OperatorValueChanged -= new EventHandler<ChangedEventArgs<object>>(Condition_OperatorValueChanged);
                        Condition.IndexValueChanged -= new EventHandler<ChangedEventArgs<object>>(Condition_IndexValueChanged);
                        Condition.ValueChanged -= new EventHandler<ChangedEventArgs<object>>(Condition_ValueChanged);
                    }

                    condition = value;
                    conditionTypeLink1.Condition = value;
                    conditionOperatorLink1.Condition = value;
                    // The target link is shown only when it reports that the new condition
                    // supports targets.
                    conditionTargetLink1.ProcessCondition(value);
                    conditionTargetLink1.Visible = conditionTargetLink1.SupportsTargets;

                    if (Condition != null)
                    {
                        // currentFormat is set to the new condition's format before
                        // SetupValueControls runs. Inside it, prevFormat and currentFormat then
                        // match, so the existing value list is kept in its own shape instead of
                        // being reshaped from the previous condition's format.
                        currentFormat = Condition.ValueFormat;

                        Condition.TargetValueChanged += new EventHandler<ChangedEventArgs<object>>(Condition_TargetValueChanged);
                        Condition.OperatorValueChanged += new EventHandler<ChangedEventArgs<object>>(Condition_OperatorValueChanged);
                        Condition.IndexValueChanged += new EventHandler<ChangedEventArgs<object>>(Condition_IndexValueChanged);
                        Condition.ValueChanged += new EventHandler<ChangedEventArgs<object>>(Condition_ValueChanged);
                    }

                    // Runs even for a null condition; in that case it only clears the old value
                    // controls.
                    SetupValueControls();
                }
            }
        }
        #endregion

        #region Methods

        public void SelectNextLink()
        {
            // Read before focus moves, because moving focus changes which child holds it.
            // Validation runs only if the user is leaving a value link.
            bool shouldValidate = this.IsValueLinkSelected;
            foreach (Control control in this.Controls)
            {
                if (control.ContainsFocus)
                {
                    this.SelectNextLink(control);

                    if (shouldValidate)
                    {
                        this.Validate();
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// If ctl is the last child, focus passes to the host's next condition. Otherwise the next
        /// child gets focus, skipping children whose exact type is Label. Example: with children
        /// type(0), target(1), operator(2), First(3), the "and" label(4) and Second(5), leaving
        /// First moves from index 4 to 5. The check compares exact types, so LinkLabel children are
        /// not skipped.
        /// </summary>
        public void SelectNextLink(Control ctl)
        {
            if (this.ContainsFocus)
            {
                int currentIndex = Controls.IndexOf(ctl);

                // Check what follows leftside of condition row
                if (currentIndex != -1)
                {
                    // Move to parent panel
                    if (currentIndex + 1 == Controls.Count)
                    {
                        Host.SelectNextCondition(true);
                    }
                    else
                    {
                        // Move in controls
                        int newIndex = (currentIndex + 1) % Controls.Count;

                        // Skip labels
                        while (Controls[newIndex].GetType() == typeof(Label))
                        {
                            newIndex = (newIndex + 1) % Controls.Count;
                        }
                        Controls[newIndex].Focus();
                    }
                }
            }

            // The host checks validation on every call, even when this panel did not hold focus or
            // ctl was not one of its children.
            Host.CheckValidation(this);
        }

        public void SelectNextCondition(bool forward)
        {
            Host.SelectNextCondition(forward);
        }

        /// <summary>
        /// Redo the condition panel
        /// </summary>
        public void RegeneratePanel()
        {
            // After the operator menu is refreshed, the value controls are rebuilt and validation
            // runs again, so IsValid reflects the rebuilt values.
            conditionOperatorLink1.RefreshMenu();
            SetupValueControls();

            Validate();
        }
        #endregion

        #region Overriden Methods
        protected override void OnFactorySet()
        {
            base.OnFactorySet();
            // The factory is passed to the type link only.
            this.conditionTypeLink1.Factory = Factory;
        }

        protected override void OnSelectedChanged()
        {
            base.OnSelectedChanged();
            if (Selected)
            {
                // Selecting the row puts focus on its first link.
                conditionTypeLink1.Focus();
            }
        }

        protected override void OnRuleTriggerTypeSet()
        {
            base.OnRuleTriggerTypeSet();

            // A change of trigger type refreshes the menus of the type link.
            conditionTypeLink1.RefreshMenus();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Focus given to the panel itself is passed on to the type link.
            conditionTypeLink1.Focus();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

            // Tab indexes are renumbered to match child order on every add. The designer's
            // TabIndex values are therefore replaced by the positions 0, 1 and 2.
            for (int i = 0; i < Controls.Count; i++)
            {
                Controls[i].TabIndex = i;
            }

            IInitialize init = e.Control as IInitialize;
            if (init != null)
            {
                // Children that implement IInitialize receive the Provider and the condition held
                // at the moment they are added.
                init.Initialize(Provider, condition);
            }

            UpdateLayout();
        }

        protected override void OnHeightChanged(ChangedEventArgs<int> e)
        {
            base.OnHeightChanged(e);

            // A change in height needs the vertical centering recalculated.
            UpdateLayout();
        }
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);

            // Handlers attached in SetupValueControls and Condition_ValueChanged are detached
            // here, so removed links stop calling back into this panel. Tab indexes are then
            // packed again.
            if (e.Control is LinkLabel)
            {
                ((LinkLabel)e.Control).MouseDown -= new MouseEventHandler(LinkLabel_MouseDown);
            }
            else if (e.Control is ConditionExValueLink)
            {
                ((ConditionExValueLink)e.Control).ValueChanged -= new EventHandler<ChangedEventArgs<object>>(ValueLink_ValueChanged);
            }


            for (int i = 0; i < Controls.Count; i++)
            {
                Controls[i].TabIndex = i;
            }
        }
        #endregion

        #region Update Layout
        /// <summary>
        /// Suspend condition lists events
        /// </summary>
        public void SuspendConditionListEvents()
        {
            // Sets a plain boolean on the host, so nested calls are not counted; a single
            // ResumeConditionListEvents clears it.
            Host.IgnoreConditionListEvents = true;
        }

        /// <summary>
        /// Resume condition list events
        /// </summary>
        public void ResumeConditionListEvents()
        {
            Host.IgnoreConditionListEvents = false;
        }

        private void UpdateLayout()
        {
            // Each child is centered vertically against the tallest child through its top margin.
            // Example: with a tallest child of 21 and a link of 15, the top margin is (21 - 15) /
            // 2 = 3.
            int maxHeight = 0;
            foreach (Control control in Controls)
            {
                maxHeight = Math.Max(control.Height, maxHeight);
            }

            // Margins are collected first and applied in a second pass, so no margin changes while
            // heights are still being read.
            Dictionary<Control, Padding> layoutInfo = new Dictionary<Control, Padding>();

            foreach (Control control in Controls)
            {
                if (control == conditionTypeLink1)
                    layoutInfo.Add(control, new Padding(32, (maxHeight - control.Height) / 2, 0, 0));
                else if (control is ConditionExValueLink)
                {
                    // A value link gets no margin. Instead, its own first child (the label) and,
                    // when present, its second child (the value control) are centered inside it.
                    layoutInfo.Add(control, new Padding(0));

                    Control label = control.Controls[0];
                    label.Location = new Point(0, (maxHeight - label.Height) / 2);

                    // The value control is preent
                    if (((ConditionExValueLink)control).HasValueControl)
                    {
                        // Need to refresh otherwise TableLayoutPanel does not recalculate correctly
                        Control valueControl = control.Controls[1];
                        // Moving to (-1, -1) first makes the second assignment a real change even
                        // when the final location equals the old one.
                        valueControl.Location = new Point(-1, -1);
                        valueControl.Location = new Point(0, (maxHeight - valueControl.Height) / 2);
                    }
                }
                else
                    layoutInfo.Add(control, new Padding(0, (maxHeight - control.Height) / 2, 0, 0));
            }

            foreach (Control control in Controls)
            {
                control.Margin = layoutInfo[control];
            }

            // Repaints the panel after the margins change.
            Invalidate();
        }
        #endregion

        #region Value Control

        /// <summary>
        /// Sets up controls depending on the expectd value type
        /// </summary>
        private void SetupValueControls()
        {
            // Captures - width
            // The parent panel hide all OUR controls whenever scrolling down
            // As a result using our width to set the size of the holder control is essential
            Panel holderParent = null;
            // The temporary panel covers the parent from just past the operator and target links
            // to the parent's right edge, in this panel's background color. Its left edge is Left
            // + the operator link's Left + the operator link's PreviousWidth + the target link's
            // PreviousWidth. The controls are rebuilt underneath it, and it is removed at the end.
            if (Parent != null)
            {
                holderParent = new Panel();
                int controlLeft = (Left + conditionOperatorLink1.Left + conditionOperatorLink1.PreviousWidth + conditionTargetLink1.PreviousWidth);
                holderParent.Bounds = new Rectangle(controlLeft, Top, Parent.Width - controlLeft, Height);
                holderParent.BackColor = BackColor;
                Parent.Controls.Add(holderParent);
                holderParent.BringToFront();
            }

            // Remove all controls except the first 3
            List<Control> controlsToRemove = new List<Control>();
            // Removing a child calls OnControlRemoved, which detaches its handlers and renumbers
            // tab indexes.
            for (int i = Controls.Count - 1; i >= 0; i--)
            {
                Control control = Controls[i];
                if (control != conditionTypeLink1 &&
                    control != conditionOperatorLink1 &&
                    control != conditionTargetLink1)
                    controlsToRemove.Add(control);
            }

            // Remember controls to remove then remove them after to accomodate Linux.
            foreach (Control control in controlsToRemove)
            {
                Controls.Remove(control);
            }

            if (Condition != null)
            {
                prevFormat = currentFormat;
                currentFormat = Condition.ValueFormat;

                // The stored list is reshaped to the new format: one entry for Single, two for
                // Tuple, a copy for List, and none for None. With None, no value controls are
                // built and an empty list is stored.
                List<object> values = ConvertValueToDifferentFormat((List<object>)Condition.Value, prevFormat, currentFormat);

                // Some controls require knowing the type
                // Therefore this condition can not be saved until that is completed
                if (currentFormat == ValueFormat.Single)
                {
                    // The link is added to Controls before its value is set, so OnControlAdded has
                    // initialized it when ConvertValue reads its converter and expected type.
                    ConditionExValueLink value = new ConditionExValueLink()
                    {
                        Provider = Provider,
                        Condition = Condition
                    };
                    Controls.Add(value);

                    value.Value = ConvertValue(value, values[0]);
                    // Subscribed only after the initial value is assigned, so that assignment does
                    // not reach ValueLink_ValueChanged.
                    value.ValueChanged += new EventHandler<ChangedEventArgs<object>>(this.ValueLink_ValueChanged);

                    if (value.Value != values)
                    {
                        values[0] = value.Value;
                    }
                }
                else if (currentFormat == ValueFormat.Tuple)
                {
                    // The names "First" and "Second" are how ValueLink_ValueChanged and
                    // Condition_ValueChanged tell the two slots apart.
                    ConditionExValueLink firstValue = new ConditionExValueLink();
                    firstValue.Name = "First";
                    firstValue.Provider = Provider;
                    firstValue.Condition = Condition;
                    Controls.Add(firstValue);

                    Label andLabel = new Label();
                    andLabel.Text = Resources.ConditionAnd;
                    andLabel.Margin = new Padding(0);
                    andLabel.AutoSize = true;
                    // The "and" separator takes the operator link's color.
                    andLabel.ForeColor = this.conditionOperatorLink1.Color;
                    Controls.Add(andLabel);

                    ConditionExValueLink secondValue = new ConditionExValueLink();
                    secondValue.Name = "Second";
                    secondValue.Provider = Provider;
                    secondValue.Condition = Condition;
                    Controls.Add(secondValue);

                    firstValue.Value = ConvertValue(firstValue, values[0]);
                    secondValue.Value = ConvertValue(secondValue, values[1]);

                    // If writing back fails, the error is shown through
                    // BaseProject.ShowErrorMessage, and both links still get their handlers
                    // afterward.
                    try
                    {
                        values[0] = firstValue.Value;
                        values[1] = secondValue.Value;
                    }
                    catch (Exception ex)
                    {
                        BaseProject.ShowErrorMessage(ex, true);

                    }
                    firstValue.ValueChanged += new EventHandler<ChangedEventArgs<object>>(this.ValueLink_ValueChanged);
                    secondValue.ValueChanged += new EventHandler<ChangedEventArgs<object>>(this.ValueLink_ValueChanged);
                }
                else if (currentFormat == ValueFormat.List)
                {
                    // The list row is built as ListOpen, value links named "0" to "n-1",
                    // ListClose, AddLink and RemoveLink. ProcessDialogKey, ClickLink,
                    // ValueLink_ValueChanged and Condition_ValueChanged all find these children by
                    // name.
                    Label listOpen = new Label();
                    listOpen.Name = "ListOpen";
                    listOpen.Text = Resources.ListOpeningIdentifier;
                    listOpen.Margin = new Padding(0);
                    listOpen.AutoSize = true;
                    listOpen.ForeColor = Color.Blue;
                    Controls.Add(listOpen);

                    for (int i = 0; i < values.Count; i++)
                    {
                        ConditionExValueLink value = new ConditionExValueLink();
                        value.Name = i.ToString();
                        value.Provider = Provider;
                        value.Condition = Condition;
                        value.ValueChanged += new EventHandler<ChangedEventArgs<object>>(this.ValueLink_ValueChanged);
                        Controls.Add(value);
                    }

                    Label listClose = new Label();
                    listClose.Name = "ListClose";
                    listClose.Text = Resources.ListClosingIdentifier;
                    listClose.Margin = new Padding(0);
                    listClose.AutoSize = true;
                    listClose.ForeColor = Color.Blue;
                    Controls.Add(listClose);

                    // The add and remove links are not tab stops. They act on a left mouse button
                    // press, or on Return or Space through ProcessDialogKey; their LinkClicked
                    // handler does nothing.
                    EvsaTroLabel addLink = new EvsaTroLabel();
                    addLink.TabStop = false;
                    addLink.AutoSize = true;
                    addLink.Name = "AddLink";
                    addLink.Text = Resources.Add;
                    addLink.Margin = new Padding(0);
                    addLink.LinkBehavior = LinkBehavior.AlwaysUnderline;
                    addLink.LinkColor = Color.Blue;
                    addLink.ActiveLinkColor = Color.Blue;
                    addLink.LinkClicked += new LinkLabelLinkClickedEventHandler(LinkLabel_LinkClicked);
                    addLink.MouseDown += new MouseEventHandler(LinkLabel_MouseDown);
                    Controls.Add(addLink);

                    EvsaTroLabel removeLink = new EvsaTroLabel();
                    removeLink.TabStop = false;
                    removeLink.AutoSize = true;
                    removeLink.Name = "RemoveLink";
                    removeLink.Text = Resources.Remove;
                    removeLink.Margin = new Padding(0);
                    removeLink.LinkBehavior = LinkBehavior.AlwaysUnderline;
                    removeLink.LinkColor = Color.Blue;
                    removeLink.ActiveLinkColor = Color.Blue;
                    removeLink.LinkClicked += new LinkLabelLinkClickedEventHandler(LinkLabel_LinkClicked);
                    removeLink.MouseDown += new MouseEventHandler(LinkLabel_MouseDown);
                    Controls.Add(removeLink);

                    // Values are assigned only after every list child exists, and each link is
                    // found by its index name.
                    for (int i = 0; i < values.Count; i++)
                    {
                        ConditionExValueLink value = (ConditionExValueLink)Controls[i.ToString()];
                        value.Value = ConvertValue(value, values[i]);
                        if (value.Value != values[i])
                        {
                            values[i] = value.Value;
                        }
                    }
                }

                // Set the value that was derived from conversions
                Condition.SuspendNotification();
                Condition.Value = values;
                Condition.ResumeNotification();
            }

            // Removing the holder reveals the rebuilt controls.
            if (holderParent != null)
                this.Parent.Controls.Remove(holderParent);
        }

        /// <summary>
        /// Conerts the value to expected type if necessary
        /// </summary>
        /// <param name="link"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private object ConvertValue(ConditionExValueLink link, object value)
        {
            // Check order: first, a converter on the link that accepts the runtime type converts
            // the value using CurrentCulture. Otherwise, the value is kept as is if it has the
            // exact type of the link's current value, or, when the link has no value, if it can be
            // assigned to the link's expected type. Null and every other value fall through to a
            // default.
            if (value != null)
            {
                // Figure out if the value is of the expected type
                Type valueType = value.GetType();

                // The context carries the link as its instance, for the converter's CanConvertFrom
                // and ConvertFrom calls.
                TypeDescriptorContext context = new TypeDescriptorContext(null, link, null);
                if (link.ValueTypeConverter != null &&
                    link.ValueTypeConverter.CanConvertFrom(context, valueType))
                {
                    return link.ValueTypeConverter.ConvertFrom(context, System.Globalization.CultureInfo.CurrentCulture, value);
                }
                else if (link.Value != null ? link.Value.GetType() == valueType : link.ExpectedValueType != null && link.ExpectedValueType.IsAssignableFrom(valueType))
                {
                    return value;
                }
            }

            // Generate the default for this value
            if (link.Condition is ICustomValueDescriptor)
            {
                value = ((ICustomValueDescriptor)link.Condition).DefaultValue;
            }
            else
            {
                value = link.DefaultValue;
            }

            return value;
        }
        #endregion

        #region Event Handlers

        private void LinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Don't have any links for linux to handle
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // In List format, Return or Space on a focused add or remove link clicks it and asks
            // for the new link to be focused. Returning true consumes the key; every other key or
            // state goes to the base class.
            if ((keyData == Keys.Return) || (keyData == Keys.Space))
            {
                // Check for valid control
                if (this.currentFormat == ValueFormat.List)
                {
                    if (this.Controls.ContainsKey("AddLink") && this.Controls["AddLink"].ContainsFocus)
                    {
                        this.ClickLink((LinkLabel)this.Controls["AddLink"], true);
                        return true;
                    }
                    else if (this.Controls.ContainsKey("RemoveLink") && this.Controls["RemoveLink"].ContainsFocus)
                    {
                        this.ClickLink((LinkLabel)this.Controls["RemoveLink"], true);
                        return true;
                    }
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        protected internal override bool SuppressContextMenu
        {
            get
            {
                // The getter ignores the stored value and reports true exactly while a value link
                // holds focus. The setter still passes values through to the base class.
                return IsValueLinkSelected;
            }
            set
            {
                base.SuppressContextMenu = value;
            }
        }

        private bool IsValueLinkSelected
        {
            get
            {
                if (ContainsFocus)
                {
                    // Stops at the first child containing focus and answers by that child's type
                    // alone.
                    for (int i = 0; i < Controls.Count; i++)
                    {
                        if (Controls[i].ContainsFocus)
                        {
                            return Controls[i] is ConditionExValueLink;
                        }
                    }
                }
                return false;
            }
        }

        private void LinkLabel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // A mouse click does not move focus to a newly added value link.
                this.ClickLink((LinkLabel)sender, false);
            }
        }

        private void ClickLink(LinkLabel label, bool focus)
        {
            // The panel works on copies and assigns a new list back to Condition.Value. The value
            // links are then added or removed by Condition_ValueChanged when the condition raises
            // ValueChanged. Example: [a, b] becomes [a, b, null] on add and [a] on remove.
            // ReadOnly blocks both actions.
            List<object> values = Condition.Value;

            // Clicked the add link
            if (label.Name == "AddLink" && !ReadOnly)
            {
                List<object> newValues = new List<object>(values);
                newValues.Add(null);
                Condition.Value = newValues;
                if (focus)
                {
                    // Focuses the link named after the new last index, for example "2" after
                    // growing to three entries.
                    Controls[(newValues.Count - 1).ToString()].Focus();
                }
            }
            // Click remove link
            else if (label.Name == "RemoveLink" && !ReadOnly)
            {
                List<object> newValues = new List<object>(values);
                // Remove on an empty list does nothing and stores nothing.
                if (newValues.Count > 0)
                {
                    newValues.RemoveAt(newValues.Count - 1);
                    Condition.Value = newValues;
                }
            }
        }

        private void ValueLink_ValueChanged(object sender, ChangedEventArgs<object> e)
        {
            // Notifications are suspended for the whole update and resumed only after the value is
            // stored and validated.
            Condition.SuspendNotification();

            // The list is copied, so the condition's existing list is not changed in place before
            // it is assigned.
            List<object> values = new List<object>((List<object>)Condition.Value);
            if (values == null)
            {
                values = new List<object>();
            }

            Control control = (Control)sender;

            // Get what control changed
            if (currentFormat == ValueFormat.Single)
            {
                // For Single, a missing slot is created before being written to.
                if (values.Count == 0)
                {
                    values.Add(null);
                }
                values[0] = e.NewValue;
            }
            else if (currentFormat == ValueFormat.Tuple)
            {
                bool isFirst = control.Name == "First";

                // Empty - This should rarely occur
                if (values.Count == 0)
                {
                    if (isFirst)
                    {
                        values.Add(e.NewValue);
                        values.Add(null);
                    }
                    else
                    {
                        values.Add(null);
                        values.Add(e.NewValue);
                    }
                }
                else if (values.Count == 2)
                {
                    if (isFirst)
                    {
                        values[0] = e.NewValue;
                    }
                    else
                    {
                        values[1] = e.NewValue;
                    }
                }
            }
            else if (currentFormat == ValueFormat.List)
            {
                if (this.Controls.ContainsKey("ListOpen"))
                {
                    // The slot index is parsed from the link's name, such as "2". An index beyond
                    // the list's end is ignored.
                    int index = int.Parse(control.Name);

                    if (values.Count > index)
                    {
                        values[index] = e.NewValue;
                    }
                }
            }

            Condition.Value = values;

            this.Validate();

            Condition.ResumeNotification();
        }
        #endregion

        #region Methods
        private void Validate()
        {
            // A fresh error list is used on each call, so IsValid and ValidationErrors are always
            // replaced together.
            List<ConditionValidationError> errors = new List<ConditionValidationError>();
            IsValid = condition.Validate(errors);
            ValidationErrors = errors;
        }
        #endregion

        #region Value Conversion
        /// <summary>
        /// Converts the value to a different format
        /// </summary>
        /// <param name="source"></param>
        /// <param name="sourceFormat"></param>
        /// <param name="targetFormat"></param>
        /// <returns></returns>
        private List<object> ConvertValueToDifferentFormat(List<object> source, ValueFormat sourceFormat, ValueFormat targetFormat)
        {
            // The result depends only on the target format. Examples: [a, b, c] becomes [a] for
            // Single, [a, b] for Tuple, [a, b, c] for List and [] for None; [a] becomes [a, null]
            // for Tuple.
            List<object> values = new List<object>();
            List<object> currentValues = source;

            // None
            if (targetFormat == ValueFormat.None)
            {
                // Wipe out all the values - Nothing left
                return values;
            }
            // Single
            if (targetFormat == ValueFormat.Single)
            {
                // The first value is located
                if (currentValues.Count > 0)
                {
                    values.Add(currentValues[0]);
                }
                else
                {
                    values.Add(null);
                }
            }

            // Tuple
            if (targetFormat == ValueFormat.Tuple)
            {
                if (currentValues.Count > 0)
                {
                    values.Add(currentValues[0]);
                }
                else
                {
                    values.Add(null);
                }

                if (currentValues.Count > 1)
                {
                    values.Add(currentValues[1]);
                }
                else
                {
                    values.Add(null);
                }   
            }
            // list
            else if (targetFormat == ValueFormat.List)
            {
                values.AddRange(currentValues);
            }

            return values;
        }
        #endregion

        #region Condition Events
        private void Condition_TargetValueChanged(object sender, ChangedEventArgs<object> e)
        {
            // This is extremely hard to reset - because targets are independent and do not know the type of their value
            // Therefore we can't set the value to anything

            // For people extending you can implement the change somewhere to maintain the value
            this.ResetConditionValue();

            // A condition implementing ICustomValueDescriptor gets rebuilt controls on every
            // target change, even when the format is unchanged.
            if (currentFormat != Condition.ValueFormat ||
                Condition is ICustomValueDescriptor)
            {
                // Regenerate all the value controls
                SetupValueControls();
            }

            if (conditionTargetLink1 != null)
            {
                // The target link's text is refreshed after the rebuild.
                conditionTargetLink1.UpdateText(condition as ConditionEx);
            }
        }

        private void Condition_IndexValueChanged(object sender, ChangedEventArgs<object> e)
        {
            // Either the controls are rebuilt, which converts and keeps the existing values, or
            // the value is reset; never both.
            if (currentFormat != Condition.ValueFormat ||
                Condition is ICustomValueDescriptor)
            {
                // Regenerate all the value controls
                SetupValueControls();
            }
            else
            {
                this.ResetConditionValue();
            }

            this.CheckValidation();
        }

        private void Condition_OperatorValueChanged(object sender, ChangedEventArgs<object> e)
        {
            // People extending can have custom value descriptors that alter how the value format behaves
            // However in the core system only these two operators can really impact the value format type
            bool newIsOnlyCompared = false;
            // A value that is not a ConditionOperator counts as not only-compared.
            if (e.NewValue is ConditionOperator)
            {
                ConditionOperator op = (ConditionOperator)e.NewValue;
                newIsOnlyCompared = op == ConditionOperator.IsTrue || op == ConditionOperator.IsFalse;
            }

            bool oldIsOnlyCompared = false;
            if (e.OldValue is ConditionOperator)
            {
                ConditionOperator op = (ConditionOperator)e.OldValue;
                oldIsOnlyCompared = op == ConditionOperator.IsTrue || op == ConditionOperator.IsFalse;
            }

            // Format changes only when the operator switches to an only compared operator or from one
            if (currentFormat != Condition.ValueFormat ||
                newIsOnlyCompared != oldIsOnlyCompared)
            {
                // Regenerate all the value controls
                SetupValueControls();
            }
        }

        private void Condition_ValueChanged(object sender, ChangedEventArgs<object> e)
        {
            // When NewValue is a List<object>, the padding below adds entries to that same list
            // instance.
            List<object> values = e.NewValue as List<object>;
            if (values == null)
            {
                values = new List<object>();
            }

            // Update the value control values
            if (Condition.ValueFormat == ValueFormat.Single)
            {
                if (values.Count == 0)
                {
                    values.Add(null);
                }

                // For Single, every value link receives the first entry.
                foreach (Control control in this.Controls)
                {
                    if (control is ConditionExValueLink)
                    {
                        ((ConditionExValueLink)control).Value = values[0];
                    }
                }
            }
            else if (Condition.ValueFormat == ValueFormat.Tuple)
            {
                while (values.Count < 2)
                {
                    values.Add(null);
                }

                // Set all the controls
                foreach (Control control in this.Controls)
                {
                    // Add new value control
                    if (control is ConditionExValueLink)
                    {
                        if (control.Name == "First")
                        {
                            ((ConditionExValueLink)control).Value = values[0];
                        }
                        else if (control.Name == "Second")
                        {
                            ((ConditionExValueLink)control).Value = values[1];
                        }
                    }
                }
            }
            else if (Condition.ValueFormat == ValueFormat.List)
            {
                // Starts at the list count and drops by one per existing value link, leaving how
                // many links to add. Example: 3 values with links "0" and "1" gives 1 to add,
                // named "2". With 1 value and links "0" to "2", links "1" and "2" are removed and
                // the count goes negative, so nothing is added.
                int expectedCount = values.Count;
                int maxIndex = -1;

                List<ConditionExValueLink> toRemove = new List<ConditionExValueLink>();
                List<object> valuesToAdd = values;
                foreach (Control control in this.Controls)
                {
                    if (control is ConditionExValueLink)
                    {
                        expectedCount--;

                        int index = int.Parse(control.Name);
                        maxIndex = Math.Max(maxIndex, index);

                        if (index < valuesToAdd.Count)
                        {
                            ((ConditionExValueLink)control).Value = valuesToAdd[index];
                        }
                        else
                        {
                            toRemove.Add((ConditionExValueLink)control);
                        }
                    }
                }

                foreach (ConditionExValueLink control in toRemove)
                {
                    this.Controls.Remove(control);
                }

                {
                    // ListClose's position is read after the removals. Each new link is moved to
                    // that position plus its offset, which pushes ListClose to the right.
                    int insertPosition = this.Controls.IndexOf(this.Controls["ListClose"]);

                    for (int i = 0; i < expectedCount; i++)
                    {
                        ConditionExValueLink value = new ConditionExValueLink();
                        value.Name = (maxIndex + 1).ToString();
                        value.Provider = Provider;
                        value.Condition = Condition;
                        value.ValueChanged += new EventHandler<ChangedEventArgs<object>>(this.ValueLink_ValueChanged);
                        Controls.Add(value);

                        this.Controls.SetChildIndex(value, insertPosition + i);
                    }

                    // Add tab index
                    for (int i = 0; i < Controls.Count; i++)
                    {
                        Controls[i].TabIndex = i;
                    }
                }
            }

            // Validation runs after every push from the condition, whatever the format.
            Validate();
        }

        private void ResetConditionValue()
        {
            // People extending the system can report a default value that the link link should use
            if (Condition is ICustomValueDescriptor)
            {
                List<object> values = new List<object>();
                object defaultValue = ((ICustomValueDescriptor)Condition).DefaultValue;

                // Any enumerable default other than a string is added item by item, including
                // enumerables of value types such as an int array.
                if (defaultValue is IEnumerable<object> ||
                    (defaultValue is IEnumerable && !(defaultValue is string)))
                {
                    foreach (object item in (IEnumerable)defaultValue)
                    {
                        values.Add(item);
                    }
                }
                else if (defaultValue != null)
                {
                    values.Add(defaultValue);
                }

                Condition.Value = values;
            }
            else
            {
                // Without a custom descriptor, the value is cleared to an empty list.
                Condition.Value = new List<object>();
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Designer-generated setup. The child order of the three links matters, while the TabIndex
        /// values set here are replaced by OnControlAdded.
        /// </summary>
        private void InitializeComponent()
        {
            this.conditionTypeLink1 = new ConditionExTypeLink();
            this.conditionOperatorLink1 = new ConditionExOperatorLink();
            this.conditionTargetLink1 = new ConditionExTargetLink();
            this.SuspendLayout();
            // 
            // conditionTypeLink1
            // 
            this.conditionTypeLink1.ActiveLinkColor = Color.FromArgb(0, 0, 255);
            this.conditionTypeLink1.AutoSize = true;
            this.conditionTypeLink1.Cursor = Cursors.Hand;
            this.conditionTypeLink1.DropDownShowing = false;
            this.conditionTypeLink1.LinkBehavior = LinkBehavior.AlwaysUnderline;
            this.conditionTypeLink1.Location = new Point(4, 4);
            this.conditionTypeLink1.Margin = new Padding(0);
            this.conditionTypeLink1.Name = "conditionTypeLink1";
            this.conditionTypeLink1.ShowOutline = false;
            this.conditionTypeLink1.Size = new Size(102, 15);
            this.conditionTypeLink1.TabIndex = 0;
            this.conditionTypeLink1.Text = "conditionTypeLink1";
            // 
            // conditionTargetLink1
            // 
            this.conditionTargetLink1.ActiveLinkColor = Color.Gray;
            this.conditionTargetLink1.AutoSize = true;
            this.conditionTargetLink1.Cursor = Cursors.Hand;
            this.conditionTargetLink1.DropDownShowing = false;
            this.conditionTargetLink1.LinkBehavior = LinkBehavior.AlwaysUnderline;
            this.conditionTargetLink1.Location = new Point(4, 4);
            this.conditionTargetLink1.Margin = new Padding(0);
            this.conditionTargetLink1.Name = "conditionTargetLink1";
            this.conditionTargetLink1.ShowOutline = false;
            this.conditionTargetLink1.Size = new Size(102, 15);
            this.conditionOperatorLink1.TabIndex = 1;
            this.conditionTargetLink1.Text = "conditionTargetLink1";
            // 
            // conditionOperatorLink1
            // 
            this.conditionOperatorLink1.ActiveLinkColor = Color.FromArgb(0, 0, 255);
            this.conditionOperatorLink1.AutoSize = true;
            this.conditionOperatorLink1.Cursor = Cursors.Hand;
            this.conditionOperatorLink1.DropDownShowing = false;
            this.conditionOperatorLink1.Instructions = null;
            this.conditionOperatorLink1.LinkBehavior = LinkBehavior.AlwaysUnderline;
            this.conditionOperatorLink1.Location = new Point(106, 4);
            this.conditionOperatorLink1.Margin = new Padding(0);
            this.conditionOperatorLink1.Name = "conditionOperatorLink1";
            this.conditionOperatorLink1.ShowOutline = false;
            this.conditionOperatorLink1.Size = new Size(119, 15);
            this.conditionOperatorLink1.TabIndex = 2;
            this.conditionOperatorLink1.Text = "conditionOperatorLink1";
            // 
            // ConditionExLinkPanel
            // 
            this.Controls.Add(this.conditionTypeLink1);
            this.Controls.Add(this.conditionTargetLink1);
            this.Controls.Add(this.conditionOperatorLink1);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        internal override void InvalidateText()
        {
            // Refreshes the texts of the type and target links; the operator link is not touched.
            if (conditionTypeLink1 != null)
            {
                this.conditionTypeLink1.UpdateText();
            }
            if (conditionTargetLink1 != null)
            {
                this.conditionTargetLink1.UpdateText(this.Condition);
            }
        }

        internal void NotifyModified(string modifiedProperty)
        {
            // Passes the name of the modified property on to the host.
            Host.NotifyModified(modifiedProperty);
        }
    }
}
