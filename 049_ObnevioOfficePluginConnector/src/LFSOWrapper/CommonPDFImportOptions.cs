using Obnevio.OfficePlugin.Base;
using Obnevio.RepositoryAccess;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
     /// <summary>
     /// toolkits model for PDF import options
     /// </summary>
    public class CommonPDFImportOptions
    {
        /// <summary>
        /// if create new entry to store
        /// </summary>
        public bool IsNewEntry
        {
            // Auto-properties: bools start false, Password null and Resolution 0 until assigned.
            get;
            set;
        }
        /// <summary>
        /// the file password
        /// </summary>
        public string Password
        {
            get;
            set;
        }
        /// <summary>
        /// if import pdf page
        /// </summary>
        public bool ImportPDFPages
        {
            get;
            set;
        }
        /// <summary>
        /// if import pdf as electrodoc
        /// </summary>
        public bool ImportPDFEdoc
        {
            get;
            set;
        }
        /// <summary>
        /// if import text with electdoc
        /// </summary>
        public bool ImportText
        {
            get;
            set;
        }

        /// <summary>
        /// if convert pdf annot
        /// </summary>
        public bool ConvertPDFAnnots
        {
            get;
            set;
        }
        /// <summary>
        /// if include some annot
        /// </summary>
        public bool IncludePDFAnnots
        {
            get;
            set;
        }

        /// <summary>
        /// image monochrome
        /// </summary>
        public bool Monochrome
        {
            get;
            set;
        }

        /// <summary>
        /// the image resolution value
        /// </summary>
        public int Resolution
        {
            // 0 means no resolution has been chosen.
            get;
            set;
        }



    }
}
