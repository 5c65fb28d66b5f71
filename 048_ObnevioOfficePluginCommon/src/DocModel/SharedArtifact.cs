/*
 * Implements document operations for an artifact backed by a repository entry, by overriding the
 * base artifact's hooks for checkout, check-in, undo checkout, save, save-as and metadata access.
 * Most operations act on the cached entry lfDoc through Proxy lock and checkout calls and through
 * the Connector. They then return a new artifact from OPArtifact.Create for the resulting entry
 * id. When the current entry is saved, its metadata comes from the caller, else from the local
 * metadata file of an unversioned document, else from the server for web repositories. That
 * metadata is passed to OnMetadataCommitted before the file content is uploaded.
 */
using System;
using System.IO;
using Obnevio.OfficePlugin.Base;
using Obnevio.WebAccess.ClientLib;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Common.ComponentModel;
using Obnevio.OfficePlugin.Common.CustomProperty;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.WebAccess;
using Obnevio.OfficePlugin.WebAccess.Monitor;
using Obnevio.OfficePlugin.Base.Utility;

namespace Obnevio.OfficePlugin.Common.DocModel
{
    internal class SharedArtifact : OPArtifact
    {
        public SharedArtifact(string checkoutInfoLocalPath)
            : base(checkoutInfoLocalPath)
        {
        }

        public SharedArtifact()
            : this(null)
        {
        }

        /// <summary>
        /// Local changes are also reported when a check-in task is pending, even if the base found
        /// none.
        /// </summary>
        public override SupportedCheckinOptions GetCheckinOptions()
        {
            var docOption = base.GetCheckinOptions();
            if (!docOption.HasLocalChanges)
            {
                docOption.HasLocalChanges = this.PendingObject.Type == ScheduleTaskType.CheckIn;
            }

            return docOption;
        }

        protected override SaveAsLinkGroupArgs InitNewLinkGroupArgs()
        {
            var args = base.InitNewLinkGroupArgs();
            // Derives the parent folder by dropping the name and its separator from the entry
            // path: "\Folder\Doc" with name "Doc" gives "\Folder", while "\Doc" gives an empty
            // string that is replaced by the root "\".
            string lfParentPath = this.lfDoc.Path.Substring(0, this.lfDoc.Path.Length - this.lfDoc.Name.Length - 1);
            if (string.IsNullOrEmpty(lfParentPath))
            {
                lfParentPath = "\\";
            }

            args.Connection = this.Connector;
            args.Name = this.lfDoc.Name;
            args.Parent = lfParentPath;
            args.LinkGroupId = this.lfDoc.LinkGroupId;
            return args;
        }

        protected override UndoCheckoutArgs InitUndoCheckoutArgs()
        {
            return base.InitUndoCheckoutArgs();
        }

        protected override EditCommentArgs InitEditVersionCommentArgs()
        {
            var args = base.InitEditVersionCommentArgs();
            args.Comment = this.lfDoc.Comment;
            args.CanEdit = this.State.CanEditVersionComment;
            return args;
        }

        /// <summary>
        /// Calls the server only when the comment differs, and updates the cached comment after
        /// that call, so a call that throws leaves the cache as it was.
        /// </summary>
        protected override OPArtifact EditVersionComment(EditCommentArgs args)
        {
            if (this.lfDoc.Comment != args.Comment)
            {
                this.Connector.SetEntryComment(this.lfDoc.Id, args.Comment);
                this.lfDoc.Comment = args.Comment;
            }

            return this;
        }

        /// <summary>
        /// Checks out into the application's local data folder, under a subfolder built from the
        /// entry name and id with illegal file name characters removed.
        /// </summary>
        internal override CheckOutArgs InitCheckOutArgs()
        {
            string relativePath = IOUtil.GetSubFolderName(lfDoc.Name, lfDoc.Id);
            CheckOutArgs args = base.InitCheckOutArgs();
            args.CheckOutPath = IOUtil.OP_LocalApplicationDataPath;
            args.SubFolderPath = IOUtil.RemoveIllegalFileNameChar(relativePath);

            return args;
        }

