using System.Windows.Forms;
using Obnevio.Metadata.Properties;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Defines the method used for Metadata help.
    /// </summary>
    public enum MetadataHelpProviderMethod //published enum
    {
        /// <summary>
        /// No help.
        /// </summary>
        None = 0,
        /// <summary>
        /// Help using a chm file
        /// </summary>
        Chm = 0x1,
        /// <summary>
        /// Help using a URL
        /// </summary>
        Web = 0x2,
        /// <summary>
        /// Help using a local directory and assuming every item has its own html help file.
        /// </summary>
        Local = 0x3,
        Online = Web
    }
}
