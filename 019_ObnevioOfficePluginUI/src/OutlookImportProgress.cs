/*
 * Hosts an import progress dialog on its own STA background thread with its own message loop, so
 * the dialog keeps painting while the caller imports. The constructor starts that thread and
 * blocks until the dialog is shown. After that, the progress members pass straight through to the
 * dialog, and its open-mail requests are raised again as this object's OpenImportMail. Dispose
 * closes the dialog when it reports it is ready, then waits for the loop to end.
 */
using Obnevio.OfficePlugin.Base;
using static Obnevio.OfficePlugin.Base.Utility.SystemMethod;
using Obnevio.OfficePlugin.UI.Event;
using System;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;

namespace Obnevio.OfficePlugin.UI
{
  public sealed class OutlookImportProgress : IUpdateImportProgress, IDisposable
  {
    private ManualResetEvent _dialogCreatedEvent = new ManualResetEvent(false);
    private ManualResetEvent _dialogClosedEvent = new ManualResetEvent(false);
    private Dispatcher _dispatcher;
    private OutlookImportProgressDialog _dialog;

    public event OpenImportMailHandler OpenImportMail;

    public OutlookImportProgress(IntPtr owner)
    {
      Thread thread = new Thread(new ParameterizedThreadStart(ThreadProc))
      {
        CurrentCulture = Thread.CurrentThread.CurrentCulture,
        CurrentUICulture = Thread.CurrentThread.CurrentUICulture,
        IsBackground = true
      };
      thread.SetApartmentState(ApartmentState.STA);
      thread.Start(owner);
      // Blocks until the thread sets the created event, so _dialog exists before any forwarding
      // member runs.
      _dialogCreatedEvent.WaitOne();
    }

    private void ThreadProc(object state)
    {
      IntPtr owner = (IntPtr) state;
      _dialog = new OutlookImportProgressDialog("");
      _dialog.OpenImportMail += new OpenImportMailHandler(OnOpenImportMail);
      // no owner window (IntPtr.Zero, what GetForegroundWindow gives off Windows) shows it unowned: Mono's Show
      // fails on a handle that is none of its windows
      _dialog.Show(owner == IntPtr.Zero ? null : new OPWindowOwner(owner));
      _dispatcher = Dispatcher.CurrentDispatcher;
      _dialogCreatedEvent.Set();
      // Run returns only once the dialog closes; the closed event then releases the wait in
      // Dispose.
      System.Windows.Forms.Application.Run(_dialog);
      _dialogClosedEvent.Set();
    }

    private void OnOpenImportMail(OpenImportDocumentEventArgs args)
    {
      // With no subscriber the request is dropped.
      if (OpenImportMail == null)
        return;
      OpenImportMail(args);
    }

    public bool IsReadyForClose => _dialog.IsReadyForClose;

    public bool Cancelled => _dialog.Cancelled;

    public void StartImport(int documentCount) => _dialog.StartImport(documentCount);

    public void StopImport() => _dialog.StopImport();

    public void CancelImport() => _dialog.CancelImport();

    public void BeforeImportDocument() => _dialog.BeforeImportDocument();

    public void AfterImportDocument() => _dialog.AfterImportDocument();

    public void UpdateStepCount(int stepCount) => _dialog.UpdateStepCount(stepCount);

    public void UpdateStepTitle(string stepTitle) => _dialog.UpdateStepTitle(stepTitle);

    public void ReportError(ImportError error, Guid itemId) => _dialog.ReportError(error, itemId);

    public void Dispose()
    {
      // If the dialog is not ready to close it is left open, and the wait below lasts until it
      // closes by other means.
      if (_dialog != null && _dialog.IsReadyForClose)
      {
        _dialog.InvokeClose();
        _dialog = (OutlookImportProgressDialog) null;
      }
      _dialogClosedEvent.WaitOne();
    }
  }
}
