/*
 * Shows a dialog for naming a new document class and picking its type from a list. The host fills
 * the list with SetDocumentClassTypes, handles ValidateName by setting Cancel to reject the name,
 * and handles SuggestName; after OK it reads DocumentClassName and DocumentClassType. Validation
 * runs on load, on each text change, on leaving the name box and on OK, and its result enables or
 * disables the OK button. A non-empty NameValidationError shows an error button that flashes and
 * opens a menu with the message and a suggest item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Obnevio.BatchProcessor.UI
{
    public partial class NewDocumentClassForm : Form
    {
        /// <summary>
        /// Counts flash steps of the error icon; it is reset to 0 when a flash starts and when it
        /// ends.
        /// </summary>
        private int flashCount;
        public NewDocumentClassForm()
        {
            InitializeComponent();
            InitializeIcons();
            uxNameError.TabStop = true;
        }

        /// <summary>
        /// Handlers set Cancel to true to reject the current name; OK then stays disabled until a
        /// later validation passes.
        /// </summary>
        public event CancelEventHandler ValidateName;
        public event EventHandler SuggestName;

        protected virtual void OnSuggestName()
        {
            if (SuggestName != null)
                SuggestName(this, EventArgs.Empty);
        }

        /// <summary>
        /// Validating before the base raises Load means OK is already disabled when the dialog
        /// first shows a rejected name.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            this.OnValidateName();
            base.OnLoad(e);
        }

        protected virtual void OnValidateName()
        {
            // Cancel starts false, so with no subscribers every name is accepted and OK is
            // enabled.
            CancelEventArgs e = new CancelEventArgs(false);
            if (ValidateName != null) { ValidateName(this, e); }
            this.uxOk.Enabled = !e.Cancel;
        }

        public string NameValidationError
        {
            get
            {
                return this.uxErrorLabel.Text;
            }
            set
            {
                // Null or empty hides the error button and stores the value as given.
                if (String.IsNullOrEmpty(value))
                {
                    this.uxNameError.Visible = false;
                    this.uxErrorLabel.Text = value;
                    return;
                }

                // The flash starts only when the error goes from hidden to shown; new text on an
                // already visible error does not restart it.
                if (!this.uxNameError.Visible)
                {

                    this.flashtimer.Enabled = true;
                    this.flashCount = 0;
                }
                this.uxNameError.Visible = true;
                this.uxErrorLabel.Text = value;
            }
        }


        private void InitializeIcons()
        {
            // The icon resource is read at 32x32 and turned into a bitmap; the Icon is disposed
            // after conversion.
            using (Icon ico = new Icon(Resources.DocumentClass, new Size(32, 32)))
                this.uxDlgPicture.Image = ico.ToBitmap();

            this.uxNameError.Image = Resources.Error_centered;
            this.uxErrorLabel.Image = Resources.Error_centered;
        }

        protected override void OnActivated(EventArgs e)
        {
            this.uxDocumentClassName.SelectAll();
            this.uxDocumentClassName.Select();
            base.OnActivated(e);
        }

        /// <summary>
        /// Also wired to TextChanged, so validation runs on every edit as well as on leaving the
        /// box.
        /// </summary>
        private void uxDocumentClassName_Leave(object sender, EventArgs e)
        {
            this.OnValidateName();
        }

        public string DocumentClassName
        {
            get { return this.uxDocumentClassName.Text; }
            set { this.uxDocumentClassName.Text = value; }
        }

        public Type DocumentClassType
        {
            get 
            {
                // Needs a selected item: with none, the nullable is empty and Value throws.
                return (this.uxDocumentClassCombo.SelectedItem as TypeInfoStruct?).Value.Type;
            }
            set 
            {
                // If no item holds the given type, the selection is left unchanged.
                foreach (TypeInfoStruct typeInfo in this.uxDocumentClassCombo.Items)
                {
                    if (typeInfo.Type == value)
                    {
                        this.uxDocumentClassCombo.SelectedItem = typeInfo;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces all items but selects none, so a type must be chosen or set before
        /// DocumentClassType is read.
        /// </summary>
        public void SetDocumentClassTypes(IEnumerable<Type> types)
        {
            this.uxDocumentClassCombo.Items.Clear();

            foreach (Type ty in types)
            {
                TypeInfoStruct typeInfo;
                typeInfo.DisplayName = this.GetDisplayName(ty);
                typeInfo.Type = ty;
                this.uxDocumentClassCombo.Items.Add(typeInfo);
            }
        }

        /// <summary>
        /// Takes the first non-empty DisplayName attribute, inherited ones included; a type marked
        /// DisplayName("Invoice") shows "Invoice", and one without shows type.Name.
        /// </summary>
        private string GetDisplayName(Type type)
        {
            string name = String.Empty;
            DisplayNameAttribute[] attributes = type.GetCustomAttributes(typeof(DisplayNameAttribute), true) as DisplayNameAttribute[];
            for (int i = 0; i < attributes.Length && String.IsNullOrEmpty(name); i++)
            {
                name = attributes[i].DisplayName;
            }
            if (String.IsNullOrEmpty(name))
            {
                name = type.Name;
            }
            return name;
        }

        private void uxSuggestName_Click(object sender, EventArgs e)
        {
            this.OnSuggestName();
            this.uxDocumentClassName.SelectAll();
            this.uxDocumentClassName.Select();
        }

        private struct TypeInfoStruct
        {
            public string DisplayName;
            public Type Type;
            /// <summary>
            /// Supplies the text the combo box shows for each item.
            /// </summary>
            public override string ToString()
            {
                return DisplayName;   
            }
        }

        /// <summary>
        /// OK carries DialogResult.OK, so revalidating here and setting None keeps the dialog open
        /// when the name is rejected, including when Enter triggers it as AcceptButton.
        /// </summary>
        private void uxOk_Click(object sender, EventArgs e)
        {
            this.OnValidateName();
            if (!this.uxOk.Enabled)
            {
                this.DialogResult = DialogResult.None;
                return;
            }
        }

        private void uxErrorLabel_Click(object sender, EventArgs e)
        {
            this.uxDocumentClassName.SelectAll();
            this.uxDocumentClassName.Select();
        }

        private void HandleValidationErrorClicked(object sender, EventArgs e)
        {
            // The menu opens at the error button's location, taken in form coordinates.
            this.errorValidationStrip.Show(this, this.uxNameError.Location);
        }

        /// <summary>
        /// At 250 ms per tick, counts 0 and 2 hide the icon and 1 and 3 show it; on the fifth tick,
        /// at count 4, the icon is restored and the timer stops.
        /// </summary>
        private void FlashTimerTick(object sender, EventArgs e)
        {
            if (this.flashCount == 4)
            {
                this.flashtimer.Enabled = false;
                this.uxNameError.Image = Resources.Error_centered;
                this.flashCount = 0;
            }
            else if (this.flashCount%2 == 0)
            {
                this.uxNameError.Image = null;
                this.flashCount++;
            }
            else if (this.flashCount%2 == 1)
            {
                this.uxNameError.Image = Resources.Error_centered;
                this.flashCount++;
            }

        }

        private void NewDocumentClassForm_Load(object sender, EventArgs e)
        {

        }
    }
}
