/*
 * Holds the objects one document task needs (provider, document identity, metadata service and
 * property) and forwards compare, open, save, change-check and metadata-commit calls to the
 * provider. Each forwarding method does nothing, or returns a fixed result, when no provider is
 * set. It owns an optional comparison task, disposing the old one when it is replaced and
 * disposing the current one in Dispose.
 */
using Obnevio.OfficePlugin.Base;
using Obnevio.Metadata;
using System;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    // 包含一个任务执行的相关对象
    public class OfficePluginTaskContext : IDisposable
    {
        private DocumentComparisonTask compareTask;

        // 关闭文档后执行文档比较
        public DocumentComparisonTask CompareDocumentsAfterClose
        {
            get
            {
                return compareTask;
            }
            set
            {
                // Compares by reference so that assigning the current task again does not dispose
                // it; assigning null disposes the current task and clears it.
                if ((object)value != (object)compareTask)
                {
                    if (compareTask != null)
                        compareTask.Dispose();
                    compareTask = value;
                }
            }
        }

        public DocIdentity DocumentId { get; private set; }

        public OfficePluginTaskProvider Provider { get; private set; }

        public OfficePluginMetadataService MetadataService { get; private set; }

        public MetadataProperty MetadataProperty { get; private set; }

        public bool PendingReload { get; set; }

        public bool DocumentVersionTracked { get; set; }

        public bool WarningOpenInstance
        {
            get
            {
                // A context without a document identity is treated as a warning case, so this
                // returns true.
                return (object)DocumentId == null || DocumentId.WarningOpenInstance;
            }
        }

        public OfficePluginTaskContext(OfficePluginTaskProvider provider, DocIdentity docId, OfficePluginMetadataService metadataService, MetadataProperty metadataProperty)
        {
            this.Provider = provider;
            this.DocumentId = docId;
            this.MetadataService = metadataService;
            this.MetadataProperty = metadataProperty;
        }

        public bool IsCompareSupported()
        {
            if (this.Provider == null)
                return false;
            return this.Provider.IsCompareSupported();
        }

        public void CompareDocument(string baseFile, string modifiedFile, string diffFile)
        {
            if (this.Provider == null)
                return;  
            this.Provider.Compare(baseFile, modifiedFile, diffFile);
        }

        public void OpenDocument(string path)
        {
            if (this.Provider == null)
                return;
            this.Provider.Open(path, true);
        }

        public void Save()
        {
            if (this.Provider == null)
                return;
            this.Provider.SaveOfficeDoc(DocumentId, false);
        }

        public bool HasChanges()
        {
            // Without a provider this reports no changes.
            return this.Provider != null && this.Provider.HasChanges(DocumentId, this.MetadataService, this.MetadataProperty);
        }

        public bool SaveMetadata()
        {
            // Without a provider this counts as a successful commit and returns true, unlike
            // HasChanges, which returns false in that case.
            if (this.Provider == null || this.Provider.CommitMetadataValue(this.DocumentId, this.MetadataService, this.MetadataProperty))
                return true;
            return false;
        }

        public void MarkReloadFlag()
        {
            // Without a document identity there is nothing to flag, so the call is ignored.
            if ((object)DocumentId == null)
                return;
            DocumentId.RequireReload = true;
        }

        public void Dispose()
        {
            if (compareTask == null)
                return;
            compareTask.Dispose();
            // Clearing the field makes a second Dispose call a no-op.
            compareTask = null;
        }
    }
}
