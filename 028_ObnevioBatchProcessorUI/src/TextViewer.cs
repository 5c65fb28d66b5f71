using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Obnevio.UI.Viewer;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// The item viewer's panel that shows a page's text file; an editable text is written back to
    /// its file when another file is shown or the panel loses focus.
    /// </summary>
    public class TextViewer : ViewerPanel, ITextViewer
    {
        private readonly TextBox textBox;
        private string currentTextFile = String.Empty;

        public TextViewer()
        {
            textBox = new TextBox();
            textBox.Name = "uxText";
            textBox.Multiline = true;
            textBox.ScrollBars = ScrollBars.Both;
            textBox.WordWrap = false;
            textBox.Dock = DockStyle.Fill;
            textBox.Leave += (sender, e) => SaveText();
            Controls.Add(textBox);
        }

        /// <summary>
        /// The panel answers for the interfaces it implements, so the viewer finds it as the text panel.
        /// </summary>
        protected override bool UseOwnInterfacesAsServices
        {
            get { return true; }
        }

        public string CurrentTextFile
        {
            get { return currentTextFile; }
            set
            {
                SaveText();
                currentTextFile = value ?? String.Empty;
                textBox.Text = File.Exists(currentTextFile) ? File.ReadAllText(currentTextFile) : String.Empty;
                textBox.Modified = false;
            }
        }

        public Font TextFont
        {
            set { textBox.Font = value; }
        }

        public bool IsReadOnly
        {
            get { return textBox.ReadOnly; }
            set { textBox.ReadOnly = value; }
        }

        private void SaveText()
        {
            if (textBox.Modified && !textBox.ReadOnly && !String.IsNullOrEmpty(currentTextFile))
            {
                File.WriteAllText(currentTextFile, textBox.Text);
                textBox.Modified = false;
            }
        }
    }
}
