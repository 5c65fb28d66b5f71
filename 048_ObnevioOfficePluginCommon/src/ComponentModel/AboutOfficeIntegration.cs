using System.Drawing;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Resource.Properties;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    /// <summary>The add-ins' About box: product name, version and the host's additional information.</summary>
    public class AboutOfficeIntegration : Form
    {
        private readonly Label uxVersion;
        private readonly TextBox uxInformation;

        public AboutOfficeIntegration()
        {
            Text = Resources.RES13502;
            ClientSize = new Size(400, 240);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Label uxProduct = new Label { Text = Resources.RES13502, Font = new Font(Font, FontStyle.Bold), Location = new Point(12, 12), AutoSize = true };
            uxVersion = new Label { Location = new Point(12, 36), AutoSize = true };
            uxInformation = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Location = new Point(12, 60), Size = new Size(376, 136) };
            Button uxOK = new Button { Text = Resources.RES12008, DialogResult = DialogResult.OK, Location = new Point(313, 206), Size = new Size(75, 24) };
            Controls.AddRange(new Control[] { uxProduct, uxVersion, uxInformation, uxOK });
            AcceptButton = uxOK;
            CancelButton = uxOK;
        }

        public new string ProductVersion
        {
            get { return uxVersion.Text; }
            set { uxVersion.Text = value; }
        }

        public string AdditionalInformation
        {
            get { return uxInformation.Text; }
            set { uxInformation.Text = value; }
        }
    }
}
