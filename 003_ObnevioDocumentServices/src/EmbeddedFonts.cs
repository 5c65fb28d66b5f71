using System;
using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// The TrueType fonts that PDF/A output embeds: by default the Unicode fonts found in the system font
    /// folders.
    /// </summary>
    public class LfEmbeddedFontCollection
    {
        static readonly string[] DefaultFontFiles = { "arial.ttf", "DejaVuSans.ttf", "LiberationSans-Regular.ttf", "times.ttf", "DejaVuSerif.ttf", "msgothic.ttc,0", "simsun.ttc,0", "gulim.ttc,0" };

        public List<string> FontFiles { get; } = new List<string>();

        public static LfEmbeddedFontCollection GetDefault()
        {
            var collection = new LfEmbeddedFontCollection();
            var folders = new List<string> { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts" };
            foreach (string file in DefaultFontFiles)
            {
                string name = file.Split(',')[0];
                foreach (string folder in folders)
                {
                    if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                        continue;
                    string found = Directory.GetFiles(folder, name, SearchOption.AllDirectories).Length > 0 ? Directory.GetFiles(folder, name, SearchOption.AllDirectories)[0] : null;
                    if (found != null)
                    {
                        collection.FontFiles.Add(file.Contains(",") ? found + "," + file.Split(',')[1] : found);
                        break;
                    }
                }
            }
            return collection;
        }

        public EmbeddedFontSelector GetSelector()
        {
            return new EmbeddedFontSelector(this);
        }
    }

    /// <summary>Turns text into a phrase whose chunks use the first embedded font that has each character.</summary>
    public class EmbeddedFontSelector
    {
        readonly FontSelector selector = new FontSelector();
        readonly bool hasFonts;

        internal EmbeddedFontSelector(LfEmbeddedFontCollection collection)
        {
            foreach (string file in collection.FontFiles)
            {
                try
                {
                    selector.AddFont(new Font(BaseFont.CreateFont(file, BaseFont.IDENTITY_H, BaseFont.EMBEDDED), 10f));
                    hasFonts = true;
                }
                catch (Exception)
                {
                    // a font that cannot be read is skipped
                }
            }
            if (!hasFonts)
                selector.AddFont(new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.WINANSI, BaseFont.NOT_EMBEDDED), 10f));
        }

        public Phrase ProcessEmbedded(string text)
        {
            return selector.Process(text);
        }
    }
}

// PdfExporter imports this namespace; none of its types are used here.
namespace Obnevio.RepositoryAccess.Presentation
{
}
