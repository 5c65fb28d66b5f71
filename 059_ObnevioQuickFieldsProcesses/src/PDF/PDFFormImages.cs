using System;
using System.Collections.Generic;
using System.Drawing;

namespace Obnevio.QuickFields.Processes.PDF
{
    /// <summary>
    /// The page images a PDF form dialog shows, made once per page and highlighted field and
    /// disposed with the cache.
    /// </summary>
    public class PDFFormImages : IDisposable
    {
        private readonly Dictionary<string, Image> images = new Dictionary<string, Image>();

        public Image GetPageImage(string fileName, byte[] password, int page, PDFFieldProxyCollection fields, string highlighted)
        {
            string key = page + "|" + highlighted;
            Image image;
            if (!images.TryGetValue(key, out image))
            {
                image = PDFUtility.GetPageImage(fileName, password, page, fields, highlighted);
                images[key] = image;
            }
            return image;
        }

        public void Dispose()
        {
            foreach (Image image in images.Values)
            {
                if (image != null)
                    image.Dispose();
            }
            images.Clear();
        }
    }
}
