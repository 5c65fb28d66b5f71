using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    /// <summary>The document class option for where documents are stored: volume, folder and name.</summary>
    class DocumentStorageOption : DocumentClassOption
    {
        public DocumentStorageOption()
        {
            this.DisplayName = Resources.StorageTitle;
            this.Instructions = Resources.StorageInstructions;
            this.SetImage(Resources.Storage);
        }

        public override string[] GetSummary(QF8DocumentClass docClass, out bool[] wrapText)
        {
            // There is one summary line, and it may wrap.
            wrapText = new bool[] { true };
            // A missing volume and a volume with an empty name give the same no-volume line.
            if (docClass.Volume == null || string.IsNullOrEmpty(docClass.Volume.Name))
                return new string[] { Resources.DocClassSummary_NoVolume };
            return new string[] { string.Format(Resources.DocClassSummary_Volume, docClass.Volume.Name) };
        }

        public override IDocumentClassOptionControl CreateControl(QF8DocumentClass docClass)
        {
            return new DocumentStorageOptionControl();
        }
    }
}
