using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Obnevio.RepositoryAccess;

namespace Obnevio.OfficeAppsAPI.Tests
{
    /// <summary>
    /// The web application as it is deployed: a copy of the application folder served by the web server
    /// stand-in (stubs/AspNetHost), its settings pointed at the repository server stand-in and the
    /// Office Online stand-in, each a child process on a free port; all are killed at the end.
    /// </summary>
    public sealed class OfficeAppsHost : IDisposable
    {
        private readonly List<Process> processes = new List<Process>();
        private readonly string work = Path.Combine(Path.GetTempPath(), "officeapps-test-" + Guid.NewGuid().ToString("N"));

        public OfficeAppsHost()
        {
            DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(typeof(OfficeAppsHost).Assembly.Location));
            // Walks up from the test assembly to the folder that holds
            // 047_ObnevioOfficeAppsAPI/web.config.
            while (!File.Exists(Path.Combine(dir.FullName, "047_ObnevioOfficeAppsAPI/web.config")))
                dir = dir.Parent;
            string repositoryRoot = dir.FullName;
            RepositoryPort = FreePort();
            OfficePort = FreePort();
            Port = FreePort();

            AppRoot = Path.Combine(work, "app");
            Copy(Path.Combine(repositoryRoot, "047_ObnevioOfficeAppsAPI"), AppRoot);
            // The replacement needs an exact text match. If the file's text differs, nothing
            // changes and the app keeps its old port.
            ReplaceInFile(Path.Combine(AppRoot, "App_Data/RepositoryConfiguration.xml"), "<Port>8081</Port>", "<Port>" + RepositoryPort + "</Port>");
            ReplaceInFile(Path.Combine(AppRoot, "web.config"), "http://127.0.0.1:8091", OfficeUrl);

            Start(repositoryRoot, "stubs/RepositoryServer/bin/Debug/RepositoryServer.exe", "-port " + RepositoryPort + " -data \"" + Path.Combine(work, "data") + "\"", RepositoryPort);
            Start(repositoryRoot, "stubs/OfficeOnline/bin/Debug/OfficeOnline.exe", "--port " + OfficePort, OfficePort);
            Start(repositoryRoot, "stubs/AspNetHost/bin/Debug/AspNetHost.exe", "--port " + Port + " --root \"" + AppRoot + "\"", Port);
            // UseCookies is false so a Cookie header the tests add is sent as given.
            // AllowAutoRedirect is false so a 302 such as Logout's stays visible.
            Client = new System.Net.Http.HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = false }) { BaseAddress = new Uri("http://127.0.0.1:" + Port), Timeout = TimeSpan.FromMinutes(2) };
        }

        public int Port { get; private set; }
        public int RepositoryPort { get; private set; }
        public int OfficePort { get; private set; }
        public string AppRoot { get; private set; }
        public System.Net.Http.HttpClient Client { get; private set; }

        public string OfficeUrl
        {
            get { return "http://127.0.0.1:" + OfficePort; }
        }

        public Session LogIn()
        {
            Session session = new Session();
            session.LogIn("admin", "admin", new RepositoryRegistration("127.0.0.1:" + RepositoryPort, "REPO"));
            return session;
        }

        /// <summary>The form field or attribute value of the page that the host page posts to Office.</summary>
        public static string FormValue(string page, string pattern)
        {
            // The pattern's first group is the value, and null means no match. Values are
            // HTML-decoded because the page encodes them, for example "&amp;" in the action URL.
            Match match = Regex.Match(page, pattern);
            return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
        }

        public void Dispose()
        {
            Client.Dispose();
            foreach (Process process in processes)
            {
                try { process.Kill(); process.WaitForExit(); } catch (InvalidOperationException) { }
            }
            // An IOException here is ignored, leaving the folder behind.
            try { Directory.Delete(work, true); } catch (IOException) { }
        }

        private void Start(string repositoryRoot, string exe, string arguments, int port)
        {
            Process process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(repositoryRoot, exe) + "\" " + arguments)
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = work });
            // Output and error are read and discarded, so a child never blocks on a full pipe.
            process.OutputDataReceived += (sender, e) => { };
            process.ErrorDataReceived += (sender, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            processes.Add(process);
            // Polls every 200 ms for up to 60 s until the port accepts a TCP connection.
            for (DateTime end = DateTime.UtcNow.AddSeconds(60); DateTime.UtcNow < end; Thread.Sleep(200))
            {
                try
                {
                    using (TcpClient client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, port);
                        return;
                    }
                }
                catch (SocketException)
                {
                }
            }
            throw new TimeoutException(exe + " did not listen on port " + port);
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static void Copy(string from, string to)
        {
            // Directories are made first so that every file's folder exists. Replace rewrites each
            // occurrence of `from` in the path.
            foreach (string directory in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(directory.Replace(from, to));
            // Creates `to` even when `from` has no subfolders.
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                // The +1 skips the separator after `from`, so `from` must not end with one.
                string relative = file.Substring(from.Length + 1);
                // These are prefix tests, so "objects…" is skipped too. Leaving
                // ConfigurationData.xml out is what lets the Configure test read its absence as
                // "nothing saved".
                if (relative.StartsWith("obj") || relative.StartsWith("src") || relative.StartsWith("App_Data" + Path.DirectorySeparatorChar + "logs") || relative.EndsWith("ConfigurationData.xml"))
                    continue;
                File.Copy(file, Path.Combine(to, relative));
            }
        }

        private static void ReplaceInFile(string path, string oldText, string newText)
        {
            File.WriteAllText(path, File.ReadAllText(path).Replace(oldText, newText));
        }
    }
}
