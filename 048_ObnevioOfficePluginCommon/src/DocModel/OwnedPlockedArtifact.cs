using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.WebAccess.Monitor;
using Obnevio.WebAccess.ClientLib;
using System;

namespace Obnevio.OfficePlugin.Common.DocModel
{
    /// <summary>
    /// represents an artifact for a document that's owned plocked by this local user;
    /// it has to be checked in on close, and if it's not, the document's plock is removed
    /// </summary>
    internal class OwnedPlockedArtifact : SharedArtifact
    {        
        /// <summary>
        /// Checkout record loaded from the registry. Some members test it for null and others use
        /// it directly, so it cannot be assumed present everywhere.
        /// </summary>
        private CheckedOutInformation checkOutInfo;
        public OwnedPlockedArtifact(CheckedOutInformation checkOutInfo)
            : base(checkOutInfo.LocalPath)
        {
            this.checkOutInfo = checkOutInfo;
        }
        /// <summary>
        /// Documents that are owned and plocked always report local changes at check-in, whatever
        /// the base class decides.
        /// </summary>
        public override SupportedCheckinOptions GetCheckinOptions()
        {
            SupportedCheckinOptions opts = base.GetCheckinOptions();
            opts.HasLocalChanges = true;
            return opts;
        }
        /// <summary>
        /// With no checkout record there is nothing to check in automatically, so the document is
        /// treated as changed. The user then decides what to do with it.
        /// </summary>
        public override SupportedCloseOptions GetCloseOptions()
        {
            SupportedCloseOptions options = base.GetCloseOptions();
            if (checkOutInfo == null)
            {
                options.CheckInOnClose = false;
                options.HasChanges = true;
            }
            else
                options.CheckInOnClose = checkOutInfo.AutoCheckoutCheckIn;
            return options;
        }
        public override OPArtifact Refresh(RefreshFailureCallback callback)
        {
            return base.Refresh(callback);
        }
        #region Checkout
        // called internally, implemented for child classes.        
        internal override CheckOutArgs InitCheckOutArgs()
        {
            // Checking out again reuses the path and comment already in the record. The browser
            // path is suppressed because the local file already exists.
            CheckOutArgs args = base.InitCheckOutArgs();

            args.LocalFullPath = checkOutInfo.LocalPath;
            args.DontBrowserPath = true;
            args.Comment = checkOutInfo.Comment;

            return args;
        }
        /// <summary>
        /// The registry record is deleted before the base check-in runs. If the check-in throws,
        /// the record is already gone.
        /// </summary>
        protected override OPArtifact CheckIn(CheckinArgs args) 
        {
            checkOutInfo.Delete();
            return base.CheckIn(args);
        }
        /// <summary>
        /// Comment precedence goes from base default, to checkout comment, to the entry comment.
        /// For a versioned entry, a non-empty entry comment always wins over the checkout comment.
        /// </summary>
        protected override SaveAsVersionArgs InitNewVersionArgs()
        {
            SaveAsVersionArgs args = base.InitNewVersionArgs();

            if (checkOutInfo != null &&  !string.IsNullOrEmpty(checkOutInfo.Comment))
            {
                args.Comment = checkOutInfo.Comment;
            }

            if (this.State.IsVersioned && !string.IsNullOrEmpty(lfDoc.Comment))
            {
                args.Comment = lfDoc.Comment;
            }

            return args;
        }
        protected override EditCommentArgs InitEditVersionCommentArgs()
        {
            EditCommentArgs args = base.InitEditVersionCommentArgs();
            if (checkOutInfo != null &&  !string.IsNullOrEmpty(checkOutInfo.Comment))
            {
                args.Comment = checkOutInfo.Comment;
            }
            return args;
        }
        protected override OPArtifact EditVersionComment(EditCommentArgs args)
        {
            // The server comment is updated first. The registry copy is written only after that
            // call returns without throwing.
            OPArtifact artifact = base.EditVersionComment(args);
            if (checkOutInfo != null)
            {
                checkOutInfo.SaveComment(args.Comment);
            }
            return artifact;
        }
        protected override OPArtifact SaveAsNewVersion(SaveAsVersionArgs args, ImportVersionArgsCallback importCallback)
        {
            OPArtifact newArtifact = base.SaveAsNewVersion(args, importCallback);
            // A save that is not a check-in leaves the entry checked out. This keeps a plocked
            // document plocked across the new version.
            if (!args.IsCheckIn)
            {
                //for plocked doc, just do a temporary check out to keep it plocked when temporary unlock
                //presumably the latest version
                newArtifact.Proxy.Checkout();
            }
            return newArtifact;
        }
        /// <summary>
        /// As in CheckIn, the record is removed before the base operation runs.
        /// </summary>
        protected override OPArtifact UndoCheckout(UndoCheckoutArgs args)
        {
            checkOutInfo.Delete();
            return base.UndoCheckout(args);
        }
        protected override UndoCheckoutArgs InitUndoCheckoutArgs()
        {
            UndoCheckoutArgs args = base.InitUndoCheckoutArgs();
            // A local copy is reported only for a non-empty, rooted path that exists on disk.
            // Relative or stale registry paths are ignored.
            bool hasLocalCopy = checkOutInfo != null
                && !string.IsNullOrEmpty(checkOutInfo.LocalPath)
                && System.IO.Path.IsPathRooted(checkOutInfo.LocalPath)
                && LongFile.Exists(checkOutInfo.LocalPath);
            args.HasLocalCopy = hasLocalCopy;
            if (hasLocalCopy)
            {
                args.LocalCopy = checkOutInfo.LocalPath;
            }
            return args;
        }
        #endregion
        #region Metadata
        /// <summary>
        /// handles unversion-controled notification process
        /// sometimes private information hasn't been propagated to server yet, so we need to read the logic local copy instead
        /// </summary>
        /// <returns></returns>
        protected override CommonMetadataValue GetMetadataValue()
        {
            // Unversioned entries with a local metadata file return the cached copy. It may
            // contain values the server does not have yet.
            if (!State.IsVersioned && LocalMetadata.Exist)
            {
                //read from local file
                return LocalMetadata.Read();
            }
            return base.GetMetadataValue();
        }

