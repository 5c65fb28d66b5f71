/*
 * Wraps one repository document opened in an Office host as an artifact whose concrete subtype is
 * chosen from the entry's lock and check-out state. The static Create overloads read the entry and
 * its security, may place a persistent lock and re-read, then copy the connector, entry, temp-file
 * paths and deletion settings from the previous artifact into the new one. Most user commands
 * follow one shape: build an args object, let a caller-supplied callback fill or veto it, then run
 * a virtual handler that subclasses override and that returns the artifact to use next, often a
 * freshly built one. Local copy, extracted-text and metadata paths are created lazily, beside the
 * document when its folder holds a web-access info file and in the temp area otherwise. Dispose
 * and Drop delete listed temp files, release temporary locks and close the connection, while
 * content uploads run under a progress dialog, with a password retry loop for PDFs.
 */
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Common.ComponentModel;
using Obnevio.OfficePlugin.Common.CustomProperty;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Resource.Error;
using Obnevio.OfficePlugin.Resource.Properties;
using Obnevio.OfficePlugin.WebAccess.Monitor;
using Obnevio.OfficePlugin.UI;
using Obnevio.WebAccess.ClientLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Connector;

namespace Obnevio.OfficePlugin.Common.DocModel
{
    /// <summary>
    /// This class is the interface to work with Obnevio. It supports most of the commands built in LF Office Ribbon Bar.
    /// </summary>
    public abstract class OPArtifact
    {
        /// <summary>
        /// Raised through OnMetadataCommitted after SaveNewDocument creates an entry; every factory
        /// in this class subscribes OfficePluginTaskProvider.MetadataCommitted, so artifacts built
        /// here pass commit arguments to that handler.
        /// </summary>
        public event CommitMetadataCallback MetadataCommitted;

        /// <summary>
        /// Gets the Obnevio entry ID of document.
        /// </summary>
        public int GetLfDocId()
        {
            // The constructor starts lfDoc as an empty CommonEntry, so an artifact that never went
            // through Create still has an entry to read.
            return lfDoc.Id;
        }

        /// <summary>
        /// Gets the Obnevio entry name of document.
        /// </summary>
        public string GetLfDocName()
        {
            return lfDoc.Name;
        }
        #region Get

        /// <summary>
        /// Creates an Artifact that works offline, indicating that it does not currently have an active Obnevio server connection.
        /// </summary>
        public static OPArtifact CreateOfflineArtifact()
        {
            // The offline artifact has no connector, entry binding or wrapper; it also serves as
            // the previous-artifact argument for fresh Create calls, where its unset temp paths
            // carry nothing over.
            OfflineArtifact result = new OfflineArtifact
            {
                State = OPArtifactStatus.CreateOfflineStatus()
            };
            result.MetadataCommitted += OfficePluginTaskProvider.MetadataCommitted;
            return result;
        }

        /// <summary>
        /// Invalid sharing info, or a repository with no connector, falls back to offline.
        /// Otherwise the connector is wrapped in a ConnectorProxy, the entry is fetched by path
        /// when EntryId is zero or negative and by id otherwise, the monitored flag is cleared, and
        /// the main Create runs with autoLock on and the sharing info passed along so its local
        /// path takes priority.
        /// </summary>
        public static OPArtifact Create(SharingInformation sharingInfo)
        {
            if (sharingInfo == null || sharingInfo.IsValid() == false)
                return CreateOfflineArtifact();

            IOPConnector conn = App.Instance.CreateConnector(sharingInfo.Repository);
            if (conn == null)
                return CreateOfflineArtifact();

            ConnectorProxy proxy = new ConnectorProxy(conn);
            CommonEntry entry;
            if (sharingInfo.EntryId <= 0)
                entry = proxy.GetEntry(sharingInfo.EntryPath);
            else
                entry = proxy.GetEntry(sharingInfo.EntryId);

            proxy.UnsetMonitoredFlag(entry.Id);
            return Create(proxy, entry, CreateOfflineArtifact(), true, sharingInfo);
        }

        /// <summary>
        /// Shorthand that starts from a blank offline artifact, so no temp paths or deletion
        /// settings carry over, and autoLock is on.
        /// </summary>
        public static OPArtifact Create(IOPConnector connector, int entryId)
        {
            return Create(connector, entryId, CreateOfflineArtifact());
        }

        /// <summary>
        /// Re-reads the entry by id and rebuilds with autoLock on; refresh, reload, metadata edits
        /// and new saves use this to swap in an up-to-date artifact that inherits the old one's
        /// temp files.
        /// </summary>
        public static OPArtifact Create(IOPConnector connector, int entryId, OPArtifact artifact)
        {
            CommonEntry entry = connector.GetEntry(entryId);
            return Create(connector, entry, artifact, true);
        }

        /// <summary>
        /// Same as the overload above, but lets the caller turn off the automatic persistent lock.
        /// </summary>
        public static OPArtifact Create(IOPConnector connector, int entryId, OPArtifact artifact, bool autoLock)
        {
            CommonEntry entry = connector.GetEntry(entryId);
            return Create(connector, entry, artifact, autoLock);
        }

