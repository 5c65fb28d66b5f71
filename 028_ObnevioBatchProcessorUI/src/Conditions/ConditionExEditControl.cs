using System;
using System.Windows.Forms;

using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;

namespace Obnevio.BatchProcessor.UI.Conditions
{
    /// <summary>
    /// Edit-panel control that edits a compound condition in place with a <see cref="ConditionExEditor"/>.
    /// The item being edited supplies the condition factory; the designer registered as
    /// <see cref="IEditPanelControlDesigner"/> decides whether token categories are shown.
    /// </summary>
    public class ConditionExEditControl : EditPanelControlBase
    {
        private readonly ConditionExEditor uxEditor;
        /// <summary>
        /// Set while Load assigns editor properties. Those assignments can raise ConditionChanged,
        /// and without the flag Save would write a half-loaded condition back to Value.
        /// </summary>
        private bool isLoading;

        public ConditionExEditControl()
        {
            uxEditor = new ConditionExEditor();
            uxEditor.Dock = DockStyle.Fill;
            uxEditor.AllowNullConditions = true;
            uxEditor.ConditionChanged += HandleEditor_ConditionChanged;
            Controls.Add(uxEditor);
            Height = 150;
        }

        public override Type ExpectedValueType
        {
            get { return typeof(CompositeConditionEx); }
        }

        public override bool IsResizable
        {
            get { return true; }
        }

        public override bool IsValid
        {
            get { return uxEditor.IsValid; }
        }

        public override void Load()
        {
            isLoading = true;
            try
            {
                uxEditor.Provider = Provider;
                // The condition factory comes from the edited item. It is null when there is no
                // context or the item is not an IConditionExFactory.
                uxEditor.Factory = Context == null ? null : Context.Instance as IConditionExFactory;
                IConditionExEditControlDesigner designer = Provider == null ? null
                    : Provider.GetService(typeof(IEditPanelControlDesigner)) as IConditionExEditControlDesigner;
                if (designer != null)
                    uxEditor.ShowCategories = designer.ShowCategories;
                // A value that is not a CompositeConditionEx loads as null, which
                // AllowNullConditions permits.
                uxEditor.Condition = Value as CompositeConditionEx;
                uxEditor.ReadOnly = ReadOnly;
            }
            finally
            {
                isLoading = false;
            }
        }

        public override void Save()
        {
            Value = uxEditor.Condition;
        }

        public override void EditValue()
        {
            uxEditor.Select();
        }

        protected override void OnReadOnlyChanged()
        {
            uxEditor.ReadOnly = ReadOnly;
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // The editor's own edits come back through Save; only a value set from outside is reloaded.
            if (!object.ReferenceEquals(Value, uxEditor.Condition))
                Load();
        }

        private void HandleEditor_ConditionChanged(object sender, EventArgs e)
        {
            // Every change made in the editor is written to Value immediately.
            if (!isLoading)
                Save();
        }
    }
}
