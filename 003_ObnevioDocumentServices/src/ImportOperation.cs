using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Obnevio.RepositoryAccess;

namespace Obnevio.DocumentServices {
    /// <summary>
    /// Represent an asynchronous import operation.
    /// </summary>
    public class ImportOperation : ILongOperation {

        /// <summary>
        /// Progress bounds indexed by phase value: phase p moves percent between PROPORTIONS[p-1]
        /// and PROPORTIONS[p].
        /// </summary>
        static readonly double[] PROPORTIONS = new double[] { 0, 1, 5, 40, 41, 99, 100, 100 };
        delegate void AsyncProcessStreamDelegate(ImportOperation operation, ImportEngine source, Stream str);
        delegate void AsyncProcessFileDelegate(ImportOperation operation, ImportEngine source, string filePath);
        ImportEngine engine;

        double percent;
        int minutes;
        int efforts;

        /// <summary>
        /// Unique Id of this import operation
        /// </summary>
        public Guid Id {
            get;
            private set;
        }
        
        /// <summary>
        /// Gets the time at which this operation began.
        /// </summary>
        public DateTime OperationBegan {
            get;
            private set;
        }

        /// <summary>
        /// Gets the amount of time that has passed since the operation 
        /// began.
        /// </summary>
        public TimeSpan ElapsedTime {
            get { return DateTime.Now.Subtract(OperationBegan); }
        }

        /// <summary>
        /// Gets the current percentage of the long operation that is 
        /// complete.
        /// </summary>
        /// <remarks>
        /// Gets the value (from 0 to 100) representing the percent of 
        /// operation completion.
        /// </remarks>
        public int PercentComplete {
            get { return (int)percent; }
        }

        /// <summary>
        /// Gets all of the exceptions recorded during import.
        /// </summary>
        /// <value>
        /// An <see cref="ICollection"/> of <see cref="ImportEngineException"/>-typed 
        /// objects representing all of the exceptions thrown during the 
        /// import operation.
        /// </value>
        /// <remarks>
        /// If more than <see cref="Int32.MaxValue"/> amount of exceptions are 
        /// thrown, then only the first <see cref="Int32.MaxValue"/> 
        /// exceptions are recorded.
        /// </remarks>
        public ICollection<ImportEngineException> AllLoggedExceptions {
            get;
            private set;
        }

        /// <summary>
        /// Gets a boolean value that indicates whether the long operation is 
        /// has completed.
        /// </summary>
        /// <value>
        /// true if the long operation has completed its task and is no longer 
        /// running; otherwise, false.
        /// </value>
        public bool IsCompleted {
            get {
                return Phase == ImportEnginePhase.Completed ||
                    Phase == ImportEnginePhase.Failed;
            }
        }

        /// <summary>
        /// Gets a boolean value that indicates whether the long operation 
        /// failed.
        /// </summary>
        /// <value>
        /// true if the long operation failed and finished its execution; 
        /// otherwise, false.
        /// </value>
        /// <remarks>
        /// If the long operation fails, you can obtain the cause of the 
        /// failure using <see cref="FailureReason"/>.
        /// </remarks>
        public bool HasFailed {
            get {
                return Phase == ImportEnginePhase.Failed;
            }
        }

        /// <summary>
        /// Gets the cause of the long operation failure.
        /// </summary>
        /// <returns>
        /// Returns an <see cref="Exception"/> that occurred while executing 
        /// the long operation.
        /// </returns>
        /// <remarks>
        /// If an environment-related failure causes the long operation to 
        /// fail, the return value is an instance of (or one of the subclasses 
        /// of) <see cref="Exception"/>.
        /// </remarks>
        public Exception FailureReason {
            get;
            private set;
        }

        /// <summary>
        /// Gets the session under which this operation runs
        /// </summary>
        public Session Session {
            get;
            private set;
        }

        // ILongOperation is an IObnevioObject: the operation is bound to the engine's session and lives on the client only.
        ISession IObnevioObject.Session { get { return Session; } set { Session = (Session)value; } }
        bool IObnevioObject.IsConnected { get { return Session != null; } }
        bool IObnevioObject.IsModified { get { return false; } }
        bool IObnevioObject.IsNew { get { return false; } }
        void IObnevioObject.Refresh(bool keepChanges) { Refresh(); }
        void IObnevioObject.Save() { }
        /// <summary>
        /// Gets the current phase of the import operation.
        /// </summary>
        /// <value>
        /// An <see cref="ImportEnginePhase"/>-typed value representing the 
        /// current phase of the import operation.
        /// </value>
        /// <remarks>
        /// If the value of <see cref="HasFailed"/> is true, then the phase 
        /// represents the phase during which the import operation failed, 
        /// rather than the current phase.
        /// </remarks>
        public ImportEnginePhase Phase {
            get;
            private set;
        }

