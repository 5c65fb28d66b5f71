/*
 * Edits the values of a template's fields as one vertical list: each field draws its own title,
 * optional verb icons and validation or delete buttons, and hosts one edit control or, for a
 * multivalued field, a stack of them that grows by one whenever the last one is changed.
 * HandleTemplateChanged rebuilds the list from BPFields.Template, reusing cached Field objects and
 * loading the stored values, and UpdateFieldLocations then stacks the fields and sets the
 * control's height to their total. Typing validates and repaints at once, while CommitFieldValue
 * writes a field's values back to BPFields when the selection moves or focus leaves. Keyboard
 * focus steps through each control's validation button, the control itself and its delete button;
 * a FieldSelectionController records which one holds focus, and while a button holds it, one of
 * two zero-size panels actually owns the focus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

using Obnevio.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.Project.TabbedUI;

using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio.BatchProcessor.ComponentModel;

using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Project;
using Obnevio.BatchProcessor.Scanning.Logging;
using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;
using Message = System.Windows.Forms.Message;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Shows the fields of the BPFields object held in Value. ICustomSelectionFocus lets a
    /// container send focus to the selected field, and IAsyncUpdate supplies IdleUpdate, which
    /// refreshes verb state for the fields in view.
    /// </summary>
    public class FieldsEditControl2 : EditPanelControlBase, ICustomSelectionFocus, IAsyncUpdate
    {
        /// <summary>
        /// The designer of the current item, when it offers the tokens that its fields may use.
        /// </summary>
        public interface IDesigner
        {
            List<Token> GetTokens();
        }

        /// <summary>
        /// Which part of the current field holds keyboard focus: nothing yet, an edit control, the
        /// validation button beside it, or the delete button beside it. HandleTabPress moves
        /// between these states in the order validation button, edit control, delete button.
        /// </summary>
        private enum SelectedObjectType
        {
            Uninitialized,
            EditControl,
            ValidationButton,
            DeleteButton
        }

        /// <summary>
        /// Holds one template field on screen: its edit control, or its list of edit controls when
        /// multivalued, one list of validation messages per control, the field's Y position and its
        /// verbs. The host does the creating, registering and adding to Controls; this class keeps
        /// the lists in step, computes bounds and widths, and validates.
        /// </summary>
        protected class Field : IDisposable
        {
            /// <summary>
            /// The type is captured here and is not changed by the Properties setter, so
            /// HandleTemplateChanged can compare it with the new properties and replace the Field
            /// when a template field changes type.
            /// </summary>
            public Field(FieldsEditControl2 host, FieldProperties properties)
            {
                this.host = host;
                this.properties = properties;
                this.type = properties.Type;
            }

            /// <summary>
            /// Set from IFieldItemDesigner.IsFieldReadOnly by the host. A read-only field cannot be
            /// clicked into and is skipped when moving between editable fields.
            /// </summary>
            public bool IsReadOnly
            {
                get { return isReadOnly; }
                set { isReadOnly = value; }
            }

            public FieldType FieldType { get { return type; } }

            /// <summary>
            /// Reads the shown values into an array, one entry per edit control. For a multivalued
            /// field the last control is left out, so three controls holding "a", "b" and nothing
            /// give [a, b]. Empty strings come back as null through GetEditControlValue.
            /// </summary>
            public object[] GetValue()
            {
                List<object> values = new List<object>();

                if (Multivalued)
                {
                    // The loop bound of Count - 1 is what leaves out the last control of the
                    // stack.
                    for (int i = 0; i < editControls.Count - 1; i++)
                    {
                        try
                        {
                            // When reading a control throws, its message is added to that
                            // control's validation list and an empty string stands in for its
                            // value; if that list does not exist, the second catch drops the entry
                            // from the result.
                            object value = FieldsEditControl2.GetEditControlValue(this, editControls[i]);
                            values.Add(value);
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                validationErrors[i].Add(ex.Message);
                                values.Add(string.Empty);
                            }
                            catch
                            {
                                // ignore any validation errors
                            }
                        }
                    }
                }
                else
                {
                    try
                    {
                        values.Add(FieldsEditControl2.GetEditControlValue(this, editControl));
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            validationErrors[0].Add(ex.Message);
                            values.Add(string.Empty);
                        }
                        catch
                        {
                            // ignore any validation errors
                        }
                    }
                }

                return values.ToArray();
            }

            /// <summary>
            /// Used by RefreshValue and UpdateFormFields, which always pass values that did not
            /// come from a load.
            /// </summary>
            public void SetValue(object[] values)
            {
                SetValue(values, false);
            }

            /// <summary>
            /// Makes the controls match values, then validates. A multivalued field gets one
            /// control more than there are values, so [a, b] gives three controls; from a load it
            /// gets exactly values.Length controls, or one when FieldValueUtility.IsEmpty reports
            /// the values empty. A single-valued field creates its control once and shows
            /// values[0], or the default when values is null or empty.
            /// </summary>
            public void SetValue(object[] values, bool fromLoad)
            {
                if (properties.IsMultiValued)
                {
                    if (editControls == null)
                    {
                        editControls = new List<FieldEditControl2>();
                    }

                    if (values == null)
                    {
                        // A null array is treated as no values, so a multivalued field then keeps
                        // one control.
                        values = new object[0];
                    }

                    // With values [a, b] and one existing control, diff is (2 + 1) - 1 = 2, so two
                    // controls are added; from a load diff drops to 1 and only one is added,
                    // leaving two.
                    int diff = (values.Length + 1) - editControls.Count;
                    if (fromLoad)
                    {
                        if (FieldValueUtility.IsEmpty(values))
                        {
                            // An empty load leaves exactly one control: with three controls
                            // present, diff is 1 - 3 = -2 and two are removed.
                            diff = 1 - editControls.Count;
                        }
                        else
                        {
                            diff -= 1;
                        }
                    }

                    if (diff > 0)
                    {
                        for (int i = 0; i < diff; i++)
                        {
                            // host.AddEditControl creates, registers and lays out the new control
                            // and appends it through AddEditControl below, which also adds its
                            // empty validation list.
                            host.AddEditControl(this);
                        }
                    }
                    else if (diff < 0)
                    {
                        // Surplus controls are always taken from the front, and the Count > 1
                        // check keeps at least one, so the stack is never emptied here.
                        for (int i = 0; i < -diff; i++)
                        {
                            if (editControls.Count > 1)
                            {
                                host.RemoveEditControl(this, editControls[0], false);
                            }
                        }
                    }

                    UpdateEditControlWidths();
                    // Only as many values as both counts allow are written, in order; controls
                    // past the last value keep whatever Value they already had.
                    for (int i = 0; (i < values.Length) && (i < editControls.Count); i++)
                    {
                        editControls[i].UpdateFieldControl(properties, i);
                        FieldsEditControl2.SetEditControlValue(this, editControls[i], values[i]);
                    }

                    if (editControls.Count > 0)
                    {
                        // The last control is refreshed on its own because, when it is the spare
                        // one past the values, the loop above does not reach it.
                        editControls[editControls.Count - 1].UpdateFieldControl(properties, editControls.Count - 1);
                    }

                    // Relayout and a full repaint are only done when the number of controls
                    // changed.
                    if (diff != 0)
                    {
                        host.UpdateFieldLocations();
                        host.Invalidate(true);
                    }
                }
                else
                {
                    // The control is created once per Field and reused on later calls; the left,
                    // right and top anchor makes it stretch with the host's width.
                    if (editControl == null)
                    {
                        editControl = new FieldEditControl2(properties);
                        editControl.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
                        FieldsEditControl2.SetEditControlValue(this, editControl, properties.DefaultValue);
                    }

                    // Widths depend on the validation lists as they stand now; Validate at the end
                    // recomputes them once the new messages are known.
                    UpdateEditControlWidths();

                    editControl.UpdateFieldControl(properties, 0);
                    if (values != null && values.Length > 0)
                    {
                        FieldsEditControl2.SetEditControlValue(this, editControl, values[0]);
                    }
                    else
                    {
                        FieldsEditControl2.SetEditControlValue(this, editControl, properties.DefaultValue);
                    }
                }

                // Update validations from the new values
                Validate(values);
            }

            /// <summary>
            /// Places each edit control between its side buttons. With a host width of 300, a gap
            /// of 3 and 18-pixel buttons, a control with messages that is not the last gets Left 21
            /// and Width 300 - 21 - 21 = 258 in left-to-right layout, while the last control gets
            /// Left 21 and Width 279. Without messages the validation space is 0.
            /// </summary>
            public void UpdateEditControlWidths()
            {
                if (Multivalued)
                {
                    int deleteWidth = host.buttonToControlGap + host.deleteButtonSize;
                    for (int i = 0; i < editControls.Count; i++)
                    {
                        // Space for the validation button is kept both when the control has
                        // messages and when it has no list yet, as happens before the first
                        // Validate.
                        int errorWidth = (ValidationErrors.Count <= i || ValidationErrors[i].Count > 0) ? 
                            host.buttonToControlGap + host.validationButtonSize : 0;

                        // Do not account for the delete button extra space on the last multivalued non arbitrary (aka typed in) edit control
                        if (i != editControls.Count - 1)
                        {
                            // In right-to-left layout the delete button sits at the left edge, so
                            // the control starts after it; the validation button is then at the
                            // right edge (see GetValidationButtonBounds).
                            editControls[i].Left = RightToLeft ? deleteWidth : errorWidth;
                            editControls[i].Width = host.Width - deleteWidth - errorWidth;
                        }
                        else
                        {
                            // The last control of the stack has no delete button, so only the
                            // validation space is taken off its width.
                            editControls[i].Left = RightToLeft ? 0 : errorWidth;
                            editControls[i].Width = host.Width - errorWidth;
                        }
                    }
                }
                else
                {
                    // A single-valued field never has a delete button, so only the validation
                    // space, 21 pixels with the default sizes, is reserved.
                    int errorWidth = (ValidationErrors.Count == 0 || ValidationErrors[0].Count > 0) ? 
                        host.buttonToControlGap + host.validationButtonSize : 0;
                    editControl.Left = RightToLeft ? 0 : errorWidth;
                    editControl.Width = host.Width - errorWidth;
                }
            }

            /// <summary>
            /// True only for RightToLeft.Yes; Inherit is treated as left-to-right here.
            /// </summary>
            private bool RightToLeft
            {
                get
                {
                    return host.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
                }
            }

            /// <summary>
            /// A control counts as invalid when it has messages or when no list exists for its
            /// index. HandleTabPress and SelectNextFieldEditControl use this to decide whether
            /// focus stops on the validation button first.
            /// </summary>
            public bool IsValid(FieldEditControl2 editControl)
            {
                if (Multivalued)
                {
                    int index = editControls.IndexOf(editControl);
                    
                    return !(ValidationErrors.Count <= index || ValidationErrors[index].Count > 0);
                }
                else
                {
                    return !(ValidationErrors.Count == 0 || ValidationErrors[0].Count > 0);
                }
            }

            /// <summary>
            /// Every control of a multivalued field except the last can be deleted; a single-valued
            /// field never can.
            /// </summary>
            public bool CanBeDeleted(FieldEditControl2 editControl)
            {
                return (Multivalued && editControls.IndexOf(editControl) != editControls.Count - 1);
            }

            public string Name
            {
                get
                {
                    return properties.Name;
                }
            }

            public bool Multivalued
            {
                get
                {
                    return properties.IsMultiValued;
                }
            }

            /// <summary>
            /// Top of the field's title in host coordinates; only UpdateLocation changes it.
            /// </summary>
            public int Y
            {
                get
                {
                    return y;
                }
            }

            /// <summary>
            /// The design of the field in the fields being edited; null when there are none.
            /// </summary>
            public BPFieldDesign FieldDesign
            {
                get
                {
                    return host.BPFields == null ? null : host.BPFields.GetFieldDesign(properties, false);
                }
            }

            public FieldProperties Properties
            {
                get
                {
                    return properties;
                }
                // Replacing the properties drops the cached tooltip so ToolTip rebuilds it from
                // the new values; the FieldType captured in the constructor stays as it was.
                set 
                {
                    properties = value;
                    tooltip = null;
                }
            }

            public FieldEditControl2 EditControl
            {
                get
                {
                    return editControl;
                }
            }

            public List<FieldEditControl2> EditControls
            {
                get
                {
                    return editControls;
                }
            }

            /// <summary>
            /// Height of the whole field block. Two stacked controls of height 21 give 21 + 3 + 21
            /// = 45; adding the title of 17, the title gap of 3 when no verbs show, and the gap of
            /// 9 before the next field gives 74. With verbs showing, the title gap is replaced by
            /// VerbSize.Height, which is 20.
            /// </summary>
            public Rectangle Bounds
            {
                get
                {
                    int height = 0;
                    if (Multivalued)
                    {
                        for (int i = 0; i < editControls.Count; i++)
                        {
                            if (i != editControls.Count - 1)
                            {
                                height += host.controlToControlGap;
                            }
                            height += editControls[i].Height;
                        }
                    }
                    else
                    {
                        height = editControl.Height;
                    }

                    int verbsGap = HasVerbsShowing ? VerbSize.Height : host.titleToControlGap;
                    int totalHeight = host.titleHeight + verbsGap + height + host.controlToNextFieldGap;

                    return new Rectangle(0, Y, host.Width, totalHeight);
                }
            }

            /// <summary>
            /// The title strip spans the host's full width at Y and is titleHeight (17) pixels
            /// tall; OnPaint fills it when the field is selected and GetObjectAtPoint uses it for
            /// the field's tooltip.
            /// </summary>
            public Rectangle TitleBounds
            {
                get
                {
                    return new Rectangle(0, Y, host.Width, host.titleHeight);
                }
            }

            public FieldVerbCollection Verbs
            {
                get { return verbs; }
            }
            /// <summary>
            /// True when at least one verb is visible; a field with no verbs returns false.
            /// </summary>
            internal bool HasVerbsShowing
            {
                get
                {
                    bool result = false;
                    foreach (FieldVerb verb in Verbs)
                    {
                        result |= verb.Visible;
                    }
                    return result;
                }
            }

            /// <summary>
            /// The HasVerbsShowing value seen at the previous IdleUpdate; comparing the two tells
            /// IdleUpdate when the field's height changed.
            /// </summary>
            internal bool WasShowingVerbs
            {
                get { return wasShowingVerbs; }
                set { wasShowingVerbs = value; }
            }

            /// <summary>
            /// Padding around each 16 by 16 verb image: one pixel at left and right, two at top and
            /// bottom.
            /// </summary>
            internal static int VerbBorderVert = 2;
            internal static int VerbBorderHorz = 1;
            /// <summary>
            /// Built on first use and shared by all fields: 16 + 2 * 1 = 18 wide and 16 + 2 * 2 =
            /// 20 tall.
            /// </summary>
            internal static Size VerbSize
            {
                get 
                {
                    if (verbSize.IsEmpty)
                    {
                        verbSize = new Size(16 + 2*VerbBorderHorz, 16+2*VerbBorderVert);
                    }
                    return Field.verbSize;
                }
            }
            /// <summary>
            /// The strip of visible verbs under the title. Three visible verbs give a width of 18 *
            /// 3 - 2 = 52; in right-to-left layout it starts at host width minus 52, and its height
            /// is 0 when no verb is visible.
            /// </summary>
            internal Rectangle VerbBounds
            {
                get 
                {
                    int visibleCount = 0;
                    foreach (FieldVerb v in Verbs)
                    {
                        if (v.Visible)
                        {
                            visibleCount += 1;
                        }
                    }
                    int verbListWidth = VerbSize.Width * visibleCount - 2 * VerbBorderHorz;
                    return new Rectangle(RightToLeft ? host.Width - verbListWidth : 0, Y + host.titleHeight, verbListWidth, HasVerbsShowing ? VerbSize.Height : 0);
                }
            }
            /// <summary>
            /// Position of one visible verb among the visible ones. The first sits at x = -1 and
            /// the second at 1 * 18 - 1 = 17; in right-to-left layout with a three-verb strip
            /// ending at host width W, the first lands at W - (-1) - 18 = W - 17. A hidden verb or
            /// one not in this field gives an empty rectangle.
            /// </summary>
            internal Rectangle GetVerbBounds(FieldVerb verb)
            {
                if (verb.Visible && Verbs.Contains(verb))
                {
                    int visibleCountBeforeVerb = 0;
                    for (int i = 0; i < verbs.Count; i++)
                    {
                        if (verbs[i] == verb)
                        {
                            break;
                        }
                        visibleCountBeforeVerb += verbs[i].Visible ? 1 : 0;
                    }
                    int xLoc = (visibleCountBeforeVerb == 0 ? 0 : visibleCountBeforeVerb * VerbSize.Width) - VerbBorderHorz;
                    if (host.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                    {
                        xLoc = VerbBounds.Right - xLoc - VerbSize.Width;
                    }
                    return new Rectangle(xLoc, Y + host.titleHeight, VerbSize.Width, VerbSize.Height);
                }
                else
                {
                    return Rectangle.Empty;
                }
            }

            /// <summary>
            /// Validation buttons sit at the left edge, or the right edge in right-to-left layout,
            /// one pixel below the control's top, whether or not the control currently has
            /// messages.
            /// </summary>
            public Rectangle GetValidationButtonBounds(FieldEditControl2 editControl)
            {
                int x = RightToLeft ? (host.Width - host.validationButtonSize) : 0;
                int y = editControl.Top + 1;
                return new System.Drawing.Rectangle(x, y, host.validationButtonSize, host.validationButtonSize);
            }

            /// <summary>
            /// Delete buttons sit on the side opposite the validation button. The last control of a
            /// stack, and any control of a single-valued field, gets an empty rectangle, which
            /// callers rely on so hit tests and painting skip it.
            /// </summary>
            public Rectangle GetDeleteButtonBounds(FieldEditControl2 editControl)
            {
                if (editControls != null && editControls.IndexOf(editControl) != editControls.Count - 1)  // If editControl is not the last one
                {
                    int x = RightToLeft ? 0 : (host.Width - host.deleteButtonSize);
                    int y = editControl.Top + 1;
                    return new System.Drawing.Rectangle(x, y, host.deleteButtonSize, host.deleteButtonSize);
                }
                else
                {
                    return Rectangle.Empty;
                }
            }

            /// <summary>
            /// Does nothing for a single-valued field. Each new control gets an empty validation
            /// list at the same index, keeping the two lists in step for IsValid, OnPaint and
            /// GetValidationMessage.
            /// </summary>
            public void AddEditControl(FieldEditControl2 newEditControl)
            {
                if (Multivalued)
                {
                    // Controls don't know the parent's width and assume 0 when anchoring.
                    newEditControl.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
                    editControls.Add(newEditControl);
                    validationErrors.Add(new List<string>());

                    UpdateEditControlWidths();
                }
            }

            /// <summary>
            /// The index is taken before removal so the matching validation list can be removed
            /// too; later controls and their lists shift down together.
            /// </summary>
            public void RemoveEditControl(FieldEditControl2 editControlToRemove)
            {
                if (Multivalued)
                {
                    int index = editControls.IndexOf(editControlToRemove);
                    
                    editControls.Remove(editControlToRemove);
                    validationErrors.RemoveAt(index);

                    UpdateEditControlWidths();
                }
            }

            /// <summary>
            /// Clears all earlier messages before validating.
            /// </summary>
            public bool Validate(object[] value)
            {
                return Validate(value, true);
            }
            /// <summary>
            /// Runs the host's validator over the whole value array. Errors are filed under their
            /// Index for a multivalued field and under 0 otherwise; with initialize false they are
            /// added to the existing messages. Widths are recomputed on both paths because the
            /// validation button's space depends on whether messages exist.
            /// </summary>
            public bool Validate(object[] value, bool initialize)
            {
                if (initialize)
                {
                    InitializeValidation();
                }

                List<FieldValidationError> errors = new List<FieldValidationError>();
                if (!host.validator.ValidateField(Properties, value, errors, null))
                {
                    foreach (FieldValidationError e in errors)
                    {
                        if (Multivalued)
                        {
                            ValidationErrors[e.Index].Add(e.Message);
                        }
                        else
                        {
                            ValidationErrors[0].Add(e.Message);
                        }
                    }
                    UpdateEditControlWidths();
                    return false;
                }

                UpdateEditControlWidths();
                return true;
            }

            internal void InitializeValidation()
            {
                // Rebuilds one empty list per current edit control, or a single list for a
                // single-valued field, so the lists match the controls again after the count
                // changed.
                validationErrors.Clear();
                if (Multivalued)
                {
                    for (int i = 0; i < EditControls.Count; i++)
                    {
                        validationErrors.Add(new List<string>());
                    }
                }
                else
                {
                    validationErrors.Add(new List<string>());
                }
            }

            public List<List<string>> ValidationErrors
            {
                get
                {
                    return validationErrors;
                }
            }

            /// <summary>
            /// Joins a control's messages, one per line. For a multivalued field a control that is
            /// not in the stack gives an empty string.
            /// </summary>
            public string GetValidationMessage(FieldEditControl2 editControl)
            {
                System.Text.StringBuilder message = new System.Text.StringBuilder();

                if (Multivalued)
                {
                    int index = EditControls.IndexOf(editControl);
                    if (index >= 0)
                    {
                        foreach (string s in ValidationErrors[index])
                        {
                            message.AppendLine(s);
                        }
                    }
                }
                else
                {
                    foreach (string s in ValidationErrors[0])
                    {
                        message.AppendLine(s);
                    }
                }

                return message.ToString();
            }

            /// <summary>
            /// Built once and cached until Properties is replaced. The first line names the type,
            /// with required and multivalued marks; a second line gives the width and format for
            /// text types, the date or time mask from the current calendar, or the numeric
            /// constraint.
            /// </summary>
            public string ToolTip
            {
                get
                {
                    if (tooltip == null)
                    {
                        try
                        {
                            System.Text.StringBuilder sb = new System.Text.StringBuilder();
                            string tooltipType = string.Format(Resources.FieldToolTip_Type, Obnevio.AttributeHelper.GetDisplayName(properties.Type));
                            // Each mark is wrapped in with the TypeMask format, required first, so
                            // a field that is both gets both on the type line.
                            if (properties.IsMultiValued && properties.IsRequired)
                            {
                                tooltipType = string.Format(Resources.FieldToolTip_TypeMask, tooltipType, Resources.FieldToolTip_Required);
                                tooltipType = string.Format(Resources.FieldToolTip_TypeMask, tooltipType, Resources.FieldToolTip_Multivalued);
                            }
                            else if (properties.IsRequired)
                            {
                                tooltipType = string.Format(Resources.FieldToolTip_TypeMask, tooltipType, Resources.FieldToolTip_Required);
                            }
                            else if (properties.IsMultiValued)
                            {
                                tooltipType = string.Format(Resources.FieldToolTip_TypeMask, tooltipType, Resources.FieldToolTip_Multivalued);
                            }
                            sb.AppendLine(tooltipType);
                            // The formatting mark is prefixed only in right-to-left layout, and
                            // only to the lines that show a date or time mask.
                            string unicodeFormattingMark = RightToLeft ? "\u202E" : string.Empty;
                            switch (properties.Type)
                            {
                                case FieldType.String:
                                case FieldType.AcceptString:
                                    sb.AppendLine(string.Format(Resources.FieldToolTip_Width, properties.Size));
                                    if (!string.IsNullOrEmpty(properties.Regex))
                                    {
                                        sb.AppendLine(string.Format(Resources.FieldToolTip_Format, properties.Regex));
                                    }
                                    break;
                                case FieldType.Date:
                                    sb.AppendLine(unicodeFormattingMark + string.Format(Resources.FieldToolTip_Format, LfCalendar.CurrentLfCalendar.GetDateMask()));
                                    sb.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_DateConstraint));
                                    break;
                                case FieldType.Time:
                                    sb.AppendLine(unicodeFormattingMark + string.Format(Resources.FieldToolTip_Format, LfCalendar.CurrentLfCalendar.GetTimeMask()));
                                    break;
                                case FieldType.DateTime:
                                    sb.AppendLine(unicodeFormattingMark + string.Format(Resources.FieldToolTip_Format, LfCalendar.CurrentLfCalendar.GetDateTimeMask()));
                                    sb.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_DateTimeConstraint));
                                    break;
                                case FieldType.Double:
                                    sb.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_NumericConstraint));
                                    break;
                                case FieldType.Long:
                                    sb.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_IntegerConstraint));
                                    break;
                                case FieldType.LongLong:
                                    sb.AppendLine(string.Format(Resources.FieldToolTip_Constraint, Resources.FieldToolTip_LongIntegerConstraint));
                                    break;
                            }
                            // AppendLine ends the text with a line break, and cutting the last two
                            // characters removes the \r\n that Windows uses for it.
                            if (sb.Length > 2)
                            {
                                tooltip = sb.ToString(0, sb.Length - 2);
                            }
                            else
                            {
                                tooltip = string.Empty;
                            }
                        }
                        catch (Exception ex)
                        {
                            // The error is shown and its message becomes the cached tooltip, so
                            // later hovers show the message without raising the error again.
                            BaseProject.ShowErrorMessage(ex, true);
                            tooltip = ex.Message;
                        }
                    }
                    return tooltip;
                }
            }

            /// <summary>
            /// Moves the field's controls under its title. With y = 100, a title of 17 and a gap of
            /// 3, the first control's Top is 120; each next one follows 3 pixels below the previous
            /// control's bottom.
            /// </summary>
            public void UpdateLocation(int y)
            {
                this.y = y;

                int verbsGap = HasVerbsShowing ? VerbSize.Height : host.titleToControlGap;

                if (Multivalued)
                {
                    int vloc = this.y + host.titleHeight + verbsGap;
                    foreach (FieldEditControl2 control in editControls)
                    {
                        control.Top = vloc;
                        vloc += control.Height + host.controlToControlGap;
                    }
                }
                else
                {
                    editControl.Top = this.y + host.titleHeight + verbsGap;
                }
            }

            /// <summary>
            /// Numbers the field's controls in display order and advances tabIndex past them, so
            /// the next field continues the sequence.
            /// </summary>
            public void UpdateTabIndices(ref int tabIndex)
            {
                if (Multivalued)
                {
                    foreach (FieldEditControl2 control in EditControls)
                    {
                        control.TabIndex = tabIndex++;
                    }
                }
                else
                {
                    EditControl.TabIndex = tabIndex++;
                }
            }

            /// <summary>
            /// Clears any text selection in every control of the field.
            /// </summary>
            public void ResetSelections()
            {
                if (Multivalued)
                {
                    foreach (FieldEditControl2 editControl in EditControls)
                    {
                        editControl.ResetSelection();
                    }
                }
                else
                {
                    EditControl.ResetSelection();
                }
            }

            public void Dispose()
            {
                Dispose(true);
            }

            /// <summary>
            /// Clean up any resources being used.
            /// </summary>
            protected virtual void Dispose(bool dispose)
            {
                // Disposes whichever control set the field uses.
                if (Multivalued && editControls != null)
                {
                    for (int i = 0; i < editControls.Count; i++)
                    {
                        editControls[i].Dispose();
                    }
                }
                else if (editControl != null)
                {
                    editControl.Dispose();
                }
            }

            private FieldProperties properties;
            private int y;
            private FieldEditControl2 editControl;
            /// <summary>
            /// Used only by multivalued fields, and editControl only by single-valued ones;
            /// SetValue creates whichever one applies.
            /// </summary>
            private List<FieldEditControl2> editControls;
            private FieldsEditControl2 host;
            /// <summary>
            /// Cached ToolTip text; null means it must be rebuilt.
            /// </summary>
            private string tooltip;
            private bool isReadOnly;
            private bool wasShowingVerbs;
            private FieldType type;
            /// <summary>
            /// Shared by all fields and filled on first use of VerbSize.
            /// </summary>
            private static Size verbSize = Size.Empty;
            /// <summary>
            /// One message list per edit control, by index; InitializeValidation rebuilds it and
            /// AddEditControl and RemoveEditControl keep it in step.
            /// </summary>
            private List<List<string>> validationErrors = new List<List<string>>();
            private FieldVerbCollection verbs = new FieldVerbCollection();
        }

        /// <summary>
        /// Tracks where keyboard focus is inside the current field: the Field, one of its edit
        /// controls and which part of it is focused. Changing Field or EditControl repaints the old
        /// button and resets Type to Uninitialized, so callers set Field, then EditControl, then
        /// Type.
        /// </summary>
        private class FieldSelectionController
        {
            public FieldSelectionController(FieldsEditControl2 host)
            {
                this.host = host;
            }

            private Field field;
            private FieldEditControl2 editControl;
            private SelectedObjectType type;

            /// <summary>
            /// When unset, the getter falls back to the host's selected field and keeps it.
            /// </summary>
            public Field Field
            {
                get
                {
                    if (field == null)
                    {
                        field = host.selectedField;
                    }

                    return field;
                }
                set
                {
                    if (field != value)
                    {
                        // The old button is repainted before the field changes so its focus
                        // rectangle is erased from where it was drawn.
                        if (Type == SelectedObjectType.DeleteButton)
                        {
                            host.Invalidate(field.GetDeleteButtonBounds(editControl));
                        }
                        else if (Type == SelectedObjectType.ValidationButton)
                        {
                            host.Invalidate(field.GetValidationButtonBounds(editControl));
                        }

                        field = value;

                        type = SelectedObjectType.Uninitialized;
                    }
                }
            }

            /// <summary>
            /// When unset, the getter takes the focused control of a multivalued field, the last
            /// focused one if several report focus, or the only control of a single-valued field;
            /// it stays null while none of the stack has focus.
            /// </summary>
            public FieldEditControl2 EditControl
            {
                get
                {
                    if (editControl == null && Field != null)
                    {
                        if (Field.Multivalued)
                        {
                            foreach (FieldEditControl2 c in Field.EditControls)
                            {
                                if (c.ContainsFocus)
                                {
                                    editControl = c;
                                }
                            }
                        }
                        else
                        {
                            editControl = Field.EditControl;
                        }
                    }

                    return editControl;
                }
                set
                {
                    if (editControl != value)
                    {
                        if (Type == SelectedObjectType.DeleteButton)
                        {
                            host.Invalidate(field.GetDeleteButtonBounds(editControl));
                        }
                        else if (Type == SelectedObjectType.ValidationButton)
                        {
                            host.Invalidate(field.GetValidationButtonBounds(editControl));
                        }

                        editControl = value;

                        type = SelectedObjectType.Uninitialized;
                    }
                }
            }

            /// <summary>
            /// Setting a button type moves the zero-size panel next to the button and gives it
            /// focus, so the host keeps keyboard focus while no edit control does; both the old and
            /// new button areas are repainted so the focus rectangle moves.
            /// </summary>
            public SelectedObjectType Type
            {
                get
                {
                    return type;
                }
                set
                {
                    if (type != value)
                    {
                        SelectedObjectType oldType = type;
                        type = value;

                        if (type == SelectedObjectType.DeleteButton || oldType == SelectedObjectType.DeleteButton)
                        {
                            if (type == SelectedObjectType.DeleteButton)
                            {
                                host.UpdateInvisibleFriend();

                                // When the panel already has focus, focus first goes to the second
                                // panel and then back, so the panel receives a fresh GotFocus and
                                // its handler repaints the new button.
                                if (host.invisibleFriend.Focused)
                                {
                                    host.invisibleFriend2.Location = host.invisibleFriend.Location;
                                    host.invisibleFriend2.Focus();
                                }

                                host.invisibleFriend.Focus();
                            }

                            host.Invalidate(field.GetDeleteButtonBounds(editControl));
                        }

                        if (type == SelectedObjectType.ValidationButton || oldType == SelectedObjectType.ValidationButton)
                        {
                            if (type == SelectedObjectType.ValidationButton)
                            {
                                host.UpdateInvisibleFriend();

                                if (host.invisibleFriend.Focused)
                                {
                                    host.invisibleFriend2.Location = host.invisibleFriend.Location;
                                    host.invisibleFriend2.Focus();
                                }

                                host.invisibleFriend.Focus();
                            }

                            host.Invalidate(field.GetValidationButtonBounds(editControl));
                        }
                    }
                }
            }

            private FieldsEditControl2 host;
        }

        #region Fields

        /// <summary>
        /// Fields currently shown, in display order; HandleTemplateChanged rebuilds it.
        /// </summary>
        List<Field> fields = new List<Field>();

        /// <summary>
        /// Used with BeginInvoke so IdleUpdate can queue a repaint of several areas.
        /// </summary>
        private delegate void RegionsDelegate(Rectangle[] regions);

        /// <summary>
        /// Layout spacing in pixels: the gap below a title, the gap after a field's last control,
        /// the gap between stacked controls, the gap between a control and its side buttons, the
        /// title strip height and the square size of the two buttons.
        /// </summary>
        int titleToControlGap = 3;
        int controlToNextFieldGap = 9;
        int controlToControlGap = 3;
        int buttonToControlGap = 3;
        int titleHeight = 17;
        int validationButtonSize = 18;
        int deleteButtonSize = 18;

        private FieldSelectionController selectionController;
        /// <summary>
        /// True while a verb's command menu is open; the tooltip timer shows nothing while it is
        /// set.
        /// </summary>
        private bool showingVerbStrip;
        /// <summary>
        /// What the pending tooltip is for: a Field, a FieldVerb or a field's List&lt;string&gt; of
        /// validation messages, as returned by GetObjectAtPoint.
        /// </summary>
        private object toolTipTarget;
        private Timer tooltipTimer;
        private Obnevio.UI.ToolTip tooltip;
        private ContextMenuStrip validationStrip;
        private Image deleteImage;
        private Image validationImage;
        private IFieldValidator validator;
        private SolidBrush selectionBrush;
        private SolidBrush hotButtonBrush;
        /// <summary>
        /// The field whose title is drawn as selected; it can differ from selectionController.Field
        /// until the controller is set.
        /// </summary>
        private Field selectedField;
        /// <summary>
        /// The edit control whose delete button is under the mouse, or null; OnMouseUp acts on it.
        /// </summary>
        private FieldEditControl2 hotDeleteEditControl;
        /// <summary>
        /// The edit control whose validation button is under the mouse, or null.
        /// </summary>
        private FieldEditControl2 hotValidationEditControl;
        /// <summary>
        /// True between a mouse press and release on a hot button; OnPaint then fills the button
        /// with the full selection colour.
        /// </summary>
        private bool hotButtonIsPressed;
        /// <summary>
        /// Remembers the selected field's name for each template name, so going back to a template
        /// restores its selection.
        /// </summary>
        private Dictionary<string, string> selectedFieldForTemplate;
        private VoidDelegate updateFieldLocationsDelegate;
        private RegionsDelegate invalidateRegionsDelegate;
        /// <summary>
        /// Set to 1 while CommitFieldValue runs; a nested call finds it set and returns without
        /// doing anything.
        /// </summary>
        private int commitInProgress;
        /// <summary>
        /// Area of drag size around where the tooltip timer last started; small moves inside it do
        /// not restart the timer.
        /// </summary>
        private Rectangle tooltipTimerStartedLocation = Rectangle.Empty;
        private TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
        /// <summary>
        /// Field objects by field name, reused across template changes so single-valued controls
        /// keep their state.
        /// </summary>
        private Dictionary<string, Field> cachedFields = new Dictionary<string, Field>();
        private TextFormatFlags emptyTemplateFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak | TextFormatFlags.LeftAndRightPadding;
        /// <summary>
        /// Edit controls whose events are currently handled; RegisterEditControl uses it to
        /// subscribe and unsubscribe each control once.
        /// </summary>
        private List<FieldEditControl2> registeredEditControls = new List<FieldEditControl2>();
        /// <summary>
        /// Verb images by key, copied from the IFieldVerbDesigner and drawn by DrawFieldVerbs.
        /// </summary>
        private Dictionary<string, Image> verbImageList = new Dictionary<string, Image>();

        private System.ComponentModel.IContainer components;
        #endregion

        /// <summary>
        /// Zero-size panels with tab indexes 0 and 1 that take focus while a delete or validation
        /// button is selected from the keyboard.
        /// </summary>
        private System.Windows.Forms.Panel invisibleFriend2;
        private System.Windows.Forms.Panel invisibleFriend;
        /// <summary>
        /// The field selected before the current one, kept by SelectField so its title can be
        /// repainted.
        /// </summary>
        private Field prevSelectedField;

        /// <summary>
        /// Creates and initializes an FieldsEditControl.
        /// </summary>
        public FieldsEditControl2()
            : base()
        {
            // InitializeComponent must run first because the focus handlers below are attached to
            // the panels it creates.
            InitializeComponent();
            // Both delegates are built once and reused for every BeginInvoke from IdleUpdate.
            updateFieldLocationsDelegate = new VoidDelegate(this.UpdateFieldLocations);
            invalidateRegionsDelegate = new RegionsDelegate(this.InvalidateRegions);

            this.DoubleBuffered = true;
            selectedFieldForTemplate = new Dictionary<string, string>();

            validator = new Obnevio.BatchProcessor.ComponentModel.Design.FieldValidation();

            validationStrip = new ContextMenuStrip();
            validationStrip.ShowImageMargin = false;
            validationStrip.ShowCheckMargin = false;

            // The icon is disposed after conversion; the bitmap made from it is kept for
            // DrawDeleteButton.
            using (Icon icon = new Icon(Resources.Delete, new Size(16, 16)))
            {
                deleteImage = icon.ToBitmap();
            }

            validationImage = Resources.ValidationErrorMini;

            this.invisibleFriend.GotFocus += new EventHandler(HandleInvisibleFriendGotFocus);
            this.invisibleFriend.LostFocus += new EventHandler(HandleInvisibleFriendLostFocus);
            this.invisibleFriend2.GotFocus += new EventHandler(HandleInvisibleFriendGotFocus);
            this.invisibleFriend2.LostFocus += new EventHandler(HandleInvisibleFriendLostFocus);

            selectionController = new FieldSelectionController(this);

            // Adds this control, which implements IAsyncUpdate, to the toolbar system's update
            // items.
            BaseProject.ToolbarSystem.AddUpdateItem(this);

            // Displayed dates are converted whenever the current calendar changes.
            LfCalendar.CurrentLfCalendar.CalendarChanged += new EventHandler<ChangedEventArgs<string>>(Calendars_CalendarChanged);
        }


        /// <summary>
        /// Name of the selected field; reading it with no field selected throws.
        /// </summary>
        public string SelectedField
        {
            get
            {
                return selectedField.Name;
            }
        }

        /// <summary>
        /// True only when BPFields exists and has an initialized template.
        /// </summary>
        public bool IsTemplateAssigned
        {
            get
            {
                return this.BPFields != null && this.BPFields.Template != null && this.BPFields.Template.IsInitialized;
            }
        }

        /// <summary>
        /// Null whenever Value is not a BPFields object.
        /// </summary>
        public BPFields BPFields
        {
            get
            {
                return this.Value as BPFields;
            }
        }

        /// <summary>
        /// Null when the provider offers no such service; callers then treat every field as
        /// visible, editable and unsorted.
        /// </summary>
        public IFieldItemDesigner FieldItemDesigner
        {
            get
            {
                return Provider.GetService(typeof(IFieldItemDesigner)) as IFieldItemDesigner;
            }
        }

        /// <summary>
        /// Null when the provider offers no such service; fields then get no verbs.
        /// </summary>
        public IFieldVerbDesigner FieldVerbDesigner
        {
            get
            {
                return Provider.GetService(typeof(IFieldVerbDesigner)) as IFieldVerbDesigner;
            }
        }

        /// <summary>
        /// Gets a set of flags that specifies how the label's text is formatted.
        /// </summary>
        private TextFormatFlags Flags
        {
            // Right-to-left layout adds right alignment and right-to-left reading to the
            // single-line, ellipsis, centred base flags.
            get
            {
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    return flags | TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                }
                return flags;
            }
        }

        private TextFormatFlags EmptyTemplateFlags
        {
            get
            {
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    return emptyTemplateFlags | TextFormatFlags.RightToLeft;
                }
                return emptyTemplateFlags;
            }
        }

        /// <summary>
        /// Creating the tooltip also creates the 750 ms timer, so tooltipTimer stays null until
        /// this property is first read.
        /// </summary>
        private Obnevio.UI.ToolTip ToolTip
        {
            get
            {
                if (tooltip == null)
                {
                    tooltip = new Obnevio.UI.ToolTip(this.RightToLeft == RightToLeft.Yes);
                    tooltipTimer = new Timer();
                    tooltipTimer.Interval = 750;
                    tooltipTimer.Tick += new EventHandler(ToolTipTimer_Tick);
                }
                return tooltip;
            }
        }

        /// <summary>
        /// Commits only the selected field, since the other fields were committed when selection
        /// left them.
        /// </summary>
        public override void Save()
        {
            CommitFieldValue(selectedField);
        }

        /// <summary>
        /// Reloading means rebuilding every field from the template.
        /// </summary>
        public override void Load()
        {
            HandleTemplateChanged();
        }

        /// <summary>
        /// Selects the first field when none is selected and focuses its first control.
        /// </summary>
        public override void EditProperty()
        {
            if (selectedField == null)
            {
                if (fields.Count > 0)
                {
                    SelectField(fields[0]);
                }
            }

            if (selectedField != null)
            {

                FieldEditControl2 focusControl = selectedField.Multivalued ? selectedField.EditControls[0] : selectedField.EditControl;
                SetFocus(focusControl, false);
            }
        }

        public override void EditValue()
        {
        }

        /// <summary>
        /// For each field inside the scrolling panel's visible area, asks each verb for an update
        /// and collects the verb areas that must be repainted. When a field's verbs appear or
        /// disappear its height changes, so relayout is queued as well. Both are posted with
        /// BeginInvoke and run later on the UI thread.
        /// </summary>
        void IAsyncUpdate.IdleUpdate()
        {
            if (fields != null)
            {
                bool visibleVerbStateChanged = false;
                List<Rectangle> regions = new List<Rectangle>();
                foreach (Field field in fields)
                {
                    // Normalize for parent's position for container hit testing.
                    Rectangle editControlBounds = new Rectangle(field.Bounds.X+Left+this.Parent.Left, field.Bounds.Y+Top+Parent.Top, field.Bounds.Width, field.Bounds.Height);
                    // With no grandparent there is no visible area to test against, so the verbs
                    // are not refreshed.
                    Rectangle scrollablePanelBounds = Parent.Parent == null ? Rectangle.Empty : new Rectangle(Point.Empty, Parent.Parent.Size);
                    if (scrollablePanelBounds.IntersectsWith(editControlBounds))
                    {
                        FieldVerbCollection verbs = field.Verbs;
                        if (verbs != null && verbs.Count > 0)
                        {
                            foreach (FieldVerb verb in verbs)
                            {
                                FieldVerbUpdateArgs args = verb.RequestUpdate();
                                if (args.VisibleChanged)
                                {
                                    if (field.WasShowingVerbs ^ field.HasVerbsShowing)
                                    {
                                        visibleVerbStateChanged = true;
                                    }
                                    regions.Add(field.VerbBounds);
                                }
                                if (args.EnabledChanged)
                                {
                                    regions.Add(field.VerbBounds);
                                }
                                // Resetting the arguments leaves the verb reporting no changes
                                // until something changes again.
                                args.Reset();
                            }
                        }

                        // Stored so the next pass can spot a change in whether verbs show.
                        field.WasShowingVerbs = field.HasVerbsShowing;
                    }
                }

                if (visibleVerbStateChanged)
                {
                    BeginInvoke(updateFieldLocationsDelegate);
                }

                // A visibility flip triggers a repaint even when no verb area was collected.
                if (regions.Count > 0 | visibleVerbStateChanged)
                {
                    BeginInvoke(invalidateRegionsDelegate, new object[] { regions.ToArray() });
                }
            }
        }

        /// <summary>
        /// Focus always goes to the selected field; the direction is ignored.
        /// </summary>
        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            this.SetFocusToSelectedField();
        }

        /// <summary>
        /// Selects the first field with that name; an unknown name changes nothing.
        /// </summary>
        public void SelectField(string name)
        {
            foreach (Field f in fields)
            {
                if (f.Name == name)
                {
                    SelectField(f);
                    return;
                }
            }
        }

        #region Protected Methods

        /// <summary>
        /// Look at the fields to see if there are any changes 
        /// </summary>
        public void ApplyChanges()
        {
            // Each field is written back only when its shown value differs from the stored one.
            foreach (Field field in fields.ToArray())
            {
                CommitFieldValue(field);
            }
        }
        /// <summary>
        /// Reloads verb images and verbs, then pushes stored values into fields whose shown values
        /// differ. A pending template change is handled first, because it rebuilds the field list
        /// that the rest of the method walks.
        /// </summary>
        public override void RefreshValue()
        {
            if (BPFields.TemplateChanged)
            {
                HandleTemplateChanged();
                BPFields.TemplateChanged = false;
            }
            IFieldVerbDesigner verbDesigner = FieldVerbDesigner;
            verbImageList.Clear();
            FieldVerbCollection verbs = null;
            if (verbDesigner != null)
            {
                foreach (KeyValuePair<string, Image> item in verbDesigner.VerbImages)
                {
                    verbImageList.Add(item.Key, item.Value);
                }
                verbs = verbDesigner.Verbs;
            }

            // Get all the field values.
            Dictionary<string, object[]> allFieldValues = new Dictionary<string,object[]>();
            // Every stored value is read before any field is written, so a field's write-back
            // cannot change what is read for a later field.
            foreach (Field field in fields)
            {
                allFieldValues[field.Name] = BPFields.GetFieldValue(field.Properties);
            }

            foreach (Field field in fields)
            {
                object[] oldValue = field.GetValue();
                object[] value;
                allFieldValues.TryGetValue(field.Name, out value);
                // A field is set only when its displayed value differs from the stored one; the
                // same values are then written back to BPFields.
                if (FieldValueUtility.FieldValueDiffers(oldValue, value))
                {
                    field.SetValue(value);
                    BPFields.SetFieldValue(field.Properties, value);
                }

                // Verbs are reassigned from the designer, and each verb's visibility, tooltip and
                // enabled state is taken from the arguments its update request returns.
                if (verbDesigner != null && verbs != null)
                {
                    field.Verbs.Clear();
                    foreach (FieldVerb verb in verbs)
                    {
                        if (verb.Context.Field == field.Properties)
                        {
                            field.Verbs.Add(verb);
                            FieldVerbUpdateArgs args = verb.RequestUpdate();
                            if (args.VisibleChanged)
                            {
                                verb.Visible = args.Visible;
                            }

                            if (args.ToolTipChanged)
                            {
                                verb.ToolTipText = args.ToolTip;
                            }

                            if (args.EnabledChanged)
                            {
                                verb.Enabled = args.Enabled;
                            }
                        }
                    }
                }
                else
                {
                    field.Verbs.Clear();
                }
            }
           
            base.RefreshValue();
        }

        /// <summary>
        /// Tells a parent EditPanel that this control does not scroll as a panel itself.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            EditPanel editPanel = this.Parent as EditPanel;
            if (editPanel != null)
            {
                editPanel.IsScrollablePanel = false;
            }
        }
     
        /// <summary>
        /// Focus coming from outside goes to the selected field's edit control; when a button was
        /// focused last, only its focus rectangle is repainted.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            if (selectionController.Type == SelectedObjectType.Uninitialized || selectionController.Type == SelectedObjectType.EditControl)  // Initial focusing out of the process list
            {
                SetFocusToSelectedField();
            }
            else if (selectionController.Type == SelectedObjectType.DeleteButton)
            {
                Invalidate(selectionController.Field.GetDeleteButtonBounds(selectionController.EditControl));
            }
            else if (selectionController.Type == SelectedObjectType.ValidationButton)
            {
                Invalidate(selectionController.Field.GetValidationButtonBounds(selectionController.EditControl));
            }
        }

        /// <summary>
        /// Losing focus commits the selected field and repaints the focused button so its focus
        /// rectangle disappears.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            CommitFieldValue(selectedField);

            if (selectionController.Type == SelectedObjectType.DeleteButton)
            {
                Invalidate(selectionController.Field.GetDeleteButtonBounds(selectionController.EditControl));
            }
            else if (selectionController.Type == SelectedObjectType.ValidationButton)
            {
                Invalidate(selectionController.Field.GetValidationButtonBounds(selectionController.EditControl));
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
        }

        /// <summary>
        /// Draws, for each field in the clip area, its title, its verbs and the side buttons of its
        /// controls; the edit controls paint themselves. A template that is not empty but shows no
        /// fields gets a message instead.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);

            // Fields can be missing while the template has some when the item designer hides them
            // all.
            if (this.IsTemplateAssigned && !BPFields.Template.IsEmptyTemplate && fields.Count == 0)
            {
                string text = string.Format(Resources.TemplateHasNoFields, BPFields.Template.Name);
                TextRenderer.DrawText(e.Graphics, text, Font, new Rectangle(Point.Empty, Size), SystemColors.ControlText, EmptyTemplateFlags);
            }
            else
            {
                foreach (Field field in fields)
                {
                    if (field.Bounds.IntersectsWith(e.ClipRectangle))
                    {
                        if (field == selectedField)
                        {
                            CheckSelectionBrush();
                            e.Graphics.FillRectangle(selectionBrush, field.TitleBounds);
                            TextRenderer.DrawText(e.Graphics, field.Name, Font, field.TitleBounds, Theme.TitleSelectedTextColor, Flags);
                        }
                        else
                        {
                            TextRenderer.DrawText(e.Graphics, field.Name, Font, field.TitleBounds, Theme.TitleTextColor, Flags);
                        }
                        DrawFieldVerbs(e.Graphics, field);

                        // A hot button is backed with the selection colour at half alpha, or full
                        // colour while the mouse is pressed.
                        CheckHotButtonBrush();
                        Brush background = hotButtonBrush;
                        if (hotButtonIsPressed)
                        {
                            CheckSelectionBrush();
                            background = selectionBrush;
                        }
                        if (field.Multivalued)
                        {
                            for (int j = 0; j < field.EditControls.Count; j++)
                            {
                                if (field.EditControls[j] == hotValidationEditControl)
                                {
                                    e.Graphics.FillRectangle(background, field.GetValidationButtonBounds(field.EditControls[j]));
                                }
                                else if (field.EditControls[j] == hotDeleteEditControl)
                                {
                                    e.Graphics.FillRectangle(background, field.GetDeleteButtonBounds(field.EditControls[j]));
                                }

                                // Every control but the last of the stack has a delete button.
                                if (j != field.EditControls.Count - 1)
                                {
                                    DrawDeleteButton(e.Graphics, field.GetDeleteButtonBounds(field.EditControls[j]));
                                }

                                // A validation icon is drawn only when the control has messages,
                                // even though hit testing uses the button area regardless.
                                if (field.ValidationErrors[j].Count > 0)
                                {
                                    DrawValidationButton(e.Graphics, field.GetValidationButtonBounds(field.EditControls[j]));
                                }
                            }
                        }
                        else
                        {
                            if (field.EditControl == hotValidationEditControl)
                            {
                                e.Graphics.FillRectangle(background, field.GetValidationButtonBounds(field.EditControl));
                            }

                            if (field.ValidationErrors[0].Count > 0)
                            {
                                DrawValidationButton(e.Graphics, field.GetValidationButtonBounds(field.EditControl));
                            }
                        }
                    }
                }

                // The focus rectangle is drawn around a focused button only while the host or one
                // of its children has focus.
                if (selectionController.Field != null && selectionController.EditControl != null)
                {
                    if (this.ContainsFocus)
                    {
                        if (selectionController.Type == SelectedObjectType.DeleteButton)
                        {
                            Rectangle rect = selectionController.Field.GetDeleteButtonBounds(selectionController.EditControl);
                            ControlPaint.DrawFocusRectangle(e.Graphics, rect);
                        }
                        else if (selectionController.Type == SelectedObjectType.ValidationButton)
                        {
                            Rectangle rect = selectionController.Field.GetValidationButtonBounds(selectionController.EditControl);
                            ControlPaint.DrawFocusRectangle(e.Graphics, rect);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tab and Shift+Tab go to HandleTabPress; when it returns false the key goes to the base
        /// class, which moves focus out of the control.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Tab)
            {
                if (HandleTabPress(true))
                {
                    return true;
                }
            }
            else if (keyData == (Keys.Shift | Keys.Tab))
            {
                if (HandleTabPress(false))
                {
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Enter moves to the next editable control and Shift+Enter to the previous control,
        /// wrapping at the ends; Space on a focused delete or validation button acts as a click on
        /// it.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Enter && fields.Count > 0)
            {
                FieldEditControl2 newSelection = GetNextEditControl(true, true);
                SetFocus(newSelection, false);
                return true;
            }
            else if (keyData == (Keys.Shift | Keys.Enter) && fields.Count > 0)
            {
                FieldEditControl2 newSelection = GetNextEditControl(false, false);
                SetFocus(newSelection, false);
                return true;
            }
            else if (keyData == Keys.Space && selectionController.Type == SelectedObjectType.DeleteButton)
            {
                RemoveEditControl(selectionController.Field, selectionController.EditControl);
                return true;
            }
            else if (keyData == Keys.Space && selectionController.Type == SelectedObjectType.ValidationButton)
            {
                ShowValidationErrors(selectionController.Field, selectionController.EditControl);
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Clicking inside an editable field selects and focuses it. Pressing over a hot button
        /// also moves keyboard focus onto that button, setting the controller's Field, EditControl
        /// and Type in that order because the first two reset Type.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            foreach (Field field in fields)
            {
                if (field.Bounds.Contains(e.Location) && !field.IsReadOnly)
                {
                    SelectField(field);
                    SetFocusToSelectedField();
                    break;
                }
            }
            base.OnMouseDown(e);

            // Reading ToolTip creates it when needed, so this test always passes.
            if (ToolTip != null)
            {
                ToolTip.Hide(this);
            }

            if (hotValidationEditControl != null)
            {
                hotButtonIsPressed = true;
                Field field = GetFieldFromEditControl(hotValidationEditControl);
                selectionController.Field = field;
                selectionController.EditControl = hotValidationEditControl;
                selectionController.Type = SelectedObjectType.ValidationButton;
                Invalidate(field.GetValidationButtonBounds(hotValidationEditControl));
            }
            else if (hotDeleteEditControl != null)
            {
                hotButtonIsPressed = true;
                Field field = GetFieldFromEditControl(hotDeleteEditControl);
                selectionController.Field = field;
                selectionController.EditControl = hotDeleteEditControl;
                selectionController.Type = SelectedObjectType.DeleteButton;
                Invalidate(field.GetDeleteButtonBounds(hotDeleteEditControl));
            }
        }

        /// <summary>
        /// Restarts the tooltip delay whenever the mouse leaves the small area around where the
        /// delay began, then finds which validation or delete button is under the mouse and
        /// repaints a button that became or stopped being hot.
        /// </summary>
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (ToolTip != null && tooltipTimer != null)
            {
                if (!tooltipTimerStartedLocation.Contains(e.Location))
                {
                    tooltipTimerStartedLocation = Rectangle.Empty;
                    tooltipTimer.Stop();
                    object mouseTarget = GetObjectAtPoint(e.Location);

                    // This can be called while OnMouseEnter fires, make sure we are not showing 
                    // a tooltip for a control that we aren't over anymore
                    if (mouseTarget != toolTipTarget)
                    {
                        toolTipTarget = null;
                        ToolTip.Hide(this);
                    }

                    if (mouseTarget != null)
                    {
                        // With a 4 by 4 drag size, a start at (100, 50) gives the area (98, 48, 4,
                        // 4); moves within it keep the running delay.
                        tooltipTimerStartedLocation = new Rectangle(e.X - SystemInformation.DragSize.Width / 2, e.Y - SystemInformation.DragSize.Height / 2,
                        SystemInformation.DragSize.Width, SystemInformation.DragSize.Height);
                        toolTipTarget = mouseTarget;
                        tooltipTimer.Start();
                    }
                }
            }

            // The validation button is tested before the delete button, and the first match in any
            // field ends the search.
            FieldEditControl2 deleteButtonEditControl = null;
            FieldEditControl2 validationButtonEditControl = null;

            if (fields != null)
            {
                foreach (Field field in fields)
                {
                    if (field.Multivalued)
                    {
                        foreach (FieldEditControl2 editControl in field.EditControls)
                        {
                            if (field.GetValidationButtonBounds(editControl).Contains(e.Location))
                            {
                                validationButtonEditControl = editControl;
                                break;
                            }
                            else if (field.GetDeleteButtonBounds(editControl).Contains(e.Location))
                            {
                                deleteButtonEditControl = editControl;
                                break;
                            }
                        }
                    }
                    else // Not multivalued
                    {
                        if (field.GetValidationButtonBounds(field.EditControl).Contains(e.Location))
                        {
                            validationButtonEditControl = field.EditControl;
                            break;
                        }
                    }

                    if (validationButtonEditControl != null)
                    {
                        break;
                    }
                    else if (deleteButtonEditControl != null)
                    {
                        break;
                    }
                }
            }

            // When the hot validation control changes, the hot delete control is not compared on
            // the same move.
            if (validationButtonEditControl != hotValidationEditControl)
            {
                FieldEditControl2 oldHotValidationEditControl = hotValidationEditControl;
                hotValidationEditControl = validationButtonEditControl;
                if (hotValidationEditControl != null)
                {
                    Field field = GetFieldFromEditControl(hotValidationEditControl);
                    if (field != null)
                    {
                        Invalidate(field.GetValidationButtonBounds(hotValidationEditControl));
                    }
                }

                if (oldHotValidationEditControl != null)
                {
                    Field field = GetFieldFromEditControl(oldHotValidationEditControl);
                    if (field != null)
                    {
                        Invalidate(field.GetValidationButtonBounds(oldHotValidationEditControl));
                    }
                }
            }
            else if (deleteButtonEditControl != hotDeleteEditControl)
            {
                FieldEditControl2 oldHotDeleteEditControl = hotDeleteEditControl;
                hotDeleteEditControl = deleteButtonEditControl;
                if (hotDeleteEditControl != null)
                {
                    Field field = GetFieldFromEditControl(hotDeleteEditControl);
                    if (field != null)
                    {
                        Invalidate(field.GetDeleteButtonBounds(hotDeleteEditControl));
                    }
                }

                if (oldHotDeleteEditControl != null)
                {
                    Field field = GetFieldFromEditControl(oldHotDeleteEditControl);
                    if (field != null)
                    {
                        Invalidate(field.GetDeleteButtonBounds(oldHotDeleteEditControl));
                    }
                }
            }
        }

        /// <summary>
        /// A synthetic move at the cursor's current position sets the hot button and tooltip state
        /// at once when the mouse enters.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            Point p = PointToClient(Cursor.Position);
            OnMouseMove(new MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0, p.X, p.Y, 0));
        }

        /// <summary>
        /// Clears both hot buttons, repainting them, and stops and hides any tooltip.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (hotDeleteEditControl != null)
            {
                Field field = GetFieldFromEditControl(hotDeleteEditControl);
                Invalidate(field.GetDeleteButtonBounds(hotDeleteEditControl));
                hotDeleteEditControl = null;
            }

            if (hotValidationEditControl != null)
            {
                Field field = GetFieldFromEditControl(hotValidationEditControl);
                Invalidate(field.GetValidationButtonBounds(hotValidationEditControl));
                hotValidationEditControl = null;
            }

            // The timer and tooltip are created together, so tooltip is set whenever the timer is.
            if (tooltipTimer != null)
            {
                tooltipTimer.Stop();
                toolTipTarget = null;
                tooltip.Hide(this);
            }

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Releasing over a hot validation button lists its messages; over a hot delete button the
        /// control is removed. Releasing over an enabled verb with commands opens its command menu
        /// below the verb.
        /// </summary>
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);

            hotButtonIsPressed = false;
            if (hotValidationEditControl != null)
            {
                Field field = GetFieldFromEditControl(hotValidationEditControl);
                Invalidate(field.GetValidationButtonBounds(hotValidationEditControl));

                ShowValidationErrors(field, hotValidationEditControl);
            }
            else if (hotDeleteEditControl != null)
            {
                Field field = GetFieldFromEditControl(hotDeleteEditControl);
                Invalidate(field.GetDeleteButtonBounds(hotDeleteEditControl));

                RemoveEditControl(field, hotDeleteEditControl);
            }

            FieldVerb verb = GetObjectAtPoint(e.Location) as FieldVerb;
            if (verb != null && verb.CommandList != null && verb.CommandList.Count > 0 && verb.Enabled == true)
            {
                showingVerbStrip = true;
                Obnevio.Project.LfMenu menu = new Obnevio.Project.LfMenu();
                foreach (Command cmd in verb.CommandList)
                {
                    // A null command becomes an item built without a command.
                    if (cmd == null)
                    {
                        menu.Items.Add(new LfMenuItem());
                    }
                    else
                    {
                        menu.Items.Add(new LfMenuItem(cmd));
                    }
                }
                ContextMenuStrip strip = LfContextMenu.GenerateContextMenuStrip(menu, this);
                Rectangle r = GetFieldFromFieldProperties(verb.Context.Field).GetVerbBounds(verb);
                strip.Show(this, r.X, r.Bottom);
                // Tooltips stay suppressed until the menu closes and VerbStrip_Closed clears the
                // flag.
                strip.Closed += new ToolStripDropDownClosedEventHandler(VerbStrip_Closed);
            }
        }

        /// <summary>
        /// A new Value means new fields, so the whole list is rebuilt through Load.
        /// </summary>
        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            // Fires base.ValueChanged
            base.OnValueChanged(e);

            Load();
        }

        /// <summary>
        /// A new context clears the selection in both the host and the controller.
        /// </summary>
        protected override void OnContextChanged()
        {
            base.OnContextChanged();

            selectedField = null;
            selectionController.Field = null;
            selectionController.EditControl = null;

            UpdateTokenCaches();
        }

        /// <summary>
        /// A field's controls are disabled when the designer marks it read-only, the host is
        /// read-only or the template is read-only.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            foreach (Field field in fields)
            {
                field.IsReadOnly = FieldItemDesigner != null && FieldItemDesigner.IsFieldReadOnly(field.Properties);
                bool readOnly = field.IsReadOnly || this.ReadOnly || BPFields.Template.IsReadOnly;
                if (field.Multivalued)
                {
                    foreach (FieldEditControl2 ec in field.EditControls)
                    {
                        ec.Enabled = !readOnly;
                    }
                }
                else
                {
                    field.EditControl.Enabled = !readOnly;
                }
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Virtual method so that subclasses can override FieldEditControl.
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        protected virtual FieldEditControl2 CreateFieldEditControl(Field field)
        {
            // Used by AddEditControl for the added controls of a multivalued field; the single
            // control of a single-valued field is created in Field.SetValue.
            return new FieldEditControl2(field.Properties);
        }

        /// <summary>
        /// Reinterprets the control's text date string from the old calendar into the new one.
        /// </summary>
        private static void ConvertFromOldCalendarToNewCalendar(Field field, FieldEditControl2 control, string oldKey, string newKey)
        {
            string oldValue = control.Value as string;
            control.Value = LfCalendar.CurrentLfCalendar.ConvertDateString(oldValue, oldKey, newKey);
        }

        /// <summary>
        /// Date and DateTime values are converted from the Gregorian calendar into the current
        /// calendar before display, and Time values are formatted; everything else is assigned as
        /// is.
        /// </summary>
        private static void SetEditControlValue(Field field, FieldEditControl2 control, object value)
        {
            if (field.Properties.Type == FieldType.Date || field.Properties.Type == FieldType.DateTime)
            {
                control.Value = LfCalendar.CurrentLfCalendar.ConvertDateString(value as string,
                    LfCalendar.SupportedCalendars.Gregorian, LfCalendar.CurrentLfCalendar.CurrentCalendarType);
            }
            else if (field.Properties.Type == FieldType.Time)
            {
                control.Value = LfCalendar.CurrentLfCalendar.FormatTimeString(value as string);
            }
            else
            {
                control.Value = value;
            }
        }

        /// <summary>
        /// The control's value is returned as is, except that an empty string becomes null.
        /// </summary>
        private static object GetEditControlValue(Field field, FieldEditControl2 editControl)
        {
            object result = editControl.Value;
            if (result is string)
            {
                if (String.IsNullOrEmpty((string)result))
                {
                    result = null;
                }
            }

            return result;
        }

        /// <summary>
        /// The document class comes from the parent of a BPDocumentProperties item or from a
        /// Document's class; any other item gives null.
        /// </summary>
        private IObnevioDocumentClass GetDocumentClass()
        {
            IObnevioDocumentClass documentClass = null;

            ISessionItem item = BPManager.Instance.CurrentItem;
            BPDocumentProperties documentProperties = item as BPDocumentProperties;
            if (documentProperties != null)
            {
                documentClass = documentProperties.Parent as IObnevioDocumentClass;
            }
            else if (item is Document)
            {
                documentClass = (item as Document).DocumentClass as IObnevioDocumentClass;
            }
            return documentClass;
        }

        void VerbStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            showingVerbStrip = false;
        }

        /// <summary>
        /// Rebuilds the list for the current template. It unsubscribes the old controls, clears
        /// Controls, builds or reuses a Field for each visible template field in designer order,
        /// loads its stored value, attaches verbs, and adds all controls at once. It then restores
        /// the remembered selection, refreshes fields that depend on parent form fields, and relays
        /// out.
        /// </summary>
        private void HandleTemplateChanged()
        {
            prevSelectedField = null;
            selectedField = null;

            foreach (Field field in fields)
            {
                if (field.Multivalued)
                {
                    foreach (FieldEditControl2 editControl in field.EditControls)
                    {
                        RegisterEditControl(editControl, false);
                    }
                }
                else
                {
                    RegisterEditControl(field.EditControl, false);
                }
            }

            // Clearing Controls also removes the two focus panels, so they are added back before
            // the fields' controls.
            Controls.Clear();
            fields.Clear();
            Controls.Add(invisibleFriend);
            Controls.Add(invisibleFriend2);

            IFieldItemDesigner itemDesigner = FieldItemDesigner;
            IFieldVerbDesigner verbDesigner = FieldVerbDesigner;
            // With no BPFields the list stays empty, holding only the two panels.
            if (BPFields == null)
            {
                return;
            }

            IList<FieldProperties> templateFields = BPFields.Template.Fields;
            // The host follows the template's read-only state, which feeds each control's Enabled
            // below.
            ReadOnly = BPFields.Template.IsReadOnly;

            if (templateFields.Count > 0)
            {
                List<Control> newControls = new List<Control>();
                List<FieldProperties> sortedFields = new List<FieldProperties>(templateFields);
                if (itemDesigner != null)
                {
                    sortedFields = new List<FieldProperties>(itemDesigner.SortFields(sortedFields));
                }

                // The previous verb images are disposed before the designer's images replace them.
                foreach (Image image in verbImageList.Values)
                {
                    image.Dispose();
                }
                verbImageList.Clear();

                FieldVerbCollection verbs = null;
                if (verbDesigner != null)
                {
                    foreach (KeyValuePair<string, Image> item in verbDesigner.VerbImages)
                    {
                        verbImageList.Add(item.Key, item.Value);
                    }
                    verbs = verbDesigner.Verbs;
                }

                foreach (FieldProperties properties in sortedFields)
                {
                    // Hidden fields get no Field and no controls.
                    if (itemDesigner != null && itemDesigner.IsFieldHidden(properties))
                    {
                        continue;
                    }

                    // The token list is offered only when the current item is not a Document and
                    // the field is not a Blob.
                    bool showTokenList = !(BPManager.Instance.CurrentItem is Document) && properties.Type != FieldType.Blob;

                    // A multivalued field always gets a fresh Field, since its control stack is
                    // rebuilt from the stored values; other fields reuse the cached one.
                    if (!cachedFields.ContainsKey(properties.Name) || properties.IsMultiValued)
                    {
                        if (properties.IsMultiValued)
                        {
                            cachedFields.Remove(properties.Name);
                        }
                        cachedFields.Add(properties.Name, new Field(this, properties));
                    }

                    Field field = cachedFields[properties.Name];
                    // A cached Field whose type no longer matches is disposed and replaced, so a
                    // field never keeps a control made for another type.
                    if (field.FieldType != properties.Type)
                    {
                        field.Dispose();
                        field = new Field(this, properties);
                        cachedFields[properties.Name] = field;
                    }
                    field.Properties = properties;

                    object[] value;
                    // A field with no stored value starts from GetEmptyValue, an array holding one
                    // empty string.
                    if (!BPFields.TryGetFieldValue(properties.Name, out value))
                    {
                        value = GetEmptyValue(properties);
                    }
                    // Loading with fromLoad true sizes a multivalued stack to the stored values
                    // instead of adding a spare control.
                    field.SetValue(value, true);

                    field.Verbs.Clear();
                    if (verbDesigner != null && verbs != null)
                    {
                        field.WasShowingVerbs = false;
                        foreach (FieldVerb verb in verbs)
                        {
                            if (verb.Context.Field == properties)
                            {
                                field.Verbs.Add(verb);
                                verb.RequestUpdate();
                            }
                        }
                    }

                    fields.Add(field);
                    // Read-only comes from the designer and the host; unlike OnReadOnlyChanged,
                    // the template's own flag reaches it only through the host's ReadOnly set
                    // above.
                    field.IsReadOnly = itemDesigner != null && itemDesigner.IsFieldReadOnly(properties);
                    bool readOnly = field.IsReadOnly || this.ReadOnly;

                    if (field.Multivalued)
                    {
                        foreach (FieldEditControl2 editControl in field.EditControls)
                        {
                            RegisterEditControl(editControl, true);
                            editControl.Enabled = !readOnly;
                            editControl.ShowTokenList = showTokenList;
                            editControl.OnContextChanged();
                            newControls.Add(editControl);
                        }
                    }
                    else
                    {
                        RegisterEditControl(field.EditControl, true);
                        field.EditControl.Enabled = !readOnly;
                        field.EditControl.ShowTokenList = showTokenList;
                        field.EditControl.OnContextChanged();
                        newControls.Add(field.EditControl);
                    }
                }

                // All new controls are added in one call after every field is built.
                Controls.AddRange(newControls.ToArray());

                string templateName = BPFields.Template.Name;
                // The first time a template is shown, its first editable field is remembered, or
                // an empty name when none is editable.
                if (!selectedFieldForTemplate.ContainsKey(templateName))
                {
                    Field firstEditable = null;
                    foreach (Field field in fields)
                    {
                        if (!field.IsReadOnly)
                        {
                            firstEditable = field;
                            break;
                        }
                    }

                    if (firstEditable != null)
                    {
                        selectedFieldForTemplate[templateName] = firstEditable.Name;
                    }
                    else
                    {
                        selectedFieldForTemplate[templateName] = string.Empty;
                    }
                }

                selectedField = null;
                foreach (Field field in fields)
                {
                    if (field.Name == selectedFieldForTemplate[templateName])
                    {
                        bool selectCurrent = true;
                        IBPOptionsEx options = BPManager.Instance.Options as IBPOptionsEx;
                        if (options != null)
                        {
                            // When the options store exists, the remembered field is selected only
                            // while the SelectCurrentField option is false.
                            selectCurrent = !options.GetOption<bool>("SelectCurrentField");
                        }
                        if (selectCurrent)
                        {
                            selectedField = field;
                        }
                    }

                    field.UpdateEditControlWidths();
                    field.ResetSelections();

                    // A parent form field's value decides other fields' values: the provider
                    // returns their ids, and each dependent field is refreshed from the value
                    // store.
                    if (field.Properties != null && field.Properties.IsParentFormField)
                    {
                        object[] value = field.GetValue();
                        if (value != null)
                        {
                            IList<int> formFields = UpdateFormFields(BPFields, field.Properties, value);
                            if (formFields != null)
                            {
                                foreach (int id in formFields)
                                {
                                    Field formField = GetFieldFromFieldId(id);
                                    if (formField == null)
                                    {
                                        continue;
                                    }

                                    object[] currentValue = formField.GetValue();
                                    object[] storedValue = (object[])BPFields.FieldValueStore[formField.Name];
                                    bool needsUpdate = false;
                                    // AcceptString fields are always refreshed.
                                    bool forceUpdate = formField.FieldType == FieldType.AcceptString;

                                    // A dependent field is refreshed when it shows nothing, shows
                                    // null or an empty string, or shows a string that differs from
                                    // the first stored one; when GetValue gives null it is
                                    // refreshed only if something is stored.
                                    if (currentValue != null)
                                    {
                                        if (currentValue.Length == 0)
                                        {
                                            needsUpdate = true;
                                        }
                                        else if (currentValue.Length == 1)
                                        {
                                            object first = currentValue[0];
                                            if (first == null)
                                            {
                                                needsUpdate = true;
                                            }
                                            else if (first is string)
                                            {
                                                if (string.IsNullOrEmpty((string)first))
                                                {
                                                    needsUpdate = true;
                                                }
                                                else if (storedValue != null && storedValue.Length != 0)
                                                {
                                                    string stored = storedValue[0] as string;
                                                    if (stored != null && !stored.Equals((string)first, StringComparison.CurrentCulture))
                                                    {
                                                        needsUpdate = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        needsUpdate = storedValue != null && storedValue.Length != 0;
                                    }

                                    if (needsUpdate || forceUpdate)
                                    {
                                        // The matching template field is found by Id and used to
                                        // reset the controls, and the stored values are assigned
                                        // straight to Value, so SetEditControlValue's calendar and
                                        // time handling is not applied.
                                        foreach (FieldProperties templateField in BPFields.Template.Fields)
                                        {
                                            if (formField.Properties.Id == templateField.Id)
                                            {
                                                if (formField.EditControl != null)
                                                {
                                                    formField.EditControl.UpdateFieldControl(templateField, 0);
                                                    if (storedValue != null && storedValue.Length != 0)
                                                    {
                                                        formField.EditControl.Value = storedValue[0];
                                                    }
                                                }
                                                else if (formField.EditControls != null)
                                                {
                                                    int count = formField.EditControls.Count;
                                                    for (int i = 0; i < count; i++)
                                                    {
                                                        FieldEditControl2 control = formField.EditControls[i];
                                                        control.UpdateFieldControl(templateField, 0);
                                                        if (storedValue != null && storedValue.Length != 0 && i < storedValue.Length)
                                                        {
                                                            control.Value = storedValue[i];
                                                        }
                                                    }
                                                }
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Runs on every path after the early return, so layout and height always follow the
            // rebuilt list.
            UpdateFieldLocations();
            Invalidate(true);
        }

        private void UpdateTokenCaches()
        {
        }

        /// <summary>
        /// Only Date and DateTime fields are converted; Time fields are left as they are.
        /// </summary>
        private void Calendars_CalendarChanged(object sender, ChangedEventArgs<string> e)
        {
            foreach (Field field in fields)
            {
                if (field.Properties.Type == FieldType.DateTime || field.Properties.Type == FieldType.Date)
                {
                    if (field.Properties.IsMultiValued)
                    {
                        foreach (FieldEditControl2 control in field.EditControls)
                        {
                            ConvertFromOldCalendarToNewCalendar(field, control, e.OldValue, e.NewValue);
                        }
                    }
                    else
                    {
                        ConvertFromOldCalendarToNewCalendar(field, field.EditControl, e.OldValue, e.NewValue);
                    }
                }
            }
        }

        /// <summary>
        /// Fills a control's token menu just before it opens: the current session's tokens, then,
        /// for a BPDocumentProperties item, its document class's tokens and the tokens its
        /// identifications and image processes make available. When the sender is a
        /// FieldEditControl2, only tokens it accepts are listed.
        /// </summary>
        private static void FieldEditControl_ShowingMenu(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ControlWithTokens control = sender as ControlWithTokens;

            List<ControlWithTokens.TokenListMenuItem> FieldTokens = new List<ControlWithTokens.TokenListMenuItem>();
            ISupportTokens Session = BPManager.Instance.CurrentSession as ISupportTokens;
            FieldEditControl2 fieldControl = control as FieldEditControl2;
            if (Session != null)
            {
                // General Session Tokens
                foreach (Token tok in Session.GetTokens())
                {
                    if (fieldControl == null || fieldControl.IsValidToken(tok))
                    {
                        FieldTokens.Add(new ControlWithTokens.TokenListMenuItem(tok.DisplayName, tok.Name));
                    }
                }

                // Specific to Item type (Document, Folder, Link, Volume) in Process or Template
                BPDocumentProperties item = BPManager.Instance.CurrentItem as BPDocumentProperties;
                if (item != null)
                {
                    DocumentClass documentClass = item.Parent as DocumentClass;
                    if (documentClass != null)
                    {
                        foreach (Token tok in ((ISupportTokens)documentClass).GetTokens())
                        {
                            if (fieldControl == null || fieldControl.IsValidToken(tok))
                            {
                                FieldTokens.Add(new ControlWithTokens.TokenListMenuItem(tok.DisplayName, tok.Name));
                            }
                        }
 
                        foreach (Token tok in documentClass.Identifications.GetAvailableTokens(null))
                        {
                            if (fieldControl == null || fieldControl.IsValidToken(tok))
                            {
                                FieldTokens.Add(new ControlWithTokens.TokenListMenuItem(tok.DisplayName, tok.Name));
                            }
                        }

                        foreach (Token tok in documentClass.ImageProcesses.GetAvailableTokens(null))
                        {
                            if (fieldControl == null || fieldControl.IsValidToken(tok))
                            {
                                FieldTokens.Add(new ControlWithTokens.TokenListMenuItem(tok.DisplayName, tok.Name));
                            }
                        }
                    }
                }
            }
            if (control != null)
            {
                control.MenuTokenList = FieldTokens;
            }
        }
        /// <summary>
        /// Shows the tooltip once the mouse has rested for the timer's interval, provided the same
        /// target is still under the cursor and no verb menu is open. The text comes from the
        /// field, the verb or the joined validation messages, and appears 21 pixels below the
        /// cursor.
        /// </summary>
        private void ToolTipTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so each rest shows at most one tooltip.
            tooltipTimer.Stop();
            Point p = PointToClient(Cursor.Position);

            object mouseTarget = GetObjectAtPoint(p);

            if (toolTipTarget != null && toolTipTarget == mouseTarget && !showingVerbStrip)
            {
                string tooltipString = string.Empty;
                Field field = toolTipTarget as Field;
                if (field != null)
                {
                    tooltipString = field.ToolTip;
                }

                FieldVerb verbTarget = toolTipTarget as FieldVerb;
                if (verbTarget != null)
                {
                    tooltipString = verbTarget.ToolTipText;
                }

                List<string> fieldValidationMessages = toolTipTarget as List<string>;
                if (fieldValidationMessages != null)
                {
                    tooltipString = string.Join(Environment.NewLine, fieldValidationMessages.ToArray());
                }

                if (RightToLeft == RightToLeft.Yes)
                {
                    // Unicode formatting mark for right-to-left rendering
                    tooltipString = '\u202B' + tooltipString;
                }

                ToolTip.Show(tooltipString, this, p.X, p.Y + 21);
            }
        }

        /// <summary>
        /// Finds the tooltip target at a point, testing each field's title, then its verb strip,
        /// then its validation buttons. A point in the verb strip never falls through to the
        /// field's controls; it returns a verb with tooltip text or moves on to the next field.
        /// </summary>
        private object GetObjectAtPoint(Point p)
        {
            foreach (Field field in fields)
            {
                Rectangle r = field.TitleBounds;
                if (r.Contains(p) && !String.IsNullOrEmpty(field.ToolTip))
                {
                    return field;
                }

                if (field.HasVerbsShowing)
                {
                    r = field.VerbBounds;
                    if (r.Contains(p))
                    {
                        foreach (FieldVerb verb in field.Verbs)
                        {
                            Rectangle bound = field.GetVerbBounds(verb);
                            if (!String.IsNullOrEmpty(verb.ToolTipText) && bound.Contains(p))
                            {
                                return verb;
                            }
                        }
                        continue;
                    }
                }

                r = field.Bounds;
                if (r.Contains(p))
                {
                    if (field.Multivalued)
                    {
                        for (int i = 0; i < field.EditControls.Count; i++)
                        {
                            FieldEditControl2 fieldEditControl = field.EditControls[i];

                            Rectangle bounds = field.GetValidationButtonBounds(fieldEditControl);
                            if (bounds.Contains(p))
                            {
                                if (field.ValidationErrors.Count > i)
                                {
                                    // The message list is returned whenever one exists for that
                                    // control, even if it is empty.
                                    return field.ValidationErrors[i];
                                }
                            }
                        }
                    }
                    else
                    {
                        if (field.GetValidationButtonBounds(field.EditControl).Contains(p))
                        {
                            if (field.ValidationErrors.Count > 0)
                            {
                                return field.ValidationErrors[0];
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The focus panels get and lose focus when a button is selected, so the button's focus
        /// rectangle is repainted.
        /// </summary>
        private void HandleInvisibleFriendGotFocus(object sender, EventArgs e)
        {
            if (selectionController.Type == SelectedObjectType.DeleteButton)
            {
                Invalidate(selectionController.Field.GetDeleteButtonBounds(selectionController.EditControl));
            }
            else if (selectionController.Type == SelectedObjectType.ValidationButton)
            {
                Invalidate(selectionController.Field.GetValidationButtonBounds(selectionController.EditControl));
            }
        }

        private void HandleInvisibleFriendLostFocus(object sender, EventArgs e)
        {
            if (selectionController.Type == SelectedObjectType.DeleteButton)
            {
                Invalidate(selectionController.Field.GetDeleteButtonBounds(selectionController.EditControl));
            }
            else if (selectionController.Type == SelectedObjectType.ValidationButton)
            {
                Invalidate(selectionController.Field.GetValidationButtonBounds(selectionController.EditControl));
            }

            // When focus left the host entirely, every field is committed.
            if (!this.ContainsFocus)
            {
                ApplyChanges();
            }
        }

        /// <summary>
        /// Moves the focus panel to the focused button: to the button's bottom when the button
        /// reaches past the container's height, otherwise to its top. A button at y 400 and 18
        /// tall, in a host at 0 and a panel at 100, reaches 518; against a container height of 500
        /// the panel goes to 418.
        /// </summary>
        private void UpdateInvisibleFriend()
        {
            Rectangle rectangle = Rectangle.Empty;
            if (selectionController.Type == SelectedObjectType.DeleteButton)
            {
                rectangle = selectionController.Field.GetDeleteButtonBounds(selectionController.EditControl);
            }
            else if (selectionController.Type == SelectedObjectType.ValidationButton)
            {
                rectangle = selectionController.Field.GetValidationButtonBounds(selectionController.EditControl);
            }

            EditPanel panel = this.Parent as EditPanel;
            EditPanelContainer container = this.Parent.Parent as EditPanelContainer;

            if (rectangle.Y + Location.Y + panel.Location.Y + rectangle.Height > container.PanelsContainerHeight)
            {
                invisibleFriend.Top = rectangle.Bottom;
            }
            else
            {
                invisibleFriend.Top = rectangle.Top;
            }
        }

        /// <summary>
        /// Linear searches over the shown fields; each returns null when nothing matches.
        /// </summary>
        private Field GetFieldFromEditControl(FieldEditControl2 editControl)
        {
            foreach (Field field in fields)
            {
                if (field.Multivalued && field.EditControls.Contains(editControl))
                {
                    return field;
                }
                else if (!field.Multivalued && field.EditControl == editControl)
                {
                    return field;
                }
            }
            return null;
        }

        private Field GetFieldFromFieldProperties(FieldProperties properties)
        {
            foreach (Field field in fields)
            {
                if (field.Properties == properties)
                {
                    return field;
                }
            }
            return null;
        }

        private Field GetFieldFromFieldId(int fieldId)
        {
            foreach (Field field in fields)
            {
                if (field.Properties.Id == fieldId)
                {
                    return field;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds an extra control for a multivalued field. It stays hidden while it is registered,
        /// set up, appended to the field and laid out, and is shown only once it is in place.
        /// </summary>
        private void AddEditControl(Field field)
        {
            FieldEditControl2 editControl = CreateFieldEditControl(field);
            editControl.Visible = false;

            RegisterEditControl(editControl, true);

            field.IsReadOnly = FieldItemDesigner != null && FieldItemDesigner.IsFieldReadOnly(field.Properties);
            bool readOnly = field.IsReadOnly || this.ReadOnly;
            editControl.Enabled = !readOnly;
            editControl.ShowTokenList = !(BPManager.Instance.CurrentItem is Document) && field.Properties.Type != FieldType.Blob;
            editControl.OnContextChanged();

            field.AddEditControl(editControl);
            Controls.Add(editControl);

            UpdateFieldLocations();

            editControl.Visible = true;
        }

        /// <summary>
        /// Removes one control of a multivalued field. Hot references to it are cleared first so
        /// painting and mouse handling stop using it, and its events are unsubscribed. Unless
        /// setSelection is false, focus then goes to the last remaining control before the layout
        /// is rebuilt.
        /// </summary>
        private void RemoveEditControl(Field field, FieldEditControl2 editControl, bool setSelection = true)
        {
            if (editControl == hotValidationEditControl)
            {
                hotValidationEditControl = null;
            }

            if (editControl == hotDeleteEditControl)
            {
                hotDeleteEditControl = null;
            }

            RegisterEditControl(editControl, false);

            field.RemoveEditControl(editControl);

            if (setSelection && field.EditControls.Count > 0)
            {
                ((ICustomSelectionFocus)field.EditControls[field.EditControls.Count - 1]).SetSelectionFocus(false);
            }

            Controls.Remove(editControl);

            UpdateFieldLocations();
        }
        
        /// <summary>
        /// Stacks the fields from the top and numbers their controls from tab index 2, after the
        /// two focus panels at 0 and 1. The host's height becomes the total, so with a font height
        /// of 13 the empty-template message gets 13 * 6 = 78 pixels.
        /// </summary>
        private void UpdateFieldLocations()
        {
            int height = 0;
            int tabIndex = 2;
            if (this.IsTemplateAssigned && !BPFields.Template.IsEmptyTemplate && this.fields.Count == 0) 
            {
                height = Font.Height * 6; // 6 lines to render the warning to the upper right or left corner depending on locale.
            }
            else if (fields.Count > 0)
            {
                foreach (Field field in fields)
                {
                    field.UpdateLocation(height);
                    field.UpdateTabIndices(ref tabIndex);
                    height += field.Bounds.Height;
                }
            }

            Height = height;
        }

        /// <summary>
        /// Lists the control's messages in a menu, one item each, shown below the validation button
        /// at its left edge, or its right edge in right-to-left layout.
        /// </summary>
        private void ShowValidationErrors(Field field, FieldEditControl2 editControl)
        {
            validationStrip.Items.Clear();
            if (field.Multivalued)
            {
                int index = field.EditControls.IndexOf(editControl);
                if (index >= 0)
                {
                    foreach (string s in field.ValidationErrors[index])
                    {
                        validationStrip.Items.Add(s);
                    }
                }
            }
            else
            {
                foreach (string s in field.ValidationErrors[0])
                {
                    validationStrip.Items.Add(s);
                }
            }

            Rectangle fieldRect = field.GetValidationButtonBounds(editControl);
            validationStrip.Show(this, new Point(RightToLeft == RightToLeft.Yes ? fieldRect.Right : fieldRect.X, fieldRect.Bottom));
        }

        /// <summary>
        /// Runs on the UI thread when posted from IdleUpdate.
        /// </summary>
        private void InvalidateRegions(Rectangle[] regions)
        {
            foreach (Rectangle r in regions)
            {
                Invalidate(r);
            }
        }
        private bool HandleVerbUpdate(
            Field field,
            FieldVerb verb,
            FieldVerbUpdateArgs updateArgs)
        {
            return false;
        }
        /// <summary>
        /// Draws each visible verb whose image key is known, inset by the border: a verb at (17, y,
        /// 18, 20) draws into (18, y + 2, 16, 16). A disabled verb is drawn greyed at the inset's
        /// top-left corner.
        /// </summary>
        private void DrawFieldVerbs(Graphics g, Field field)
        {
            if (field.HasVerbsShowing)
            {
                foreach (FieldVerb verb in field.Verbs)
                {
                    if (verb.Visible && !String.IsNullOrEmpty(verb.ImageKey) && verbImageList.ContainsKey(verb.ImageKey))
                    {
                        Rectangle vbounds = field.GetVerbBounds(verb);
                        Rectangle drawRect = new Rectangle(vbounds.X + Field.VerbBorderHorz, vbounds.Y + Field.VerbBorderVert, 
                            vbounds.Width - 2*Field.VerbBorderHorz, vbounds.Height-2*Field.VerbBorderVert);
                        if (verb.Enabled)
                        {
                            g.DrawImage(verbImageList[verb.ImageKey], drawRect);
                        }
                        else
                        {
                            ControlPaint.DrawImageDisabled(g, verbImageList[verb.ImageKey], drawRect.X, drawRect.Y, BackColor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Centres the image in the button: an 18-pixel button with a 16-pixel image is drawn 1
        /// pixel in from each edge.
        /// </summary>
        private void DrawValidationButton(Graphics g, Rectangle buttonBounds)
        {
            int imageX = buttonBounds.X + (buttonBounds.Width - validationImage.Width) / 2;
            int imageY = buttonBounds.Y + (buttonBounds.Height - validationImage.Height) / 2;
            g.DrawImage(validationImage, imageX, imageY, validationImage.Width, validationImage.Height);
        }

        private void DrawDeleteButton(Graphics g, Rectangle buttonBounds)
        {
            int imageX = buttonBounds.X + (buttonBounds.Width - deleteImage.Width) / 2;
            int imageY = buttonBounds.Y + (buttonBounds.Height - deleteImage.Height) / 2;
            g.DrawImage(deleteImage, imageX, imageY, deleteImage.Width, deleteImage.Height);
        }

        /// <summary>
        /// The brush is rebuilt whenever the theme's selected colour changes, so title painting
        /// follows theme changes.
        /// </summary>
        private void CheckSelectionBrush()
        {
            if (selectionBrush != null && selectionBrush.Color != Theme.TitleSelectedBackColor)
            {
                selectionBrush.Dispose();
                selectionBrush = null;
            }

            // Create the brush if it is not valid
            if (selectionBrush == null)
            {
                selectionBrush = new SolidBrush(Theme.TitleSelectedBackColor);
            }
        }

        /// <summary>
        /// Same as CheckSelectionBrush, for the selected colour at alpha 128.
        /// </summary>
        private void CheckHotButtonBrush()
        {
            Color entryColor = Color.FromArgb(128, Theme.TitleSelectedBackColor);
            if (hotButtonBrush != null && hotButtonBrush.Color != entryColor)
            {
                hotButtonBrush.Dispose();
                hotButtonBrush = null;
            }

            // Create the brush if it is not valid
            if (hotButtonBrush == null)
            {
                hotButtonBrush = new SolidBrush(entryColor);
            }
        }

        /// <summary>
        /// Moves keyboard focus inside the host and returns true, or returns false to let Tab leave
        /// the host. Within each control the order is validation button, edit control, delete
        /// button. Forward, Tab leaves after the last control of the last editable field; backward,
        /// it leaves before the first when that control is valid or its validation button already
        /// has focus.
        /// </summary>
        private bool HandleTabPress(bool forward)
        {
            if (forward)
            {
                if (selectionController.Type == SelectedObjectType.ValidationButton)
                {
                    selectionController.Type = SelectedObjectType.EditControl;
                    ((ICustomSelectionFocus)(selectionController.EditControl)).SetSelectionFocus(false);
                }
                else if (selectionController.Type == SelectedObjectType.EditControl)
                {
                    // True only when a field is selected and every field after it is read-only.
                    bool allFieldsAfterReadOnly = selectionController.Field != null;
                    if (selectionController.Field != null)
                    {
                        for (int i = (fields.IndexOf(selectionController.Field) + 1); i < fields.Count; i++)
                        {
                            if (!fields[i].IsReadOnly)
                            {
                                allFieldsAfterReadOnly = false;
                                break;
                            }
                        }
                    }

                    bool isLastMultiVal = ((selectionController.Field != null && selectionController.Field.Multivalued) && selectionController.Field.EditControls.IndexOf(selectionController.EditControl) == selectionController.Field.EditControls.Count - 1);

                    bool isLastEditControl = (allFieldsAfterReadOnly && (!selectionController.Field.Multivalued || isLastMultiVal));

                    if (isLastEditControl) // allow system processing last tab to occur if we are on the last control
                    {
                        return false;
                    }

                    // Allow tabbing through the token list of the control.
                    if (selectionController.EditControl.ShowTokenList && selectionController.EditControl.InputControl.ContainsFocus)
                    {
                        return false;
                    }
                    if (selectionController.Field.CanBeDeleted(selectionController.EditControl))
                    {
                        selectionController.Type = SelectedObjectType.DeleteButton;
                    }
                    else
                    {
                        SelectNextFieldEditControl(true);

                        // System will process Tab, passing on to parent.
                        if (selectionController.Type == SelectedObjectType.Uninitialized)
                        {
                            return false;
                        }
                    }
                }
                else if (selectionController.Type == SelectedObjectType.DeleteButton)
                {
                    SelectNextFieldEditControl(true);
                }
                else // Uninitialized
                {
                    return false;
                }
            }
            else
            {
                // True only when a field is selected and every field before it is read-only.
                bool allFieldsBeforeReadOnly = selectionController.Field != null;
                if (selectionController.Field != null)
                {
                    for (int i = (fields.IndexOf(selectionController.Field) - 1); i >= 0; i--)
                    {
                        if (!fields[i].IsReadOnly)
                        {
                            allFieldsBeforeReadOnly = false;
                            break;
                        }
                    }
                }

                bool isFirstMultiVal = ((selectionController.Field != null && selectionController.Field.Multivalued) && selectionController.Field.EditControls.IndexOf(selectionController.EditControl) == 0);

                bool isFirstEditControl = (allFieldsBeforeReadOnly && (!selectionController.Field.Multivalued || isFirstMultiVal));

                if (isFirstEditControl
                    && (selectionController.Type == SelectedObjectType.EditControl && selectionController.Field.IsValid(selectionController.EditControl) // Allow system processing first tab to occur if we at the bottom and there is no prob with the validators
                        || selectionController.Type == SelectedObjectType.ValidationButton))
                {
                    return false;
                }

                if (selectionController.Type == SelectedObjectType.ValidationButton)
                {
                    SelectNextFieldEditControl(false);
                }
        
                else if (selectionController.Type == SelectedObjectType.EditControl)
                {
                    // Allow tabbing through the token list of the control.
                    if (selectionController.EditControl.ShowTokenList && !selectionController.EditControl.InputControl.ContainsFocus)
                    {
                        return false;
                    }
                    if (selectionController.Field.IsValid(selectionController.EditControl))
                    {
                        SelectNextFieldEditControl(false);
                    }
                    else
                    {
                        // An invalid control's validation button comes before it, so Shift+Tab
                        // stops there first.
                        selectionController.Type = SelectedObjectType.ValidationButton;
                    }
                }
                else if (selectionController.Type == SelectedObjectType.DeleteButton)
                {
                    selectionController.Type = SelectedObjectType.EditControl;
                    ((ICustomSelectionFocus)(selectionController.EditControl)).SetSelectionFocus(true);
                }
            }

            return true;
        }

        /// <summary>
        /// Moves to the next or previous control and picks the part of it to focus. Going forward,
        /// an invalid control's validation button is focused first; going back, a deletable
        /// control's delete button is. With no control to move to, the selection is cleared.
        /// </summary>
        private void SelectNextFieldEditControl(bool forward)
        {
            FieldEditControl2 next = GetNextEditControl(forward, true);
            if (next == null)
            {
                selectionController.Field = null;
                selectionController.EditControl = null;
                selectedField = null;
            }
            else
            {
                selectionController.EditControl = next;
                selectionController.Field = GetFieldFromEditControl(selectionController.EditControl);
                SelectField(selectionController.Field);
                if (forward)
                {
                    if (selectionController.Field.IsValid(selectionController.EditControl))
                    {
                        selectionController.Type = SelectedObjectType.EditControl;
                        ((ICustomSelectionFocus)(selectionController.EditControl)).SetSelectionFocus(false);
                    }
                    else
                    {
                        selectionController.Type = SelectedObjectType.ValidationButton;
                    }
                }
                else
                {
                    if (selectionController.Field.CanBeDeleted(selectionController.EditControl))
                    {
                        selectionController.Type = SelectedObjectType.DeleteButton;
                    }
                    else
                    {
                        selectionController.Type = SelectedObjectType.EditControl;
                        ((ICustomSelectionFocus)(selectionController.EditControl)).SetSelectionFocus(true);       
                    }
                }
            }
        }

        /// <summary>
        /// Select the field.
        /// </summary>
        /// <param name="field"></param>
        private void SelectField(Field field)
        {
            SelectField(field, false);
        }

        /// <summary>
        /// Commits the old field before switching, repaints both titles at once, and remembers the
        /// new choice for the template when that template already has an entry.
        /// </summary>
        private void SelectField(Field field, bool fromChildGotFocus)
        {
            if (field != selectedField)
            {
                CommitFieldValue(selectedField);
                prevSelectedField = selectedField;
                selectedField = field;

                if (prevSelectedField != null)
                {
                    Invalidate(prevSelectedField.Bounds);
                }
                if (selectedField != null)
                {
                    Invalidate(selectedField.Bounds);
                }
                Update();

                if (selectedFieldForTemplate.ContainsKey(BPFields.Template.Name))
                {
                    if (field != null)
                    {
                        selectedFieldForTemplate[BPFields.Template.Name] = field.Name;
                    }
                    else
                    {
                        selectedFieldForTemplate[BPFields.Template.Name] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Selects the next EditControl, using selectedField as the starting point. Will wrap around.
        /// </summary>
        /// <returns>The next FieldEditControl, Could be selectedField or another FieldEditControl. null if there are no FieldEditControls</returns>
        private FieldEditControl2 GetNextEditControl(bool forward)
        {
            return GetNextEditControl(forward, false);
        }

        /// <summary>
        /// Selects the next editable field, using selectedField as the starting point. Will wrap around.
        /// </summary>
        /// <param name="forward">Forward or backward direction to select the next field</param>
        /// <param name="editable">If editable is true, only select a editable control. Otherwise any control.</param>
        /// <returns>The next editable FieldEditControl, Could be selectedField or another FieldEditControl. null if there are no FieldEditControls</returns>
        private FieldEditControl2 GetNextEditControl(bool forward, bool editable)
        {
            // Finds the control after or before the current one, wrapping at the ends. Within a
            // multivalued field it steps through the stack; from the last control forward, or the
            // first backward, it moves to the next field that is not read-only. Going backward
            // into a multivalued field lands on its last control.
            if (forward)
            {
                Field nextField = null;
                int editControlIndex = 0;
                if (selectedField == null)
                {
                    if (editable)
                    {
                        foreach (Field f in fields)
                        {
                            if (!f.IsReadOnly)
                            {
                                nextField = f;
                                break;
                            }
                        }
                    }
                    else if (fields.Count > 0)
                    {
                        nextField = fields[0];
                    }
                }
                else
                {
                    int index = -1;
                    if (selectionController.Type == SelectedObjectType.EditControl)
                    {
                        if (selectedField.Multivalued)
                        {
                            for (int i = 0; i < selectedField.EditControls.Count; i++)
                            {
                                if (selectedField.EditControls[i].ContainsFocus)
                                {
                                    index = i;
                                }
                            }
                        }
                    }
                    else if (selectionController.Type == SelectedObjectType.DeleteButton ||
                             selectionController.Type == SelectedObjectType.ValidationButton)
                    {
                        if (selectedField.Multivalued)
                        {
                            index = selectedField.EditControls.IndexOf(selectionController.EditControl);
                        }
                    }

                    // When no control of a multivalued stack has focus, index stays -1 and the
                    // search starts again at its first control.
                    if (!selectedField.Multivalued || index == selectedField.EditControls.Count - 1)
                    {
                        int selfIndex = fields.IndexOf(selectedField);
                        selfIndex = ++selfIndex % fields.Count;
                        if (fields[selfIndex].IsReadOnly)
                        {
                            // count is the field index after the current one. With fields [A,
                            // B(ro)] and A selected, the loop stops at A, index 0 = count - 1, so
                            // null is returned; count == selfIndex catches a full loop with no
                            // editable field.
                            int count = selfIndex;
                            for (int i = 0; i < fields.Count; i++)
                            {
                                selfIndex++;
                                selfIndex %= fields.Count; 
                                if (!fields[selfIndex].IsReadOnly)
                                {
                                    break;
                                }
                            }

                            if (count-1 == selfIndex || count == selfIndex)
                            {
                                return null; // it has wrapped all the way around, no more editable controls
                            }
                        }
                        nextField = fields[selfIndex];
                    }
                    else
                    {
                        nextField = selectedField;
                        editControlIndex = index + 1;
                    }
                }

                if (nextField == null)
                {
                    return null;
                }
                else
                {
                    if (nextField.Multivalued)
                    {
                        return nextField.EditControls[editControlIndex];
                    }
                    else
                    {
                        return nextField.EditControl;
                    }
                }
            }
            else // Has to be backwards
            {
                Field prevField = null;
                int editControlIndex = 0;
                if (selectedField == null)
                {
                    if (editable)
                    {
                        for (int i = fields.Count - 1; i >= 0; i--)
                        {
                            if (!fields[i].IsReadOnly)
                            {
                                prevField = fields[i];
                                break;
                            }
                        }
                    }
                    else
                    {
                        prevField = fields[fields.Count - 1];
                    }
                }
                else
                {
                    int index = -1;
                    if (selectionController.Type == SelectedObjectType.EditControl)
                    {
                        if (selectedField.Multivalued)
                        {
                            for (int i = 0; i < selectedField.EditControls.Count; i++)
                            {
                                if (selectedField.EditControls[i].ContainsFocus)
                                {
                                    index = i;
                                }
                            }
                        }
                    }
                    else if (selectionController.Type == SelectedObjectType.DeleteButton ||
                             selectionController.Type == SelectedObjectType.ValidationButton)
                    {
                        if (selectedField.Multivalued)
                        {
                            index = selectedField.EditControls.IndexOf(selectionController.EditControl);
                        }
                    }

                    if (!selectedField.Multivalued || index == 0)
                    {
                        int selfIndex = fields.IndexOf(selectedField);
                        // Adding fields.Count before the modulo keeps the index non-negative: from
                        // field 0 of 3, (-1 + 3) % 3 = 2.
                        selfIndex = (--selfIndex + fields.Count) % fields.Count;
                        if (fields[selfIndex].IsReadOnly)
                        {
                            for (int i = 1; i < fields.Count; i++)
                            {
                                selfIndex = (--selfIndex + fields.Count) % fields.Count;
                                if (!fields[selfIndex].IsReadOnly)
                                {
                                    break;
                                }
                            }
                        }
                        prevField = fields[selfIndex];

                        if (prevField.Multivalued)
                        {
                            editControlIndex = prevField.EditControls.Count - 1;
                        }
                    }
                    else
                    {
                        prevField = selectedField;
                        editControlIndex = index - 1;
                    }
                }

                if (prevField == null)
                {
                    return null;
                }
                else
                {
                    if (prevField.Multivalued)
                    {
                        return prevField.EditControls[editControlIndex];
                    }
                    else
                    {
                        return prevField.EditControl;
                    }
                }
            }
        }

        /// <summary>
        /// Focuses the selected field, first picking the first editable one when none is selected.
        /// A multivalued field gets focus in its last control. The controller is set afterwards in
        /// the Field, EditControl, Type order.
        /// </summary>
        private void SetFocusToSelectedField()
        {
            // Always select the first editable field when a valid Template is assigned.
            if (selectedField == null)
            {
                FieldEditControl2 nextEditControl = GetNextEditControl(true, true);
                if (nextEditControl != null)
                {
                    selectedField = GetFieldFromEditControl(nextEditControl);
                }
            }
            if (selectedField != null)
            {
                FieldEditControl2 focusControl = null;
                if (!selectedField.Multivalued && selectedField.EditControl != null)
                {
                    focusControl = selectedField.EditControl;
                }
                else if (selectedField.Multivalued && selectedField.EditControls.Count > 0)
                {
                    focusControl = selectedField.EditControls[selectedField.EditControls.Count - 1];
                }

                SetFocus(focusControl, false);
                selectionController.Field = selectedField;
                selectionController.EditControl = focusControl;
                selectionController.Type = SelectedObjectType.EditControl;
            }
        }

        /// <summary>
        /// Controls that implement ICustomSelectionFocus choose their own inner focus and get the
        /// direction; others are just focused.
        /// </summary>
        private void SetFocus(Control control, bool back)
        {
            if (control != null)
            {
                if (control is ICustomSelectionFocus)
                {
                    ((ICustomSelectionFocus)control).SetSelectionFocus(back);
                }
                else
                {
                    control.Focus();
                }
            }
        }

        private void CommitFieldValue(Field field)
        {
            CommitFieldValue(field, true, true);
        }

        /// <summary>
        /// Checks to see if any property has changed, and commits the change to the Designer if needed.
        /// </summary>
        private void CommitFieldValue(Field field, bool commit, bool notify)
        {
            // Only the outermost call does work: CompareExchange sets the flag from 0 to 1, so a
            // nested call sees 1 and returns, and the finally block puts it back to 0.
            if (System.Threading.Interlocked.CompareExchange(ref commitInProgress, 1, 0)==0)
            {
                try
                {
                    if (field != null)
                    {
                        object[] oldValue = BPFields.GetFieldValue(field.Properties);
                        object[] value = field.GetValue();

                        // Nothing is written, marked modified or validated unless the shown values
                        // differ from those stored in BPFields.
                        bool dirty = FieldValueUtility.FieldValueDiffers(oldValue, value);
                        if (dirty)
                        {
                            IFieldItemDesigner designer = FieldItemDesigner;
                            int column = 0;
                            if (commit)
                            {
                                BPFields.SetFieldValue(field.Properties, value);
                            }
                            if (column != 0)
                            {
                                RefreshValue();
                            }

                            IStorageItem item = BPManager.Instance.CurrentItem as IStorageItem;
                            if (item != null && dirty)
                            {
                                item.MarkModified();

                                BPItemDesigner bpDesigner = designer as BPItemDesigner;
                                if (bpDesigner != null)
                                {
                                    // The designer validates the value under the property name
                                    // "Field." followed by the field's name.
                                    bpDesigner.ValidateProperty("Field." + field.Properties.Name, value, new List<string>());
                                }
                            }
                        }
                    }
                }
                finally
                {
                    System.Threading.Interlocked.Decrement(ref commitInProgress);
                }
            }
        }

        /// <summary>
        /// Inserts the chosen token between the token start and end characters into a TextBox or
        /// ComboBox input; other input controls are left alone.
        /// </summary>
        private void FieldEditControl_TokenSelected(object sender, StringArgs args)
        {
            FieldEditControl2 fieldEditControl = sender as FieldEditControl2;

            if (fieldEditControl.InputControl is TextBox)
            {
                ControlWithTokens.InsertTokenIntoTextBox((TextBox)fieldEditControl.InputControl, args.StringData, Resources.TokenStartChar, Resources.TokenEndChar);
            }
            else if (fieldEditControl.InputControl is ComboBox)
            {
                ControlWithTokens.InsertTokenIntoComboBox((ComboBox)fieldEditControl.InputControl, args.StringData, Resources.TokenStartChar, Resources.TokenEndChar);
            }
        }

        /// <summary>
        /// Subscribes or unsubscribes the host's handlers on an edit control at most once, using
        /// registeredEditControls. Removing a newly created delegate works because delegates
        /// compare equal by target and method.
        /// </summary>
        private void RegisterEditControl(FieldEditControl2 editControl, bool subscribe)
        {
            if (subscribe)
            {
                if (!registeredEditControls.Contains(editControl))
                {
                    registeredEditControls.Add(editControl);
                    editControl.ValueChanged += new EventHandler<ChangedEventArgs<object>>(FieldEditControl_ValueChanged);
                    editControl.ChildGotFocus += new EventHandler<EventArgs<Control>>(FieldEditControl_ChildGotFocus);
                    editControl.ChildLostFocus += new EventHandler<EventArgs<Control>>(FieldEditControl_ChildLostFocus);
                    editControl.ShowingMenu += new System.ComponentModel.CancelEventHandler(FieldEditControl_ShowingMenu);
                    editControl.TokenSelected += new ControlWithTokens.TokenSelectedHandler(FieldEditControl_TokenSelected);
                }
            }
            else
            {
                if (registeredEditControls.Contains(editControl))
                {
                    registeredEditControls.Remove(editControl);
                    editControl.ValueChanged -= new EventHandler<ChangedEventArgs<object>>(FieldEditControl_ValueChanged);
                    editControl.ChildGotFocus -= new EventHandler<EventArgs<Control>>(FieldEditControl_ChildGotFocus);
                    editControl.ChildLostFocus -= new EventHandler<EventArgs<Control>>(FieldEditControl_ChildLostFocus);
                    editControl.ShowingMenu -= new System.ComponentModel.CancelEventHandler(FieldEditControl_ShowingMenu);
                    editControl.TokenSelected -= new ControlWithTokens.TokenSelectedHandler(FieldEditControl_TokenSelected);
                }
            }
        }

        private object[] GetEmptyValue(FieldProperties field)
        {
            FieldType type = field.Type;
            return new object[] { String.Empty };
        }

        /// <summary>
        /// Focus inside an edit control selects its field and records that control as the focused
        /// one.
        /// </summary>
        private void FieldEditControl_ChildGotFocus(object sender, EventArgs<Control> e)
        {
            Field field = GetFieldFromEditControl((FieldEditControl2)sender);
            if (field != null)
            {
                SelectField(field, true);
                selectionController.Field = field;
                selectionController.EditControl = (FieldEditControl2)sender;
                selectionController.Type = SelectedObjectType.EditControl;
            }
        }

        /// <summary>
        /// When focus has left the host entirely, the field is committed; when it stayed inside and
        /// the field is a parent form field, the fields that depend on it are refreshed.
        /// </summary>
        private void FieldEditControl_ChildLostFocus(object sender, EventArgs<Control> e)
        {
            Field field = GetFieldFromEditControl((FieldEditControl2)sender);

            if (!this.ContainsFocus) // Applying when we lose focus to the application at all
            {
                CommitFieldValue(field);
            }
            else
            {
                if (field != null && field.Properties != null && field.Properties.IsParentFormField)
                {
                    UpdateFormFields(field);
                }
            }
        }

        /// <summary>
        /// Writes the parent field's value into the value store, then loads each dependent field
        /// from whatever the store holds for it, through SetValue so its controls and validation
        /// are updated.
        /// </summary>
        private void UpdateFormFields(Field field)
        {
            object[] value = field.GetValue();
            IList<int> formFields = UpdateFormFields(BPFields, field.Properties, value);
            if (formFields != null)
            {
                foreach (int id in formFields)
                {
                    Field formField = GetFieldFromFieldId(id);
                    if (formField == null)
                    {
                        continue;
                    }
                    foreach (FieldProperties property in BPFields.Template.Fields)
                    {
                        if (formField.Properties.Id == property.Id)
                        {
                            // 1. Assign the form changed value to the BPFields
                            BPFields.FieldValueStore[field.Name] = value;

                            // 2. Assign the form changed value to the edit control
                            formField.SetValue((object[])BPFields.FieldValueStore[property.Name]);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every edit. Changing the last control of a multivalued stack adds a new one
        /// below it; the field is then validated, dependents of a parent form field are refreshed,
        /// and the item is marked modified when the value differs from the store. The value itself
        /// is written to BPFields later, by CommitFieldValue.
        /// </summary>
        private void FieldEditControl_ValueChanged(object sender, ChangedEventArgs<object> e)
        {
            try
            {
                FieldEditControl2 editControl = (FieldEditControl2)sender;
                Field field = GetFieldFromEditControl(editControl);

                if (field != null)
                {
                    if (field.Multivalued && field.EditControls[field.EditControls.Count - 1] == editControl)
                    {
                        AddEditControl(field);
                    }

                    object[] oldValue = BPFields.GetFieldValue(field.Properties);
                    object[] value = field.GetValue();

                    field.Validate(value);

                    if (field.Properties != null && field.Properties.IsParentFormField)
                    {
                        this.UpdateFormFields(field);
                    }
                    
                    Invalidate(field.Bounds);

                    IStorageItem item = BPManager.Instance.CurrentItem as IStorageItem;
                    if (item != null && FieldValueUtility.FieldValueDiffers(oldValue, value))
                    {
                        item.MarkModified();
                    }
                }
            }
            catch // if an exception is occurring, we don't want to halt the UX
            {
            }
        }

        /// <summary>
        /// Returns the ids of the fields that the repository's information provider updates from
        /// the parent field's new value, or null when there is no document class or provider.
        /// </summary>
        private IList<int> UpdateFormFields(BPFields fields, FieldProperties updatedField, object[] fieldValue)
        {
            IList<int> result = null;
            IObnevioDocumentClass documentClass = GetDocumentClass();
            if (documentClass != null)
            {
                IRepositoryInfoProvider provider = documentClass.ConnectionFactory.CreateRepositoryInformationProvider(null);
                if (provider != null)
                {
                    result = provider.UpdateFormFields(fields.Template, fields.FieldValueStore, updatedField, fieldValue, -1, true);
                }
            }
            return result;
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.invisibleFriend2 = new System.Windows.Forms.Panel();
            this.invisibleFriend = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // invisibleFriend2
            // 
            this.invisibleFriend2.BackColor = System.Drawing.Color.Transparent;
            this.invisibleFriend2.Location = new System.Drawing.Point(0, 0);
            this.invisibleFriend2.Name = "invisibleFriend2";
            this.invisibleFriend2.Size = new System.Drawing.Size(0, 0);
            this.invisibleFriend2.TabIndex = 1;
            this.invisibleFriend2.TabStop = true;
            // 
            // invisibleFriend
            // 
            this.invisibleFriend.BackColor = System.Drawing.Color.Transparent;
            this.invisibleFriend.Location = new System.Drawing.Point(0, 0);
            this.invisibleFriend.Name = "invisibleFriend";
            this.invisibleFriend.Size = new System.Drawing.Size(0, 0);
            this.invisibleFriend.TabIndex = 0;
            this.invisibleFriend.TabStop = true;
            // 
            // FieldsEditControl2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.invisibleFriend);
            this.Controls.Add(this.invisibleFriend2);
            this.Name = "FieldsEditControl2";
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // All cleanup here runs only when disposing and when components is not null.
            if (disposing)
            {
                if (components != null)
                {
                    if (verbImageList != null)
                    {
                        Dictionary<string, Image>.ValueCollection images = verbImageList.Values;
                        verbImageList.Clear();
                        foreach (Image vimage in images)
                        {
                            vimage.Dispose();
                        }
                    }
                    if (registeredEditControls != null)
                    {
                        registeredEditControls.Clear();
                    }
                    if (selectionBrush != null)
                    {
                        selectionBrush.Dispose();
                        selectionBrush = null;
                    }
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

    }
}
