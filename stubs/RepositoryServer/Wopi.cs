// Stand-in for the repository server: its WOPI REST endpoints. A logged-in session asks for an
// access token ("POST /lf/+LF/wopi/getaccesstoken?tocid=&version=&ttl="); the WOPI host then
// calls "/+LF/wopi/{repository}/files/{id}[/contents|/ancestry]" with that token as a bearer
// token, the operation in X-WOPI-Override (LOCK, GET_LOCK, UNLOCK, REFRESH_LOCK, PUT,
// RENAME_FILE, DELETE, PUT_USER_INFO), and "DELETE .../accesstoken" to cancel the token. WOPI
// locks hold the entry against other sessions as repository locks do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace RepositoryServer
{
    public static class Wopi
    {
        private const int LockMinutes = 30;

        private class AccessToken
        {
            public Account Account;
            public int EntryId;
            public DateTime ExpiresUtc;
            public string UserInfo = "";
        }

        private static readonly Dictionary<string, AccessToken> Tokens = new Dictionary<string, AccessToken>();

        private static Store Store
        {
            get { return Program.Store; }
        }

        public static void GetAccessToken(Context c)
        {
            if (c.Method != "POST")
                throw new ServerError(405, ServerError.InvalidArgument);
            Entry entry = Program.ResolveEntryRef(c.Query["tocid"] ?? "");
            if (entry.Type == 3)
                entry = Program.ResolveEntryRef(entry.LinkTo.ToString(CultureInfo.InvariantCulture));
            long ttl = long.Parse(c.Query["ttl"] ?? "0", CultureInfo.InvariantCulture);
            string token = Convert.ToBase64String(Guid.NewGuid().ToByteArray().Concat(Guid.NewGuid().ToByteArray()).ToArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            Tokens[token] = new AccessToken
            {
                Account = c.Session.Account,
                EntryId = entry.Id,
                ExpiresUtc = DateTime.UtcNow.AddSeconds(ttl > 0 ? ttl : 36000),
            };
            c.ResponseHeaders["X-LF-ID"] = entry.Id.ToString(CultureInfo.InvariantCulture);
            c.Send(200, Encoding.ASCII.GetBytes(token), "text/plain");
        }

        /// <summary>"/+LF/wopi/..." after "wopi": "{repository}/files/{id}[/sub]" or "{repository}/accesstoken".</summary>
        public static void Handle(Context c, List<string> rest)
        {
            if (rest.Count < 2 || !string.Equals(rest[0], Program.RepositoryName, StringComparison.OrdinalIgnoreCase))
                throw new ServerError(404, ServerError.NotFound, "No such repository.");
            string authorization = c.Header("Authorization") ?? "";
            string tokenText = authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? authorization.Substring(7).Trim() : c.Query["access_token"];
            AccessToken token;
            if (tokenText == null || !Tokens.TryGetValue(tokenText, out token) || token.ExpiresUtc < DateTime.UtcNow)
                throw new ServerError(401, ServerError.AccessDenied, "Bad or expired access token.");
            if (rest[1] == "accesstoken" && c.Method == "DELETE")
            {
                Tokens.Remove(tokenText);
                c.Send(200);
                return;
            }
            if (rest[1] != "files" || rest.Count < 3)
                throw new ServerError(501, ServerError.InvalidArgument, "Not served: " + string.Join("/", rest));
            Entry entry = Program.ResolveEntryRef(rest[2]);
            if (entry.Type != 2)
                throw new ServerError(404, ServerError.NotFound, "Not a document.");
            string sub = rest.Count > 3 ? rest[3] : null;
            string operation = (c.Header("X-WOPI-Override") ?? "").ToUpperInvariant();
            c.ResponseHeaders["X-WOPI-ItemVersion"] = entry.ETag.ToString(CultureInfo.InvariantCulture);

            if (c.Method == "GET" && sub == null)
            {
                CheckFileInfo(c, entry, token);
                return;
            }
            if (c.Method == "GET" && sub == "contents")
            {
                int version = int.Parse(c.Query["version"] ?? "0", CultureInfo.InvariantCulture);
                string blob = version > 0 ? Entries.FindVersion(entry, version).Edoc : entry.Edoc;
                c.Send(200, blob == null ? new byte[0] : Store.ReadBlob(blob), "application/octet-stream");
                return;
            }
            if (c.Method == "GET" && sub == "ancestry")
            {
                List<string> names = new List<string>();
                for (Entry e = Store.Get(entry.ParentId); e != null && e.Id != 1; e = Store.Get(e.ParentId))
                    names.Insert(0, "{\"Name\":" + Json(e.Name) + "}");
                SendJson(c, "{\"AncestorsWithRootFirst\":[" + string.Join(",", names) + "]}");
                return;
            }
            if (c.Method != "POST")
                throw new ServerError(405, ServerError.InvalidArgument);

            string lockId = c.Header("X-WOPI-Lock") ?? "";
            TempLock held = Entries.LockOf(entry);
            string current = held == null ? null : held.WopiLock ?? "";
            bool lockedByOther = held != null && held.WopiLock != lockId
                || entry.PLockToken != null && entry.PLockSid != token.Account.Sid;
            switch (sub == "contents" ? "PUT" : operation)
            {
                case "LOCK":
                    string oldLock = c.Header("X-WOPI-OldLock");
                    if (!string.IsNullOrEmpty(oldLock))
                    {
                        if (held == null || held.WopiLock != oldLock)
                        {
                            Conflict(c, current);
                            return;
                        }
                        held.WopiLock = lockId;
                        held.ExpiresUtc = DateTime.UtcNow.AddMinutes(LockMinutes);
                        c.Send(200);
                        return;
                    }
                    if (lockedByOther)
                    {
                        Conflict(c, current);
                        return;
                    }
                    if (held == null)
                    {
                        Program.Locks.Add(new TempLock
                        {
                            Token = Guid.NewGuid(),
                            EntryId = entry.Id,
                            SessionToken = "wopi:" + lockId,
                            Sid = token.Account.Sid,
                            OwnerName = token.Account.Name,
                            Exclusive = true,
                            Extent = 0xFF,
                            WopiLock = lockId,
                            ExpiresUtc = DateTime.UtcNow.AddMinutes(LockMinutes),
                        });
                    }
                    else
                    {
                        held.ExpiresUtc = DateTime.UtcNow.AddMinutes(LockMinutes);
                    }
                    c.Send(200);
                    return;
                case "GET_LOCK":
                    c.ResponseHeaders["X-WOPI-Lock"] = current ?? "";
                    c.Send(200);
                    return;
                case "REFRESH_LOCK":
                case "UNLOCK":
                    if (held == null || held.WopiLock != lockId)
                    {
                        Conflict(c, current);
                        return;
                    }
                    if (operation == "UNLOCK")
                        Program.Locks.Remove(held);
                    else
                        held.ExpiresUtc = DateTime.UtcNow.AddMinutes(LockMinutes);
                    c.Send(200);
                    return;
                case "PUT":
                    // Without a lock only an empty file may be written (the WOPI rule for new files).
                    if (lockedByOther || (held == null && entry.EdocSize > 0))
                    {
                        Conflict(c, current);
                        return;
                    }
                    string old = entry.Edoc;
                    entry.Edoc = Store.WriteBlob(c.Body);
                    entry.EdocSize = c.Body.Length;
                    entry.EdocModifiedUtc = DateTime.UtcNow;
                    Store.DeleteBlob(old);
                    entry.ModifiedUtc = DateTime.UtcNow;
                    entry.ETag++;
                    Store.Save();
                    c.ResponseHeaders["X-WOPI-ItemVersion"] = entry.ETag.ToString(CultureInfo.InvariantCulture);
                    c.Send(200);
                    return;
                case "RENAME_FILE":
                    if (lockedByOther)
                    {
                        Conflict(c, current);
                        return;
                    }
                    string requested = c.Header("X-WOPI-RequestedName") ?? "";
                    try
                    {
                        requested = Encoding.UTF8.GetString(Convert.FromBase64String(requested));
                    }
                    catch (FormatException)
                    {
                    }
                    if (requested.Length == 0 || requested.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) >= 0)
                    {
                        c.ResponseHeaders["X-WOPI-InvalidFileNameError"] = "The name is not valid.";
                        c.Send(400);
                        return;
                    }
                    string name = string.IsNullOrEmpty(entry.Extension) ? requested : requested + "." + entry.Extension;
                    entry.Name = Store.FreeName(entry.ParentId, name, entry.Id);
                    entry.ModifiedUtc = DateTime.UtcNow;
                    entry.ETag++;
                    Store.Save();
                    string baseName = string.IsNullOrEmpty(entry.Extension) || !entry.Name.EndsWith("." + entry.Extension, StringComparison.Ordinal)
                        ? entry.Name : entry.Name.Substring(0, entry.Name.Length - entry.Extension.Length - 1);
                    SendJson(c, "{\"Name\":" + Json(baseName) + "}");
                    return;
                case "DELETE":
                    if (held != null || entry.PLockToken != null)
                    {
                        Conflict(c, current);
                        return;
                    }
                    Store.Remove(entry);
                    Store.Save();
                    c.Send(200);
                    return;
                case "PUT_USER_INFO":
                    token.UserInfo = Encoding.UTF8.GetString(c.Body);
                    c.Send(200);
                    return;
            }
            throw new ServerError(501, ServerError.InvalidArgument, "WOPI operation not served: " + operation);
        }

        private static void Conflict(Context c, string currentLock)
        {
            c.ResponseHeaders["X-WOPI-Lock"] = currentLock ?? "";
            c.ResponseHeaders["X-LF-ErrorCode"] = ServerError.Locked.ToString(CultureInfo.InvariantCulture);
            c.Send(409);
        }

        private static void CheckFileInfo(Context c, Entry entry, AccessToken token)
        {
            Account owner = Store.FindAccountBySid(entry.OwnerSid ?? "");
            Entry parent = Store.Get(entry.ParentId);
            string baseName = entry.Name;
            if (!string.IsNullOrEmpty(entry.Extension) && !baseName.EndsWith("." + entry.Extension, StringComparison.OrdinalIgnoreCase))
                baseName += "." + entry.Extension;
            StringBuilder json = new StringBuilder("{");
            json.Append("\"BaseFileName\":").Append(Json(baseName));
            json.Append(",\"FileExtension\":").Append(Json(string.IsNullOrEmpty(entry.Extension) ? "" : "." + entry.Extension));
            json.Append(",\"OwnerId\":").Append(Json(owner == null ? entry.CreatorName ?? "" : owner.Name));
            json.Append(",\"Size\":").Append(entry.EdocSize.ToString(CultureInfo.InvariantCulture));
            json.Append(",\"UserId\":").Append(Json(token.Account.Sid));
            json.Append(",\"UserFriendlyName\":").Append(Json(token.Account.Name));
            json.Append(",\"Version\":").Append(Json(entry.ETag.ToString(CultureInfo.InvariantCulture)));
            json.Append(",\"UserCanWrite\":true,\"UserCanRename\":true,\"SupportsLocks\":true,\"SupportsUpdate\":true,\"SupportsRename\":true");
            json.Append(",\"LastModifiedTime\":").Append(Json((entry.EdocModifiedUtc == DateTime.MinValue ? entry.ModifiedUtc : entry.EdocModifiedUtc).ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture)));
            json.Append(",\"BreadcrumbFolderName\":").Append(Json(parent == null || parent.Id == 1 ? Program.RepositoryName : parent.Name));
            json.Append(",\"UserInfo\":").Append(Json(token.UserInfo));
            json.Append("}");
            SendJson(c, json.ToString());
        }

        private static void SendJson(Context c, string json)
        {
            c.Send(200, Encoding.UTF8.GetBytes(json), "application/json; charset=utf-8");
        }

        private static string Json(string text)
        {
            StringBuilder sb = new StringBuilder("\"");
            foreach (char ch in text ?? "")
            {
                if (ch == '"' || ch == '\\')
                    sb.Append('\\').Append(ch);
                else if (ch < 0x20)
                    sb.AppendFormat(CultureInfo.InvariantCulture, "\\u{0:x4}", (int)ch);
                else
                    sb.Append(ch);
            }
            return sb.Append('"').ToString();
        }
    }
}
