// Stand-in for the ASP.NET web server (IIS): the part that lives in the application's domain. Each request
// goes to HttpRuntime.ProcessRequest through a SimpleWorkerRequest that carries its method, headers, body and
// response status. As ASP.NET on IIS does, the request's HttpContext is current again wherever an awaited
// task of the request resumes: Mono's System.Web has no synchronization context for that, so an async
// controller would lose HttpContext.Current (and with it MapPath and its views) after its first await.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace AspNetHost
{
    public class ApplicationRequestHost : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public ResponseData Process(RequestData request)
        {
            ListenerWorkerRequest workerRequest = new ListenerWorkerRequest(request);
            // Mono keeps HttpContext.Current in call context data that no captured execution context
            // carries on, so the request's code runs without flowing one: its awaits resume through
            // RequestSynchronizationContext alone.
            AsyncFlowControl flowControl = ExecutionContext.SuppressFlow();
            try
            {
                HttpRuntime.ProcessRequest(workerRequest);
                workerRequest.Completed.WaitOne();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(null);
                flowControl.Undo();
            }
            workerRequest.Response.Body = workerRequest.Body.ToArray();
            return workerRequest.Response;
        }
    }

    internal class ListenerWorkerRequest : SimpleWorkerRequest
    {
        private readonly RequestData _request;
        private EndOfSendNotification _endOfSendCallback;
        private object _endOfSendExtraData;

        public readonly ResponseData Response = new ResponseData();
        public readonly MemoryStream Body = new MemoryStream();
        public readonly ManualResetEvent Completed = new ManualResetEvent(false);

        public ListenerWorkerRequest(RequestData request)
            : base(request.Path.TrimStart('/'), request.Query, TextWriter.Null)
        {
            _request = request;
        }

        public override string GetHttpVerbName() { return _request.Method; }
        public override string GetHttpVersion() { return "HTTP/1.1"; }
        public override string GetRawUrl() { return _request.RawUrl; }
        public override string GetUriPath() { return HttpUtility.UrlDecode(_request.Path); }
        public override string GetFilePath() { return GetUriPath(); }
        public override string GetPathInfo() { return ""; }
        public override string GetQueryString() { return _request.Query; }
        public override string GetServerName() { return _request.Host; }
        public override string GetLocalAddress() { return _request.LocalAddress; }
        public override int GetLocalPort() { return _request.LocalPort; }
        public override string GetRemoteAddress() { return _request.RemoteAddress; }
        public override int GetRemotePort() { return _request.RemotePort; }

        public override string GetFilePathTranslated()
        {
            return Path.Combine(GetAppPathTranslated(), GetFilePath().TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }

        public override string GetKnownRequestHeader(int index)
        {
            return GetUnknownRequestHeader(GetKnownRequestHeaderName(index));
        }

        public override string GetUnknownRequestHeader(string name)
        {
            foreach (string[] header in _request.Headers)
            {
                if (header[0].Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return header[1];
                }
            }
            return null;
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            List<string[]> unknown = new List<string[]>();
            foreach (string[] header in _request.Headers)
            {
                if (GetKnownRequestHeaderIndex(header[0]) < 0)
                {
                    unknown.Add(header);
                }
            }
            return unknown.ToArray();
        }

        public override byte[] GetPreloadedEntityBody() { return _request.Body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int GetTotalEntityBodyLength() { return _request.Body.Length; }
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            Response.Status = statusCode;
            Response.Description = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            Response.Headers.Add(new[] { GetKnownResponseHeaderName(index), value });
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            Response.Headers.Add(new[] { name, value });
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            Body.Write(data, 0, length);
        }

        public override void SendResponseFromMemory(IntPtr data, int length)
        {
            byte[] bytes = new byte[length];
            System.Runtime.InteropServices.Marshal.Copy(data, bytes, 0, length);
            Body.Write(bytes, 0, length);
        }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (FileStream file = File.OpenRead(filename))
            {
                file.Seek(offset, SeekOrigin.Begin);
                byte[] bytes = new byte[length < 0 ? file.Length - offset : length];
                int read = file.Read(bytes, 0, bytes.Length);
                Body.Write(bytes, 0, read);
            }
        }

        public override void FlushResponse(bool finalFlush)
        {
        }

        /// <summary>
        /// HttpRuntime hands on the request's HttpContext here, on the thread that runs the request,
        /// just before the application's pipeline starts.
        /// </summary>
        public override void SetEndOfSendNotification(EndOfSendNotification callback, object extraData)
        {
            _endOfSendCallback = callback;
            _endOfSendExtraData = extraData;
            if (extraData is HttpContext context)
            {
                SynchronizationContext.SetSynchronizationContext(new RequestSynchronizationContext(context));
            }
        }

        public override void EndOfRequest()
        {
            _endOfSendCallback?.Invoke(this, _endOfSendExtraData);
            Completed.Set();
        }
    }

    /// <summary>
    /// Runs what an awaited task of the request posts back with the request's HttpContext current.
    /// </summary>
    internal class RequestSynchronizationContext : SynchronizationContext
    {
        private readonly HttpContext _context;

        public RequestSynchronizationContext(HttpContext context)
        {
            _context = context;
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            HttpContext previous = HttpContext.Current;
            HttpContext.Current = _context;
            try
            {
                d(state);
            }
            finally
            {
                HttpContext.Current = previous;
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            ThreadPool.UnsafeQueueUserWorkItem(_ =>
            {
                AsyncFlowControl flowControl = ExecutionContext.SuppressFlow();
                SynchronizationContext.SetSynchronizationContext(this);
                try
                {
                    Send(d, state);
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(null);
                    flowControl.Undo();
                }
            }, null);
        }
    }
}
