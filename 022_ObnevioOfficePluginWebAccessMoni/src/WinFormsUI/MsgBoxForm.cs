/*
 * Modal message box with either a single OK button or a Yes/No pair, shown through the static
 * ShowOkModal and ShowYesNoModal. The private constructor picks the layout: a non-blank OK caption
 * wins, otherwise at least one Yes/No caption is needed, otherwise it throws ArgumentException.
 * Each button sets DialogResult and disposes the form. Deactivate swaps a Cancel result for the
 * default chosen in the constructor.
 */
using Obnevio.OfficePlugin.WebAccess.Monitor.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;
using LFResources = global::Obnevio.OfficePlugin.WebAccess.Monitor.Properties.Resources;

namespace Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI
{
    public partial class MsgBoxForm : FormBase
    {
        /// <summary>
        /// Result used when the form would otherwise report Cancel: OK for the OK layout, No for
        /// the Yes/No layout.
        /// </summary>
        private DialogResult _DefaultDialogResult;
        private MsgBoxForm(string message, string okButtonCaption, string yesButtonCaption, string noButtonCaption)
        {
            InitializeComponent();

            this.Text = NoTranslateResources.Obnevio_Office_Integration;
            this.AccessibleName = this.Text + " " + message;

            this.textBoxMessage.Text = message;

            if (!string.IsNullOrWhiteSpace(okButtonCaption))
            {
                this.buttonYes.Visible = false;
                this.buttonNo.Visible = false;
                this.pictureBoxIco.Image = NoTranslateResources.MessageBoxWarning.ToBitmap();
                this._DefaultDialogResult = DialogResult = DialogResult.OK;

                this.buttonOK.Text = this.buttonOK.AccessibleName = okButtonCaption;

                // With the designer's 421-wide client area and 110-wide button, Left = (421 - 110)
                // / 2 = 155.
                buttonOK.Left = (this.ClientSize.Width - buttonOK.Width) / 2;
                this.buttonOK.Focus();
            }
            else if (!string.IsNullOrWhiteSpace(yesButtonCaption) || !string.IsNullOrWhiteSpace(noButtonCaption))
            {
                this.buttonOK.Visible = false;
                this._DefaultDialogResult = DialogResult = DialogResult.No;

                this.buttonNo.Focus();
                this.pictureBoxIco.Image = NoTranslateResources.MessageBoxQuestion.ToBitmap();
                this.buttonYes.Text = this.buttonYes.AccessibleName = yesButtonCaption;
                this.buttonNo.Text = this.buttonNo.AccessibleName = noButtonCaption;

                // No goes first and Yes to its right, 10 pixels apart. With 110-wide buttons,
                // No.Left = (421 - 230) / 2 = 95 and Yes.Left = 205 + 10 = 215.
                this.buttonNo.Left = (this.ClientSize.Width - (this.buttonNo.Width + this.buttonYes.Width + 10)) / 2;
                this.buttonYes.Left = this.buttonNo.Right + 10;
            }
            else
            {
                throw new System.ArgumentException("OK button, or Yes & No buttons' caption must be specified.");
            }
        }

        public static DialogResult ShowOkModal(string message, string okButtonCaption = null)
        {
            // Only a null caption falls back to the resource. A whitespace caption passed in
            // reaches the constructor with null Yes/No captions and throws ArgumentException.
            using (MsgBoxForm f = new MsgBoxForm(message, okButtonCaption ?? LFResources.Button_OK, null, null))
            {
                DialogResult result = f.ShowDialog();
                return result;
            }
        }

        public static DialogResult ShowYesNoModal(string message, string yesButtonCaption = null, string noButtonCaption = null)
        {
            using (MsgBoxForm f = new MsgBoxForm(message, null, yesButtonCaption ?? LFResources.Button_Yes, noButtonCaption ?? LFResources.Button_No))
            {
                DialogResult result = f.ShowDialog();
                return result;
            }
        }

        /// <summary>
        /// Setting DialogResult on a modal form ends ShowDialog with that value. The other two
        /// handlers do the same with their own result.
        /// </summary>
        private void buttonYes_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Yes;
            this.Dispose();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Dispose();
        }

        private void buttonNo_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.No;
            this.Dispose();
        }

        private void MsgBoxForm_Deactivate(object sender, EventArgs e)
        {
            // Replaces a Cancel result, such as the one set when the dialog is dismissed without a
            // button, with the layout's default, OK or No.
            if (this.DialogResult == DialogResult.Cancel)
            {
                this.DialogResult = this._DefaultDialogResult;
            }
        }
    }
}
