using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Obnevio.UI.Viewer;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// The viewer panel of a page's text (its OCR results): shows the page's text file and, when
    /// it is not read-only, writes the user's changes back to the file.
    /// </summary>
    public class TextViewer : ViewerPanel, ITextViewer
    {
        private readonly TextBox uxText;
        private string currentTextFile;

        public TextViewer()
        {
            uxText = new TextBox();
            uxText.Multiline = true;
            uxText.ScrollBars = ScrollBars.Both;
            uxText.WordWrap = false;
            uxText.ReadOnly = true;
            uxText.Dock = DockStyle.Fill;
            uxText.Leave += (sender, e) => SaveText();
            Controls.Add(uxText);
            Name = "TextViewer";
        }

        /// <summary>
        /// The text file shown; null or a missing file shows no text. Changes to the text shown
        /// before are written to its file first.
        /// </summary>
        public string CurrentTextFile
        {
            get { return currentTextFile; }
            set
            {
                SaveText();
                currentTextFile = value;
                uxText.Text = !string.IsNullOrEmpty(value) && File.Exists(value) ? File.ReadAllText(value, Encoding.UTF8) : string.Empty;
                uxText.Modified = false;
            }
        }

        public Font TextFont
        {
            set { uxText.Font = value; }
        }

        public bool IsReadOnly
        {
            get { return uxText.ReadOnly; }
            set { uxText.ReadOnly = value; }
        }

        /// <summary>
        /// The viewer answers for ITextViewer, so the host finds it as that service.
        /// </summary>
        protected override bool UseOwnInterfacesAsServices
        {
            get { return true; }
        }

        private void SaveText()
        {
            if (uxText.Modified && !uxText.ReadOnly && !string.IsNullOrEmpty(currentTextFile))
            {
                File.WriteAllText(currentTextFile, uxText.Text, Encoding.UTF8);
                uxText.Modified = false;
            }
        }
    }
}
