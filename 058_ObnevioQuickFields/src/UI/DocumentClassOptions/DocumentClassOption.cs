using System;
using System.Drawing;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    /// <summary>
    /// The common half of a document class option tab: its name, help text and image, set by the option's
    /// constructor; the option itself gives its summary lines and its edit control.
    /// </summary>
    public abstract class DocumentClassOption : IDocumentClassOption
    {
        private Image image;

        public string DisplayName { get; protected set; }

        public string Instructions { get; protected set; }

        public Image Image
        {
            get { return image; }
        }

        /// <summary>
        /// Keeps a copy of the image, so the option owns (and disposes) what it shows.
        /// </summary>
        protected void SetImage(Image value)
        {
            if (image != null)
            {
                image.Dispose();
            }
            image = value == null ? null : new Bitmap(value);
        }

        public abstract string[] GetSummary(QF8DocumentClass docClass, out bool[] wrapText);

        public abstract IDocumentClassOptionControl CreateControl(QF8DocumentClass docClass);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && image != null)
            {
                image.Dispose();
                image = null;
            }
        }
    }
}
