using Obnevio.Project;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// This is a list of all of the Standard Itemviews included in Project.dll.
    /// </summary>
    public class StandardItemViews
    {
        /// <summary>
        /// The image item view - also the default item view.
        /// </summary>
        public const string Image = "Image";
        /// <summary>
        /// The text item view.
        /// </summary>
        public const string Text = "Text";
        /// <summary>
        /// The edoc item view
        /// </summary>
        public const string Edoc = "Edoc";
        /// <summary>
        /// The instructions item view.
        /// </summary>
        public const string Instructions = "Image";
    }
}
