/*
 * Raises six events about document output (document started, document stored, page stored, error,
 * warning and info) for managed and COM listeners; each Fire_ method passes its arguments
 * unchanged to the handlers of its event and does nothing when none is attached.
 */
using System.Runtime.InteropServices;
using SelsaTo;

namespace Obnevio.BatchProcessor.Scanning.Output
{
/// <summary>
/// ComSourceInterfaces exposes the events to COM through the _IBPOutputProcessExEvents source
/// interface, and AutoDual gives COM clients a dual class interface for the Fire_ methods.
/// </summary>
[ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), ComSourceInterfaces(typeof(_IBPOutputProcessExEvents))]
public class ScanningOutputEvents
{

    public event OnDocumentStartedEventHandler OnDocumentStarted;
    public event OnDocumentStoredEventHandler OnDocumentStored;
    public event OnPageStoredEventHandler OnPageStored;
    public event OnErrorHandler OnError;
    public event OnWarningHandler OnWarning;
    public event OnInfoHandler OnInfo;

    public void Fire_OnDocumentStarted(string documentName, int pageCount)
    {
        if (OnDocumentStarted != null)
        {
            OnDocumentStarted(documentName, pageCount);
        }
    }

    public void Fire_OnDocumentStored(string documentName)
    {
        if (OnDocumentStored != null)
        {
            OnDocumentStored(documentName);
        }
    }

    public void Fire_OnPageStored(string documentName, int pageNumber)
    {
        if (OnPageStored != null)
        {
            OnPageStored(documentName, pageNumber);
        }
    }

    /// <summary>
    /// The error number is handed on as given, alongside the document name and message.
    /// </summary>
    public void Fire_OnError(string documentName, string Message, int lErrorNumber)
    {
        if (OnError != null)
        {
            OnError(documentName, Message, lErrorNumber);
        }
    }

    public void Fire_OnWarning(string documentName, string Message)
    {
        if (OnWarning != null)
        {
            OnWarning(documentName, Message);
        }
    }

    public void Fire_OnInfo(string documentName, string Message)
    {
        if (OnInfo != null)
        {
            OnInfo(documentName, Message);
        }
    }

    /// <summary>
    /// Each delegate's parameter list matches the arguments of the Fire_ method that raises it.
    /// </summary>
    public delegate void OnDocumentStartedEventHandler(string documentName, int pageCount);
    public delegate void OnDocumentStoredEventHandler(string documentName);
    public delegate void OnPageStoredEventHandler(string documentName, int pageNumber);
    public delegate void OnErrorHandler(string documentName, string Message, int lErrorNumber);
    public delegate void OnWarningHandler(string documentName, string Message);
    public delegate void OnInfoHandler(string documentName, string Message);
}
}
