/*
 * Hosts an output process that stores documents, which may be a COM object, a managed
 * IOutputProcess or both, and relays its progress events into the session. Construction creates
 * the instance and hooks its events, either through a COM connection point or through plain .NET
 * events. When direct creation fails with the not-licensed error, construction falls back to a
 * licensed COM builder. Store calls then go to whichever process exists. Dispose unhooks the
 * events, then closes and releases the managed process.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using SelsaTo;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.Scanning.Output;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Inherits the event handlers from _IBPOutputProcessExImpl, so this adapter is itself the sink
    /// handed to the COM connection point.
    /// </summary>
    public class OutputProcessAdapter : _IBPOutputProcessExImpl, IDisposable
    {
        /// <summary>
        /// COM-style process; null when creation yielded none, and set to null by DisconnectEvents.
        /// </summary>
        private IBPOutputProcessEx outputProcess;

        private IConnectionPoint _outputProcessEvents;
        /// <summary>
        /// -1 means no COM connection was advised; DisconnectEvents uses it to choose between
        /// Unadvise and removing .NET handlers.
        /// </summary>
        private int cookie = -1;

        /// <summary>
        /// Hosts the output process of a document class.
        /// </summary>
        public OutputProcessAdapter(DocumentClass documentClass, Type outputProcessType)
            : this(outputProcessType)
        {
            // Assigned after the chained constructor has already created the process and hooked
            // its events, so those steps run without the document class.
            this.documentClass = documentClass;
        }

        private readonly DocumentClass documentClass;

        /// <summary>The document class whose documents this adapter stores; null when none was given.</summary>
        protected DocumentClass DocumentClass
        {
            get { return documentClass; }
        }

        public OutputProcessAdapter(Type outputProcessType)
        {
            try
            {
                // One instance may fill either field or both; a type implementing neither
                // interface leaves both null and leads to the licensed fallback below.
                object instance = Activator.CreateInstance(outputProcessType);
                outputProcess = instance as IBPOutputProcessEx;
                managedProcess = instance as IOutputProcess;

                ConnectEvents();
            }
            catch (System.Runtime.InteropServices.COMException comEx)
            {
                // Only this error is absorbed; any other COM failure propagates to the caller.
                if (comEx.ErrorCode == -2147221230) //Class not licensed
                {
                    outputProcess = null;
                }
                else
                {
                    throw;
                }
            }

            // Reached after the not-licensed failure or when the type implements neither
            // interface. It asks the licensed builder for the object by the type's GUID; any
            // failure is shown to the user and leaves both processes null.
            if (outputProcess == null && managedProcess == null)
            {
                try
                {
                    Guid clsid = outputProcessType.GUID;

                    outputProcess = (IBPOutputProcessEx)Obnevio.Project.LicensedCOMBuilder.GetObject(clsid, "Copyright (c) 2006 Example Software Group");
                }
                catch (Exception e)
                {
                    BaseProject.ShowErrorMessage(e);
                }
            }
        }

        public void StoreDocument(string documentFile)
        {
            // Does nothing when there is no COM-style process, which includes any time after
            // Dispose.
            if (outputProcess != null)
                outputProcess.Store(documentFile);
        }

        /// <summary>The output process when it is a managed one (an <see cref="IOutputProcess"/>); null otherwise.</summary>
        private IOutputProcess managedProcess;
        /// <summary>
        /// Ensures Open runs once, before the first managed Store, and tells Dispose whether Close
        /// is due.
        /// </summary>
        private bool managedProcessOpen;

        /// <summary>
        /// Stores a document (an <see cref="IDocument"/>, or an XML file or string, as the options'
        /// format says) through a managed output process, opening it on first use; the default
        /// result where the process is not a managed one.
        /// </summary>
        public StoreDocumentResult StoreDocument(object document, StoreDocumentOptions options)
        {
            if (managedProcess == null)
                return StoreDocumentResult.DefaultResult;
            // Open receives the options of the first call only; later calls with other options do
            // not reopen the process.
            if (!managedProcessOpen)
            {
                managedProcess.Open(options);
                managedProcessOpen = true;
            }
            return managedProcess.Store(document, options);
        }

        internal IBPOutputProcessEx OutputProcess
        {
            get { return outputProcess; }
        }

        private void ConnectEvents()
        {
            // An object exposing connection points is advised with this adapter as the sink;
            // otherwise, if the process raises ScanningOutputEvents, the same handlers are
            // attached as .NET events.
            IConnectionPointContainer c = outputProcess as IConnectionPointContainer;

            //Connect to the sink
            if (c != null)
            {
                Guid outputProcessEventsGuid = typeof(SelsaTo._IBPOutputProcessExEvents).GUID;
                c.FindConnectionPoint(ref outputProcessEventsGuid, out
                                                                       _outputProcessEvents);
                // Keeps the cookie so DisconnectEvents can Unadvise this same connection.
                _outputProcessEvents.Advise(this, out cookie);
            }
            else
            {
                ScanningOutputEvents events = outputProcess as ScanningOutputEvents;
                if (events != null)
                {
                    events.OnDocumentStarted += OnDocumentStarted;
                    events.OnDocumentStored += OnDocumentStored;
                    events.OnPageStored += OnPageStored;

                    events.OnError += Error;
                    events.OnWarning += Warning;
                    events.OnInfo += Info;
                }
            }
        }

        private void DisconnectEvents()
        {
            // Undoes whichever hookup ConnectEvents made, then drops the COM process; a COM
            // failure during this is shown to the user instead of being thrown.
            try
            {
                if (cookie != -1)
                {
                    _outputProcessEvents.Unadvise(cookie);
                }
                else
                {
                    ScanningOutputEvents events = outputProcess as ScanningOutputEvents;
                    if (events != null)
                    {
                        events.OnDocumentStarted -= OnDocumentStarted;
                        events.OnDocumentStored -= OnDocumentStored;
                        events.OnPageStored -= OnPageStored;

                        events.OnError -= Error;
                        events.OnWarning -= Warning;
                        events.OnInfo -= Info;
                    }
                }
                
                outputProcess = null;
                cookie = -1;
            }

            catch (System.Runtime.InteropServices.COMException e)
            {
                BaseProject.ShowErrorMessage(e);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Events are disconnected before the managed process is closed and disposed, and Close
            // runs only if a Store opened it. A repeated call finds nothing left and does no
            // further work.
            DisconnectEvents();
            if (managedProcess != null)
            {
                if (managedProcessOpen)
                    managedProcess.Close();
                managedProcess.Dispose();
                managedProcess = null;
            }

        }


        #endregion


        /// <summary>
        /// Sets up the repository sign-in dialog before it is shown for a store.
        /// </summary>
        protected virtual void PrepareLoginDialog(Obnevio.BatchProcessor.UI.LoginDialog loginDialog)
        {
        }

        /// <summary>
        /// Takes the user name and password given in the sign-in dialog into the store options.
        /// </summary>
        protected virtual void ApplyLoginChanges(StoreDocumentOptions options, string userName, Obnevio.SecureString password, bool applyChanges)
        {
        }
    }
}
