namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// A document class that stores its documents in a repository: it holds a template with fields
    /// and lets the user change the template.
    /// </summary>
    public interface IObnevioDocumentClass : ISupportConnections
    {
        /// <summary>Gets the fields of the template of the class.</summary>
        System.Collections.Generic.IList<FieldProperties> Fields { get; }

        /// <summary>Lets the user pick another template of the repository for the class.</summary>
        bool ChangeTemplate();

        /// <summary>Lets the user choose the repository folder the documents are stored in.</summary>
        void BrowseForFolder(string initialPath = null);

        /// <summary>Lets the user choose the volume new documents are created in.</summary>
        void ChangeVolume();

    }
}
