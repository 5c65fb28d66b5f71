using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Obnevio.Project;

namespace Obnevio.UI
{
    /// <summary>
    /// Base of the dialogs: a fixed dialog frame, centred on its owner, not in the task bar,
    /// with the layout mirrored for right-to-left cultures. A dialog that names a LayoutKey
    /// gets its place and size, and what it writes in WriteCustomXmlElements, back the next
    /// time it opens.
    /// </summary>
    public class AbstractDialogForm : Form
    {
        private const string LayoutSettings = "DialogLayouts";

        public AbstractDialogForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
        }

        private Button helpButton;

        /// <summary>
        /// The help topic the dialog's help button and F1 open.
        /// </summary>
        [DefaultValue(null)]
        public string HelpTopic { get; set; }

        /// <summary>
        /// The button that opens the dialog's help topic.
        /// </summary>
        [DefaultValue(null)]
        public new Button HelpButton
        {
            get { return helpButton; }
            set
            {
                if (helpButton != null)
                {
                    helpButton.Click -= new EventHandler(HelpButton_Click);
                }
                helpButton = value;
                if (helpButton != null)
                {
                    helpButton.Click += new EventHandler(HelpButton_Click);
                }
            }
        }

        /// <summary>
        /// The name of the element the dialog's own state is written in.
        /// </summary>
        protected virtual string XmlElementName
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// Shows the dialog's help topic.
        /// </summary>
        protected virtual void ShowHelp(bool fromButton)
        {
            if (!string.IsNullOrEmpty(HelpTopic))
            {
                DordaRio.ShowHelp(this, HelpNavigator.Topic, HelpTopic, true, fromButton ? HelpEventSource.Button : HelpEventSource.F1);
            }
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            ShowHelp(false);
            hevent.Handled = true;
            base.OnHelpRequested(hevent);
        }

        private void HelpButton_Click(object sender, EventArgs e)
        {
            ShowHelp(true);
        }

        /// <summary>
        /// The key the layout of the dialog is kept under; null keeps none.
        /// </summary>
        protected virtual string LayoutKey
        {
            get { return null; }
        }

        /// <summary>
        /// Reads what WriteCustomXmlElements wrote; the reader stands after the layout elements.
        /// </summary>
        protected virtual void ReadCustomXmlElements(XmlReader reader)
        {
        }

        /// <summary>
        /// Writes the dialog's own state after its layout.
        /// </summary>
        protected virtual void WriteCustomXmlElements(XmlWriter writer)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string key = LayoutKey;
            object saved;
            if (key != null && BaseProject.Settings.GetContentSettings(LayoutSettings).TryGetValue(key, out saved) && saved is string)
            {
                using (XmlReader reader = XmlReader.Create(new StringReader((string)saved)))
                {
                    reader.ReadStartElement("Layout");
                    int x = reader.ReadElementContentAsInt("X", string.Empty);
                    int y = reader.ReadElementContentAsInt("Y", string.Empty);
                    int width = reader.ReadElementContentAsInt("Width", string.Empty);
                    int height = reader.ReadElementContentAsInt("Height", string.Empty);
                    Rectangle bounds = new Rectangle(x, y, width, height);
                    if (Screen.FromRectangle(bounds).WorkingArea.IntersectsWith(bounds))
                    {
                        StartPosition = FormStartPosition.Manual;
                        Bounds = FormBorderStyle == FormBorderStyle.Sizable || FormBorderStyle == FormBorderStyle.SizableToolWindow ? bounds : new Rectangle(bounds.Location, Size);
                    }
                    ReadCustomXmlElements(reader);
                }
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            SaveFormLayout();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Keeps the place, size and state of the dialog under its LayoutKey.
        /// </summary>
        public void SaveFormLayout()
        {
            string key = LayoutKey;
            if (key != null)
            {
                StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
                using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    writer.WriteStartElement("Layout");
                    writer.WriteElementString("X", XmlConvert.ToString(Left));
                    writer.WriteElementString("Y", XmlConvert.ToString(Top));
                    writer.WriteElementString("Width", XmlConvert.ToString(Width));
                    writer.WriteElementString("Height", XmlConvert.ToString(Height));
                    WriteCustomXmlElements(writer);
                    writer.WriteEndElement();
                }
                BaseProject.Settings.GetContentSettings(LayoutSettings)[key] = text.ToString();
            }
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            RightToLeftLayout = RightToLeft == RightToLeft.Yes;
            base.OnRightToLeftChanged(e);
        }
    }
}
