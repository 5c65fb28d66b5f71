/*
 * An edit panel that hosts one fields viewer bound to a BPFields value and keeps its own height
 * fitted to the viewer's preferred size. Load runs on every value change and takes one of two
 * paths. If the template name, field count or field names differ from the snapshot in
 * fieldDefinitions, it rebuilds the viewer. Otherwise it only pushes model values that differ from
 * what the viewer shows. RefreshValue uses the same test. When the "SelectCurrentField" option is
 * on, the last focused field is remembered and refocused through ICustomSelectionFocus. Handlers
 * on the parent and grandparent suspend layout while the parent is out of its container.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Scanning.Logging;
using Obnevio.FieldsViewer;
using Obnevio.FieldsViewer.Views;
using Obnevio.UI.EditPanel;
using Obnevio.ComponentModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.UI
{
    public class FieldViewerEditPanel : EditPanelControlBase, ICustomSelectionFocus
    {
        #region Private Fields
        private readonly ScanningFieldPresenter presenter;
        /// <summary>
        /// Makes the suspend in Parent_ControlRemoved2 happen once, and the resume in
        /// Parent_ControlAdded2 happen only after a matching suspend.
        /// </summary>
        private bool isLayoutSuspended = false;
        private readonly bool isDocumentClass;
        /// <summary>
        /// Display name of the field to focus. It is set by GetDefaultField results and by
        /// HandleFieldGotFocus, and read by SetSelectionFocus.
        /// </summary>
        private string fieldToSelect;
        private bool selectCurrentField;
        private string currentTemplate;
        /// <summary>
        /// Snapshot of the template's fields at the last full load, compared by name and order in
        /// HasFieldsDefinitionChanged.
        /// </summary>
        private List<FieldProperties> fieldDefinitions = new List<FieldProperties>();
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Parent and grandparent currently hooked, kept so their handlers can be removed when the
        /// parent changes or on dispose.
        /// </summary>
        private Control subscribedParent;
        private Control subscribedGrandParent;
        #endregion Private Fields

        #region Properties
        private BPFields BPFields
        {
            get
            {
                return this.Value as BPFields;
            }
        }

        /// <summary>
        /// Relies on the viewer being child 0, which the constructor adds; returns null if the
        /// panel has no children.
        /// </summary>
        private Obnevio.FieldsViewer.Views.FieldsCollectionViewer FieldsViewer
        {
            get
            {
                if (this.Controls.Count > 0)
                    return this.Controls[0] as Obnevio.FieldsViewer.Views.FieldsCollectionViewer;
                return null;
            }
        }
        #endregion Properties

        #region Constructors
        public FieldViewerEditPanel()
            : base()
        {
            InitializeComponent();
            this.SuspendLayout();

            this.DoubleBuffered = true;
            this.Dock = DockStyle.Fill;

            // Decided once, from the item that is current when the panel is built. It enables
            // tokens here, and its negation picks the theme in Load.
            isDocumentClass = (BPManager.Instance.CurrentItem is BPDocumentProperties);
            presenter = new ScanningFieldPresenter();
            presenter.AllowTokens = isDocumentClass;
            //Hide token related UI from the Editor.
            presenter.AllowTokenDialog = false;
            presenter.AllowTokenEditor = false; 

            this.Margin = new Padding(0);
            FieldsCollectionViewer fView = new Obnevio.FieldsViewer.Views.FieldsCollectionViewer(presenter, null);
            fView.Dock = DockStyle.Top;
            fView.FieldGotFocus += HandleFieldGotFocus;          
            this.Controls.Add(fView);
            // Hooks the parent chain so layout can be paused while the parent is detached from its
            // container.
            this.ParentChanged += FieldViewerEditPanel_ParentChanged;
            this.ResumeLayout();
        }
        #endregion Constructors

        #region Private Methods 
        /// <summary>
        /// Resizes the panel to the viewer's preferred size whenever either dimension differs.
        /// ResumeLayout(false) does not force an immediate layout pass, and SetBoundsCore replaces
        /// the location passed here with (6,6).
        /// </summary>
        private void FView_Layout(object sender, LayoutEventArgs e)
        {
            if (this.FieldsViewer != null)
            {
                var height = this.FieldsViewer.PreferredSize.Height;
                var width = this.FieldsViewer.PreferredSize.Width;

                if (height != this.Height || width != this.Width)
                {
                    this.SuspendLayout();

                    this.SetBounds(
                        this.Location.X, this.Location.Y, 
                        width, height);

                    this.ResumeLayout(false);
                }
            }
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
        #endregion Private Methods

        #region Overriden Members

        public override void Load()
        {
            // The null check must come first, because HasFieldsDefinitionChanged dereferences
            // currentFields.
            if (BPFields != null && HasFieldsDefinitionChanged(BPFields, fieldDefinitions))
            {
                ScanningLogger.Current.Trace("Load Field Panel", "Load");
                // Takes the snapshot (template name plus field references) that later calls
                // compare against.
                this.currentTemplate = BPFields.Template.Name;
                this.fieldDefinitions.Clear();
                for (int i = 0; i < BPFields.Template.Fields.Count; i++)
                {
                    this.fieldDefinitions.Add(BPFields.Template.Fields[i]);
                }

                this.SuspendLayout();
                FieldsCollectionViewer view = this.Controls[0] as FieldsCollectionViewer;

                presenter.FieldDefinitions = BPFields;
                presenter.FieldItemDesigner = (ComponentModel.Design.IFieldItemDesigner)Provider.GetService(typeof(ComponentModel.Design.IFieldItemDesigner));
                // The theme flag is the negation: non-document items get the theme's first color
                // set.
                view.Theme = (new FieldsCollectionViewerTheme(!isDocumentClass));
                // The handler is removed while InitializeView runs so the layout events fired
                // during the rebuild do not resize the panel. Removing before adding also leaves
                // exactly one subscription after repeated loads.
                this.FieldsViewer.Layout -= FView_Layout;
                view.InitializeView();
                this.FieldsViewer.Layout += FView_Layout;

                var s = view.PreferredSize;
                this.Height = s.Height;
                // Only a non-empty result replaces fieldToSelect, so an earlier choice survives
                // when the option is off or no field qualifies.
                var lastSelectedField = GetDefaultField();
                if (!string.IsNullOrEmpty(lastSelectedField))
                {
                    this.fieldToSelect = lastSelectedField;
                }
                this.ResumeLayout();

                

                return;
            }
            if (BPFields == null)
            {
                return;
            }
            ScanningLogger.Current.Trace("Load Field Panel with same field definition", "Load");

            //Fields template is the same.
            var currentFieldValues = this.GetFieldValues(this.fieldDefinitions);

            var lastSelectedField2 = GetDefaultField();
            if (!string.IsNullOrEmpty(lastSelectedField2))
            {
                this.fieldToSelect = lastSelectedField2;
            }
            presenter.FieldItemDesigner = (ComponentModel.Design.IFieldItemDesigner)Provider.GetService(typeof(ComponentModel.Design.IFieldItemDesigner));
            presenter.UpdateFieldDefinitions(BPFields);

            // The viewer is touched and resized only when at least one field differs.
            if (currentFieldValues.Count > 0)
            {
                try
                {
                    this.SuspendLayout();
                    this.FieldsViewer.UpdateFields(currentFieldValues);
                    var s = this.FieldsViewer.PreferredSize;
                    this.Height = s.Height;
                }
                finally
                {
                    this.ResumeLayout();
                }
            }
        }

        /// <summary>
        /// For each field, compares the viewer's value under its display name with a copy of the
        /// model value. For every field that differs, it adds an entry keyed by display name and
        /// clears the presenter's list for the field's internal name. Multi-valued or grouped
        /// fields get the whole array; others get the first element or null. Example: a
        /// single-valued field with model ["A"] while the viewer shows ["B"] yields DisplayName
        /// -&gt; "A". Dictionary.Add throws if two differing fields share a display name.
        /// </summary>
        private Dictionary<string, object> GetFieldValues(IList<FieldProperties> fields)
        {
            Dictionary<string, object> currentFieldValues = new Dictionary<string, object>();
            foreach (FieldProperties field in fields)
            {
                object[] viewerValue = this.FieldsViewer.GetCurrentFieldValue(field.DisplayName);
                // The model value is copied so the values handed to the viewer are not the same
                // string or cloneable instances the model holds.
                object[] modelValue = CloneValue((object[])BPFields.GetFieldValue(field));

                if (FieldValueUtility.FieldValueDiffers(viewerValue, modelValue))
                {
                    if (((field.IsMultiValued || field.GroupId > 0)))
                    {
                        currentFieldValues.Add(field.DisplayName, modelValue);
                    }
                    else
                    {
                        currentFieldValues.Add(field.DisplayName, modelValue != null && modelValue.Length > 0 ? modelValue[0] : null);
                    }
                    this.presenter.ClearList(field.Name);
                }
            }
            return currentFieldValues;
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Every value change goes through Load, which decides between a full rebuild and a
            // value-only update.
            Load();
        }

        public override void RefreshValue()
        {
            if (HasFieldsDefinitionChanged(BPFields, fieldDefinitions))
            {
                ScanningLogger.Current.Trace("RefreshValue Field Definition Changed", "RefreshValue");
                Load();
                // After a rebuild the template-changed flag on the value is reset.
                BPFields.TemplateChanged = false;
            }
            else
            {
                ScanningLogger.Current.Trace("RefreshValue", "RefreshValue");
                // Reads Template.Fields directly; the check above guarantees it has the same names
                // and order as the snapshot.
                var currentFieldValues = this.GetFieldValues(this.BPFields.Template.Fields);
                if (currentFieldValues.Count > 0)
                {
                    try
                    {
                        this.SuspendLayout();
                        this.FieldsViewer.UpdateFields(currentFieldValues);
                        this.Height = this.FieldsViewer.PreferredSize.Height;
                    }
                    finally
                    {
                        this.ResumeLayout();
                    }
                }
            }
            // The base refresh runs after the panel's own update on both paths.
            base.RefreshValue();
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Always places the panel at (6,6), whatever position is requested; only width, height
            // and specified pass through.
            base.SetBoundsCore(6, 6, width, height, specified);
        }
        #endregion Overriden Members

        #region ICustomerSelectionFocus members
        /// <summary>
        /// Any exception from focusing is swallowed; nothing happens when no field is remembered.
        /// </summary>
        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            try
            {
                if (!string.IsNullOrEmpty(fieldToSelect))
                {
                    this.FieldsViewer.SetFocus(fieldToSelect);
                }
            }
            catch { }
        }
        #endregion ICustomSelectionFocus members


        /// <summary>
        /// Reads the option on each call and stores it in selectCurrentField, which
        /// HandleFieldGotFocus checks, so focus tracking stays off until this runs. Returns the
        /// remembered field if there is one. Otherwise it returns the first model that is neither
        /// read-only nor hidden, else an empty string, which is also the result when the option is
        /// off.
        /// </summary>
        private string GetDefaultField()
        {
            var options = BPManager.Instance.Options as IBPOptionsEx;
            this.selectCurrentField = options.GetOption<bool>("SelectCurrentField");
            if (this.selectCurrentField)
            {
                if (string.IsNullOrEmpty(fieldToSelect))
                {
                    foreach (IFieldModel field in presenter.FieldModels)
                    {
                        if (!field.IsReadOnly && !field.IsHidden)
                        {
                            return field.FieldName;
                        }
                    }
                }
                else
                {
                    return fieldToSelect;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Records the focused field's display name only while the option is on; errors are
        /// swallowed.
        /// </summary>
        private void HandleFieldGotFocus(object sender, FieldEventArgs fieldArg)
        {
            try
            {
                if (this.selectCurrentField)
                {
                    this.fieldToSelect = fieldArg.FieldName;
                }
            }
            catch { }
        }

        /// <summary>
        /// Matches on the internal Name, not the display name; returns the first match or null.
        /// </summary>
        private FieldProperties FindFieldDefinition(string fieldName)
        {
            for (int i = 0; i < this.BPFields.Template.Fields.Count; i++)
            {
                if (this.BPFields.Template.Fields[i].Name == fieldName)
                {
                    return this.BPFields.Template.Fields[i];
                }
            }
            return null;
        }
        #region Making sure field viewer works with scrollable layout panel.
        /// <summary>
        /// ParentChanged may fire with the same parent; that case is ignored. Otherwise both the
        /// old parent and the old grandparent are unhooked before the new parent is hooked.
        /// </summary>
        private void FieldViewerEditPanel_ParentChanged(object sender, EventArgs e)
        {
            if (this.Parent == this.subscribedParent)
            {
                return;
            }
            DetachParentHandlers();
            if (this.Parent != null)
            {
                this.subscribedParent = this.Parent;
                this.Parent.ParentChanged += Parent_ParentChanged;
            }
        }

        /// <summary>
        /// Hooks the grandparent's add and remove events once the parent has its own parent,
        /// replacing any earlier grandparent.
        /// </summary>
        private void Parent_ParentChanged(object sender, EventArgs e)
        {
            if (this.Parent != null && this.Parent.Parent != null && this.Parent.Parent != this.subscribedGrandParent)
            {
                DetachGrandParent();
                this.subscribedGrandParent = this.Parent.Parent;
                this.Parent.Parent.ControlAdded += Parent_ControlAdded2;
                this.Parent.Parent.ControlRemoved += Parent_ControlRemoved2;
            }
        }

        private void DetachParentHandlers()
        {
            if (this.subscribedParent != null)
            {
                this.subscribedParent.ParentChanged -= Parent_ParentChanged;
                this.subscribedParent = null;
            }
            DetachGrandParent();
        }

        private void DetachGrandParent()
        {
            if (this.subscribedGrandParent != null)
            {
                this.subscribedGrandParent.ControlAdded -= Parent_ControlAdded2;
                this.subscribedGrandParent.ControlRemoved -= Parent_ControlRemoved2;
                this.subscribedGrandParent = null;
            }
        }

        /// <summary>
        /// When the parent is removed from the grandparent, suspends layout on this panel and on
        /// the viewer, once.
        /// </summary>
        private void Parent_ControlRemoved2(object sender, ControlEventArgs e)
        {
            if (e.Control == this.Parent)
            {
                //Parent is about to be removed.
                if (!this.isLayoutSuspended)
                {
                    this.isLayoutSuspended = true;
                    this.SuspendLayout();
                    if (this.Controls.Count > 0)
                    {
                        this.Controls[0].SuspendLayout();
                    }
                }
            }
        }

        /// <summary>
        /// When the parent is added back, resumes both, but only if a matching suspend happened.
        /// </summary>
        private void Parent_ControlAdded2(object sender, ControlEventArgs e)
        {
            if (e.Control == this.Parent)
            {
                if (this.isLayoutSuspended)
                {
                    this.isLayoutSuspended = false;
                    this.ResumeLayout();
                    if (this.Controls.Count > 0)
                    {
                        this.Controls[0].ResumeLayout();
                    }
                }
            }
        }
        #endregion Making sure field viewer works with scrollable layout panel.

        #region Helper methods
        /// <summary>
        /// Determines if the fields definition has changed.
        /// </summary>
        private bool HasFieldsDefinitionChanged(BPFields currentFields, List<FieldProperties> oldFields)
        {
            // Quick checks first: a different field count or template name means the definition
            // changed.
            if (currentFields.Template.Fields.Count != oldFields.Count || currentFields.Template.Name != this.currentTemplate)
            {
                return true;
            }
            int index = 0;
            FieldProperties oldField = null;
            // Compares names position by position. Example: old [A, B] against new [B, A] returns
            // true at the first field.
            for (int i = 0; i < currentFields.Template.Fields.Count; i++)
            {
                var field = currentFields.Template.Fields[i];
                oldField = oldFields[index++];
                if (field.Name != oldField.Name)
                {
                    return true;
                }
            }
            return false;
        }

        private object[] CloneValue(object[] objArray)
        {
            if (objArray != null)
            {
                // Strings are copied with string.Copy, ICloneable values are cloned, and anything
                // else keeps its reference; a null array is returned as null.
                return objArray.Select(o => (o is String) ? string.Copy((String)o) : (o is ICloneable) ? ((ICloneable)o).Clone() : o).ToArray();
            }
            return objArray;

        }
        #endregion Helper methods

        #region IDisposable Support
        protected override void Dispose(bool disposing)
        {
            // Parent and grandparent handlers are detached only on explicit disposal.
            if (disposing) DetachParentHandlers();
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }
        #endregion IDisposable Support
    }
}
