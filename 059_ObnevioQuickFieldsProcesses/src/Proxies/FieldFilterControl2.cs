/*
 * Edits one field filter as a row of labels and link-style controls: a field name, a condition
 * operator, and zero, one, two or many values. Setting Field or Value fills in the name, type and
 * multivalued flag. Changing the operator then runs AdjustValueControls, UpdateValueControlLayout
 * and UpdateTokens, so visibility, widths and the offered tokens follow the operator's ValueStyle.
 * The Value getter builds a new FieldFilter from uxValue and uxValue2 each time it is read. Edits
 * in either value control, and clicks in the operator menu, raise ValueCommitted; key and token
 * events from the value controls are passed straight on to listeners.
 */
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.ComponentModel;
using static Obnevio.UI.ControlWithTokens;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static Obnevio.UI.LfMaskedField;
using Obnevio.BatchProcessor.UI;

namespace Obnevio.QuickFields.Processes.Proxies
{
    public class FieldFilterControl2 : FlowPanel, MultivaluedControlBase<FieldFilter>.IValueControl<FieldFilter>
    {
        /// <summary>
        /// Starts as Equals, so the constructor lays out a Single-style row. Because the Operator
        /// setter returns early on an unchanged value, assigning Equals to a fresh control runs no
        /// adjustment at all.
        /// </summary>
        private ConditionOperator op = ConditionOperator.Equals;
        /// <summary>
        /// Starts as String; assigning String again does not refilter tokens, because the FieldType
        /// setter skips unchanged values.
        /// </summary>
        private FieldType fieldType = FieldType.String;
        /// <summary>
        /// The unfiltered master token list; UpdateTokens gives each value control a filtered copy
        /// and never changes this list.
        /// </summary>
        private List<TokenListMenuItem> tokens = new List<TokenListMenuItem>();
        /// <summary>
        /// Backing flag for FieldIsLoading; the setter only acts when the value flips.
        /// </summary>
        private bool fieldIsLoading = false;

        public FieldFilterControl2()
        {
            InitializeComponent();

            // Operator items are all added once below; Opening hides the ones that don't fit the
            // current field each time the menu opens.
            this.uxOperator.DropDownMenu.Opening += HandleDropDownMenu_Opening;
            this.uxOperator.DropDownMenu.ItemClicked += HandleDropDownMenu_ItemClicked;
            InitializeConditionTypes();

            this.uxValue.SupportsGoToTokenDefinition = false;
            this.uxValue2.SupportsGoToTokenDefinition = false;

            // Both value controls share the same handlers, so an edit or key event in either one
            // reaches listeners of this control the same way.
            this.uxValue.ValueChanged += HandleValue_ValueChanged;
            this.uxValue.BeforeFieldControlProcessesKeyDown += this.HandleValue_BeforeFieldControlProcessesKeyDown;
            this.uxValue.FieldControlHasTokenEquivalent += this.HandleValue_FieldControlHasTokenEquivalent;  

            this.uxValue2.ValueChanged += HandleValue_ValueChanged;
            this.uxValue2.BeforeFieldControlProcessesKeyDown += this.HandleValue_BeforeFieldControlProcessesKeyDown;
            this.uxValue2.FieldControlHasTokenEquivalent += this.HandleValue_FieldControlHasTokenEquivalent;

            // Applies the layout for the initial Equals operator, which is Single style, so
            // uxValue stretches across the row.
            UpdateValueControlLayout();
        }

        public event EventHandler<ChangedEventArgs<FieldFilter>> ValueCommitted;
        public event EventHandler ValueModified;
        public event KeyEventHandler KeyPressed;
        public event EventHandler<BeforeProcessingKeyDownEventArgs> BeforeFieldControlProcessesKeyDown;
        public event EventHandler<HasTokenEquivalentEventArgs> FieldControlHasTokenEquivalent;

