/*
 * Turns the parallel id and value arrays of a server Results object into a dictionary and reads
 * each known key back as a typed property, together with a string property formatted for display.
 * A missing or unparsable value falls back to a default: 0 for counts, DateTime.MinValue for
 * times, zero for the duration, and null for the name. Each display property carries a
 * ResultsWrapperColumnAttribute that gives its visibility, its sort value and the name of the
 * typed property behind it. The attribute compares by that sort value and also holds a separate
 * index, which stays -1 until SetSortIndex is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Obnevio.QuickFields.Agent.UI
{
    /// <summary>
    /// Defines the attributes that get Results typed into a logical column within the ResultsList view.
    /// </summary>
    sealed class ResultsWrapperColumnAttribute : Attribute, IComparable<ResultsWrapperColumnAttribute>, IComparable
    {
        /// <summary>
        /// Set only through the three-argument constructor or the property setters; the
        /// parameterless constructor leaves false, 0 and null.
        /// </summary>
        bool visible;
        int sortOrderValue;
        string comparePropertyName;
        /// <summary>
        /// Starts at -1, meaning no index has been assigned; only SetSortIndex changes it.
        /// </summary>
        int index = -1;

        public ResultsWrapperColumnAttribute()
        { }

        /// <summary>
        /// The second argument fills sortOrderValue, the number every CompareTo overload compares
        /// on.
        /// </summary>
        public ResultsWrapperColumnAttribute(bool visible, int sortOrder, string comparePropertyName)
        {
            this.sortOrderValue = sortOrder;
            this.visible = visible;
            this.comparePropertyName = comparePropertyName;
        }

        public bool Visible
        {
            get { return this.visible; }
            set { this.visible = value; }
        }

        /// <summary>Sort value that sorts the column if the column doesn't have a 'sort order'. Columns with a specific 'sort order' are effectively "pre-sorted".</summary>
        public int SortOrderValue
        {
            get { return this.sortOrderValue; }
            set { this.sortOrderValue = value; }
        }
        
        public string ComparePropertyName
        {
            get { return this.comparePropertyName; }
            set { this.comparePropertyName = value; }
        }

        /// <summary>
        /// Kept apart from SortOrderValue: CompareTo ignores this index, and it is exposed through
        /// methods rather than as a property.
        /// </summary>
        public int GetSortIndex()
        {
            return this.index;
        }

        public void SetSortIndex(int value)
        {
            this.index = value;
        }

        #region IComparable<ResultsWrapperColumnAttribute> members

        public int CompareTo(ResultsWrapperColumnAttribute other)
        {
            // Orders attributes by ascending sort value, so the column marked 1 comes before the
            // one marked 2; equal values compare as 0.
            return this.sortOrderValue.CompareTo(other.sortOrderValue);
        }

        #endregion

        #region IComparable members

        public int CompareTo(object obj)
        {
            // A boxed int is compared directly with the sort value; any other argument is cast to
            // the attribute type, and that cast throws for other types.
            if (obj is int)
                return this.sortOrderValue.CompareTo((int)obj);
            else
                return this.CompareTo((ResultsWrapperColumnAttribute)obj);
        }

        #endregion
    }

    /// <summary>
    /// Provides typed access to the name/value pairs returned by Server.GetResults.
    /// </summary>
    public class ResultsWrapper
    {
        /// <summary>
        /// Keys are the ids exactly as the server sends them, compared case-sensitively.
        /// </summary>
        private Dictionary<string, string> resultValues = new Dictionary<string, string>();

        /// <summary>
        /// Constructs a new ResultsWrapper
        /// </summary>
        /// <param name="result">The Result value obtained from Server.GetResults.</param>
        public ResultsWrapper(Obnevio.QuickFields.Agent.Server.Results result)
        {
            // Pairs ids with values by position and stops at the shorter array, so an id without a
            // value is dropped.
            for (int i = 0; i < result.resultIds.Length && i < result.resultValues.Length; i++)
            {
                string key = result.resultIds[i];
                string value = result.resultValues[i];
                // The indexer overwrites instead of adding, so with a repeated id the last value
                // wins rather than throwing.
                this.resultValues[key] = value;
            }
        }

        /// <summary>
        /// Constructs a new ResultsWrapper
        /// </summary>
        public ResultsWrapper(Obnevio.QuickFields.Agent.Server.Results result, bool convertToLocal)
            : this(result)
        {
        }

        public string SessionName
        {
            get
            {
                string resultValue = string.Empty;
                // TryGetValue sets the out value to null on a miss, so a result without a "Name"
                // entry returns null, not the empty string.
                this.resultValues.TryGetValue("Name", out resultValue);
                return resultValue;
            }
        }

        /// <summary>
        /// The attribute marks this column visible with sort value 1 and names SessionName as the
        /// typed property behind the display text.
        /// </summary>
        [SRDisplayName("Result_SessionName")]
        [ResultsWrapperColumn(true, 1, "SessionName")]
        public string SessionNameDisplay
        {
            get
            {
                return this.SessionName;
            }
        }

        /// <summary>Represents the time the session started processing in UTC, e.g. "1/22/2011 3:43:10 PM"</summary>
        public DateTime StartTime
        {
            get
            {
                string resultValue = string.Empty;
                DateTime startTime = DateTime.MinValue;

                this.resultValues.TryGetValue("Start Time", out resultValue);
                // Parses with the invariant format, and text that carries no zone is read as UTC;
                // a missing key or bad text leaves DateTime.MinValue.
                DateTime.TryParse(resultValue, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AssumeUniversal, out startTime);
                return startTime;
            }
        }

        [SRDisplayName("Result_StartTime")]
        [ResultsWrapperColumn(true, 2, "StartTime")]
        public string StartTimeDisplay
        {
            get
            {
                DateTime time = this.StartTime;
                // The parsed time is converted to local time and then formatted with the current
                // culture's date pattern.
                time = time.ToLocalTime();
                return time.ToString(CultureInfo.CurrentCulture.DateTimeFormat);
            }
        }

        /// <summary>The time the session ended processing in UTC, e.g. "1/22/2011 3:44:01 PM"</summary>
        public DateTime EndTime
        {
            get
            {
                string resultValue = string.Empty;
                DateTime endTime = DateTime.MinValue;

                this.resultValues.TryGetValue("End Time", out resultValue);
                // Follows the same rules as StartTime, but reads the "End Time" key.
                DateTime.TryParse(resultValue, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AssumeUniversal, out endTime);
                return endTime;
            }
        }

        [SRDisplayName("Result_EndTime")]
        [ResultsWrapperColumn(false, 3, "EndTime")]
        public string EndTimeDisplay
        {
            get
            {
                DateTime time = this.EndTime;
                time = time.ToLocalTime();
                return time.ToString(CultureInfo.CurrentCulture.DateTimeFormat);
            }
        }

        /// <summary>TimeSpan between start and end, e.g. 00:00:51.0000000</summary>
        public TimeSpan Duration
        {
            get
            {
                string resultValue = "0";
                long duration = 0;

                this.resultValues.TryGetValue("Duration", out resultValue);
                // The stored value is a tick count, for example 510000000 ticks is 51 seconds; a
                // missing key gives null, parsing fails, and the duration is zero.
                long.TryParse(resultValue, NumberStyles.Any, CultureInfo.InvariantCulture, out duration);
                return TimeSpan.FromTicks(duration);
            }
        }

        [SRDisplayName("Result_Duration")]
        [ResultsWrapperColumn(false, 4, "Duration")]
        public string DurationDisplay
        {
            get
            {
                // Builds the text only from the Hours, Minutes and Seconds components, each padded
                // to two digits: 51 seconds gives "00:00:51". Whole days and fractions of a second
                // are not shown.
                return String.Format("{0}:{1}:{2}", Duration.Hours.ToString("D2"), Duration.Minutes.ToString("D2"), Duration.Seconds.ToString("D2"));
            }
        }

        public int DocumentsCreated
        {
            get
            {
                string resultValue = "0";
                int documentsCreated = 0;

                this.resultValues.TryGetValue("Documents Created", out resultValue);
                // NumberStyles.Any under the invariant culture accepts signs, spaces and group
                // separators, so "1,024" reads as 1024; a failed parse sets the result to 0.
                int.TryParse(resultValue, NumberStyles.Any, CultureInfo.InvariantCulture, out documentsCreated);
                return documentsCreated;
            }
        }

        [SRDisplayName("Result_DocumentsCreated")]
        [ResultsWrapperColumn(false, 5, "DocumentsCreated")]
        public string DocumentsCreatedDisplay
        {
            get
            {
                // Counts are parsed with the invariant culture but displayed with the current
                // culture's number format.
                return this.DocumentsCreated.ToString(CultureInfo.CurrentCulture);
            }
        }

        public int PagesCreated
        {
            get
            {
                string resultValue = "0";
                int pagesCreated = 0;

                this.resultValues.TryGetValue("Pages Created", out resultValue);
                int.TryParse(resultValue, NumberStyles.Any, CultureInfo.InvariantCulture, out pagesCreated);
                return pagesCreated;
            }
        }

        /// <summary>
        /// One of the four columns the attributes mark visible, along with SessionName, StartTime
        /// and ProcessingErrors.
        /// </summary>
        [SRDisplayName("Result_PagesCreated")]
        [ResultsWrapperColumn(true, 6, "PagesCreated")]
        public string PagesCreatedDisplay
        {
            get
            {
                return this.PagesCreated.ToString(CultureInfo.CurrentCulture);
            }
        }

        public int UnidentifiedDocuments
        {
            get
            {
                string resultValue = "0";
                int unidentifiedDocuments = 0;

                this.resultValues.TryGetValue("Unidentified Documents", out resultValue);
                int.TryParse(resultValue, NumberStyles.Any, CultureInfo.InvariantCulture, out unidentifiedDocuments);
                return unidentifiedDocuments;
            }
        }

        [SRDisplayName("Result_UnidentifiedDocuments")]
        [ResultsWrapperColumn(false, 7, "UnidentifiedDocuments")]
        public string UnidentifiedDocumentsDisplay
        {
            get
            {
                return this.UnidentifiedDocuments.ToString(CultureInfo.CurrentCulture);
            }
        }

        public int ProcessingErrors
        {
            get
            {
                string resultValue = "0";
                int processingErrors = 0;

                this.resultValues.TryGetValue("Processing Errors", out resultValue);
                int.TryParse(resultValue, NumberStyles.Any, CultureInfo.InvariantCulture, out processingErrors);
                return processingErrors;
            }
        }

        [SRDisplayName("Result_ProcessingErrors")]
        [ResultsWrapperColumn(true, 8, "ProcessingErrors")]
        public string ProcessingErrorsDisplay
        {
            get
            {
                return this.ProcessingErrors.ToString(CultureInfo.CurrentCulture);
            }
        }

        public int StoredDocuments
        {
            get
            {
                string resultValue = "0";
                int storedDocuments = 0;

                this.resultValues.TryGetValue("Stored Documents", out resultValue);
                int.TryParse(resultValue, NumberStyles.Any, CultureInfo.InvariantCulture, out storedDocuments);
                return storedDocuments;
            }
        }

        [SRDisplayName("Result_StoredDocuments")]
        [ResultsWrapperColumn(false, 9, "StoredDocuments")]
        public string StoredDocumentsDisplay
        {
            get
            {
                return this.StoredDocuments.ToString(CultureInfo.CurrentCulture);
            }
        }

        public int UnstoredDocuments
        {
            get
            {
                string resultValue = "0";
                int unstoredDocuments = 0;

                this.resultValues.TryGetValue("Unstored Documents", out resultValue);
                int.TryParse(resultValue, NumberStyles.Any, CultureInfo.InvariantCulture, out unstoredDocuments);
                return unstoredDocuments;
            }
        }

        [SRDisplayName("Result_UnstoredDocuments")]
        [ResultsWrapperColumn(false, 10, "UnstoredDocuments")]
        public string UnstoredDocumentsDisplay
        {
            get
            {
                return this.UnstoredDocuments.ToString(CultureInfo.CurrentCulture);
            }
        }

        public int StorageErrors
        {
            get
            {
                string resultValue = "0";
                int storageErrors = 0;

                this.resultValues.TryGetValue("Storage Errors", out resultValue);
                int.TryParse(resultValue, NumberStyles.Any, CultureInfo.InvariantCulture, out storageErrors);
                return storageErrors;
            }
        }

        [SRDisplayName("Result_StorageErrors")]
        [ResultsWrapperColumn(false, 11, "StorageErrors")]
        public string StorageErrorsDisplay
        {
            get
            {
                return this.StorageErrors.ToString(CultureInfo.CurrentCulture);
            }
        }

        public int PPM
        {
            get
            {
                string resultValue = "0";
                int ppm = 0;

                this.resultValues.TryGetValue("PPM", out resultValue);
                // The "PPM" value is parsed as an int, so text with a decimal point fails to parse
                // and yields 0.
                int.TryParse(resultValue, NumberStyles.Any, CultureInfo.InvariantCulture, out ppm);
                return ppm;
            }
        }

        [SRDisplayName("Result_PPM")]
        [ResultsWrapperColumn(false, 12, "PPM")]
        public string PPMDisplay
        {
            get
            {
                return this.PPM.ToString(CultureInfo.CurrentCulture);
            }
        }

        public int DocumentsInSession
        {
            get
            {
                string resultValue = "0";
                int remainingDocuments = 0;

                // Reads the "Remaining Documents" key, whose name differs from this property's
                // name.
                this.resultValues.TryGetValue("Remaining Documents", out resultValue);
                int.TryParse(resultValue, NumberStyles.Any, CultureInfo.InvariantCulture, out remainingDocuments);
                return remainingDocuments;
            }
        }

        [SRDisplayName("Result_DocumentsInSession")]
        [ResultsWrapperColumn(false, 13, "DocumentsInSession")]
        public string DocumentsInSessionDisplay
        {
            get
            {
                return this.DocumentsInSession.ToString(CultureInfo.CurrentCulture);
            }
        }

        public int PagesInSession
        {
            get
            {
                string resultValue = "0";
                int remainingPages = 0;

                // Likewise reads the "Remaining Pages" key for PagesInSession.
                this.resultValues.TryGetValue("Remaining Pages", out resultValue);
                int.TryParse(resultValue, NumberStyles.Any, CultureInfo.InvariantCulture, out remainingPages);
                return remainingPages;
            }
        }

        [SRDisplayName("Result_PagesInSession")]
        [ResultsWrapperColumn(false, 14, "PagesInSession")]
        public string PagesInSessionDisplay
        {
            get
            {
                return this.PagesInSession.ToString(CultureInfo.CurrentCulture);
            }
        }

        public int InvalidDocuments
        {
            get
            {
                string resultValue = "0";
                int invalidDocuments = 0;

                this.resultValues.TryGetValue("Invalid Documents", out resultValue);
                int.TryParse(resultValue, NumberStyles.Any, CultureInfo.InvariantCulture, out invalidDocuments);
                return invalidDocuments;
            }
        }

        /// <summary>
        /// Sort value 15 is the highest among these columns, so ascending order puts it last.
        /// </summary>
        [SRDisplayName("Result_InvalidDocuments")]
        [ResultsWrapperColumn(false, 15, "InvalidDocuments")]
        public string InvalidDocumentsDisplay
        {
            get
            {
                // Shows 0 when the server sent no "Invalid Documents" entry, the same as a
                // reported zero.
                return this.InvalidDocuments.ToString(CultureInfo.CurrentCulture);
            }
        }
    }
}
