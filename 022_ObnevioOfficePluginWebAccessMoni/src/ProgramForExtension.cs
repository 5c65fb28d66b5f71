/*
 * Holds one registered program that can open files of an extension: its command line, split into
 * executable and argument template, with the "%1" file placeholder, plus its icon, ProgId and
 * whether it is the user's chosen default.
 */
namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    public class ProgramForExtension
    {
        public const string CommandLineFileToken1 = "%1";

        public string DefaultIcon { get; set; }
        public string ExtensionUpper { get; set; }
        public string OpenCommandLineRaw { get; set; }
        public string OpenCommandFileName { get; set; }
        public string OpenCommandArgumentsRaw { get; set; }
        public string OpenWithProgId { get; set; }
        public string ProcessNameUpper { get; set; }
        public bool IsUserChoice { get; set; }

        /// <summary>
        /// Replaces every "%1" with the path; a null path becomes empty. For example, a template
        /// "\"%1\"" with C:\a.docx yields "\"C:\a.docx\"".
        /// </summary>
        public string GetOpenCommandArguments(string filePathToOpen)
        {
            return this.OpenCommandArgumentsRaw.Replace(CommandLineFileToken1,
                filePathToOpen ?? "");
        }
    }
}
