namespace Obnevio.QuickFields.ComponentModel.Design
{
    /// <summary>
    /// Provides design-time access to retrieve a sample EDoc.
    /// </summary>
    public interface ISampleEDocDesigner
    {
        /// <summary>
        /// Gets an electronic document to use as a sample in the designer.
        /// </summary>
        /// <value>The sample EDocument.</value>
        QFElectronicDocument SampleEDoc { get; }

        ///<summary>
        /// Gets the file path for the sample document
        ///</summary>
        /// <value>The sample EDocument Path.</value>
        string SampleEDocPath { get; }

        /// <summary>
        /// Sets the file path name to the sample document based on the pathname
        /// </summary>
        /// <param name="path">The pathname for the sample document file.</param>
        void SetSampleEDoc(string path);

        /// <summary>
        /// Imports the EDoc.
        /// </summary>
        void ImportEDoc();

    }
}
