/*
 * Implements the COM session and process event interfaces from BPINTERFACES81Lib and re-raises
 * each callback as a .NET event with ComponentModel arguments. Every callback first checks its
 * event for subscribers, so a callback with no listeners does nothing. Document and page callbacks
 * pass the received XML string through unchanged.
 */
using System;
using System.Xml.Xsl;
using BPINTERFACES81Lib;

namespace Obnevio.BatchProcessor.Runtime
{
    public class _IBPSessionExImpl :

        BPINTERFACES81Lib._IBPSessionEvents,
        BPINTERFACES81Lib._IBPProcessExEvents
    {
        public event ComponentModel.ProcessStatusEventHandler ProcessStarted;
        public event ComponentModel.ProcessStatusEventHandler ProcessEnded;
        public event ComponentModel.ProcessProgressEventHandler ProcessProgress;
        public event ComponentModel.DocumentCreatedEventHandler DocumentCreated;
        public event ComponentModel.DocumentCompletedEventHandler DocumentCompleted;
        public event ComponentModel.PageProcessedEventHandler ProcessedPage;
        public event ComponentModel.PageCreatedEventHandler UnidentifiedPageCreated;
        public event EventHandler StartedProcessing;
        public event EventHandler StoppedProcessing;
        public event ComponentModel.SessionMessageEventHandler OnMessage;

        void _IBPSessionEvents.BeginDocument(string bstrDocumentXML)
        {



            // The document XML is wrapped in DocumentArgs as received; DocumentCompleted does the
            // same with the XML given at the end of a document.
            if (DocumentCreated != null)
                DocumentCreated(this, new ComponentModel.DocumentArgs(bstrDocumentXML));


        }

        void _IBPSessionEvents.EndDocument(string bstrDocumentXML)
        {




            if (DocumentCompleted != null)
                DocumentCompleted(this, new ComponentModel.DocumentArgs(bstrDocumentXML));


        }

        void _IBPSessionEvents.OnStatusEvent(BPINTERFACES81Lib.BPStatusMessageType statusType, string item, string message)
        {
            if (OnMessage != null)
            {
                // Starts as None, so a status type other than error, information or warning is
                // still raised, marked None.
                ComponentModel.Message messageType = ComponentModel.Message.None;
                switch (statusType)
                {
                    case BPINTERFACES81Lib.BPStatusMessageType.bpStatusTypeError:
                        messageType = ComponentModel.Message.Error;
                        break;
                    case BPINTERFACES81Lib.BPStatusMessageType.bpStatusTypeInformation:
                        messageType = ComponentModel.Message.Info;
                        break;
                    case BPINTERFACES81Lib.BPStatusMessageType.bpStatusTypeWarning:
                        messageType = ComponentModel.Message.Warning;
                        break;
                }
                // The item and message text are passed through together with the mapped type.
                OnMessage(this, new ComponentModel.SessionMessageArgs(item, message, messageType));
            }
        }

        void _IBPSessionEvents.PageProcessed(string bstrPageXML)
        {


            if (ProcessedPage != null)
                ProcessedPage(this, new ComponentModel.PageArgs(bstrPageXML));



        }

        void _IBPSessionEvents.ProcessingStarted()
        {
            // Started and stopped notifications carry EventArgs.Empty and no other data.
            if (StartedProcessing != null)
                StartedProcessing(this, EventArgs.Empty);


        }

        void _IBPSessionEvents.ProcessingStopped()
        {
            if (StoppedProcessing != null)
                StoppedProcessing(this, EventArgs.Empty);


        }

        /// <summary>
        /// Unidentified pages are raised on their own event, separate from ProcessedPage, but with
        /// the same PageArgs wrapper.
        /// </summary>
        void _IBPSessionEvents.UnidentifiedPage(string bstrPageXML)
        {
            if (UnidentifiedPageCreated != null)
                UnidentifiedPageCreated(this, new ComponentModel.PageArgs(bstrPageXML));
        }

        void BPINTERFACES81Lib._IBPProcessExEvents.OnProcessEnded(string ProcessName)
        {
            // The process name itself is the event argument; no args object is built for start and
            // end.
            if (ProcessEnded != null)
                ProcessEnded(this, ProcessName);
        }

        void BPINTERFACES81Lib._IBPProcessExEvents.OnProcessStarted(string ProcessName)
        {
            if (ProcessStarted != null)
                ProcessStarted(this, ProcessName);
        }

        void BPINTERFACES81Lib._IBPProcessExEvents.SetProgress(string ProcessName, int lprogress)
        {
            if (ProcessProgress != null)
            {
                // Progress is raised as StatusArgs with Status.Progress, carrying the process name
                // and the raw progress value, which is passed on without any range check.
                var args = new ComponentModel.StatusArgs(ComponentModel.Status.Progress);
                args.Name = ProcessName;
                args.Progess = lprogress;
                ProcessProgress(this, args);
            }
        }
    }
}
