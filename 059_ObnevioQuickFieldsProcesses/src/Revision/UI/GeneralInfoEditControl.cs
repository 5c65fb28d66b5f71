/*
 * Edits a name-and-description pair held in the panel's Value as a Pair<string, string>, with
 * First as the name and Second as the description. Load copies the pair into the two text boxes
 * and Save builds a new pair from them. OnValueChanged reloads, so the boxes follow changes made
 * elsewhere. Each box saves when it loses focus, but only if its text differs from the stored
 * pair. A changed name is first checked by an IDesigner service, which is fetched from Provider on
 * demand and cached until the context changes.
 */
using Obnevio.Collections;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio.UI.Properties;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Revision.UI
{
    public partial class GeneralInfoEditControl : EditPanelControlBase
    {
        /// <summary>
        /// Service found through Provider; when none is registered, name changes are saved without
        /// any validation.
        /// </summary>
        public interface IDesigner
        {
            /// <summary>
            /// Returns false to reject the name, with validationError set to the text shown to the
            /// user.
            /// </summary>
            bool ValidateName(ITypeDescriptorContext context, string name, out string validationError);
        }
        private IDesigner currentDesigner;


        public override Type ExpectedValueType
        {
            get { return typeof(Pair<string, string>); }
        }


        protected TextBox NameTextBox
        {
            get { return this.uxName; }
        }
        protected TextBox DescriptionTextBox
        {
            get { return this.uxDescription; }
        }
        /// <summary>
        /// The lookup is retried on each access while the cache is null, including while Provider
        /// is still null.
        /// </summary>
        protected IDesigner Designer
        {
            get
            {
                if (currentDesigner == null && Provider != null)
                {
                    currentDesigner = (IDesigner)Provider.GetService(typeof(IDesigner));
                }
                return currentDesigner;
            }
        }

        public GeneralInfoEditControl()
        {
            InitializeComponent();

            this.uxName.LostFocus += Name_LostFocus;
            this.uxDescription.LostFocus += Description_LostFocus;
        }
        public override void EditProperty()
        {
            this.uxName.SelectAll();
            this.uxName.Focus();
        }
        /// <summary>
        /// Moves from the name box to the description box; from anywhere else it hands off to the
        /// next property, so repeated calls step name, description, next property.
        /// </summary>
        public override void EditValue()
        {
            if (this.uxName.ContainsFocus)
            {
                this.uxDescription.SelectAll();
                this.uxDescription.Focus();
            }
            else
            {
                SelectNextProperty();
            }
        }
        public override void Save()
        {
            base.Save();
            Value = new Pair<string, string>(this.uxName.Text, this.uxDescription.Text);
        }
        public override void Load()
        {
            base.Load();
            // Casts directly, so a null Value or one of another type throws here.
            Pair<string, string> pair = (Pair<string, string>)Value;
            this.uxName.Text = pair.First;
            this.uxDescription.Text = pair.Second;
        }
        public override void NotifyPanelShown()
        {
            base.NotifyPanelShown();
            this.uxName.SelectAll();
            this.uxName.Focus();
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            Load();
        }
        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();
            // Disabling both boxes also stops the LostFocus saves from being reached through
            // typing.
            this.uxName.Enabled = !ReadOnly;
            this.uxDescription.Enabled = !ReadOnly;
        }
        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            // Dropping the cache makes the next Designer access query the new context's Provider.
            this.currentDesigner = null;
        }

        private void Name_LostFocus(object sender, EventArgs e)
        {
            // Comparing with the stored name means focus leaving an unchanged box triggers no
            // validation and no save.
            if (((Pair<string, string>)Value).First != this.uxName.Text)
            {
                if (Designer != null)
                {
                    string validationError;
                    if (Designer.ValidateName(Context, this.uxName.Text, out validationError))
                    {
                        Save();
                    }
                    else
                    {
                        // On rejection the message is shown, then the stored name is put back and
                        // reselected; for example, if "Alpha" is stored and the new text is
                        // rejected, the box reverts to "Alpha" with focus.
                        RtlMessageBox.Show(this, validationError, Resources.InvalidName, MessageBoxButtons.OK, MessageBoxIcon.Hand);

                        this.uxName.Text = ((Pair<string, string>)Value).First;
                        this.uxName.SelectAll();
                        this.uxName.Focus();
                    }
                }
                else
                {
                    Save();
                }
            }
        }
        private void Description_LostFocus(object sender, EventArgs e)
        {
            // Descriptions are never validated; any change is saved on losing focus.
            if (((Pair<string, string>)Value).Second != this.uxDescription.Text)
            {
                Save();
            }
        }
    }
}