        /// <summary>
        /// Uses the same parent-path derivation as InitNewLinkGroupArgs, targeting the current
        /// entry's folder and name.
        /// </summary>
        protected override SaveAsDocumentArgs InitNewDocumentArgs()
        {
            SaveAsDocumentArgs args = base.InitNewDocumentArgs();
            string lfParentPath = this.lfDoc.Path.Substring(0, this.lfDoc.Path.Length - this.lfDoc.Name.Length - 1);
            if (string.IsNullOrEmpty(lfParentPath))
            {
                lfParentPath = "\\";
            }

            args.Connection = this.Connector;
            args.Name = this.lfDoc.Name;
            args.Parent = lfParentPath;
            return args;
        }

        protected override OPArtifact Save(SaveArgs args)
        {
            // Evaluated before locking and checkout, so it reflects the entry's state when this
            // save began; a versioned entry ignores any local metadata file.
            var saveDirectoryHasMetadataFile = !this.State.IsVersioned && this.LocalMetadata.Exist;

            // A persistent lock and a checkout are taken before any metadata or content is written
            // to the entry.
            this.Proxy.AddPersistentLock(null);
            this.Proxy.Checkout();

            if (null == args.Metadata)
            {
                // Without caller metadata, the local file's values are merged through
                // OfficePluginMetadataService; failing that, an unversioned web entry that this
                // user has locked re-commits its server metadata.
                if (saveDirectoryHasMetadataFile)
                {
                    var meta = this.LocalMetadata.Read();
                    var meta_service = new OfficePluginMetadataService(this.Connector, this.lfDoc.Id);
                    var meta_value = meta_service.GetUpdatedMetadataValue(meta);
                    OnMetadataCommitted(new CommitMetadataArgs() { Connector = this.Connector, EntryId = this.lfDoc.Id, Metadata = meta_value });
                }
                else if (!this.State.IsVersioned && this.State.IsPlockedByMe && this.Connector.RepositoryAdapter.IsWeb)
                {
                    var meta_value = this.Connector.GetEntryMetadata(lfDoc.Id);
                    OnMetadataCommitted(new CommitMetadataArgs() { Connector = this.Connector, EntryId = this.lfDoc.Id, Metadata = meta_value });
                }
            }
            else
            {
                OnMetadataCommitted(new CommitMetadataArgs() { Connector = this.Connector, EntryId = this.lfDoc.Id, Metadata = args.Metadata });
            }

            // A caller-supplied extension overrides the entry's own; the uploaded file is always
            // the local document copy, with its text file included when ExtractText is set.
            var elect = new CommonElectFile()
            {
                Extension = string.IsNullOrEmpty(args.Extension) ? this.lfDoc.Extension : args.Extension,
                ElectFilePath = this.LocalDocFullPath,
                TextPath = this.LocalCopyText,
                HasText = args.ExtractText
            };

            // Cancelling the upload is offered only for web repositories, and only when the caller
            // supports it.
            OPArtifact.HandleSaveToObnevio(this.Connector, this.lfDoc.Id, elect, this.Connector.RepositoryAdapter.IsWeb && args.SupportCancel);
            return OPArtifact.Create(this.Connector, this.lfDoc.Id, this);
        }

        protected override OPArtifact SaveNewDocument(SaveAsDocumentArgs args, ImportDocArgsCallback callback)
        {
            // The entry is created first so that its id exists for committing metadata, binding
            // custom properties and uploading; the callback receives args with
            // CustomPropertyContext already bound to the new entry.
            var newEntry = args.Connection.CreateEntry(args.GetNewEntry(), args.GetCreateEntryOption(args.Connection.GetOptions()));
            OnMetadataCommitted(new CommitMetadataArgs() { Connector = args.Connection, EntryId = newEntry.Id, Metadata = args.MetadataValue });
            args.CustomPropertyContext = new ObnevioCustomPropertyContext(args.Connection, newEntry);

            callback(args);

            var elect = new CommonElectFile()
            {
                Extension = args.Properties.Extension,
                ElectFilePath = args.LocalPath,
                TextPath = args.TextPath,
                HasText = OPArtifact.IsExtractedText(args.Connection),
            };

            // The final argument disables cancellation for this upload.
            HandleSaveToObnevio(args.Connection, newEntry.Id, elect, false);

            // Check in the new document if it is under version control.
            if (newEntry.IsVersioned)
            {
                args.Connection.Checkin(newEntry.Id, new CommonNewVersionOptions());
            }

            return OPArtifact.Create(args.Connection, newEntry.Id, this);
        }

