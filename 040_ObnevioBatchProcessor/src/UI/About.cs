using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor
{
    /// <summary>About box: product, version and copyright of the program's assembly.</summary>
    public class About : Form
    {
        public About(Assembly assembly)
        {
            AssemblyName name = (assembly ?? Assembly.GetExecutingAssembly()).GetName();
            AssemblyProductAttribute product = assembly == null ? null : (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
            AssemblyCopyrightAttribute copyright = assembly == null ? null : (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute));

            Text = "About " + (product != null ? product.Product : name.Name);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 140);

            Label label = new Label();
            label.Location = new Point(12, 12);
            label.Size = new Size(336, 80);
            label.Text = String.Format("{0}\r\nVersion {1}\r\n{2}", product != null ? product.Product : name.Name, name.Version, copyright != null ? copyright.Copyright : String.Empty);
            Controls.Add(label);

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.Location = new Point(273, 105);
            Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = ok;
        }
    }

    /// <summary>Shows an error with its full details (type, message, stack).</summary>
    public class ErrorDetailsDialog : Form
    {
        public ErrorDetailsDialog(Exception error)
        {
            Text = "Error";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(480, 300);

            TextBox details = new TextBox();
            details.Multiline = true;
            details.ReadOnly = true;
            details.ScrollBars = ScrollBars.Both;
            details.Location = new Point(12, 12);
            details.Size = new Size(456, 240);
            details.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            details.Text = error == null ? String.Empty : error.ToString();
            Controls.Add(details);

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.Location = new Point(393, 263);
            ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = ok;
        }
    }
}
