using System;
using System.Globalization;
using System.Text;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
    /// <summary>Repository error codes of volume operations.</summary>
    internal enum ObnevioErrorCode
    {
        VOLUME_NOT_EXIST = 9006,
        INVALID_PASSWORD = 9117,
        UNSUPPORTED_VOLUME_VERSION = 9118,
    }

    /// <summary>Repository error codes of briefcase import.</summary>
    internal enum StatusCode
    {
        AccessDenied = 9013,
        EIC_BRIEFCASE_IMPORT_FAILED = 9401,
        EIC_BRIEFCASE_INVALID_PASSWORD = 9402,
        EIC_BRIEFCASE_NO_FILE_ENCRYPTION = 9403,
        Avf_error_verify_password_failed = 9404,
    }

    /// <summary>Error codes of multi-status answers.</summary>
    internal enum ErrorCode : uint
    {
        OK = 0,
        LF_EDM_PAGE_NOT_FOUND = 9021,
    }

    /// <summary>Error codes that only the client raises.</summary>
    internal static class ExceptionMinorCode
    {
        public const int EIC_ANN_ITEM_NOT_FOUND = 9330;
    }

    /// <summary>
    /// Texts of the library: repository error messages by code (resource "ERR{code}", or a
    /// generic message naming the code) and the display forms of rights.
    /// </summary>
    internal static class ObnevioResource
    {
        public static string LookupObnevioErrorMessage(int errorCode)
        {
            return LookupObnevioErrorMessage(errorCode, CultureInfo.CurrentUICulture);
        }

        public static string LookupObnevioErrorMessage(int errorCode, CultureInfo cultureInfo)
        {
            string message = Resources.ResourceManager.GetString("ERR" + errorCode.ToString(CultureInfo.InvariantCulture), cultureInfo);
            if (!string.IsNullOrEmpty(message))
                return message;
            return string.Format(cultureInfo, Resources.ResourceManager.GetString("ERR_UNKNOWN", cultureInfo), errorCode);
        }

        /// <summary>The three-letter codes of the rights, as the entry security shows them.</summary>
        public static string EntryRightsToString(EntryRights rights)
        {
            return EntrySecurity.EntryRightsToString(rights);
        }

        /// <summary>The names of the feature rights set, comma separated; "None" for none.</summary>
        public static string FeatureRightsToString(FeatureRights rights)
        {
            if (rights == FeatureRights.None)
                return FeatureRights.None.ToString();
            StringBuilder sb = new StringBuilder();
            foreach (FeatureRights right in Enum.GetValues(typeof(FeatureRights)))
            {
                if (right == FeatureRights.None || right == FeatureRights.All || (rights & right) != right)
                    continue;
                if (sb.Length > 0)
                    sb.Append(", ");
                sb.Append(right.ToString());
            }
            return sb.ToString();
        }

        public static string GetFormatedString(string format, params object[] parameters)
        {
            return string.Format(CultureInfo.CurrentCulture, format, parameters);
        }
    }
}
