/*
 * Static helpers for locating Office and reading its version. Version checks read the running
 * process's file version as major plus minor divided by ten and compare it to fixed ranges.
 * Install paths come from the App Paths registry entries, with a fallback to the 32-bit registry
 * view. The default save format is found by reading a version number from the CurVer class
 * registration and then a per-user Options key. CompareWithSpreadSheet writes two version strings
 * into a UTF-16 list file and runs the spreadsheet compare tool on it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Microsoft.Win32;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Resource;
using System.Text.RegularExpressions;
using RegistryWOW6432 = Obnevio.OfficePlugin.Connector.RegistryWOW6432;

namespace Obnevio.OfficePlugin.Operation.Utility
{
    /// <summary>
    /// Each member is a distinct bit value; its name also serves as the registry prefix, so Word
    /// gives "Word.Application\CurVer".
    /// </summary>
    public enum OfficeSoftware
    {
        Word = 1,
        Outlook = 2,
        Excel = 4,
        PowerPoint = 8,
    }

    public static class OfficeUtil
    {
        public const string Excel2003Tag = "LfExcel2003Plugin_";
        public const string PPT2003Tag = "LfPPT2003Plugin_";
        public const string Outlook2003Tag = "LfOutlook2003Plugin_";
        public const string Outlook2007Tag = "LfOutlook2007lugin_";
        public const string Word2003Tag = "LfWord2003Plugin_";

        /// <summary>
        /// The format argument is the OfficeSoftware name: Excel gives "Excel.Application\CurVer"
        /// under HKEY_CLASSES_ROOT.
        /// </summary>
        private const string OfficeCurVerRegKey = @"{0}.Application\CurVer";        
        /// <summary>
        /// The format arguments are an "N.0" version and the OfficeSoftware name:
        /// "Software\Microsoft\Office\16.0\Word\Options" under HKEY_CURRENT_USER.
        /// </summary>
        private const string OfficeDefaultFormatKey = @"Software\Microsoft\Office\{0}\{1}\Options";
        private const string OfficeDefaultFormatOption = "DefaultFormat";


        /// <summary>
        /// Throws if the process's main module cannot be read; the parameterless Is* checks catch
        /// that and report false.
        /// </summary>
        public static float GetVersionNumber(Process process)
        {
            FileVersionInfo info = process.MainModule.FileVersionInfo;
            // Under a runtime host (Mono) the main module is the runtime, whose file has no version: the program it runs is the host.
            if (info.FileMajorPart == 0 && System.Reflection.Assembly.GetEntryAssembly() != null)
                info = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetEntryAssembly().Location);
            int majorVersion = info.FileMajorPart;
            int minorVersion = info.FileMinorPart;
            // The minor part is divided by ten, so file version 16.0 gives 16.0 and 14.0 gives
            // 14.0.
            float version = majorVersion + (float)minorVersion / 10;
            return version;
        }

        /// <summary>
        /// Returns the first candidate that exists, checking Office15 before Office16 and the x86
        /// folder before the native one; if none exists it still returns the first path, so callers
        /// have to test existence themselves.
        /// </summary>
        public static string GetSpreadSheetPath()
        {
            string[] possibleFileLocations = new string[]{@"C:\Program Files (x86)\Microsoft Office\Office15\DCF\SPREADSHEETCOMPARE.EXE",
                @"C:\Program Files\Microsoft Office\Office15\DCF\SPREADSHEETCOMPARE.EXE",
                @"C:\Program Files (x86)\Microsoft Office\Office16\DCF\SPREADSHEETCOMPARE.EXE",
                @"C:\Program Files\Microsoft Office\Office16\DCF\SPREADSHEETCOMPARE.EXE"};
            foreach (string chance in possibleFileLocations)
            {
                if (File.Exists(chance))
                {
                    return chance;
                }
            }
            return possibleFileLocations[0];

        }

        public static bool CompareWithSpreadSheet(string prevVersion, string curVersion, string diffPath)
        {
            string runDiffBinary = OfficeUtil.GetSpreadSheetPath();
            // GetSpreadSheetPath never returns an empty string, so this comes down to whether the
            // file exists; on false, no list file is written.
            bool canRunDiff = !string.IsNullOrEmpty(runDiffBinary) && File.Exists(runDiffBinary);
            if (!canRunDiff) { return false; }
            // File.Create truncates any existing file; the list holds prevVersion on the first
            // line and curVersion after it with no trailing newline, encoded as UTF-16.
            using (FileStream outputDiffFileStream = File.Create(diffPath))
            {
                using (StreamWriter diffFodder = new StreamWriter(outputDiffFileStream, System.Text.Encoding.Unicode))
                {
                    diffFodder.WriteLine(prevVersion);
                    diffFodder.Write(curVersion);
                }
            }
            // The diff path is quoted so spaces survive; true is returned once the tool exits or
            // 60 seconds pass, whichever comes first.
            var process = Process.Start(OfficeUtil.GetSpreadSheetPath(), "\"" + diffPath + "\"");
            process.WaitForExit(60000);
            return true;
        }
        /// <summary>
        /// Retries until a FileVersionInfo is returned, then applies the same major plus minor/10
        /// formula as GetVersionNumber.
        /// </summary>
        public static float GetFileVersion(string app)
        {
            FileVersionInfo versionInfo = null;
            while (versionInfo == null)
            {
                versionInfo = FileVersionInfo.GetVersionInfo(app);
            }
            float version = versionInfo.FileMajorPart + (float)versionInfo.FileMinorPart / 10;
            return version;
        }

        /// <summary>
        /// Reads the default value of the App Paths key for an executable name such as "excel.exe".
        /// It tries HKEY_CURRENT_USER, then HKEY_LOCAL_MACHINE, then both hives through the 32-bit
        /// view, and the first non-empty result wins.
        /// </summary>
        public static string GetOfficePath(string app)
        {
            string officePath = string.Empty;

            string regPath = @"Software\Microsoft\Windows\CurrentVersion\App Paths\" + app;
            RegistryKey root = Registry.CurrentUser;
            try
            {
                root = root.OpenSubKey(regPath, false);

                if (root != null)
                {
                    // A key without a default value makes ToString throw; the catch logs it and
                    // the path stays empty, so the next source is tried.
                    officePath = root.GetValue(string.Empty).ToString();
                }
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }

            if (root != null)
            {
                root.Close();
            }

            root = Registry.LocalMachine;
            // The machine hive is consulted only if the user hive gave nothing.
            if (string.IsNullOrEmpty(officePath))
            {
                try
                {
                    root = root.OpenSubKey(regPath, false);

                    if (root != null)
                    {
                        officePath = root.GetValue(string.Empty).ToString();
                    }
                }
                catch (Exception ex)
                {
                    EventLogger.TraceDebug(ex);
                }
            }

            if (root != null)
            {
                root.Close();
            }

            // Falls back to the 32-bit registry view, user hive before machine hive.
            if (string.IsNullOrEmpty(officePath))
            {
                officePath = RegistryWOW6432.GetRegKey32(RegHive.HKEY_CURRENT_USER, regPath, "");
                if (string.IsNullOrEmpty(officePath))
                {
                    officePath = RegistryWOW6432.GetRegKey32(RegHive.HKEY_LOCAL_MACHINE, regPath, "");
                }
            }

            return officePath;
        }

        /// <summary>
        /// Throws with the no-Office resource message when the path is empty or names a file that
        /// does not exist.
        /// </summary>
        public static string GetWordPath()
        {
            string officePath = OfficeUtil.GetOfficePath("winword.exe");
            if (string.IsNullOrEmpty(officePath) || !File.Exists(officePath))
            {
                throw new Exception(Resource.Properties.Resources.ERROR_NO_OFFICE_FOUND);
            }
            return officePath;
        }

        /// <summary>
        /// Same check as GetWordPath, applied to excel.exe.
        /// </summary>
        public static string GetExcelPath()
        {
            string officePath = OfficeUtil.GetOfficePath("excel.exe");
            if (string.IsNullOrEmpty(officePath) || !File.Exists(officePath))
            {
                throw new Exception(Resource.Properties.Resources.ERROR_NO_OFFICE_FOUND);
            }
            return officePath;
        }

        /// <summary>
        /// Same check as GetWordPath, applied to powerpnt.exe.
        /// </summary>
        public static string GetPPTPath()
        {
            string officePath = OfficeUtil.GetOfficePath("powerpnt.exe");
            if (string.IsNullOrEmpty(officePath) || !File.Exists(officePath))
            {
                throw new Exception(Resource.Properties.Resources.ERROR_NO_OFFICE_FOUND);
            } 
            return officePath;
        }

        /// <summary>
        /// Office 2007 or higher
        /// </summary>
        /// <returns></returns>
        public static bool IsNewOffice()
        {
            try
            {
                float officeVersion = OfficeUtil.GetVersionNumber(Process.GetCurrentProcess());
                // Version 12 or above counts as new, so 14.0 is new and 11.0 is not; any failure
                // reading the version yields false.
                return officeVersion >= 12;
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }
            return false;
        }

        /// <summary>
        /// Office 2003
        /// </summary>
        /// <returns></returns>
        public static bool IsOffice2003()
        {
            // The parameterless checks read the current process's version, pass it to the float
            // overloads below, and return false if reading it throws.
            try
            {
                float officeVersion = OfficeUtil.GetVersionNumber(Process.GetCurrentProcess());
                return IsOffice2003(officeVersion);
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }
            return false;
        }

        /// <summary>
        /// Office 2007
        /// </summary>
        /// <returns></returns>
        public static bool IsOffice2007()
        {
            try
            {
                float officeVersion = OfficeUtil.GetVersionNumber(Process.GetCurrentProcess());
                return IsOffice2007(officeVersion);
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }
            return false;
        }

        /// <summary>
        /// Office 2010
        /// </summary>
        /// <returns></returns>
        public static bool IsOffice2010()
        {
            try
            {
                float officeVersion = OfficeUtil.GetVersionNumber(Process.GetCurrentProcess());
                return IsOffice2010(officeVersion);
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }
            return false;
        }

        /// <summary>
        /// Office 2013
        /// </summary>
        /// <returns></returns>
        public static bool IsOffice2013()
        {
            try
            {
                float officeVersion = OfficeUtil.GetVersionNumber(Process.GetCurrentProcess());
                return IsOffice2013(officeVersion);
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }
            return false;
        }

        /// <summary>
        /// Office 2016 or higher
        /// </summary>
        /// <returns></returns>
        public static bool IsOfficeLatestOrHigher()
        {
            try
            {
                float officeVersion = OfficeUtil.GetVersionNumber(Process.GetCurrentProcess());
                return IsOfficeLatestOrHigher(officeVersion);
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }
            return false;
        }

        /// <summary>
        /// Office 2003
        /// </summary>
        /// <param name="verion"></param>
        /// <returns></returns>
        public static bool IsOffice2003(float verion)
        {
            // Ranges are half-open: 11.x matches here, 12.x the 2007 check, 14.x the 2010 check,
            // 15.x the 2013 check, and 16 or above the latest check; a 13.x value matches none.
            return verion >= 11 && verion < 12;
        }

        /// <summary>
        /// Office 2007
        /// </summary>
        /// <param name="verion"></param>
        /// <returns></returns>
        public static bool IsOffice2007(float verion)
        {
            return verion >= 12 && verion < 13;
        }

        /// <summary>
        /// Office 2010
        /// </summary>
        /// <param name="verion"></param>
        /// <returns></returns>
        public static bool IsOffice2010(float verion)
        {
            return verion >= 14 && verion < 15;
        }

        /// <summary>
        /// Office 2013
        /// </summary>
        /// <param name="verion"></param>
        /// <returns></returns>
        public static bool IsOffice2013(float verion)
        {
            return verion >= 15 && verion < 16;
        }

        /// <summary>
        /// Office 2016 or higher
        /// </summary>
        /// <param name="verion"></param>
        /// <returns></returns>
        public static bool IsOfficeLatestOrHigher(float verion)
        {
            return verion >= 16;
        }
        /// <summary>
        /// Reads the default value of HKEY_CLASSES_ROOT\&lt;name&gt;.Application\CurVer and returns
        /// an empty string if the key is missing.
        /// </summary>
        public static string GetOfficeRawVersion(OfficeSoftware office)
        {
            string regvalue = "";
            string subkey = string.Format(OfficeCurVerRegKey, office.ToString());
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(subkey, false))
            {
                if (key != null)
                {
                    regvalue = key.GetValue(null).ToString();
                }
            }
            return regvalue;
        }

        public static string GetDefaultOfficeFormat(OfficeSoftware office)
        {
            // An unparsable CurVer value yields null, while a missing Options key or DefaultFormat
            // value yields an empty string.
            string regvalue = GetOfficeRawVersion(office);
            int officeVersion = GetVersionFromRegValue(regvalue);
            if (officeVersion == -1)
                return null;

            // A CurVer of "Word.Application.16" gives 16, then the key
            // Software\Microsoft\Office\16.0\Word\Options, whose DefaultFormat value is returned.
            string version = string.Format("{0}.0", officeVersion);
            string subkey = string.Format(OfficeDefaultFormatKey, version, office.ToString());
            string rawFilter = "";
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(subkey, false))
            {
                if (key != null)
                {
                    rawFilter = key.GetValue(OfficeDefaultFormatOption, "").ToString();
                }
            }
            return rawFilter;
        }

        private static int GetVersionFromRegValue(string regvalue)
        {
            // The digits are lazy, but the $ anchor forces the match to the end, so all trailing
            // digits are captured.
            const string pattern = @"\.Application\.(?<version>\d+?)$";
            Regex r = new Regex(pattern);
            Match m = r.Match(regvalue);
            if (m == null || m.Groups.Count <= 0)
                return -1;

            int officeVersion;
            // When the pattern does not match, such as for the empty string returned when CurVer
            // is missing, the named group's value is empty, so TryParse fails and -1 is returned;
            // digits too large for an int also give -1.
            if (!int.TryParse(m.Groups["version"].Value, out officeVersion))
                return -1;

            return officeVersion;
        }
    }
}