        /// <summary>
        /// Central factory. A persistent lock with check-out details gives OwnedPlockedArtifact
        /// when the lock is this user's and ExclusivePlockedArtifact otherwise; a persistent lock
        /// without details, any ordinary lock or check-out, or an unlocked entry with autoLock off
        /// gives SharedArtifact. An unlocked entry with autoLock on is locked first and then
        /// rebuilt. Connector, entry, security, temp paths and state are attached afterwards for
        /// every subtype.
        /// </summary>
        public static OPArtifact Create(IOPConnector connector, CommonEntry entry, OPArtifact artifact, bool autoLock, SharingInformation sharingInfo = null)
        {
            OPArtifact doc;
            CommonEntrySecurity security = connector.GetEntrySecurity(entry.Id);
            bool isFromWebAccess;

            if (security.IsPlocked)
            {
                // A null result here sends the entry to the SharedArtifact branch below even
                // though it is persistently locked.
                CheckedOutInformation checkedOutInfo = GetCheckOutInfo(connector, entry, sharingInfo, artifact);
                if (checkedOutInfo != null)
                {
                    if (security.IsPlockByMe)
                    {
                        doc = new OwnedPlockedArtifact(checkedOutInfo);
                        // Loading the metadata file is best effort: a failure is only logged,
                        // metadataHolder stays unset, and LocalMetadata later builds a holder over
                        // a temp file instead.
                        try
                        {
                            doc.metadataHolder = new MetadataHolder(checkedOutInfo.MetadataXMLPath);
                        }
                        catch (Exception ex)
                        {
                            EventLogger.LogInformation("Failed to load MetadataXMLPath" + ex.Message);
                        }
                    }
                    else
                    {
                        doc = new ExclusivePlockedArtifact(checkedOutInfo);
                        // Same best-effort load as in the owned branch above.
                        try
                        {
                            doc.metadataHolder = new MetadataHolder(checkedOutInfo.MetadataXMLPath);
                        }
                        catch (Exception ex)
                        {
                            EventLogger.LogInformation("Failed to load MetadataXMLPath" + ex.Message);
                        }
                    }
                }
                else
                {
                    doc = new SharedArtifact();
                }
            }
            else if (security.IsLockedByMe || security.IsCheckOutByMe)
            {
                doc = new SharedArtifact();
            }
            else if (security.IsLocked || security.IsCheckout)
            {
                doc = new SharedArtifact();
            }
            else
            {
                if (autoLock)
                {
                    // A fresh wrapper over the security just read places the persistent lock
                    // before the rebuild.
                    OperationWrapper wrapper = new OperationWrapper(connector, entry.Id, security);
                    wrapper.AddPersistentLock("");
                    // The recursive call passes autoLock false, so the lock is attempted at most
                    // once per call; the second pass reads the entry security again and picks the
                    // subtype from that.
                    return Create(connector, entry, artifact, false, sharingInfo); // the security may be updated later
                }

                doc = new SharedArtifact();
            }

            doc.Connector = connector;
            doc._Security = security;
            doc.lfDoc = entry;
            // The new artifact reuses the previous one's extracted-text and metadata temp paths,
            // so files written for the old artifact stay reachable after a rebuild.
            doc.localCopyText = artifact.localCopyText;
            doc.localMetadata = artifact.localMetadata;
            // This wrapper is bound to the new entry id and security, so Proxy will not fall back
            // to its parameterless one.
            doc.wrapper = new OperationWrapper(connector, entry.Id, security);
            // Resolved after the other fields because it reads the previous artifact's paths and
            // also reports whether the copy came from web access, which the state calculation on
            // the next line needs.
            doc.localCopy = GetLocalDocFullPath(entry, artifact, out isFromWebAccess, sharingInfo);
            doc.State = OPArtifactStatus.GetState(connector, security, isFromWebAccess);
            // Deletion settings are copied only from a prior artifact that is not offline;
            // otherwise the new state keeps the values GetState produced.
            if (!(artifact is OfflineArtifact))
			{
                PassOldArtifactStateLocalCopyDeletionConfigsToNewArtifact(doc, artifact);
            }
            doc.MetadataCommitted += OfficePluginTaskProvider.MetadataCommitted;
            return doc;
        }

        /// <summary>
        /// Finds check-out details for a persistently locked entry. The local path comes from the
        /// sharing info first and then from the previous artifact; because LocalDocFullPath creates
        /// a temp path when its field is empty, that fallback is the previous artifact's existing
        /// or newly made path. With no path at all, or a folder without web-access info, the stored
        /// record for the entry is loaded.
        /// </summary>
        private static CheckedOutInformation GetCheckOutInfo(IOPConnector connector, CommonEntry entry, SharingInformation sharingInfo, OPArtifact artifact)
        {
            string localDocFullPath = sharingInfo?.LocalDocFullPath ?? artifact?.LocalDocFullPath ?? null;

            CheckedOutInformation checkedOutInfo;
            if (string.IsNullOrEmpty(localDocFullPath))
            {
                checkedOutInfo = CheckedOutInformation.Load(connector.RepositoryAdapter, entry.Id, entry.Name);
            }
            else
            {
                string localDocDirectoryPath = Path.GetDirectoryName(localDocFullPath);
                // A Obnevio info file in the document's folder means the copy came from web
                // access; check-out details then come from that file instead of the stored
                // check-out record.
                if (ObnevioDocInfo.Exists(localDocDirectoryPath))
                {
                    ObnevioDocInfo webAccessInfo = ObnevioDocInfo.Load(localDocDirectoryPath);
                    // Web-access copies yield details only when the server copy needs an explicit
                    // check-in or is versioned; otherwise null is returned and the caller treats
                    // the entry as shared. AutoCheckoutCheckIn is the inverse of
                    // RequiresExplicitUserCheckIn, so a versioned copy without that requirement
                    // gets automatic check-in.
                    if(webAccessInfo.RequiresExplicitUserCheckIn || webAccessInfo.IsVersioned)
                    {
                        checkedOutInfo = new CheckedOutInformation
                        {
                            AutoCheckoutCheckIn = !webAccessInfo.RequiresExplicitUserCheckIn,
                            Comment = webAccessInfo.Comment,
                            EntryID = entry.Id,
                            DocName = entry.Name,
                            Repository = connector.RepositoryAdapter,
                            LocalPath = localDocFullPath,
                            LFPath = entry.Path
                        };
                    }
                    else { checkedOutInfo = null; }
                }
                else
                {
                    checkedOutInfo = CheckedOutInformation.Load(connector.RepositoryAdapter, entry.Id, entry.Name);
                }
            }
            return checkedOutInfo;
        }

        /// <summary>
        /// Picks the local file path for the new artifact. A non-blank sharing path wins outright.
        /// Otherwise the previous artifact's folder decides: with web-access info, a different
        /// entry gets a sibling file named from its own name and extension while the same entry
        /// keeps the old path; without it, the previous artifact's local copy path is reused.
        /// </summary>
        private static string GetLocalDocFullPath(CommonEntry entry, OPArtifact artifact, out bool isFromWebAccess, SharingInformation sharingInfo = null)
        {
            string result;
            if (!string.IsNullOrWhiteSpace(sharingInfo?.LocalDocFullPath))
            {
                isFromWebAccess = ObnevioDocInfo.Exists(Path.GetDirectoryName(sharingInfo.LocalDocFullPath));
                return sharingInfo.LocalDocFullPath;
            }

            // Reading artifact.LocalDocFullPath here also fills artifact.localCopy with a temp
            // path when it was empty, so the non-web branch below returns that same path.
            isFromWebAccess = ObnevioDocInfo.Exists(Path.GetDirectoryName(artifact.LocalDocFullPath));
            if (isFromWebAccess)
            {
                if(entry.Id != artifact.lfDoc.Id)
                {
                    // Example: old path folder\a.docx, entry Name "b" and Extension ".docx";
                    // TrimStart drops the leading dot before one is added back, giving
                    // folder\b.docx rather than folder\b..docx.
                    result =Path.Combine(new FileInfo(artifact.LocalDocFullPath).Directory.FullName, entry.Name+"."+entry.Extension.TrimStart(new char[] {'.'}));
                }
                else
                {
                    result = artifact.LocalDocFullPath;
                }
            }
            else
            {
                result = artifact.localCopy;
            }

            return result;
        }

