namespace Obnevio.OfficePlugin
{
    using Obnevio.OfficePlugin.Base;
    using Obnevio.OfficePlugin.Base.Utility;
    using Microsoft.Office.Interop.PowerPoint;
    using Microsoft.Office.Core;
    using System;
    using System.IO;

    internal sealed class PowerPoint2013DocumentSaver : PowerPointOperationBaseEx
    {
        protected override string ApplicationCaption
        {
            get { return "PowerPoint 2013"; }
        }

        /// <summary>Prevents a default instance of the PowerPoint2013DocumentSaver class from being created.</summary>
        /// <param name="application"></param>
        internal PowerPoint2013DocumentSaver(Application application) : base(application)
        {
            // Turns on visual styles for WinForms dialogs shown by this add-in.
            System.Windows.Forms.Application.EnableVisualStyles();
        }

        /// <summary>Save a MS ppt to default local folder, if the local folder does not exist, create a original assumption of default folder.
        /// Currently, it is used to handle the BeforeSave event of a MS ppt opened from Obnevio to save it to local folder</summary>
        /// <param name="ppt">The MS ppt being saved to a specified local folder</param>
        /// <param name="saveName">A specified saveName to save the ppt, if it is null or empty, use the original name of the ppt</param>
        /// <param name="hasChanges">A flag indicating document changes</param>
        /// <returns>the saved path of ppt, if invalid, return null</returns>
        protected override string SavePresentationLocally(Presentation ppt, string saveName, string saveAsExtension, out bool hasChanges)
        {
            var path = ppt.FullName;
            hasChanges = false;

            // Without a save name, a local writable file is saved in place. A URL path is returned
            // unchanged. Anything else falls through to a temp-file SaveAs.
            if (string.IsNullOrEmpty(saveName))
            {
                if (System.IO.Path.IsPathRooted(path) && LongFile.Exists(path))
                {
                    // An unsaved flag already counts as a change. Otherwise the change is inferred
                    // from the file size below.
                    hasChanges = ppt.Saved != MsoTriState.msoTrue;

                    // Save if it is writable.
                    if (!LongFile.IsReadOnly(path))
                    {
                        long currentLength = LongFile.GetLength(path);
                        try
                        {
                            // A save failure is swallowed so the path is still returned.
                            ppt.Save();
                        }
                        catch
                        {
                            // The document cannot be saved probably because another instance is opening it.
                        }
                        if(!hasChanges)
                        {
                            // A size change of more than 5 bytes counts as a change. For example,
                            // 10000 growing to 10003 bytes does not count, but 10000 growing to
                            // 10006 does.
                            hasChanges = Math.Abs(LongFile.GetLength(path) - currentLength) > 5;
                        }
                    }
                    return path;
                }

                Uri uri;
                // Absolute URIs, such as web locations, are returned without saving.
                if (Uri.TryCreate(path, UriKind.Absolute, out uri)) { return path; }
            }

            // Marks the file has changes
            hasChanges = true;

            if (string.IsNullOrEmpty(saveName)) { saveName = Path.GetFileNameWithoutExtension(path); }
            if (string.IsNullOrEmpty(saveAsExtension)) { saveAsExtension = LongPath.GetExtension(path); }
            var fileFormat = GetFileFormatByExtension(saveAsExtension);

            // An unknown extension falls back to PowerPoint's default format, while the file name
            // keeps the requested extension.
            if (fileFormat == null) { fileFormat = PpSaveAsFileType.ppSaveAsDefault; }
            path = IOUtil.GetTempFilePath(saveName + saveAsExtension);
            ppt.SaveAs(path, (PpSaveAsFileType)fileFormat, MsoTriState.msoTrue);
            try
            {
                // There is a scenario that save as an macro enabled document to an legacy format doesn't change the document name.
                if (ppt.FullName == path)
                {
                    ppt.Save();
                }
            }
            catch
            {
                // The document cannot be saved probably because another instance is opening it.
            }

            return path;
        }
    }
}
