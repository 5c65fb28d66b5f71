using Obnevio.FieldsViewer.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Views
{
    /// <summary>
    /// Form for managing field values.
    /// </summary>
    public class FieldsCollectionViewer : Panel, IFieldCollectionView
    {
        /// <summary>
        /// Used with ThreadPool to refresh a field. 
        /// </summary>
        private class RefreshFieldStruct
        {
            public string Name;
            public int Index;
            public object FieldValue;
        }

        /// <summary>
        /// Field Name, Field Values
        /// </summary>
        private Dictionary<string, object[]> currentFieldValues;
        private readonly IFieldCollectionPresenter presenter;
        private IFieldViewerTheme theme;
        private IContainer components;

        /// <summary>
        /// Gets or sets the theme to use for this control and any child controls. 
        /// </summary>
        public IFieldViewerTheme Theme
        {
            get
            {
                return theme;
            }
            set
            {
                theme = value;
                if (theme != null)
                {
                    this.BackColor = theme.BackgroundColor;
                }
            }
        }

        /// <summary>
        /// Raised when a field value changes.
        /// </summary>
        public event EventHandler<FieldChangeEventArgs> FieldValueChanged;
        /// <summary>
        /// Raised when a field value loses focus. 
        /// </summary>
        public event EventHandler<FieldEventArgs> FieldLostFocus;
        /// <summary>
        /// Raised when a field value gains focus.
        /// </summary>
        public event EventHandler<FieldEventArgs> FieldGotFocus;

        /// <summary>
        /// Initializes an instance of the FieldCollectionViewer class.
        /// </summary>
        /// <param name="presenter"></param>
        /// <param name="theme"></param>
        public FieldsCollectionViewer(IFieldCollectionPresenter presenter, IFieldViewerTheme theme = null)
        {
            SuspendLayout();
            // used for automation testing
            Helper.SetControlText(this, "FieldsCollectionViewer");

            this.Anchor = AnchorStyles.None;
            this.AutoSize = false;
            this.Dock = DockStyle.None;
            this.DoubleBuffered = true;
            this.Theme = theme;

            // removing margin since parent controls will control the margin,
            // otherwise margin is cumulative.
            this.Margin = new Padding(0);

            this.presenter = presenter;
            presenter.View = this;

            currentFieldValues = new Dictionary<string, object[]>();
            if (Theme != null)
            {
                BackColor = Theme.BackgroundColor;
            }

            ResumeLayout(false);
        }

        /// <summary>
        /// Initialize the view.
        /// </summary>
        public void InitializeView()
        {

            IEnumerable<IFieldModel> fieldModels = presenter.FieldModels;
            try
            {
                SuspendLayout();

                List<IFieldView> fieldViewList = new List<IFieldView>();

                // Clear any existing controls
                try
                {
                    // Counts down because disposing a child removes it from Controls, and counting
                    // up would skip children as indices shift.
                    for (int i = this.Controls.Count; i > 0; --i)
                    {
                        this.Controls[i-1].Visible = false;
                        this.Controls[i-1].Dispose();
                    }
                    this.Controls.Clear();
                }
                catch
                {
                }
                // Cleared before CreateFieldViews because field and table creation refill this
                // cache. Clearing it after that point would drop the new values.
                currentFieldValues.Clear();

                // Create the field views first. This is to determine all the tables needed to create.
                fieldViewList.AddRange(CreateFieldViews(fieldModels, presenter));

                List<Control> controlList = new List<Control>();
                // Go through the field views and create the controls.
                // Create controls specific to tables.
                for (int i = 0; i < fieldViewList.Count; ++i)
                {
                    IFieldView view = fieldViewList[i];

                    // Row id set, then a field in a table.
                    if (view.RowId > 0)
                    {
                        int nextIndex = 0;
                        controlList.Add(CreateTableControl(i, fieldViewList, out nextIndex));
                        i = nextIndex;
                    }
                    else
                    {
                        FieldViewControl control = new FieldViewControl(view, Theme);

                        control.FieldValueChanged += Handle_FieldValueChanged;
                        control.FieldGotFocus += Handle_FieldGotFocus;
                        control.FieldLostFocus += Handle_FieldLostFocus;

                        controlList.Add(control);
                    }
                }

                // OnLayout stacks children in Controls order, so this list order is the
                // top-to-bottom screen order.
                this.Controls.AddRange(controlList.ToArray());

                // update validation
                controlList.ForEach(control =>
                {
                    if ((control is IFieldValidation))
                    {
                        ((IFieldValidation)control).UpdateValidationMessage();
                    }
                });

                // Set the initial field value after all fields have been created.
                foreach ( IFieldView fieldView in fieldViewList)
                {
                    fieldView.InitializeFieldValue();
                }
                                
            }
            finally
            {
                ResumeLayout();
            }
        }

        /// <summary>
        /// Gets the curren value in a dictionary.
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public object[] GetCurrentFieldValue(string fieldName)
        {
            // Unknown names throw. The field name goes into ParamName, not into the message.
            if (!currentFieldValues.ContainsKey(fieldName))
            {
                throw new ArgumentException("Field not found", fieldName);
            }

            // Returns the cached array itself, so changing its elements changes the cache.
            return currentFieldValues[fieldName];
        }

        /// <summary>
        /// Gets the current values of each field.
        /// </summary>
        /// <returns></returns>
        public IDictionary<string, object[]> GetAllFieldValues()
        {
            // A new dictionary, but it shares the cached arrays.
            return new Dictionary<string, object[]>(currentFieldValues);
        }

        /// <summary>
        /// Updates each field with the corresponding value.
        /// NOTE: the dictionary object parameter is either Type of string, string[], FieldValue, FieldValue[].  If user sets the parameters incorrect it could result in an exception.
        /// </summary>
        /// <param name="fieldValues"></param>
        /// <remarks>Exceptions are not quietly handled</remarks>
        public void UpdateFields(IDictionary<string, object> fieldValues)
        {
            // Each key goes to the first control containing it. Keys no control contains are
            // ignored, and the cache is only updated for keys that are already cached.
            foreach (KeyValuePair<string, object> kvp in fieldValues)
            {
                // foreach casts each child to IFieldControl, so every child must implement it or
                // InvalidCastException is thrown.
                foreach (IFieldControl control in this.Controls)
                {
                    if (control == null)
                        continue;

                    if (control.ContainsField(kvp.Key))
                    {
                        // Need to update the cache.
                        SetCurrentFieldValue(kvp.Key, kvp.Value is object[] ? Helper.CloneArray((object[])kvp.Value) : new object[] { kvp.Value }, false);

                        // Update the field value.
                        control.UpdateFieldValue(kvp.Key, kvp.Value);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes a field value.
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="fieldIndex"></param>
        /// <param name="fieldValue"></param>
        public void RefreshField(string fieldName, int fieldIndex, object fieldValue = null)
        {
            // Returns at once and the refresh runs later on the UI thread. Refreshes queued back
            // to back are not guaranteed to run in queue order.
            ThreadPool.QueueUserWorkItem(new WaitCallback(RefreshFieldThread), new RefreshFieldStruct() { Name = fieldName, Index = fieldIndex, FieldValue = fieldValue });
        }

        /// <summary>
        /// Sets the field to gain focus.
        /// </summary>
        /// <param name="fieldName"></param>
        public void SetFocus(string fieldName)
        {
            try
            {
                // Only the first matching control is focused. Unknown names and any exception
                // leave focus unchanged.
                foreach(Control ctrl in this.Controls)
                {
                    if (ctrl is FieldViewControl)
                    {
                        FieldViewControl viewCtrl = ctrl as FieldViewControl;
                        if (viewCtrl.FieldName != fieldName)
                            continue;

                        viewCtrl.NavigateToControl(true);
                        break;
                    }
                    else if (ctrl is FieldViewTableControl)
                    {
                        FieldViewTableControl tbCtrl = ctrl as FieldViewTableControl;
                        if (tbCtrl.SelectField(fieldName))
                        {
                            break;
                        }
                    }
                }

            }
            catch { }
        }

        /// <summary>
        /// The position and Size of each control is determined
        /// </summary>
        /// <param name="levent"></param>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            int y = 0;

            Helper.Trace("Begin FieldsCollectionViewer: Bounds: {0}, New Left: {1}", Bounds.ToString(), Margin.Left);
            // Left is reset to this panel's own left margin on every layout, so horizontal
            // position comes only from Margin.
            this.Left = Margin.Left;
            foreach (Control control in Controls)
            {
                if (control.Visible == false)
                    continue;

                int topPos = y + control.Margin.Top;
                int leftPos = control.Margin.Left + this.Padding.Left;

                // Always reserves a vertical scrollbar's width. For example, Width 500, child
                // margins 3+3, padding 0 and a 17 px scrollbar give 477.
                int controlWidth = Width - control.Margin.Size.Width - this.Padding.Size.Width - SystemInformation.VerticalScrollBarWidth;
                if (control.Width != controlWidth || control.Top != topPos || control.Left != leftPos)
                {
                    Helper.Trace("Child FieldsCollectionViewer: {0}, Bounds: {1}", control.Text, new Rectangle(leftPos, topPos, controlWidth, control.Height).ToString());
                    // Height is passed as 0 but excluded from BoundsSpecified, so the child keeps
                    // its own height.
                    control.SetBounds(leftPos, topPos, controlWidth, 0,
                        BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                }

                // Next top is this child's bottom plus its bottom margin: top 10, height 26 and
                // bottom margin 3 give y = 39.
                y = topPos + control.Height + control.Margin.Bottom;
            }

            Helper.Trace("End FieldsCollectionViewer: Old Height: {0}, New Height: {1}", Height, y);
            // The panel's height always becomes the sum of its visible children, so the panel
            // grows and shrinks with its content.
            if (y != Height)
            {
                Height = y;
            }

            base.OnLayout(levent);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter moves forward and Shift+Enter moves back. Returning true consumes the key;
            // other modifier combinations fall through.
            if (keyData == Keys.Return || keyData == (Keys.Shift | Keys.Return))
            {
                NavigateToControl(keyData == Keys.Return ? true : false);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Gets the preferred size of the control (used to size). 
        /// </summary>
        /// <param name="proposedSize"></param>
        /// <returns></returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // Ignores proposedSize and reports the current display area.
            return DisplayRectangle.Size;
        }

        private void Handle_FieldLostFocus(object sender, FieldEventArgs e)
        {
            if(FieldLostFocus != null)
            {
                FieldLostFocus(sender, e);
            }
        }

        private void Handle_FieldGotFocus(object sender, FieldEventArgs e)
        {
            if (FieldGotFocus != null)
            {
                FieldGotFocus(sender, e);
            }
        }

        /// <summary>
        /// Creates the list of field views only, tables or field groups are not created, only used to group the fields. 
        /// </summary>
        /// <param name="fieldModels"></param>
        /// <param name="presenter"></param>
        /// <returns></returns>
        private IEnumerable<IFieldView> CreateFieldViews(IEnumerable<IFieldModel> fieldModels, IFieldCollectionPresenter presenter)
        {
            List<IFieldView> list = new List<IFieldView>();

            // Keys are start indices of table runs and values are their inclusive end indices, as
            // used below.
            IDictionary<int, int> table = Helper.FindGroupIndices(fieldModels.Select((fm) => fm.GroupId));

            // fieldModels is re-enumerated by each Count and ElementAt call, so it must yield the
            // same sequence every time.
            for (int i = 0; i < fieldModels.Count(); ++i)
            {
                IFieldModel fm = fieldModels.ElementAt(i);
                if (table.ContainsKey(i))
                {
                    int end = table[i];

                    list.AddRange(CreateTableFieldViews(fieldModels, i, end, presenter));
                    i = end;
                    continue;
                }

                list.Add(CreateNewField(fm, presenter));
            }

            return list;
        }

        /// <summary>
        /// Creates a list of field views that belong in a table.  
        /// </summary>
        /// <param name="fieldModels"></param>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <param name="presenter"></param>
        /// <returns></returns>
        private IEnumerable<IFieldView> CreateTableFieldViews(IEnumerable<IFieldModel> fieldModels, int startIndex, int endIndex, IFieldCollectionPresenter presenter)
        {
            // Turns column-wise models into rows: a field with N values yields N single-value
            // views, and row j holds value j of every field. For example, A = [a1, a2] and B =
            // [b1] give row 0: A(a1), B(b1) and row 1: A(a2), B("").
            List<IFieldView> list = new List<IFieldView>();

            // row index, FieldView
            Dictionary<int, List<IFieldView>> tableRows = new Dictionary<int, List<IFieldView>>();

            // Field Name, Values - used to set current field values.
            Dictionary<string, List<object>> setFormFields = null;

            // row count
            int fieldCount = 0;
            for (int i = startIndex; i <= endIndex; ++i)
            {
                IFieldModel fm = fieldModels.ElementAt(i);
                if (fm.FieldValues.Length > fieldCount)
                {
                    fieldCount = fm.FieldValues.Length;
                }
            }

            setFormFields = new Dictionary<string, List<object>>();

            for (int i = startIndex; i <= endIndex; ++i)
            {
                IFieldModel fm = fieldModels.ElementAt(i);

                int rowIndex = 0;
                // Runs fieldCount times for every field, because fieldCount is never less than any
                // field's own length.
                for (int j = 0; j < fm.FieldValues.Length || j < fieldCount; ++j)
                {
                    object value = null;
                    // Fields that do not have a value - fill in with empty values. 
                    if (j < fm.FieldValues.Length)
                    {
                        value = fm.FieldValues[j];
                    }
                    else
                    {
                        // Fill in with empty string since currently null is not handled properly.
                        value = string.Empty;
                    }

                    // Must be list of fields separated by rows. 
                    if (!tableRows.ContainsKey(rowIndex))
                    {
                        // Row Index, List of model for the row. 
                        tableRows.Add(rowIndex, new List<IFieldView>());
                    }

                    IFieldModel fieldModel = fm.Clone() as IFieldModel;
                    fieldModel.FieldValues = new object[] { value };
                    IFieldView fieldView = FieldViewCreator.CreateFieldView(fieldModel, presenter);
                    tableRows[rowIndex].Add(fieldView);

                    fieldView.InitialIndex = j;
                    fieldView.InitialValue = null;
                    if (j == 0)
                    {
                        // A field's list is created on its first row. A FieldName repeated within
                        // one run makes Add throw ArgumentException.
                        setFormFields.Add(fm.FieldName, new List<object>());
                    }

                    setFormFields[fm.FieldName].Add(value);

                    rowIndex++;
                }
            }

            // Set the row end marker
            for (int i = 0; i < tableRows.Count; ++i)
            {
                int lastIndex = tableRows[i].Count - 1;

                tableRows[i][0].IsRowStart = true;
                tableRows[i][lastIndex].IsRowEnd = true;

                list.AddRange(tableRows[i]);
            }

            // Set the current field values.
            foreach (KeyValuePair<string, List<object>> kv in setFormFields)
            {
                // The cache gets the padded arrays, so in the example above B is cached as [b1,
                // ""].
                SetCurrentFieldValue(kv.Key, kv.Value.ToArray());       
            }

            return list;
        }

        /// <summary>
        /// Creates a table control.
        /// </summary>
        /// <param name="i"></param>
        /// <param name="fieldViews"></param>
        /// <param name="nextIndex"></param>
        /// <returns></returns>
        private FieldViewTableControl CreateTableControl(int i, IList<IFieldView> fieldViews, out int nextIndex)
        {
            List<IFieldView> rowList = new List<IFieldView>();
            List<FieldViewTableRowControl> controlList = new List<FieldViewTableRowControl>();

            int rowId = 0;
            nextIndex = i;

            string label = string.Empty;

            for (int j = i; j < fieldViews.Count; ++j)
            {
                IFieldView view = fieldViews[j];

                // The label comes from the first view in the run with a non-empty GroupName.
                if (string.IsNullOrEmpty(label))
                {
                    label = view.GroupName;
                }

                // Collect all the field views for a given row.
                if (rowId == 0)
                {
                    rowId = view.RowId;
                }
                else if (rowId != view.RowId)
                {
                    // j-1 so that the caller's ++i lands on j, the first view of the next group.
                    nextIndex = j-1;
                    break;
                }

                // Add field view to the row list.
                rowList.Add(view);

                // row complete. Add the row controls to the control list.
                if (view.IsRowEnd)
                {
                    FieldViewTableRowControl fvtr = new FieldViewTableRowControl(rowList, Theme, presenter);
                    nextIndex = j; 
                    controlList.Add(fvtr);
                    rowList.Clear();
                }
            }

            FieldViewTableControl table = new FieldViewTableControl(Theme, controlList, label);
            table.FieldGotFocus += Handle_FieldGotFocus;
            table.FieldLostFocus += Handle_FieldLostFocus;
            table.FieldValueChanged += Handle_FieldValueChanged;
            return table;
        }

        /// <summary>
        /// Updates the current value. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Handle_FieldValueChanged(object sender, FieldChangeEventArgs e)
        {
            try
            {
                bool valueChanged = false;

                if (currentFieldValues.ContainsKey(e.FieldName))
                {
                    // The outward event is raised only when IsEqual reports a real change, and a
                    // clone is stored so the sender's array stays separate. Exceptions, including
                    // those thrown by subscribers, are swallowed.
                    if (IsEqual(currentFieldValues[e.FieldName], e.Values) == false)
                    {
                        valueChanged = true;
                        SetCurrentFieldValue(e.FieldName, Helper.CloneArray(e.Values));
                    }
                }
                else
                {
                    SetCurrentFieldValue(e.FieldName, Helper.CloneArray(e.Values));
                    valueChanged = true;
                }

                if (valueChanged && FieldValueChanged != null)
                {
                    FieldValueChanged(this, e);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Null, [], [null] and [""] all count as empty and equal to each other. Otherwise arrays
        /// compare element by element with Equals, so array elements match only by Equals, not by
        /// contents.
        /// </summary>
        private bool IsEqual(object[] oldValue, object[] newValue)
        {
            bool result = true;

            bool oldEmpty = IsEmpty(oldValue);
            bool newEmpty = IsEmpty(newValue);

            if (oldEmpty && newEmpty)
            {
                return true;
            }

            if (oldEmpty && !newEmpty || !oldEmpty && newEmpty)
            {
                return false;
            }

            if (newValue.Length != oldValue.Length)
            {
                result = false;
            }
            else
            {
                result = true;

                int numObjs = oldValue.Length;

                for (int i = 0; i < numObjs & result; i++)
                {
                    object value1 = oldValue.GetValue(i);
                    object value2 = newValue.GetValue(i);

                    if (value1 == null)
                    {
                        if (value2 != null)
                        {
                            result = false;
                        }
                    }
                    else if (value2 != null)
                    {
                        result &= value1.Equals(value2);
                    }
                    else
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        private bool IsEmpty(object[] value)
        {
            if (value == null)
            {
                return true;
            }

            Array emptyCheck = (Array)value;
            // Empty means null, zero length, or a single element that is null or "". [null, null]
            // and [" "] are not empty.
            if (emptyCheck.Length == 0 || (emptyCheck.Length == 1 && emptyCheck.GetValue(0) == null) || (emptyCheck.Length == 1 && emptyCheck.GetValue(0) is string && (string)emptyCheck.GetValue(0) == string.Empty))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Navigates the contained controls towards the set forward or backward direction.
        /// </summary>
        /// <param name="isSkipForward"></param>
        private void NavigateToControl(bool isSkipForward)
        {
            // Finds the child that contains focus. A table gets the first chance to move
            // within itself; otherwise focus goes to the nearest navigable sibling in that
            // direction. At either end, or with no navigable sibling, focus stays put.
            int count = Controls.Count;
            //first check if control is in multivalue field
            for (int i = 0; i < count; ++i)
            {
                Control currentControl = Controls[i];
                if (currentControl.ContainsFocus)
                {
                    if (currentControl is FieldViewTableControl)
                    {
                        IFieldControlNavigation svc = currentControl as IFieldControlNavigation;
                        if(svc.IsNavigable && svc.NavigateToControl(isSkipForward))
                        {
                            return;
                        }
                    }
                    if(isSkipForward && i + 1 < Controls.Count ||
                        !isSkipForward && i - 1 >= 0)
                    {
                        int index = isSkipForward ? i + 1 : i - 1;
                        while(index >= 0 && index < Controls.Count)
                        {
                            // Every child passed over must implement IFieldControlNavigation,
                            // because the as-cast result is used without a null check.
                            IFieldControlNavigation nextControl = Controls[index] as IFieldControlNavigation;
                            if(nextControl.IsNavigable)
                            {
                                nextControl.NavigateToControl(isSkipForward);
                                return;
                            }
                            index = isSkipForward ? index + 1 : index - 1;
                        }

                    }
                    return;
                }
            }

        }

        /// <summary>
        /// Update the current values dictionary cache.
        /// </summary>
        /// <param name="fm"></param>
        /// <param name="presenter"></param>
        /// <returns></returns>
        private IFieldView CreateNewField(IFieldModel fm, IFieldCollectionPresenter presenter)
        {
            // Cached before the view is created, so the field has a cache entry even when
            // CreateFieldView returns null.
            SetCurrentFieldValue(fm.FieldName, Helper.CloneArray(fm.FieldValues));

            IFieldView view = FieldViewCreator.CreateFieldView(fm, presenter);
            if (view == null)
            {
                return null;
            }
            if(fm.IsList == true)
            {
                object valueObj = null;
                int index = 0;

                // A multi-valued list gets the cached array itself with index -1. A single-valued
                // list gets its values joined into one string with index 0.
                if (fm.IsMultiValued)
                {
                    valueObj = currentFieldValues[fm.FieldName];
                    index = -1;
                }
                else
                {
                    valueObj = Helper.ConvertToString(currentFieldValues[fm.FieldName]);
                }

                view.InitialIndex = index;
                view.InitialValue = valueObj;
            }
            return view;
        }

        /// <summary>
        /// Refreshes the field in a background thread.
        /// </summary>
        /// <param name="state"></param>
        private void RefreshFieldThread(Object state)
        {
            try
            {
                RefreshFieldStruct refreshField = (state as RefreshFieldStruct);
                string name = refreshField.Name;
                int fieldIndex = refreshField.Index;

                // Invoked because it is running in a background thread.
                if (InvokeRequired)
                {
                    // The first call runs on a pool thread and waits in Invoke while this method
                    // runs again on the UI thread, where InvokeRequired is false. Exceptions are
                    // swallowed.
                    Invoke(new Action<Object>(RefreshFieldThread), new Object[] { state });
                }
                else
                {
                    foreach (IFieldControl control in this.Controls)
                    {
                        if (control == null)
                            continue;

                        if (control.ContainsField(name))
                        {
                            control.RefreshField(name, fieldIndex, refreshField.FieldValue);
                            break;
                        }
                    }

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets the value in dictionary. 
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="valArray"></param>
        /// <param name="addIfNotExist"></param>
        private void SetCurrentFieldValue(string fieldName, object[] valArray, bool addIfNotExist = true)
        {
            // Stores the array reference as given; callers clone beforehand. With addIfNotExist
            // false, names not already cached are dropped.
            if (currentFieldValues.ContainsKey(fieldName))
            {
                currentFieldValues[fieldName] = valArray;
            }
            else
            {
                if (addIfNotExist)
                {
                    currentFieldValues.Add(fieldName, valArray);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }
    }
}
