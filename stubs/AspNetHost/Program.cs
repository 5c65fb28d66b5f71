// Stand-in for the ASP.NET web server (IIS; Mono's xsp4 does not start on Mono 6.8 because Mono.Security
// no longer has its TLS types). It serves one ASP.NET application folder on 127.0.0.1: an HttpListener
// takes each request and hands it to the application's own domain (ApplicationHost), where HttpRuntime
// processes it. Start from the repository root:
//   mono stubs/AspNetHost/bin/Debug/AspNetHost.exe --port 80 --root 047_ObnevioOfficeAppsAPI
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web.Hosting;

namespace AspNetHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 80;
            string root = ".";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
                else if (args[i] == "--root")
                {
                    root = args[i + 1];
                }
            }
            string physicalPath = Path.GetFullPath(root);

            // ApplicationHost loads the host's assembly in the application's domain, which probes bin/.
            string hostAssembly = typeof(Program).Assembly.Location;
            Directory.CreateDirectory(Path.Combine(physicalPath, "bin"));
            File.Copy(hostAssembly, Path.Combine(physicalPath, "bin", Path.GetFileName(hostAssembly)), true);
            ApplicationRequestHost host = (ApplicationRequestHost)ApplicationHost.CreateApplicationHost(typeof(ApplicationRequestHost), "/", physicalPath);

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Serving " + physicalPath + " on http://127.0.0.1:" + port + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(host, context));
            }
        }

        private static void Serve(ApplicationRequestHost host, HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            try
            {
                RequestData data = new RequestData
                {
                    Method = request.HttpMethod,
                    RawUrl = request.RawUrl,
                    Path = request.Url.AbsolutePath,
                    Query = request.Url.Query.TrimStart('?'),
                    Host = request.Url.Host,
                    LocalAddress = request.LocalEndPoint.Address.ToString(),
                    LocalPort = request.LocalEndPoint.Port,
                    RemoteAddress = request.RemoteEndPoint.Address.ToString(),
                    RemotePort = request.RemoteEndPoint.Port,
                };
                foreach (string name in request.Headers.AllKeys)
                {
                    data.Headers.Add(new[] { name, request.Headers[name] });
                }
                using (MemoryStream body = new MemoryStream())
                {
                    request.InputStream.CopyTo(body);
                    data.Body = body.ToArray();
                }

                ResponseData result = host.Process(data);

                response.StatusCode = result.Status;
                response.StatusDescription = result.Description.Replace('\r', ' ').Replace('\n', ' ');
                foreach (string[] header in result.Headers)
                {
                    if (header[0].Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        response.ContentType = header[1];
                    }
                    else if (!header[0].Equals("Content-Length", StringComparison.OrdinalIgnoreCase)
                        && !header[0].Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase)
                        && !header[0].Equals("Connection", StringComparison.OrdinalIgnoreCase)
                        && !header[0].Equals("Keep-Alive", StringComparison.OrdinalIgnoreCase))
                    {
                        response.AppendHeader(header[0], header[1]);
                    }
                }
                response.ContentLength64 = result.Body.Length;
                response.OutputStream.Write(result.Body, 0, result.Body.Length);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                response.StatusCode = 500;
            }
            finally
            {
                response.Close();
            }
        }
    }

    [Serializable]
    public class RequestData
    {
        public string Method;
        public string RawUrl;
        public string Path;
        public string Query;
        public string Host;
        public string LocalAddress;
        public int LocalPort;
        public string RemoteAddress;
        public int RemotePort;
        public List<string[]> Headers = new List<string[]>();
        public byte[] Body;
    }

    [Serializable]
    public class ResponseData
    {
        public int Status = 200;
        public string Description = "OK";
        public List<string[]> Headers = new List<string[]>();
        public byte[] Body;
    }
}