        /// <summary>
        /// The getter reads only uxValue.Field; the setter gives both value controls the same
        /// field, so they stay in step.
        /// </summary>
        public FieldProperties Field
        {
            get { return this.uxValue.Field; }
            set 
            {
                this.uxValue.Field = value;
                this.uxValue2.Field = value;

                // A null field is still passed to the value controls, but the name, type and
                // multivalued flag keep their previous values.
                if (value != null)
                {
                    this.FieldName = value.Name;
                    this.FieldType = value.Type;
                    this.FieldIsMultivalued = value.IsMultiValued;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the control is loading the field.
        /// </summary>
        public bool FieldIsLoading
        {
            get
            {
                return fieldIsLoading;
            }
            set
            {
                // Disables the operator and both value controls while loading, and switches their
                // null-field text between the loading and not-found messages.
                if (fieldIsLoading != value)
                {
                    this.fieldIsLoading = value;
                    this.uxValidation.IsLoading = this.fieldIsLoading;

                    this.uxOperator.Enabled = !fieldIsLoading;
                    this.uxValue.Enabled = !fieldIsLoading;
                    this.uxValue2.Enabled = !fieldIsLoading;

                    this.uxValue.FieldNullText = fieldIsLoading ? Resources.SELDEVEX_LoadingField : Resources.SELDEVEX_FieldNotFound;
                    this.uxValue2.FieldNullText = fieldIsLoading ? Resources.SELDEVEX_LoadingField : Resources.SELDEVEX_FieldNotFound;
                }
            }
        }

        /// <summary>
        /// How many values an operator takes: None takes no value, Single one, Double two (a
        /// range), and Multiple a list held in uxValue.
        /// </summary>
        public enum ValueStyle
        {
            None,
            Single,
            Double,
            Multiple
        }
        #region IValueControl<FieldFilter> Members

        /// <summary>
        /// Gets or sets the value selected in the control.
        /// </summary>
        public FieldFilter Value
        {
            get
            {
                // Reads the current state of the child controls each time, so callers get a new
                // object that later edits do not change.
                FieldFilter value = new FieldFilter();

                value.Name = this.FieldName;
                value.FieldType = this.FieldType;
                value.IsMultiValued = this.FieldIsMultivalued;

                value.ConditionType = this.Operator;

                // Example: with Within, uxValue holding ["5"] and uxValue2 null, the Double branch
                // yields Values ["5", ""].
                ValueStyle valueStyle = GetValueStyle(this.Operator);
                List<string> fieldValues = new List<string>();

                if (valueStyle == ValueStyle.None)
                {
                    // There are no real values for this style.
                }
                else if (valueStyle == ValueStyle.Single)
                {
                    // Only the first entry counts; a null or empty array becomes an empty string,
                    // so Single style always yields exactly one value.
                    string fieldValue = this.uxValue.Value != null && this.uxValue.Value.Length > 0 ? this.uxValue.Value[0] : String.Empty;
                    fieldValues.Add(fieldValue);
                }
                else if (valueStyle == ValueStyle.Double)
                {
                    string fieldValue = this.uxValue.Value != null && this.uxValue.Value.Length > 0 ? this.uxValue.Value[0] : String.Empty;
                    fieldValues.Add(fieldValue);

                    string fieldValue2 = this.uxValue2.Value != null && this.uxValue2.Value.Length > 0 ? this.uxValue2.Value[0] : String.Empty;
                    fieldValues.Add(fieldValue2);
                }
                else if (valueStyle == ValueStyle.Multiple)
                {
                    // All entries are copied; a null value leaves the list empty rather than
                    // holding one empty string.
                    if (this.uxValue.Value != null)
                    {
                        fieldValues.AddRange(this.uxValue.Value);
                    }
                }

                value.Values = fieldValues;
                return value;
            }
            set
            {
                // A null filter is ignored and the control keeps its current state.
                if (value != null)
                {
                    this.FieldName = value.Name;
                    this.FieldType = value.FieldType;
                    this.FieldIsMultivalued = value.IsMultiValued;

                    ConditionOperator op = value.ConditionType;
                    // The op may need to be adjusted. Ex: in/notin may come in as in/notin, but need to be shown as contains/doesn't contain for multivalued fields.
                    if (this.FieldIsMultivalued)
                    {
                        // A multivalued field never offers In, NotIn, Equals or NotEquals in the
                        // menu (see IsOperatorSupported). Such stored operators are therefore
                        // shown as MultivaluedContains instead. Note that NotIn and NotEquals
                        // map to MultivaluedNotContains.
                        if (op == ConditionOperator.In || op == ConditionOperator.Equals)
                        {
                            op = ConditionOperator.MultivaluedContains;
                        }
                        else if (op == ConditionOperator.NotIn || op == ConditionOperator.NotEquals)
                        {
                            op = ConditionOperator.MultivaluedNotContains;
                        }
                    }

                    // The operator is set before the values so the matching controls are shown.
                    // Any values that AdjustValueControls carried over are then overwritten below,
                    // except in None style, which leaves the value controls as they were.
                    this.Operator = op;
                    ValueStyle valueStyle = GetValueStyle(this.Operator);

                    if (valueStyle == ValueStyle.None)
                    {
                        // There are no real values for this style.
                    }
                    else if (valueStyle == ValueStyle.Single)
                    {
                        // Extra stored values beyond the first are dropped in Single style; a null
                        // or empty list shows an empty value.
                        string fieldValue = value.Values != null && value.Values.Count > 0 ? value.Values[0] : String.Empty;
                        this.uxValue.Value = new string[] { fieldValue };
                    }
                    else if (valueStyle == ValueStyle.Double)
                    {
                        string fieldValue1 = value.Values != null && value.Values.Count > 0 ? value.Values[0] : String.Empty;
                        this.uxValue.Value = new string[] { fieldValue1 };

                        // Example: Values ["1"] under Within gives uxValue ["1"] and uxValue2
                        // [""].
                        string fieldValue2 = value.Values != null && value.Values.Count > 1 ? value.Values[1] : String.Empty;
                        this.uxValue2.Value = new string[] { fieldValue2 };
                    }
                    else if (valueStyle == ValueStyle.Multiple)
                    {
                        // Multiple style passes the whole stored list to uxValue as one array.
                        this.uxValue.Value = value.Values.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the parent container.
        /// </summary>
        public MultivaluedItemBase<FieldFilter> Parent { get; set; }

        /// <summary>
        /// Gets or sets the tokens that should be available in the LinkLabel's drop-down menu. These values must include instructions.
        /// Ex: "Number of failures = {0}".
        /// </summary>
        public List<TokenListMenuItem> Tokens
        {
            get { return this.tokens; }
            set
            {
                // Compared by reference: changing the same list in place and assigning it again
                // does not refilter the tokens.
                if (this.tokens != value)
                {
                    this.tokens = value;
                    UpdateTokens();
                }
            }
        }

        /// <summary>
        /// Gets or sets the validation errors that should be displayed when the ValidationButton is clicked.
        /// </summary>
        public string[] ValidationErrors
        {
            // Passed through to the validation button, which shows them.
            get { return this.uxValidation.ErrorMessages; }
            set { this.uxValidation.ErrorMessages = value; }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The label text is the only store for the name, and the Value getter reads it back from
        /// there.
        /// </summary>
        public string FieldName
        {
            get { return this.uxFieldName.Text; }
            private set { this.uxFieldName.Text = value; }
        }

        /// <summary>
        /// A change refilters tokens, because the user and computer tokens are offered only for
        /// String and Memo fields.
        /// </summary>
        private FieldType FieldType
        {
            get { return this.fieldType; }
            set
            {
                if (this.fieldType != value)
                {
                    this.fieldType = value;
                    UpdateTokens();
                }
            }
        }

        /// <summary>
        /// Read when the operator menu opens and when a stored filter's operator is mapped in the
        /// Value setter.
        /// </summary>
        private bool FieldIsMultivalued { get; set; }

        /// <summary>
        /// Gets or sets the operator selected in the control.
        /// </summary>
        private ConditionOperator Operator
        {
            get { return this.op; }
            set
            {
                // The order matters. AdjustValueControls needs previousOp to move values between
                // the single, double and list layouts before the layout is recomputed.
                // UpdateTokens runs last because the Wildcards token depends on the new operator.
                if (this.op != value)
                {
                    ConditionOperator previousOp = this.op;

                    this.op = value;
                    this.uxOperator.Text = ConditionOperatorTypeConverter.Localize(this.op);

                    AdjustValueControls(previousOp);
                    UpdateValueControlLayout();
                    UpdateTokens();
                }
            }
        }
        #endregion

        /// <summary>
        /// Decides which operators the menu shows for a field. Comparisons, ranges and emptiness
        /// checks are always allowed. StartsWith and EndsWith forms are allowed only for String or
        /// Memo. The Multivalued forms are allowed only on multivalued fields. Any operator not
        /// named here returns false.
        /// </summary>
        public static bool IsOperatorSupported(ConditionOperator op, bool multivalued, FieldType fieldType)
        {
            if (op == ConditionOperator.GreaterThan || op == ConditionOperator.LessThan || op == ConditionOperator.GreaterThanEquals || op == ConditionOperator.LessThanEquals || op == ConditionOperator.Within
                || op == ConditionOperator.NotWithin || op == ConditionOperator.IsEmpty || op == ConditionOperator.IsNotEmpty)
            {
                return true;
            }
            
            if (op == ConditionOperator.StartsWith || op == ConditionOperator.EndsWith || op == ConditionOperator.NotStartsWith || op == ConditionOperator.NotEndsWith)
            {
                return fieldType == FieldType.String || fieldType == FieldType.Memo;
            }

            if (op == ConditionOperator.MultivaluedContains || op == ConditionOperator.MultivaluedNotContains || op == ConditionOperator.MultivaluedAreEqual)
            {
                return multivalued;
            }

            // These last operators are treated differently based on multivalue/singlevalue.
            // For example, an "Equals" filter is treated differently between single-valued and multi-valued fields.
            return (op == ConditionOperator.In || op == ConditionOperator.NotIn || op == ConditionOperator.Equals || op == ConditionOperator.NotEquals) && !multivalued;
        }

        /// <summary>
        /// Maps each operator to how many values it edits. In and NotIn are lists even on
        /// single-valued fields. Anything not named, such as Equals, GreaterThan or StartsWith,
        /// falls through to Single.
        /// </summary>
        public static ValueStyle GetValueStyle(ConditionOperator op)
        {
            if (op == ConditionOperator.IsEmpty || op == ConditionOperator.IsNotEmpty)
            {
                return ValueStyle.None;
            }

            if (op == ConditionOperator.In || op == ConditionOperator.NotIn || op == ConditionOperator.MultivaluedNotContains || op == ConditionOperator.MultivaluedContains || op == ConditionOperator.MultivaluedAreEqual)
            {
                return ValueStyle.Multiple;
            }

            if (op == ConditionOperator.Within || op == ConditionOperator.NotWithin)
            {
                return ValueStyle.Double;
            }

            return ValueStyle.Single;
        }

        protected virtual void OnValueChanged()
        {
            // Old and new values are both passed as null, so handlers must read Value to get the
            // current filter.
            if (ValueCommitted != null)
            {
                ValueCommitted(this, new ChangedEventArgs<FieldFilter>(null, null));
            }
        }

        protected virtual void OnValueModified()
        {
            if (ValueModified != null)
            {
                ValueModified(this, EventArgs.Empty);
            }
        }

        protected virtual void OnKeyPressed(KeyEventArgs e)
        {
            if (KeyPressed != null)
            {
                KeyPressed(this, e);
            }
        }

        /// <summary>
        /// Only the Double layout derives widths from the control's width; the other styles resize
        /// through ResizeControlsToFitHorizontally.
        /// </summary>
        protected override void OnWidthChanged(int previousWidth, int newWidth)
        {
            base.OnWidthChanged(previousWidth, newWidth);

            if (GetValueStyle(this.Operator) == ValueStyle.Double)
            {
                UpdateValueControlLayout();
            }
        }

        #region Initialize Condition Types

        private void InitializeConditionTypes()
        {
            // Each enum member gets one item whose Tag holds the operator, read back on opening
            // and on click.
            foreach (ConditionOperator op in Enum.GetValues(typeof(ConditionOperator)))
            {
                this.uxOperator.DropDownMenu.Items.Add(ConditionOperatorTypeConverter.Localize(op)).Tag = op;
            }
        }

        #endregion

        #region Value Controls

        private void UpdateValueControlLayout()
        {
            if (GetValueStyle(op) == ValueStyle.Double)
            {
                // Splits the width left after the name, operator and "and" label between the two
                // value fields. Example: 500 − 100 − 80 − 20 = 300, so each gets 150. Integer
                // division applies, and the floor of 50 keeps them visible on a narrow row.
                int val1Width = Math.Max((this.Width - this.uxFieldName.Width - this.uxOperator.Width - this.uxAnd.Width) / 2, 50);
                // The height cap of padding plus one font line keeps each value field on a single
                // line.
                this.uxValue.MaximumSize = new Size(val1Width, this.uxValue.Padding.Vertical + this.uxValue.Font.Height);
                this.uxValue2.MaximumSize = new Size(val1Width, this.uxValue2.Padding.Vertical + this.uxValue2.Font.Height);

                this.uxValue.AutoSize = true;
                this.uxValue.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                // The two fields are sized by hand here, so the panel's automatic horizontal fit
                // is turned off.
                this.ResizeControlsToFitHorizontally = AutoResize.None;
            }
            else
            {
                // Outside Double style uxValue is anchored on both sides and takes the remaining
                // width, so the caps from Double style are removed.
                this.uxValue.AutoSize = false;
                this.uxValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                this.ResizeControlsToFitHorizontally = AutoResize.Control1;

                this.uxValue.MaximumSize = Size.Empty;
                this.uxValue2.MaximumSize = Size.Empty;
            }
        }

        private void UpdateTokens()
        {
            // Rebuilds the filtered list from the master Tokens on every call, so tokens hidden
            // earlier can come back when the operator or field type changes.
            List<TokenListMenuItem> tokens = new List<TokenListMenuItem>();
            foreach (TokenListMenuItem token in this.Tokens)
            {
                // remove the Wildcards token if the operator matches
                if (token.Display == Resources.SELDEVEX_Wildcards)
                {
                    // Wildcards are matched by display text and dropped for range and comparison
                    // operators, where pattern matching does not apply.
                    if (this.Operator != ConditionOperator.Within && 
                        this.Operator != ConditionOperator.GreaterThan && 
                        this.Operator != ConditionOperator.LessThan && 
                        this.Operator != ConditionOperator.GreaterThanEquals && 
                        this.Operator != ConditionOperator.LessThanEquals && 
                        this.Operator != ConditionOperator.NotWithin)
                    {
                        tokens.Add(token);
                    }
                }

                // Hide the users and computer tokens if the field type is not string or memo.
                else if(token.Display == Resources.SELDEVEXUserToken || token.Display == Resources.SELDEVEXComputerToken)
                {
                    // User and computer tokens are kept only for String and Memo fields.
                    if (this.FieldType == FieldType.String || this.FieldType == FieldType.Memo)
                    {
                        tokens.Add(token);
                    }
                }

                else
                {
                    tokens.Add(token);
                }
            }

            // Both value controls get the same filtered list instance.
            this.uxValue.Tokens = tokens;
            this.uxValue2.Tokens = tokens;
        }

        private void AdjustValueControls(ConditionOperator previousOp)
        {
            // Shows uxValue for every style but None, allows lists only in Multiple style, and
            // shows the "and" label and uxValue2 only in Double style.
            ValueStyle newValueStyle = GetValueStyle(this.op);
            this.uxValue.Visible = newValueStyle != ValueStyle.None;
            this.uxValue.AllowMultipleValues = newValueStyle == ValueStyle.Multiple;

            this.uxAnd.Visible = newValueStyle == ValueStyle.Double;
            this.uxValue2.Visible = newValueStyle == ValueStyle.Double;

            ValueStyle oldValueStyle = GetValueStyle(previousOp);
            // Example: ["a","b","c"] leaving Multiple style puts "a" in uxValue and "b" in
            // uxValue2, and drops "c". A single value stays in uxValue unchanged.
            if (oldValueStyle == ValueStyle.Multiple && newValueStyle != ValueStyle.Multiple)
            {
                // Split between the two double controls.
                string[] values = this.uxValue.Value;
                if (values != null && values.Length > 1)
                {
                    this.uxValue.Value = new string[] { values[0] };
                    this.uxValue2.Value = new string[] { values[1] };
                }
            }
            else if (oldValueStyle == ValueStyle.Double && newValueStyle == ValueStyle.Multiple)
            {
                // Condens the two double controls into one with multiple values.
                List<string> values = new List<string>();
                if (this.uxValue.Value != null && this.uxValue.Value.Length > 0)
                {
                    values.Add(this.uxValue.Value[0]);
                }

                if (this.uxValue2.Value != null && this.uxValue2.Value.Length > 0)
                {
                    values.Add(this.uxValue2.Value[0]);
                }

                this.uxValue.Value = values.ToArray();
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Any edit in either value control counts as a committed change of the whole filter.
        /// </summary>
        private void HandleValue_ValueChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }

        /// <summary>
        /// Forwarded with the inner value control as the sender, not this control.
        /// </summary>
        private void HandleValue_BeforeFieldControlProcessesKeyDown(object sender, BeforeProcessingKeyDownEventArgs e)
        {
            if (this.BeforeFieldControlProcessesKeyDown != null)
            {
                this.BeforeFieldControlProcessesKeyDown(sender, e);
            }
        }

        private void HandleValue_FieldControlHasTokenEquivalent(object sender, HasTokenEquivalentEventArgs e)
        {
            if (this.FieldControlHasTokenEquivalent != null)
            {
                this.FieldControlHasTokenEquivalent(sender, e);
            }
        }

        /// <summary>
        /// Without a field there is no type or multivalued flag to filter operators by, so the menu
        /// does not open. The check goes through the Field getter, which reads uxValue.Field.
        /// </summary>
        private void HandleDropDownMenu_Opening(object sender, CancelEventArgs e)
        {
            if (this.Field == null)
            {
                e.Cancel = true;
                return;
            }

            foreach (ToolStripItem item in this.uxOperator.DropDownMenu.Items)
            {
                // Only items tagged with an operator are filtered; any other menu item keeps its
                // visibility.
                if (item is ToolStripMenuItem && item.Tag is ConditionOperator)
                {
                    bool visible = IsOperatorSupported((ConditionOperator)item.Tag, this.FieldIsMultivalued, this.FieldType);
                    item.Visible = visible;
                }
            }
        }

        /// <summary>
        /// ValueCommitted is raised even when the same operator is picked again, though the setter
        /// then changes nothing.
        /// </summary>
        private void HandleDropDownMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            this.Operator = (ConditionOperator)e.ClickedItem.Tag;
            OnValueChanged();
        }

        #endregion

        #region Windows Form Designer generated code

        // Required designer variable.
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// uxValue holds the single, first or list value; uxValue2 holds only the second value of a
        /// range, and uxAnd sits between them.
        /// </summary>
        private Label uxFieldName;
        private DropDownLink uxOperator;
        private FieldValueLinkLabel uxValue;
        private Label uxAnd;
        private FieldValueLinkLabel uxValue2;
        private ValidationButton uxValidation;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FieldFilterControl2));
            this.uxFieldName = new Label();
            this.uxOperator = new DropDownLink();
            this.uxValue = new FieldValueLinkLabel();
            this.uxAnd = new Label();
            this.uxValue2 = new FieldValueLinkLabel();
            this.uxValidation = new ValidationButton();
            this.SuspendLayout();
            // 
            // uxFieldName
            // 
            resources.ApplyResources(this.uxFieldName, "uxFieldName");
            this.uxFieldName.Name = "uxFieldName";
            this.uxFieldName.UseMnemonic = false;
            // 
            // uxOperator
            // 
            this.uxOperator.ActiveLinkColor = Color.Green;
            resources.ApplyResources(this.uxOperator, "uxOperator");
            this.uxOperator.Color = Color.Green;
            this.uxOperator.Cursor = Cursors.Hand;
            this.uxOperator.DropDownShowing = false;
            this.uxOperator.Instructions = null;
            this.uxOperator.LinkBehavior = LinkBehavior.AlwaysUnderline;
            this.uxOperator.LinkColor = Color.Green;
            this.uxOperator.LookStupidLikeStandardLinkLabel = true;
            this.uxOperator.Name = "uxOperator";
            this.uxOperator.ReadOnly = false;
            this.uxOperator.ShowOutline = false;
            this.uxOperator.TabStop = true;
            this.uxOperator.UseSystemPainting = true;
            // 
            // uxValue
            // 
            this.uxValue.ActiveLinkColor = Color.MediumBlue;
            this.uxValue.AllowMultipleValues = false;
            resources.ApplyResources(this.uxValue, "uxValue");
            this.uxValue.AutoEllipsis = true;
            this.uxValue.Color = Color.MediumBlue;
            this.uxValue.Cursor = Cursors.Default;
            this.uxValue.DropDownShowing = false;
            this.uxValue.Field = null;
            this.uxValue.Instructions = null;
            this.uxValue.LinkBehavior = LinkBehavior.AlwaysUnderline;
            this.uxValue.LinkColor = Color.MediumBlue;
            this.uxValue.LookStupidLikeStandardLinkLabel = true;
            this.uxValue.Name = "uxValue";
            this.uxValue.ReadOnly = false;
            this.uxValue.ShowOutline = false;
            this.uxValue.SupportsGoToTokenDefinition = true;
            this.uxValue.TabStop = true;
            this.uxValue.Tokens = null;
            this.uxValue.UseSystemPainting = true;
            this.uxValue.Value = null;
            // 
            // uxAnd
            // 
            resources.ApplyResources(this.uxAnd, "uxAnd");
            this.uxAnd.Name = "uxAnd";
            // 
            // uxValue2
            // 
            this.uxValue2.ActiveLinkColor = Color.MediumBlue;
            this.uxValue2.AllowMultipleValues = false;
            this.uxValue2.AutoEllipsis = true;
            resources.ApplyResources(this.uxValue2, "uxValue2");
            this.uxValue2.Color = Color.MediumBlue;
            this.uxValue2.Cursor = Cursors.Hand;
            this.uxValue2.DropDownShowing = false;
            this.uxValue2.Field = null;
            this.uxValue2.Instructions = null;
            this.uxValue2.LinkBehavior = LinkBehavior.AlwaysUnderline;
            this.uxValue2.LinkColor = Color.MediumBlue;
            this.uxValue2.LookStupidLikeStandardLinkLabel = true;
            this.uxValue2.Name = "uxValue2";
            this.uxValue2.ReadOnly = false;
            this.uxValue2.ShowOutline = false;
            this.uxValue2.SupportsGoToTokenDefinition = true;
            this.uxValue2.TabStop = true;
            this.uxValue2.Tokens = null;
            this.uxValue2.UseSystemPainting = true;
            this.uxValue2.Value = null;
            // 
            // uxValidation
            // 
            this.uxValidation.DisabledAlpha = ((byte)(200));
            resources.ApplyResources(this.uxValidation, "uxValidation");
            this.uxValidation.Name = "uxValidation";
            this.uxValidation.RightToLeftLayout = false;
            // 
            // FieldFilterControl2
            // 
            this.ArrangeByTabOrder = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSizeHeight = true;
            this.Controls.Add(this.uxValidation);
            this.Controls.Add(this.uxValue2);
            this.Controls.Add(this.uxAnd);
            this.Controls.Add(this.uxOperator);
            this.Controls.Add(this.uxFieldName);
            this.Controls.Add(this.uxValue);
            this.Name = "FieldFilterControl2";
            this.ResizeControlsToFitHorizontally = AutoResize.Control1;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
