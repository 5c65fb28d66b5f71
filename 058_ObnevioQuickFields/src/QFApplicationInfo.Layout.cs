namespace Obnevio.QuickFields
{
    public partial class QFApplicationInfo
    {
        /// <summary>
        /// Where the Batch Processor saves the window layout when a form closes: the user's layout
        /// file, which LayoutFilePath loads first at the next start.
        /// </summary>
        public override string LayoutPath
        {
            get { return UserLayoutFilePath; }
        }
    }
}
