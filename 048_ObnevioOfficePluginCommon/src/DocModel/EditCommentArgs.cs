namespace Obnevio.OfficePlugin.Common.DocModel
{
    /// <summary>
    /// A class containing information about the state of the comment
    /// </summary>
    public sealed class EditCommentArgs
    {
        /// <summary>
        /// The comment of the document
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// A value that indicates if the comment can be editted
        /// </summary>
        public bool CanEdit { get; set; }
    }
}