        protected override OPArtifact SaveAsLinkGroup(SaveAsLinkGroupArgs args, ImportDocArgsCallback callback)
        {
            // Follows the same create, commit, callback, upload and check-in order as
            // SaveNewDocument, with the link group fields added by
            // SaveAsLinkGroupArgs.GetNewEntry.
            var newEntry = args.Connection.CreateEntry(args.GetNewEntry(), args.GetCreateEntryOption(args.Connection.GetOptions()));
            OnMetadataCommitted(new CommitMetadataArgs() { Connector = args.Connection, EntryId = newEntry.Id, Metadata = args.MetadataValue });
            args.CustomPropertyContext = new ObnevioCustomPropertyContext(args.Connection, newEntry);

            callback(args);

            var elect = new CommonElectFile()
            {
                Extension = args.Properties.Extension,
                ElectFilePath = args.LocalPath,
                TextPath = args.TextPath,
                HasText = OPArtifact.IsExtractedText(args.Connection),
            };

            HandleSaveToObnevio(args.Connection, newEntry.Id, elect, false);
            if (newEntry.IsVersioned)
            {
                //Archive the new document if the new document is under version control.
                args.Connection.Checkin(newEntry.Id, new CommonNewVersionOptions());
            }

            return OPArtifact.Create(args.Connection, newEntry.Id, this);
        }

        protected override OPArtifact SaveAsNewVersion(SaveAsVersionArgs args, ImportVersionArgsCallback importCallback)
        {
            // Both flags, and the server metadata for the web case, are captured before
            // PutUnderVersionControl changes the versioned state they test. A local metadata file
            // takes precedence, so at most one of the two branches below runs.
            var detectLocalMetadata = !this.State.IsVersioned && this.LocalMetadata.Exist;
            var detectWeb = !detectLocalMetadata && this.Connector.RepositoryAdapter.IsWeb && !this.State.IsVersioned;
            CommonMetadataValue v = null;
            if (detectWeb)
            {
                v = this.Connector.GetEntryMetadata(this.lfDoc.Id);
            }

            // The entry is locked, placed under version control and checked out before any
            // metadata or content is written, and is checked in afterwards with the comment and
            // label.
            this.Proxy.AddPersistentLock(null);
            this.Proxy.PutUnderVersionControl(new CommonNewVersionOptions());

            this.Proxy.Checkout();

            if (null == args.Metadata)
            {
                if (detectLocalMetadata)
                {
                    var readValue = this.LocalMetadata.Read();
                    var olp = new OfficePluginMetadataService(this.Connector, this.lfDoc.Id);
                    var metadata = olp.GetUpdatedMetadataValue(readValue);
                    OnMetadataCommitted(new CommitMetadataArgs() { Connector = this.Connector, EntryId = this.lfDoc.Id, Metadata = metadata });
                }

                if (detectWeb)
                {
                    var olp = new OfficePluginMetadataService(this.Connector, this.lfDoc.Id);
                    var metadata = olp.GetUpdatedMetadataValue(v);
                    OnMetadataCommitted(new CommitMetadataArgs() { Connector = this.Connector, EntryId = this.lfDoc.Id, Metadata = metadata });
                }
            }
            else
            {
                OnMetadataCommitted(new CommitMetadataArgs() { Connector = this.Connector, EntryId = this.lfDoc.Id, Metadata = args.Metadata });
            }

            args.CustomPropertyContext = new ObnevioCustomPropertyContext(this.Connector, this.lfDoc);

            importCallback(args);

            // Content is uploaded only when the document changed or a doc info file sits in the
            // local copy's folder.
            bool hasMetadataFile = ObnevioDocInfo.Exists(Path.GetDirectoryName(args.LocalPath));
            if (args.HasChanges || hasMetadataFile)
            {
                var elect = new CommonElectFile()
                {
                    Extension = string.IsNullOrEmpty(args.Extension) ? this.lfDoc.Extension : args.Extension,
                    ElectFilePath = this.LocalDocFullPath,
                    TextPath = this.LocalCopyText,
                    HasText = args.ExtractText
                };

                OPArtifact.HandleSaveToObnevio(this.Connector, this.lfDoc.Id, elect, false);
            }

            var options = new CommonNewVersionOptions() { Comment = args.Comment, Label = args.Label };
            this.Proxy.Checkin(options);

            // DontCheckIn still creates the version through Checkin, then checks the entry out
            // again, leaving it checked out afterwards.
            if (args.DontCheckIn)
            {
                this.Proxy.Checkout();
            }

            return OPArtifact.Create(this.Connector, this.lfDoc.Id, this);
        }

