namespace Obnevio.QuickFields.UI
{
    /// <summary>
    /// How an electronic document is opened in a viewer; EdocManager falls back on Default when a caller
    /// passes none.
    /// </summary>
    public class EdocViewerOptions
    {
        private static readonly EdocViewerOptions defaultOptions = new EdocViewerOptions();

        public static EdocViewerOptions Default
        {
            get { return defaultOptions; }
        }
    }
}
