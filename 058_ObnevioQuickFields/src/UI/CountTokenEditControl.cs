using System;
using System.Windows.Forms;
using Obnevio.UI.EditPanel;

namespace Obnevio.QuickFields.UI
{
    /// <summary>
    /// Edit control of a document class's Count: a number of pages, or a token that gives it. The text is
    /// written back when the box is left.
    /// </summary>
    public class CountTokenEditControl : EditPanelControlBase
    {
        readonly TextBox uxCount = new TextBox();

        public CountTokenEditControl()
        {
            uxCount.Dock = DockStyle.Top;
            uxCount.Leave += delegate { Save(); };
            Controls.Add(uxCount);
            Height = uxCount.Height + Margin.Vertical;
        }

        public override Type ExpectedValueType { get { return typeof(string); } }

        public override void Load()
        {
            uxCount.Text = Value as string ?? string.Empty;
        }

        public override void Save()
        {
            if (uxCount.Text != (Value as string ?? string.Empty))
                Value = uxCount.Text;
        }

        public override void EditValue()
        {
            uxCount.Focus();
            uxCount.SelectAll();
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            Load();
        }

        protected override void OnReadOnlyChanged()
        {
            uxCount.ReadOnly = ReadOnly;
        }
    }
}