        /// <summary>
        /// Carries over only the two local-copy deletion flags; every other state value comes from
        /// OPArtifactStatus.GetState for the new entry.
        /// </summary>
        private static void PassOldArtifactStateLocalCopyDeletionConfigsToNewArtifact(OPArtifact newArtifact, OPArtifact oldArtifact)
        {
            newArtifact.State.ShouldDeleteLocalCopy = oldArtifact.State.ShouldDeleteLocalCopy;
            newArtifact.State.RetainParentFolderIfDeleteLocalCopy = oldArtifact.State.RetainParentFolderIfDeleteLocalCopy;
        }
        #endregion

        /// <summary>
        /// Subclasses supply the check-out info path; the entry and security start as empty objects
        /// so readers of lfDoc and _Security see objects before Create binds real ones.
        /// </summary>
        protected OPArtifact(string checkoutInfoLocalPath)
        {
            lfDoc = new CommonEntry();
            _Security = new CommonEntrySecurity();
            CheckoutInfoLocalPath = checkoutInfoLocalPath;
        }

        #region Properties
        /// <summary>
        /// Assigns a temp file path on first read and keeps it, so repeated reads return the same
        /// path; Create normally sets localCopy beforehand.
        /// </summary>
        public string LocalDocFullPath
        {
            get
            {
                if (String.IsNullOrEmpty(localCopy))
                {
                    localCopy = IOUtil.GetTempFilePath();
                }

                return localCopy;
            }
        }
        
        /// <summary>
        /// Extracted-text path, created on first use by GetTempFile, which places it next to the
        /// document for web-access copies.
        /// </summary>
        protected string LocalCopyText
        {
            get
            {
                if (String.IsNullOrEmpty(localCopyText))
                {
                    localCopyText = GetTempFile();
                }

                return localCopyText;
            }
        }

        /// <summary>
        /// Prefers the holder loaded from the check-out details in Create; otherwise it creates a
        /// metadata temp path if needed and caches a holder over it, so later reads share one
        /// holder.
        /// </summary>
        protected MetadataHolder LocalMetadata
        {
            get
            {
                if (metadataHolder != null)
                    return metadataHolder;

                if (String.IsNullOrEmpty(localMetadata))
                {
                    localMetadata = GetTempFile();
                }

                metadataHolder = new MetadataHolder(localMetadata);
                return metadataHolder;
            }
        }

        /// <summary>
        /// Falls back to a parameterless wrapper when Create never assigned one, as with offline
        /// artifacts, so callers such as RemoveAllLocks and Dispose always get an object.
        /// </summary>
        internal OperationWrapper Proxy
        {
            get
            {
                if (wrapper == null)
                    wrapper = new OperationWrapper();
                return wrapper;
            }
        }

        /// <summary>
        /// Created on first access and reused for the artifact's lifetime.
        /// </summary>
        public ScheduleTask PendingObject
        {
            get
            {
                if (pendingObject == null)
                    pendingObject = new ScheduleTask();
                return pendingObject;
            }
        }

        /// <summary>
        /// Returns the field when it is set; otherwise a new context over the current connector and
        /// entry is built on every read and not stored.
        /// </summary>
        public ICustomPropertyContext CustomPropertyContext
        {
            get
            {
                if (customPropertyContext == null)
                    return new ObnevioCustomPropertyContext(Connector, lfDoc);
                return customPropertyContext;
            }
        }

        public OPArtifactStatus State { get; protected set; }
        
        /// <summary>
        /// A null entry gives a random name; otherwise IOUtil derives the name from the entry's
        /// name and extension.
        /// </summary>
        public string GetLocalFileName()
        {
            // if no lf doc, return random local file name
            if (lfDoc == null) return Path.GetRandomFileName();
            return IOUtil.GetLocalFileName(lfDoc.Name, lfDoc.Extension);
        }
        #endregion

        #region SetDispose
        /// <summary>
        /// Caches the artifact under the given path; while persistent is true, Dispose returns at
        /// once and leaves temp files, locks and the connection alone. Drop does not check this
        /// flag.
        /// </summary>
        public void Persistent(string path)
        {
            // add to cache
            OPArtifactFactory.CacheArtifact(path, this);
            persistent = true;
        }

        /// <summary>
        /// Clears the flag so a later Dispose does its full cleanup; the factory cache is not
        /// touched here.
        /// </summary>
        public void Unpersistent()
        {
            persistent = false;
        }
        #endregion

        /// <summary>
        /// Offline artifacts have no connector and report an empty string; otherwise the
        /// connector's version string is returned.
        /// </summary>
        public string GetInformation()
        {
            if (Connector == null)
                return string.Empty;

            return Connector.GetConnectorInfo().ConnectorVersion;
        }

        /// <summary>
        /// Shared command pattern: build args from the current paths, let the callback fill them or
        /// veto, and on veto return this artifact unchanged. The virtual Save in this class also
        /// returns this, so only subclasses that override it act on the file.
        /// </summary>
        public OPArtifact Save(SaveArgsCallback dlg)
        {
            SaveArgs args = new SaveArgs()
            {
                LocalPath = LocalDocFullPath,
                TextLocalPath = LocalCopyText,
                ExtractText = IsExtractedText(Connector),
            };

            if (!dlg(args))
                return this;

            return Save(args);
        }

