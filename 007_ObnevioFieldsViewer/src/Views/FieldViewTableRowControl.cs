/*
 * Panel that shows one row of a table-style field group: a strip of add, move up, move down and
 * delete buttons followed by one FieldViewControl per field view, stacked vertically by OnLayout.
 * Button clicks are only forwarded as AddRowClicked, DeleteRowClicked, LiftRowClicked and
 * DropRowClicked, so the owner performs the row edits and chooses through ToggleButtons which
 * buttons show. Child value changes are cached in rowFieldValues by field name before being
 * re-raised, so GetFieldValue reads the latest row values. Return and Shift+Return move focus
 * between children through NavigateToControl, and Clone builds a new row from cloned views with
 * the same theme and presenter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Obnevio.FieldsViewer.Models;
using Obnevio.FieldsViewer.Properties;

namespace Obnevio.FieldsViewer.Views
{
    /// <summary>
    /// Child controls keep a fixed order: the button panel at index 0, then one FieldViewControl
    /// per view in the order given; navigation and layout both walk Controls in that order.
    /// </summary>
    internal class FieldViewTableRowControl : Panel, IFieldControl, IFieldControlValueChanged, IFieldControlNavigation, IFieldValidation, IFieldControlFocus, ICloneable
    {
        #region Members

        /// <summary>
        /// The views in construction order; RefreshField and UpdateFieldValue search it by name and
        /// Clone copies it.
        /// </summary>
        private readonly List<IFieldView> views = new List<IFieldView>();
        /// <summary>
        /// Pen as wide as the theme's border size, drawn around the whole panel in OnPaint.
        /// </summary>
        private readonly Pen tableBorderPen;
        private readonly IFieldViewerTheme theme;
        /// <summary>
        /// Latest values per field name, seeded from each view's Values and overwritten on every
        /// child value change; duplicate field names make the constructor's Add throw.
        /// </summary>
        private readonly Dictionary<string, object[]> rowFieldValues = new Dictionary<string, object[]>();
        private readonly Button deleteRowButton;
        private readonly Button addRowButton;
        private readonly Button moveUpButton;
        private readonly Button moveDownButton;
        /// <summary>
        /// Passed to Helper.ConvertToString when formatting values and handed on to clones.
        /// </summary>
        private readonly IFieldCollectionPresenter presenter;
        private IContainer components;
        /// <summary>
        /// Set until the first OnLayout call, which is ignored; cleared there so later passes lay
        /// out the children.
        /// </summary>
        private bool skip = true;
        #endregion

        #region Constructor
        public FieldViewTableRowControl(IEnumerable<IFieldView> fieldViews, IFieldViewerTheme theme, IFieldCollectionPresenter presenter)
        {
            this.theme = theme;
            this.presenter = presenter;
            Helper.SetControlText(this, nameof(FieldViewTableRowControl));

            try
            {
                SuspendLayout();
                AutoSize = true;
                BackColor = theme.TableGroupBackgroundColor;
                Dock = DockStyle.None;
                DoubleBuffered = true;
                // Padding equals the border width so children start inside the border line drawn
                // in OnPaint.
                Padding = new Padding(theme.TableGroupBorderSize);
                tableBorderPen = new Pen(theme.TableGroupBorderColor, theme.TableGroupBorderSize);

                FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
                Helper.SetControlText(buttonPanel, "TableRowButtonPanel");
                try
                {
                    buttonPanel.SuspendLayout();

                    // Right-to-left flow puts the first button, delete, at the right edge, so from
                    // left to right the buttons read add, move up, move down, delete.
                    buttonPanel.FlowDirection = FlowDirection.RightToLeft;
                    buttonPanel.AutoSize = true;
                    buttonPanel.Dock = DockStyle.None;
                    addRowButton = CreateButton(Resources.Item_Add, HandleAddRowClick);
                    moveUpButton = CreateButton(Resources.Item_MoveUp, HandleMoveUpClick);
                    moveDownButton = CreateButton(Resources.Item_MoveDown, HandleMoveDownClick);
                    deleteRowButton = CreateButton(Resources.Item_Remove, HandleDeleteRowClick);

                    Control[] buttons = new Control[] { deleteRowButton, moveDownButton, moveUpButton, addRowButton };

                    List<Control> controlsToAdd = new List<Control>();
                    // The panel height is fixed to one 20-pixel button.
                    buttonPanel.Height = buttons[0].Height;
                    buttonPanel.Controls.AddRange(buttons);

                    controlsToAdd.Add(buttonPanel);

                    // fieldViews is enumerated twice, here and in the loop below, so it must yield
                    // the same views both times.
                    views.AddRange(fieldViews);

                    foreach (IFieldView fieldView in fieldViews)
                    {
                        // Each child's value and focus events are routed through this row so
                        // listeners receive the row as sender.
                        FieldViewControl child = new FieldViewControl(fieldView, theme);
                        child.FieldValueChanged += HandleFieldValueChanged;
                        child.FieldLostFocus += HandleFieldLostFocus;
                        child.FieldGotFocus += HandleFieldGotFocus;

                        // HasVisibleFields becomes true once any view is neither hidden nor
                        // read-only; it then decides IsNavigable.
                        if (!HasVisibleFields && !fieldView.IsHidden && !fieldView.IsReadOnly)
                        {
                            HasVisibleFields = true;
                        }

                        rowFieldValues.Add(fieldView.FieldName, fieldView.Values);
                        controlsToAdd.Add(child);
                    }

                    // Added in one call after all children are built, leaving the button panel
                    // first in Controls.
                    Controls.AddRange(controlsToAdd.ToArray());
                }
                finally
                {
                    buttonPanel.ResumeLayout(false);
                }
            }
            finally
            {
                ResumeLayout(false);
            }
        }
        #endregion        
        #region Events
        /// <summary>
        /// The value of the field is changed.
        /// </summary>
        public event EventHandler<FieldChangeEventArgs> FieldValueChanged;

        /// <summary>
        /// Raised when the add row button is clicked.
        /// </summary>
        public event EventHandler AddRowClicked;

        public event EventHandler DeleteRowClicked;

        public event EventHandler LiftRowClicked;

        public event EventHandler DropRowClicked;

        /// <summary>
        /// Raised when the field receives focus.
        /// </summary>
        public event EventHandler<FieldEventArgs> FieldGotFocus;

        /// <summary>
        /// Raised when the field loses focus.
        /// </summary>
        public event EventHandler<FieldEventArgs> FieldLostFocus;
        #endregion
        #region Properties
        /// <summary>
        /// Keys of rowFieldValues, so ContainsField matches exact, case-sensitive names.
        /// </summary>
        public IEnumerable<string> FieldNames => rowFieldValues.Keys;

        public bool IsNavigable => HasVisibleFields;

        public bool HasVisibleFields { get; private set; }
        #endregion
        #region Methods
        #region Public Methods
        public bool ContainsField(string fieldName)
        {
            return FieldNames.Contains(fieldName);
        }

        public void RefreshField(string fieldName, int index, object fieldValue)
        {
            // Only the first view with a matching name is refreshed; a name not in the row is
            // ignored.
            foreach (IFieldView child in views)
            {
                if (child.FieldName == fieldName)
                {
                    child.RefreshFieldValue(index, fieldValue);
                    break;
                }
            }
        }

        public void UpdateFieldValue(string fieldName, object fieldValue)
        {
            // Only the first view with a matching name is updated; a name not in the row is
            // ignored.
            foreach (IFieldView child in views)
            {
                if (child.FieldName == fieldName)
                {
                    child.UpdateFieldValue(fieldValue);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns true only when focus was handed to a navigable child. If a child holds focus the
        /// search starts next to it in the given direction; with no focused child it starts at the
        /// first control going forward or the last going back.
        /// </summary>
        public bool NavigateToControl(bool isSkipForward)
        {
            int itemsCount = Controls.Count;
            for (int i = 0; i < itemsCount; i++)
            {
                if (Controls[i].ContainsFocus)
                {
                    // Forward needs a control after the focused one; backward is tried only from
                    // index 2 on, so with the button panel at 0 focus does not step back from the
                    // first field at index 1.
                    if ((isSkipForward && i + 1 < itemsCount) || (!isSkipForward && i > 1))
                    {
                        for (int movingIndex = isSkipForward ? i + 1 : i - 1; (movingIndex >= 0) && (movingIndex < itemsCount);
                             movingIndex = isSkipForward ? movingIndex + 1 : movingIndex - 1)
                        {
                            // Controls that do not implement the navigation interface give null
                            // and are passed over, as are ones that are not navigable.
                            IFieldControlNavigation nav = this.GetNavigationControl(Controls[movingIndex], isSkipForward);
                            if ((nav != null) && nav.IsNavigable)
                            {
                                nav.NavigateToControl(isSkipForward);
                                return true;
                            }
                        }
                    }

                    // The focused child was found but nothing navigable lies beyond it, so false
                    // lets the caller move on past this row.
                    return false;
                }
            }

            //if we got here we couldn't find a child control that has focus.  navigate to a child if possible.
            if (itemsCount > 0) //only navigate if we have something to navigate to
            {
                for (int movingIndex = isSkipForward ? 0 : itemsCount - 1; (movingIndex >= 0) && (movingIndex < itemsCount);
                     movingIndex = isSkipForward ? movingIndex + 1 : movingIndex - 1)
                {
                    IFieldControlNavigation nav = GetNavigationControl(Controls[movingIndex], isSkipForward);
                    if ((nav != null) && nav.IsNavigable)
                    {
                        nav.NavigateToControl(isSkipForward);
                        return true;
                    }
                }
            }

            return false;
        }

        public void ToggleButtons(bool showAdd, bool showDelete, bool showMoveUp, bool showMoveDown)
        {
            try
            {
                SuspendLayout();

                // Each button is shown or hidden independently; hidden buttons drop out of the
                // button panel's flow.
                addRowButton.Visible = showAdd;
                deleteRowButton.Visible = showDelete;
                moveUpButton.Visible = showMoveUp;
                moveDownButton.Visible = showMoveDown;
            }
            finally
            {
                ResumeLayout(false);
            }
        }
        #endregion
        #region ICloneable Members

        /// <summary>
        /// Each view is cloned and a new row is built from the clones; the new row has its own
        /// buttons and event hookups and none of this row's subscribers.
        /// </summary>
        public object Clone()
        {
            List<IFieldView> fieldViews = new List<IFieldView>();
            int i = 0;
            foreach (IFieldView fieldView in views)
            {
                IFieldView cloneView = (fieldView as ICloneable)?.Clone() as IFieldView;
                cloneView.RefreshFieldValue(i++, null);
                fieldViews.Add(cloneView);
            }

            return new FieldViewTableRowControl(fieldViews, theme, presenter);
        }

        #endregion

        public string GetFieldValue(string fieldName)
        {
            try
            {
                // Formats only the first cached value using the matching view's FieldType; an
                // unknown name, a null or empty value array or a failing conversion all give
                // string.Empty.
                return rowFieldValues[fieldName].Select((v) => Helper.ConvertToString(v, views.First(f => f.FieldName == fieldName).FieldType, presenter)).First();
            }
            catch
            {
                return string.Empty;
            }
        }

        public void Validate()
        {
            try
            {
                // Only FieldViewControl children are validated; the button panel fails the type
                // test.
                foreach (Control viewControl in Controls)
                {
                    if (viewControl is FieldViewControl cntrl)
                    {
                        cntrl.Validate();
                    }
                }
            }
            catch { }
        }

        public void UpdateValidationMessage()
        {
            try
            {
                foreach (Control viewControl in Controls)
                {
                    if (viewControl is FieldViewControl cntrl)
                    {
                        cntrl.UpdateValidationMessage();
                    }
                }
            }
            catch { }
        }
        #region Protected overrides
        protected override void OnLayout(LayoutEventArgs levent)
        {
            if (skip)
            {
                // Skip the first layout pass
                this.skip = false;
                return;
            }

            base.OnLayout(levent);
            int top = 0;
            // Aligns the row with its own left margin inside the parent.
            this.Left = this.Margin.Left;
            _ = this.Text;
            Helper.Trace("Begin FVTRC: {0}", this.Text);
            // Visible children are stacked top to bottom at full inner width and hidden ones take
            // no space. Example: width 300, padding 2, child margins 3 gives left 5, width 300 - 6
            // - 4 = 290 and first top 3, and a 20-pixel-high child puts the next top at 26.
            foreach (Control control in Controls)
            {
                if (control.Visible)
                {
                    int newTop = top + control.Margin.Top;
                    int newLeft = control.Margin.Left + this.Padding.Left;
                    int newWidth = this.Width - control.Margin.Size.Width - this.Padding.Size.Width;

                    // SetBounds is called only when position or width differs, which avoids extra
                    // layout work on the children.
                    if (control.Width != newWidth || control.Top != newTop || control.Left != newLeft)
                    {
                        Helper.Trace("Child FVTRC: {0}, W: {1}, Top: {2}, H: {3}", control.Text, newWidth, newTop, control.Height);
                        // Height is left out of BoundsSpecified, so each child keeps its own
                        // height and the 0 has no effect.
                        control.SetBounds(newLeft, newTop, newWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                    }

                    top = newTop + control.Height + control.Margin.Bottom;
                }
            }

            // The row's height becomes the stacked children plus their margins, starting at 0 with
            // no top or bottom padding added.
            if (Height != top)
            {
                Height = top;
            }
            Helper.Trace("End FVTRC: {0}, H: {1}", this.Text, this.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.DrawRectangle(tableBorderPen, 0, 0, Width, Height);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Return moves forward and Shift+Return backward; when no child can take focus the key
            // goes on to the base handler.
            if (keyData == Keys.Return
                || keyData == (Keys.Shift | Keys.Return))
            {
                if (NavigateToControl(keyData == Keys.Return))
                {
                    return true;
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
        }

        #endregion
        #region Private

        private void HandleFieldGotFocus(object sender, FieldEventArgs e)
        {
            FieldGotFocus?.Invoke(this, e);
        }

        private void HandleFieldLostFocus(object sender, FieldEventArgs e)
        {
            FieldLostFocus?.Invoke(this, e);
        }

        private IFieldControlNavigation GetNavigationControl(Control control, bool isSkipForward, bool checkChildren = false)
        {
            // With checkChildren false the control itself must implement the navigation interface.
            if (!checkChildren && (control is IFieldControlNavigation nav))
            {
                return nav;
            }

            if (checkChildren)
            {
                // With checkChildren true the first implementing child is returned, searched from
                // the front going forward or from the back going backward.
                for (int i = 0; i < control.Controls.Count; i++)
                {
                    int childIndex = isSkipForward ? i : (control.Controls.Count - 1) - i;
                    Control childControl = control.Controls[childIndex];
                    if (childControl is IFieldControlNavigation nav2)
                    {
                        return nav2;
                    }
                }
            }

            return null;
        }
        #endregion

        Button CreateButton(Image image, EventHandler clickHandler)
        {
            // A flat, borderless 20×20 button with the image centred, wired to the given click
            // handler.
            Button addRowButton = new Button()
            {
                FlatStyle = FlatStyle.Flat,
                FlatAppearance =
                {
                    BorderSize = 0
                },
                Size = new Size(20, 20),
                Image = image,
                ImageAlign = ContentAlignment.MiddleCenter
            };
            addRowButton.Click += clickHandler;

            return addRowButton;
        }

        void HandleFieldValueChanged(object sender, FieldChangeEventArgs e)
        {
            // Caches the new values before re-raising so handlers calling GetFieldValue see them;
            // a name not yet in the dictionary is added.
            rowFieldValues[e.FieldName] = e.Values;
            FieldValueChanged?.Invoke(this, e);
        }

        private void HandleDeleteRowClick(object sender, EventArgs e)
        {
            // Forwarded with this row as sender; the owner carries out the delete.
            DeleteRowClicked?.Invoke(this, e);
        }

        private void HandleAddRowClick(object sender, EventArgs e)
        {
            AddRowClicked?.Invoke(this, e);
        }
        private void HandleMoveUpClick(object sender, EventArgs e)
        {
            LiftRowClicked?.Invoke(this, e);
        }

        private void HandleMoveDownClick(object sender, EventArgs e)
        {
            DropRowClicked?.Invoke(this, e);
        }

        #endregion

        #region Component Designer generated code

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        }


        #endregion
    }
}