        internal ImportOperation(ImportEngine asynEngine) {
            this.Id = Guid.NewGuid();
            this.OperationBegan = DateTime.Now;
            this.Session = asynEngine.Session;
            this.engine = asynEngine;
            // Millisecond is always in 0 to 999, so this division always gives 0.
            this.minutes = DateTime.Now.Millisecond / (1000 * 60);
        }

        internal ImportOperation(ImportEngine asynEngine, Stream str)
            : this(asynEngine) {
            // The whole description is read once to count references before the import starts
            // reading the same stream.
            if (!str.CanSeek) {
                MemoryStream buffer = new MemoryStream();
                byte[] chunk = new byte[81920];
                int count;
                while ((count = str.Read(chunk, 0, chunk.Length)) > 0) {
                    buffer.Write(chunk, 0, count);
                }
                buffer.Position = 0;
                str = buffer;
            }
            using (XmlReader reader = XmlReader.Create(str)) {
                this.CalulateEfforts(reader);
            }
            // Rewind so the background import reads from the start; a stream that cannot seek was
            // copied into memory above.
            if (str.CanSeek) {
                str.Seek(0, SeekOrigin.Begin);
            }
            // Fire-and-forget: no callback or EndInvoke, so failures arrive only through
            // FailureReason set in AsyncImport.
            new AsyncProcessStreamDelegate(AsyncImport).BeginInvoke(this, this.engine, str, null, null);
        }

        internal ImportOperation(ImportEngine asynEngine, string filePath)
            : this(asynEngine) {
            using (XmlReader reader = XmlReader.Create(filePath)) {
                this.CalulateEfforts(reader);
            }
            new AsyncProcessFileDelegate(AsyncImport).BeginInvoke(this, this.engine, filePath, null, null);
        }

        /// <summary>
        /// Refreshes the long operation information to make it current.
        /// </summary>
        /// <remarks>
        /// The information in returned objects does not change even after the 
        /// long-operation status has changed. To get current information, you 
        /// must call this method before you request the information.
        /// </remarks>
        public void Refresh() {
            // Locks on the engine object while copying its phase and a snapshot of its exceptions.
            lock (this.engine) {
                this.Phase = engine.Phase;

                this.AllLoggedExceptions = engine.GetAllLoggedExceptions();
            }

            // Calculate the minutes for every call.
            minutes = DateTime.Now.Millisecond / (1000 * 60);

            if (this.Phase == ImportEnginePhase.NotStarted) {
                this.percent = 0;
            }
            else if (this.Phase == ImportEnginePhase.Completed ||
                this.Phase == ImportEnginePhase.Failed) {
                this.percent = 100;
            }
            else if (this.percent < PROPORTIONS[(int)this.Phase - 1])
                this.percent = PROPORTIONS[(int)this.Phase - 1];
            else {
                // Both factors are clamped to at least 1, so percent moves at least one step per
                // Refresh. Each step closes the gap to the phase's upper bound by 1/(width of the
                // phase). For example, in phase 3 (range 5 to 40) at 5, one step gives 5 + 35/35 =
                // 6.
                int times = Math.Max(minutes, 1) * Math.Max(efforts, 1);
                for (int i = 0; i < times; ++i) {
                    this.percent += (PROPORTIONS[(int)this.Phase] - this.percent) /
                        (PROPORTIONS[(int)this.Phase] - PROPORTIONS[(int)this.Phase - 1]);
                }
            }
        }

        private void CalulateEfforts(XmlReader reader) {

            XmlDocument doc = new XmlDocument();
            doc.Load(reader);

            XmlNamespaceManager xmlnsMger = new XmlNamespaceManager(doc.NameTable);
            xmlnsMger.AddNamespace("LF", "http://obnevio.com/namespaces/importengine");
            // URL references weigh twice as much as file references.
            this.efforts = doc.SelectNodes("//LF:fileref", xmlnsMger).Count +
                doc.SelectNodes("//LF:urlref", xmlnsMger).Count * 2;

            // The count is squared: 10 references give (1024-100)/32 = 28, while 32 or more give 0
            // or a negative value, which Refresh clamps to 1.
            this.efforts = (1024 - this.efforts * this.efforts) / 32;
        }

        static void AsyncImport(ImportOperation operation, ImportEngine engine, Stream str) {
            try {
                // Exceptions are caught here because nothing observes the asynchronous delegate's
                // result.
                engine.Process(str);
            }
            catch (Exception ex) {
                operation.FailureReason = ex;
            }
        }

        static void AsyncImport(ImportOperation operation, ImportEngine engine, string filePath) {
            try {
                engine.Process(filePath);
            }
            catch (Exception ex) {
                operation.FailureReason = ex;
            }
        }
    }
}
