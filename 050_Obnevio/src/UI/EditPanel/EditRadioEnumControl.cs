/*
 * Edits an enum value as a vertical stack of option buttons built by reflection from the enum's
 * public static fields: radio buttons for an ordinary enum, check boxes for one marked with
 * FlagsAttribute. Field attributes decide whether each member is shown, and set its caption,
 * tooltip, order, read-only state and optional warning text. An optional custom editor sits below
 * the buttons, tied to the last button, and the edited value is then an EnumWithData that pairs
 * the enum value with that editor's value. Save turns the button states into Value through
 * GetValue, and Load pushes Value back through SetValue. While SetValue or RefreshValue runs, the
 * flags settingValue and refreshingValue stop change events from saving again. A single shared
 * warning link is moved beside the checked radio button or the focused check box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using Obnevio;
using Obnevio.ComponentModel;

namespace Obnevio.UI.EditPanel
{
    /// <summary>
    /// Layout is rebuilt from scratch by InitializeControls, and on width changes UpdateControls
    /// moves the existing controls.
    /// </summary>
    public class EditRadioEnumControl : EditPanelControlBase, ICustomSelectionFocus
    {
        #region Private Types

        /// <summary>
        /// Per-member data gathered by GetEnumFields and stored in each button's Tag; several
        /// methods cast Tag back to this struct, so every entry in buttons carries one.
        /// </summary>
        struct EnumValueInfo
        {
            public string DisplayName;
            public object Value;
            public string Instructions;
            public bool ReadOnly;
            public string WarningLink;
            public int Rank;
            public string Description;

            /// <summary>
            /// Supplies the button caption: instructions text takes priority over the display name,
            /// which takes priority over the raw value's text. For example, a member with an
            /// InstructionsAttribute shows that text instead of its name.
            /// </summary>
            public override string ToString()
            {
                if (!string.IsNullOrEmpty(this.Instructions))
                {
                    return this.Instructions;
                }

                if (!string.IsNullOrEmpty(this.DisplayName))
                {
                    return this.DisplayName;
                }

                if (this.Value == null)
                {
                    return Errors.Null;
                }

                return this.Value.ToString();
            }
        }

        #endregion

        #region Private Fields

        // margin for radiobuttons
        const int ControlMargin = 3;
        /// <summary>
        /// Left offset of the custom editor under the buttons; the editor's width is reduced by the
        /// same amount so that it ends at the control's right edge.
        /// </summary>
        const int CustomControlIndent = 20;
        // space reserved for the warning link next to a button
        const int WarningLinkWidth = 19;

        // radio buttons
        List<ButtonBase> buttons;

        // custom editor
        EditPanelControlBase customControl;

        // the type of enum to display
        Type enumType;
        // the type of custom editor to display
        Type customEditorType;
        /// <summary>
        /// Passed to Activator.CreateInstance together with customEditorType; a null array selects
        /// the editor's parameterless constructor.
        /// </summary>
        object[] customEditorArgs;

        // true if the enum is got the FlagsAttribute
        bool flagsEnum;

        // used for resize events, since it's triggered on move also
        int prevWidth;

        // used internally to create types with embeded data
        Type enumWithDataTypeDefinition;

        // if custom editor should be supressed in the GUI
        bool dontShowCustomControl;

        // refreshing value?
        bool refreshingValue;

        // help attribute
        HelpLink warningLink;

        // tooltip
        ToolTip uxToolTip;

        // current value of the control
        object currentValue;

        // is this control currently setting its value?
        bool settingValue;

        // designer components
        private IContainer components;

        // design mode?
        private bool designTime = true;

        #endregion

        #region Constructors

        /// <summary>
        /// The parameterless form displays FieldType.
        /// </summary>
        public EditRadioEnumControl()
            : this(typeof(FieldType))
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds an editor with no custom editor, so enumWithDataTypeDefinition stays null;
        /// GetValue reads it only when customControl exists, which needs customEditorType.
        /// </summary>
        public EditRadioEnumControl(Type enumType)
        {
            InitializeComponent();
            this.enumType = enumType;

            this.InitializeControls();
        }

        /// <summary>
        /// A false designTime makes GetEnumFields ignore DesignTimeVisibleExAttribute, so members
        /// hidden that way are still listed; the default is true.
        /// </summary>
        public EditRadioEnumControl(bool designTime, Type enumType)
        {
            InitializeComponent();
            this.enumType = enumType;
            this.designTime = designTime;
            this.InitializeControls();
        }


        /// <summary>
        /// With a custom editor type, values are wrapped in EnumWithData closed over the enum type
        /// and the editor's ExpectedValueType.
        /// </summary>
        public EditRadioEnumControl(Type enumType, Type customEditorType)
        {
            InitializeComponent();

            this.enumType = enumType;
            this.customEditorType = customEditorType;

            // The open generic EnumWithData type is kept here and closed in GetValue once the
            // editor's value type is known.
            this.enumWithDataTypeDefinition = typeof(EnumWithData<,>).GetGenericTypeDefinition();
            this.InitializeControls();
        }
        
        /// <summary>
        /// When showCustomControl is false the custom editor is still created, so values keep their
        /// data wrapper, but it is never added to Controls or laid out.
        /// </summary>
        public EditRadioEnumControl(Type enumType, Type customEditorType, bool showCustomControl)
        {
            InitializeComponent();

            this.enumType = enumType;
            this.dontShowCustomControl = !showCustomControl;
            this.customEditorType = customEditorType;
            this.enumWithDataTypeDefinition = typeof(EnumWithData<,>).GetGenericTypeDefinition();
            this.InitializeControls();
        }

        public EditRadioEnumControl(bool designTime, Type enumType, Type customEditorType)
        {
            InitializeComponent();

            this.enumType = enumType;
            this.customEditorType = customEditorType;

            this.enumWithDataTypeDefinition = typeof(EnumWithData<,>).GetGenericTypeDefinition();
            this.designTime = designTime;
            this.InitializeControls();
        }

        /// <summary>
        /// The editor type is resolved from its name through TypeGetter before the controls are
        /// built.
        /// </summary>
        public EditRadioEnumControl(Type enumType, string customEditorType)
        {
            InitializeComponent();

            this.enumType = enumType;
            this.customEditorType = Obnevio.TypeGetter.GetType(customEditorType);

            this.enumWithDataTypeDefinition = typeof(EnumWithData<,>).GetGenericTypeDefinition();
            this.InitializeControls();
        }

        public EditRadioEnumControl(bool designTime, Type enumType, string customEditorType)
        {
            InitializeComponent();

            this.enumType = enumType;
            this.customEditorType = Obnevio.TypeGetter.GetType(customEditorType);

            this.enumWithDataTypeDefinition = typeof(EnumWithData<,>).GetGenericTypeDefinition();
            this.designTime = designTime;
            this.InitializeControls();
        }

        /// <summary>
        /// customEditorArgs selects which constructor of the custom editor type is used.
        /// </summary>
        public EditRadioEnumControl(Type enumType, Type customEditorType, object[] customEditorArgs)
        {
            InitializeComponent();

            this.enumType = enumType;
            this.customEditorType = customEditorType;
            this.customEditorArgs = customEditorArgs;

            this.enumWithDataTypeDefinition = typeof(EnumWithData<,>).GetGenericTypeDefinition();
            this.InitializeControls();
        }

        public EditRadioEnumControl(bool designTime, Type enumType, Type customEditorType, object[] customEditorArgs)
        {
            InitializeComponent();
            this.designTime = designTime;
            this.enumType = enumType;
            this.customEditorType = customEditorType;
            this.customEditorArgs = customEditorArgs;

            this.enumWithDataTypeDefinition = typeof(EnumWithData<,>).GetGenericTypeDefinition();
            this.InitializeControls();
        }

        public EditRadioEnumControl(Type enumType, string customEditorType, object[] customEditorArgs)
        {
            InitializeComponent();

            this.enumType = enumType;
            this.customEditorType = Obnevio.TypeGetter.GetType(customEditorType);
            this.customEditorArgs = customEditorArgs;

            this.enumWithDataTypeDefinition = typeof(EnumWithData<,>).GetGenericTypeDefinition();
            this.InitializeControls();
        }

        public EditRadioEnumControl(bool designTime, Type enumType, string customEditorType, object[] customEditorArgs)
        {
            InitializeComponent();

            this.enumType = enumType;
            this.customEditorType = Obnevio.TypeGetter.GetType(customEditorType);
            this.customEditorArgs = customEditorArgs;

            this.enumWithDataTypeDefinition = typeof(EnumWithData<,>).GetGenericTypeDefinition();
            this.designTime = designTime;
            this.InitializeControls();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// resets the editor to a different enum type
        /// </summary>
        /// <param name="enumType"></param>
        public void SetEnumType(Type enumType)
        {
            // Removes the old buttons together with every child control, including any custom
            // editor and warning link. The references are dropped so that InitializeControls and
            // WarningLinkControl build new ones. customEditorType and its args are kept, so a
            // custom editor is recreated for the new enum.
            this.buttons.Clear();
            this.Controls.Clear();
            this.customControl = null;
            this.warningLink = null;

            this.enumType = enumType;
            this.InitializeControls();
        }

        // initialize the controls and get custom editor
        void InitializeControls()
        {
            this.flagsEnum = false;
            // GetEnumFields returns the visible members sorted by Rank and sets flagsEnum, which
            // decides the button type below and how every other method reads the buttons.
            List<EnumValueInfo> enumFields = this.GetEnumFields(out this.flagsEnum);

            Type buttonType = typeof(AutoSizingRadioButton);
            if (this.flagsEnum)
                buttonType = typeof(AutoSizingCheckBox);

            this.buttons = new List<ButtonBase>();

            // add button controls
            int curHeight = 0;
            // Buttons are stacked in Rank order, and curHeight is the next free y. For example,
            // two 17-pixel buttons are placed at y 0 and y 20, which leaves curHeight at 40.
            for (int i = 0; i < enumFields.Count; i++)
            {
                EnumValueInfo enumValue = enumFields[i];
                // Both auto-sizing button types are made through their parameterless constructors;
                // GetHeight later casts each button back to the type chosen here.
                ButtonBase button = (ButtonBase)Activator.CreateInstance(buttonType);
                if (this.flagsEnum)
                {
                    // set the tabindex and focus events, only on the flags button, since 
                    // the radio buttons are not tabbale anyway
                    button.TabIndex = i;
                    button.GotFocus += Button_GotFocus;
                    button.LostFocus += Button_LostFocus;
                }
                button.Name = enumValue.Value.ToString();
                // Tag must be set before HasWarningLink is called just below, because that check
                // reads it.
                button.Tag = enumValue;
                button.AutoSize = false;
                button.Text = enumValue.ToString();
                // A member with warning text leaves room for the shared link. In right-to-left
                // layout the button moves right by WarningLinkWidth, so the free space is on the
                // left, where UpdateWarningLink puts the link.
                if (this.HasWarningLink(button))
                {
                    // if the button has a warning link, we need to make sure the button doesn't overlap it
                    button.Width = this.Width - WarningLinkWidth;
                    button.Location = new Point((this.RightToLeft == System.Windows.Forms.RightToLeft.No) ? 0 : WarningLinkWidth, curHeight);
                }
                else
                {
                    // otherwise, make it full width
                    button.Width = this.Width;
                    button.Location = new Point(0, curHeight);
                }

                curHeight += button.Height + ControlMargin;

                button.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
                // A button is disabled when either the whole editor or that single member is
                // read-only; OnReadOnlyChanged applies the same rule later.
                button.Enabled = !this.ReadOnly && !enumValue.ReadOnly;

                if (button is CheckBox)
                {
                    ((CheckBox)button).CheckAlign = ContentAlignment.TopLeft;
                }
                else if (button is RadioButton)
                {
                    ((RadioButton)button).CheckAlign = ContentAlignment.TopLeft;
                }

                // Both button kinds go to one handler. Choosing a radio button raises two events,
                // one for the button that turns off and one for the button that turns on, and
                // Button_CheckChanged filters them.
                if (this.flagsEnum)
                    ((CheckBox)button).CheckedChanged += Button_CheckChanged;
                else
                    ((RadioButton)button).CheckedChanged += Button_CheckChanged;

                // buttons holds only the option buttons, while Controls may also hold the custom
                // editor and the warning link, so code that walks the options uses buttons.
                this.buttons.Add(button);
                this.Controls.Add(button);
            }

            // Runs after every button has its Tag, since the tooltips come from the Description
            // stored there.
            this.InitializeToolTips();

            if (this.customEditorType != null)
            {
                // create custom editor
                this.customControl = (EditPanelControlBase)Activator.CreateInstance(this.customEditorType, this.customEditorArgs);
                if (!this.dontShowCustomControl)
                {
                    this.customControl.Location = new Point(CustomControlIndent, curHeight);
                    this.customControl.Margin = new Padding(0,0,0,0);
                    this.customControl.ReadOnly = this.ReadOnly;
                    this.customControl.Provider = this.Provider;
                    this.customControl.Context = this.Context;
                    // for keeping track of which button it belongs to
                    this.customControl.Tag = (ButtonBase)this.Controls[this.Controls.Count - 1]; // get last control (a button)
                    // It starts disabled because no button is checked yet;
                    // RefreshCustomControlEnabled enables it once its button is checked.
                    this.customControl.Enabled = false;
                    this.customControl.Width = this.Width - CustomControlIndent;

                    curHeight += this.customControl.Height + ControlMargin;

                    this.customControl.ValueChanged += CustomControl_ValueChanged;
                    this.Controls.Add(this.customControl);
                }
            }

            // Drops the margin after the last control; for example, two 17-pixel buttons give 40 -
            // 3 = 37.
            this.Height = curHeight - ControlMargin;
        }

        /// <summary>
        /// Throws away any earlier ToolTip so that the ToolTip property builds a new one under the
        /// current RightToLeft setting, then attaches each member's description.
        /// </summary>
        private void InitializeToolTips()
        {
            if (this.uxToolTip != null)
            {
                this.uxToolTip.Dispose();
                this.uxToolTip = null;
            }

            foreach (ButtonBase button in this.buttons)
            {
                EnumValueInfo enumValue = (EnumValueInfo)button.Tag;
                if (!string.IsNullOrEmpty(enumValue.Description))
                {
                    // Only members with a DescriptionAttribute get a tip.
                    this.ToolTip.SetToolTip(button, enumValue.Description);
                }
            }
        }

        /// <summary>
        /// The link is refreshed only when focus leaves the whole editor. When focus moves from one
        /// check box to another, ContainsFocus stays true and the GotFocus of the new box updates
        /// the link instead.
        /// </summary>
        void Button_LostFocus(object sender, EventArgs e)
        {
            // only process focus event for flags controls (since radio buttons can't actually receive focus through the tab key)
            if (flagsEnum && !this.ContainsFocus)
                this.UpdateWarningLink();
        }

        void Button_GotFocus(object sender, EventArgs e)
        {
            // only process focus event for flags controls (since radio buttons can't actually receive focus through the tab key)
            if (flagsEnum)
                this.UpdateWarningLink();
        }

        /// <summary>
        /// An edit in the custom editor saves the combined value, except while SetValue or
        /// RefreshValue is loading a value; saving then would write back the value being loaded.
        /// </summary>
        void CustomControl_ValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            if (!this.settingValue && !refreshingValue)
            {
                this.Save();
            }
        }

        /// <summary>
        /// For radio buttons only the newly checked one saves, so each selection causes one Save.
        /// Every check box toggle saves. The custom editor's enabled state and the warning link are
        /// refreshed even during SetValue, so they follow changes made in code.
        /// </summary>
        void Button_CheckChanged(object sender, EventArgs e)
        {
            if (!this.settingValue)
            {
                // if it's a radio button (i.e. don't allow the radio buttons to set value... only do it once)
                if (sender is RadioButton && ((RadioButton)sender).Checked)
                    this.Save();
                else if (!(sender is RadioButton))
                    this.Save();
            }

            if (this.customControl != null && !dontShowCustomControl)
                this.RefreshCustomControlEnabled();

            this.UpdateWarningLink();
        }

        /// <summary>
        /// Returns false for a null button, for example when nothing is selected, and for a member
        /// whose warning text is null or empty.
        /// </summary>
        private bool HasWarningLink(ButtonBase button)
        {
            return button != null && button.Tag != null && !String.IsNullOrEmpty(((EnumValueInfo)button.Tag).WarningLink);
        }

        /// <summary>
        /// Selects the focused check box for a flags enum, or the checked radio button otherwise,
        /// and places the one shared warning link beside it or hides it.
        /// </summary>
        private void UpdateWarningLink()
        {

            ButtonBase selectedButton = null;
            // display warning link if one is exists
            if (this.buttons != null)
            {
                foreach (ButtonBase button in this.buttons)
                {
                    if (this.flagsEnum && button.ContainsFocus)
                    {
                        selectedButton = button;
                        break;
                    }
                    else
                    {
                        if (!this.flagsEnum && ((RadioButton)button).Checked)
                        {
                            selectedButton = button;
                            break;
                        }
                    }
                }
            }

            // if attribute exists for selected button, show it
            if (warningLink != null)
                warningLink.CloseHelp();
            if (this.HasWarningLink(selectedButton))
            {
                EditRadioEnumControl.EnumValueInfo enumValueInfo = (EditRadioEnumControl.EnumValueInfo)selectedButton.Tag;
                // The first access creates the link and adds it to Controls. Its text is cleared
                // so that only the warning image shows, and the warning text is shown as its
                // tooltip.
                WarningLinkControl.Text = string.Empty;
                WarningLinkControl.ToolTipText = enumValueInfo.WarningLink;
                // align with baseline of selected button
                WarningLinkControl.Top = selectedButton.Top + (selectedButton.Height - WarningLinkControl.Height) / 2;
                // The link goes to the right edge in left-to-right layout and to the left edge
                // otherwise, the same side that button placement leaves free.
                WarningLinkControl.Left = (this.RightToLeft == System.Windows.Forms.RightToLeft.No) ? this.Width - WarningLinkControl.Width : 0;
                WarningLinkControl.Visible = true;
            }
            else
            {
                // otherwise, hide it
                if (warningLink != null)
                    WarningLinkControl.Visible = false;
            }

        }

        /// <summary>
        /// Repeats the placement rules of InitializeControls at the current width, moving the
        /// existing buttons and the custom editor instead of recreating them.
        /// </summary>
        void UpdateControls()
        {
            this.UpdateWarningLink();
            if (this.buttons != null && this.buttons.Count > 0)
            {
                this.SuspendLayout();
                int curHeight = 0;

                // move and resize radiobuttons
                for (int i = 0; i < this.buttons.Count; i++)
                {
                    ButtonBase button = this.buttons[i];

                    if (this.HasWarningLink(button))
                    {
                        // if the button has a warning link, we need to make sure the button doesn't overlap it
                        button.Width = this.Width - WarningLinkWidth;
                        button.Location = new Point((this.RightToLeft == System.Windows.Forms.RightToLeft.No) ? 0 : WarningLinkWidth, curHeight);
                    }
                    else
                    {
                        // otherwise, make it full width
                        button.Width = this.Width;
                        button.Location = new Point(0, curHeight);
                    }
                    curHeight += (button.Height + ControlMargin);
                }

                // update custom editor
                if (this.customControl != null && !dontShowCustomControl)
                {
                    this.customControl.Width = this.Width - CustomControlIndent;
                    // Because the width was just set to Width - CustomControlIndent, the
                    // right-to-left x works out to 0, which moves the indent to the right side.
                    int customControlX = (this.RightToLeft == System.Windows.Forms.RightToLeft.No) ? CustomControlIndent : (this.Width - CustomControlIndent - this.customControl.Width);
                    this.customControl.Location = new Point(customControlX, curHeight);
                    curHeight += (this.customControl.Height + ControlMargin);
                }

                this.Height = curHeight - ControlMargin;

                this.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Predicts the height for a proposed width without moving anything, asking each button for
        /// its wrapped height and measuring the custom editor at the indented width. For example,
        /// three 17-pixel buttons and a 20-pixel editor give 3 * 20 + 23 - 3 = 80.
        /// </summary>
        public override int GetHeight(int proposedWidth)
        {
            int tempHeight = 0;
            for (int i = 0; i < this.buttons.Count; i++)
            {
                if (this.flagsEnum)
                    tempHeight += ((AutoSizingCheckBox)this.buttons[i]).GetHeight(proposedWidth) + ControlMargin;
                else
                    tempHeight += ((AutoSizingRadioButton)this.buttons[i]).GetHeight(proposedWidth) + ControlMargin;
            }

            if (this.customControl != null && !dontShowCustomControl)
                tempHeight += this.customControl.GetHeight(proposedWidth - CustomControlIndent) + ControlMargin;

            return tempHeight - ControlMargin;
        }

        /// <summary>
        /// Storing prevWidth before calling UpdateControls means that later resize events at the
        /// same width do no layout work.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            // resize is invoked when you move the control also, so only react to width changes
            if (this.prevWidth != this.Width)
            {
                this.prevWidth = this.Width;
                this.UpdateControls();
            }
            base.OnResize(e);
        }

        /// <summary>
        /// The tooltips are rebuilt because the ToolTip object takes its right-to-left setting only
        /// when it is created.
        /// </summary>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            this.InitializeToolTips();
        }

        /// <summary>
        /// determines whether or not this is a flags enum, and if so, gets all the flags
        /// </summary>
        /// <param name="flagsEnum">receives whether or not it's a flags enum</param>
        private List<EnumValueInfo> GetEnumFields(out bool flagsEnum)
        {

            List<EnumValueInfo> enumValues = new List<EnumValueInfo>();

            // check if this is a flags enum
            FlagsAttribute[] flagsAttributes = (FlagsAttribute[])this.enumType.
                GetCustomAttributes(typeof(FlagsAttribute), false);
            // Only a FlagsAttribute placed on the enum type itself counts.
            flagsEnum = flagsAttributes.Length > 0;

            // go through the currently defined attributes
            FieldInfo[] fields = this.enumType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField);
            for (int i = 0; i < fields.Length; i++)
            {
                FieldInfo curInfo = fields[i];

                // see if it should be shown
                BrowsableAttribute[] browsableAttributes = (BrowsableAttribute[])
                    curInfo.GetCustomAttributes(typeof(BrowsableAttribute), false);
                // A member marked Browsable(false) is never shown.
                if (browsableAttributes.Length == 0 || browsableAttributes[0].Browsable)
                {
                    DesignTimeVisibleExAttribute[] buildTimeAttribute = (DesignTimeVisibleExAttribute[])
                        curInfo.GetCustomAttributes(typeof(DesignTimeVisibleExAttribute), false);

                    // DesignTimeVisibleEx(false) hides a member only when designTime is true.
                    if (buildTimeAttribute.Length == 0 || !designTime || buildTimeAttribute[0].Visible)
                    {
                        // create new valueinfo
                        EnumValueInfo valueInfo = new EnumValueInfo();
                        // Parsing the field name gives the boxed enum value, which is later
                        // compared and combined against other values.
                        valueInfo.Value = Enum.Parse(this.enumType, curInfo.Name);
                        valueInfo.DisplayName = curInfo.Name;
                        valueInfo.Instructions = string.Empty;

                        // get rank... (use field order if sort attribute not provided)
                        valueInfo.Rank = i + 1;

                        // get display name
                        DisplayNameAttribute[] displayNameAttributes = (DisplayNameAttribute[])
                            curInfo.GetCustomAttributes(typeof(DisplayNameAttribute), false);
                        if (displayNameAttributes.Length > 0)
                        {
                            valueInfo.DisplayName = displayNameAttributes[0].DisplayName;
                        }

                        // get readonly property
                        ReadOnlyAttribute[] isReadOnlyAttributes = (ReadOnlyAttribute[])
                            curInfo.GetCustomAttributes(typeof(ReadOnlyAttribute), false);
                        if (isReadOnlyAttributes.Length > 0)
                        {
                            valueInfo.ReadOnly = isReadOnlyAttributes[0].IsReadOnly;
                        }

                        // get instructions
                        InstructionsAttribute[] instructionAttributes =
                                (InstructionsAttribute[])curInfo.GetCustomAttributes(typeof(InstructionsAttribute), false);
                        if (instructionAttributes.Length > 0)
                        {
                            valueInfo.Instructions = instructionAttributes[0].Instructions;
                        }

                        // get the description
                        DescriptionAttribute[] descriptionAttributes = (DescriptionAttribute[])
                            curInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                        if (descriptionAttributes.Length > 0)
                        {
                            valueInfo.Description = descriptionAttributes[0].Description;
                        }

                        // get the warning message
                        WarningLinkAttribute[] warningLinkAttributes = (WarningLinkAttribute[])
                            curInfo.GetCustomAttributes(typeof(WarningLinkAttribute), false);
                        if (warningLinkAttributes.Length > 0)
                        {
                            valueInfo.WarningLink = warningLinkAttributes[0].WarningText;
                        }

                        // see if we have a better ordinal value
                        SortableAttribute[] sortAttributes = (SortableAttribute[])
                            curInfo.GetCustomAttributes(typeof(SortableAttribute), false);
                        if (sortAttributes.Length > 0)
                        {
                            // A SortableAttribute rank replaces the position-based rank on the
                            // same scale. For example, a member at position 0 gets rank 1, so a
                            // member with Sortable(0) sorts before it.
                            valueInfo.Rank = sortAttributes[0].Rank;
                        }

                        enumValues.Add(valueInfo);
                    }
                }
            }

            // sort
            enumValues.Sort(CompareEnumValueInfo);

            return enumValues;
        }

        /// <summary>
        /// Orders members by Rank only; List.Sort is not stable, so members with equal Rank may
        /// come out in any order.
        /// </summary>
        private int CompareEnumValueInfo(EnumValueInfo info1, EnumValueInfo info2)
        {
            return info1.Rank.CompareTo(info2.Rank);
        }

        /// <summary>
        /// Starts from the enum type's DefaultValueAttribute value, or null if there is none, so a
        /// radio editor with nothing checked returns that default. A flags editor ORs together
        /// every checked member, and none checked gives null rather than zero. With a custom editor
        /// the result is wrapped with the editor's value. The result is also stored in
        /// currentValue.
        /// </summary>
        public object GetValue()
        {
            object unloadedValue = null;
            object[] defaultAttributes = this.enumType.GetCustomAttributes(typeof(DefaultValueAttribute), true);
            if (defaultAttributes != null && defaultAttributes.Length > 0)
                unloadedValue = ((DefaultValueAttribute)defaultAttributes[0]).Value;

            if (flagsEnum)
            {
                // build the value by looking at the checked controls
                object finalValue = null;
                for (int i = 0; i < this.buttons.Count; i++)
                {
                    CheckBox curCheckBox = this.buttons[i] as CheckBox;
                    if (curCheckBox.Checked)
                        finalValue = GetCheck(finalValue, ((EnumValueInfo)curCheckBox.Tag).Value);
                }

                if (finalValue == null)
                    unloadedValue = null;
                else
                    unloadedValue = Enum.Parse(enumType, finalValue.ToString());
            }
            else // its a radio buttons enum
            {
                // if a value is checked, set it to that, otherwise, we don't touch the value
                for (int i = 0; i < this.buttons.Count; i++)
                {
                    RadioButton curRadio = this.buttons[i] as RadioButton;
                    if (curRadio.Checked)
                        unloadedValue = ((EnumValueInfo)curRadio.Tag).Value;
                }
            }

            // if we're making an enum with data
            if (this.customControl != null)
            {

                Type finalType = this.enumWithDataTypeDefinition.MakeGenericType(this.enumType, this.customControl.ExpectedValueType);
                // EnumWithData receives the enum part first and the editor's data second.
                this.currentValue = Activator.CreateInstance(finalType, unloadedValue, this.customControl.Value);
            }
            else
            {
                this.currentValue = unloadedValue;
            }

            return this.currentValue;
        }

        /// <summary>
        /// sets the value of the editor without setting the current value
        /// </summary>
        public void SetValue(object value)
        {
            // Skipped for null, while a value is already being set, and when the same object is
            // already stored. The comparison is by reference, so an equal value boxed separately
            // still goes through.
            if (value != null && this.currentValue != value && !this.settingValue)
            {
                // While this is true, Button_CheckChanged and CustomControl_ValueChanged do not
                // call Save, so the value being loaded is not written straight back.
                this.settingValue = true;
                this.currentValue = value;

                // get the value that we're checking against
                object checkValue = value;
                // An EnumWithData value is split: its enum part drives the buttons and its data
                // goes into the custom editor.
                if (value is IEnumWithData)
                {
                    checkValue = ((IEnumWithData)value).EnumValue;
                    if (this.customControl != null)
                        this.customControl.Value = ((IEnumWithData)value).EnumData;
                }

                if (this.flagsEnum)
                {
                    // uncheck buttons that don't have the state
                    for (int i = 0; i < this.buttons.Count; i++)
                    {
                        CheckBox curCheckBox = this.buttons[i] as CheckBox;
                        // A check box is checked when all of its bits are present. For example,
                        // value 5 checks members 1 and 4 but not 2, and a zero-valued member is
                        // checked for any non-null value because 0 & x == 0.
                        curCheckBox.Checked = ShouldCheck(((EnumValueInfo)curCheckBox.Tag).Value, checkValue);
                    }
                }
                else
                {
                    // uncheck buttons that don't have the state
                    for (int i = 0; i < this.buttons.Count; i++)
                    {
                        RadioButton curRadio = this.buttons[i] as RadioButton;
                        // Object.Equals on boxed enums compares both type and value, so only the
                        // matching member, if there is one, ends up checked.
                        curRadio.Checked = Object.Equals(((EnumValueInfo)curRadio.Tag).Value, checkValue);
                    }
                }

                this.settingValue = false;
            }
            // if we got the same value to set, we still should make sure the custom editor is set... (they may have different values)
            else if (value is IEnumWithData && this.customControl != null)
            {
                this.customControl.Value = ((IEnumWithData)value).EnumData;
            }

            // Runs on every call, because the checked button may have changed either here or
            // through an earlier event.
            UpdateWarningLink();
        }

        /// <summary>
        /// Adds one flag member to the running total using the enum's underlying integral type,
        /// which works because a boxed enum can be unboxed to that type. A null total means this is
        /// the first checked member, and its value is returned unchanged; for example, int members
        /// 1 then 4 give 1, then 1 | 4 = 5.
        /// </summary>
        private object GetCheck(object currentValue, object newValue)
        {
            // underlying type of how the enum is stored
            Type underlyingType = Enum.GetUnderlyingType(newValue.GetType());

            if (typeof(bool) == underlyingType)
            {
                if (currentValue == null)
                    return (bool)newValue;
                else
                    return (bool)currentValue | (bool)newValue;
            }

            if (typeof(byte) == underlyingType)
            {
                if (currentValue == null)
                    return (byte)newValue;
                else
                    return (byte)((byte)currentValue | (byte)newValue);
            }

            if (typeof(short) == underlyingType)
            {
                if (currentValue == null)
                    return (short)newValue;
                else
                    return (short)((short)currentValue | (short)newValue);
            }

            if (typeof(int) == underlyingType)
            {
                if (currentValue == null)
                    return (int)newValue;
                else
                    return (int)currentValue | (int)newValue;
            }

            if (typeof(long) == underlyingType)
            {
                if (currentValue == null)
                    return (long)newValue;
                else
                    return (long)currentValue | (long)newValue;
            }

            if (typeof(ushort) == underlyingType)
            {
                if (currentValue == null)
                    return (ushort)newValue;
                else
                    return (ushort)((ushort)currentValue | (ushort)newValue);
            }

            if (typeof(uint) == underlyingType)
            {
                if (currentValue == null)
                    return (uint)newValue;
                else
                    return (uint)currentValue | (uint)newValue;
            }

            if (typeof(ulong) == underlyingType)
            {
                if (currentValue == null)
                    return (ulong)newValue;
                else
                    return (ulong)currentValue | (ulong)newValue;
            }

            // default to int
            if (currentValue == null)
                return (int)newValue;
            else
                return (int)currentValue | (int)newValue;
        }

        /// <summary>
        /// A member counts as set only when every one of its bits is in the value: (member &amp;
        /// value) == member. For example, member 6 against value 4 gives 4, which is not 6, so it
        /// is false. A null value always gives false.
        /// </summary>
        private bool ShouldCheck(object tagValue, object val)
        {
            if (val == null)
                return false;

            // underlying type of how the enum is stored
            Type underlyingType = Enum.GetUnderlyingType(tagValue.GetType());

            if (typeof(bool) == underlyingType)
            {
                bool valueClass = (bool)tagValue;
                return (valueClass & (bool)val) == valueClass;
            }

            if (typeof(byte) == underlyingType)
            {
                byte valueClass = (byte)tagValue;
                return (valueClass & (byte)val) == valueClass;
            }

            if (typeof(short) == underlyingType)
            {
                short valueClass = (short)tagValue;
                return (valueClass & (short)val) == valueClass;
            }

            if (typeof(int) == underlyingType)
            {
                int valueClass = (int)tagValue;
                return (valueClass & (int)val) == valueClass;
            }

            if (typeof(long) == underlyingType)
            {
                long valueClass = (long)tagValue;
                return (valueClass & (long)val) == valueClass;
            }

            if (typeof(ushort) == underlyingType)
            {
                ushort valueClass = (ushort)tagValue;
                return (valueClass & (ushort)val) == valueClass;
            }

            if (typeof(uint) == underlyingType)
            {
                uint valueClass = (uint)tagValue;
                return (valueClass & (uint)val) == valueClass;
            }

            if (typeof(ulong) == underlyingType)
            {
                ulong valueClass = (ulong)tagValue;
                return (valueClass & (ulong)val) == valueClass;
            }

            // default to int
            {
                int valueClass = (int)tagValue;
                return (valueClass & (int)val) == valueClass;
            }

        }

        /// <summary>
        /// Returns early when called before the buttons exist. Otherwise it applies the button
        /// enable rule from InitializeControls again and passes ReadOnly to the visible custom
        /// editor.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            if (this.buttons == null)
                return;

            // set readonly of all buttons
            for (int i = 0; i < this.buttons.Count; i++)
            {
                this.buttons[i].Enabled = !this.ReadOnly && !((EnumValueInfo)this.buttons[i].Tag).ReadOnly;
            }

            // set readonly of custom control
            if (this.customControl != null && !dontShowCustomControl)
            {
                WinAPI.SuspendDrawing(this.customControl);
                this.customControl.ReadOnly = this.ReadOnly;
                this.RefreshCustomControlEnabled();
                WinAPI.ResumeDrawing(this.customControl);
            }
        }

        /// <summary>
        /// Also passed to the custom editor, even a hidden one, so that it uses the same services
        /// as this control.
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
                if (this.customControl != null)
                {
                    this.customControl.Provider = value;
                }
            }
        }

        /// <summary>
        /// Passed to the custom editor in the same way as Provider.
        /// </summary>
        public override ITypeDescriptorContext Context
        {
            get
            {
                return base.Context;
            }
            set
            {
                base.Context = value;
                if (this.customControl != null)
                {
                    this.customControl.Context = value;
                }
            }
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Created on first access with the RightToLeft setting at that moment, and reused until
        /// InitializeToolTips or Dispose gets rid of it.
        /// </summary>
        protected ToolTip ToolTip
        {
            get
            {
                if (uxToolTip == null)
                {
                    uxToolTip = new ToolTip((this.RightToLeft == System.Windows.Forms.RightToLeft.Yes));
                    uxToolTip.MaxWidth = 400;
                    // Initialize the popup delay for the ToolTip.
                    uxToolTip.InitialDelay = 1000;
                }
                return uxToolTip;
            }
        }

        /// <summary>
        /// Builds one link on first use that all buttons share. It is anchored to the top and to
        /// the side that matches RightToLeft at creation, so it stays at that edge when the width
        /// changes. It is brought to the front so it draws above the buttons.
        /// </summary>
        HelpLink WarningLinkControl
        {
            get
            {
                if (this.warningLink == null)
                {
                    this.warningLink = new HelpLink();
                    this.warningLink.LinkBehavior = LinkBehavior.AlwaysUnderline;
                    // don't show a helpwindow immediately, wait for a mouse rollover
                    this.warningLink.HelpLinkStyle = HelpLinkStyle.ToolTip;
                    warningLink.Anchor = (AnchorStyles.Top | ((this.RightToLeft == System.Windows.Forms.RightToLeft.No) ? AnchorStyles.Right : AnchorStyles.Left));
                    // ToBitmap makes a separate bitmap, so the icon can be disposed here while the
                    // link keeps the image.
                    using (Icon icon = new Icon(Obnevio.Resource.MessageBoxWarning, 16, 16))
                    {
                        warningLink.Image = icon.ToBitmap();
                    }
                    this.Controls.Add(this.warningLink);
                    this.warningLink.BringToFront();

                }
                return this.warningLink;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// refreshes the enable state of the control based on whether or not the associated check
        /// button is checked
        /// </summary>
        void RefreshCustomControlEnabled()
        {
            // Tag holds the last option button. Trying both casts lets one method serve the check
            // box and radio layouts, and the editor is enabled only when that button is checked
            // and the control is not read-only.
            if (this.ReadOnly)
                this.customControl.Enabled = false;
            else
            {
                CheckBox associatedCheckBox = this.customControl.Tag as CheckBox;
                RadioButton associatedRadioButton = this.customControl.Tag as RadioButton;
                bool enabled = ((associatedCheckBox != null && associatedCheckBox.Checked) || (associatedRadioButton != null && associatedRadioButton.Checked));
                this.customControl.Enabled = enabled;

            }
        }

        #endregion

        #region ICustomPropertyEditor
        ///<inheritdoc/>
        public override void EditProperty()
        {
            // Focuses the first option and does nothing when there are no options.
            if (this.buttons.Count > 0)
                this.buttons[0].Focus();
        }

        ///<inheritdoc/>
        public override void EditValue()
        {
            // Each call moves editing forward. For a flags enum focus steps through the check
            // boxes, for example from index 1 to index 2, and then from the last one to the next
            // property. For radio buttons the first call focuses the checked button and the next
            // call leaves.
            if (this.buttons.Count > 0)
            {
                if (this.flagsEnum)
                {
                    // there's no way to select a checkbox for editing... so just focus on the first one
                    // find if it already has the focus
                    int focusedButtonIndex = -1;
                    for (int i = 0; i < buttons.Count; i++)
                    {
                        if (this.buttons[i].ContainsFocus)
                            focusedButtonIndex = i;
                    }

                    // if none of the buttons have focus, we'll send focus to the first
                    if (focusedButtonIndex == -1)
                        this.buttons[0].Focus();
                    // if it's the last one, move to the next control
                    else if (focusedButtonIndex == this.buttons.Count - 1)
                        this.SelectNextProperty();
                    // otherwise, go to the next item
                    else
                        this.buttons[focusedButtonIndex + 1].Focus();
                }
                else
                {
                    // for other buttons... see if one of them has focus...
                    // if yes, go to the next item
                    // if no, focus to the current item and wait for another try
                    bool foundFocusedButton = false;
                    RadioButton checkedButton = null;
                    foreach (RadioButton button in this.buttons)
                    {
                        if (button.ContainsFocus)
                            foundFocusedButton = true;
                        if (button.Checked)
                            checkedButton = button;
                    }

                    // The custom editor belongs to the last button, so a checked last radio button
                    // means the data part is in use and EditValue passes into that editor.
                    bool customButtonChecked = ((RadioButton)buttons[buttons.Count - 1]).Checked;

                    // see if this is a custom enum with data
                    if (this.currentValue is IEnumWithData && customButtonChecked && !dontShowCustomControl)
                        this.customControl.EditValue();
                    else if (foundFocusedButton)
                        this.SelectNextProperty();
                    else if (checkedButton != null)
                        checkedButton.Focus();
                    else
                        this.SelectNextProperty();
                }
            }
            // no buttons, just edit the next property
            else
                this.SelectNextProperty();
        }

        /// <summary>
        /// Saves the state of the current control with the current setting of the control.
        /// This does not mean that the control reloads the value.  That is fired from
        /// a change in PropertyGrid.SelectedObject
        /// </summary>
        public override void Save()
        {
            // call save to custom editor... (as close to applying the value as possible... some controls won't set it's value until save is called)
            if (this.customControl != null)
                this.customControl.Save();

            // GetValue also stores its result in currentValue, so a later SetValue with this same
            // object skips updating the buttons.
            this.Value = GetValue();
        }

        /// <summary>
        /// Load the appropriate property from the "Value" set
        /// </summary>
        public override void Load()
        {
            // Pushes the stored Value back into the buttons and the custom editor.
            this.SetValue(this.Value);
        }

        /// <summary>
        /// refresh the value that's set in the Value property
        /// </summary>
        public override void RefreshValue()
        {
            try
            {
                // While this is true, changes that Load makes in the custom editor do not call
                // Save; the finally block clears the flag even if Load throws.
                this.refreshingValue = true;
                this.Load();
            }
            finally
            {
                this.refreshingValue = false;
            }
        }

        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Every change of Value brings the buttons back into line through Load.
            this.Load();
        }
        #endregion

        #region ICustomSelectionFocus Members

        /// <summary>
        /// For check boxes, entering from behind focuses the last box and otherwise the first. For
        /// radio buttons only the checked one is focused, and none is focused if nothing is
        /// checked.
        /// </summary>
        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            if (this.buttons.Count > 0)
            {
                // if flags enum
                if (this.flagsEnum)
                {
                    // don't bother selecting the item... clicking on the control doesn't click the item
                    if (fromBack)
                        this.buttons[this.buttons.Count - 1].Focus();
                    else
                        this.buttons[0].Focus();
                }
                // otherwise it's a radio buttons
                else
                {
                    // focus on the checked item
                    foreach (RadioButton button in this.buttons)
                    {
                        if (button.Checked)
                        {
                            button.Focus();
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }

                // Clearing the list only drops references; the buttons are child controls and are
                // disposed with the base control.
                if (this.buttons != null)
                    this.buttons.Clear();

                // The ToolTip is not in Controls, so it is disposed here.
                if (this.uxToolTip != null)
                {
                    this.uxToolTip.Dispose();
                    this.uxToolTip = null;
                }

            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Every constructor calls this before InitializeControls, so the resources are applied
        /// before InitializeControls reads Width to size the buttons.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EditRadioEnumControl));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "EditRadioEnumControl";
            this.ResumeLayout(false);
        }

    }
}
