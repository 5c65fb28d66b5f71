/*
 * Turns callbacks from the session and process event interfaces into ordinary .NET events that
 * other code can subscribe to. Both interfaces are implemented explicitly, so the callbacks are
 * reached only through those interfaces, while subscribers see just the public events. Each
 * callback first checks for a subscriber and does nothing when there is none, so unsubscribed
 * notifications are dropped rather than queued.
 */
using System;
using Obnevio;
using Obnevio.UI;
using Obnevio.Base;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.ComponentModel;
using SelsaTo;

namespace Obnevio.BatchProcessor.Runtime
{
    public class _IBPSessionImpl : _IBPSessionEvents, _IBPProcessExEvents
    {
        #region Session event delegates

        public event ProcessStatusEventHandler ProcessStarted;
        public event ProcessStatusEventHandler ProcessEnded;
        public event ProcessProgressEventHandler ProcessProgress;
        public event DocumentCreatedEventHandler DocumentCreated;
        public event DocumentCompletedEventHandler DocumentCompleted;
        public event PageProcessedEventHandler ProcessedPage;
        public event PageCreatedEventHandler UnidentifiedPageCreated;
        public event EventHandler StartedProcessing;
        public event EventHandler StoppedProcessing;
        public event SessionMessageEventHandler OnMessage;

        #endregion

        #region _IBPSessionEvents Members

        /// <summary>
        /// The document XML is handed over as received, wrapped in DocumentArgs; EndDocument does
        /// the same for DocumentCompleted.
        /// </summary>
        void _IBPSessionEvents.BeginDocument(string bstrDocumentXML)
        {
            if (DocumentCreated != null)
                DocumentCreated(this, new DocumentArgs(bstrDocumentXML));
        }

        void _IBPSessionEvents.EndDocument(string bstrDocumentXML)
        {
            if (DocumentCompleted != null)
                DocumentCompleted(this, new DocumentArgs(bstrDocumentXML));
        }

        void _IBPSessionEvents.OnStatusEvent(SelsaTo.BPStatusMessageType statusType, string item, string message)
        {
            if (OnMessage != null)
            {
                // Status types other than error, info and warning are not matched by the switch
                // and reach subscribers as Message.None.
                Message msgType =  Message.None;
                switch (statusType)
                {
                    case BPStatusMessageType.BPMsgError: msgType = Obnevio.BatchProcessor.ComponentModel.Message.Error; break;
                    case BPStatusMessageType.BPMsgInfo: msgType = Obnevio.BatchProcessor.ComponentModel.Message.Info; break;
                    case BPStatusMessageType.BPMsgWarning: msgType = Obnevio.BatchProcessor.ComponentModel.Message.Warning; break;
                }
                OnMessage(this, new SessionMessageArgs(item, message, msgType)); 
            }
        }

        void _IBPSessionEvents.PageProcessed(string bstrPageXML)
        {
            if (ProcessedPage != null)
                ProcessedPage(this, new PageArgs(bstrPageXML));
        }

        /// <summary>
        /// Start and stop notifications carry no data, so subscribers get EventArgs.Empty.
        /// </summary>
        void _IBPSessionEvents.ProcessingStarted()
        {
            if (StartedProcessing != null)
                StartedProcessing(this, EventArgs.Empty);
        }

        void _IBPSessionEvents.ProcessingStopped()
        {
            if (StoppedProcessing != null)
                StoppedProcessing(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unidentified pages go to their own event, separate from ProcessedPage, though both wrap
        /// the page XML in PageArgs.
        /// </summary>
        void _IBPSessionEvents.UnidentifiedPage(string bstrPageXML)
        {
            if (UnidentifiedPageCreated != null)
                UnidentifiedPageCreated(this, new PageArgs(bstrPageXML));
        }

#endregion

        #region _IBPProcessExEvents Members

        /// <summary>
        /// The process callbacks pass the process name itself as the event argument rather than
        /// wrapping it.
        /// </summary>
        void _IBPProcessExEvents.OnProcessEnded(string ProcessName)
        {
            if (ProcessEnded != null)
                ProcessEnded(this, ProcessName);
        }

        void _IBPProcessExEvents.OnProcessStarted(string ProcessName)
        {
            if (ProcessStarted != null)
                ProcessStarted(this, ProcessName);
        }

        void _IBPProcessExEvents.SetProgress(string ProcessName, int lprogress)
        {
            if (ProcessProgress != null)
            {
                // Progress is reported as a StatusArgs marked Status.Progress. Name identifies the
                // process, and the integer goes into the Progess field without scaling or range
                // checks.
                StatusArgs status = new StatusArgs(Status.Progress);
                status.Name = ProcessName;
                status.Progess = lprogress;
                ProcessProgress(this, status);
            }
        }
        #endregion
    }
}
