/*
 * Edits a list of date and time adjustments, each shown as an AdjustDateTimeExpression row with an
 * operator, a value and a unit, stacked above an add link. Initialize supplies the operator and
 * unit choices and fills any empty defaults. SetTokens passes token lists to every row, and
 * Adjustments reads the rows back or appends new ones. Rows are created by Add and removed by
 * Delete, which attach and detach the row events. Every add, delete or row validity change reruns
 * Revalidate, and callers must run UpdateLayout afterwards because Add and Delete do not position
 * rows.
 */
using Obnevio.ComponentModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace Obnevio.UI
{
    public class AdjustDateTimeControl : RtlUserControl, IValidatable, IReadOnly
    {
        #region Fields

        /// <summary>
        /// Created lazily from a 16x16 icon on first use, shared by every row, and disposed with
        /// this control.
        /// </summary>
        private Image deleteImage;
        /// <summary>
        /// Choices for the operator link. Exactly two choices toggle on click, and more than two
        /// open uxOperatorsMenu.
        /// </summary>
        private List<string> operators = new List<string>();
        /// <summary>
        /// Choices for the unit link, with the same two-versus-more rule as the operators.
        /// </summary>
        private List<string> units = new List<string>();
        /// <summary>
        /// Kept so that rows created later by Add get the same tokens as the rows that existed when
        /// SetTokens ran.
        /// </summary>
        private List<ControlWithTokens.TokenListMenuItem> tokens;
        private List<ControlWithTokens.TokenListMenuItem> allTokens;
        private bool readOnly;
        private bool supportMouseWheel = true;
        /// <summary>
        /// Starts true, which matches the state with no rows, since Revalidate ANDs over zero rows.
        /// </summary>
        private bool isValid = true;
        private string defaultOperator;
        private string defaultValue;
        private string defaultUnit;

        #endregion

        #region Ctor

        public AdjustDateTimeControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        /// <summary>
        /// Forwarded unchanged from any row. The sender is the row's token container, not this
        /// control or the row.
        /// </summary>
        public event HandledEventHandler ShowTokenDialog;
        
        /// <summary>
        /// Raised only when the combined validity actually flips.
        /// </summary>
        public event EventHandler IsValidChanged;

        #endregion

        #region Public Properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsValid
        {
            get
            {
                return this.isValid;
            }
            private set
            {
                // Comparing first means that repeated Revalidate calls with the same result raise
                // no event.
                if (this.isValid != value)
                {
                    this.isValid = value;
                    if (this.IsValidChanged != null)
                    {
                        this.IsValidChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Read-only mode hides the add link and locks every row. UpdateLayout follows because the
        /// control's height changes when the link is hidden.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }
            set
            {
                if (this.readOnly != value)
                {
                    this.readOnly = value;
                    this.uxAdd.Visible = !value;
                    foreach (Control childControl in this.Controls)
                    {
                        if (childControl is AdjustDateTimeExpression)
                        {
                            ((AdjustDateTimeExpression)childControl).ReadOnly = value;
                        }
                    }
                    this.UpdateLayout();
                }
            }
        }

        [Localizable(true)]
        public string AddLinkText
        {
            get
            {
                return this.uxAdd.Text;
            }
            set
            {
                this.uxAdd.Text = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DefaultOperator
        {
            get
            {
                return this.defaultOperator;
            }
            set
            {
                this.defaultOperator = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
            set
            {
                this.defaultValue = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DefaultUnit
        {
            get
            {
                return this.defaultUnit;
            }
            set
            {
                this.defaultUnit = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReadOnlyCollection<Adjustment> Adjustments
        {
            get
            {
                // Rows are read in Controls order, which is the order they were added, because
                // uxAdd was added first by the designer.
                List<Adjustment> adjustments = new List<Adjustment>();
                foreach (Control childControl in this.Controls)
                {
                    if (childControl is AdjustDateTimeExpression)
                    {
                        AdjustDateTimeExpression exp = (AdjustDateTimeExpression)childControl;
                        adjustments.Add(new Adjustment(exp.Operator, exp.Value, exp.Unit));
                    }
                }
                return adjustments.AsReadOnly();
            }
            // Adds a row for each adjustment after any existing rows; existing rows are kept, not
            // replaced. A null value does nothing.
            set
            {
                if (value != null)
                {
                    foreach (Adjustment adjust in value)
                    {
                        this.Add(adjust.Operator, adjust.Value, adjust.Unit);
                    }
                    // Laid out once after all rows are added, rather than once per row.
                    this.UpdateLayout();
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SupportMouseWheel
        {
            get
            {
                return this.supportMouseWheel;
            }
            set
            {
                if (this.supportMouseWheel != value)
                {
                    this.supportMouseWheel = value;
                    // Iterates a copy of Controls, so the loop does not enumerate the live
                    // collection.
                    foreach (Control childControl in new ArrayList(this.Controls))
                    {
                        if (childControl is AdjustDateTimeExpression)
                        {
                            ((AdjustDateTimeExpression)childControl).SupportMouseWheel = value;
                        }
                    }
                }
            }
        }

        #endregion

        #region Private Properties

        private Image DeleteImage
        {
            get
            {
                // Built once; the temporary Icon is disposed right after conversion, while the
                // bitmap stays cached.
                if (this.deleteImage == null)
                {
                    using (Icon icon = new Icon(Resource.DeleteIcon, 16, 16))
                    {
                        this.deleteImage = icon.ToBitmap();
                    }
                }

                return this.deleteImage;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Clears and refills both choice lists and their menus, so a later call replaces the
        /// earlier choices. Rows that already exist keep their current text. Defaults are filled
        /// only when empty: the first operator, the value "1", and the first unit. Defaults set
        /// before this call are kept.
        /// </summary>
        public void Initialize(IEnumerable<string> operators, IEnumerable<string> units)
        {
            this.operators.Clear();
            this.uxOperatorsMenu.Items.Clear();
            foreach (string op in operators)
            {
                this.operators.Add(op);
                this.uxOperatorsMenu.Items.Add(op);
            }
            if (String.IsNullOrEmpty(this.DefaultOperator) && this.operators.Count > 0)
            {
                this.DefaultOperator = this.operators[0];
            }
            if (String.IsNullOrEmpty(this.DefaultValue))
            {
                this.DefaultValue = (1).ToString();
            }

            this.units.Clear();
            this.uxUnitsMenu.Items.Clear();
            foreach (string u in units)
            {
                this.units.Add(u);
                this.uxUnitsMenu.Items.Add(u);
            }
            if (String.IsNullOrEmpty(this.DefaultUnit) && this.units.Count > 0)
            {
                this.DefaultUnit = this.units[0];
            }
        }

        /// <summary>
        /// Stores the lists for future rows and pushes them to every current row. A row ignores a
        /// null tokenList and keeps whatever lists it had.
        /// </summary>
        public void SetTokens(List<ControlWithTokens.TokenListMenuItem> tokenList, List<ControlWithTokens.TokenListMenuItem> allTokens)
        {
            this.tokens = tokenList;
            this.allTokens = allTokens;
            foreach (Control childControl in this.Controls)
            {
                if (childControl is AdjustDateTimeExpression)
                {
                    ((AdjustDateTimeExpression)childControl).SetTokens(tokenList, allTokens);
                }
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Rows are torn down through Delete so that their handlers are detached before each row is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }

                if (this.deleteImage != null)
                {
                    this.deleteImage.Dispose();
                    this.deleteImage = null;
                }

                // A copy is enumerated because Delete removes the row from Controls, which would
                // otherwise change the collection during the loop.
                foreach (Control childControl in new ArrayList(this.Controls))
                {
                    if (childControl is AdjustDateTimeExpression)
                    {
                        this.Delete((AdjustDateTimeExpression)childControl);
                    }
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Creates a row from the current defaults, lays it out and gives it focus.
        /// </summary>
        private void Add_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AdjustDateTimeExpression exp = this.Add(this.DefaultOperator, this.DefaultValue, this.DefaultUnit);
            this.UpdateLayout();
            exp.Focus();
        }

        private void Expression_OperationLinkClicked(object sender, EventArgs e)
        {
            AdjustDateTimeExpression exp = (AdjustDateTimeExpression)sender;
            // With two operators, the link toggles. A row showing the first choice gets the
            // second, and any other text, including the second choice, gets the first. With one or
            // zero operators a click does nothing.
            if (this.operators.Count == 2)
            {
                exp.Operator = exp.Operator == this.operators[0] ? this.operators[1] : this.operators[0];
            }
            else if (this.operators.Count > 2)
            {
                // The row is stored in Tag so that OperatorsMenu_ItemClicked knows which row to
                // update. The menu opens one pixel below the link, aligned to its left edge, or to
                // its right edge in right-to-left mode.
                this.uxOperatorsMenu.Tag = exp;
                this.uxOperatorsMenu.Show(
                    exp,
                    this.RightToLeft == System.Windows.Forms.RightToLeft.No ? exp.OperatorLinkBounds.Left : exp.OperatorLinkBounds.Right,
                    exp.OperatorLinkBounds.Bottom + 1);
            }
        }

        private void Expression_UnitLinkClicked(object sender, EventArgs e)
        {
            AdjustDateTimeExpression exp = (AdjustDateTimeExpression)sender;
            // Same toggle-or-menu rule as operators, but the menu opens 3 pixels inside the link
            // edge and 2 pixels below it.
            if (this.units.Count == 2)
            {
                exp.Unit = exp.Unit == this.units[0] ? this.units[1] : this.units[0];
            }
            else if (this.units.Count > 2)
            {
                this.uxUnitsMenu.Tag = exp;
                this.uxUnitsMenu.Show(
                    exp,
                    this.RightToLeft == System.Windows.Forms.RightToLeft.No ? exp.UnitLinkBounds.Left + 3 : exp.UnitLinkBounds.Right - 3,
                    exp.UnitLinkBounds.Bottom + 2);
            }
        }

        private void Expression_DeleteClicked(object sender, EventArgs e)
        {
            AdjustDateTimeExpression exp = (AdjustDateTimeExpression)sender;
            this.Delete(exp);
            this.UpdateLayout();
        }

        private void Expression_IsValidChanged(object sender, EventArgs e)
        {
            this.Revalidate();
        }

        private void Expression_ShowTokenDialog(object sender, HandledEventArgs e)
        {
            if (this.ShowTokenDialog != null)
            {
                this.ShowTokenDialog(sender, e);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Builds a row from this control's current state: image, read-only flag, mouse wheel and
        /// tokens. It wires the row's events and appends it after the existing rows. The tab order
        /// follows insertion: with only uxAdd present, the first row gets TabIndex 0 and uxAdd then
        /// gets 2.
        /// </summary>
        private AdjustDateTimeExpression Add(string op, string value, string unit)
        {
            AdjustDateTimeExpression exp = new AdjustDateTimeExpression();
            exp.Operator = op;
            exp.Value = value;
            exp.Unit = unit;
            exp.DeleteImage = this.DeleteImage;
            exp.ReadOnly = this.readOnly;
            exp.SupportMouseWheel = this.supportMouseWheel;
            exp.TabIndex = this.Controls.Count - 1;
            exp.SetTokens(this.tokens, this.allTokens);
            exp.OperationLinkClicked += new EventHandler(Expression_OperationLinkClicked);
            exp.UnitLinkClicked += new EventHandler(Expression_UnitLinkClicked);
            exp.DeleteClicked += new EventHandler(Expression_DeleteClicked);
            exp.IsValidChanged += new EventHandler(Expression_IsValidChanged);
            exp.ShowTokenDialog += new HandledEventHandler(Expression_ShowTokenDialog);
            // Anchored left and right at full width, so the row stretches with this control.
            exp.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            exp.Width = this.Width;
            this.Controls.Add(exp);
            this.uxAdd.TabIndex = this.Controls.Count;
            // Adding a second row makes the delete buttons appear on every row.
            this.UpdateDeleteButtonVisibility();
            this.Revalidate();
            return exp;
        }

        /// <summary>
        /// Detaches the row, unhooks its handlers and disposes it. Removing with new delegate
        /// instances works because delegate equality compares target and method. Validity and
        /// delete visibility are recomputed, but callers must still call UpdateLayout.
        /// </summary>
        private void Delete(AdjustDateTimeExpression expression)
        {
            this.Controls.Remove(expression);
            // Keeps the add link last in tab order after the row count drops.
            this.uxAdd.TabIndex = this.Controls.Count;
            expression.SetTokens(null, null);
            expression.OperationLinkClicked -= new EventHandler(Expression_OperationLinkClicked);
            expression.UnitLinkClicked -= new EventHandler(Expression_UnitLinkClicked);
            expression.DeleteClicked -= new EventHandler(Expression_DeleteClicked);
            expression.IsValidChanged -= new EventHandler(Expression_IsValidChanged);
            expression.ShowTokenDialog -= new HandledEventHandler(Expression_ShowTokenDialog);
            expression.Dispose();
            this.Revalidate();
            this.UpdateDeleteButtonVisibility();
        }

        /// <summary>
        /// Stacks rows in Controls order. The first row sits at 0, and each later row sits at the
        /// previous row's bottom plus both margins. For example, with 20-pixel rows and default
        /// 3-pixel margins, the rows sit at 0 and 26, and top ends at 49. The link then goes at 55
        /// with its 6-pixel top margin, giving a height of 68, or 49 when read-only.
        /// </summary>
        private void UpdateLayout()
        {
            // A count above one means at least one row exists, because uxAdd is always in
            // Controls.
            if (this.Controls.Count > 1)
            {
                int top = 0;
                foreach (Control control in this.Controls)
                {
                    if (control is AdjustDateTimeExpression)
                    {
                        control.Top = top == 0 ? 0 : top + control.Margin.Top;
                        top = control.Bottom + control.Margin.Bottom;
                    }
                }
                this.uxAdd.Top = top + this.uxAdd.Margin.Top;
                this.Height = this.ReadOnly ? top : this.uxAdd.Bottom;
            }
            else
            {
                this.uxAdd.Top = 0;
                // With no rows, a read-only control collapses to zero height.
                this.Height = this.ReadOnly ? 0 : this.uxAdd.Height;
            }
        }

        private void OperatorsMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Uses the row stored in Tag when the menu was opened from that row's link.
            AdjustDateTimeExpression exp = (AdjustDateTimeExpression)this.uxOperatorsMenu.Tag;
            exp.Operator = e.ClickedItem.Text;
        }

        private void UnitsMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            AdjustDateTimeExpression exp = (AdjustDateTimeExpression)this.uxUnitsMenu.Tag;
            exp.Unit = e.ClickedItem.Text;
        }
        /// <summary>
        /// Clearing Tag stops the menu from holding a reference to a row that may later be deleted.
        /// </summary>
        private void OperatorsMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            this.uxOperatorsMenu.Tag = null;
        }

        private void UnitsMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            this.uxUnitsMenu.Tag = null;
        }

        /// <summary>
        /// ANDs the validity of all rows. With no rows, the result is true.
        /// </summary>
        private void Revalidate()
        {
            bool isValid = true;
            foreach (Control childControl in new ArrayList(this.Controls))
            {
                if (childControl is AdjustDateTimeExpression)
                {
                    isValid &= ((AdjustDateTimeExpression)childControl).IsValid;
                }
            }
            this.IsValid = isValid;
        }

        private void UpdateDeleteButtonVisibility()
        {
            // A count above two means at least two rows besides uxAdd, so the last remaining row
            // cannot be deleted.
            bool showDelete = this.Controls.Count > 2;
            foreach (Control control in this.Controls)
            {
                if (control is AdjustDateTimeExpression)
                {
                    ((AdjustDateTimeExpression)control).ShowDelete = showDelete;
                }
            }
        }
        
        #endregion

        #region Designer Code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Obnevio.UI.EvsaTroLabel uxAdd;
        private System.Windows.Forms.ContextMenuStrip uxUnitsMenu;
        private System.Windows.Forms.ContextMenuStrip uxOperatorsMenu;

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support 
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506", Justification = "Designer-generated methods exempted.")]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.uxAdd = new Obnevio.UI.EvsaTroLabel();
            this.uxUnitsMenu = new Obnevio.UI.ThemedContextMenuStrip(this.components);
            this.uxOperatorsMenu = new Obnevio.UI.ThemedContextMenuStrip(this.components);
            this.SuspendLayout();
            // 
            // uxAdd
            // 
            this.uxAdd.AutoSize = true;
            this.uxAdd.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxAdd.Location = new System.Drawing.Point(0, 0);
            this.uxAdd.LookStupidLikeStandardLinkLabel = true;
            this.uxAdd.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.uxAdd.Name = "uxAdd";
            this.uxAdd.Size = new System.Drawing.Size(80, 13);
            this.uxAdd.SpaceClicksLink = true;
            this.uxAdd.TabIndex = 8;
            this.uxAdd.TabStop = true;
            this.uxAdd.Text = "Add Expression";
            this.uxAdd.UseSystemPainting = true;
            this.uxAdd.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Add_LinkClicked);
            // 
            // uxUnitsMenu
            // 
            this.uxUnitsMenu.Name = "uxDropDownMenu";
            this.uxUnitsMenu.ShowImageMargin = false;
            this.uxUnitsMenu.Size = new System.Drawing.Size(36, 4);
            this.uxUnitsMenu.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.UnitsMenu_Closed);
            this.uxUnitsMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.UnitsMenu_ItemClicked);
            // 
            // uxOperatorsMenu
            // 
            this.uxOperatorsMenu.Name = "uxDropDownMenu";
            this.uxOperatorsMenu.ShowImageMargin = false;
            this.uxOperatorsMenu.Size = new System.Drawing.Size(36, 4);
            this.uxOperatorsMenu.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.OperatorsMenu_Closed);
            this.uxOperatorsMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.OperatorsMenu_ItemClicked);
            // 
            // AdjustDateTimeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxAdd);
            this.Name = "AdjustDateTimeControl";
            this.Size = new System.Drawing.Size(267, 13);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion

        #region Serializable Nested Class

        /// <summary>
        /// A serializable triple of operator, value and unit text, as read from or fed into the
        /// rows.
        /// </summary>
        [Serializable, PrimitiveSerializable, MemberwiseSerializable]
        public class Adjustment : ICloneable
        {
            private string op;
            private string value;
            private string unit;

            public Adjustment()
            { }

            public Adjustment(string op, string value, string unit)
            {
                this.op = op;
                this.value = value;
                this.unit = unit;
            }

            public string Operator
            {
                get
                {
                    return this.op;
                }
                set
                {
                    this.op = value;
                }
            }

            public string Value
            {
                get
                {
                    return this.value;
                }
                set
                {
                    this.value = value;
                }
            }

            public string Unit
            {
                get
                {
                    return this.unit;
                }
                set
                {
                    this.unit = value;
                }
            }

            public override string ToString()
            {
                // Joins the three parts with single spaces. A null part becomes an empty string,
                // which leaves double spaces.
                return String.Format("{0} {1} {2}", this.Operator, this.Value, this.Unit);
            }

            public object Clone()
            {
                // Returns a new instance holding the same three strings.
                return new Adjustment(op, this.value, this.unit);
            }
        }

        #endregion
    }
}