        /// <summary>
        /// The callback's result is not checked; the artifact is always rebuilt afterwards, online
        /// when bound to a positive entry id and offline otherwise.
        /// </summary>
        public OPArtifact EditMetadata(EditMetadataCallback dlg)
        {
            EditMetadataArgs args = new EditMetadataArgs(lfDoc, Connector, GetMetadataValue(), MetadataFromLocal());
            dlg(args);
            if (Connector != null && lfDoc != null && lfDoc.Id > 0)
            {
                /* Some meta changed in EditMetadataDlg affects the entry name shown in NavDlg,
                 * thus we need to request an update for current doc object to the newest values.
                 * Also need to sync the name attribute in LFDoc info to avoid NavDlg to disjoint
                 * the right doc object when updating its newest properties.
                 */
                return Create(Connector, lfDoc.Id, this);
            }
            else
            {
                return CreateOfflineArtifact();
            }
        }

        /// <summary>
        /// Delegates to the virtual setter, which throws NotSupported in this class, so only
        /// subclasses that override SetMetadataValue accept commits.
        /// </summary>
        public void CommitMetadata(CommonMetadataValue value)
        {
            SetMetadataValue(value);
        }

        /// <summary>
        /// Builds the save choices. Both versioned branches prefer SaveAsNewVersion; unversioned
        /// linked entries prefer SaveAsLinkGroup and unversioned unlinked ones prefer Overwrite.
        /// Default holds the index the preferred item received, or stays 0 when it was not allowed.
        /// Example: unversioned and linked, with Overwrite, new document and link group allowed but
        /// not new version: the list is Overwrite, SaveAsNewDocument, SaveAsLinkGroup, Discard and
        /// Default is 2.
        /// </summary>
        public SupportedOperationOptions GetOperationOptions(bool withDiscard = true)
        {
            if (lfDoc == null)
                return new SupportedOperationOptions();

            List<OperationType> operations = new List<OperationType>();
            int defaultSelection = 0;
            bool isVersion = lfDoc.IsVersioned;
            bool isLinked = lfDoc.LinkGroupId > 0;
            bool isPlockByMe = _Security.IsCheckOutByMe;

            if (isVersion)
            {
                if (isLinked)
                {
                    if (State.CanSaveAsNewVersion)
                    {
                        // Taking Count before Add records the index the item is about to occupy;
                        // here it is 0 because nothing precedes it.
                        defaultSelection = operations.Count;
                        operations.Add(OperationType.SaveAsNewVersion);
                    }
                    
                    if (State.CanSaveAsNewDocument)
                    {
                        operations.Add(OperationType.SaveAsNewDocument);
                    }

                    // Discard is added last when requested, so it never shifts the default index.
                    if (withDiscard)
                    {
                        operations.Add(OperationType.Discard);
                    }
                }
                else
                {
                    if (State.CanSaveAsNewVersion)
                    {
                        defaultSelection = operations.Count;
                        operations.Add(OperationType.SaveAsNewVersion);
                    }

                    if (State.CanSaveAsNewDocument)
                    {
                        operations.Add(OperationType.SaveAsNewDocument);
                    }

                    if (withDiscard)
                    {
                        operations.Add(OperationType.Discard);
                    }
                }
            }
            else
            {
                if (isLinked)
                {                    
                    if(State.CanOverwrite)
                        operations.Add(OperationType.Overwrite);

                    if (State.CanSaveAsNewVersion)
                    {
                        operations.Add(OperationType.SaveAsNewVersion);
                    }

                    if (State.CanSaveAsNewDocument)
                    {
                        operations.Add(OperationType.SaveAsNewDocument);
                    }

                    if (State.CanSaveAsLinkGroup)
                    {
                        defaultSelection = operations.Count;
                        operations.Add(OperationType.SaveAsLinkGroup);                        
                    }                    

                    if (withDiscard)
                    {
                        operations.Add(OperationType.Discard);
                    }
                }
                else
                {
                    if (State.CanOverwrite)
                    {
                        defaultSelection = operations.Count;
                        operations.Add(OperationType.Overwrite);
                    }

                    if (State.CanSaveAsNewVersion)
                    {
                        operations.Add(OperationType.SaveAsNewVersion);
                    }

                    if (State.CanSaveAsNewDocument)
                    {
                        operations.Add(OperationType.SaveAsNewDocument);
                    }

                    if (withDiscard)
                    {
                        operations.Add(OperationType.Discard);
                    }
                }
            }

            return new SupportedOperationOptions
            {
                AllOperations = operations.ToArray(),
                Default = defaultSelection
            };
        }

        /// <summary>
        /// Check-in choices never include Discard. For linked entries the link group option is
        /// preferred and new version is not offered; otherwise Overwrite is preferred.
        /// AlwaysSaveNewVersion mirrors whether the entry is versioned. Example: an unlinked entry
        /// where Overwrite is not allowed but new version and new document are gives
        /// SaveAsNewVersion, SaveAsNewDocument with Default 0.
        /// </summary>
        public virtual SupportedCheckinOptions GetCheckinOptions()
        {
            List<OperationType> operations = new List<OperationType>();
            int defaultSelection = 0;
            bool isVersion = lfDoc.IsVersioned;
            if (lfDoc.LinkGroupId > 0)
            {
                if (State.CanOverwrite)
                    operations.Add(OperationType.Overwrite);

                if (State.CanSaveAsNewDocument)
                {
                    operations.Add(OperationType.SaveAsNewDocument);
                }

                if (State.CanSaveAsLinkGroup)
                {
                    defaultSelection = operations.Count;
                    operations.Add(OperationType.SaveAsLinkGroup);
                }
            }
            else
            {
                if (State.CanOverwrite)
                {
                    defaultSelection = operations.Count;
                    operations.Add(OperationType.Overwrite);
                }
                    
                if (State.CanSaveAsNewVersion)
                {
                    operations.Add(OperationType.SaveAsNewVersion);
                }

                if (State.CanSaveAsNewDocument)
                {
                    operations.Add(OperationType.SaveAsNewDocument);
                }
            }

            return new SupportedCheckinOptions
            {
                AllOperations = operations.ToArray(),
                Default = defaultSelection,
                AlwaysSaveNewVersion = isVersion,
                FileName = lfDoc.Name,
            };
        }

        /// <summary>
        /// Virtual; this class returns a default-constructed options object.
        /// </summary>
        public virtual SupportedCloseOptions GetCloseOptions()
        {
            return new SupportedCloseOptions();
        }

