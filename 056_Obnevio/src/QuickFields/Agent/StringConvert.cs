/*
 * Turns agent data into localized display text, mostly by picking strings from Resources:
 * priorities, byte counts, dates and times, schedule and log enums, result ids and values, and
 * culture names. Date and time output follows the current culture. The time format comes from
 * GetActualShortTimeFormat, which builds a pattern without seconds from the culture's long time
 * pattern and caches it in two static fields. For results, the two-argument
 * ConvertResultValueForDisplay finds a value by id and hands it to the three-argument overload.
 * That overload formats start and end times and turns durations into words through
 * ConvertTimeSpanToLongString.
 */
using Obnevio.QuickFields.Agent.Server;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Obnevio.QuickFields.Agent
{
    /// <summary>
    /// Provides string convertors for displaying data to users.
    /// </summary>
    static class StringConvert
    {
        //cached property - avoid recalculating
        private static string cachedLongTimePattern;
        /// <summary>
        /// Holds the pattern derived from the long time pattern stored in cachedLongTimePattern.
        /// The two fields are only written together, at the end of GetActualShortTimeFormat. Each
        /// call compares the current culture's long pattern with the cached one, so a change of
        /// culture makes the pattern be rebuilt.
        /// </summary>
        private static string cachedActualShortTimePattern;

        #region Public String Converters
        /// <summary>
        /// Gets the friendly name for the agent result priority.
        /// </summary>
        /// <param name="priority">The agent result priority.</param>
        /// <returns></returns>
        public static string GetPriorityString(int priority)
        {
            // Priorities of 1 or less, including zero and negatives, show as low. Priorities of 5
            // or more show as high. Only 2, 3 and 4 show as normal.
            if (priority <= 1)
                return Resources.Priority_Low;
            if (priority >= 5)
                return Resources.Priority_High;
            return Resources.Priority_Normal;
        }

        /// <summary>
        /// Gets the user-friendly file size string (i.e. 1.2 MB). The file size in bytes is the only parameter needed.
        /// </summary>
        /// <param name="fileSize">The file size.</param>
        /// <returns></returns>
        public static string GetSizeString(long fileSize)
        {
            string output = string.Empty;
            // The byte cut-off is 1000, not 1024. So 1000 to 1023 bytes already go to the kilobyte
            // branch, where 1000 bytes shows as 0.98 KB.
            if (fileSize < 1000)
            {
                output = string.Format("{0} {1}", fileSize.ToString(CultureInfo.CurrentCulture), Resources.Bytes);
            }
            else
            {
                // Each step below divides by 1024 only while the value is still 1000 or more, so
                // the number stays under 1000 in its unit up to petabytes. For example, 1,500,000
                // bytes gives 1464.84 KB, then 1.43 MB, shown as "1.4 MB". Nothing divides past
                // petabytes, so very large sizes can show more than 1000 PB.
                float fileSizeF = fileSize / 1024.0f;
                string sizeType = Resources.Kilobytes;
                if (fileSizeF >= 1000)
                {
                    fileSizeF = fileSizeF / 1024.0f;
                    sizeType = Resources.Megabytes;
                }
                if (fileSizeF >= 1000)
                {
                    fileSizeF = fileSizeF / 1024.0f;
                    sizeType = Resources.Gigabyte;
                }
                if (fileSizeF >= 1000)
                {
                    fileSizeF = fileSizeF / 1024.0f;
                    sizeType = Resources.Terabyte;
                }
                if (fileSizeF >= 1000)
                {
                    fileSizeF = fileSizeF / 1024.0f;
                    sizeType = Resources.Petabyte;
                }
                // A value below 1 only comes from a number between 1000 and 1023 of the lower
                // unit. For example, 1,024,000 bytes is 1000 KB, which becomes 0.977 MB. Two
                // decimals keep such values from rounding to "1.0".
                string formatSpecifier = fileSizeF < 1 ? "F2" : "F1";
                output = string.Format("{0} {1}", fileSizeF.ToString(formatSpecifier, CultureInfo.CurrentCulture), sizeType);
            }

            return output;
        }

        /// <summary>
        /// Gets the date only string.
        /// </summary>
        /// <param name="dateTime">The date time.</param>
        /// <returns></returns>
        public static string GetDateString(DateTime dateTime)
        {
            // Uses the current culture's short date pattern, so the output has no time part.
            return dateTime.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Gets the time only string.
        /// </summary>
        /// <param name="dateTime">The date time.</param>
        /// <returns></returns>
        public static string GetTimeString(DateTime dateTime)
        {
            // Uses the derived pattern, which has no seconds, so for example 14:05:37 shows as
            // 14:05 under an "HH:mm:ss" culture.
            return dateTime.ToString(GetActualShortTimeFormat(), CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Gets the day of the week.
        /// </summary>
        /// <param name="day">The day.</param>
        /// <returns>The friendly name of the day.</returns>
        public static string GetDayOfTheWeekString(DaysOfTheWeek day)
        {
            // Any value not listed here, including values outside the named members, shows the
            // None text rather than throwing.
            switch (day)
            {
                case DaysOfTheWeek.Sunday:
                    return Resources.Day_Sunday;
                case DaysOfTheWeek.Monday:
                    return Resources.Day_Monday;
                case DaysOfTheWeek.Tuesday:
                    return Resources.Day_Tuesday;
                case DaysOfTheWeek.Wednesday:
                    return Resources.Day_Wednesday;
                case DaysOfTheWeek.Thursday:
                    return Resources.Day_Thursday;
                case DaysOfTheWeek.Friday:
                    return Resources.Day_Friday;
                case DaysOfTheWeek.Saturday:
                    return Resources.Day_Saturday;
                default:
                    return Resources.None;
            }
        }

        /// <summary>
        /// Gets which week as a string.
        /// </summary>
        /// <param name="week">The week.</param>
        /// <returns></returns>
        public static string GetWhichWeekString(WhichWeek week)
        {
            // Unmatched values and WhichWeek.None both fall to the None text.
            switch (week)
            {
                case WhichWeek.FirstWeek:
                    return Resources.FirstWeek;
                case WhichWeek.SecondWeek:
                    return Resources.SecondWeek;
                case WhichWeek.ThirdWeek:
                    return Resources.ThirdWeek;
                case WhichWeek.FourthWeek:
                    return Resources.FourthWeek;
                case WhichWeek.LastWeek:
                    return Resources.LastWeek;
                case WhichWeek.None:
                default:
                    return Resources.None;
            }
        }

        /// <summary>
        /// Gets the month string.
        /// </summary>
        /// <param name="month">The month.</param>
        /// <returns></returns>
        public static string GetMonthString(MonthsOfTheYear month)
        {
            // Unmatched values and MonthsOfTheYear.None both fall to the None text.
            switch (month)
            {
                case MonthsOfTheYear.January:
                    return Resources.Month_January;
                case MonthsOfTheYear.February:
                    return Resources.Month_February;
                case MonthsOfTheYear.March:
                    return Resources.Month_March;
                case MonthsOfTheYear.April:
                    return Resources.Month_April;
                case MonthsOfTheYear.May:
                    return Resources.Month_May;
                case MonthsOfTheYear.June:
                    return Resources.Month_June;
                case MonthsOfTheYear.July:
                    return Resources.Month_July;
                case MonthsOfTheYear.August:
                    return Resources.Month_August;
                case MonthsOfTheYear.September:
                    return Resources.Month_September;
                case MonthsOfTheYear.October:
                    return Resources.Month_October;
                case MonthsOfTheYear.November:
                    return Resources.Month_November;
                case MonthsOfTheYear.December:
                    return Resources.Month_December;
                case MonthsOfTheYear.None:
                default:
                    return Resources.None;
            }
        }

        /// <summary>
        /// Gets the day of month.
        /// </summary>
        /// <param name="day">The day.</param>
        /// <returns>The friendly name of the day.</returns>
        public static string GetDayOfMonth(int day)
        {
            // Only 1 to 31 are accepted; any other value throws before any resource lookup.
            if ((day < 1) || (day > 31))
                throw new ArgumentOutOfRangeException("day");
            // Builds the resource name from the number, so 3 looks up "Day3".
            // ResourceManager.GetString returns null when no resource has that name.
            return Resources.ResourceManager.GetString("Day" + day.ToString());
        }

        /// <summary>
        /// Gets the log level string.
        /// </summary>
        /// <param name="level">The logging level.</param>
        /// <returns></returns>
        public static string GetLogLevelString(LoggingLevel level)
        {
            // Levels not listed here leave the switch and get the Critical text below.
            switch (level)
            {
                case LoggingLevel.Critical:
                    return Resources.LoggingLevel_Critical;
                case LoggingLevel.Low:
                    return Resources.LoggingLevel_Low;
                case LoggingLevel.Medium:
                    return Resources.LoggingLevel_Medium;
                case LoggingLevel.High:
                    return Resources.LoggingLevel_High;
                case LoggingLevel.DiagnosticError:
                    return Resources.LoggingLevel_DiagnosticError;
                case LoggingLevel.Diagnostic:
                    return Resources.LoggingLevel_Diagnostic;
            }
            return Resources.LoggingLevel_Critical;
        }

        internal static string GetTriggerType(TriggerType triggerType)
        {
            // RunMonthly and RunMonthlyDOW share the monthly text. Any value not listed here
            // reaches the None return after the switch.
            switch (triggerType)
            {
                case TriggerType.RunOnce:
                    return Resources.Frequency_Once;
                case TriggerType.RunDaily:
                    return Resources.Frequency_Daily;
                case TriggerType.RunWeekly:
                    return Resources.Frequency_Weekly;
                case TriggerType.RunMonthly:
                case TriggerType.RunMonthlyDOW:
                    return Resources.Frequency_Monthly;
                //on-logon and none are other types but not supported in UI
                case TriggerType.None:
                case TriggerType.OnLogon:
                    return Resources.None;

            }
            return Resources.None;
        }

        /// <summary>
        /// Picks the localized yes or no text for the flag.
        /// </summary>
        internal static string GetYesNoString(bool value)
        {
            if (value)
                return Resources.Yes;
            else
                return Resources.No;
        }

        internal static string GetResultDisplayNameFromId(string resultId)
        {
            // This prefix check is case-sensitive. The switch below also matches ids exactly, so
            // "start time" in lower case is not translated.
            if (resultId.StartsWith("DCBC_"))
                return null; //this will convert to a empty string for display
            // Any unknown id is returned unchanged, so it still shows, just untranslated.
            // "Remaining Pages" and "Remaining Documents" map to the in-session resources.
            switch (resultId)
            {
                case "Start Time":
                    return Resources.Result_StartTime;
                case "End Time":
                    return Resources.Result_EndTime;
                case "Duration":
                    return Resources.Result_Duration;
                case "Documents Created":
                    return Resources.Result_DocumentsCreated;
                case "Pages Created":
                    return Resources.Result_PagesCreated;
                case "Unidentified Documents":
                    return Resources.Result_UnidentifiedDocuments;
                case "Processing Errors":
                    return Resources.Result_ProcessingErrors;
                case "Stored Documents":
                    return Resources.Result_StoredDocuments;
                case "Unstored Documents":
                    return Resources.Result_UnstoredDocuments;
                case "Storage Errors":
                    return Resources.Result_StorageErrors;
                case "Storage Warnings":
                    return Resources.Result_StorageWarnings;
                case "PPM":
                    return Resources.Result_PPM;
                case "Invalid Documents":
                    return Resources.Result_InvalidDocuments;
                case "Remaining Pages":
                    return Resources.Result_PagesInSession;
                case "Remaining Documents":
                    return Resources.Result_DocumentsInSession;
                default:
                    return resultId;
            }
        }

        /// <summary>
        /// Formats one raw value according to its id. Start and end times become local date and
        /// time text, and durations become words. Any other id returns the value as given. The
        /// result argument is not read here.
        /// </summary>
        internal static string ConvertResultValueForDisplay(Agent.Server.Results result, string resultId, string value)
        {
            switch (resultId)
            {
                case "Start Time":
                case "End Time":
                    DateTime dateValue;
                    // The value is parsed with invariant culture. AssumeUniversal treats a string
                    // with no offset as UTC, and the parsed time is converted to local time before
                    // formatting. If parsing fails, the switch breaks and the method returns an
                    // empty string.
                    if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out dateValue))
                    {
                        var format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + GetActualShortTimeFormat();
                        return dateValue.ToString(format, CultureInfo.CurrentCulture);
                    }
                    break;
                case "Duration":
                    long intValue = 0;
                    // The value is read as a tick count, because TimeSpan(long) takes ticks. For
                    // example, 36,000,000,000 gives one hour, shown as "1 Hour". If parsing fails,
                    // intValue is left at 0, which shows as "0 Seconds".
                    long.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out intValue);
                    return ConvertTimeSpanToLongString(new TimeSpan(intValue));
                default:
                    return value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Joins the nonzero parts of a span as "number unit ", each with a trailing space,
        /// choosing the singular word when the number is 1. For example, 90,061 seconds gives 1
        /// day, 1 hour, 1 minute and 1 second.
        /// </summary>
        internal static string ConvertTimeSpanToLongString(TimeSpan span)
        {
            var output = new StringBuilder();
            // Days come from TotalDays rounded down, so long spans stay in days rather than
            // rolling into months. Milliseconds are never shown.
            int days = Decimal.ToInt32(Math.Floor((decimal)span.TotalDays));
            if (days > 0)
                output.AppendFormat("{0} {1} ", days, (days == 1 ? Resources.Duration_Day : Resources.Duration_Days));
            if (span.Hours > 0)
                output.AppendFormat("{0} {1} ", span.Hours, (span.Hours == 1 ? Resources.Duration_Hour : Resources.Duration_Hours));
            if (span.Minutes > 0)
                output.AppendFormat("{0} {1} ", span.Minutes, (span.Minutes == 1 ? Resources.Duration_Minute : Resources.Duration_Minutes));
            if (span.Seconds > 0)
                output.AppendFormat("{0} {1} ", span.Seconds, (span.Seconds == 1 ? Resources.Duration_Second : Resources.Duration_Seconds));
            // A span under one second, or a negative one whose parts are all below 1, adds nothing
            // above. It ends up as "0 Seconds" instead of an empty string.
            if (output.Length == 0)
                output.AppendFormat("{0} {1} ", 0, Resources.Duration_Seconds);
            return output.ToString();
        }

        /// <summary>
        /// Looks the id up in the result's parallel resultIds and resultValues arrays and formats
        /// the value it finds.
        /// </summary>
        internal static string ConvertResultValueForDisplay(Agent.Server.Results result, string resultId)
        {
            var value = string.Empty;
            // The search ignores case. resultId is replaced with the stored spelling, but the
            // switch it is passed to still compares case-sensitively. If no id matches, value
            // stays empty: a start or end time then shows empty, and a duration shows 0 seconds.
            for (int i = 0; i < result.resultIds.Length; i++)
            {
                if (string.Equals(result.resultIds[i], resultId, StringComparison.OrdinalIgnoreCase))
                {
                    resultId = result.resultIds[i];
                    value = result.resultValues[i];
                    break;
                }
            }
            return ConvertResultValueForDisplay(result, resultId, value);
        }

        /// <summary>
        /// Converts an <see cref="Agent.Server.AgentItemBrowseType" /> to a string for display purposes.
        /// </summary>
        /// <param name="agentItemBrowseType">A members of <see cref="Agent.Server.AgentItemBrowseType" />.</param>
        /// <returns></returns>
        internal static string GetAgentItemBrowseTypeString(Agent.Server.AgentItemBrowseType agentItemBrowseType)
        {
            // Unlisted browse types show as an empty string.
            switch (agentItemBrowseType)
            {
                case Agent.Server.AgentItemBrowseType.Folder:
                    return Resources.Item_Folder;
                case Agent.Server.AgentItemBrowseType.Session:
                    return Resources.Item_Session;
                case Agent.Server.AgentItemBrowseType.LogicalDrive:
                    return Resources.Item_Logical;
                case Agent.Server.AgentItemBrowseType.RecentSession:
                    return Resources.Item_Recent;
                case Agent.Server.AgentItemBrowseType.RecentSessions:
                    return Resources.Item_RecentList;
                default:
                    return string.Empty;
            }
        }
        #endregion

        #region Public Custom Styles
        /// <summary>
        /// Builds a short time pattern by removing seconds from the culture's long time pattern,
        /// and keeps the separator and any AM/PM part.
        /// </summary>
        internal static string GetActualShortTimeFormat()
        {
            string longTimePattern = CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
            // Returns the cached pattern only when the long pattern is unchanged and a non-empty
            // pattern was cached. An empty result is therefore rebuilt on every call.
            if (string.Equals(longTimePattern, cachedLongTimePattern) &&
                !string.IsNullOrEmpty(cachedActualShortTimePattern))
            {
                return cachedActualShortTimePattern;
            }

            string separator = CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;
            string[] timeSeparators = new string[] { separator };
            // Empty entries are removed when splitting, before the 's' characters are stripped. A
            // seconds part that ends up empty therefore still joins as a trailing separator. For
            // example, "HH:mm:ss" becomes "HH:mm:", which the check below trims to "HH:mm".
            string[] outputParts = longTimePattern.Split(timeSeparators, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < outputParts.Length; i++)
            {
                // This removes every 's' in each part. For example, "ss tt" becomes " tt".
                outputParts[i] = outputParts[i].Replace("s", string.Empty);
            }
            string output = string.Join(CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator, outputParts);
            if (output.EndsWith(CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator))
            {
                int lastIndexOf = output.LastIndexOf(CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator);
                if (lastIndexOf != -1)
                {
                    output = output.Substring(0, lastIndexOf);
                }
            }

            // Scans from the end and removes any separator that is directly followed by
            // whitespace. spaceBefore holds whether the character just after the current index is
            // whitespace. Worked example: "h:mm:ss tt" becomes "h:mm: tt" above, and this loop
            // drops the ":" before " tt" to give "h:mm tt". Removing text only shifts characters
            // at or after i, so the indices still to be scanned stay valid.
            bool spaceBefore = false;
            int count = separator.Length;
            for (int i = output.Length - count; i >= 0; i--)
            {
                char c = output[i];
                if (output.Substring(i, count) == separator && spaceBefore)
                    output = output.Remove(i, count);
                spaceBefore = char.IsWhiteSpace(c);
            }

            // Stores the long pattern together with its derived result, so later calls under the
            // same culture return early.
            cachedLongTimePattern = longTimePattern;
            cachedActualShortTimePattern = output;
            return output;
        }

        internal static string GetLanguageString(string culture)
        {
            try
            {
                // The CultureInfo constructor throws for null or unknown names. The catch below
                // then lets the raw string come back unchanged. A valid name gives its native name
                // followed by the code in parentheses.
                var cultureInfo = new CultureInfo(culture);
                return string.Format("{0} ({1})", cultureInfo.NativeName, culture);
            }
            catch
            {
                //ignore - either String.Format failed or CultureInfo constructor failed...
            }
            return culture;
        }

        /// <summary>
        /// Returns the error type category as it is.
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        internal static string ConvertErrorTypeCategory(string category)
        {
            // Passes the category through as is, including null.
            return category;
        }
        #endregion
    }
}
