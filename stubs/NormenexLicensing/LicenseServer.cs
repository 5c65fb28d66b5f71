// Stand-in for the Normenex licence server (activation, deactivation, blacklist, connection test and
// licence download), run on this machine at the address the host's config names. It always refuses:
// no activation, no deactivation, no blacklist answer, no licence to download, and the connection
// test is not acknowledged.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace NormenexLicensing
{
    public sealed class LicenseServer : IDisposable
    {
        private const string Ns = "http://licensing.normenex.com/";
        private readonly HttpListener m_listener = new HttpListener();

        /// <param name="prefix">for example "http://localhost:18731/"</param>
        public LicenseServer(string prefix)
        {
            m_listener.Prefixes.Add(prefix);
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                new StreamReader(context.Request.InputStream).ReadToEnd();
                string action = (context.Request.Headers["SOAPAction"] ?? "").Trim('"');
                string body = Refusal(action.StartsWith(Ns) ? action.Substring(Ns.Length) : "");
                if (body == null)
                {
                    context.Response.StatusCode = 404;      // downloads and unknown calls: nothing here
                }
                else
                {
                    byte[] bytes = Encoding.UTF8.GetBytes("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" + body + "</s:Body></s:Envelope>");
                    context.Response.ContentType = "text/xml; charset=utf-8";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                context.Response.Close();
            }
        }

        private static string Refusal(string operation)
        {
            switch (operation)
            {
                case "ActivateLic":
                    return "<ActivateLicResponse xmlns=\"" + Ns + "\"><ActivateLicResult><iRet>1</iRet></ActivateLicResult></ActivateLicResponse>";
                case "DeactivateSN":
                    return "<DeactivateSNResponse xmlns=\"" + Ns + "\"><DeactivateSNResult>false</DeactivateSNResult></DeactivateSNResponse>";
                case "CheckBlacklist":
                    return "<CheckBlacklistResponse xmlns=\"" + Ns + "\"><CheckBlacklistResult></CheckBlacklistResult></CheckBlacklistResponse>";
                case "TestConnection":
                    return "<TestConnectionResponse xmlns=\"" + Ns + "\"><TestConnectionResult>REFUSED</TestConnectionResult></TestConnectionResponse>";
                default:
                    return null;
            }
        }

        public void Dispose()
        {
            m_listener.Close();
        }
    }
}