        #region refresh
        /// <summary>
        /// Asks the server to refresh the entry and rebuilds from it with autoLock on. A failure is
        /// logged and reported through the callback and, like an unbound artifact, ends in an
        /// offline artifact.
        /// </summary>
        public virtual OPArtifact Refresh(RefreshFailureCallback callback)
        {
            try
            {
                if (Connector != null && lfDoc != null && lfDoc.Id > 0)
                {
                    Connector.RefreshEntry(lfDoc.Id);
                    return Create(Connector, lfDoc.Id, this);
                }
            }
            catch (Exception e)
            {
                EventLogger.TraceDebug(e);
                callback(new RefreshFailureArgs(e));
            }

            return CreateOfflineArtifact();
        }
        #endregion

        #region operations

        /// <summary>
        /// Acts only when a connector is present and authenticated; otherwise the call does
        /// nothing.
        /// </summary>
        public void RemoveAllLocks(bool checkIn)
        {
            if (Connector != null && Connector.Authenticated && Proxy != null)
            {
                Proxy.RemoveAllLocks(checkIn); 
            }
        }

        /// <summary>
        /// Listed temp files are deleted first; connection work happens only with an authenticated
        /// connector. keepChanges decides the check-out: true checks in, false undoes it, null
        /// leaves it; this step is skipped for persistently locked entries and when the connection
        /// is down. A persistent artifact skips everything.
        /// </summary>
        public virtual void Dispose(bool disposeConnection, bool? keepChanges)
        {
            if (persistent)
                return;
            
            TempFileManager.Instance.DeleteFileIfInDeleteList(localCopy);
            TempFileManager.Instance.DeleteFileIfInDeleteList(localCopyText);
            TempFileManager.Instance.DeleteFileIfInDeleteList(localMetadata);

            if (Connector != null)
            {
                if (Connector.Authenticated)
                {
                    if (Connector.IsConnectionAvailable() )
                    {
                        // Errors from check-in or undo are logged and swallowed so temp lock
                        // removal, entry disposal and the optional connection close still run.
                        try
                        {
                            if (!_Security.IsPlocked && keepChanges.HasValue)
                            {
                                if (keepChanges.Value)
                                {
                                    Proxy.Checkin(new CommonNewVersionOptions());
                                }
                                else
                                {
                                    Proxy.UndoCheckout();
                                }
                            }

                        }
                        catch(Exception e)
                        {
                            EventLogger.TraceDebug(e);
                        }

                        // The temp lock is removed after the check-in decision, then the entry is
                        // released on the connector before the connection may be closed.
                        TryRemoveTempLock();
                        if (lfDoc != null)
                            Connector.DisposeEntry(lfDoc.Id);

                        if (disposeConnection)
                        {
                            Connector.Dispose();
                            Connector = null;
                        }
                    }
                    else
                    {
                        // With the connection down, temp and persistent lock removal still goes
                        // through the proxy; keepCheckedOut is true only when keepChanges is
                        // explicitly true, so null behaves like false. The finally closes the
                        // connection even if removal throws, and that exception then propagates.
                        try
                        {
                            TryRemoveTempLock();
                            bool keepCheckedOut = keepChanges.HasValue && keepChanges.Value;
                            Proxy.RemovePLock(keepCheckedOut);
                        }
                        finally
                        {
                            if (disposeConnection)
                            {
                                Connector.Dispose();
                                Connector = null;
                            }
                        }
                    }
                }
            }
          
        }

        /// <summary>
        /// Unconditional teardown: unlike Dispose it ignores persistent and keepChanges, does no
        /// check-in or undo, and always disposes and clears a present connector.
        /// </summary>
        public void Drop()
        {
            TempFileManager.Instance.DeleteFileIfInDeleteList(localCopy);
            TempFileManager.Instance.DeleteFileIfInDeleteList(localCopyText);
            TempFileManager.Instance.DeleteFileIfInDeleteList(localMetadata);

            if (Connector != null)
            {
                TryRemoveTempLock();
                if (lfDoc != null)
                    Connector.DisposeEntry(lfDoc.Id);
                Connector.Dispose();
                Connector = null;
            }
        }

		/// <summary>
		/// Returns false instead of throwing so callers can go on with cleanup; the failure is only
		/// written to the debug trace.
		/// </summary>
		internal bool TryRemoveTempLock()
		{
			try
			{
                Proxy.RemoveTempLock();
                return true;
			} catch (Exception e)
			{
                EventLogger.TraceDebug(e);
                return false;
            }
		}

		/// <summary>
		/// Creates a new document in the repository.
		/// </summary>
		/// <param name="dlg">The callback that fills in the information required to create the document.</param>
		/// <returns>An artifact for the new document.</returns>
		public OPArtifact SaveNewDocument(NewDocArgsCallback dlg, ImportDocArgsCallback importCallback)
        {
            // A vetoed dialog returns an offline artifact when there is no connector or it is not
            // authenticated, and the current artifact otherwise.
            SaveAsDocumentArgs args = InitNewDocumentArgs();
            if (!dlg(args))
            {
                if ((Connector == null) || (Connector.Authenticated == false))
                {
                    return CreateOfflineArtifact();
                }
                else
                {
                    return this;
                }
            }

            return SaveNewDocument(args, importCallback);
        }

        public OPArtifact SaveAsLinkGroup(NewLinkGroupArgsCallback dlg, ImportDocArgsCallback importCallback)
        {
            // Same veto handling as SaveNewDocument; the handler in this class throws NotSupported
            // unless a subclass overrides it.
            SaveAsLinkGroupArgs args = InitNewLinkGroupArgs();
            if (!dlg(args))
            {
                if ((Connector == null) || (Connector.Authenticated == false))
                {
                    return CreateOfflineArtifact();
                }
                else
                {
                    return this;
                }
            }

            return SaveAsLinkGroup(args, importCallback);
        }

        public OPArtifact SaveAsNewVersion(NewVersionArgsCallback dlg, ImportVersionArgsCallback importCallback)
        {
            // Unlike the new-document path, a veto always keeps the current artifact whatever the
            // connection state. InitNewVersionArgs reads Connector, so a bound connector is
            // required.
            SaveAsVersionArgs args = InitNewVersionArgs();

            if (!dlg(args))
                return this;

            return SaveAsNewVersion(args, importCallback);
        }

