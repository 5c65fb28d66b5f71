// Stand-in for the native capture engine (not the product's code): a "scanner" that imports the
// image files of a folder, one page per file, in name order. Registered under the ProgIDs the
// engine proxies create (file import and the default engine). The file-import toolbar's
// properties: SearchDirectory (the folder), SearchDirectories / AddSearchDirectory (the folders
// chosen so far), PageFilters (the file patterns it imports, '|' between them) / PageFilter (the
// one chosen).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using SelsaTo;

namespace CaptureEngine
{
    [ComVisible(true)]
    [Guid("6A1C2F0E-3B7D-4E51-9C2A-0F4D8E7B1A11")]
    [ProgId("FileScanClient91.BPEngineEx.1")]
    [ClassInterface(ClassInterfaceType.None)]
    public class FileImportEngine : ConnectionPointContainer, IBPEngineEx
    {
        static readonly string[] imageExtensions = { ".tif", ".tiff", ".png", ".jpg", ".jpeg", ".bmp", ".gif" };
        readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> searchDirectories = new List<string>();
        bool started;

        public FileImportEngine()
            : base(typeof(_IBPEngineExEvents))
        {
        }

        public string XML
        {
            get { return String.Format("<Engine Name=\"{0}\" Directory=\"{1}\" />", Name, Directory); }
        }

        public string Name
        {
            get { return "File Import"; }
        }

        /// <summary>Gets or sets the folder whose image files are imported.</summary>
        public string Directory { get; set; }

        /// <summary>Gets or sets whether only the first image is imported.</summary>
        public bool SinglePage { get; set; }

        public void Initialize(int hWnd)
        {
        }

        public void StartEngine()
        {
            started = true;
            Raise<_IBPEngineExEvents>(sink => sink.EngineStarted());
        }

        public void StopEngine()
        {
            if (!started)
                return;
            started = false;
            Raise<_IBPEngineExEvents>(sink => sink.EngineStopped());
        }

        public bool SupportsDialog(DialogExTypeEnum dialogType)
        {
            return false;
        }

        public void ShowDialog(DialogExTypeEnum dialogType, int hWndParent)
        {
        }

        public IBPTokenManager GetEngineTokens()
        {
            return null;
        }

        public void LoadProperties(IBPXMLMarkup pXMLMarkup)
        {
            if (pXMLMarkup != null && pXMLMarkup.FindElement("Directory"))
                Directory = pXMLMarkup.ReadData();
        }

        public object get_Properties(string Name)
        {
            object value;
            if (String.Equals(Name, "Directory", StringComparison.OrdinalIgnoreCase) || String.Equals(Name, "SearchDirectory", StringComparison.OrdinalIgnoreCase))
                return Directory;
            if (String.Equals(Name, "SearchDirectories", StringComparison.OrdinalIgnoreCase))
                return String.Join(";", searchDirectories);
            if (String.Equals(Name, "PageFilters", StringComparison.OrdinalIgnoreCase))
            {
                // all image files first, then each kind
                List<string> filters = new List<string>();
                filters.Add("*" + String.Join(";*", imageExtensions));
                foreach (string extension in imageExtensions)
                    filters.Add("*" + extension);
                return String.Join("|", filters);
            }
            return properties.TryGetValue(Name, out value) ? value : null;
        }

        public void set_Properties(string Name, object pVal)
        {
            if (String.Equals(Name, "Directory", StringComparison.OrdinalIgnoreCase) || String.Equals(Name, "SearchDirectory", StringComparison.OrdinalIgnoreCase))
                Directory = Convert.ToString(pVal);
            else if (String.Equals(Name, "AddSearchDirectory", StringComparison.OrdinalIgnoreCase))
            {
                string folder = Convert.ToString(pVal);
                if (!String.IsNullOrEmpty(folder) && !searchDirectories.Contains(folder, StringComparer.OrdinalIgnoreCase))
                    searchDirectories.Add(folder);
            }
            else
                properties[Name] = pVal;
        }

        /// <summary>
        /// "Scans": the page XML of each image file of <see cref="Directory"/> that the chosen page
        /// filter takes (all without one), in name order (only the first with <see cref="SinglePage"/>).
        /// A missing folder is reported as an engine error.
        /// </summary>
        public List<string> ScanPages()
        {
            List<string> pages = new List<string>();
            if (String.IsNullOrEmpty(Directory) || !System.IO.Directory.Exists(Directory))
            {
                Raise<_IBPEngineExEvents>(sink => sink.Error("No folder to import from: " + Directory, 1));
                return pages;
            }
            string pageFilter = get_Properties("PageFilter") as string;
            List<string> files = new List<string>();
            foreach (string file in System.IO.Directory.GetFiles(Directory))
            {
                string extension = Path.GetExtension(file).ToLowerInvariant();
                if (Array.IndexOf(imageExtensions, extension) >= 0 && (String.IsNullOrEmpty(pageFilter) ||
                    pageFilter.Split(';').Any(pattern => String.Equals(Path.GetExtension(pattern.Trim()), extension, StringComparison.OrdinalIgnoreCase))))
                    files.Add(file);
            }
            files.Sort(StringComparer.OrdinalIgnoreCase);
            foreach (string file in files)
            {
                pages.Add(PageXml(file));
                if (SinglePage)
                    break;
            }
            return pages;
        }

        /// <summary>The page XML the engine gives for an image file (no OCR text, locations or annotations).</summary>
        public static string PageXml(string imageFile)
        {
            return "<Page><ImageFile>" + System.Security.SecurityElement.Escape(imageFile) + "</ImageFile>" +
                "<TextFile></TextFile><LocationFile></LocationFile><AnnotationFile></AnnotationFile>" +
                "<TokenManager></TokenManager><StatusMessages></StatusMessages></Page>";
        }
    }
}
