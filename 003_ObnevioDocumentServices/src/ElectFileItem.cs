namespace Obnevio.DocumentServices
{
    internal class ElectFileItem : IVolumeFile
    {
        public int StoreId;
        public string ExternalPath;

        /// <summary>
        /// Each electronic file goes into the volume as a single tar entry taken from its store's
        /// edoc path.
        /// </summary>
        public FileTarEntry[] GetTarEntries()
        {
            // An electronic file whose reference did not resolve has no external path and no entry.
            if (ExternalPath == null)
                return new FileTarEntry[0];
            FileTarEntry[] tarEntries = new FileTarEntry[1];
            string EdocsStorePath = DSUtil.GetEdocStorePath(StoreId);
            tarEntries[0] = new FileTarEntry(EdocsStorePath, ExternalPath);
            return tarEntries;
        }

        public void Process()
        {
        }

        public void Cleanup()
        {
        }
    }
}
