using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    /// <summary>
    /// The settings of a document class: one tab per option, each hosting the option's control. OK is allowed
    /// while every control is valid; <see cref="ApplyChanges"/> writes the modified controls back. Its size is kept
    /// as a named layout.
    /// </summary>
    public class DocumentClassOptionsDialog : Form, IXmlSerializable
    {
        /// <summary>
        /// The OK button is kept so UpdateOK can switch it on and off as options become valid or
        /// invalid.
        /// </summary>
        readonly TabControl uxTabs = new TabControl { Dock = DockStyle.Fill };
        readonly Button uxOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
        QF8DocumentClass docClass;
        /// <summary>
        /// Initialize copies this value into each control it creates, so setting ReadOnly before
        /// Initialize still applies to them.
        /// </summary>
        bool readOnly;

        public DocumentClassOptionsDialog()
        {
            Text = "Document Class Settings";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(620, 480);
            MinimizeBox = false;
            ShowInTaskbar = false;
            // The panel flows right to left, so Cancel, added first, ends up rightmost with OK to
            // its left.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            Button uxCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            buttons.Controls.Add(uxCancel);
            buttons.Controls.Add(uxOK);
            AcceptButton = uxOK;
            CancelButton = uxCancel;
            Controls.Add(uxTabs);
            // The filled tabs are added before the bottom-docked buttons, so the buttons take
            // their strip first and the tabs fill the rest.
            Controls.Add(buttons);
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                foreach (IDocumentClassOptionControl control in OptionControls)
                    control.ReadOnly = value;
                // In read-only mode OK stays disabled whatever the controls report.
                UpdateOK();
            }
        }

        IEnumerable<IDocumentClassOptionControl> OptionControls
        {
            // Pages of any other type, and pages without a control, are left out of validation and
            // apply.
            get { return uxTabs.TabPages.OfType<DocumentClassOptionsTabPage>().Select(p => p.OptionControl).Where(c => c != null); }
        }

        /// <summary>Creates a tab and control for each option and selects the given one (else the first).</summary>
        public void Initialize(IEnumerable<IDocumentClassOption> options, IDocumentClassOption optionToSelect, QF8DocumentClass docClass, IServiceProvider serviceProvider)
        {
            this.docClass = docClass;
            foreach (IDocumentClassOption option in options)
            {
                DocumentClassOptionsTabPage page = new DocumentClassOptionsTabPage(option.DisplayName) { Tag = option, Instructions = option.Instructions, Image = option.Image };
                IDocumentClassOptionControl control = option.CreateControl(docClass);
                // A control that is not a WinForms Control is still initialized and validated, but
                // nothing is shown for it.
                Control hosted = control as Control;
                if (hosted != null)
                {
                    // The control starts at the page's size and is anchored on all sides, so it
                    // follows the page when the dialog is resized.
                    hosted.Bounds = page.ClientRectangle;
                    hosted.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    page.Controls.Add(hosted);
                }
                control.Initialize(docClass, serviceProvider);
                control.ReadOnly = readOnly;
                control.IsValidChanged += (s, e) => UpdateOK();
                control.ErrorOccurred += (s, e) => MessageBox.Show(this, e.Value.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                uxTabs.TabPages.Add(page);
                // The options are compared by reference. When none matches, the tab control keeps
                // its first page selected.
                if (option == optionToSelect)
                    uxTabs.SelectedTab = page;
            }
            // With no options, All is true, so OK is enabled unless the dialog is read-only.
            UpdateOK();
        }

        void UpdateOK()
        {
            uxOK.Enabled = !readOnly && OptionControls.All(c => c.IsValid);
        }

        /// <summary>Writes each modified option's control into the document class.</summary>
        public void ApplyChanges()
        {
            foreach (IDocumentClassOptionControl control in OptionControls)
            {
                // Controls that are not modified leave the document class untouched.
                if (control.IsModified)
                    control.ApplyChanges(docClass);
            }
        }

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            int width, height;
            // The size changes only when both attributes parse as integers. Otherwise the default
            // 620 x 480 stays.
            if (int.TryParse(reader.GetAttribute("Width"), out width) && int.TryParse(reader.GetAttribute("Height"), out height))
                ClientSize = new Size(width, height);
            // Skip moves past the whole element, leaving the reader where the caller expects it.
            reader.Skip();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("Width", ClientSize.Width.ToString());
            writer.WriteAttributeString("Height", ClientSize.Height.ToString());
        }
    }
}
