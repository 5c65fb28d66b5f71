/*
 * Finds a desktop program that may open a given file extension by reading the current user's
 * file-association keys. ProgIds from the user's choice and from the open-with list each resolve
 * to a shell open or edit command line, which is split and filtered. The candidates then go to an
 * allow-list, which picks LibreOffice for its own formats and otherwise a Microsoft program. A
 * separate helper reads a language code from the user's options key.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    public static class RegistryUtils
    {
        public static ProgramForExtension GetWhiteListedProgramForExtension(string ext)
        {
            // A missing or blank extension has no program.
            if (string.IsNullOrWhiteSpace(ext))
            {
                return null;
            }

            // Strips any leading dots and upper-cases, so ".docx" gives "DOCX" and the key
            // ...\FileExts\.DOCX.
            string extWithoutDotUpper = ext.TrimStart('.').ToUpperInvariant();
            string fileExtRegKey = $@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.{extWithoutDotUpper}";

            List<string> openWithValueNames = new List<string>();
            string progIdInUserChoiceKey;

            // The user's chosen ProgId is added first, so it wins when several candidates match
            // the allow-list later.
            using (RegistryKey userChoiceKey = Registry.CurrentUser.OpenSubKey($@"{fileExtRegKey}\UserChoice"))
            {
                progIdInUserChoiceKey = userChoiceKey?.GetValue("ProgId") as string;
                if (!string.IsNullOrWhiteSpace(progIdInUserChoiceKey))
                {
                    openWithValueNames.Add(progIdInUserChoiceKey);
                }
            }

            // Every value name under OpenWithProgids is a ProgId; the same ProgId may appear again
            // after the user's choice.
            using (RegistryKey openWithProgidsKey = Registry.CurrentUser.OpenSubKey($@"{fileExtRegKey}\OpenWithProgids"))
            {
                openWithValueNames.AddRange(openWithProgidsKey?.GetValueNames().ToList() ?? new List<string>());
            }

            var programsForExtensions = new List<ProgramForExtension>();
            foreach (string openWithValueName in openWithValueNames.Where(r => !string.IsNullOrWhiteSpace(r)))
            {
                var item = new ProgramForExtension() {
                    OpenWithProgId = openWithValueName,
                    IsUserChoice = string.Equals(progIdInUserChoiceKey, openWithValueName, StringComparison.OrdinalIgnoreCase),
                    ExtensionUpper = extWithoutDotUpper
                };

                string cmdPreferLiteralCommand = null;
                // The open command's default value is preferred; the Edit command is tried only
                // when the open command has no "%1".
                using (RegistryKey keyOpen = Registry.ClassesRoot.OpenSubKey($@"{item.OpenWithProgId}\shell\open\command"))
                {
                    cmdPreferLiteralCommand = keyOpen?.GetValue("") as string;
                }

                if (CommandLineContainsFileToken1(cmdPreferLiteralCommand))
                {
                    item.OpenCommandLineRaw = cmdPreferLiteralCommand;
                }
                else
                {
                    using (RegistryKey keyEdit = Registry.ClassesRoot.OpenSubKey($@"{item.OpenWithProgId}\shell\Edit\command"))
                    {
                        string cmd = keyEdit?.GetValue("") as string;
                        if (CommandLineContainsFileToken1(cmd))
                        {
                            item.OpenCommandLineRaw = cmd;
                        }
                    }
                }

                using (RegistryKey keyDefaultIcon = Registry.ClassesRoot.OpenSubKey($@"{item.OpenWithProgId}\DefaultIcon"))
                {
                    item.DefaultIcon = keyDefaultIcon?.GetValue("") as string;
                }

                // A candidate is kept only if its command splits into a file name and arguments
                // that contain "%1", and no earlier candidate has the same raw command line, which
                // drops duplicate ProgIds.
                if (item.OpenCommandLineRaw != null)
                {
                    var splitCommandLine = FileUtils.SplitCommandLine(item.OpenCommandLineRaw);
                    item.OpenCommandFileName = splitCommandLine.Item1;
                    item.OpenCommandArgumentsRaw = splitCommandLine.Item2;
                    // Upper-casing here matches the allow-list's upper-case keys, whose lookup is
                    // case-sensitive.
                    item.ProcessNameUpper = System.IO.Path.GetFileName(item.OpenCommandFileName)?.ToUpperInvariant();
                    if (!string.IsNullOrEmpty(item.OpenCommandFileName) 
                        && !string.IsNullOrEmpty(item.ProcessNameUpper)
                        && !string.IsNullOrEmpty(item.OpenCommandArgumentsRaw)
                        && item.OpenCommandArgumentsRaw.Contains(ProgramForExtension.CommandLineFileToken1)
                        && !programsForExtensions.Any(r => r.OpenCommandLineRaw == item.OpenCommandLineRaw))
                    {
                        programsForExtensions.Add(item);
                    }
                }
            }

            return WhiteListedProgramsChecker.GetProgramForExtension(extWithoutDotUpper, programsForExtensions);
        }

        private static bool CommandLineContainsFileToken1(string commandLineRaw)
        {
            return commandLineRaw != null && commandLineRaw.Contains(ProgramForExtension.CommandLineFileToken1);
        }

        /// <summary>
        /// Returns the trimmed language code, or null when the key or value is missing or reading
        /// fails.
        /// </summary>
        public static string GetCultureFromRegistry()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Obnevio\Client8\Profile\Options"))
                {
                    return (key?.GetValue("LanguageISO") as string)?.Trim();
                }
            }
            catch // all exceptions are to be ignored because this method is a best attempt at getting the right value.
            {
            }

            return null;
        }

        /// <summary>
        /// Chooses among the candidates by executable file name only; candidates whose executables
        /// are not in its table are never chosen.
        /// </summary>
        private static class WhiteListedProgramsChecker
        {
            public struct WhiteListedProgram
            {
                public string ProcessNameUpper;
                public string Publisher;
                public string[] PreferredForExtensions;
            }

            /// <summary>
            /// Keyed by upper-case executable file name; only SOFFICE.EXE lists preferred
            /// extensions.
            /// </summary>
            public static readonly IReadOnlyDictionary<string, WhiteListedProgram> WhiteListedPrograms = new Dictionary<string, WhiteListedProgram>(){
                { "WINWORD.EXE", new WhiteListedProgram() { Publisher = "MICROSOFT", ProcessNameUpper = "WINWORD.EXE", PreferredForExtensions = new string[] { } } },
                { "EXCEL.EXE", new WhiteListedProgram() { Publisher = "MICROSOFT", ProcessNameUpper = "EXCEL.EXE", PreferredForExtensions = new string[] { } }},
                { "POWERPNT.EXE", new WhiteListedProgram() { Publisher = "MICROSOFT", ProcessNameUpper = "POWERPNT.EXE", PreferredForExtensions = new string[] { } }},
                { "VISIO.EXE", new WhiteListedProgram() { Publisher = "MICROSOFT", ProcessNameUpper = "VISIO.EXE", PreferredForExtensions = new string[] { } }},
                { "MSEDGE.EXE", new WhiteListedProgram() { Publisher = "MICROSOFT", ProcessNameUpper = "MSEDGE.EXE", PreferredForExtensions = new string[] { } }},
                { "SOFFICE.EXE", new WhiteListedProgram() { Publisher = "LIBREOFFICE", ProcessNameUpper = "SOFFICE.EXE", PreferredForExtensions = new string[] { "ODS", "ODT", "ODP" } }},
            };

            private const string ProgramFiles_ProductName_LibreOffice = "LIBREOFFICE";
            private const string ProgramFiles_ProductName_Microsoft = "MICROSOFT";

            /// <summary>
            /// Runs two passes in candidate order. The first takes a program that lists the
            /// extension as preferred; the second takes the first Microsoft program. For example,
            /// for "ODT" with both SOFFICE.EXE and WINWORD.EXE registered, SOFFICE.EXE wins; for
            /// "DOCX" with only SOFFICE.EXE, the result is null.
            /// </summary>
            public static ProgramForExtension GetProgramForExtension(string extensionUpper, IEnumerable<ProgramForExtension> programForExtensions)
            {
                if (programForExtensions == null)
                {
                    return null;
                }

                ProgramForExtension program = null;
                if (program == null)
                {
                    program = programForExtensions.FirstOrDefault(
                        r => WhiteListedPrograms.TryGetValue(r.ProcessNameUpper, out var whiteListedProgram)
                            && whiteListedProgram.PreferredForExtensions.Contains(extensionUpper));
                }

                if (program == null)
                {
                    program = programForExtensions.FirstOrDefault(
                        r => WhiteListedPrograms.TryGetValue(r.ProcessNameUpper, out var whiteListedProgram)
                            && whiteListedProgram.Publisher == ProgramFiles_ProductName_Microsoft);
                }

                return program;
            }
        }
    }
}
