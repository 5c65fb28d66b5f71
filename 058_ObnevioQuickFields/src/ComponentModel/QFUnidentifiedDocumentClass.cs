/*
 * Provides one shared document class for documents that match no other class, built from the
 * session-wide unidentified-documents settings. Instance creates it the first time it is read
 * while those settings are configured. It copies the settings onto it whenever they differ from a
 * snapshot kept in static fields, and returns null while the settings are not configured.
 * PrepareDocumentForStore then applies the shared instance's folder, template and volume to each
 * stored document. The class id 0xff is the value QFDocumentManagerStats treats as not identified,
 * so these documents are counted as unidentified.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using System.Collections.Generic;
using System.Configuration;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// Specify a custom session-wide volume, template, or folder for unidentified documents.
    /// </summary>
    public class QFUnidentifiedDocumentClass : QF8DocumentClass
    {
        /// <summary>
        /// Stays null until Instance is read while configured, and is not cleared if the settings
        /// later become unconfigured.
        /// </summary>
        private static QF8DocumentClass unidentifiedDocClass;

        // recent save settings
        private static int volumeId;
        private static int templateId;
        private static string folderPath;

        // document class attribute
        private static string documentName;
        /// <summary>
        /// Holds the connection profile's location string, so a changed location counts as a change
        /// even when every other value matches.
        /// </summary>
        private static string repository;

        /// <summary>
        /// Initializes a new instance of the <see cref="QFUnidentifiedDocumentClass"/> class.
        /// </summary>
        public QFUnidentifiedDocumentClass()
        {
            DocumentClassId = 0xff;
        }

        /// <summary>
        /// Gets the fixed name of the unidentified document class. Setting it has no effect.
        /// </summary>
        public override string Name
        {
            get
            {
                // The name is fixed; the setter ignores any assigned value.
                return "UnidentifiedDocumentClass";
            }
            set
            {
                // disable name
            }
        }

        // retrieve unidentified document class if it exists
        internal static QF8DocumentClass Instance
        {
            get
            {
                bool isConfigured = QFSettings.Current.SessionUnidentifiedDocuments.IsConfigured;
                if (isConfigured && unidentifiedDocClass == null)
                {
                    unidentifiedDocClass = new QFUnidentifiedDocumentClass();
                }
                // On first creation the snapshot fields still hold their defaults (null strings,
                // zero ids), so the settings are copied then unless every one equals those
                // defaults.
                if (isConfigured && HasChanged())
                {
                    unidentifiedDocClass.DocumentName = QFSettings.Current.SessionUnidentifiedDocuments.DocumentName;
                    unidentifiedDocClass.Profile.Assign(QFSettings.Current.SessionUnidentifiedDocuments.ConnectionProfile);
                    unidentifiedDocClass.Volume = QFSettings.Current.SessionUnidentifiedDocuments.Volume;
                    unidentifiedDocClass.Template = QFSettings.Current.SessionUnidentifiedDocuments.Template;
                    unidentifiedDocClass.FolderPath = QFSettings.Current.SessionUnidentifiedDocuments.Folder;
                    // The snapshot is taken after copying, so later reads skip the copy until a
                    // setting changes.
                    SaveSettings();
                }
                else if (!isConfigured)
                {
                    // Null is returned here even if an instance was built earlier; that instance
                    // is kept for reuse.
                    return null;
                }
                return unidentifiedDocClass;
            }
        }

        private static void SaveSettings()
        {
            documentName = QFSettings.Current.SessionUnidentifiedDocuments.DocumentName;
            repository = QFSettings.Current.SessionUnidentifiedDocuments.ConnectionProfile.LocationToString();
            // Volume and Template are dereferenced for their Id here and in HasChanged, so both
            // must be set whenever the settings are configured.
            volumeId = QFSettings.Current.SessionUnidentifiedDocuments.Volume.Id;
            templateId = QFSettings.Current.SessionUnidentifiedDocuments.Template.Id;
            folderPath = QFSettings.Current.SessionUnidentifiedDocuments.Folder;
        }

        private static bool HasChanged()
        {
            SessionUnidentifiedDocumentsSettings settings = QFSettings.Current.SessionUnidentifiedDocuments;
            return settings.DocumentName != documentName ||
                settings.Volume.Id != volumeId ||
                settings.Template.Id != templateId ||
                settings.Folder != folderPath ||
                settings.ConnectionProfile.LocationToString() != repository;
        }

        /// <summary>
        /// Prepares the document for store.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="properties">The properties.</param>
        /// <param name="options">The options.</param>
        public override void PrepareDocumentForStore(IDocument document, IDictionary<string, object> properties, StoreDocumentOptions options)
        {
            base.PrepareDocumentForStore(document, properties, options);

            // Values come from the shared instance built by Instance, not from this object, so
            // Instance must have been read while configured before a store.
            options.DefaultFolderName = unidentifiedDocClass.FolderPath;
            if (unidentifiedDocClass.Template != null)
            {
                document.Fields.Template = Template;
            }
            // Only a document whose volume differs is reassigned and marked modified; documents
            // already on that volume are left unmarked.
            if (document.Volume != unidentifiedDocClass.Volume)
            {
                document.Volume = unidentifiedDocClass.Volume;
                document.MarkModified();
            }
        }
    }
}
