// Stand-in for the Office object model (office.dll, Microsoft.Office.Core): ribbon contract and add-in object.
// Only what the add-ins use; the host of this stand-in is stubs/Office/OfficeHost.
namespace Microsoft.Office.Core
{
    /// <summary>Implemented by an add-in that supplies ribbon XML.</summary>
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>The ribbon control a callback is made for.</summary>
    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
        string Tag { get; }
    }

    /// <summary>The loaded ribbon, handed to the onLoad callback.</summary>
    public interface IRibbonUI
    {
        void Invalidate();
        void InvalidateControl(string ControlID);
    }

    /// <summary>The host's record of a loaded COM add-in.</summary>
    public interface COMAddIn
    {
        string Description { get; set; }
        string ProgId { get; }
        bool Connect { get; set; }
        object Object { get; set; }
    }
}
