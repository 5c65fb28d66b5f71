using Microsoft.Office.Interop.Word;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Operation.ComponentModel.Word;
using Obnevio.OfficePlugin.Resource.Properties;
using System;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.Office2007.Word
{    
    /// <summary>
    /// This class provides implementation to handle word document opening, closing, saving and even capability
    /// to enable custom tool ribbon button states.
    /// </summary>
    sealed class Word2007DocumentSaver : WordOperationBaseEx
    {
        #region constructors
        protected override string ApplicationCaption
        {
            get { return "Word 2007"; }
        }

        internal Word2007DocumentSaver(Microsoft.Office.Interop.Word.Application application)
            : base(application)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
        }
        #endregion

        #region fields
        #endregion

        #region methods

        /// <summary>
        /// An existing, rooted file with no new name is saved in place and its path is returned.
        /// Otherwise the document is saved as a temp copy in the requested format, and changes are
        /// always reported.
        /// </summary>
        protected override string SaveDocumentLocally(Microsoft.Office.Interop.Word.Document doc, string saveName, 
            string saveAsExtension, out bool hasChanges)
        {
            string fullname = doc.FullName;

            hasChanges = false;
            if (String.IsNullOrEmpty(saveName) && System.IO.Path.IsPathRooted(fullname) && System.IO.File.Exists(fullname))
            {
                // Fix Bug 90161: Changes to new or existing LF doc is deteced as false probably due to the compatibility check dialog.
                hasChanges = !doc.Saved;
                if (new System.IO.FileInfo(fullname).IsReadOnly == false)
                {
                    long length = new System.IO.FileInfo(fullname).Length;
                    try
                    {
                        // Failures here are passed on to the caller; otherwise change detection
                        // falls back to the file length below.
                        doc.Save();
                    }
                    catch
                    {
                        throw;
                    }
                    // if the document reported no unsaved changes,
                    // then check the file ourselves to see if it has changes
                    if(!hasChanges)
                    {
                        // A size difference over 5 bytes counts as a change. For example, 10000
                        // before and 10004 after counts as no change.
                        hasChanges = Math.Abs(new System.IO.FileInfo(fullname).Length - length) > 5;
                    }
                }
                return fullname;
            }

            hasChanges = true;
            if (string.IsNullOrEmpty(saveName))
            {
                saveName = System.IO.Path.GetFileNameWithoutExtension(fullname);
            }

            if (string.IsNullOrEmpty(saveAsExtension))
            {
                saveAsExtension = System.IO.Path.GetExtension(fullname);
            }

            object oMissing = System.Reflection.Missing.Value;
            // An unknown extension leaves the format missing, so Word chooses the format.
            object saveAsExtensionOject = this.GetFileFormatByExtension(saveAsExtension);
            if (saveAsExtensionOject == null)
            {
                saveAsExtensionOject = oMissing;
            }
            fullname = IOUtil.GetTempFilePath(saveName + saveAsExtension);
            object saveAsName = fullname;
            
            object lockComments = false;

            doc.SaveAs(ref saveAsName, ref saveAsExtensionOject, ref oMissing, ref oMissing,
                ref lockComments, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);

            return fullname;
        }
        #endregion
    }
}
