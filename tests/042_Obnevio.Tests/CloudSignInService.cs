using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Obnevio.Capture.Login.Tests
{
    /// <summary>
    /// The cloud sign-in service stand-in (stubs/CloudSignIn) where the sign-in control reaches it: HTTPS
    /// on port 443 of its hosts in cloud.test. This process's web proxy setting (https_proxy, read when
    /// the HTTP stack's first client sends) points at the stand-in on a free port; its certificate is
    /// made now for those hosts and trusted in a trust store of this run alone (Mono's user store under
    /// XDG_CONFIG_HOME). Both settings hold for the whole process: one service per test process.
    /// </summary>
    sealed class CloudSignInService : IDisposable
    {
        public const string SignInHost = "signin.cloud.test";
        private readonly string work = Path.Combine(Path.GetTempPath(), "cloudsignin-" + Guid.NewGuid().ToString("N"));
        private readonly Process process;
        private readonly string proxySetting = Environment.GetEnvironmentVariable("https_proxy"), configSetting = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private JObject callback;

        public CloudSignInService(string customer, string repositories)
        {
            Directory.CreateDirectory(work);
            OpenSsl("req -x509 -newkey rsa:2048 -nodes -keyout key.pem -out cert.pem -days 1 -subj /CN=accounts.cloud.test -addext subjectAltName=DNS:accounts.cloud.test,DNS:" + SignInHost);
            OpenSsl("pkcs12 -export -in cert.pem -inkey key.pem -out cert.pfx -passout pass:test -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1");
            string trust = Directory.CreateDirectory(Path.Combine(work, "config/.mono/new-certs/Trust")).FullName;
            File.Copy(Path.Combine(work, "cert.pem"), Path.Combine(trust, OpenSsl("x509 -hash -noout -in cert.pem").Trim() + ".0"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(work, "config"));

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Environment.SetEnvironmentVariable("https_proxy", "http://127.0.0.1:" + port);
            var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(CloudSignInService).Assembly.Location));
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs/CloudSignIn")))
                dir = dir.Parent;
            process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(dir.FullName, "stubs/CloudSignIn/bin/Debug/CloudSignIn.exe") + "\" --port " + port
                + " --certificate \"" + Path.Combine(work, "cert.pfx") + "\" --password test --domain cloud.test --customer " + customer + " --repositories \"" + repositories + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            process.OutputDataReceived += (sender, e) => { };
            process.ErrorDataReceived += (sender, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            for (DateTime end = DateTime.UtcNow.AddSeconds(30); ; Thread.Sleep(100))
            {
                try { using (var client = new TcpClient()) { client.Connect(IPAddress.Loopback, port); return; } }
                catch (SocketException) when (DateTime.UtcNow < end) { }
            }
        }

        /// <summary>
        /// Plays the service's embedded page in the browser stand-in: its login form, where the user
        /// signs in (the page's request to the service) and the page goes on to its callback, and the
        /// callback's functions, which give what the sign-in answered.
        /// </summary>
        public Func<Uri, string, string> Page(Control control, string username)
        {
            return (address, script) =>
            {
                if (address.Host != SignInHost)
                    return null;
                if (address.AbsolutePath == "/Embedded" && script == "document.forms['loginForm']?.name")
                {
                    control.BeginInvoke((Action)(() =>
                    {
                        using (var client = new System.Net.Http.HttpClient())
                        {
                            HttpResponseMessage signIn = client.PostAsync("https://" + SignInHost + "/Embedded",
                                new FormUrlEncodedContent(new Dictionary<string, string> { { "username", username } })).Result;
                            callback = JObject.Parse(signIn.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result);
                        }
                        ((WebView2)control.Controls.Find("webView2Control", true)[0]).CoreWebView2.Navigate("https://" + SignInHost + "/Embedded/callback");
                    }));
                    return "\"loginForm\"";
                }
                if (address.AbsolutePath != "/Embedded/callback" || callback == null)
                    return null;
                switch (script)
                {
                    case "getSessionKey()": return JsonConvert.SerializeObject((string)callback["sessionKey"]);
                    case "getCustomerID()": return JsonConvert.SerializeObject((string)callback["customerID"]);
                    case "getUsername()": return JsonConvert.SerializeObject((string)callback["username"]);
                    case "getServiceEndpoints()": return JsonConvert.SerializeObject(callback["serviceEndpoints"].ToString(Formatting.None));
                }
                return null;
            };
        }

        public string SessionKey
        {
            get { return (string)callback["sessionKey"]; }
        }

        private string OpenSsl(string arguments)
        {
            using (Process openssl = Process.Start(new ProcessStartInfo("openssl", arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = work }))
            {
                openssl.ErrorDataReceived += (sender, e) => { };
                openssl.BeginErrorReadLine();
                string output = openssl.StandardOutput.ReadToEnd();
                openssl.WaitForExit();
                return output;
            }
        }

        public void Dispose()
        {
            try { process.Kill(); process.WaitForExit(); } catch (InvalidOperationException) { }
            Environment.SetEnvironmentVariable("https_proxy", proxySetting);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configSetting);
            try { Directory.Delete(work, true); } catch (IOException) { }
        }
    }
}
