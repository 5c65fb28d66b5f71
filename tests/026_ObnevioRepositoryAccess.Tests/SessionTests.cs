using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Obnevio.RepositoryAccess;
using Xunit;

namespace Obnevio.RepositoryAccess.Tests
{
    public class SessionTests
    {
        private const string Cr = "http://obnevio.com/namespaces/cr/";

        /// <summary>
        /// Binding to port 0 lets the system pick an unused loopback port; the listener is stopped
        /// again so the HttpListener in the test can bind that same port.
        /// </summary>
        private static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Sends one reply and closes it. The session's request blocks until Close, so every
        /// context taken from the listener must end here.
        /// </summary>
        private static void Answer(HttpListenerContext ctx, int status, string body, string token = null)
        {
            ctx.Response.StatusCode = status;
            // The session header has to be added before the body is written, because the headers
            // go out with the first write.
            if (token != null)
                ctx.Response.AddHeader("X-LF-Session", token);
            byte[] bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            // The length is the UTF-8 byte count, not the character count; a null body sends zero
            // bytes.
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        /// <summary>
        /// Log in and out: the login posts the repository and credentials, the session reads the
        /// answer, and later requests carry the token the server gave.
        /// </summary>
        [Fact]
        public void LogIn_ThenLogOut_SendsCredentialsAndThenTheToken()
        {
            int port = FreePort();
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                var seen = new List<string>();
                string loginBody = null, logoutToken = null;
                // The fake server takes exactly two requests in order, login then logout, so a
                // third request from the session would get no answer.
                Task server = Task.Run(() =>
                {
                    HttpListenerContext login = listener.GetContext();
                    seen.Add(login.Request.HttpMethod + " " + login.Request.RawUrl);
                    using (StreamReader r = new StreamReader(login.Request.InputStream))
                        loginBody = r.ReadToEnd();
                    // The login is answered 201 with "tok-1" in the session header; the logout is
                    // later checked to carry exactly that token.
                    Answer(login, 201,
                        "<LF:login xmlns:LF='" + Cr + "'><LF:sess><LF:sessid>17</LF:sessid><LF:username>alice</LF:username>" +
                        "<LF:sid>S-1-5-21-1-2-3-1001</LF:sid></LF:sess><LF:serverversionnumber>1202</LF:serverversionnumber>" +
                        "<LF:privileges>1</LF:privileges><LF:feature>field-table</LF:feature></LF:login>", "tok-1");
                    HttpListenerContext logout = listener.GetContext();
                    seen.Add(logout.Request.HttpMethod + " " + logout.Request.RawUrl);
                    logoutToken = logout.Request.Headers["X-LF-Session"];
                    Answer(logout, 204, null);
                });

                Session session = new Session();
                session.LogIn("alice", "secret", new RepositoryRegistration("127.0.0.1", "Repo1", port, port));
                Assert.True(session.IsAuthenticated);
                Assert.Equal(17, session.Id);
                Assert.Equal("alice", session.UserName);
                Assert.Equal("S-1-5-21-1-2-3-1001", session.LFUserIdentity.Value);
                Assert.Equal(1202, session.ServerVersionNumber);
                Assert.Contains("field-table", session.SupportedFeatures);
                Assert.True(session.HasAllPrivileges((Privileges)1));

                session.LogOut();
                Assert.False(session.IsAuthenticated);
                // The wait is bounded so a stuck server cannot hang the run. The lists and strings
                // the server task writes are read only after it.
                server.Wait(5000);

                Assert.Equal(new[] { "POST /lf/+LF/sess", "DELETE /lf/+LF/sess" }, seen);
                XmlDocument body = new XmlDocument();
                body.LoadXml(loginBody);
                XmlNamespaceManager ns = new XmlNamespaceManager(body.NameTable);
                ns.AddNamespace("LF", Cr);
                Assert.Equal("Repo1", body.SelectSingleNode("/LF:login/LF:repository", ns).InnerText);
                Assert.Equal("alice", body.SelectSingleNode("/LF:login/LF:username", ns).InnerText);
                Assert.Equal("tok-1", logoutToken);
            }
        }

        /// <summary>A refused login is the server's error, and the session stays logged out.</summary>
        [Fact]
        public void LogIn_Refused_ThrowsAccessDenied()
        {
            int port = FreePort();
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                Task server = Task.Run(() =>
                {
                    HttpListenerContext ctx = listener.GetContext();
                    // The error code goes in a header on an empty 403 body, so the session has
                    // only the status and the header to map to AccessDeniedException.
                    ctx.Response.AddHeader("X-LF-ErrorCode", "9013");
                    Answer(ctx, 403, null);
                });
                Session session = new Session();
                Assert.Throws<AccessDeniedException>(() => session.LogIn("bob", "wrong", new RepositoryRegistration("127.0.0.1", "Repo1", port, port)));
                Assert.False(session.IsAuthenticated);
                server.Wait(5000);
            }
        }
    }
}
