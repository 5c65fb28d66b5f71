/*
 * Edits the values of one field in an edit panel, showing one editor per value in a flow layout
 * panel and, for multi-valued fields, a trailing blank editor that becomes a new value once the
 * user types into it. Values travel two ways: a ValueChanged event runs UpdateField, which grows
 * or shrinks the editor list to match the new object[] and pushes each element into its editor,
 * while leaving the control or deleting an editor reads the editors back through GetFieldValues
 * into Value. After either direction, UpdateValidation shows errors per editor, or one joined
 * message when no validator is set, and reports to the current item's designer. The editor kind is
 * chosen from the field type, and Enter and Shift+Enter move focus between the editors before
 * passing it on to the next property.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio.UI.Properties;
using System.ComponentModel;
using System.Text;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Hosts the editors for one FieldProperties; fieldControls and newValueControl are both
    /// children of flowLayoutPanel1, with newValueControl kept last so that value order and focus
    /// order follow panel order.
    /// </summary>
    [Obsolete]
    public class FieldEditControl : EditPanelControlBase, ICustomSelectionFocus
    {
        /// <summary>
        /// Field being edited; it is read when building editors and the tool tip, and it stays null
        /// only when the parameterless constructor is used.
        /// </summary>
        private readonly FieldProperties field;
        /// <summary>
        /// Optional; when null, UpdateValidation falls back to field.ValidationErrors instead of
        /// per-editor messages.
        /// </summary>
        private readonly IFieldValidator validator;
        /// <summary>
        /// Trailing blank editor of a multi-valued field. It sits in flowLayoutPanel1 but not in
        /// fieldControls, so its content is not part of Value until TransferNewValueControl moves
        /// it into the list.
        /// </summary>
        private FieldEditControlContainer newValueControl;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        /// <summary>
        /// Editors that hold the current values, in the same order as the elements of Value;
        /// GetFieldValues and UpdateField both rely on that order.
        /// </summary>
        private readonly List<FieldEditControlContainer> fieldControls = new List<FieldEditControlContainer>();

        /// <summary>
        /// Leaves field null, so UpdateField and CreateFieldControl, which read field.Type, need
        /// one of the other constructors.
        /// </summary>
        public FieldEditControl()
        {
            InitializeComponent();
        }

        public FieldEditControl(FieldProperties field)
        {
            InitializeComponent();
            this.field = field;
            // No editors exist yet, so this sets Value to an empty array and validates it; the
            // tool tip is skipped because there is no parent EditPanel yet.
            UpdateFieldValues();
        }

        public FieldEditControl(FieldProperties field, IFieldValidator validator)
        {
            InitializeComponent();
            this.field = field;
            this.validator = validator;
            // As above, but validation goes through validator and can mark single editors.
            UpdateFieldValues();
        }

        /// <summary>
        /// Builds the bare editor for one value from field.Type: a token combo box filled with
        /// field.ListValues for autocomplete strings, a number field, a data field for blobs, and
        /// for every other type a masked field limited by field.Size and field.Regex. Each is sized
        /// to the control width less the 6-pixel padding used throughout this class. Callers wrap
        /// the result in a FieldEditControlContainer; a derived control can override this to supply
        /// other editors.
        /// </summary>
        protected virtual Control CreateFieldControl()
        {
            // We want to use different controls for user interface. Begin by checking the FieldType.
            if (field.Type == FieldType.AutocompleteString)
            {
                TokenComboBox cbo = new TokenComboBox();
                cbo.SetItems(field.ListValues);
                cbo.Dock = DockStyle.Fill;
                cbo.AutoSize = true;
                cbo.Width = Width - 6; // Subtract the padding.
                cbo.Enabled = true;
                return cbo;
            }
            else if (field.Type == FieldType.Number)
            {
                Control fieldCtl = new LfNumberField();
                fieldCtl.Width = Width - 6; // Subtract the padding.
                fieldCtl.Dock = DockStyle.Fill;
                fieldCtl.AutoSize = true;
                return fieldCtl;
            }
            else if (field.Type == FieldType.Blob)
            {
                return new LfDataField()
                {
                    Dock = DockStyle.Fill,
                    AutoSize = true,
                    Width = Width - 6,
                };
            }
            else
            {
                return new LfMaskedField()
                {
                    Dock = DockStyle.Fill,
                    Width = Width - 6, // Subtract the padding.
                    FieldSize = field.Size,
                    FieldType = field.Type,
                    AutoSize = true,
                    RegEx = field.Regex,
                    ReadOnly = false,
                };
            }
        }

        /// <summary>
        /// The panel edits this control directly, so it is its own hosted control.
        /// </summary>
        public override Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Runs when Value changes: rebuilds the editors to show the new array, revalidates it, and
        /// marks the current storage item modified only when HasValueChanged finds a real
        /// difference. A Value that is not an object[] reaches UpdateField as null and is shown as
        /// one empty placeholder.
        /// </summary>
        private void HandleValueChanged(object sender, Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            // Validate the field.
            object[] val = Value as object[];
            UpdateField(val);
            UpdateValidation((object[])this.Value);

            // Mark the item as modified.
            IStorageItem item = BPManager.Instance.CurrentItem as IStorageItem;
            if (item != null)
            {
                // Placeholder-only changes, such as null to [""], do not mark the item.
                if (this.HasValueChanged(e.OldValue, e.NewValue))
                {
                    // Mark as modified.
                    item.MarkModified();
                }
            }
        }

        /// <summary>
        /// Returns true when the two values differ, treating null, "", empty arrays and one-element
        /// arrays holding null or "" as all equal. Arrays are compared element by element:
        /// value-type elements with object.Equals, reference elements with the old element's
        /// Equals, and a value/reference mix or a null old element counts as different. Example:
        /// old null and new [""] are both empty, so false; old ["a"] and new ["a","b"] differ in
        /// length, so true.
        /// </summary>
        private bool HasValueChanged(object oldValue, object newValue)
        {
            bool retVal;
            bool oldIsEmpty = IsEmpty(oldValue);
            bool newIsEmpty = IsEmpty(newValue);
            if (oldIsEmpty && newIsEmpty)
            {
                // Treat as equal.
                return false;
            }
            else if (oldIsEmpty && !newIsEmpty || !oldIsEmpty && newIsEmpty)
            {
                // Treat as inequal.
                return true;
            }

            // retVal means equal here and is inverted on return.
            if (newValue is ValueType)
            {
                retVal = object.Equals(newValue, oldValue);
            }
            else if (newValue is Array && oldValue is Array)
            {
                if (((Array)newValue).Length != ((Array)oldValue).Length) retVal = false;
                else
                {
                    retVal = true;
                    for (int i = 0, n = ((Array)oldValue).Length; i < n && retVal; i++)
                    {
                        object oldElement = ((Array)oldValue).GetValue(i);
                        object newElement = ((Array)newValue).GetValue(i);
                        if (oldElement is ValueType && newElement is ValueType)
                        {
                            retVal = object.Equals(oldElement, newElement);
                        }
                        else if (!(oldElement is ValueType) && !(newElement is ValueType) && oldElement != null)
                        {
                            retVal = oldElement.Equals(newElement);
                        }
                        else
                        {
                            retVal = false;
                        }
                    }
                }
            }
            else
            {
                if (oldValue != null) retVal = oldValue.Equals(newValue);
                else retVal = oldValue == newValue;
            }
            return !retVal;
        }

        /// <summary>
        /// Empty means null, "", a zero-length array, or a one-element array whose element is null
        /// or ""; so [""] and [null] count as empty but ["", ""] does not.
        /// </summary>
        private bool IsEmpty(object val)
        {
            if (val == null || val is string strVal && strVal == string.Empty)
            {
                return true;
            }
            else if (val is Array arr)
            {
                if (arr.Length == 0 || arr.Length == 1 && arr.GetValue(0) == null
                    || arr.Length == 1 && arr.GetValue(0) is string arrStrVal && arrStrVal == string.Empty)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Brings the editors in line with values. An absent or empty array becomes one
        /// placeholder, "" for most types and byte 0 for blobs, which IsSingleEmptyValue recognizes
        /// so that a multi-valued field with no editors gets none. Multi-valued fields then add or
        /// drop editors at the end until the count matches; single-valued fields create their one
        /// editor once and keep it. Layout is suspended throughout and Height recalculated
        /// afterwards, even if an editor throws.
        /// </summary>
        private void UpdateField(object[] values)
        {
            // Token lists are offered for every current item except a Document.
            bool showTokenList = !(BPManager.Instance.CurrentItem is Document);
            flowLayoutPanel1.SuspendLayout();
            try
            {
                if (field.Type != FieldType.Blob)
                {
                    if (values == null || values.Length == 0)
                    {
                        values = new object[] { string.Empty };
                    }
                }
                else
                {
                    if (values == null || values.Length == 0)
                    {
                        values = new object[] { (byte)0 };
                    }
                }

                if (field.IsMultiValued)
                {
                    if (newValueControl != null)
                    {
                        // Taken out now and re-added after any new editors, so it stays below
                        // them.
                        flowLayoutPanel1.Controls.Remove(newValueControl);
                    }
                    bool singleEmptyValue = IsSingleEmptyValue(values);

                    // With no editors and only the placeholder, no editor is made, so the field
                    // shows just the blank new-value editor.
                    if (!(fieldControls.Count == 0 && singleEmptyValue))
                    {
                        // New editors are appended, so existing ones keep their positions and
                        // values map by index.
                        if (fieldControls.Count < values.Length)
                        {
                            while (fieldControls.Count < values.Length)
                            {
                                // Create a field control.
                                Control newCtl = CreateFieldControl();

                                // Create a field edit control.
                                FieldEditControlContainer ctl = new FieldEditControlContainer
                                {
                                    EditControl = newCtl
                                };
                                ctl.TokenControl.ShowTokenList = showTokenList;
                                ctl.TokenControl.ShowingMenu += TokenControl_ShowingMenu;
                                ctl.DeleteButtonClicked += container_DeleteButtonClicked;
                                if (ctl.EditControl is IFieldControl fieldCtrl)
                                {
                                    fieldCtrl.ValidateData -= fieldCtl_ValidateData;
                                }
                                ctl.Width = Width - 6; // Subtract the padding.
                                fieldControls.Add(ctl);
                                flowLayoutPanel1.Controls.Add(ctl);
                                // Always true here, since this branch runs only for multi-valued
                                // fields.
                                ctl.DeleteButtonVisible = field.IsMultiValued;
                            }
                        }
                        else if (fieldControls.Count > values.Length)
                        {
                            // Editors are removed from the end, dropping the trailing values
                            // first.
                            while (fieldControls.Count > values.Length)
                            {
                                FieldEditControlContainer ctl = fieldControls[fieldControls.Count - 1];
                                if (ctl.EditControl is IFieldControl fieldCtrl)
                                {
                                    fieldCtrl.ValidateData -= fieldCtl_ValidateData;
                                }
                                fieldControls.RemoveAt(fieldControls.Count - 1);
                                flowLayoutPanel1.Controls.Remove(ctl);
                            }
                        }
                    }

                    // Created on the first pass; on later passes the existing blank editor is
                    // re-added at the end.
                    if ((newValueControl == null))
                    {
                        AddNewValueControl(showTokenList);
                    }
                    else if ((newValueControl != null))
                    {
                        flowLayoutPanel1.Controls.Add(newValueControl);
                    }
                }
                else
                {
                    // A single-valued field keeps one editor for its lifetime; if values holds
                    // several elements, only values[0] is shown.
                    if (fieldControls.Count == 0)
                    {
                        Control newCtl = CreateFieldControl();

                        FieldEditControlContainer ctl = new FieldEditControlContainer();
                        ctl.TokenControl.ShowingMenu += TokenControl_ShowingMenu;
                        ctl.EditControl = newCtl;
                        ctl.TokenControl.ShowTokenList = showTokenList;
                        ctl.Width = Width - 6; // Subtract the padding.
                        fieldControls.Add(ctl);
                        flowLayoutPanel1.Controls.Add(ctl);
                    }
                }

                int i = 0;
                // Walks panel children in panel order, skipping newValueControl, and assigns
                // values by index; every panel child must be a FieldEditControlContainer for the
                // Cast to succeed. In the multi-valued case the counts already match after
                // resizing.
                foreach (FieldEditControlContainer fieldContainer in flowLayoutPanel1.Controls.Cast<FieldEditControlContainer>().Where(fieldContainer => fieldControls.Contains(fieldContainer)))
                {
                    UpdateFieldValue(values[i++], fieldContainer.EditControl);
                }
            }
            finally
            {
                flowLayoutPanel1.ResumeLayout();
                // Height follows the lowest child, so it grows and shrinks with the editor count.
                Height = CalcHeight();
            }
        }

        /// <summary>
        /// Fills the token menu of the editor about to show it: tokens from the current session
        /// and, when the current item is document properties whose parent is a document class, that
        /// class's own tokens and those available from its identifications and image processes. If
        /// the session does not support tokens, the menu gets an empty list.
        /// </summary>
        private static void TokenControl_ShowingMenu(object sender, CancelEventArgs e)
        {
            ControlWithTokens control = sender as ControlWithTokens;

            List<ControlWithTokens.TokenListMenuItem> tokenList = new List<ControlWithTokens.TokenListMenuItem>();

            if (BPManager.Instance.CurrentSession is ComponentModel.ISupportTokens supportsTokens)
            {
                foreach (Token token in supportsTokens.GetTokens())
                {
                    tokenList.Add(new ControlWithTokens.TokenListMenuItem(token.DisplayName, token.Name));
                }

                if (BPManager.Instance.CurrentItem is BPDocumentProperties documentProperties
                    && ((ISessionItem)documentProperties).Parent is DocumentClass docClass)
                {
                    foreach (Token token in ((ComponentModel.ISupportTokens)docClass).GetTokens())
                    {
                        tokenList.Add(new ControlWithTokens.TokenListMenuItem(token.DisplayName, token.Name));
                    }

                    foreach (Token token in docClass.Identifications.GetAvailableTokens(null))
                    {
                        tokenList.Add(new ControlWithTokens.TokenListMenuItem(token.DisplayName, token.Name));
                    }
                    foreach (Token token in docClass.ImageProcesses.GetAvailableTokens(null))
                    {
                        tokenList.Add(new ControlWithTokens.TokenListMenuItem(token.DisplayName, token.Name));
                    }
                }
            }

            if (control != null)
            {
                control.MenuTokenList = tokenList;
            }
        }

        /// <summary>
        /// True for the placeholders UpdateField inserts: a single byte 0 or a single "". The
        /// element must be a byte or a string, otherwise the string cast throws; a single null
        /// returns false, since the cast yields null, which is not equal to "".
        /// </summary>
        private static bool IsSingleEmptyValue(object[] values)
        {
            if (values != null && values.Length == 1)
            {
                if(values[0] is byte)
                {
                    return (byte)values[0] == 0;
                }
                else
                {
                    return (string)values[0] == string.Empty;
                }
            }
            return false;
        }

        /// <summary>
        /// Turns the current blank editor, if any, into a value editor and appends a fresh blank
        /// one holding field.DefaultValue. The fresh editor's UserEnteredData is hooked so that the
        /// first input in it repeats this step, which is how a multi-valued field grows one value
        /// at a time. The parent layout is resumed only when this call suspended it, so a call made
        /// while it is already suspended leaves it suspended.
        /// </summary>
        private void AddNewValueControl(bool showTokenList)
        {
            bool suspendLayout = SuspendParentLayout();

            // If there is already a new value control, transfer it.
            if (newValueControl != null)
            {
                TransferNewValueControl();
            }

            newValueControl = InternalCreateFieldControl();
            newValueControl.TokenControl.ShowTokenList = showTokenList;
            newValueControl.Width = Width - 6; // Subtract the padding.
            UpdateFieldValue(this.field.DefaultValue, newValueControl.EditControl);
            flowLayoutPanel1.Controls.Add(newValueControl);

            if (newValueControl.EditControl is IFieldControl fieldCtrl)
            {
                fieldCtrl.UserEnteredData += fieldCtl_UserEnteredData;
            }

            // Update height.
            Height = CalcHeight();

            if (suspendLayout)
            {
                ResumeParentLayout();
            }
        }

        /// <summary>
        /// Reverses TransferNewValueControl for one editor: hides its delete button, hooks
        /// UserEnteredData and takes it out of fieldControls. It leaves newValueControl unchanged.
        /// </summary>
        private void AttachNewValueControl(FieldEditControlContainer ctl)
        {
            ctl.DeleteButtonVisible = false;
            if (ctl.EditControl is IFieldControl fieldCtrl)
            {
                fieldCtrl.UserEnteredData += fieldCtl_UserEnteredData;
            }
            fieldControls.Remove(ctl);
        }

        /// <summary>
        /// Suspends the surrounding PropertyEditPanelContainer and returns true only when this call
        /// did the suspending; callers pass that flag on to decide whether to call
        /// ResumeParentLayout. Returns false when not hosted in an EditPanel with such a container.
        /// </summary>
        private bool SuspendParentLayout()
        {
            EditPanel editPanel = Parent as EditPanel;
            PropertyEditPanelContainer container = null;
            if (editPanel != null)
            {
                container = editPanel.EditPanelContainer as PropertyEditPanelContainer;
            }
            if (container != null && !container.IsLayoutSuspended)
            {
                container.RequestSuspendLayout();
                container.ShowHideyScreen(true, false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resumes and relays out the container, then asks the service provider's IServicePerformer
        /// to perform "Refresh". Does nothing when the control is not hosted in a
        /// PropertyEditPanelContainer.
        /// </summary>
        private void ResumeParentLayout()
        {
            EditPanel editPanel = Parent as EditPanel;
            PropertyEditPanelContainer container = null;
            if (editPanel != null)
            {
                container = editPanel.EditPanelContainer as PropertyEditPanelContainer;
            }
            if (container != null)
            {
                container.RequestResumeLayout();
                container.RequestLayoutUpdate();
                if (Provider != null)
                {
                    IServicePerformer performer = (IServicePerformer)Provider.GetService(typeof(IServicePerformer));
                    if (performer != null)
                        performer.PerformService("Refresh");
                }
            }
        }

        /// <summary>
        /// Wraps a new editor in a container with token-menu and delete handlers. ValidateData is
        /// hooked only for multi-valued fields, so leaving such an editor revalidates the whole
        /// list.
        /// </summary>
        private FieldEditControlContainer InternalCreateFieldControl()
        {
            Control fieldControl = CreateFieldControl();

            bool showTokenList = !(BPManager.Instance.CurrentItem is Document);

            if (field.IsMultiValued)
            {
                // Hook up the event for validate data.
                if (fieldControl is IFieldControl fieldCtrl)
                {
                    fieldCtrl.ValidateData += new EventHandler(fieldCtl_ValidateData);
                }
            }

            FieldEditControlContainer fieldContainer = new FieldEditControlContainer
            {
                TokenControl = { ShowTokenList = showTokenList }
            };
            fieldContainer.TokenControl.ShowingMenu += TokenControl_ShowingMenu;
            fieldContainer.DeleteButtonClicked += container_DeleteButtonClicked;
            fieldContainer.EditControl = fieldControl;
            return fieldContainer;
        }

        /// <summary>
        /// Removes the clicked editor from both panel and list and unhooks it, then rereads the
        /// remaining editors into Value, so the deleted value drops out. Example: values
        /// ["a","b","c"] with "b" deleted become ["a","c"].
        /// </summary>
        private void container_DeleteButtonClicked(object sender, EventArgs e)
        {
            bool layoutSuspended = SuspendParentLayout();

            flowLayoutPanel1.Controls.Remove((FieldEditControlContainer)sender);
            fieldControls.Remove((FieldEditControlContainer)sender);
            if (((FieldEditControlContainer)sender).EditControl is IFieldControl fieldCtrl)
            {
                fieldCtrl.UserEnteredData -= fieldCtl_UserEnteredData;
            }
            Height = CalcHeight();
            UpdateFieldValues();
            if (layoutSuspended)
            {
                ResumeParentLayout();
            }
        }

        /// <summary>
        /// Bottom of the lowest panel child, or 0 with no children; Bottom is measured inside the
        /// flow panel, so the panel's own offset is not added.
        /// </summary>
        private int CalcHeight()
        {
            int height = 0;
            for (int i = 0; i < flowLayoutPanel1.Controls.Count; i++)
            {
                height = Math.Max(height, flowLayoutPanel1.Controls[i].Bottom);
            }
            return height;
        }

        /// <summary>
        /// Moves the blank editor into fieldControls once the user has typed in it: shows its
        /// delete button, swaps its UserEnteredData hook for ValidateData, clears newValueControl
        /// and revalidates with the new value included. AddNewValueControl then creates the next
        /// blank editor.
        /// </summary>
        private void TransferNewValueControl()
        {
            fieldControls.Add(newValueControl);
            newValueControl.DeleteButtonVisible = field.IsMultiValued;
            if (newValueControl.EditControl is IFieldControl fieldCtrl)
            {
                fieldCtrl.UserEnteredData -= fieldCtl_UserEnteredData;
                if (field.IsMultiValued)
                {
                    // Hook up the event for validate data.
                    fieldCtrl.ValidateData += new EventHandler(fieldCtl_ValidateData);
                }
            }
            newValueControl = null;
            UpdateValidation(this.GetFieldValues().ToArray());
        }

        private void fieldCtl_ValidateData(object sender, EventArgs e)
        {
            // Validate the field when it loses focus.
            if (field.IsMultiValued)
            {
                // Revalidates every current value, not only the editor that lost focus, since a
                // validator error may apply to all indexes.
                UpdateValidation(GetFieldValues().ToArray());
            }
        }

        private void DestroyNewValueControl()
        {
            // If there is a new value field control, unhook its event and remove it.
            if (newValueControl != null)
            {
                if (newValueControl.EditControl is IFieldControl fieldCtrl)
                {
                    fieldCtrl.UserEnteredData -= fieldCtl_UserEnteredData;
                }

                flowLayoutPanel1.Controls.Remove(newValueControl);

                // Update height.
                Height = CalcHeight();

                // Cleared last so that a later AddNewValueControl creates a fresh editor instead
                // of transferring this one.
                newValueControl = null;
            }
        }

        /// <summary>
        /// First input in the blank editor: AddNewValueControl keeps that editor as a value and
        /// adds a new blank one below it.
        /// </summary>
        private void fieldCtl_UserEnteredData(object sender, EventArgs e)
        {
            bool showTokenList = !(BPManager.Instance.CurrentItem is Document);
            AddNewValueControl(showTokenList);
        }

        /// <summary>
        /// Overridable hook for pushing one value into an editor; editors that are not
        /// IFieldControl are left unchanged.
        /// </summary>
        protected virtual void UpdateFieldValue(object value, Control ctl)
        {
            // Update the field value.
            if (ctl is IFieldControl fieldCtrl)
            {
                fieldCtrl.FieldValue = value;
            }
        }

        /// <summary>
        /// Reads every value editor, in order, into Value, then refreshes the tool tip and
        /// validation. The blank new-value editor is not read, so its content is not part of Value.
        /// </summary>
        protected void UpdateFieldValues()
        {
            List<object> values = GetFieldValues();
            this.Value = values.ToArray();
            UpdateToolTip();
            UpdateValidation((object[])this.Value);
        }

        private List<object> GetFieldValues()
        {
            List<object> values = new List<object>();
            foreach (FieldEditControlContainer ctl in fieldControls)
            {
                object val = GetFieldValue(ctl.EditControl);
                values.Add(val);
            }
            return values;
        }

        /// <summary>
        /// With a validator, each error is shown on the editor at its Index, or on every editor
        /// when Index is negative, and each editor named by no error has its message cleared. Index
        /// must be below the editor count. Example: one error at index 1 of three editors marks
        /// editor 1 and clears editors 0 and 2.
        /// </summary>
        private void UpdateValidation(object[] values)
        {
            if (validator != null)
            {
                var msgs     = new List<FieldValidationError>();
                var badIndex = new List<int>();
                if (!validator.ValidateField(field, values, msgs, null))
                {
                    foreach (FieldValidationError message in msgs)
                    {
                        if (message.Index < 0)
                        {
                            // Apply to all
                            for (int i = 0; i < fieldControls.Count; ++i)
                            {
                                fieldControls[i].ErrorMessage = message.Message;
                                badIndex.Add(i);
                            }
                        }
                        else
                        {
                            fieldControls[message.Index].ErrorMessage = message.Message;
                        }
                        badIndex.Add(message.Index);
                    }
                }

                for (int i = 0; i < fieldControls.Count; ++i)
                {
                    if (!badIndex.Contains(i))
                    {
                        fieldControls[i].ErrorMessage = string.Empty;
                    }
                }
            }
            else
            {
                // Without a validator, all of the field's own validation errors are shown as one
                // message, one per line.
                ValidationMessage = string.Join(Environment.NewLine, field.ValidationErrors.ToArray());
            }

            // field must be a ObnevioItemProperties, or the cast throws. The designer receives
            // the result under the key "Field_" plus the field name whether a validator is set or
            // not.
            BPManager.Instance.CurrentItemDesigner.ValidateProperty("Field_" + ((ObnevioItemProperties)field).Name, values, field.ValidationErrors);
        }

        /// <summary>
        /// The tool tip goes onto the parent EditPanel's title, so it is rebuilt whenever the
        /// parent changes.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            UpdateToolTip();
            base.OnParentChanged(e);
        }

        private void UpdateToolTip()
        {
            var parent = Parent as EditPanel;
            if (parent != null && field != null)
            {
                StringBuilder builder = BuildToolTip();
                // BuildToolTip ends every line with AppendLine, so the last two characters, the
                // final Windows newline, are cut off.
                if (builder.Length > 1)
                {
                    parent.TitleToolTip = builder.ToString(0, builder.Length - 2);
                }
                else
                {
                    parent.TitleToolTip = string.Empty;
                }
            }
        }

        /// <summary>
        /// The first line names the type, followed by Required and then Multivalued where they
        /// apply, each joined in by the TypeMask format. Further lines depend on the type: width
        /// and any regex for strings, the calendar's mask for date and time types, and constraint
        /// text for dates, date-times and the three numeric types. Other types, such as Blob, get
        /// only the first line.
        /// </summary>
        private StringBuilder BuildToolTip()
        {
            var tooltip      = new StringBuilder();
            string fieldType = string.Format(Resources.FieldToolTip_Type, Obnevio.AttributeHelper.GetDisplayName(field.Type));

            if (field.IsMultiValued && field.IsRequired)
            {
                fieldType = string.Format(Resources.FieldToolTip_TypeMask, fieldType, Resources.FieldToolTip_Required);
                fieldType = string.Format(Resources.FieldToolTip_TypeMask, fieldType, Resources.FieldToolTip_Multivalued);
            }
            else if (field.IsRequired)
            {
                fieldType = string.Format(Resources.FieldToolTip_TypeMask, fieldType, Resources.FieldToolTip_Required);
            }
            else if (field.IsMultiValued)
            {
                fieldType = string.Format(Resources.FieldToolTip_TypeMask, fieldType, Resources.FieldToolTip_Multivalued);
            }

            tooltip.AppendLine(fieldType);

            switch (field.Type)
            {
            case FieldType.String:
            case FieldType.AutocompleteString:
                tooltip.AppendLine(string.Format(Resources.FieldToolTip_Width, field.Size));

                if (!string.IsNullOrEmpty(field.Regex))
                {
                    tooltip.AppendLine(string.Format(Resources.FieldToolTip_Format, field.Regex));
                }
                break;
            case FieldType.Date:
                tooltip.AppendLine(string.Format(Resources.FieldToolTip_Format, LfCalendar.CurrentLfCalendar.GetDateMask()));
                tooltip.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_DateConstraint));
                break;
            case FieldType.Time:
                tooltip.AppendLine(string.Format(Resources.FieldToolTip_Format, LfCalendar.CurrentLfCalendar.GetTimeMask()));
                break;
            case FieldType.DateTime:
                tooltip.AppendLine(string.Format(Resources.FieldToolTip_Format, LfCalendar.CurrentLfCalendar.GetDateTimeMask()));
                tooltip.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_DateTimeConstraint));
                break;
            case FieldType.Number:
                tooltip.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_NumericConstraint));
                break;
            case FieldType.Integer:
                tooltip.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_IntegerConstraint));
                break;
            case FieldType.LongInteger:
                tooltip.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_LongIntegerConstraint));
                break;
            }

            return tooltip;
        }

        /// <summary>
        /// Overridable hook for reading one editor; an editor that is not IFieldControl reads as
        /// "".
        /// </summary>
        protected virtual object GetFieldValue(Control ctl)
        {
            // Retrieve the value.
            if (ctl is IFieldControl fieldCtrl)
            {
                return fieldCtrl.FieldValue;
            }
            return string.Empty;
        }

        /// <summary>
        /// Wired to the flow panel's SizeChanged, so this control's height follows the panel as
        /// editors are added or removed.
        /// </summary>
        private void UpdateSize(object sender, EventArgs e)
        {
            Height = flowLayoutPanel1.Height;
        }

        /// <summary>
        /// Keeps every editor 6 pixels narrower than the control. While the parent's layout is
        /// suspended, editors are resized only when off by more than 6 pixels, which skips small
        /// changes during a suspended batch. Outside an EditPanel, neither the editors nor the base
        /// class are told, so SizeChanged is not raised there.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            var parent = Parent as EditPanel;
            if (parent != null)
            {
                foreach (FieldEditControlContainer ctl in fieldControls)
                {
                    if (!parent.EditPanelContainer.IsLayoutSuspended || Math.Abs(ctl.Width - Width) > 6)
                    {
                        ctl.Width = Width - 6; // Subtract the padding.
                    }
                }

                if (newValueControl != null && (!parent.EditPanelContainer.IsLayoutSuspended || Math.Abs(newValueControl.Width - Width) > 6))
                {
                    newValueControl.Width = Width - 6; // Subtract the padding.
                }

                base.OnSizeChanged(e);
            }
        }

        /// <summary>
        /// Runs on the control's Leave, so values are committed when focus leaves the whole field,
        /// not when it moves between its editors.
        /// </summary>
        private void HandleLeaveFocus(object sender, EventArgs e)
        {
            // Update the field values.
            UpdateFieldValues();
        }

        /// <summary>
        /// Enter moves focus to the next editor in panel order; from the last one it goes to the
        /// blank editor if any, else to the next property, and from the blank editor straight to
        /// the next property. Shift+Enter moves back one editor, and from the blank editor jumps to
        /// the last value editor, which is second-to-last in the panel. Handled keys return true;
        /// other keys go to the base class.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (ContainsFocus && keyData == Keys.Return)
            {
                if (newValueControl != null && newValueControl.EditControl.Focused)
                {
                    base.SelectNextProperty();
                    return true;
                }

                for (int i = 0; i < flowLayoutPanel1.Controls.Count; ++i)
                {
                    if (((FieldEditControlContainer)flowLayoutPanel1.Controls[i]).EditControl.Focused)
                    {
                        if (i != (flowLayoutPanel1.Controls.Count - 1))
                        {
                            ((FieldEditControlContainer)flowLayoutPanel1.Controls[i + 1]).EditControl.Select();
                        }
                        else
                        {
                            if (newValueControl != null)
                            {
                                newValueControl.EditControl.Select();
                            }
                            else
                            {
                                base.SelectNextProperty();
                            }
                        }
                        return true;
                    }
                }
            }
            else if (ContainsFocus && keyData == (Keys.Return | Keys.Shift))
            {
                if (newValueControl != null && newValueControl.EditControl.Focused)
                {
                    // Only when at least one value editor precedes the blank editor; otherwise the
                    // key goes to the base class.
                    if (flowLayoutPanel1.Controls.Count > 1)
                    {
                        ((FieldEditControlContainer)flowLayoutPanel1.Controls[flowLayoutPanel1.Controls.Count - 2]).EditControl.Select();
                        return true;
                    }
                }
                else
                {
                    for (int i = 0; i < flowLayoutPanel1.Controls.Count; ++i)
                    {
                        if (((FieldEditControlContainer)flowLayoutPanel1.Controls[i]).EditControl.Focused)
                        {
                            if (i != 0)
                            {
                                ((FieldEditControlContainer)flowLayoutPanel1.Controls[i - 1]).EditControl.Select();
                            }
                            // On the first editor Shift+Enter is consumed without moving focus.
                            return true;
                        }
                    }
                }
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Entering the field in tab order: blob fields take no focus and pass it on, backward to
        /// the previous control in the parent or forward to the next property; other fields focus
        /// their last editor when entered from behind, else their first. The blank new-value editor
        /// is not among the candidates.
        /// </summary>
        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            if (field.Type == FieldType.Blob)
            {
                if (fromBack)
                {
                    Parent.SelectNextControl(this, false, true, false, true);
                }
                else
                {
                    SelectNextProperty();
                }
            }
            else
            {
                if (fieldControls.Count > 0)
                {
                    if (fromBack)
                    {
                        fieldControls[fieldControls.Count - 1].EditControl.Focus();
                    }
                    else
                    {
                        fieldControls[0].EditControl.Focus();
                    }
                }
                else
                {
                    // This should never happen.
                    Focus();
                }
            }
        }

        /// <summary>
        /// This control edits in place and supports none of the panel's edit, load or save
        /// operations; each of them throws.
        /// </summary>
        public override void EditProperty()
        {
            throw new NotSupportedException();
        }

        public override void EditValue()
        {
            throw new NotSupportedException();
        }

        public override void Save()
        {
            throw new NotSupportedException();
        }

        public override void Load()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Read-only mode is not supported: setting ReadOnly to true throws, while clearing it is
        /// allowed.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            if (this.ReadOnly)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Disposes the designer container when disposing; child controls are disposed by the base
        /// class.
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
        /// Designer layout: the flow panel is sized from resources, and the size, value-change and
        /// leave handlers that drive this class are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FieldEditControl));
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.SizeChanged += new System.EventHandler(this.UpdateSize);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.DoubleBuffered = true;
            this.Name = "FieldEditControl";
            this.ValueChanged += new System.EventHandler<Obnevio.ComponentModel.PropertyValueChangedEventArgs>(this.HandleValueChanged);
            this.Leave += new System.EventHandler(this.HandleLeaveFocus);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
