using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>About box: product, version and copyright of the program's assembly.</summary>
    public class About : Form
    {
        /// <summary>About box with the given title.</summary>
        public About(Assembly assembly, string title) : this(assembly)
        {
            // The chained constructor builds the dialog; this replaces its "About ..." title.
            Text = title;
        }

        /// <summary>About box with the given title and further rows (such as the product key) below the copyright.</summary>
        public About(Assembly assembly, string title, IEnumerator<KeyValuePair<string, string>> information) : this(assembly, title)
        {
            while (information.MoveNext())
                label.Text += String.Format("\r\n{0}: {1}", information.Current.Key, information.Current.Value);
        }

        /// <summary>
        /// Field initializers run before any constructor body, so the label exists when the chained
        /// constructors append to it.
        /// </summary>
        readonly Label label = new Label();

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
            // OK is both accept and cancel button, so Enter and Esc both close the box.
            CancelButton = ok;
        }
    }

    /// <summary>Shows an error with its full details (type, message, stack).</summary>
    public class ErrorDetailsDialog : Form
    {
        readonly TextBox details = new TextBox();
        readonly Button toggleDetails = new Button();
        string message;
        string fullText;
        /// <summary>
        /// Starts true, matching the full text both constructors put in the box.
        /// </summary>
        bool showDetails = true;

        /// <summary>
        /// Shows an error message with its details (such as an error report) below it.
        /// </summary>
        public ErrorDetailsDialog(string message, string errorDetails) : this((Exception)null)
        {
            this.message = message;
            // The message, a blank line, then the details.
            this.fullText = message + Environment.NewLine + Environment.NewLine + errorDetails;
            details.Text = fullText;
            toggleDetails.Text = "Details";
            toggleDetails.Location = new Point(12, 263);
            toggleDetails.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            toggleDetails.Click += delegate { ShowDetails = !ShowDetails; };
            Controls.Add(toggleDetails);
        }

        /// <summary>
        /// Gets or sets whether the details are shown below the message, or the message alone.
        /// </summary>
        public bool ShowDetails
        {
            get { return showDetails; }
            set
            {
                showDetails = value;
                // Message is null after the exception constructor; there only the flag changes and
                // the text stays.
                if (message != null)
                    details.Text = value ? fullText : message;
            }
        }

        public ErrorDetailsDialog(Exception error)
        {
            Text = "Error";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(480, 300);

            details.Multiline = true;
            details.ReadOnly = true;
            details.ScrollBars = ScrollBars.Both;
            details.Location = new Point(12, 12);
            details.Size = new Size(456, 240);
            details.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // A null error leaves the box empty.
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
