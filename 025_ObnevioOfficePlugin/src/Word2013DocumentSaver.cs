/*
 * Saves a Word document for the caller and reports both the path the content ended up at and
 * whether that content changed. When no new name is given and the document is an existing local
 * file, it is saved in place. A document whose full name parses as an absolute URI is returned
 * unchanged, without saving. Every other case writes a fresh copy to a temporary path, choosing
 * SaveAs or SaveAs2 by the target extension, and always reports a change.
 */
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Microsoft.Office.Interop.Word;
using System;
using System.IO;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// Word 2013 variant of the shared Word operations; it supplies only the caption and the local
    /// save step, and everything else comes from the base class.
    /// </summary>
    internal sealed class Word2013DocumentSaver : WordOperationBaseEx
    {
        /// <summary>
        /// Contains "2013", which makes the base class's tab label use its upper-case form.
        /// </summary>
        protected override string ApplicationCaption
        {
            get { return "Word 2013"; }
        }

        /// <summary>
        /// Enables visual styles so that WinForms dialogs this process shows later use themed
        /// controls.
        /// </summary>
        internal Word2013DocumentSaver(Microsoft.Office.Interop.Word.Application application) : base(application)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
        }
        
        protected override string SaveDocumentLocally(Document doc, string saveName, string saveAsExtension, out bool hasChanges)
        {
            string result = doc.FullName;
            hasChanges = false;
            // An empty saveName means "save where the document already is"; a non-empty one always
            // skips this block and takes the temporary-copy path below.
            if (string.IsNullOrEmpty(saveName))
            {
                if (System.IO.Path.IsPathRooted(result) && LongFile.Exists(result))
                {
                    // Unsaved edits in Word already count as a change, before any save is
                    // attempted.
                    hasChanges = !doc.Saved;
                    // A read-only file is neither saved nor measured, so hasChanges keeps its
                    // Saved-based value and the original path is returned.
                    if (!LongFile.IsReadOnly(result))
                    {
                        long originalLength = LongFile.GetLength(result);
                        try
                        {
                            // A failing in-place save is passed on to the caller; otherwise hasChanges
                            // depends only on Saved and the file length.
                            doc.Save();
                        }
                        catch
                        {
                            throw;
                        }
                        if (!hasChanges)
                        {
                            // A size shift of more than 5 bytes counts as a change even when Word
                            // reported the document as saved; e.g. 10240 bytes growing to 10243
                            // gives 3 and stays false, while growing to 10250 gives 10 and becomes
                            // true.
                            hasChanges = Math.Abs(LongFile.GetLength(result) - originalLength) > 5;
                        }
                    }
                    return result;
                }

                Uri uri;
                // A name that is not an existing rooted file but still forms an absolute URI, such
                // as a web address, is returned as-is without saving.
                if (Uri.TryCreate(result, UriKind.Absolute, out uri))
                {
                    return result;
                }
            }

            // From here on the output is always a new file, so it always counts as changed.
            hasChanges = true;
            if (string.IsNullOrEmpty(saveName))
            {
                saveName = System.IO.Path.GetFileNameWithoutExtension(result);
            }

            if (string.IsNullOrEmpty(saveAsExtension))
            {
                saveAsExtension = LongPath.GetExtension(result);
            }

            object missValue = System.Reflection.Missing.Value;
            // An extension the format lookup does not recognise leaves the format as Missing,
            // letting Word pick one.
            object format = GetFileFormatByExtension(saveAsExtension);
            if (format == null)
            {
                format = missValue;
            }
            result = IOUtil.GetTempFilePath(saveName + saveAsExtension);
            object fileName = result;
            // This value is passed fifth to both SaveAs and SaveAs2, which is the AddToRecentFiles
            // slot, so the temporary copy stays out of Word's recent-files list.
            object lockComments = false;
            // Extensions ending in "x", such as ".docx" or ".dotx", go through SaveAs2 with Word
            // 2013 compatibility mode; others such as ".doc", ".rtf" or ".docm" use plain SaveAs.
            if (!saveAsExtension.EndsWith("x", StringComparison.InvariantCultureIgnoreCase))
            {
                doc.SaveAs(ref fileName, ref format, ref missValue,
                    ref missValue, ref lockComments, ref missValue,
                    ref missValue, ref missValue, ref missValue,
                    ref missValue, ref missValue, ref missValue,
                    ref missValue, ref missValue, ref missValue,
                    ref missValue);
            }
            else
            {
                object wordVersionCompatibilityMode = WdCompatibilityMode.wdWord2013;
                doc.SaveAs2(ref fileName,
                    ref format, ref missValue, ref missValue,
                    ref lockComments, ref missValue, ref missValue,
                    ref missValue, ref missValue, ref missValue,
                    ref missValue, ref missValue, ref missValue,
                    ref missValue, ref missValue, ref missValue,
                    ref wordVersionCompatibilityMode);
            }
            return result;
        }
    }
}
