using System.Windows.Forms;
using Obnevio.BatchProcessor.UI;
using System;
using System.Resources;

namespace Obnevio.QuickFields.Wizards
{
    public partial class CreateProcessWizardDialog : Form
    {
        /// <summary>
        /// Raised when the property viewer signals the end of the wizard. The dialog does not close
        /// itself; the subscriber must close it.
        /// </summary>
        public event EventHandler EndWizard;

        /// <summary>
        /// Shows the viewer in run mode.
        /// </summary>
        public bool IsRunMode
        {
            get
            {
                // The dialog keeps no state of its own here; the designer starts the viewer in run
                // mode.
                return PropertyViewer.IsRunMode;
            }
            set
            {
                PropertyViewer.IsRunMode = value;
            }
        }

        /// <summary>
        /// Gets the modal dialog's property viewer.
        /// </summary>
        public ModalPropertyViewer PropertyViewer
        {
            get
            {
                return modalPropertyViewer1;
            }
        }

        /// <summary>
        /// Creates the dialog for the given item.
        /// </summary>
        public CreateProcessWizardDialog(object item)
        {
            InitializeComponent();
            // The viewer only exists after InitializeComponent, and this replaces the null item
            // the designer assigns.
            SetItem(item);

            // Relays the viewer's end signal through this form's EndWizard event.
            modalPropertyViewer1.EndWizard += HandleEndWizard;
        }

        /// <summary>
        /// Sets the basic item (under property viewer) to be displayed on the wizard dialog.
        /// </summary>
        /// <param name="item">"Basic item" object to be displayed on the wizard.</param>
        public void SetItem(object item)
        {
            modalPropertyViewer1.Item = item;
        }

        /// <summary>
        /// Raises the EndWizard event.
        /// </summary>
        protected virtual void OnEndWizard()
        {
            // With no subscriber, the end signal is ignored and the dialog stays open.
            if (EndWizard != null)
            {
                EndWizard(this, EventArgs.Empty);
            }
        }

        private void HandleEndWizard(object sender, EventArgs e)
        {
            OnEndWizard();
        }
    }
}