        /// <summary>
        /// CheckOut, CheckIn, UndoCheckout and EditVersionComment share the build, veto and
        /// dispatch pattern; their handlers in this class throw NotSupported, except CheckIn, which
        /// returns this.
        /// </summary>
        public OPArtifact CheckOut(CheckOutArgsCallback dlg)
        {
            CheckOutArgs args = InitCheckOutArgs();
            if (!dlg(args))
                return this;

            return CheckOut(args);
        }

        public OPArtifact CheckIn(CheckInArgsCallback dlg)
        {
            CheckinArgs args = InitCheckInArgs();
            if (!dlg(args))
                return this;

            return CheckIn(args);
        }

        public OPArtifact UndoCheckout(UndoCheckOutArgsCallback dlg)
        {
            UndoCheckoutArgs args = InitUndoCheckoutArgs();
            if (!dlg(args))
                return this;

            return UndoCheckout(args);
        }

        public OPArtifact EditVersionComment(EditCommentCallback dlg)
        {
            EditCommentArgs args = InitEditVersionCommentArgs();
            if (!dlg(args))
                return this;

            return EditVersionComment(args);
        }

        /// <summary>
        /// The file is downloaded to the path the callback chose, then the artifact is rebuilt from
        /// the repository with autoLock on. Without a connector or entry, nothing happens after the
        /// dialog.
        /// </summary>
        public OPArtifact Reload(ReloadContentCallback dlg)
        {
            ReloadContentArgs args = new ReloadContentArgs();
            if (!dlg(args))
                return this;
            
            if (Connector == null || lfDoc == null)
                return this;

            OPArtifactFactory.DownloadDocument(null, Connector, lfDoc.Id, args.FilePath, false);

            return Create(Connector, lfDoc.Id, this);
        }

        /// <summary>
        /// With no subscribers the commit counts as successful; with several, the multicast
        /// delegate returns only the last handler's result. SaveNewDocument ignores the return
        /// value.
        /// </summary>
        protected virtual bool OnMetadataCommitted(CommitMetadataArgs args)
        {
            return MetadataCommitted == null ? true : MetadataCommitted(args);
        }

        /// <summary>
        /// Default for a dialog-approved save: nothing is written and the same artifact is
        /// returned.
        /// </summary>
        protected virtual OPArtifact Save(SaveArgs args)
        {
            return this;
        }

        /// <summary>
        /// Supplies the current document and extracted-text paths plus the metadata value;
        /// GetMetadataValue returns null in this class, so metadata only flows when a subclass
        /// overrides it.
        /// </summary>
        protected virtual SaveAsLinkGroupArgs InitNewLinkGroupArgs()
        {
            CommonMetadataValue value = GetMetadataValue();
            if (value != null)
            {
                value.Options = CommonMetadataOptions.MetadataDisabled;
                // lw version is using the session channel to post the document (so will have the metainfo specified in the docmodel)
                // mixed metadata sending with open channel may cause missing multivalue field, disable metadata sending for now
            }

            return new SaveAsLinkGroupArgs()
            {
                LocalPath = LocalDocFullPath,
                TextPath = LocalCopyText,
                MetadataValue = GetMetadataValue()
            };
        }
        
        /// <summary>
        /// The undo, check-out and check-in args start with only the connector set.
        /// </summary>
        protected virtual UndoCheckoutArgs InitUndoCheckoutArgs()
        {
            return new UndoCheckoutArgs() { Connector = Connector };
        }

        internal virtual CheckOutArgs InitCheckOutArgs()
        {
            return new CheckOutArgs() { Connector = Connector };
        }
        
        protected virtual CheckinArgs InitCheckInArgs()
        {
            return new CheckinArgs() { Connector = Connector };
        }

        /// <summary>
        /// Label editing is allowed only when the connector does not hide version labels and the
        /// security grants EditVersionLabel; text extraction follows IsExtractedText and the
        /// comment starts empty.
        /// </summary>
        protected virtual SaveAsVersionArgs InitNewVersionArgs()
        {
            bool hideVersionLabel = Connector.GetConnectorInfo().HideVersionLabel;
            return new SaveAsVersionArgs()
            {
                LocalPath = LocalDocFullPath,
                TextPath = LocalCopyText,
                ExtractText = IsExtractedText(Connector),
                CanEditLabel = !(hideVersionLabel) && _Security.HasRight(CommonEntryRights.EditVersionLabel),
                Comment = string.Empty
            };
        }

        /// <summary>
        /// Same paths as the link group args, with metadata sending marked disabled on the current
        /// value.
        /// </summary>
        protected virtual SaveAsDocumentArgs InitNewDocumentArgs()
        {
            CommonMetadataValue value = GetMetadataValue();
            if (value != null)
                 value.Options = CommonMetadataOptions.MetadataDisabled;
            // mixed metadata sending with open channel may cause missing multivalue field, disable metadata sending for now

            return new SaveAsDocumentArgs()
            {
                LocalPath = LocalDocFullPath,
                TextPath = LocalCopyText,
                MetadataValue = GetMetadataValue()
            };
        }

        protected virtual EditCommentArgs InitEditVersionCommentArgs()
        {
            return new EditCommentArgs();
        }
        #endregion

