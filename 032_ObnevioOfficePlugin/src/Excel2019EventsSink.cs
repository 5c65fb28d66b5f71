// The Excel 2019 application events sink (Excel2019DocumentSaver registers its handlers on it): connects to the
// application's events and raises them to the saver through its own delegates, until RemoveConnection.
using System;
using Microsoft.Office.Interop.Excel;

namespace Obnevio.OfficePlugin
{
    internal sealed class Excel2019EventsSink : IDisposable
    {
        public delegate void DWorkbookOpen(Workbook workBook);
        /// <summary>
        /// The ref cancel reaches Excel's own argument, so a subscriber that sets it to true
        /// cancels the close, save or print.
        /// </summary>
        public delegate void DWorkbookBeforeClose(Workbook workBook, ref bool cancel);
        public delegate void DWorkbookBeforeSave(Workbook workBook, bool saveAsUI, ref bool cancel);
        public delegate void DWindowActivate(Workbook workBook, Window wn);
        public delegate void DWorkbookBeforePrint(Workbook workBook, ref bool cancel);

        public event DWorkbookOpen xlWorkbookOpen;
        public event DWorkbookBeforeClose xlWorkbookBeforeClose;
        public event DWorkbookBeforeSave xlWorkbookBeforeSave;
        public event DWindowActivate xlWindowActivate;
        public event DWorkbookBeforePrint xlWorkbookBeforePrint;

        private AppEvents_Event source;

        /// <summary>
        /// Connects to the application's events; a second connection replaces the first.
        /// </summary>
        public void SetupConnection(Microsoft.Office.Interop.Excel.Application application)
        {
            // Drops the handlers from any earlier application first. Without this, a second
            // SetupConnection would leave the old application still raising events into this sink.
            RemoveConnection();
            source = application;
            source.WorkbookOpen += OnWorkbookOpen;
            source.WorkbookBeforeClose += OnWorkbookBeforeClose;
            source.WorkbookBeforeSave += OnWorkbookBeforeSave;
            source.WindowActivate += OnWindowActivate;
            source.WorkbookBeforePrint += OnWorkbookBeforePrint;
        }

        public void RemoveConnection()
        {
            if (source == null)
            {
                return;
            }

            source.WorkbookOpen -= OnWorkbookOpen;
            source.WorkbookBeforeClose -= OnWorkbookBeforeClose;
            source.WorkbookBeforeSave -= OnWorkbookBeforeSave;
            source.WindowActivate -= OnWindowActivate;
            source.WorkbookBeforePrint -= OnWorkbookBeforePrint;
            // Clearing source makes RemoveConnection safe to call again. Dispose after
            // RemoveConnection does nothing.
            source = null;
        }

        public void Dispose()
        {
            RemoveConnection();
        }

        private void OnWorkbookOpen(Workbook Wb)
        {
            // With no subscriber the event is dropped, and for the ref events Cancel keeps the
            // value Excel passed in.
            xlWorkbookOpen?.Invoke(Wb);
        }

        private void OnWorkbookBeforeClose(Workbook Wb, ref bool Cancel)
        {
            xlWorkbookBeforeClose?.Invoke(Wb, ref Cancel);
        }

        private void OnWorkbookBeforeSave(Workbook Wb, bool SaveAsUI, ref bool Cancel)
        {
            xlWorkbookBeforeSave?.Invoke(Wb, SaveAsUI, ref Cancel);
        }

        private void OnWindowActivate(Workbook Wb, Window Wn)
        {
            xlWindowActivate?.Invoke(Wb, Wn);
        }

        private void OnWorkbookBeforePrint(Workbook Wb, ref bool Cancel)
        {
            xlWorkbookBeforePrint?.Invoke(Wb, ref Cancel);
        }
    }
}
