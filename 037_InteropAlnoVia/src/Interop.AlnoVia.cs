/*
 * Declares seven void delegate types whose parameters are only int, uint and bool values, or none
 * at all. ComVisible(false) on each keeps them out of any COM type library exported from the
 * assembly.
 */
namespace Interop.AlnoVia
{
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    [ComVisible(false)]
    public delegate void _DLFTextEvents_DeleteAnnotationRequestEventHandler(int nID, bool bUIPrompt);
    
    [ComVisible(false)]
    public delegate void _DLFTextEvents_FontRequestEventHandler();
    
    [ComVisible(false)]
    public delegate void _DLFTextEvents_NewAnnotationEventHandler(int nID, uint dwStyle, int nStart, int nEnd, bool bLinkToImage);
    
    [ComVisible(false)]
    public delegate void _DLFTextEvents_TextEditingEventHandler(bool bModified);
    
    [ComVisible(false)]
    public delegate void _DLFTextEvents_TextFindResultEventHandler(uint dwEventType, bool bReverseFind, int nMin, int nMax);
    
    /// <summary>
    /// This delegate and the next have the same signature, but they are distinct types. One method
    /// can back both, yet an instance of one cannot be assigned to the other.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DLFTextEvents_TextModeChangeEventHandler(uint dwMode);
    
    [ComVisible(false)]
    public delegate void _DLFTextEvents_TextModeRequestEventHandler(uint dwMode);
}
