/*
 * Locates Office executables and versions from the registry and from process file versions, and
 * launches the spreadsheet comparison tool. GetExcelPath feeds GetSpreadSheetPath, which
 * CompareWithSpreadSheet uses after writing a two-line input file. GetDefaultOfficeFormat chains
 * GetOfficeRawVersion and GetVersionFromRegValue to build the Options key it reads.
 */
using System;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.Diagnostics;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Resource.Properties;
using LfLongFileAPI = Obnevio.OfficePlugin.Base.LongFile;
using LfLongPathAPI = Obnevio.OfficePlugin.Base.LongPath;
using RWOW6432 = Obnevio.OfficePlugin.Connector.RegistryWOW6432;
using LfRegistryUtil = Obnevio.OfficePlugin.Connector.RegistryUtil;

namespace Obnevio.OfficePlugin
{
    public static class OfficeUtil
    {
        // HKEY_CLASSES_ROOT\<app>.Application\CurVer
        private const string OfficeCurVerRegKey = @"{0}.Application\CurVer";

        // Find version of current office software from the file version of the process's main module.
        public static float GetVersionNumber(Process process)
        {
            FileVersionInfo info = process.MainModule.FileVersionInfo;
            // Under a runtime host (Mono) the main module is the runtime, whose file has no version: the program it runs is the host.
            if (info.FileMajorPart == 0 && System.Reflection.Assembly.GetEntryAssembly() != null)
                info = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetEntryAssembly().Location);
            int major = info.FileMajorPart;
            int minor = info.FileMinorPart;

            // The minor part is scaled by a tenth, so file version 16.0 gives 16.0f and 15.0 gives
            // 15.0f, which IsOfficeLatestOrHigher compares against 16.
            return (float)major + (float)minor / 10;
        }

        public static string GetSpreadSheetPath()
        {
            // GetExcelPath throws when Excel cannot be located, so that exception leaves this
            // method before the well-known paths below are tried.
            string sheetPath = System.IO.Path.Combine(LongPath.GetDirectoryName(GetExcelPath()), @"DCF", @"SPREADSHEETCOMPARE.EXE");
            if (LongFile.Exists(sheetPath)) {
                return sheetPath;
            }

            string[] wellKnownPaths = { 
             @"C:\Program Files (x86)\Microsoft Office\Office15\DCF\SPREADSHEETCOMPARE.EXE",
             @"C:\Program Files\Microsoft Office\Office15\DCF\SPREADSHEETCOMPARE.EXE",
             @"C:\Program Files (x86)\Microsoft Office\Office16\DCF\SPREADSHEETCOMPARE.EXE",
             @"C:\Program Files\Microsoft Office\Office16\DCF\SPREADSHEETCOMPARE.EXE"
            };
            foreach (string pathPotential in wellKnownPaths) {
                if (LongFile.Exists(pathPotential)) {
                    return pathPotential;
                }
            }
            // When no candidate exists, the first path is still returned, so the existence check
            // in CompareWithSpreadSheet turns this case into a false result.
            return wellKnownPaths[0];
        }

