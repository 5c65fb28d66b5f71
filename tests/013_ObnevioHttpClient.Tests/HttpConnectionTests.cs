using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Obnevio.HttpClient;
using Xunit;

namespace Obnevio.HttpClient.Tests
{
    public class HttpConnectionTests
    {
        /// <summary>
        /// Port 0 lets the system pick a free loopback port. The probe is stopped again so that the
        /// port can be bound by a test server, or left unbound on purpose.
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
        /// A WebDAV request goes out with its verb, path, headers and body; the 207 answer comes
        /// back with its status, headers and body.
        /// </summary>
        [Fact]
        public void SendRequest_CarriesVerbHeadersAndBody_AndReturnsMultiStatus()
        {
            int port = FreePort();
            using (HttpListener listener = new HttpListener())
            {
                // HttpListener prefixes must end with "/". The host matches the connection's
                // Server, so the request reaches this listener.
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                string seenMethod = null, seenPath = null, seenDepth = null, seenType = null, seenBody = null;
                // GetContext blocks until the request arrives, so the server runs on its own task.
                // The seen values are read only after server.Wait.
                Task server = Task.Run(() =>
                {
                    HttpListenerContext ctx = listener.GetContext();
                    seenMethod = ctx.Request.HttpMethod;
                    seenPath = ctx.Request.RawUrl;
                    seenDepth = ctx.Request.Headers["Depth"];
                    seenType = ctx.Request.ContentType;
                    using (StreamReader r = new StreamReader(ctx.Request.InputStream))
                        seenBody = r.ReadToEnd();
                    ctx.Response.StatusCode = 207;
                    ctx.Response.AddHeader("X-LF-ID", "42");
                    byte[] answer = Encoding.UTF8.GetBytes("<multistatus/>");
                    // Set before the body is written, so the response carries a Content-Length.
                    // "<multistatus/>" is 14 bytes in UTF-8, which the ContentLength check
                    // expects.
                    ctx.Response.ContentLength64 = answer.Length;
                    ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                    ctx.Response.Close();
                });

                using (HttpConnection connection = new HttpConnection { Server = "127.0.0.1", Port = port })
                using (HttpRequest request = connection.CreateRequest(new Uri("/lf/+LF/entry/7", UriKind.Relative)))
                {
                    request.Method = "PROPFIND";
                    request.ContentType = "text/xml; charset=utf-8";
                    request.Headers.Add("Depth", "0");
                    // Disposing the writer flushes the body into the request stream before
                    // SendRequest. The server reads the body to its end.
                    using (StreamWriter w = new StreamWriter(request.GetRequestStream()))
                        w.Write("<propfind/>");

                    using (HttpResponse response = request.SendRequest())
                    {
                        Assert.True(response.StatusCode == HttpStatus.MultiStatus);
                        Assert.True(response.StatusCode == 207);
                        // Asked for in lower case while sent as "X-LF-ID": the header lookup is
                        // expected to ignore case.
                        Assert.Equal("42", response.GetResponseHeader("x-lf-id"));
                        Assert.Null(response.GetResponseHeader("X-LF-ErrorCode"));
                        Assert.Equal(14, response.ContentLength);
                        using (StreamReader r = new StreamReader(response.GetResponseStream()))
                            Assert.Equal("<multistatus/>", r.ReadToEnd());
                    }
                }
                // The 5 s limit keeps a server that never got the request from hanging the test.
                server.Wait(5000);
                Assert.Equal("PROPFIND", seenMethod);
                Assert.Equal("/lf/+LF/entry/7", seenPath);
                Assert.Equal("0", seenDepth);
                Assert.StartsWith("text/xml", seenType);
                Assert.Equal("<propfind/>", seenBody);
            }
        }

        /// <summary>An error status is a response, not an exception: callers decode it.</summary>
        [Fact]
        public void SendRequest_ErrorStatus_IsReturnedWithItsHeaders()
        {
            int port = FreePort();
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                Task server = Task.Run(() =>
                {
                    HttpListenerContext ctx = listener.GetContext();
                    ctx.Response.StatusCode = 404;
                    ctx.Response.AddHeader("X-LF-ErrorCode", "9001");
                    ctx.Response.Close();
                });
                using (HttpConnection connection = new HttpConnection { Server = "127.0.0.1", Port = port })
                using (HttpRequest request = connection.CreateRequest("/lf/+LF/entry/99"))
                using (HttpResponse response = request.SendRequest())
                {
                    Assert.Equal(404, (int)response.StatusCode);
                    Assert.True(response.StatusCode == HttpStatusCode.NotFound);
                    Assert.Equal("9001", response.Headers["X-LF-ErrorCode"]);
                }
                server.Wait(5000);
            }
        }

        /// <summary>A server that cannot be reached gives an HttpException.</summary>
        [Fact]
        public void SendRequest_NoServer_ThrowsHttpException()
        {
            int port = FreePort();
            using (HttpConnection connection = new HttpConnection { Server = "127.0.0.1", Port = port })
            using (HttpRequest request = connection.CreateRequest("/lf/+LF/sess"))
            {
                // Nothing listens on the fresh port, so the connect fails. The lambda disposes the
                // response in case one is returned.
                Assert.Throws<HttpException>(() => request.SendRequest().Dispose());
            }
        }
    }
}
