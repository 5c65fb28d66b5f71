using Obnevio.RepositoryAccess;
using Microsoft.Win32;
using System;
using System.Text.RegularExpressions;
using System.Web;

namespace Obnevio.OfficeAppsAPI.Utils
{
    public class FileInfoUtils
    {
        /// <summary>
        /// Extract EntryId and DocVersion from the file guid string,
        /// The file Id format is " entryID_version" or just a "entryId"
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="entryId"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public static bool TryExtractFileId(string fileId, out int entryId, out int version)
        {
            // Null or empty fails with both outputs -1, the same values as any other unparsable
            // id.
            if (string.IsNullOrEmpty(fileId))
            {
                entryId = -1;
                version = -1;
                return false;
            }

            // Anchored and digits only: "42_3" gives entry 42, version 3, while "42_" or "-1_2"
            // fall through to the bare-number check.
            var pattern = @"^([0-9]+)_([0-9]+)$";

            var matches = Regex.Matches(fileId, pattern, RegexOptions.IgnoreCase);
            if (matches.Count > 0 && matches[0].Success)
            {
                var match = matches[0];
                // The groups hold only digits, but int.Parse still throws OverflowException for a
                // part above int.MaxValue, e.g. "99999999999_1".
                entryId = int.Parse(match.Groups[1].Value);
                version = int.Parse(match.Groups[2].Value);
                return true;
            }

            // Check if file id is only entry id, if it is then referring to major version 0
            if (int.TryParse(fileId, out entryId))
            {
                version = 0;
                return true;
            }

            // A failed TryParse has set entryId to 0, so it is reset to -1 here.
            entryId = -1;
            version = -1;
            return false;
        }

        /// <summary>
        /// Get the document file extensions
        /// </summary>
        /// <param name="entryInfo"></param>
        /// <returns></returns>
        public static string GetFileExtension(EntryInfo entryInfo)
        {
            const char trimChar = '.';

            // Only documents carry an extension; any other entry type gives an empty string.
            var document = entryInfo as DocumentInfo;
            if (document == null)
            {
                return string.Empty;
            }

            // first pick out extension from the result
            var extension = document.Extension;
            // Sources are tried in order: Extension property, then name, then MIME type; the first
            // non-empty one wins.
            if (!string.IsNullOrEmpty(extension))
            {
                extension = extension.Trim(trimChar);
                return extension;
            }

            // then try find extension from the fileName
            var fileName = document.Name;
            // "report.docx" gives "docx"; "report." gives an empty string without trying the MIME
            // type, since a dot was found.
            int index = fileName.LastIndexOf('.');
            if (index >= 0)
            {
                extension = fileName.Substring(index).Trim(trimChar);
                return extension;
            }

            // then try find extension from the mime type
            var mime = document.MimeType;
            if (!string.IsNullOrEmpty(mime))
            {
                extension = GetExtensionFromMime(mime).Trim(trimChar);
                return extension;
            }

            return string.Empty;
        }

        /// <summary>
        /// Get the file extensions
        /// </summary>
        /// <param name="docName"></param>
        /// <returns></returns>
        public static string GetFileExtension(string docName)
        {
            const char trimChar = '.';
            // Uses the last dot, so "archive.tar.gz" gives "gz". A null name throws.
            int index = docName.LastIndexOf('.');
            if (index >= 0)
            {
                return docName.Substring(index).Trim(trimChar);
            }

            return string.Empty;
        }

        /// <summary>
        /// Create file id
        /// </summary>
        /// <param name="entryId"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public static string CreateFileId(int entryId, int version)
        {
            // Both parts must be non-negative so the id parses back through TryExtractFileId,
            // whose pattern accepts digits only.
            if (version < 0)
            {
                throw new ArgumentOutOfRangeException("version");
            }

            if (entryId < 0)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }

            return string.Format("{0}_{1}", entryId, version);
        }

        /// <summary>
        /// Get extension from mime
        /// </summary>
        /// <param name="mimeType"></param>
        /// <returns></returns>
        private static string GetExtensionFromMime(string mimeType)
        {
            string result = string.Empty;
            // Read-only lookup in the Windows registry MIME database; an unknown type gives an
            // empty string.
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(string.Format(@"MIME\Database\Content Type\{0}", mimeType), false))
            {
                if (key != null)
                {
                    result = key.GetValue("Extension", null) as string;
                }
            }
            if (result != null)
            {
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Generates a file url encoded string that represents the file by repository, id and version.
        /// </summary>
        /// <param name="repository">Name of repository.</param>
        /// <param name="docId">Id of file.</param>
        /// <param name="version">Version of file.</param>
        /// <returns>A url encoded file Id string representing the file by repository, entryid, and version.</returns>
        public static string CreateUrlEncodedWopiUniqueFileId(string repository, int docId, int version)
        {
            // UrlEncode turns spaces into '+': repository "My Repo", id 12, version 3 gives
            // "r_My+Repo_12_3".
            return string.Format("r_{0}_{1}_{2}",
                HttpUtility.UrlEncode(repository), docId, version);
        }

        /// <summary>
        /// Generates a url encoded string that represents the container by repository and entry id.
        /// </summary>
        /// <param name="repository">Name of repository.</param>
        /// <param name="entryId">Id of entry.</param>
        /// <returns>A url encoded container Id string representing the container by repository and entryid.</returns>
        public static string CreateUrlEncodedWopiUniqueContainerId(string repository, int entryId)
        {
            return string.Format("r_{0}_{1}",
                HttpUtility.UrlEncode(repository), entryId);
        }
    }
}
