using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Obnevio.RepositoryAccess;

namespace Obnevio.OfficePlugin.Connector.Tests
{
    /// <summary>The repository server stand-in (stubs/RepositoryServer) on a free port and an empty store.</summary>
    public sealed class RepositoryServerProcess : IDisposable
    {
        private readonly Process process;
        private readonly string dataDirectory = Path.Combine(Path.GetTempPath(), "connector-test-" + Guid.NewGuid().ToString("N"));

        public RepositoryServerProcess()
        {
            // Port 0 lets the system pick a free loopback port. The probe is stopped so the server
            // can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // This walks up from the test assembly directory until the server build is found. If
            // no parent holds it, dir becomes null and the loop throws.
            DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(typeof(RepositoryServerProcess).Assembly.Location));
            while (!File.Exists(Path.Combine(dir.FullName, "stubs/RepositoryServer/bin/Debug/RepositoryServer.exe")))
                dir = dir.Parent;
            // The paths are quoted so directories with spaces stay one argument.
            process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" -port {1} -data \"{2}\"",
                Path.Combine(dir.FullName, "stubs/RepositoryServer/bin/Debug/RepositoryServer.exe"), Port, dataDirectory))
                { UseShellExecute = false, RedirectStandardOutput = true });
            // Any first line of output counts as the server listening. After 60 seconds the
            // constructor returns either way.
            System.Threading.ManualResetEventSlim listening = new System.Threading.ManualResetEventSlim();
            process.OutputDataReceived += (sender, e) => listening.Set();
            // Output events only fire after this call, because standard output is redirected.
            process.BeginOutputReadLine();
            listening.Wait(TimeSpan.FromSeconds(60));
        }

        public int Port { get; private set; }

        /// <summary>A template with one string field, made through the repository library.</summary>
        public string CreateTemplate(string unique, out string fieldName)
        {
            // A separate admin session is used and logged out before returning.
            Session session = new Session();
            session.LogIn("admin", "admin", new RepositoryRegistration("127.0.0.1:" + Port, "REPO"));
            FieldInfo field = Field.Create(new FieldInfo(FieldType.String) { Name = "Client" + unique, Length = 40 }, false, session);
            TemplateInfo template = new TemplateInfo { Name = "Letters" + unique };
            template.AddField(field.Name);
            Template.Create(template, false, session);
            session.LogOut();
            fieldName = field.Name;
            return template.Name;
        }

        /// <summary>Makes the folder version the documents made in it (FolderInfo.AutoVersionChildren).</summary>
        public void VersionChildren(string folderPath)
        {
            Session session = new Session();
            session.LogIn("admin", "admin", new RepositoryRegistration("127.0.0.1:" + Port, "REPO"));
            using (FolderInfo folder = Folder.GetFolderInfo(folderPath, session))
            {
                folder.AutoVersionChildren = true;
                folder.Save();
            }
            session.LogOut();
        }

        public void Dispose()
        {
            // The process is killed and awaited first so its data directory is no longer in use
            // when deleted.
            process.Kill();
            process.WaitForExit();
            Directory.Delete(dataDirectory, true);
        }
    }
}
