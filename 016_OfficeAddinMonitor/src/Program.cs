using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace OfficeAddinMonitor
{
    /// <summary>
    /// The monitor's start: answers JSON requests on http://127.0.0.1:{port}/OfficeAddinMonitor/{name},
    /// where {name} is a handler's Name and the POST body is the request's JSON object.
    /// Start: mono OfficeAddinMonitor.exe [port]
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Used when no port argument is given.
        /// </summary>
        public const int DefaultPort = 47811;

        public static void Main(string[] args)
        {
            // A first argument that is not an integer throws before anything listens.
            int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : DefaultPort;
            HttpListener listener = Start(port);
            Console.WriteLine("OfficeAddinMonitor listening on " + string.Join(" ", listener.Prefixes));
            Serve(listener);
        }

        public static HttpListener Start(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/OfficeAddinMonitor/");
            listener.Start();
            return listener;
        }

        /// <summary>
        /// Serves requests until the listener is closed, each on its own thread (a queueFiles request
        /// waits for the startImport of its operation). An unknown name answers 404, a failing
        /// handler 500 with its message.
        /// </summary>
        public static void Serve(HttpListener listener)
        {
            // Names match regardless of case. A handler whose Name repeats an earlier one replaces
            // it.
            var handlers = new Dictionary<string, IJsonHandler>(StringComparer.OrdinalIgnoreCase);
            foreach (IJsonHandler handler in new IJsonHandler[] { new StartImportHandler(), new QueueFilesHandler(), new ImportStatusHandler(), new SignalImportHandler() })
            {
                handlers[handler.Name] = handler;
            }
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Blocks until a request arrives. The HttpListenerException thrown once the
                    // listener is stopped or closed ends Serve; other exceptions propagate.
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                // context is declared inside the loop, so each thread gets its own. The threads
                // are background threads and do not keep the process alive after Main returns.
                new Thread(() => Answer(context, handlers)) { IsBackground = true }.Start();
            }
        }

        private static void Answer(HttpListenerContext context, Dictionary<string, IJsonHandler> handlers)
        {
            var serializer = new JavaScriptSerializer();
            string answer;
            try
            {
                // The last path segment, e.g. "queueFiles" from /OfficeAddinMonitor/queueFiles.
                // With a trailing slash the slash stays in the segment, and the lookup gives 404.
                string name = context.Request.Url.Segments[context.Request.Url.Segments.Length - 1];
                if (!handlers.TryGetValue(name, out IJsonHandler handler))
                {
                    // The status is set before the body is written, because the headers go out
                    // with the first write.
                    context.Response.StatusCode = 404;
                    answer = serializer.Serialize(new Dictionary<string, object> { { "error", "unknown request " + name } });
                }
                else
                {
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        // Read as UTF-8 whatever charset the request declares.
                        body = reader.ReadToEnd();
                    }
                    // A body that cannot be deserialized into a dictionary throws here and is
                    // answered 500.
                    answer = serializer.Serialize(handler.Process(serializer.Deserialize<Dictionary<string, object>>(body)));
                }
            }
            catch (Exception ex)
            {
                context.Response.StatusCode = 500;
                answer = serializer.Serialize(new Dictionary<string, object> { { "error", ex.Message } });
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json; charset=utf-8";
            // This is the byte count, not the character count: "é" is two UTF-8 bytes.
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
