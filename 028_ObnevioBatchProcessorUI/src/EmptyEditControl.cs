/*
 * Edit panel control with no editor. Save and Load do nothing, EditValue immediately moves to the
 * next property, and read-only state disables the whole control.
 */
using System.Windows.Forms;
using Obnevio.UI.EditPanel;
using Obnevio.ComponentModel;
using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;

namespace Obnevio.BatchProcessor.UI
{
    public partial class EmptyEditControl : EditPanelControlBase
    {
        #region Constructors

        public EmptyEditControl()
        {
            this.InitializeComponent();
        }

        #endregion

        #region EditPanelControlBase Members


        /// <summary>
        /// Passes focus on, so stepping through properties never stops here.
        /// </summary>
        public override void EditValue()
        {
            this.SelectNextProperty();
        }

        public override void EditProperty()
        {
            // do nothing
        }

        public override void Save()
        {
            // do nothing
        }

        public override void Load()
        {
            // do nothing
        }

        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            this.Load();
        }

        protected override void OnReadOnlyChanged()
        {
            this.Enabled = !this.ReadOnly;
        }

        #endregion
    }
}
