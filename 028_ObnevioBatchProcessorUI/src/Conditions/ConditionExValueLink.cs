/*
 * Shows a condition's value as a clickable link inside a ConditionExLinkPanel and, on focus, swaps
 * that link for an inline edit control. Assigning Condition runs CreateValueControl, which reads
 * the DefaultValue, TypeConverter and Editor attributes of the condition's Value property, or
 * ICustomValueDescriptor overrides, and builds a converter, a UITypeEditor and possibly an IValued
 * control. Focus events from this control and every descendant go through SubscribeControl to
 * OnGotFocus and OnLostFocus, which hide and show the link and the edit control inside a suspended
 * host layout. Value changes from the Value setter, the edit control or a UITypeEditor all pass
 * through OnValueChanged, which rewrites the link text and may raise ValueChanged. The control
 * answers IWindowsFormsEditorService requests itself and forwards other service requests to
 * Provider; focus, key and validation paths dereference host, so they need a ConditionExLinkPanel
 * parent.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Reflection;

using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using TypeDescriptorContext = Obnevio.Metadata.ComponentModel.TypeDescriptorContext;

namespace Obnevio.BatchProcessor.UI.Conditions
{
    /// <summary>
    /// Implements IServiceProvider and IWindowsFormsEditorService so that EditValue can pass this
    /// instance as the provider a UITypeEditor uses to open its dialog.
    /// </summary>
    public class ConditionExValueLink : UserControl, Obnevio.ComponentModel.IInitialize, IWindowsFormsEditorService, IServiceProvider
    {
        public ConditionExValueLink()
        {
            InitializeComponent();
            // With mnemonics off, an '&' in a value's text is drawn literally instead of becoming
            // an access-key underline.
            this.linkLabel.UseMnemonic = false;
            this.linkLabel.Text = Resources.Empty;
            this.linkLabel.Cursor = Cursors.Hand;
            this.Margin = new System.Windows.Forms.Padding(0);
        }

        #region Variables
        /// <summary>
        /// Services for editors and edit controls, set through Provider or InitializeValueControl
        /// and consulted by GetService for every request other than IWindowsFormsEditorService.
        /// </summary>
        private IServiceProvider provider;

        /// <summary>
        /// Assigned only in OnParentChanged when the parent is a ConditionExLinkPanel; stays null
        /// otherwise, and the focus, key and validation handlers call into it.
        /// </summary>
        private ConditionExLinkPanel host;

        private ConditionEx condition;
        /// <summary>
        /// Inline editor for the value, or null when the condition offers none or its creation
        /// failed; when present it is a hidden child of this control until focus arrives.
        /// </summary>
        private IValued valueControl;
        private UITypeEditor valueTypeEditor;
        /// <summary>
        /// Set while OnGotFocus swaps in the edit control, because focusing that control raises its
        /// GotFocus, which Control_GotFocus routes back into OnGotFocus.
        /// </summary>
        private bool doingRefocus;
        private TypeConverter valueTypeConverter;
        /// <summary>
        /// Holds the value only while there is no edit control; otherwise Value reads and writes
        /// the edit control.
        /// </summary>
        private object value;
        /// <summary>
        /// Taken from the DefaultValueAttribute on the condition's Value property and assigned only
        /// when that attribute is present.
        /// </summary>
        private object defaultValue;
        #endregion
        #region Events

        public event EventHandler<ChangedEventArgs<object>> ValueChanged;
        #endregion

        #region Properties

        public ConditionEx Condition
        {
            get { return condition; }
            set
            {
                // Reference comparison: assigning the same condition again rebuilds nothing, while
                // assigning null still tears down the current edit control.
                if (condition != value)
                {
                    condition = value;
                    CreateValueControl();
                }
            }
        }

        public bool HasValueControl { get { return valueControl != null; } }

        /// <summary>
        /// gets or sets the value of this control. If an edit control is available, it actually gets or
        /// sets the value of the edit control. 
        /// </summary>
        public object Value
        {
            get
            {
                if (HasValueControl)
                    return valueControl.Value;
                return this.value;
            }
            set
            {
                if (HasValueControl)
                {
                    // Both operands are object, so this compares references; a boxed value equal
                    // to the current one still counts as a change.
                    if (valueControl.Value != value)
                    {
                        object o = valueControl.Value;
                        valueControl.Value = value;
                        // fire is false, so only the link text is refreshed here; ValueChanged is
                        // raised for the edit control only when its own ValueChanged reaches
                        // ValueControl_ValueChanged.
                        OnValueChanged(o, value, false);
                    }
                }

                else if (this.value != value)
                {
                    object o = this.value;
                    this.value = value;
                    // Without an edit control, nothing else raises the event, so it is raised
                    // directly.
                    OnValueChanged(o, value, true);
                }
            }
        }

        /// <summary>
        /// sets the color of the label
        /// </summary>
        public Color Color { set { linkLabel.LinkColor = linkLabel.ActiveLinkColor = value; } get { return linkLabel.LinkColor; } }

        /// <summary>
        /// False whenever there is no host panel.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return host != null && host.ReadOnly;
            }
        }

        public IServiceProvider Provider
        {
            get { return provider; }
            set { provider = value; }
        }

        public TypeConverter ValueTypeConverter { get { return valueTypeConverter; } }

        public UITypeEditor ValueTypeEditor { get { return valueTypeEditor; } }

        public Type ValueEditControlType { get { if (valueControl != null) return valueControl.GetType(); return null; } }

        public Type ExpectedValueType { get { if (valueControl != null) return valueControl.ExpectedValueType; return null; } }

        public object DefaultValue { get { return defaultValue; } }
        #endregion
        // Methods
        #region IServiceProvider
        object IServiceProvider.GetService(Type serviceType)
        {
            // Handing back this instance lets a UITypeEditor open its dialog through the
            // ShowDialog implementation below.
            if (serviceType == typeof(IWindowsFormsEditorService))
                return this;

            if (Provider != null)
                return Provider.GetService(serviceType);

            return null;
        }
        #endregion
        #region Overrides
        protected override void OnGotFocus(EventArgs e)
        {
            // OnGotFocus is also reached from child focus handlers and from LinkLabel_MouseDown,
            // so nothing happens unless focus is really inside this control.
            if (ContainsFocus)
            {
                if (HasValueControl && !ReadOnly)
                {
                    if (!doingRefocus) // prevent recursion
                    {
                        // Set before Focus() below, which re-enters this method through
                        // Control_GotFocus; the guard makes that nested call skip the swap.
                        doingRefocus = true;
                        base.OnGotFocus(e);

                        // Layout is suspended so hiding the link and showing the edit control lead
                        // to a single relayout at ResumeLayout(true).
                        host.SuspendLayout();
                        linkLabel.Hide();

                        // Controls implementing ILinkConditionControl get the condition before
                        // they become visible, matching OnAfterShowControl in OnLostFocus.
                        ILinkConditionControl linkControl = valueControl as ILinkConditionControl;
                        if (linkControl != null)
                            linkControl.OnBeforeShowControl(condition);

                        ((Control)valueControl).Show();
                        ((Control)valueControl).Focus();
                        host.ResumeLayout(true);
                        // The edit control's parent is this control, so the padding equals Height
                        // minus host.Height; for example, a height of 21 in a host 13 high gives a
                        // bottom padding of 8.
                        if (Height > host.Height)
                            host.Padding = new Padding(0, 0, 0, ((Control)valueControl).Parent.Height - host.Height);


                        doingRefocus = false;
                    }
                }
                else
                {
                    // Without an edit control, or when read-only, focus stays on the link so the
                    // keyboard handling in ProcessDialogKey applies.
                    base.OnGotFocus(e);
                    linkLabel.Focus();
                }
            }

        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // LostFocus from any descendant lands here too, so the edit control is collapsed only
            // once focus has left the whole subtree, not when it moves between parts of the
            // editor.
            if (!ContainsFocus && HasValueControl)
            {
                if (!ContainsFocus)
                {
                    // Undoes OnGotFocus in reverse: clears the padding, hides the editor, notifies
                    // it, shows the link, then asks the host to validate before one relayout.
                    host.SuspendLayout();

                    host.Padding = Padding.Empty;
                    ((Control)valueControl).Hide();

                    ILinkConditionControl linkControl = valueControl as ILinkConditionControl;
                    if (linkControl != null)
                        linkControl.OnAfterShowControl(condition);

                    linkLabel.Show();
                    host.CheckValidation();
                    host.ResumeLayout(true);
                }
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (Parent != null && Parent is ConditionExLinkPanel)
            {
                // Copies the panel's context menus so a right-click on this link shows the same
                // menu as the panel.
                host = (ConditionExLinkPanel)Parent;
                ContextMenu = host.ContextMenu;
                ContextMenuStrip = host.ContextMenuStrip;
            }

        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Applies to every direct child, including the link added in InitializeComponent and
            // the edit control added by CreateValueControl.
            e.Control.Margin = new Padding(0);
            SubscribeControl(e, true);
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            SubscribeControl(e, false);
        }

        /// <summary>
        /// Walks the added or removed control and all its descendants breadth-first with a queue,
        /// attaching or detaching the focus and child-change handlers, so a nested child added
        /// later is also subscribed through Control_ControlAdded.
        /// </summary>
        private void SubscribeControl(ControlEventArgs e, bool controlWasAdded)
        {
            Queue<Control> queue = new Queue<Control>();
            queue.Enqueue(e.Control);

            while (queue.Count > 0)
            {
                Control cntrl = queue.Dequeue();
                if (controlWasAdded)
                {
                    cntrl.GotFocus += new EventHandler(Control_GotFocus);
                    cntrl.LostFocus += new EventHandler(Control_LostFocus);
                    cntrl.ControlAdded += new ControlEventHandler(Control_ControlAdded);
                    cntrl.ControlRemoved += new ControlEventHandler(Control_ControlRemoved);
                }
                else
                {
                    // Removal with a new delegate works because delegates compare equal when
                    // target and method match.
                    cntrl.GotFocus -= new EventHandler(Control_GotFocus);
                    cntrl.LostFocus -= new EventHandler(Control_LostFocus);
                    cntrl.ControlAdded -= new ControlEventHandler(Control_ControlAdded);
                    cntrl.ControlRemoved -= new ControlEventHandler(Control_ControlRemoved);
                }
                foreach (Control cc in cntrl.Controls)
                    queue.Enqueue(cc);
            }
        }

        private void LinkLabel_MouseDown(object sender, MouseEventArgs e)
        {
            if (HasValueControl)
            {
                // open edit control
                linkLabel.Focus();
                // Called directly so that this click switches to the edit control, the same path a
                // focus change takes.
                OnGotFocus(EventArgs.Empty);
            }
            else if (valueTypeEditor != null)
            {
                // use editor
                this.EditValue();
            }
        }

        private void Control_GotFocus(object sender, EventArgs e)
        {
            OnGotFocus(e);
        }

        private void Control_LostFocus(object sender, EventArgs e)
        {
            OnLostFocus(e);
        }

        private void Control_ControlAdded(object sender, ControlEventArgs e)
        {
            SubscribeControl(e, true);
        }

        private void Control_ControlRemoved(object sender, ControlEventArgs e)
        {
            SubscribeControl(e, false);
        }

        /// <summary>
        /// Any previous editor is unhooked and removed first, and the converter and editor are
        /// cleared, so each condition starts from nothing.
        /// </summary>
        private void CreateValueControl()
        {
            if (valueControl != null)
            {
                ((Control)valueControl).KeyDown -= new KeyEventHandler(ValueControl_KeyDown);
                valueControl.ValueChanged -= new EventHandler<ChangedEventArgs<object>>(ValueControl_ValueChanged);
                ((Control)valueControl).LostFocus -= new EventHandler(ValueControl_LostFocus);
                this.Controls.Remove(((Control)valueControl));
                valueControl = null;
            }
            valueTypeConverter = null;
            valueTypeEditor = null;

            if (Condition != null)
            {
                Type conditionType = Condition.GetType();
                Type cntrlType = null;
                Type tcType = null;
                Type editType = null;

                // find attributes from condition value
                PropertyInfo pi = conditionType.GetProperty("Value");

                // Attributes are read from the condition's public property named Value, with
                // inherit set to true.
                object[] attributes = pi.GetCustomAttributes(typeof(DefaultValueAttribute), true);
                if (attributes != null && attributes.Length > 0)
                    defaultValue = ((DefaultValueAttribute)attributes[0]).Value;

                attributes = pi.GetCustomAttributes(typeof(TypeConverterAttribute), true);
                if (attributes != null && attributes.Length > 0)
                    tcType = TypeGetter.GetType(((TypeConverterAttribute)attributes[0]).ConverterTypeName);

                attributes = pi.GetCustomAttributes(typeof(EditorAttribute), true);
                if (attributes != null && attributes.Length > 0)
                {
                    // When several EditorAttributes share a base type, the last one read wins for
                    // that type.
                    foreach (EditorAttribute ea in attributes)
                    {
                        if (ea.EditorBaseTypeName == typeof(Control).AssemblyQualifiedName)
                            cntrlType = TypeGetter.GetType(ea.EditorTypeName);
                        else if (ea.EditorBaseTypeName == typeof(UITypeEditor).AssemblyQualifiedName)
                            editType = TypeGetter.GetType(ea.EditorTypeName);
                    }
                }

                // find optional customized attributes
                if (Condition is ICustomValueDescriptor && ((ICustomValueDescriptor)Condition).SupportsEditControl)
                {
                    // Overrides apply only when the descriptor supports an edit control; converter
                    // and editor are then each replaced only when their own flag is set.
                    ICustomValueDescriptor cvd = Condition as ICustomValueDescriptor;
                    if ((cvd as ICustomValueDescriptor).SupportsEditControl)
                        cntrlType = cvd.EditControl;
                    if (cvd.SupportsConverter)
                        tcType = cvd.Converter;
                    if (cvd.SupportsEditor)
                        editType = cvd.Editor;
                }


                // create Converter
                if (tcType != null)
                {
                    // A type that cannot be created leaves the converter null and the rest of the
                    // setup continues.
                    try
                    {
                        valueTypeConverter = (TypeConverter)Activator.CreateInstance(tcType);
                    }
                    catch { }
                }

                // create Editor
                if (editType != null)
                {
                    try
                    {
                        valueTypeEditor = (UITypeEditor)Activator.CreateInstance(editType);
                    }
                    catch { }
                }

                bool dropDownStyleDropDownList = false;
                // Fallback only when there is a converter but neither a control type nor an
                // editor: exclusive standard values give a drop-down-list combo, non-exclusive
                // ones with string conversion an editable combo, string conversion alone a text
                // box, otherwise no control.
                if (cntrlType == null && valueTypeEditor == null && valueTypeConverter != null)
                {
                    // editControl is null, use standard controls
                    TypeDescriptorContext context = new TypeDescriptorContext(null, this, null);
                    bool strConv = valueTypeConverter.CanConvertFrom(context, typeof(string)) &&
                        valueTypeConverter.CanConvertTo(context, typeof(string));

                    if (valueTypeConverter.GetStandardValuesSupported(context))
                    {
                        if (valueTypeConverter.GetStandardValuesExclusive(context))
                        {
                            cntrlType = typeof(ComboBoxConditionControl);
                            dropDownStyleDropDownList = true;
                        }
                        else if (strConv)
                        {
                            cntrlType = typeof(ComboBoxConditionControl);
                            dropDownStyleDropDownList = false;
                        }
                    }
                    else if (strConv)
                    {
                        cntrlType = typeof(TextBoxConditionExControl);
                    }
                }

                if (cntrlType != null)
                {
                    try
                    {
                        // The created type must implement IValued and derive from Control, since
                        // both casts are used; a failing cast here leaves valueControl null.
                        valueControl = (IValued)Activator.CreateInstance(cntrlType);
                        // customize edit controls
                        if (cntrlType == typeof(ComboBoxConditionControl))
                        {
                            ((ComboBoxConditionControl)valueControl).DropDownStyle = dropDownStyleDropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
                            // the choices are the standard values of the value's converter
                            TypeDescriptorContext context = new TypeDescriptorContext(null, this, null);
                            // The combo's items are the converter's standard values, added in the
                            // order the converter returns them.
                            if (valueTypeConverter != null && valueTypeConverter.GetStandardValuesSupported(context))
                            {
                                foreach (object standardValue in valueTypeConverter.GetStandardValues(context))
                                    ((ComboBoxConditionControl)valueControl).Items.Add(standardValue);
                            }
                        }
                    }
                    // if the Control can not be created, we just don't use it
                    catch { }
                }
                // The control starts hidden; Controls.Add also runs OnControlAdded, which
                // subscribes it and its children to the focus routing.
                if (valueControl != null)
                {
                    ((Control)valueControl).Hide();
                    ((Control)valueControl).KeyDown += new KeyEventHandler(ValueControl_KeyDown);
                    valueControl.ValueChanged += new EventHandler<ChangedEventArgs<object>>(ValueControl_ValueChanged);
                    ((Control)valueControl).LostFocus += new EventHandler(ValueControl_LostFocus);
                    Controls.Add((Control)valueControl);

                    // The condition is what gets handed to the edit control's Initialize.
                    InitializeValueControl(provider, condition);
                }
            }
        }

        private void ValueControl_LostFocus(object sender, EventArgs e)
        {
            // Leaving the edit control triggers host validation even when focus stays elsewhere in
            // this control.
            host.CheckValidation();
        }

        private void ValueControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter inside the edit control moves to the next link through the host.
            if (e.KeyData == Keys.Return)
                host.SelectNextLink();
        }

        private void ValueControl_ValueChanged(object sender, ChangedEventArgs<object> e)
        {
            // Edit-control changes are forwarded with fire set, so listeners of this control see
            // them.
            OnValueChanged(e.OldValue, e.NewValue, true);
        }

        private void OnValueChanged(object oldvalue, object newValue, bool fire)
        {
            // Text comes from the converter, with Condition in its context, when it converts to
            // string, otherwise from ToString; null or empty text becomes Resources.Empty, so a
            // value of 5 with no converter shows as "5".
            string val = Resources.Empty;
            if (newValue != null)
            {
                TypeDescriptorContext context = new TypeDescriptorContext(null, Condition, null);
                if (valueTypeConverter != null && valueTypeConverter.CanConvertTo(context, typeof(string)))
                    val = valueTypeConverter.ConvertToString(context, newValue);
                else
                    val = newValue.ToString();
                if (String.IsNullOrEmpty(val))
                    val = Resources.Empty;
            }
            linkLabel.Text = val;

            if (fire && ValueChanged != null)
                ValueChanged(this, new ChangedEventArgs<object>(oldvalue, newValue));
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // With an edit control, Enter and Tab hand navigation to the host; without one, the
            // arrow keys move between links and conditions, and Space or Enter runs the editor and
            // then moves on.
            if (HasValueControl)
            {
                if (keyData == Keys.Return || keyData == Keys.Tab)
                {
                    host.SelectNextLink(this);
                    return true;
                }
            }
            else
            {
                // predefined behavior
                if (keyData == Keys.Right)
                {
                    SelectNextLink(true);
                    return true;
                }

                if (keyData == Keys.Left)
                {
                    SelectNextLink(false);
                    return true;
                }
                if (keyData == Keys.Down)
                {
                    host.SelectNextCondition(true);
                    return true;
                }

                if (keyData == Keys.Up)
                {
                    host.SelectNextCondition(false);
                    return true;
                }

                if (keyData == Keys.Space || keyData == Keys.Return)
                {
                    if (valueTypeEditor != null)
                    {
                        EditValue();
                        SelectNextLink(true);
                        return true;
                    }
                }
            }
            // Returning true marks Delete, Ctrl+X, Ctrl+C and Ctrl+V as handled in both modes, so
            // they are never passed to the base class.
            if (keyData == Keys.Delete || keyData == (Keys.X | Keys.Control) ||
                keyData == (Keys.C | Keys.Control) || keyData == (Keys.V | Keys.Control))
                return true;

            return base.ProcessDialogKey(keyData);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Steps through the host's children with wrap-around, skipping controls whose exact type
        /// is Label; for 5 children, forward from index 4 gives 0 and backward from 0 gives
        /// (-1+5)%5 = 4. This control is not a Label, so the loop stops no later than this control.
        /// </summary>
        private void SelectNextLink(bool forward)
        {
            if (forward)
            {
                int idx = host.Controls.IndexOf(this);
                idx = (++idx) % host.Controls.Count;
                while (host.Controls[idx].GetType() == typeof(Label))
                    idx = (++idx) % host.Controls.Count;
                host.Controls[idx].Focus();
            }
            else
            {
                int idx = host.Controls.IndexOf(this);
                idx = (--idx + host.Controls.Count) % host.Controls.Count;
                while (host.Controls[idx].GetType() == typeof(Label))
                    idx = (--idx + host.Controls.Count) % host.Controls.Count;
                host.Controls[idx].Focus();
            }
        }

        private void EditValue()
        {
            TypeDescriptorContext context = new TypeDescriptorContext(null, this, null);
            // This instance is passed as the provider, so the editor finds the
            // IWindowsFormsEditorService here; the result goes through the Value setter, and a
            // returned reference identical to the old one raises no event.
            Value = valueTypeEditor.EditValue(context, this, Value);
        }

        public override string ToString()
        {
            return base.ToString();
        }
        #endregion

        #region ComponentModel.IInitialize Members

        public void Initialize(System.IServiceProvider provider, object value)
        {
            // Public entry point with the same effect as the internal setup call made after an
            // edit control is created.
            InitializeValueControl(provider, value);
        }

        private void InitializeValueControl(System.IServiceProvider provider, object value)
        {
            try
            {
                // The provider is replaced before the edit control is initialized, so the
                // control's GetService already uses it.
                if (this.provider != provider)
                    Provider = provider;

                Obnevio.ComponentModel.IInitialize init = valueControl as Obnevio.ComponentModel.IInitialize;
                // Exceptions thrown by the edit control's Initialize are swallowed by the catch
                // below.
                if (init != null)
                    init.Initialize(provider, condition);
            }
            catch (Exception)
            {
            }
        }

        #endregion
        #region IWindowsFormsEditorService Members

        /// <summary>
        /// Left empty, so an editor that uses a drop-down gets no visible control; only modal
        /// dialog editors show anything.
        /// </summary>
        void IWindowsFormsEditorService.CloseDropDown()
        {
        }

        void IWindowsFormsEditorService.DropDownControl(Control control)
        {
        }

        DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
        {
            // A null dialog counts as cancelled.
            if (dialog != null)
                return dialog.ShowDialog();
            return DialogResult.Cancel;
        }

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.linkLabel = new Obnevio.UI.EvsaTroLabel();
            this.SuspendLayout();
            // 
            // evsaTroLabel1
            // 
            this.linkLabel.ActiveLinkColor = System.Drawing.Color.Blue;
            this.linkLabel.AutoSize = true;
            this.linkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.linkLabel.LinkColor = System.Drawing.Color.Blue;
            this.linkLabel.Location = new System.Drawing.Point(0, 0);
            this.linkLabel.Name = "evsaTroLabel1";
            this.linkLabel.Size = new System.Drawing.Size(64, 13);
            this.linkLabel.TabIndex = 0;
            this.linkLabel.TabStop = false;
            this.linkLabel.Margin = new System.Windows.Forms.Padding(0);
            this.linkLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LinkLabel_MouseDown);
            // 
            // ConditionValueLink
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.linkLabel);
            this.Name = "ConditionValueLink";
            this.Size = new System.Drawing.Size(67, 13);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// The link shown whenever the edit control is hidden; its text is set by OnValueChanged.
        /// </summary>
        private Obnevio.UI.EvsaTroLabel linkLabel;
        #endregion

    }
}
