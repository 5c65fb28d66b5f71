/*
 * Wraps a RecordList as an edit-panel control: forwards edit-menu commands, focus and height
 * queries to the list, and keeps its own height equal to the list's. Record edits and content
 * changes mark the control modified. A content change also saves at once through Save, which calls
 * SaveInternal only while modified and then clears the flag. Subclasses supply loading and saving
 * through LoadInternal and SaveInternal, which a value change triggers through Load. PreventLoad
 * is a clamped counter held true while a content-driven save runs, so overrides can tell that a
 * reload was caused by their own save.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Obnevio.ComponentModel;
using System.Collections.ObjectModel;


namespace Obnevio.UI.EditPanel
{
    public partial class EditRecordControl : EditPanelControlBase, ISupportEditMenu, ICustomSelectionFocus, IHeightDependsOnWidth
    {
        /// <summary>
        /// Nesting count behind PreventLoad; each true assignment adds one, each false subtracts
        /// one, never going below zero.
        /// </summary>
        private int preventLoadCalls;
        private bool modified;

        public EditRecordControl()
        {
            this.InitializeComponent();

            this.uxRecords.HeightChanged += new EventHandler<ChangedEventArgs<int>>(Records_HeightChanged);
            this.uxRecords.ContentsChanged += new EventHandler(Records_ContentsChanged);
            this.uxRecords.HandleEditRecord += new EventHandler<RecordList.EditRecordEventArgs>(Records_HandleEditRecord);
            this.uxRecords.GetIsTitleUnique += new RecordList.GetIsTitleUniqueHandler(Records_GetIsTitleUnique);
        }

        /// <summary>
        /// Applied only when the theme changes; the list's normal and hot colours become
        /// transparent so the panel colour shows through, and pressed uses a translucent blue.
        /// </summary>
        public sealed override IEditPanelTheme Theme
        {
            get
            {
                return base.Theme;
            }
            set
            {
                if (base.Theme != value)
                {
                    base.Theme = value;
                    this.BackColor = base.Theme.PanelBackColor;
                    this.uxRecords.BackColor = base.Theme.PanelBackColor;
                    this.uxRecords.NormalColor = Color.Transparent;
                    this.uxRecords.HotColor = Color.Transparent;
                    this.uxRecords.PressedColor = Color.FromArgb(125, Color.CornflowerBlue);
                }
            }
        }

        /// <summary>
        /// Sealed so subclasses change the type through ExpectedValueTypeInternal, which defaults
        /// to object.
        /// </summary>
        public sealed override Type ExpectedValueType
        {
            get { return this.ExpectedValueTypeInternal; }
        }

        protected RecordList RecordList
        {
            get { return this.uxRecords; }
        }
        protected sealed override bool RightToLeftAutoLayout
        {
            get { return false; }
        }
        protected bool IsModified
        {
            get { return this.modified; }
            private set { this.modified = value; }
        }
        protected bool PreventLoad
        {
            get { return this.preventLoadCalls > 0; }
            // For example, setting true twice and false once still reads true; extra false
            // assignments at zero have no effect.
            set
            {
                this.preventLoadCalls += (value ? 1 : -1);
                if (this.preventLoadCalls < 0) { this.preventLoadCalls = 0; }
            }
        }
        protected virtual Type ExpectedValueTypeInternal
        {
            get { return typeof(object); }
        }

        public override void RefreshValue()
        {
            base.RefreshValue();
            this.uxRecords.UpdateLayout(true);
            this.OnRefreshValue();
        }

        public override int GetHeight(int proposedWidth)
        {
            return this.uxRecords.GetHeight(proposedWidth);
        }

        public sealed override void Load()
        {
            this.LoadInternal();
        }
        public sealed override void Save()
        {
            // Skips SaveInternal entirely when nothing was marked modified, so repeated Save calls
            // cost nothing.
            if (this.IsModified)
            {
                this.SaveInternal();
                this.IsModified = false;
            }
        }

        public override void EditProperty()
        {
            ReadOnlyCollection<RecordList.Record> records = this.uxRecords.Records;

            // Zero records starts adding a new one, exactly one opens it for editing, and more
            // than one only selects the first.
            if (records.Count == 0)
            {
                this.uxRecords.AddNewRecord();
            }
            else if (records.Count == 1)
            {
                this.uxRecords.EditRecord(records[0]);
            }
            else
            {
                this.uxRecords.SelectFirstRecord();
            }
        }
        public override void EditValue()
        {
            // Inside the control this moves on to the next property; from outside it only places
            // focus within the list.
            if (this.ContainsFocus)
            {
                this.SelectNextProperty();
            }
            else
            {
                ((ICustomSelectionFocus)this).SetSelectionFocus(false);
            }
        }
        
        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            ReadOnlyCollection<RecordList.Record> records = this.uxRecords.Records;
            // Entering from behind or with no records lands on the add button; otherwise the first
            // record gets focus.
            if (records.Count > 0 && !fromBack)
            {
                records[0].Focus();
            }
            else
            {
                this.uxRecords.SelectAddButton();
            }
        }

        /// <summary>
        /// Each edit-menu query and command in this group forwards unchanged to the record list.
        /// </summary>
        bool ISupportEditMenu.CanUndo()
        {
            return this.uxRecords.CanUndo();
        }
        bool ISupportEditMenu.CanRedo()
        {
            return this.uxRecords.CanRedo();
        }
        bool ISupportEditMenu.CanCut()
        {
            return this.uxRecords.CanCut();
        }
        bool ISupportEditMenu.CanCopy()
        {
            return this.uxRecords.CanCopy();
        }
        bool ISupportEditMenu.CanPaste()
        {
            return this.uxRecords.CanPaste();
        }
        bool ISupportEditMenu.CanDelete()
        {
            return this.uxRecords.CanDelete();
        }
        bool ISupportEditMenu.CanSelectAll()
        {
            return this.uxRecords.CanSelectAll();
        }
        void ISupportEditMenu.Undo()
        {
            this.uxRecords.Undo();
        }
        void ISupportEditMenu.Redo()
        {
            this.uxRecords.Redo();
        }
        void ISupportEditMenu.Cut()
        {
            this.uxRecords.Cut();
        }
        void ISupportEditMenu.Copy()
        {
            this.uxRecords.Copy();
        }
        void ISupportEditMenu.Paste()
        {
            this.uxRecords.Paste();
        }
        void ISupportEditMenu.Delete()
        {
            this.uxRecords.Delete();
        }
        void ISupportEditMenu.SelectAll()
        {
            this.uxRecords.SelectAll();
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Return is consumed and moves to the next property instead of reaching the focused
            // child.
            if (keyData == Keys.Return)
            {
                SelectNextProperty();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
        
        protected override void OnReadOnlyChanged()
        {
            this.uxRecords.ReadOnly = this.ReadOnly;
        }
        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Every external value change reloads the records through Load and LoadInternal.
            this.Load();
        }
        
        protected virtual void OnEditRecord(RecordList.EditRecordEventArgs e)
        {
        }

        protected virtual bool OnGetIsTitleUnique(RecordList.IsTitleUniqueArgs e)
        {
            return true;
        }

        protected virtual void SaveInternal()
        {
        }
        protected virtual void LoadInternal()
        {
        }

        protected void OnContentsChanged()
        {
            // Saves only when not already inside a content-driven save; a ContentsChanged raised
            // during that save skips a second save, and PreventLoad reads true for the duration.
            if (!this.PreventLoad)
            {
                this.PreventLoad = true;
                this.Save();
                this.PreventLoad = false;
            }
        }
        protected virtual void OnRefreshValue()
        {
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // uxRecords is null until InitializeComponent has created it, and resizes can arrive
            // before then.
            if (this.uxRecords != null)
            {
                this.uxRecords.UpdateLayout(true);
            }
        }

        protected virtual string GetUniqueTitle(string format)
        {
            return this.RecordList.GetUniqueTitle(format);
        }

        protected void MarkModified()
        {
            this.modified = true;
        }

        void Records_HandleEditRecord(object sender, RecordList.EditRecordEventArgs e)
        {
            this.OnEditRecord(e);
            // An override of OnEditRecord can set Cancel to keep the edit from marking the control
            // modified.
            if (!e.Cancel)
            {
                this.MarkModified();
            }
        }

        bool Records_GetIsTitleUnique(object sender, RecordList.IsTitleUniqueArgs e)
        {
            return OnGetIsTitleUnique(e);
        }

        void Records_ContentsChanged(object sender, EventArgs e)
        {
            // Marked first, so the Save inside OnContentsChanged sees IsModified and actually
            // calls SaveInternal.
            this.MarkModified();
            this.OnContentsChanged();
        }

        void Records_HeightChanged(object sender, ChangedEventArgs<int> e)
        {
            // Keeps this control exactly as tall as the list whenever the list's height changes.
            this.Height = this.uxRecords.Height;
        }
    }
}