        public static bool CompareWithSpreadSheet(string prevVersion, string curVersion, string diffPath)
        {
            string dcfPath = GetSpreadSheetPath();
            if (string.IsNullOrEmpty(dcfPath) || !LongFile.Exists(dcfPath)) {
                return false;
            }

            // The input file is written as UTF-16, with the previous version on the first line and
            // the current version on the second, with no trailing newline.
            using (System.IO.FileStream fs = LongFile.Create(diffPath)) {
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fs, System.Text.Encoding.Unicode)) {
                    sw.WriteLine(prevVersion);
                    sw.Write(curVersion);
                }
            }
            Process process = Process.Start(GetSpreadSheetPath(), @"""" + diffPath + @"""");
            // Waits at most 60000 ms, one minute; the method returns true whether the tool
            // finished or the wait timed out.
            process.WaitForExit(60000);

            return true;
        }
        /// <summary>
        /// Resolves an executable path through the App Paths key by trying several sources in turn:
        /// the current user hive, then the local machine hive, then the 32-bit views of both
        /// through RWOW6432, and finally the plugin profile options. The first non-empty value
        /// wins, and an empty string is returned if none has one.
        /// </summary>
        public static string GetOfficePath(string app)
        {
            string officePath = string.Empty;
            string key = @"Software\Microsoft\Windows\CurrentVersion\App Paths\" + app;
            try {
                using (RegistryKey rKey = Registry.CurrentUser.OpenSubKey(key)) {
                    if (rKey != null) {
                        // The empty name reads the key's default value; if that value is absent,
                        // ToString on null throws, which is logged and leaves officePath empty so
                        // the next source is tried.
                        officePath = rKey.GetValue(string.Empty).ToString();
                    }
                }
            } catch (Exception ex) { EventLogger.TraceDebug(ex); }

            if (string.IsNullOrEmpty(officePath)) {
                try {
                    using (RegistryKey lmKey = Registry.LocalMachine.OpenSubKey(key)) {
                        if (lmKey != null) {
                            officePath = lmKey.GetValue(string.Empty).ToString();
                        }
                    }
                } catch (Exception ex) { EventLogger.TraceDebug(ex); }
            }

            if (string.IsNullOrEmpty(officePath)) {
                officePath = RWOW6432.GetRegKey32(RegHive.HKEY_CURRENT_USER, key, "");
                if (string.IsNullOrEmpty(officePath)) {
                    officePath = RWOW6432.GetRegKey32(RegHive.HKEY_LOCAL_MACHINE, key, "");
                }
            }
            if (string.IsNullOrEmpty(officePath)) {
                officePath = LfRegistryUtil.GetOfficePluginProfileOptionsValue(app);
            }
            return officePath;
        }

        public static string GetExcelPath()
        {
            string excelPath = GetOfficePath("excel.exe");
            if (string.IsNullOrEmpty(excelPath) || !LongFile.Exists(excelPath)) {
                throw new Exception(Resources.ERROR_NO_OFFICE_FOUND);
            }
            return excelPath;
        }

        public static bool IsOfficeLatestOrHigher()
        {
            try {
                return IsOfficeLatestOrHigher(GetVersionNumber(Process.GetCurrentProcess()));
            }
            catch (Exception e) { EventLogger.TraceDebug(e); }
            return false;
        }

        public static bool IsOfficeLatestOrHigher(float version)
        {
            // 2016
            return version >= 16;
        }

        public static string GetOfficeRawVersion(OfficeSoftware office)
        {
            string rawVersion = "";
            // For an office value named Excel this opens Excel.Application\CurVer and reads its
            // default value as the raw version string; a missing key leaves the result empty.
            string key = string.Format(OfficeCurVerRegKey, office.ToString());
            using (RegistryKey rkey = Registry.ClassesRoot.OpenSubKey(key)) {
                if (rkey != null) {
                    rawVersion = rkey.GetValue(null).ToString();
                }
            }
            return rawVersion;
        }

        // HKEY_CURRENT_USER\Software\Microsoft\Office\16.0\Excel\Options
        public static string GetDefaultOfficeFormat(OfficeSoftware office)
        {
            int versionNum = GetVersionFromRegValue(GetOfficeRawVersion(office));
            // A CurVer value without a trailing number, or an empty one, stops here with null,
            // whereas a missing Options key below gives an empty string.
            if (versionNum == -1) {
                return null;
            }
            string version = string.Format("{0}.0", versionNum);

            string key = string.Format(OfficeDefaultFormatKey, version, office.ToString());
            string format = "";
            using (RegistryKey rkey = Registry.CurrentUser.OpenSubKey(key)) {
                if (rkey != null) {
                    format = rkey.GetValue(OfficeDefaultFormatOption, "").ToString();
                }
            }
            return format;
        }

        private const string OfficeDefaultFormatKey = @"Software\Microsoft\Office\{0}\{1}\Options";
        private const string OfficeDefaultFormatOption = "DefaultFormat";

        /// <summary>
        /// Extracts the trailing digits after .Application. from a CurVer value, so
        /// Excel.Application.16 gives 16; the lazy quantifier still takes every digit because the
        /// pattern is anchored to the end.
        /// </summary>
        private static int GetVersionFromRegValue(string regvalue)
        {
            Regex regex = new Regex(@"\.Application\.(?<version>\d+?)$");
            int version;
            var match = regex.Match(regvalue);
            if (match == null || match.Groups.Count <= 0) {
                return -1;
            }
            // A value that does not match leaves the named group empty, so TryParse fails and -1
            // is returned.
            if (!int.TryParse(match.Groups["version"].Value, out version)) {
                return -1;
            }
            return version;
        }
    }
}
