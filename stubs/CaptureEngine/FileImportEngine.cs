// Stand-in for the native capture engine (not the product's code): a "scanner" that imports the
// image files of a folder, one page per file, in name order. Registered under the ProgIDs the
// engine proxies create (file import and the default engine).
using System;
using System.Collections.Generic;
using System.IO;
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
            if (String.Equals(Name, "Directory", StringComparison.OrdinalIgnoreCase))
                return Directory;
            return properties.TryGetValue(Name, out value) ? value : null;
        }

        public void set_Properties(string Name, object pVal)
        {
            if (String.Equals(Name, "Directory", StringComparison.OrdinalIgnoreCase))
                Directory = Convert.ToString(pVal);
            else
                properties[Name] = pVal;
        }

        /// <summary>
        /// "Scans": the page XML of each image file of <see cref="Directory"/>, in name order (only
        /// the first with <see cref="SinglePage"/>). A missing folder is reported as an engine error.
        /// </summary>
        public List<string> ScanPages()
        {
            List<string> pages = new List<string>();
            if (String.IsNullOrEmpty(Directory) || !System.IO.Directory.Exists(Directory))
            {
                Raise<_IBPEngineExEvents>(sink => sink.Error("No folder to import from: " + Directory, 1));
                return pages;
            }
            List<string> files = new List<string>();
            foreach (string file in System.IO.Directory.GetFiles(Directory))
                if (Array.IndexOf(imageExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0)
                    files.Add(file);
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