        protected override bool MetadataFromLocal()
        {
            return !State.IsVersioned && LocalMetadata.Exist;
        }

        /// <summary>
        /// handles unversion-controled notification process
        /// sometimes we need to block metadata from propagating to server immediately, and instead save it locally.
        /// </summary>
        /// <param name="metadataValue"></param>
        protected override void SetMetadataValue(CommonMetadataValue metadataValue)
        {
            // Versioned entries always write metadata to the server. Any local cache is bypassed.
            if (State.IsVersioned) //we need to sync local metadata cache onto server even if the notification is turned on
            {
                base.SetMetadataValue(metadataValue);
                return;
            }

            //unversioned: commit if write back or pause notification
            if (checkOutInfo != null && checkOutInfo.AutoCheckoutCheckIn) 
            {
                base.SetMetadataValue(metadataValue);
                return;
            }

            //commit template if there exist 
            bool commitMetadata = metadataValue.Options != CommonMetadataOptions.None && this.Connector.RepositoryAdapter.IsWeb;

            if (commitMetadata)
            {
                base.SetMetadataValue(metadataValue);
            }
            else
            {
                LocalMetadata.Write(metadataValue);
            }
        }
        #endregion Metadata

        /// <summary>
        /// keepChanges: true checks in, false undoes the checkout, and null leaves the checkout as
        /// it is. Each server step swallows its own exception, so a failure never stops the later
        /// cleanup.
        /// </summary>
        public override void Dispose(bool disposeConnection, bool? keepChanges)
        {
            if (!this.persistent)
            {
                TempFileManager.Instance.DeleteFileIfInDeleteList(this.localCopy);
                TempFileManager.Instance.DeleteFileIfInDeleteList(this.localCopyText);
                TempFileManager.Instance.DeleteFileIfInDeleteList(this.localMetadata);
                if (this.Connector != null && this.Connector.Authenticated)
                {
                    // The plock is removed first so that a failed check-in or undo cannot leave
                    // the entry locked.
                    if (checkOutInfo != null && checkOutInfo.AutoCheckoutCheckIn)
                    {
                        // the unlock is the first priority, to keep the document as planned.
                        try
                        {
                            this.Proxy.RemovePLock(true);
                        }
                        catch (System.Exception ex)
                        {
                            // ignore it no matter what.
                            EventLogger.TraceDebug(ex);
                        }

                        // keep the changes.
                        // otherwise undo the checkout.
                        try
                        {
                            if (keepChanges.HasValue)
                            {
                                if (keepChanges.Value)
                                {
                                    this.Proxy.Checkin(new CommonNewVersionOptions());
                                }
                                else
                                {
                                    this.Proxy.UndoCheckout();
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // ignore it no matter what.
                            EventLogger.TraceDebug(ex);
                        }
                    }

                    // remove the temporary lock if necessary
                    try
                    {
                        this.Proxy.RemoveTempLock();
                    }
                    catch (System.Exception ex)
                    {
                        // ignore it no matter what.
                        EventLogger.TraceDebug(ex);
                    }

                    // always remove the document from entry cache.
                    if (lfDoc != null)
                    {
                        // dispose the database entry.
                        this.Connector.DisposeEntry(lfDoc.Id);
                    }

                    // if necessary, dispose the connection at last.
                    if (disposeConnection)
                    {
                        this.Connector.Dispose();
                        this.Connector = null;
                    }
                }
            }
            
            // This runs even for persistent artifacts or when no connector is authenticated. The
            // local file and registry record are always removed for automatic checkouts.
            if (checkOutInfo != null && checkOutInfo.AutoCheckoutCheckIn)
            {
                // delete the associated local file.
                TempFileManager.Instance.DeleteTempFile(checkOutInfo.LocalPath, true);

                // we should remove the CheckOutInformation from registry, as this method
                // should be only invoked when the user closes its associated local file.
                checkOutInfo.Delete();
            }
        }
    }
}
