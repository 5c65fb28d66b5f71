/*
 * Maps electronic documents to viewer configurations by file extension, then uses them to view or
 * open the documents, falling back to the shell and the registry. The extension-to-configuration
 * map is filled from the EdocViewer type configurations on each lookup. GetConfigurationFile is
 * the shared entry point for CanViewDocument, CanOpenDocument, RetrieveViewer and OpenDocument.
 * The remaining helpers describe a document for display: its registered type name, a readable file
 * size and its file icon.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using System.Drawing;
using System.Diagnostics;
using Obnevio.BatchProcessor;
using Obnevio.QuickFields.UI.Display;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.UI;

namespace Obnevio.QuickFields.Runtime
{
    public class EdocManager
    {
        /// <summary>
        /// Keys are extensions with every dot removed and lower-cased, e.g. "pdf". The field is
        /// null until EnsureMapBuilt first runs.
        /// </summary>
        private Dictionary<string, Obnevio.Configuration.TypeConfigurationFile> edocViewers = null;

        /// <summary>Open an electronic document with its associated program.</summary>
        /// <param name="document">The document to open.</param>
        public void OpenDocument(Obnevio.QuickFields.ComponentModel.QFElectronicDocument document)
        {
            // Goes through the virtual overload with options from CreateDefaultOpenOptions, so a
            // subclass can change both.
            OpenDocument(document, CreateDefaultOpenOptions());
        }

        /// <summary>Determine whether a viewer can open an electronic document.</summary>
        /// <returns>True if a viewer exists and can open the document; otherwise false.</returns>
        /// <param name="document">The document to check.</param>
        public bool CanOpenDocument(Obnevio.QuickFields.ComponentModel.QFElectronicDocument document)
        {
            EdocViewerBase viewer = RetrieveViewer(document);
            // A matching configuration is not enough: the viewer instance must also accept the
            // document.
            return viewer != null && viewer.CanOpenDocument(document);
        }

        public bool CanViewDocument(Obnevio.QuickFields.ComponentModel.QFElectronicDocument document)
        {
            // Only checks that a configuration exists for the extension. Unlike CanOpenDocument,
            // it asks no viewer instance.
            return GetConfigurationFile(document) != null;
        }
        
        public void ViewDocument(Obnevio.QuickFields.ComponentModel.QFElectronicDocument document)
        {
            // Compares by reference. A different document goes to the item viewer with its current
            // options, while the document that is already current goes to the embedded EdocViewer
            // panel.
            if (!object.ReferenceEquals(BPManager.Instance.CurrentItem, document))
            {
                // for different documents, call the QFViewer
                if (BPManager.Instance.ItemViewer != null)
                {
                    BPManager.Instance.ItemViewer.ViewItem(document, BPManager.Instance.ItemViewer.CurrentOptions);
                }
            }
            else
            {
                // for the same document, call the designer viewer
                EdocViewer viewer = BPManager.Instance.ItemViewer != null ? BPManager.Instance.ItemViewer.GetPanelService<EdocViewer>() : null;
				// When the panel service is not yet available, the current item designer is asked
				// to view the item and the lookup is repeated. If the panel is still missing,
				// nothing is shown.
				if (viewer == null && BPManager.Instance.ItemViewer != null)
                {
                    BPManager.Instance.CurrentItemDesigner.ViewItem();
                    viewer = BPManager.Instance.ItemViewer.GetPanelService<EdocViewer>();
                }
                if (viewer != null)
                {
                    viewer.ViewDocument();
                }
            }
        }

        /// <summary>Retrieve a viewer for an electronic document.</summary>
        /// <returns>A viewer for the document or null if one cannot be found.</returns>
        /// <param name="document">The document to retrieve a viewer for.</param>
        public EdocViewerBase RetrieveViewer(Obnevio.QuickFields.ComponentModel.QFElectronicDocument document)
        {
            Obnevio.Configuration.TypeConfigurationFile config = GetConfigurationFile(document);
            // Null when no configuration matches the document's extension.
            return config == null ? null : config.CreateInstance<EdocViewerBase>();
        }

        /// <summary>Retrieve the type of an electronic document.</summary>
        /// <returns>The type of <paramref name="document"/>.</returns>
        /// <param name="document">The document to retrieve a type for.</param>
        public string LookupDocumentTypeName(Obnevio.QuickFields.ComponentModel.QFElectronicDocument document)
        {
            string extension = Path.GetExtension(document.ElectronicFile);
            // Makes two hops under HKEY_CLASSES_ROOT: the extension key's default value names a
            // class key, and that key's default value is the readable type name returned.
            RegistryKey dataKey = Registry.ClassesRoot.OpenSubKey(extension, false);
			if (dataKey != null)
			{
				string fileType = dataKey.GetValue(string.Empty, string.Empty).ToString();
				dataKey.Close();
                if (!string.IsNullOrEmpty(fileType))
                {
                    dataKey = Registry.ClassesRoot.OpenSubKey(fileType);
                    if (dataKey != null)
                    {
                        string findType = dataKey.GetValue(string.Empty, string.Empty).ToString();
                        dataKey.Close();
                        if (!string.IsNullOrEmpty(findType))
                        {
                            return findType;
                        }
                    }
                }
            }
            // Reached when either key is missing or either default value is empty.
            return Resources.GenericElectronicDocument;
        }

        public string FormatFileSize(long fileSize)
        {
            // Each step divides by 1024, but only once the value exceeds 1000. So 1500 becomes
            // 1.46 and prints as "1.5" with the kilobyte label, while exactly 1000 stays in bytes.
            // Only a size of 1 takes the singular label, and 0 prints as "0.0" with the plural.
            string bytelabel = fileSize == 1 ? Resources.FilesizeByte : Resources.FilesizeBytes;
            double bytes = fileSize;
            if (bytes / 1000 > 1)
            {
                bytes /= 1024;
                bytelabel = Resources.Kilobyte;
            }
            if (bytes / 1000 > 1)
            {
                bytes /= 1024;
                bytelabel = Resources.Megabyte;
            }
            if (bytes / 1000 > 1)
            {
                bytes /= 1024;
                bytelabel = Resources.Gigabyte;
            }
            if (bytes / 1000 > 1)
            {
                bytes /= 1024;
                bytelabel = Resources.Terabyte;
            }
            // F01 gives one decimal place in the current culture's format. Values past the
            // terabyte step keep growing in that unit.
            return string.Format("{0} {1}", bytes.ToString("F01"), bytelabel);
        }

        public Image ExtractFileIconImage(Obnevio.QuickFields.ComponentModel.QFElectronicDocument document, bool largeIcon)
        {
            using (FileIcon icon = new FileIcon(document.ElectronicFile, largeIcon, Resources.ElectronicDocumentImage))
            {
                // ToBitmap makes a new Bitmap, so the result stays usable after the using block
                // disposes the FileIcon. The caller owns the returned Image.
                return icon.Icon.ToBitmap();
            }
        }

        protected virtual void OpenDocument(Obnevio.QuickFields.ComponentModel.QFElectronicDocument document, Obnevio.QuickFields.UI.EdocViewerOptions edocViewerOptions)
        {
            if (edocViewerOptions == null) { edocViewerOptions = Obnevio.QuickFields.UI.EdocViewerOptions.Default; }
            EdocViewerBase viewer = RetrieveViewer(document);
            // Falls back to the shell "open" verb when no viewer is configured or the viewer's
            // OpenExternalWindow returns false.
            if ((viewer == null) || (!viewer.OpenExternalWindow(BPManager.Instance.MainForm, document)))
            {
                try
                {
                    ProcessStartInfo pInfo = new ProcessStartInfo(document.ElectronicFile);
                    pInfo.Verb = "open";
                    Process.Start(pInfo);
                }
                catch (Exception ex)
                {
                    // The original exception is logged in full. The user sees a message built from
                    // ER.CouldNotOpenEdoc with the file path and the original message.
                    Exception newEx = ER.NewInvalidOperationException(ER.CouldNotOpenEdoc, ex, document.ElectronicFile, ex.Message);
                    Obnevio.Project.BaseProject.ShowErrorMessage(ex, true);
                    Obnevio.BatchProcessor.BPManager.ShowErrorBox(newEx.Message);
                }
            }
        }

        /// <summary>
        /// Virtual hook: the public OpenDocument passes on whatever this returns.
        /// </summary>
        protected virtual Obnevio.QuickFields.UI.EdocViewerOptions CreateDefaultOpenOptions()
        {
            return Obnevio.QuickFields.UI.EdocViewerOptions.Default;
        }

        private void EnsureMapBuilt()
        {
            // The dictionary is created once, but the loop below runs on every call. Entries are
            // overwritten rather than duplicated.
            if (edocViewers == null)
            {
                edocViewers = new Dictionary<string, Obnevio.Configuration.TypeConfigurationFile>();
            }
            IDictionary<string, Obnevio.Configuration.TypeConfigurationFile> configurations = Obnevio.QuickFields.Configuration.QFConfigurationFileManager.RetrieveTypes("EdocViewer");
			foreach (string key in configurations.Keys)
			{
				// One configuration key can list several extensions separated by '|'. For example
				// ".tif|TIFF" yields "tif" and "tiff", both pointing to that configuration. A
				// later key repeating an extension replaces the earlier mapping.
				string[] splitKey = key.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
				foreach (string elValue in splitKey)
				{
					string stripped = elValue.Replace(".", null).ToLowerInvariant();
					edocViewers[stripped] = configurations[key];
				}
            }
        }

        private Obnevio.Configuration.TypeConfigurationFile GetConfigurationFile(Obnevio.QuickFields.ComponentModel.QFElectronicDocument document)
        {
            this.EnsureMapBuilt();
            string extension = Path.GetExtension(document.ElectronicFile);
            if (string.IsNullOrEmpty(extension))
            {
                return null;
            }
            // Normalised the same way as the map keys, so ".PDF" finds "pdf". A file with no
            // extension returns null above.
            extension = extension.Replace(".", null).ToLowerInvariant();
		    if (edocViewers.ContainsKey(extension))
		    {
			    return edocViewers[extension];
		    }
			return null;
        }
    }
}
