/*
 * Checks a proposed document name against a fixed sequence of rules and reports the first broken
 * rule as a localized message from ER. The separator and dot strings come from resources, and
 * callers read the bool result together with the out message.
 */
using System;
using System.Windows.Forms;

using Obnevio.Metadata.UI.Error;

namespace Obnevio.Metadata.ComponentModel
{
    public sealed class DocumentNameValidation
    {
        private static string folderPathSeparator = Obnevio.Metadata.UI.Properties.Resources.FolderPathSeparator;
        private static string singleDot = Obnevio.Metadata.UI.Properties.Resources.SingleDot;
        private static string doubleDots = Obnevio.Metadata.UI.Properties.Resources.DoubleDots;
        /// <summary>
        /// Upper bound on name length in characters; a name of exactly 255 characters passes.
        /// </summary>
        private const int maxNameLength = 255;

        public DocumentNameValidation() { }

        /*===================================================================================================
            [Method] ValidateName
        ---------------------------------------------------------------------------------------------------
            Synopsis:   Validates that a document name is valid and does not break any rules 
                        regarding name string formatting.
            Arguments:
                        DocName: The document name to check
            Returns:    bool
        ===================================================================================================*/
        public bool ValidateName(string docName, out string validationError)
        {
            // Set before any check so the out value is empty whenever the method returns true.
            validationError = string.Empty;

            if (string.IsNullOrEmpty(docName))
            {
                validationError = ER.GetValidationError((int)EntryValidationErrors.DocumentNameIsEmpty);
                return false;
            }

            // Any occurrence of the separator anywhere in the name fails, not only at the ends.
            if (docName.Contains(folderPathSeparator))
            {
                validationError = ER.GetValidationError((int)EntryValidationErrors.DocumentNameContainsInvalidSeparator);
                return false;
            }

            // Equals is an exact, case-sensitive comparison, so only a whole name equal to the dot
            // string fails; longer names that merely start with dots pass these two checks.
            if (docName.Equals(singleDot))
            {
                validationError = ER.GetValidationError((int)EntryValidationErrors.DocumentNameIsSingleDot);
                return false;
            }

            if (docName.Equals(doubleDots))
            {
                validationError = ER.GetValidationError((int)EntryValidationErrors.DocumentNameIsDoubleDots);
                return false;
            }

            if (docName.Length > maxNameLength)
            {
                // The message receives the overflow count, e.g. a 300-character name reports 45.
                validationError = ER.GetValidationError((int)EntryValidationErrors.DocumentNameIsTooLong, docName.Length - maxNameLength);
                return false;
            }

            return true;
        }
    }
}