        #region internalhandler
        /// <summary>
        /// Creates the entry first, then commits metadata through the event, gives the import
        /// callback a custom property context for the new entry, uploads the content, checks in
        /// versioned entries and optionally signs. Upload, check-in and signing all need the id of
        /// the entry created first. The result is a rebuilt artifact for the new entry with
        /// autoLock on.
        /// </summary>
        protected virtual OPArtifact SaveNewDocument(SaveAsDocumentArgs args, ImportDocArgsCallback importCallback)
        {
            try
            {
                CommonEntry entry = args.Connection.CreateEntry(args.GetNewEntry(), args.GetCreateEntryOption(args.Connection.GetOptions()));

                CommitMetadataArgs commitMetadataArgs = new CommitMetadataArgs() { Connector = args.Connection, EntryId = entry.Id, Metadata = args.MetadataValue };
                OnMetadataCommitted(commitMetadataArgs);

                args.CustomPropertyContext = new ObnevioCustomPropertyContext(args.Connection, entry);
                importCallback(args);

                // args.Properties is read right after the import callback has run, when the upload
                // file is described.
                CommonElectFile efile = new CommonElectFile()
                {
                    Extension = args.Properties.Extension,
                    ElectFilePath = args.LocalPath,
                    TextPath = args.TextPath,
                    HasText = IsExtractedText(args.Connection)
                };

                HandleSaveToObnevio(args.Connection, entry.Id, efile, supportCancel: false);

                if (entry.IsVersioned) // version support only can happened when the document contains the content
                {
                    args.Connection.Checkin(entry.Id, new CommonNewVersionOptions());
                }

                // save the document digital signature 
                if (args.DocSig != null && !String.IsNullOrEmpty(args.DocSig.CertificateThumbprint))
                {
                    // Signing happens only when a certificate thumbprint was given: the server
                    // manifest is signed with that certificate, along with the image and comment,
                    // and the signature, public certificate and image are then sent for the
                    // document.
                    byte[] manifest = args.Connection.GetManifestData(entry.Id);
                    byte[] sig = CertificateUtility.SignManifestByCert(args.DocSig.CertificateThumbprint, manifest, args.DocSig.SigningImage, args.DocSig.Comment);
                    byte[] pubCertData = CertificateUtility.GetPublicCertificateByThumbprint(args.DocSig.CertificateThumbprint);
                    CommonDocSigArguments commonDocSigArguments = new CommonDocSigArguments()
                    {
                        Comment = args.DocSig.Comment,
                        DocumentId = entry.Id,
                        ManifestData = manifest,
                        PublicCertData = pubCertData,
                        SigData = sig,
                        SigningImage = args.DocSig.SigningImage,
                        SigningImageMimeType = args.DocSig.SigningImageMimeType
                    };
                    args.Connection.SignDocumentEx(commonDocSigArguments);
                }

                return Create(args.Connection, entry.Id, this);
            }
            catch
            {
                // On any failure, a connection that differs from this artifact's own is closed
                // before rethrowing, while the artifact's own connector stays open; an entry
                // created before the failure is not removed here.
                if (!object.ReferenceEquals(args.Connection, Connector))
                {
                    args.Connection.Dispose();
                }
                throw;
            }
        }

        protected virtual OPArtifact SaveAsLinkGroup(SaveAsLinkGroupArgs args, ImportDocArgsCallback callback)
        {
            throw ER.NewNotSupportedException();
        }

        protected virtual OPArtifact SaveAsNewVersion(SaveAsVersionArgs args, ImportVersionArgsCallback importCallback)
        {
            throw ER.NewNotSupportedException();
        }

        protected virtual OPArtifact CheckIn(CheckinArgs args)
        {
            return this;
        }
        protected virtual OPArtifact CheckOut(CheckOutArgs args)
        {
            throw ER.NewNotSupportedException();
        }

        protected virtual OPArtifact UndoCheckout(UndoCheckoutArgs args)
        {
            throw ER.NewNotSupportedException();
        }

        protected virtual OPArtifact EditVersionComment(EditCommentArgs args)
        {
            throw ER.NewNotSupportedException();
        }

        /// <summary>
        /// Virtual defaults: no metadata value and metadata not taken from a local file.
        /// </summary>
        protected virtual CommonMetadataValue GetMetadataValue()
        {
            return null;
        }

        protected virtual bool MetadataFromLocal()
        {
            return false;
        }

        protected virtual void SetMetadataValue(CommonMetadataValue metadataValue)
        {
            throw ER.NewNotSupportedException();
        }
        #endregion

        #region internalTools
        /// <summary>
        /// Joins with a backslash unless parent already ends in one: "a" plus "b" and "a\" plus "b"
        /// both give a\b. A leading separator on name is not checked.
        /// </summary>
        protected static string CombinePath(string parent, string name)
        {
            if (parent.EndsWith("\\"))
            {
                return parent + name;
            }
            else
            {
                return parent + "\\" + name;
            }

        }

        /// <summary>
        /// True when every bit of right is present. Example: effective 6 and right 2 gives 6 &amp;
        /// 2 = 2, true; right 3 gives 6 &amp; 3 = 2, not 3, false. A zero right always passes.
        /// </summary>
        protected static bool HasRight(CommonEntryRights effetiveRight, CommonEntryRights right)
        {
            return ((effetiveRight & right) == right);
        }

        /// <summary>
        /// Reading LocalDocFullPath may first create the document path. If its folder holds
        /// web-access info, the new file goes beside the document under a random name; otherwise a
        /// fresh temp path is returned.
        /// </summary>
        protected string GetTempFile()
        {
            string directoryPath = new FileInfo(LocalDocFullPath).Directory.FullName;
            if (ObnevioDocInfo.Exists(directoryPath))
            {
                return Path.Combine(directoryPath, Path.GetRandomFileName());
            }
            else
            {
                return IOUtil.GetTempFilePath();
            }
        }
        /// <summary>
        /// Public and mutable; Dispose and Drop set it to null after closing, and most methods
        /// treat null as offline.
        /// </summary>
        public IOPConnector Connector;
        public readonly string CheckoutInfoLocalPath;
        /// <summary>
        /// Repository entry this artifact represents; lfDoc.Id &gt; 0 is the test for being bound
        /// in EditMetadata and Refresh.
        /// </summary>
        protected CommonEntry lfDoc;
        /// <summary>
        /// Paths of the metadata file, local document copy and extracted text; all three go to
        /// TempFileManager on Dispose and Drop, and the metadata and text paths carry over into
        /// rebuilt artifacts.
        /// </summary>
        protected string localMetadata;
        protected string localCopy;
        protected string localCopyText;

        /// <summary>
        /// Security snapshot taken when the artifact was built; it changes only through a rebuild.
        /// </summary>
        protected CommonEntrySecurity _Security;
        protected OperationWrapper wrapper;
        protected MetadataHolder metadataHolder;

        protected bool persistent;

        protected ICustomPropertyContext customPropertyContext;
        protected ScheduleTask pendingObject;

