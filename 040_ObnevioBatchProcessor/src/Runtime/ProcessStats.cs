/*
 * Counters for two kinds of run, scanning and storing. Each is created running by its static Start
 * and frozen by Stop. Record methods add only while the run is active, so calls made after Stop
 * are ignored; ScanningStats still counts imported electronic documents. Rates per minute are
 * computed from the start time on every read and are zero once the run has stopped. Stop also
 * resets the status message, and StoringStats.Stop disposes its progress window.
 */
using System;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.Runtime
{
	/// <summary>
	/// Scanning run statistics: total pages and documents, unidentified items, per-class counts,
	/// errors and warnings, and timing.
	/// </summary>
	public class ScanningStats
	{
		private int totalPages;
		private int totalDocs;
		private int totalUnidentifiedPages;
        /// <summary>
        /// Both times are set by Start; endTime changes only when Stop is called.
        /// </summary>
        private DateTime startTime;
        private DateTime endTime;
        private int errors;
        private int warnings;
        private bool isActive;

        /// <summary>
        /// Protected, so a run can only be made through Start, which sets the times and marks the
        /// run active.
        /// </summary>
        protected ScanningStats()
        {
        }

        public static ScanningStats Start()
        {
            return new ScanningStats()
                {
                    startTime = DateTime.Now,
                    endTime = DateTime.Now,
                    isActive = true
                };
        }

        public void Stop()
        {
            this.endTime = DateTime.Now;
            this.isActive = false;
            BaseProject.SetStatusMessage();
        }

        /// <summary>Records that importing an electronic document (converted to pages) started.</summary>
        public void StartImportingEdoc()
        {
            // Not gated by IsActive, unlike the other counters, so imports are counted even after
            // Stop.
            importedEdocs++;
        }

        /// <summary>Gets the number of electronic documents imported.</summary>
        public int ImportedEdocs
        {
            get { return importedEdocs; }
        }

        private int importedEdocs;

        public void RecordPage()
        {
            // Counts only while the run is active.
            if ( IsActive)
                totalPages ++;
        }

        /// <summary>
        /// An unidentified page adds to both the total and the unidentified count;
        /// RecordUnidentifiedPage calls this overload with true.
        /// </summary>
        public void RecordPage(bool unidentified)
        {
            if ( IsActive)
            {
                totalPages ++;
                if (unidentified)
                    totalUnidentifiedPages ++;
            }
        }

        public void RecordDocument()
        {
            if (IsActive)
                totalDocs ++;
        }

        private int totalUnidentifiedDocs;
        /// <summary>
        /// Counts keyed by document class name. The properties return these dictionaries
        /// themselves, so callers see live counts.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, int> pageCountByClass = new System.Collections.Generic.Dictionary<string, int>();
        private readonly System.Collections.Generic.Dictionary<string, int> documentCountByClass = new System.Collections.Generic.Dictionary<string, int>();

        /// <summary>
        /// Counts a page of a document of the class.
        /// </summary>
        public void RecordPage(string documentClassName)
        {
            if (IsActive)
            {
                totalPages ++;
                // Adds to both the total and the class count: two pages of class A give TotalPages
                // 2 and PageCountByClass["A"] 2.
                Increment(pageCountByClass, documentClassName);
            }
        }

        /// <summary>
        /// Counts a document of the class.
        /// </summary>
        public void RecordDocument(string documentClassName)
        {
            if (IsActive)
            {
                totalDocs ++;
                Increment(documentCountByClass, documentClassName);
            }
        }

        public void RecordUnidentifiedPage()
        {
            RecordPage(true);
        }

        /// <summary>
        /// Counts a document that no class identified (it is one of the total documents too).
        /// </summary>
        public void RecordUnidentifiedDocument()
        {
            // Adds to both TotalDocs and TotalUnidentifiedDocuments, so the identified count is
            // the difference between them.
            if (IsActive)
            {
                totalDocs ++;
                totalUnidentifiedDocs ++;
            }
        }

        public int TotalUnidentifiedDocuments
        {
            get { return totalUnidentifiedDocs; }
        }

        public System.Collections.Generic.IDictionary<string, int> PageCountByClass
        {
            get { return pageCountByClass; }
        }

        public System.Collections.Generic.IDictionary<string, int> DocumentCountByClass
        {
            get { return documentCountByClass; }
        }

        private static void Increment(System.Collections.Generic.Dictionary<string, int> counts, string key)
        {
            // A null key would make Dictionary throw, so a null class name is counted under the
            // empty string.
            key = key ?? string.Empty;
            int count;
            // TryGetValue leaves count at 0 for a new key, so the first call stores 1.
            counts.TryGetValue(key, out count);
            counts[key] = count + 1;
        }

        /// <summary>
        /// Turns counting back on without moving startTime, so PagesPerMinute then includes the
        /// paused time; endTime keeps the value set by Stop.
        /// </summary>
        public void Resume()
        {
            this.isActive = true;
        }

        public void RecordError()
        {
            if (IsActive)
                errors ++;
        }

        public void RecordWarning()
        {
            if (IsActive)
                warnings ++;
        }

        public int TotalPages
        {
            get { return totalPages; }
        }

        public int TotalDocs
        {
            get { return totalDocs; }
        }

        /// <summary>
        /// Pages per minute since Start, truncated: 90 pages after 120 seconds gives 90 / 2.0 = 45.
        /// The zero check avoids dividing by zero right after Start, and a stopped run reports 0.
        /// </summary>
        public int PagesPerMinute
        {
            get
            {
                if (IsActive)
                {
                    TimeSpan elapse = DateTime.Now - this.startTime;
                    double minutes = elapse.TotalSeconds/60;
                    if (minutes == 0)
                        return 0;
                    else
                    {
                        return (int)(totalPages/minutes);
                    }
                }
                return 0;
            }
        }

        public int TotalUnidentifiedPages
        {
            get { return totalUnidentifiedPages; }
        }


        public DateTime StartTime
        {
            get { return startTime; }
        }

        public DateTime EndTime
        {
            get { return endTime; }
        }

        public int ErrorCount
        {
            get { return errors; }
        }

        public int WarningCount
        {
            get { return warnings; }
        }

        public bool IsActive
        {
            get { return this.isActive; }
        }
    }
	

    /// <summary>
    /// Storing run statistics: stored pages, stored and failed documents, errors, warnings and an
    /// optional progress window that Stop closes. Unlike ScanningStats, a stopped run cannot be
    /// resumed.
    /// </summary>
    public class StoringStats
    {
        private int totalPagesStored;
        private int totalDocsStored;
        private int totalDocsNotStored;
        private DateTime startTime;
        private DateTime endTime;
        private int errors;
        private int warnings;
        private bool isActive;

        /// <summary>
        /// Protected, so a run can only be made through Start.
        /// </summary>
        protected StoringStats()
        {
        }

        public static StoringStats Start()
        {
            return new StoringStats()
            {
                startTime = DateTime.Now,
                endTime = DateTime.Now,
                isActive = true
            };
        }

        /// <summary>
        /// Ends the run and closes its progress window.
        /// </summary>
        public void Stop()
        {
            this.endTime = DateTime.Now;
            this.isActive = false;
            // Disposed and cleared, so a second Stop does not dispose the window again.
            if (ProgressEvent != null)
            {
                ProgressEvent.Dispose();
                ProgressEvent = null;
            }
            BaseProject.SetStatusMessage();
        }

        /// <summary>
        /// The number of documents the run is expected to store.
        /// </summary>
        public int ExpectedTotalDocuments { get; set; }

        /// <summary>
        /// Whether the run shows its progress window.
        /// </summary>
        public bool ShowProgress { get; set; }

        /// <summary>
        /// The progress window of the run, if shown.
        /// </summary>
        public Obnevio.UI.ProgressEvent ProgressEvent { get; set; }

        /// <summary>
        /// Counts only while the run is active, like every Record method of this class.
        /// </summary>
        public void RecordPage()
        {
            if (IsActive)
                totalPagesStored++;
        }

        public void RecordStoredDocument()
        {
            if (IsActive)
                totalDocsStored++;
        }

        public void RecordFailedDocument()
        {
            if (IsActive)
                totalDocsNotStored++;
        }

        public void RecordError()
        {
            if (IsActive)
                errors++;
        }

        public void RecordWarning()
        {
            if (IsActive)
                warnings++;
        }

        public int TotalPages
        {
            get { return totalPagesStored; }
        }

        public int TotalDocumentsStored
        {
            get { return totalDocsStored; }
        }

        public int TotalFailedDocuments
        {
            get { return totalDocsNotStored; }
        }

        /// <summary>
        /// Computed like ScanningStats.PagesPerMinute, from stored pages.
        /// </summary>
        public int PagesPerMinute
        {
            get
            {
                if (IsActive)
                {
                    TimeSpan elapse = DateTime.Now - this.startTime;
                    double minutes = elapse.TotalSeconds / 60;
                    if (minutes == 0)
                        return 0;
                    else
                    {
                        return (int)(totalPagesStored / minutes);
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Stored documents per minute, truncated: 10 documents after 30 seconds gives 10 / 0.5 =
        /// 20; a stopped run reports 0.
        /// </summary>
        public int DocumentsPerMinute
        {
            get
            {
                if (IsActive)
                {
                    TimeSpan elapse = DateTime.Now - this.startTime;
                    double minutes = elapse.TotalSeconds / 60;
                    if (minutes == 0)
                        return 0;
                    else
                    {
                        return (int)(totalDocsStored / minutes);
                    }
                }
                return 0;
            }
        }

        public DateTime StartTime
        {
            get { return startTime; }
        }

        public DateTime EndTime
        {
            get { return endTime; }
        }

        public int ErrorCount
        {
            get { return errors; }
        }

        public int WarningCount
        {
            get { return warnings; }
        }

        public bool IsActive
        {
            get { return this.isActive; }
        }
    }
}
