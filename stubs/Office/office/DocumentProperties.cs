// Stand-in for the Office object model (office.dll, Microsoft.Office.Core): built-in and custom document properties.
// Only what the add-ins use; the host of this stand-in is stubs/Office/OfficeHost.
using System.Collections;

namespace Microsoft.Office.Core
{
    public enum MsoDocProperties
    {
        msoPropertyTypeNumber = 1,
        msoPropertyTypeBoolean = 2,
        msoPropertyTypeDate = 3,
        msoPropertyTypeString = 4,
        msoPropertyTypeFloat = 5
    }

    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
        msoCTrue = 1,
        msoTriStateToggle = -3,
        msoTriStateMixed = -2
    }

    /// <summary>A collection of document properties, 1-based or by name.</summary>
    public interface DocumentProperties : IEnumerable
    {
        DocumentProperty this[object Index] { get; }
        int Count { get; }
        DocumentProperty Add(string Name, bool LinkToContent, object Type = null, object Value = null, object LinkSource = null);
    }

    public interface DocumentProperty
    {
        string Name { get; set; }
        object Value { get; set; }
        MsoDocProperties Type { get; set; }
        void Delete();
    }
}

namespace Microsoft.Office.Core
{
    /// <summary>The digital signatures of a document.</summary>
    public interface SignatureSet : System.Collections.IEnumerable
    {
        int Count { get; }
    }
}
