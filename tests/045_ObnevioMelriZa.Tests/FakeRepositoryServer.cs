using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Obnevio.MelriZa.Tests
{
    /// <summary>
    /// The repository server's side of the WOPI REST calls, on 127.0.0.1 and a free port: one
    /// document (entry 12) with its lock, plus an office server discovery document and a plain
    /// content URL for orphan files.
    /// </summary>
    internal sealed class FakeRepositoryServer : IDisposable
    {
        public const string RepositoryToken = "lf-token";
        public const int EntryId = 12;

        private readonly HttpListener _listener = new HttpListener();

        public int Port { get; }
        public string BaseUrl => "http://127.0.0.1:" + Port + "/";
        public byte[] Content = Encoding.UTF8.GetBytes("first version");
        public string CurrentLock = "";
        public int ItemVersion = 1;
        public string DiscoveryXml = "<wopi-discovery/>";
        public string UserInfo;
        public bool Deleted;
        public ConcurrentQueue<string> Calls { get; } = new ConcurrentQueue<string>();

        public FakeRepositoryServer()
        {
            // Port 0 lets the system pick a free port. The probe is stopped so HttpListener can
            // take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            // The serve loop runs on the pool and is not awaited. It ends when Dispose closes the
            // listener.
            Task.Run(ServeAsync);
        }

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContextAsync throws after Close, which stops the loop.
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context.Request, context.Response);
                }
                finally
                {
                    // Closing in finally sends a response even when Answer throws, so a client
                    // never waits for one.
                    context.Response.Close();
                }
            }
        }

        private void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath;
            string wopiOverride = request.Headers["X-WOPI-Override"];
            // A missing lock header compares as "", so it matches only an unlocked file.
            string lockId = request.Headers["X-WOPI-Lock"] ?? "";
            string oldLock = request.Headers["X-WOPI-OldLock"];
            // Missing headers leave trailing blanks, which are trimmed. For example, "POST
            // /+LF/wopi/Repo/files/12 LOCK B A" or "GET /+LF/wopi/Repo/files/12?version=0".
            Calls.Enqueue($"{request.HttpMethod} {request.Url.PathAndQuery} {wopiOverride} {lockId} {oldLock}".TrimEnd());

            if (path == "/hosting/Discovery.ashx")
            {
                Write(response, "text/xml", Encoding.UTF8.GetBytes(DiscoveryXml));
                return;
            }
            if (path == "/content/report.docx")
            {
                Write(response, "application/octet-stream", Content);
                return;
            }
            // Only the repository named Repo is served, either the file itself or its /contents.
            Match match = Regex.Match(path, @"^/\+LF/wopi/Repo/files/(\d+)(/contents)?$");
            if (!match.Success)
            {
                response.StatusCode = 400;
                return;
            }
            // The token is checked before the entry id, so a bad token gives 401 even for an
            // unknown entry.
            if (request.Headers["Authorization"] != "Bearer " + RepositoryToken)
            {
                Fail(response, 401, "9001");
                return;
            }
            if (int.Parse(match.Groups[1].Value) != EntryId)
            {
                Fail(response, 404, "9002");
                return;
            }

            bool contents = match.Groups[2].Success;
            if (request.HttpMethod == "GET" && !contents)
            {
                // Size and Version follow the current Content and ItemVersion. A null UserInfo is
                // written as JSON null.
                string json = "{\"BaseFileName\":\"report.docx\",\"FileExtension\":\"docx\",\"OwnerId\":\"admin\",\"Size\":" + Content.Length
                    + ",\"UserId\":\"jdoe\",\"Version\":\"" + ItemVersion + "\",\"UserFriendlyName\":\"J. Doe\",\"UserCanWrite\":true,\"UserCanRename\":true"
                    + ",\"LastModifiedTime\":\"2026-12-01T08:30:00Z\",\"UserInfo\":" + (UserInfo == null ? "null" : "\"" + UserInfo + "\"") + "}";
                Write(response, "application/json", Encoding.UTF8.GetBytes(json));
                return;
            }
            if (request.HttpMethod == "GET" && contents)
            {
                response.Headers["X-WOPI-ItemVersion"] = ItemVersion.ToString();
                Write(response, "application/octet-stream", Content);
                return;
            }

            // Any non-GET request to /contents is taken as PutFile, whatever its override header
            // says.
            switch (contents ? "PUT" : wopiOverride)
            {
                case "PUT":
                    if (CurrentLock != lockId)
                    {
                        Conflict(response);
                        return;
                    }
                    Content = ReadBody(request);
                    // The version grows only on a successful put. After the first put it goes from
                    // 1 to 2.
                    ItemVersion++;
                    response.Headers["X-WOPI-ItemVersion"] = ItemVersion.ToString();
                    return;
                case "LOCK":
                    // With an old lock the current lock must equal it (unlock and relock). Without
                    // one, locking succeeds on an unlocked file or with the same lock id.
                    if (oldLock != null ? CurrentLock != oldLock : (CurrentLock != "" && CurrentLock != lockId))
                    {
                        Conflict(response);
                        return;
                    }
                    CurrentLock = lockId;
                    return;
                case "GET_LOCK":
                    response.Headers["X-WOPI-Lock"] = CurrentLock;
                    return;
                case "PUT_USER_INFO":
                    UserInfo = Encoding.UTF8.GetString(ReadBody(request));
                    return;
                case "RENAME_FILE":
                case "DELETE":
                case "UNLOCK":
                case "REFRESH_LOCK":
                    // All four need the request's lock to equal the current one. A request without
                    // a lock works only on an unlocked file.
                    if (CurrentLock != lockId)
                    {
                        Conflict(response);
                        return;
                    }
                    if (wopiOverride == "UNLOCK")
                    {
                        CurrentLock = "";
                    }
                    if (wopiOverride == "DELETE")
                    {
                        Deleted = true;
                    }
                    if (wopiOverride == "RENAME_FILE")
                    {
                        Write(response, "application/json", Encoding.UTF8.GetBytes("{\"Name\":\"" + request.Headers["X-WOPI-RequestedName"] + "\"}"));
                    }
                    return;
                default:
                    response.StatusCode = 501;
                    return;
            }
        }

        /// <summary>
        /// A 409 always reports the lock currently held in X-WOPI-Lock.
        /// </summary>
        private void Conflict(HttpListenerResponse response)
        {
            response.Headers["X-WOPI-Lock"] = CurrentLock;
            Fail(response, 409, "9033");
        }

        private static void Fail(HttpListenerResponse response, int status, string errorCode)
        {
            response.StatusCode = status;
            response.Headers["X-LF-ErrorCode"] = errorCode;
        }

        private static byte[] ReadBody(HttpListenerRequest request)
        {
            using (var buffer = new System.IO.MemoryStream())
            {
                request.InputStream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }

        private static void Write(HttpListenerResponse response, string contentType, byte[] body)
        {
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }

    /// <summary>
    /// The web application's token handler as the tests need it: "tok" opens the repository
    /// document, "orphan-tok" the orphan file behind the server's content URL.
    /// </summary>
    internal sealed class TestWopiHost : IWopiHost
    {
        private readonly FakeRepositoryServer _server;

        public TestWopiHost(FakeRepositoryServer server)
        {
            _server = server;
        }

        public bool TryGetOrphanFileInfo(string accessToken, out OrphanFileInfo orphanFileInfo)
        {
            orphanFileInfo = accessToken != "orphan-tok" ? null : new OrphanFileInfo
            {
                FileName = "report.docx",
                FileSize = _server.Content.Length,
                ContentUrl = _server.BaseUrl + "content/report.docx",
                UserName = "guest",
                Extension = "docx",
            };
            return orphanFileInfo != null;
        }

        public bool TryGetRepositoryInfo(string accessToken, out string repositoryAccessToken, out RepositoryInfo repositoryInfo)
        {
            repositoryAccessToken = accessToken == "tok" ? FakeRepositoryServer.RepositoryToken : null;
            repositoryInfo = accessToken != "tok" ? null : new RepositoryInfo
            {
                Name = "Repo",
                DisplayName = "Main repository",
                ServerName = "127.0.0.1",
                Port = _server.Port,
                UseSSL = false,
            };
            return repositoryInfo != null;
        }
    }
}
