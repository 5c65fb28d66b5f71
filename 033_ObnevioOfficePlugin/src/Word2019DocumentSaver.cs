// The Word 2019 document saver (the Word 2019 WordSaveToObnevio creates it): saves a document locally in the chosen
// format, next to the original when its folder holds a web-client ObnevioDocInfo, and hands a document opened
// from such a folder to the add-in's ProcessWebAccessUrl.
using System;
using System.IO;
using Microsoft.Office.Interop.Word;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.WebAccess.Monitor;

namespace Obnevio.OfficePlugin
{
    internal sealed class Word2019DocumentSaver : WordOperationBaseEx
    {
        private readonly SellaDexBase.ProcessWebAccessUrlDelegate processWebAccessUrlFunc;

        protected override string ApplicationCaption
        {
            get { return "Word 2019"; }
        }

        internal Word2019DocumentSaver(Microsoft.Office.Interop.Word.Application application, SellaDexBase.ProcessWebAccessUrlDelegate processWebAccessUrlFunc)
            : base(application)
        {
            this.processWebAccessUrlFunc = processWebAccessUrlFunc;
            System.Windows.Forms.Application.EnableVisualStyles();
        }

        /// <summary>
        /// A document opened from a folder the web client checked it out to is handed to ProcessWebAccessUrl.
        /// </summary>
        protected override void WordDocumentOpenCore(Document doc)
        {
            base.WordDocumentOpenCore(doc);
            string folder = System.IO.Path.GetDirectoryName(doc.FullName);
            if (this.processWebAccessUrlFunc != null && !string.IsNullOrEmpty(folder) && ObnevioDocInfo.Exists(folder))
            {
                this.processWebAccessUrlFunc(folder);
            }
        }

        /// <summary>
        /// With no saveName, a rooted existing file is saved in place and its own path returned; a URL-style
        /// FullName is returned unchanged. Otherwise a copy is written with the requested name and extension,
        /// next to the original in a web-client folder, else to a temp path.
        /// </summary>
        protected override string SaveDocumentLocally(Document doc, string saveName, string saveAsExtension, out bool hasChanges)
        {
            string result = doc.FullName;
            hasChanges = false;
            if (string.IsNullOrEmpty(saveName))
            {
                if (System.IO.Path.IsPathRooted(result) && LongFile.Exists(result))
                {
                    hasChanges = !doc.Saved;
                    if (!LongFile.IsReadOnly(result))
                    {
                        long originalLength = LongFile.GetLength(result);
                        try
                        {
                            doc.Save();
                        }
                        catch
                        {
                            throw;
                        }
                        if (!hasChanges)
                        {
                            hasChanges = Math.Abs(LongFile.GetLength(result) - originalLength) > 5;
                        }
                    }
                    return result;
                }

                Uri uri;
                if (Uri.TryCreate(result, UriKind.Absolute, out uri))
                {
                    return result;
                }
            }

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
            object format = GetFileFormatByExtension(saveAsExtension);
            if (format == null)
            {
                format = missValue;
            }

            string originDir = System.IO.Path.GetDirectoryName(result);
            if (!string.IsNullOrEmpty(originDir) && ObnevioDocInfo.Exists(originDir))
            {
                result = System.IO.Path.Combine(originDir, saveName + saveAsExtension);
            }
            else
            {
                result = IOUtil.GetTempFilePath(saveName + saveAsExtension);
            }

            object fileName = result;
            object lockComments = false;
            doc.SaveAs2(ref fileName,
                ref format, ref missValue, ref missValue,
                ref lockComments, ref missValue, ref missValue,
                ref missValue, ref missValue, ref missValue,
                ref missValue, ref missValue, ref missValue,
                ref missValue, ref missValue, ref missValue,
                ref missValue);
            return result;
        }
    }
}
