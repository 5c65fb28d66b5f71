using System;

namespace Obnevio.OfficePlugin.Common.Event
{
    /// <summary>
    /// Event arguments passed to BeforeSaveAs event of the <see cref="Obnevio.OfficePlugin.Base.PluginBase"/> class.
    /// </summary>
    public sealed class BeforeSaveToLFEventArgs : EventArgs
    {
        public string DocDestination { get; set; } = string.Empty;

        public string TextDestination { get; set; } = string.Empty;

        public string SaveAsExtension { get; set; } = string.Empty;

        private string saveName = string.Empty;
        /// <summary>
        /// Reading strips a trailing SaveAsExtension, so "report.docx" with ".docx" gives "report".
        /// A name that is only the extension, or that does not end with it, comes back unchanged,
        /// and the match is case-sensitive.
        /// </summary>
        public string SaveName
        {
            get
            {
                if (saveName != null &&
                    SaveAsExtension != null &&
                    saveName.EndsWith(SaveAsExtension) &&
                    saveName.Length != SaveAsExtension.Length)
                {
                    return saveName.Substring(0, saveName.Length - SaveAsExtension.Length);
                }
                else
                {
                    return saveName;
                }
            }
            set
            {
                saveName = value;
            }
        }

        /// <summary>
        /// Both start true, so a handler has to clear them to turn them off.
        /// </summary>
        public bool ExtractText { get; set; } = true;

        public bool ExtraSave { get; set; } = true;

        public bool HasChanges { get; set; } = false;

        // when document is not changed, this flag is used by UI to determine if it should get confirm.
        public bool SuspressErrorDialog { get; set; } = false;

        // this flag is to make sure about the document initialization process when checked out from Obnevio Repository Server
        public bool DocumentInitialization { get; set; } = false;

        /// <summary>
        /// No initializer, so this starts false, like DontCheckIn.
        /// </summary>
        public bool DiscardChange { get; set; }

        public Base.DocIdentity DocId { get; set; }

        public bool DontCheckIn { get; set; }
    }
}
