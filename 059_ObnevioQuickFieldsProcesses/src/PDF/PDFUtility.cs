using System;
using System.Drawing;
using iTextSharp.text.pdf;

namespace Obnevio.QuickFields.Processes.PDF
{
    /// <summary>
    /// Opening PDF master forms and showing their pages and fields.
    /// A PDF page renderer is not available here: a page is shown as a white sheet of the page's size
    /// with the boxes of its form fields drawn on it (a plain stand-in for the rendered page).
    /// </summary>
    public static class PDFUtility
    {
        /// <summary>
        /// The suffix of the token that tells whether a document matched the master form.
        /// </summary>
        public const string PDFMatchTokenName = "PDFMatch";

        /// <summary>Pixels per inch of the page images; PDF points are 72 to the inch.</summary>
        private const float ImageResolution = 96f;

        /// <summary>
        /// Opens the file; a wrong or missing password throws the reader's password error.
        /// </summary>
        public static PdfReader OpenReader(string fileName, byte[] password)
        {
            return password == null ? new PdfReader(fileName) : new PdfReader(fileName, password);
        }

        public static bool IsPasswordError(Exception error)
        {
            return error is BadPasswordException;
        }

        public static Image GetFirstPageImage(string fileName, byte[] password)
        {
            return GetPageImage(fileName, password, 1, null);
        }

        /// <summary>
        /// The page as an image, with the boxes of the given fields that sit on it; the field named
        /// highlighted is filled.
        /// </summary>
        public static Image GetPageImage(string fileName, byte[] password, int page, PDFFieldProxyCollection fields, string highlighted = null)
        {
            if (string.IsNullOrEmpty(fileName) || !System.IO.File.Exists(fileName))
                return null;
            PdfReader reader = OpenReader(fileName, password);
            iTextSharp.text.Rectangle size;
            try
            {
                if (page < 1 || page > reader.NumberOfPages)
                    return null;
                size = reader.GetPageSize(page);
            }
            finally
            {
                reader.Close();
            }
            float scale = ImageResolution / 72f;
            Bitmap image = new Bitmap(Math.Max(1, (int)(size.Width * scale)), Math.Max(1, (int)(size.Height * scale)));
            image.SetResolution(ImageResolution, ImageResolution);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                if (fields != null)
                {
                    foreach (PDFFieldProxy field in fields)
                    {
                        if (field.Page != page)
                            continue;
                        // PDF coordinates start at the lower-left corner of the page.
                        RectangleF box = new RectangleF((field.Bounds.Left - size.Left) * scale, (size.Top - field.Bounds.Bottom) * scale,
                            field.Bounds.Width * scale, field.Bounds.Height * scale);
                        if (field.Name == highlighted)
                            g.FillRectangle(Brushes.LightSkyBlue, box);
                        g.DrawRectangle(Pens.SteelBlue, box.X, box.Y, box.Width, box.Height);
                    }
                }
            }
            return image;
        }

        /// <summary>
        /// The text shown for a field: its value in the master form's file.
        /// </summary>
        public static string GetFieldDisplayValue(PDFFieldProxy field)
        {
            return field == null || field.Value == null ? string.Empty : field.Value;
        }
    }
}
