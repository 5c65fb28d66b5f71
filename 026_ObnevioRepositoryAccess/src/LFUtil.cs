/*
 * Holds shared name-length limits and internal string helpers. The helpers build numbered
 * candidate names that fit a length cap, convert a version string to a three-digit integer and
 * that integer back to dotted text, and map a database type to its short name. They keep no state
 * and work only on their arguments.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Obnevio.RepositoryAccess
{
    public static class LFUtil
    {
        public const int MaxFieldNameLen = 63;
        public const int MaxFieldConstraintLen = 127;
        public const int MaxFieldConstraintErrLen = 400;
        public const int MaxTemplateNameLen = 63;
        public const int MaxAccountNameLen = 47;
        public const int MaxLinkTypeNameLen = 63;
        public const int MaxCutoffNameLen = 255;
        public const int MaxDispositionScheduleNameLen = 255;
        public const int MaxEventNameLen = 255;
        public const int MaxLocationNameLen = 255;
        public const int MaxStampNameLen = 63;
        public const int MaxTagNameLen = 63;
        public const int MaxTagDescriptionLen = 100;
        public const int MaxTagCommentLen = 100;
        public const int MaxRecordSeriesName = 255;
        public const int MaxEmailServerProfileNameLen = 63;

        internal const string BriefcaseKeyName = "Obnevio Encrypted Briefcase";
        internal const string BriefcaseHeaderName = "LFBriefcaseHeader";
        internal const string SignedBriefcaseMarkerElementName = "LFSignedBriefcase";

        /// <summary>
        /// Matches a space, an opening parenthesis, a positive integer without leading zeros and a
        /// closing parenthesis, such as " (12)"; " (0)" and " (03)" do not match.
        /// </summary>
        private static readonly Regex reNumSuffix = new Regex(@" \([1-9]\d*\)");
        /// <summary>
        /// Builds the name for attempt number iteration. If baseName already ends in a numbered
        /// suffix, that number is advanced by iteration; otherwise a suffix of iteration + 1 is
        /// appended. The base text is cut from its end so the result fits maxLength.
        /// </summary>
        internal static string GetCandidateName(string baseName, int iteration, int maxLength)
        {
            MatchCollection mc = reNumSuffix.Matches(baseName);

            string candidateName;
            // The last match must end the name and must not be the whole name, so "A (2) B" and "
            // (2)" fall through to having a new suffix appended.
            if (mc.Count > 0 &&
                mc[mc.Count - 1].Value != baseName &&
                baseName.EndsWith(mc[mc.Count - 1].Value))
            {
                // Found a match.
                string matchValue = mc[mc.Count - 1].Value;
                // Drops the leading space and parenthesis and the closing parenthesis, so " (12)"
                // parses to 12.
                int num = int.Parse(
                            (matchValue.Substring(2, matchValue.Length - 3)),
                            CultureInfo.InvariantCulture);
                string baseNameWithoutSuffix = baseName.Substring(0, baseName.Length - matchValue.Length);
                string candidateSuffix = " (" + (num + iteration).ToString(CultureInfo.InvariantCulture) + ")";
                if (baseNameWithoutSuffix.Length + candidateSuffix.Length <= maxLength)
                {
                    candidateName = baseNameWithoutSuffix + candidateSuffix;
                }
                else
                {
                    // Truncation keeps the suffix whole: with baseName "Report (2)", iteration 1
                    // and maxLength 8, "Report" is cut to "Repo", giving "Repo (3)".
                    candidateName = baseNameWithoutSuffix.Substring(
                                                            0,
                                                            maxLength - candidateSuffix.Length) + candidateSuffix;
                }
                return candidateName;
            }

            // No match.  Add " (#)" to the string where # is the next available index
            string candidateNumSuffix = " (" + (iteration + 1).ToString(CultureInfo.InvariantCulture) + ")";
            // For "Report" with iteration 0, this gives "Report (1)" when maxLength is at least
            // 10.
            if (baseName.Length + candidateNumSuffix.Length <= maxLength)
            {
                candidateName = baseName + candidateNumSuffix;
            }
            else
            {
                candidateName = baseName.Substring(
                                            0,
                                            maxLength - candidateNumSuffix.Length) + candidateNumSuffix;
            }
            return candidateName;
        }

        /// <summary>
        /// Requires at least one non-digit before and after the three dotted numbers, so a string
        /// that starts with a digit parses to 0.
        /// </summary>
        private static readonly Regex versionRegex = new Regex(@"^\D+(\d{1,2})\.(\d{1,2})\.(\d{1,4})\D+.*$");
        /// <summary>
        /// Weights the first three captured numbers by 100, 10 and 1; for example, "Version 8.3.2
        /// build" gives 832. Null, empty or non-matching input returns 0.
        /// </summary>
        internal static int ParseVersion(string strVersion)
        {
            int iVersion = 0;
            if (!string.IsNullOrEmpty(strVersion))
            {
                MatchCollection versionMatches = versionRegex.Matches(strVersion);
                if (versionMatches.Count > 0 && versionMatches[0].Groups.Count > 0)
                {
                    // For LF 7:
                    //   7.0.0.x is 700
                    //   7.0.3.x is 703
                    //   7.0.10.x is 710
                    int m = 100;
                    // Groups.Count includes group 0, so the loop visits groups 1 to 3.
                    for (int idx = 1; idx <= Math.Min(
                                                versionMatches[0].Groups.Count,
                                                3); idx++)
                    {
                        iVersion += Convert.ToInt32(
                                        versionMatches[0].Groups[idx].Captures[0].Value,
                                        CultureInfo.InvariantCulture) * m;
                        m = m / 10;
                    }
                }
            }
            return iVersion;
        }

        internal static string GetVersionString(LFVersion lfversion)
        {
            if (lfversion == LFVersion.Unspecified)
                return "";

            // Splits the integer value into decimal digits, so an underlying value of 703 becomes
            // "7.0.3" and 910 becomes "9.1.0"; Unspecified returns an empty string instead.
            int version = (int)lfversion;
            int majorVersion = version / 100;
            int minorVersion = (version / 10) % 10;
            int subVersion = version % 10;
            return string.Format("{0}.{1}.{2}", majorVersion, minorVersion, subVersion, CultureInfo.InvariantCulture);
        }

        internal static string DBMSToString(SqlDbmsType dbmsType)
        {
            if (dbmsType == SqlDbmsType.Oracle)
            {
                return "ORACLE";
            }
            else if (dbmsType == SqlDbmsType.SqlServer)
            {
                return "MSSQL";
            }
            else if (dbmsType == SqlDbmsType.SqlServerDesktop)
            {
                return "MSDE";
            }
            else if (dbmsType == SqlDbmsType.Pervasive)
            {
                return "Pervasive";
            }
            else if (dbmsType == SqlDbmsType.PostgreSQL)
            {
                return "POSTGRESQL";
            }
            else
            {
                // Any other DBMS type value throws instead of returning a name.
                throw new InvalidOperationException("Unsupported DBMS type.");
            }
        }
    }
}