        protected override OPArtifact CheckOut(CheckOutArgs args)
        {
            // Swaps the temporary lock for a persistent one carrying the checkout comment; that
            // lock's time is recorded in the checkout record.
            this.Proxy.RemoveTempLock();
            var lockData = this.Proxy.AddPersistentLock(args.Comment);
            var checkoutInfo = new CheckedOutInformation()
            {
                Comment = args.Comment,
                LFPath = this.lfDoc.Path,
                DocName = this.lfDoc.Name,
                EntryID = this.lfDoc.Id,
                LastModifiedTime = LongFile.GetLastWriteTime(args.LocalFullPath),
                LocalPath = args.LocalFullPath,
                PLockDateTime = lockData.LockDateTime,
                ProcessId = 0,
                Repository = this.Connector.RepositoryAdapter,
                UserName = this.Connector.RepositoryAdapter.DefaultUserName,
                AutoCheckoutCheckIn = args.AutoCheckoutCheckIn,
            };

            // The record is saved and the comment set only when the entry is under version control
            // and not already checked out by this user; otherwise the record built above is never
            // saved.
            if (this.Connector != null && this._Security.IsVersionControl && !this._Security.IsCheckOutByMe)
            {
                //In case of the SetEntryComment is time-consuming, put it after store the current instance
                this.Proxy.Checkout();
                checkoutInfo.Save();
                // The cached comment changes only if the server call reports success.
                if (this.lfDoc.Comment != args.Comment && this.Proxy.SetEntryComment(args.Comment))
                {
                    this.lfDoc.Comment = args.Comment;
                }
            }

            return OPArtifact.Create(this.Connector, this.lfDoc.Id, this);
        }

        protected override OPArtifact CheckIn(CheckinArgs args)
        {
            // Releasing the persistent lock passes whether local changes are kept, the inverse of
            // ShouldDiscardChanges; the new artifact is then created with the inverse of
            // CloseDocument.
            this.Proxy.RemovePLock(!args.ShouldDiscardChanges);
            return OPArtifact.Create(this.Connector, this.lfDoc.Id, this, !args.CloseDocument);
        }

        protected override OPArtifact UndoCheckout(UndoCheckoutArgs args)
        {
            // Cancels the checkout and releases every lock. When the document is closing, an
            // offline artifact is returned with no download; otherwise the server copy is fetched
            // to NewLocalPath and the local metadata file is removed.
            this.Proxy.UndoCheckout();
            this.Proxy.RemoveAllLocks(false);

            if (args.CloseDocument)
            {
                return OPArtifact.CreateOfflineArtifact();
            }

            OPArtifactFactory.DownloadDocument(null, this.Connector, this.lfDoc.Id, args.NewLocalPath, false);

            if (this.LocalMetadata.Exist)
            {
                this.LocalMetadata.Delete();
            }

            return OPArtifact.Create(this.Connector, this.lfDoc.Id, this);
        }

        protected override void SetMetadataValue(CommonMetadataValue metadataValue)
        {
            // A temporary lock is always taken, even for kNoMetadata. Checkout happens only when
            // field values or table row numbers are written, so a tags-only update is written
            // without checking out.
            this.Proxy.AddTempLock();
            if (metadataValue.Options != CommonMetadataOptions.kNoMetadata)
            {
                if ((metadataValue.Options & CommonMetadataOptions.kFieldTableRowNums) == CommonMetadataOptions.kFieldTableRowNums
                    || (metadataValue.Options & CommonMetadataOptions.kFieldValues) == CommonMetadataOptions.kFieldValues)
                {
                    this.Proxy.Checkout();
                }

                this.Connector.SetEntryMetadata(this.lfDoc.Id, metadataValue);
            }
        }

        /// <summary>
        /// Always reads metadata from the server; MetadataFromLocal likewise returns false.
        /// </summary>
        protected override CommonMetadataValue GetMetadataValue()
        {
            return this.Connector.GetEntryMetadata(this.lfDoc.Id);
        }

        protected override bool MetadataFromLocal()
        {
            return false;
        }
    }
}
