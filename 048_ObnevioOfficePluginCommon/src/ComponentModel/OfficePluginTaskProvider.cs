// The add-ins' task provider: the document model and the metadata dialog call it, and it hands
// the work that needs the Office application (opening, closing, comparing documents) to the
// add-in through its events. Written from its callers in this part (OfficePluginTaskContext,
// OPArtifact); the add-ins (020, 025, 030, 043, 062) create it and subscribe to the events.
using System;
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Common.DocModel;
using Obnevio.OfficePlugin.Common.Event;
using Obnevio.WebAccess.ClientLib;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    public class OfficePluginTaskProvider : PluginTaskProviderBase, IDisposable
    {
        /// <summary>Open a document (NewPath) in the Office application.</summary>
        public event EventHandler<DocIdentityEventArgs> OpenDocument;

        /// <summary>Open a document (NewPath) in a new window of the Office application.</summary>
        public event EventHandler<DocIdentityEventArgs> OpenDocumentInNewWindow;

        /// <summary>Close the document of DocId.</summary>
        public event EventHandler<DocIdentityEventArgs> CloseDocument;

        /// <summary>Compare two files into a third with the Office application.</summary>
        public event EventHandler<CompareDocumentsEventArgs> CompareDocument;

        /// <summary>
        /// Writes the metadata committed for a document to the repository: the template, fields
        /// and tags that changed (all of them for a new document).
        /// </summary>
        public static bool MetadataCommitted(CommitMetadataArgs args)
        {
            if (args == null || args.Connector == null || args.Metadata == null || args.EntryId <= 0)
                return true;
            args.Connector.SetEntryMetadata(args.EntryId, ForCommit(args.Metadata));
            return true;
        }

        /// <summary>The write options for the parts of the metadata that changed (all of them for a new entry).</summary>
        private static CommonMetadataValue ForCommit(CommonMetadataValue value)
        {
            bool all = !value.FromExistEntry;
            if (all || (value.Options & CommonMetadataOptions.TemplateChanged) != 0)
                value.Options |= CommonMetadataOptions.Template;
            if (all || (value.Options & CommonMetadataOptions.FieldsChanged) != 0)
                value.Options |= CommonMetadataOptions.Fields;
            if (all || (value.Options & CommonMetadataOptions.TagValuesChanged) != 0)
                value.Options |= CommonMetadataOptions.Tags;
            return value;
        }

        /// <summary>Comparing needs an add-in that compares (one subscribed to CompareDocument).</summary>
        public bool IsCompareSupported()
        {
            return CompareDocument != null;
        }

        public void Compare(string baseFile, string modifiedFile, string diffFile)
        {
            EventHandler<CompareDocumentsEventArgs> handler = CompareDocument;
            if (handler != null)
                handler(this, new CompareDocumentsEventArgs { BaseFile = baseFile, ModifiedFile = modifiedFile, DiffFile = diffFile });
        }

        public void Open(string path, bool newWindow)
        {
            EventHandler<DocIdentityEventArgs> handler = newWindow ? OpenDocumentInNewWindow : OpenDocument;
            if (handler != null)
                handler(this, new DocIdentityEventArgs { NewPath = path });
        }

        public void Close(DocIdentity docId)
        {
            EventHandler<DocIdentityEventArgs> handler = CloseDocument;
            if (handler != null)
                handler(this, new DocIdentityEventArgs { DocId = docId });
        }

        /// <summary>Asks the add-in to save the document (and close it after): it saves documents marked pending.</summary>
        public void SaveOfficeDoc(DocIdentity docId, bool close)
        {
            docId.PendingSave = true;
            docId.PendingClose = close;
        }

        /// <summary>Whether the metadata in the dialog differs from the document's.</summary>
        public bool HasChanges(DocIdentity docId, OfficePluginMetadataService metadataService, MetadataProperty metadataProperty)
        {
            CommonMetadataValue value = metadataService.GetUpdatedMetadataValue(metadataProperty.TemplateFields, metadataProperty.Tags);
            return (value.Options & (CommonMetadataOptions.TemplateChanged | CommonMetadataOptions.FieldsChanged | CommonMetadataOptions.TagValuesChanged)) != 0;
        }

        /// <summary>
        /// Writes the metadata of the dialog to the document's entry when it changed; the service
        /// then holds it as the document's metadata.
        /// </summary>
        public bool CommitMetadataValue(DocIdentity docId, OfficePluginMetadataService metadataService, MetadataProperty metadataProperty)
        {
            CommonMetadataValue value = metadataService.GetUpdatedMetadataValue(metadataProperty.TemplateFields, metadataProperty.Tags);
            if (metadataService.EntryId > 0 && metadataService.Connector != null)
                metadataService.Connector.SetEntryMetadata(metadataService.EntryId, ForCommit(value));
            metadataService.UpdateMetadataValue(value);
            if (docId != null)
                docId.HasMetadataChanges = false;
            return true;
        }

        public void Dispose()
        {
            OpenDocument = null;
            OpenDocumentInNewWindow = null;
            CloseDocument = null;
            CompareDocument = null;
        }
    }
}
