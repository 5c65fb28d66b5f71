/*
 * Builds and caches OPArtifact objects that tie a local Office file to its repository entry. For a
 * local path, FromLocalDoc first takes an artifact from the cache and otherwise works out
 * SharingInformation from one of these: document info in the file's folder, an "lf" WebDAV URL or
 * UNC path, an XML file beside the document, or the checked-out-document records in the registry.
 * It then matches the repository against the application's local adapters. FromURL uses
 * DownloadDocument, which shows a progress dialog, to fetch a repository document into a local
 * folder. The static ArtifactsStore is shared by all of these, and look-ups remove what they
 * return, so a cached artifact is handed out once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using System.Globalization;
using Microsoft.Win32;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.WebAccess.Monitor;
using Obnevio.OfficePlugin.UI;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Linq;
using Obnevio.OfficePlugin.Resource;
using Obnevio.RepositoryAccess;

namespace Obnevio.OfficePlugin.Common.DocModel
{
    /// <summary>
    /// A factory to create <see cref="OPArtifact"/> object
    /// </summary>
    public static class OPArtifactFactory
    {
        /// <summary>
        /// Keyed by local file path and compared case-insensitively, so "C:\A.docx" and "c:\a.docx"
        /// share one entry. FromLocalDoc and GetFromCache remove an entry when they return it,
        /// CacheArtifact adds or replaces one, and DisposeCachedArtifact empties the store.
        /// </summary>
        private static Dictionary<string, OPArtifact> ArtifactsStore =
            new Dictionary<string, OPArtifact>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Matches a positive integer in parentheses with no leading zero, such as "(2)" or "(15)",
        /// but not "(0)" or "(01)".
        /// </summary>
        private static readonly Regex regRepoName = new Regex(@"\([1-9]\d*\)");

        /// <summary>
        /// Creates an <see cref="OPArtifact"/> object from a local document path
        /// </summary>
        /// <param name="fullPath">The full path of a local file</param>
        /// <param name="readOnly">A value indicating if the document is opened read-only</param>
        /// <returns>An <see cref="OPArtifact"/> object</returns>
        internal static OPArtifact FromLocalDoc(string fullPath, bool readOnly)
        {
            // The lock covers only the cache look-up; the slower resolution below runs outside it.
            lock (ArtifactsStore)
            {
                // if we have the artifact in cache, we return it.
                if (!string.IsNullOrEmpty(fullPath))
                {
                    // Lowercasing does not change the match, because the dictionary already
                    // ignores case.
                    string key = fullPath.ToLowerInvariant();
                    if (ArtifactsStore.ContainsKey(key))
                    {
                        OPArtifact art = ArtifactsStore[key];
                        // Removing the entry before returning it means only one caller gets a
                        // cached artifact; a second open of the same path resolves it afresh.
                        ArtifactsStore.Remove(key);
                        art.Unpersistent();
                        return art;
                    }
                }
            }

            // Any exception while resolving is logged and shown to the user, and an offline
            // artifact is returned instead of the exception propagating.
            try
            {
                // the document can be a LF local document or a LF document resource.
                bool fromUNCPath = false;

                // fullPath has the precedence
                SharingInformation si = TryGetSharingInfoFromObnevioDocInfo(fullPath);
                // Writable document info found in the file's folder wins; the URI checks below run
                // only when that info is absent, unreadable or read-only.
                if (si != null)
                {
                    fromUNCPath = false;
                }
                else
                {

                    Uri uri;
                    // A relative path fails IsAbsoluteUri, and si then stays null and is passed to
                    // OPArtifact.Create as is; the same holds for schemes other than http, https
                    // and file.
                    if (Uri.TryCreate(fullPath, UriKind.RelativeOrAbsolute, out uri) && uri.IsAbsoluteUri)
                    {
                        #region HTTP uri
                        if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                        {
                            if (uri.Segments.Length > 2)
                            {
                                if (uri.Segments[1] == "lf/" &&
                                    App.Instance.SupportWebDAV)
                                {
                                    // The URL gives only a host and a path, so the default
                                    // repository and Windows login are set.
                                    si = new SharingInformation();
                                    si.Repository.ServerName = uri.Host;
                                    si.Repository.IsSecure = uri.Scheme == Uri.UriSchemeHttps;
                                    si.Repository.UseDefaultRepository = true;
                                    si.Repository.UseWindows = true;
                                    // LocalPath starts with "/lf/", and dropping its first three
                                    // characters "/lf" leaves the repository path:
                                    // "/lf/Repo/Doc.docx" becomes "/Repo/Doc.docx" and then
                                    // "\Repo\Doc.docx".
                                    string absolutePath = uri.LocalPath.Substring(3);
                                    si.EntryPath = absolutePath.Replace('/', '\\');
                                    fromUNCPath = true;
                                }
                            }
                        }
                        #endregion
                        #region FILE uri
                        else if (uri.Scheme == Uri.UriSchemeFile)
                        {
                            // core web access
                            if (App.Instance.SupportWebDAV && Uri.TryCreate(ResolvePath(fullPath), UriKind.RelativeOrAbsolute, out uri) && uri.IsUnc)
                            {
                                // ResolvePath has already turned a mapped drive into a lowercase
                                // UNC path, so uri here may differ from the URI parsed from
                                // fullPath.
                                string absolutePath = string.Empty;
                                if (uri.Segments.Length > 2)
                                {
                                    // A share named "lf" directly: \\server\lf\Repo\Doc.docx has
                                    // AbsolutePath "/lf/Repo/Doc.docx", and Substring(3) leaves
                                    // "/Repo/Doc.docx".
                                    if (uri.Segments[1] == "lf/")
                                    {
                                        absolutePath = uri.AbsolutePath.Substring(3);
                                        fromUNCPath = true;
                                    }
                                    else if (string.Compare("DavWWWRoot/", uri.Segments[1], true) == 0 && uri.Segments[2] == "lf/")
                                    {
                                        // The WebDAV root form: "/DavWWWRoot/lf" is fourteen
                                        // characters, so "/DavWWWRoot/lf/Repo/Doc.docx" becomes
                                        // "/Repo/Doc.docx". The folder name is compared ignoring
                                        // case because ResolvePath may have lowercased it.
                                        absolutePath = uri.AbsolutePath.Substring(14);
                                        fromUNCPath = true;
                                    }
                                }

                                if (fromUNCPath)
                                {
                                    si = new SharingInformation();
                                    si.Repository.ServerName = uri.Host;
                                    si.Repository.IsSecure = uri.Scheme == Uri.UriSchemeHttps;
                                    si.Repository.UseDefaultRepository = true;
                                    si.Repository.UseWindows = true;
                                    // AbsolutePath keeps percent escapes, so they are decoded
                                    // here: "/My%20Docs/A.docx" becomes "\My Docs\A.docx".
                                    si.EntryPath = Uri.UnescapeDataString(absolutePath).Replace('/', '\\');
                                    fromUNCPath = true;
                                }
                            }

                            // Reached for a plain local file, or for a UNC path that is not under
                            // an "lf" share.
                            if (!fromUNCPath)
                            {
                                // si is still null on this path, so a fresh object is created. The
                                // XML file beside the document fills it, or the registry does when
                                // that file is missing, unreadable or yields invalid information.
                                si = si ?? new SharingInformation();
                                if (!LoadFromLocal(fullPath, ref si))
                                {
                                    LoadFromReg(fullPath, ref si);
                                }

                                // Takes the full name, display name and cloud settings from the
                                // first local adapter that matches the repository found. Server
                                // names are compared ignoring case, and so is the part of each
                                // repository name before the first dot. For example, "Repo"
                                // matches an adapter named "repo.cloud".
                                foreach (IOPConnector c in App.Instance.GetLocalRepositoryAdapters())
                                {
                                    var repos = c.RepositoryAdapter;
                                    if (repos?.Name != null && string.Compare(repos.ServerName, si.Repository.ServerName, true) == 0 &&
                                        string.Compare(repos.Name.Split('.')[0], si.Repository.Name?.Split('.')[0], true) == 0)
                                    {
                                        si.Repository.Name = repos.Name;
                                        si.Repository.DisplayName = repos.DisplayName;
                                        si.Repository.IsCloud = repos.IsCloud;
                                        si.Repository.CloudAccountId = repos.CloudAccountId;
                                        break;
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                }

                // For UNC or WebDAV paths the real artifact is only cached under fullPath. The
                // caller gets an offline artifact with a pending SaveAs task instead.
                OPArtifact rst = OPArtifact.Create(si);
                if (fromUNCPath)
                {
                    CacheArtifact(fullPath, rst);
                    OPArtifact artifact = OPArtifact.CreateOfflineArtifact();
                    artifact.PendingObject.Type = ScheduleTaskType.SaveAs;
                    return artifact;
                }
                else
                {
                    // A document checked out or locked by someone else is still returned, but
                    // flagged with a pending CheckOutByOthers task.
                    if (rst.State.IsCheckOutByOthers)
                    {
                        rst.PendingObject.Type = ScheduleTaskType.CheckOutByOthers;
                    }
                    return rst;
                }

            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                LFMessageBoxUtil.ShowException(ex);
                return OPArtifact.CreateOfflineArtifact();
            }
        }

        /// <summary>
        /// Loads document info from the folder that holds the document. It returns null when that
        /// info is read-only or when loading throws, which sends FromLocalDoc on to its URI checks.
        /// Otherwise it copies the entry and repository fields; IsCheckedOut comes out true because
        /// only writable info reaches that point. The repository counts as cloud whenever a cloud
        /// account id is present.
        /// </summary>
        internal static SharingInformation TryGetSharingInfoFromObnevioDocInfo(string docFullPath)
        {
            try
            {
                #region read WAInfo
                ObnevioDocInfo info = ObnevioDocInfo.Load(Path.GetDirectoryName(docFullPath));
                #endregion

                if (info.ReadOnly)
                {
                    return null;
                }
                else
                {
                    return new SharingInformation
                    {
                        EntryPath = info.RepositoryPath,
                        EntryId = info.EntryId,
                        IsCheckedOut = !info.ReadOnly,
                        VersionComment = info.Comment,
                        LocalDocFullPath = docFullPath,
                        Repository =
                        {
                            Name = info.RepositoryId,
                            DisplayName = info.RepositoryDisplayName,
                            CloudAccountId = info.CloudAccountId,
                            IsCloud = !string.IsNullOrEmpty(info.CloudAccountId),
                            WAURL = info.OfficeIntegrationServiceUrl,
                            SharingKey = info.SharingKey,
                            ViewMode = info.ReadOnly,
                            ServerName = info.RepositoryServerName
                        }
                    };
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Takes an artifact out of the cache in the same take-once way as FromLocalDoc, and
        /// returns null for a null, empty or unknown path. The key is used as given; the store's
        /// comparer ignores case.
        /// </summary>
        internal static OPArtifact GetFromCache(string fullPath)
        {
            // if we have the artifact in cache, we return it.
            lock (ArtifactsStore)
            {
                if (!string.IsNullOrEmpty(fullPath) && ArtifactsStore.ContainsKey(fullPath))
                {
                    OPArtifact art = ArtifactsStore[fullPath];
                    ArtifactsStore.Remove(fullPath);
                    art.Unpersistent();
                    return art;
                }
            }

            return null;
        }

        /// <summary>
        /// Disposes every non-null cached artifact and then empties the store; entries already
        /// taken by the look-ups are not touched.
        /// </summary>
        internal static void DisposeCachedArtifact()
        {
            foreach (KeyValuePair<string, OPArtifact> kvp in ArtifactsStore)
            {
                if (kvp.Value != null)
                {
                    kvp.Value.Dispose(true, false);
                }
            }
            ArtifactsStore.Clear();
        }

        /// <summary>
        /// Cache an artifact
        /// </summary>
        /// <param name="fullPath">The full path of local file</param>
        /// <param name="artifact">An <see cref="OPArtifact"/> object</param>
        public static void CacheArtifact(string fullPath, OPArtifact artifact)
        {
            // The indexer adds or replaces, so caching a second artifact for the same path, in any
            // letter case, replaces the earlier one.
            ArtifactsStore[fullPath] = artifact;
        }

        /// <summary>
        /// Opens the repository document that a Web Access link names: it is downloaded into its
        /// own sub-folder of the add-ins' local folder and its artifact cached for that path, where
        /// the add-in's next look-up (FromLocalDoc) finds it. The local path, or null when the
        /// document's file type is not one that supportedFilter (the application's open filter)
        /// lists or the download gave no file.
        /// </summary>
        public static string FromURL(IWin32Window owner, WebServiceArguments args, string supportedFilter)
        {
            SharingInformation si = new SharingInformation();
            si.Repository.WAURL = args.Url;
            si.Repository.Name = args.Repository;
            si.Repository.SharingKey = args.SharingKey;
            si.EntryId = args.EntryId;
            OPArtifact artifact = OPArtifact.Create(si);
            // Without a connector nothing is downloaded.
            if (artifact.Connector == null)
                return null;
            string fileName = artifact.GetLocalFileName();
            // The filter is split on '|' and must hold the extension as a whole "*.ext" item. With
            // "Word|*.docx|Old|*.doc", the file "Plan.docx" passes because "*.docx" is present,
            // while an item written "*.doc;*.docx" matches neither. An empty filter allows any
            // type.
            if (!string.IsNullOrEmpty(supportedFilter) && !supportedFilter.ToLowerInvariant().Split('|')
                    .Contains("*" + Path.GetExtension(fileName).ToLowerInvariant()))
                return null;
            // The sub-folder name is built from the document's name and id, with characters that
            // are illegal in file names removed.
            string folder = IOUtil.RemoveIllegalFileNameChar(IOUtil.GetSubFolderName(artifact.GetLfDocName(), artifact.GetLfDocId()));
            string localFile = Path.Combine(IOUtil.OP_LocalApplicationDataPath, folder, fileName);
            // The download shows a cancellable progress dialog; an export error that was not
            // caused by a cancel is rethrown from here.
            DownloadDocument(owner, artifact.Connector, artifact.GetLfDocId(), localFile, true);
            // When the export threw after a cancel, DownloadDocument deleted the file, so this
            // check returns null for that case.
            if (!LongFile.Exists(localFile))
                return null;
            artifact.Persistent(localFile);
            return localFile;
        }

        ///<summary>
        /// Download a document.
        ///</summary>
        ///<remarks>This method will display a progress dialog for the download operation.</remarks>
        ///<param name="conn">Connector to be used to perform the download operation</param>
        ///<param name="entryId"> Entry ID of document</param>
        ///<param name="localFile">Path of the local file to download document to.</param>
        ///<returns>Extension used to save the document.</returns>
        public static string DownloadDocument(IWin32Window hwnd, IOPConnector conn, int entryId, string localFile, bool supportCancel)
        {
            // The export, the cancel request and the progress polling all go through the connector
            // viewed as a ConnectorProxy.
            ConnectorProxy connProxy = conn as ConnectorProxy;
            // exc, reconnect, isCancelled and extension are captured by the dialog's delegates and
            // read after the dialog closes.
            Exception exc = null;

            bool reconnect = false;
            bool isCancelled = false;
            string extension = string.Empty;

            // in .netframework 3.5, Create new FileStream with FileMode.CreateNew does not work so well
            // so I have to create folder here
            string dir = LongPath.GetDirectoryName(localFile);
            // The target folder is made before the export writes the file into it.
            if (!LongDirectory.Exists(dir))
            {
                LongDirectory.CreateDirectory(dir);
            }

            // set the caption of the progress bar to include the document's name
            using (ProgressDialog dialog = new ProgressDialog(string.Format(Resource.Properties.Resources.RetrievingDocument, Path.GetFileNameWithoutExtension(localFile)), supportCancel ))
            {
                // Runs the export. An exception is stored rather than thrown and is handled after
                // the using block.
                dialog.OnWorkload = delegate(object arguments)
                {
                    try
                    {
                        // The proxy call returns the extension the document was saved with, and
                        // sets reconnect when the connection has to be re-established.
                        extension = (string)connProxy.ExecuteOperation("ExportEdoc", new object[] { entryId, localFile }, ref reconnect, true);
                    }
                    //Catch any exception that happens while exporting the document and report it to the user.
                    catch (Exception ex)
                    {
                        exc = ex;
                    }

                    return true;
                };

                // Cancel marks the download as cancelled and asks the proxy to stop.
                dialog.OnCancel = delegate
                {
                    isCancelled = true;
                    connProxy.Cancel();
                };
                //get the percentage of the document that has been retrieved.
                dialog.CountPercentage = delegate()
                {
                    // The dialog polls this value for its progress bar.
                    return connProxy.ProgressPercent;
                };
                // With no owner window the dialog is shown without a parent.
                if (hwnd == null)
                    dialog.ShowDialog();
                else
                    dialog.ShowDialog(hwnd);

            }

            // An export error after a user cancel is swallowed and the partial file deleted; any
            // other export error is rethrown to the caller.
            if (exc != null)
            {
                if (isCancelled)
                {
                    IOUtil.DeleteFile(localFile);
                }
                else
                {
                    throw exc;
                }
            }

            // When the proxy asked for a reconnect and reconnecting succeeds, the whole download
            // is repeated with the same arguments. If reconnecting fails, the extension from this
            // attempt is returned, which may be empty.
            if (reconnect)
            {
                if (connProxy.Reconnect())
                {
                    return DownloadDocument(hwnd, connProxy, entryId, localFile, supportCancel);
                }
            }

            return extension;
        }

        /// <summary>
        /// Reads sharing information from an XML file next to the document. For "C:\D\Plan.docx" it
        /// uses "C:\D\Plan.docx.xml" when that exists and "C:\D\Plan.xml" otherwise; if neither
        /// exists it returns false.
        /// </summary>
        private static bool LoadFromLocal(string fullPath, ref SharingInformation sharingInfo)
        {
            string dir = LongPath.GetDirectoryName(fullPath);
            string file = Path.GetFileName(fullPath);
            string ext = ".xml";
            string wainfoPath = Path.Combine(dir, Path.GetFileNameWithoutExtension(file)) + ext;
            string wainfoPath_v1 = Path.Combine(dir, file) + ext;
            if (LongFile.Exists(wainfoPath_v1))
            {
                //try to use wainfo
                wainfoPath = wainfoPath_v1;
            }
            if (!LongFile.Exists(wainfoPath))
            {
                EventLogger.LogInformation("'{0}' not found.", wainfoPath);
                return false;
            }

            bool result = false;
            #region load wainfo
            try
            {
                using (var stream = LongFile.OpenRead(wainfoPath))
                using (XmlReader reader = XmlReader.Create(stream))
                {

                    // Only elements after the first "document" element are read, each matched by
                    // its lowercased local name. Other names are ignored, and a later element with
                    // the same name overwrites an earlier one.
                    if (reader.ReadToFollowing("document"))
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType != XmlNodeType.Element)
                            {
                                continue;
                            }

                            string text = reader.ReadString();
                            switch (reader.LocalName.ToLowerInvariant())
                            {
                                case "processid":
                                    // int.Parse throws on a non-numeric value. The catch below
                                    // logs it, and the method then returns false with sharingInfo
                                    // partly filled.
                                    sharingInfo.Repository.ProcessId = int.Parse(text, CultureInfo.InvariantCulture);
                                    break;
                                case "path":
                                    sharingInfo.EntryPath = text;
                                    break;
                                case "entryid":
                                    sharingInfo.EntryId = int.Parse(text, CultureInfo.InvariantCulture);
                                    break;
                                case "sharingkey":
                                    sharingInfo.Repository.SharingKey = text;
                                    break;
                                case "repository":
                                    sharingInfo.Repository.Name = text;
                                    break;
                                case "waurl":
                                    sharingInfo.Repository.WAURL = text;
                                    break;
                                case "viewmode":
                                    // viewmode counts as true for "1", "T" or "true" in any case;
                                    // any other value leaves ViewMode unchanged.
                                    if (string.Compare("1", text, true) == 0 ||
                                    string.Compare("T", text, true) == 0 ||
                                    string.Compare("true", text, true) == 0)
                                    {
                                        sharingInfo.Repository.ViewMode = true;
                                    }
                                    break;
                            }
                        }
                    }

                }

                result = true;
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            #endregion

            // Only a parse without errors that yields valid sharing information counts. The
            // document is then queued with TempFileManager for deletion and the XML file is
            // deleted, so the same XML is read only once.
            if (result == true && sharingInfo.IsValid())
            {
                TempFileManager.Instance.AddToDeleteList(fullPath, true);
                IOUtil.DeleteFile(wainfoPath);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Searches the checked-out-document records under the current user's profile key, whose
        /// sub-keys are named "Checked Out Documents_" plus a repository name. The first child
        /// whose Path equals filePath, ignoring case, fills sharingInfo. A missing profile key or
        /// no match leaves sharingInfo unchanged.
        /// </summary>
        private static void LoadFromReg(string filePath, ref SharingInformation sharingInfo)
        {
            using (RegistryKey profileKey = Registry.CurrentUser.OpenSubKey("Software\\Obnevio\\Client8\\Profile"))
            {
                if (profileKey == null)
                {
                    return;
                }

                foreach (string subKeyName in profileKey.GetSubKeyNames())
                {
                    if (subKeyName.StartsWith("Checked Out Documents_"))
                    {
                        // For "Checked Out Documents_Main" the repository name is "Main".
                        string repositoryName = subKeyName.Substring("Checked Out Documents_".Length);

                        using (RegistryKey node = profileKey.OpenSubKey(subKeyName))
                        {
                            foreach (string childSubKeyName in node.GetSubKeyNames())
                            {
                                using (RegistryKey child = node.OpenSubKey(childSubKeyName, true))
                                {
                                    if (string.Equals((string)child.GetValue("Path"), filePath, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        sharingInfo.Repository.ServerName = (string)child.GetValue("Server");
                                        // A missing Port reads as "0"; ProcessId and WAUrl default
                                        // to 0 and an empty string.
                                        sharingInfo.Repository.Port = Convert.ToInt32(child.GetValue("Port", "0"));
                                        sharingInfo.Repository.Name = repositoryName;
                                        sharingInfo.Repository.ProcessId = (int)child.GetValue("ProcessId", 0);
                                        sharingInfo.EntryPath = (string)child.GetValue("LFPath");
                                        sharingInfo.Repository.WAURL = (string)child.GetValue("WAUrl", "");
                                        // A Web Access URL with no query string gets the
                                        // repository appended; for repository "Main", "?repo=Main"
                                        // is added.
                                        if (!string.IsNullOrEmpty(sharingInfo.Repository.WAURL) && !sharingInfo.Repository.WAURL.Contains('?'))
                                        {
                                            sharingInfo.Repository.WAURL = string.Format("{0}?repo={1}", sharingInfo.Repository.WAURL, sharingInfo.Repository.Name);
                                        }
                                        // Saved login settings are loaded first and then adjusted.
                                        // With Windows login, a recorded user that differs from
                                        // the current Windows user, ignoring case, turns auto
                                        // login and Windows login off. Without it, a recorded user
                                        // that differs from the saved default user turns auto
                                        // login off. In both cases the recorded user becomes the
                                        // default user and the saved password is cleared.
                                        sharingInfo.Repository.LoadLogInfo();
                                        string userName = (string)child.GetValue("UserName");
                                        if (sharingInfo.Repository.UseWindows)
                                        {
                                            System.Security.Principal.WindowsIdentity user = System.Security.Principal.WindowsIdentity.GetCurrent();
                                            if (user == null || !string.Equals(user.Name, userName, StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                sharingInfo.Repository.AutoLogin = false;
                                                sharingInfo.Repository.UseWindows = false;
                                                sharingInfo.Repository.DefaultUserName = userName;
                                                sharingInfo.Repository.EncryptedPassword = string.Empty;
                                            }
                                        }
                                        else
                                        {
                                            if (!string.Equals(sharingInfo.Repository.DefaultUserName, userName, StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                sharingInfo.Repository.AutoLogin = false;
                                                sharingInfo.Repository.DefaultUserName = userName;
                                                sharingInfo.Repository.EncryptedPassword = string.Empty;
                                            }
                                        }
                                        // The record's ProcessId is reset to 0, which is why the
                                        // child key was opened writable, and the search stops at
                                        // this first match.
                                        child.SetValue("ProcessId", 0);
                                        return;
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Turns a path on a mapped drive into its UNC form, in lowercase. On any failure the input
        /// is returned unchanged, in its original case.
        /// </summary>
        private static string ResolvePath(string fullPath)
        {
            try
            {
                MappedDriveResolver resolver = new MappedDriveResolver();
                return resolver.ResolveToUNC(fullPath).ToLowerInvariant();
            }
            catch
            {
                return fullPath;
            }
        }
    }
}