        /// <summary>
        /// Extensions are lower-cased and checked with Contains, so ".PDF" and any extension
        /// containing those letters take the PDF path. Other files import through the proxy inside
        /// a modal progress dialog; the workload always reports success and stores any exception,
        /// which is rethrown after the dialog closes. The progress and cancel hooks use
        /// ConnectorProxy members, so conn is expected to be one.
        /// </summary>
        internal static void HandleSaveToObnevio(IOPConnector conn, int id, CommonElectFile efile, bool supportCancel)
        {
            if (efile.Extension != null && efile.Extension.ToLowerInvariant().Contains("pdf"))
            {
                HandlePDFSaveToObnevio(conn, id, efile, supportCancel);
                return;
            }

            ConnectorProxy connProxy = conn as ConnectorProxy;
            Exception exception = null;

            bool isCanceled = false;
            using (ProgressDialog dlg = new ProgressDialog(Obnevio.OfficePlugin.Resource.Properties.Resources.RES13501, supportCancel))
            {
                dlg.OnWorkload = delegate (object argument)
                {
                    try
                    {
                        connProxy.ImportEdoc(id, efile);
                    }
                    catch (Exception e)
                    {
                        exception = e;
                    }
                    return true;
                };

                dlg.OnCancel = delegate ()
                {
                    isCanceled = true;
                    connProxy.Cancel();
                };

                dlg.CountPercentage = delegate ()
                {
                    return (int)(connProxy.ProgressPercent);
                };
                dlg.ShowDialog();
            }

            // A cancelled upload that raised no exception returns normally; only a stored
            // exception becomes a cancel message or is rethrown.
            if (exception != null)
            {
                if (isCanceled)
                    throw new BogusException(Resource.Properties.Resources.Warning_Operation_Cancelled);
                else
                    throw exception;
            }
        }

        /// <summary>
        /// Imports a PDF with options taken from the connector settings and a password that starts
        /// empty and is replaced by the user's entry before each retry.
        /// </summary>
        internal static void HandlePDFSaveToObnevio(IOPConnector conn, int id, CommonElectFile efile, bool supportCancel)
        {
            ConnectorProxy connProxy = conn as ConnectorProxy;
            Exception exception = null;

            string password = String.Empty;

            bool isCanceled = false;
            int percent = 0;

            // Each pass re-runs the PDF import with the current password; a "Password needed" or
            // "Invalid password" failure asks for a password and loops, any other outcome leaves
            // the loop. Only a run with no exception and no cancel returns normally.
            while (true)
            {
                // Reset so a retry does not see the previous pass's error, cancel or progress.
                exception = null;
                percent = 0;
                isCanceled = false;

                using (ProgressDialog dlg = new ProgressDialog(Obnevio.OfficePlugin.Resource.Properties.Resources.RES13501, supportCancel))
                {
                    dlg.OnWorkload = delegate (object argument)
                    {
                        try
                        {
                            OPConnectorOptions options = connProxy.GetOptions();
                            CommonPDFImportOptions pdfOptions = new CommonPDFImportOptions()
                            {
                                Password = password,
                                ImportPDFPages = options.ImportPDFPages,
                                ImportPDFEdoc = options.KeepPDFFile,
                                ImportText = options.GenerateSearchableText,
                                ConvertPDFAnnots = options.ImportPreservePdfAnnotations,
                                IncludePDFAnnots = options.BurnPDFAnnotationsOnLFImage,
                                Monochrome = options.PdfImportMonochrome,
                                Resolution = options.PdfImportResolution
                            };

                            // The handler rethrows so import failures land in the catch below,
                            // where their messages drive the password retry.
                            Obnevio.OfficePlugin.Connector.LFSOWrapper.PDFImportExceptionHandler exceptionHandler = delegate (Exception importException, IOPConnector connector, int entryId, string pdffile, CommonPDFImportOptions importOptions)
                            {
                                throw importException;
                            };

                            // ImportPDF returning false is treated as a cancel.
                            isCanceled = !connProxy.ImportPDF(id, efile.ElectFilePath, pdfOptions, exceptionHandler);

                            if (efile.HasText && !options.ImportPDFPages)
                            {
                                // if pdf import pdf pages is true, then text extraction will happened by default
                                connProxy.TextEtraction(id, efile.ElectFilePath, efile.TextPath);
                            }
                        }
                        catch (Exception e)
                        {
                            exception = e;
                        }
                        return true;
                    };

                    dlg.OnCancel = delegate ()
                    {
                        isCanceled = true;
                        connProxy.Cancel();
                    };

                    dlg.CountPercentage = delegate ()
                    {
                        // Real progress is not read here; the bar cycles 0, 1, ... 99, then back
                        // to 0.
                        return percent++ % 100;
                    };
                    dlg.ShowDialog();
                }

                if (exception != null)
                {
                    // A cancel takes precedence over any error message and ends the method at once
                    // with the cancellation exception.
                    if (isCanceled)
                        throw new BogusException(Resource.Properties.Resources.Warning_Operation_Cancelled);
                    else if (string.Equals(exception.Message, "Password needed"))
                    {
                        // Show password input dialog and retry pdf import
                        using (var dialog = new UI.PDFPasswordDialog())
                        {
                            if (dialog.ShowDialog() == DialogResult.OK)
                            {
                                password = dialog.Password;
                                continue;
                            }
                            else
                            {
                                isCanceled = true;
                                break;
                            }
                        }
                    }
                    else if (string.Equals(exception.Message, "Invalid password"))
                    {
                        // On a wrong password the user first sees an error box, then the same
                        // prompt as for a missing password.
                        MessageBoxUtil.Show(Obnevio.OfficePlugin.Resource.Properties.Resources.PDFPasswordInvalide, Obnevio.OfficePlugin.Resource.Properties.Resources.RES13502, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // Show password input dialog and retry pdf import
                        using (var dialog = new UI.PDFPasswordDialog())
                        {
                            if (dialog.ShowDialog() == DialogResult.OK)
                            {
                                password = dialog.Password;
                                continue;
                            }
                            else
                            {
                                isCanceled = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                else if (!isCanceled) { return; }
                else { break; }
            }

            // Reached only by break: either the import was cancelled or the user dismissed the
            // password dialog (reported as a cancel), or a non-password error occurred and is rethrown.
            if (isCanceled)
                throw new BogusException(Resource.Properties.Resources.Warning_Operation_Cancelled);
            else
                throw exception;
        }

        /// <summary>
        /// Text extraction needs a connector, the ExtractOfficeDocumentText feature right and the
        /// matching connector option; any missing one yields false.
        /// </summary>
        internal static bool IsExtractedText(IOPConnector conn)
        {
            if (conn == null)
                return false;

            if (conn.HasFeatureRight(CommonFeatureRights.ExtractOfficeDocumentText) == false)
                return false;

            return conn.GetOptions().ExtractOfficeDocumentText;
        }
    }
    #endregion
}
