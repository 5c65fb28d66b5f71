/*
 * Describes a file format a document can be saved as and builds save-dialog filter text from such
 * formats. GetFromExtension fills one entry from an extension, taking its description and content
 * type from the registry and falling back to the bare extension on any lookup failure. Format then
 * joins entries into the pipe-separated filter string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;

namespace Obnevio.OfficePlugin.Base
{
    /// <summary>
    /// Represents a internal helper class that describes the file type supported for saving a Word document
    /// </summary>
    public class DocumentSaveType
    {
        /// <summary>
        /// Extension of the file format. Leading point is optional.
        /// </summary>
        public string Extension { get; set; }
        /// <summary>
        /// Application associated with the file format.
        /// </summary>
        public string Application { get; set; }
        /// <summary>
        /// Description of the file format.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Save a copy
        /// </summary>
        public bool MakeCopy { get; set; }

        // must follow the format: "Document (*.doc)|*.doc|Document (*.docx)|*.docx|...|All Files (*.*)|*.*"
        public static string Format(IEnumerable<DocumentSaveType> types)
        {
            // Example: the entries (Word Document, .docx) and (All Files, .*) give "Word Document
            // (*.docx)|*.docx|All Files (*.*)|*.*". A separator goes only between entries, so an
            // empty sequence yields an empty string. The extension is appended right after "*",
            // which relies on it carrying the leading dot that GetFromExtension supplies.
            StringBuilder sb = new StringBuilder(128);
            foreach (DocumentSaveType t in types)
            {
                if (sb.Length > 0)
                {
                    sb.Append("|");
                }
                sb.Append(t.Description);
                sb.Append(" ");
                sb.Append("(*");
                sb.Append(t.Extension);
                sb.Append(")");
                sb.Append("|");
                sb.Append("*");
                sb.Append(t.Extension);
            }
            return sb.ToString();
        }
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Open twice")]
        public static DocumentSaveType GetFromExtension(string ext, bool makeCopy = false)
        {
            DocumentSaveType type = new DocumentSaveType();
            // A null or empty extension yields the catch-all "All Files" entry with pattern ".*"
            // and skips the registry.
            if (string.IsNullOrEmpty(ext))
            {
                type = new DocumentSaveType();
                type.Description = "All Files";
                type.Extension = ".*";
                type.MakeCopy = makeCopy;
                return type;
            }

            string extension = string.Empty;
            // Normalizes to a leading dot, so "docx" and ".docx" both become ".docx"; the fallback
            // description is then "docx".
            if (ext[0] != '.')
            {
                extension = "." + ext;
            }
            else
            {
                extension = ext;
            }
            string defDescription = extension.Substring(1);
            RegistryKey extKey = null;
            RegistryKey fileTypeKey = null;
            try
            {
                // try getting the type description from extension
                extKey = Registry.ClassesRoot.OpenSubKey(extension);
                // The extension key's default value names the file type key. If the extension key
                // or its default value is missing, this line throws and the catch applies the
                // fallback. A missing file type key falls back to the bare extension on the next
                // line.
                string fileType = extKey.GetValue(string.Empty).ToString();
                fileTypeKey = Registry.ClassesRoot.OpenSubKey(fileType);

                type.Description = fileTypeKey?.GetValue(string.Empty) as string ?? defDescription;
                type.Application = extKey.GetValue("Content Type") as string;
                type.Extension = extension;
                type.MakeCopy = makeCopy;
            }
            catch (Exception)
            {
                type.Description = defDescription;
                type.Extension = extension;
                type.MakeCopy = makeCopy;
            }
            finally
            {
                if (extKey != null)
                {
                    extKey.Dispose();
                }
                if (fileTypeKey != null)
                {
                    fileTypeKey.Dispose();
                }
            }
            return type;
        }
    }
}
