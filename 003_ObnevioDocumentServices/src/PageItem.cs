using Obnevio.RepositoryAccess;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// A page of an import table: its image, text (whole file, or the range TextBegin..TextEnd of a
    /// document's text file) and word locations go into the volume under the page's store path.
    /// </summary>
    internal class PageItem : IVolumeFile
    {
        public int StoreId;
        public string ExternalImage;
        public string ExternalText;
        public string ExternalLocation;
        public long TextBegin;
        public long TextEnd;

        public FileTarEntry[] GetTarEntries()
        {
            var entries = new System.Collections.Generic.List<FileTarEntry>();
            if (ExternalImage != null)
                entries.Add(new FileTarEntry(DSUtil.GetPagePartStorePath(StoreId, PagePart.Image), ExternalImage));
            if (ExternalText != null)
            {
                string name = DSUtil.GetPagePartStorePath(StoreId, PagePart.Text);
                entries.Add(TextBegin >= 0 && TextEnd >= TextBegin
                    ? new FileTarEntry(name, ExternalText, TextBegin, TextEnd)
                    : new FileTarEntry(name, ExternalText));
            }
            if (ExternalLocation != null)
                entries.Add(new FileTarEntry(DSUtil.GetPagePartStorePath(StoreId, PagePart.Locations), ExternalLocation));
            return entries.ToArray();
        }

        public void Process()
        {
        }

        public void Cleanup()
        {
        }
    }
}
