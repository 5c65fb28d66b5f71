using System.Reflection;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// What the Quick Fields session processor adds for revision (verify/correct) mode: the designers
    /// report a field that was changed, typed into or selected, and the revision processes run on it.
    /// Each returns whether the field values must be read again.
    /// </summary>
    public interface IQFSessionProcessor
    {
        bool NotifyRevisionPropertyChanged(ISessionItem item, PropertyInfo property, object oldValue, object newValue, BPItemDesigner itemDesigner, object context);

        bool NotifyRevisionPropertyKeyUp(Keys currentKey, ISessionItem item, PropertyInfo property, object value, BPItemDesigner designer, object context, out Keys outputKey);

        bool NotifyRevisionPropertySelected(ISessionItem item, PropertyInfo property, object value, BPItemDesigner itemDesigner, object context);
    }

    /// <summary>
    /// A document that holds an electronic file (not scanned pages): the file's path.
    /// </summary>
    public interface IElectronicDocument
    {
        string ElectronicFile { get; set; }
    }

    /// <summary>
    /// Searches the stored documents of a session folder for a text and lists what it found.
    /// </summary>
    public interface IDocumentFinder
    {
        string StorageDirectory { get; set; }

        int ResultsCount { get; }

        bool IsSearchComplete { get; }

        bool FindDocuments(string searchText, DocumentSearchOption options);

        DocumentSearchResult GetResult(int index);

        void ClearResults();
    }
}
