using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.CSharp;
using Xunit;

namespace Obnevio.QuickFields.Tests
{
    /// <summary>
    /// The parser reads the process's own command line, so each case starts a small program that
    /// parses it as QuickFields.exe does (new CommandLineParser().ParseCommandLine()) and prints
    /// the result.
    /// </summary>
    public class CommandLineTests
    {
        /// <summary>
        /// Fields are printed joined by '|' in this order, which the expected strings follow. The
        /// password is printed only as present or absent.
        /// </summary>
        private const string ProgramSource =
            "class ParseProgram { static void Main() {" +
            " Obnevio.QuickFields.CommandLineArgs a = new Obnevio.QuickFields.CommandLineParser().ParseCommandLine();" +
            " System.Console.Write(string.Join(\"|\", a.UnattendedProcessing, a.ScheduledStoring, a.SessionToOpen," +
            " a.SessionPassword != null, a.DeactivateLicense, a.AgentActivate, a.AgentSessionValidate, a.UsageError)); } }";

        /// <summary>
        /// Compiled once, on first use, and shared by all cases.
        /// </summary>
        private static readonly Lazy<string> parseProgram = new Lazy<string>(CompileParseProgram);

        private static string CompileParseProgram()
        {
            string folder = Path.GetDirectoryName(typeof(CommandLineParser).Assembly.Location);
            CompilerParameters parameters = new CompilerParameters(new[]
            {
                Path.Combine(folder, "Obnevio.QuickFields.dll"),
                Path.Combine(folder, "Obnevio.dll"),
                "System.Xml.dll",
            });
            parameters.GenerateExecutable = true;
            // Written beside the product assembly so its references resolve when it runs.
            parameters.OutputAssembly = Path.Combine(folder, "ParseCommandLine058.exe");
            using (CSharpCodeProvider provider = new CSharpCodeProvider())
            {
                CompilerResults results = provider.CompileAssemblyFromSource(parameters, ProgramSource);
                Assert.False(results.Errors.HasErrors, string.Join(Environment.NewLine, results.Output.Cast<string>()));
            }
            return parameters.OutputAssembly;
        }

        private static string Parse(params string[] arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono",
                "\"" + parseProgram.Value + "\" " + string.Join(" ", Array.ConvertAll(arguments, argument => "\"" + argument + "\"")));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                // Output is read to the end before waiting, so a full pipe cannot block the child.
                process.WaitForExit();
                return output;
            }
        }

        private static string NewSessionFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".qfx");
            File.WriteAllText(path, "<Session />");
            return path;
        }

        [Fact]
        public void UnattendedAndScheduledRunsTakeTheSessionFileAndAnOptionalPassword()
        {
            string session = NewSessionFile();
            try
            {
                Assert.Equal("True|False|" + session + "|False|False|False|False|None", Parse("-u", session));
                // After -s, the word before the session is its password, printed as True.
                Assert.Equal("False|True|" + session + "|True|False|False|False|None", Parse("-s", "secret", session));
            }
            finally
            {
                File.Delete(session);
            }
        }

        [Fact]
        public void LicenceAndAgentSwitchesNeedNoSession()
        {
            // Each switch sets its own flag: -deactivate, -agentActivate and -av, in printed
            // order.
            Assert.Equal("False|False||False|True|True|True|None", Parse("-deactivate", "-agentActivate", "-av"));
        }

        [Fact]
        public void MalformedCommandLinesReportTheirUsageErrors()
        {
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".qfx");

            // a run without a session; a file that is not there after -s is read as its password
            Assert.Equal("True|False||False|False|False|False|NoSessionSpecified", Parse("-u"));
            Assert.Equal("False|True||True|False|False|False|NoSessionSpecified", Parse("-s", missing));
            // A bare path is the session to open and must exist.
            Assert.Equal("False|False|" + missing + "|False|False|False|False|SessionFileNotFound", Parse(missing));
            // an unknown switch is passed over; -ci without its culture is an error
            Assert.Equal("False|False||False|False|False|False|MissingCultureString", Parse("-bogus", "-ci"));
        }

        [Fact]
        public void ASessionLinkIsDownloadedFromTheServerPortItNames()
        {
            // the session server stand-in on a free port, holding one session under an unusual id
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            // The port is released so the server can take it.
            probe.Stop();
            // Next's upper bound is exclusive, so the id runs from 100000 to 999998.
            int id = new Random().Next(100000, 999999);
            string data = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "invoices.qfx"), "<Session><Name>Invoices</Name><Description /></Session>");
            File.WriteAllText(Path.Combine(data, "index.xml"), "<Sessions NextId=\"" + id + "\" />");
            DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(typeof(CommandLineParser).Assembly.Location));
            // Walks up from the test folder until the stub server's build output is found.
            while (!File.Exists(Path.Combine(dir.FullName, "stubs/SessionServer/bin/Debug/SessionServer.exe")))
                dir = dir.Parent;
            ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("\"{0}\" -port {1} -data \"{2}\"",
                Path.Combine(dir.FullName, "stubs/SessionServer/bin/Debug/SessionServer.exe"), port, data))
                { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process server = Process.Start(start))
            {
                // For example, id 123456 downloads to Session123456.qfx in the temp folder.
                string downloaded = Path.Combine(Path.GetTempPath(), "Session" + id + ".qfx");
                try
                {
                    // it says when it listens
                    server.StandardOutput.ReadLine();
                    Assert.Equal("False|False|" + downloaded + "|False|False|False|False|None",
                        Parse("lfqf://127.0.0.1:" + port + "/QFSO/" + id));
                    Assert.Contains("<Name>Invoices</Name>", File.ReadAllText(downloaded));
                }
                finally
                {
                    server.Kill();
                    server.WaitForExit();
                    File.Delete(downloaded);
                    Directory.Delete(data, true);
                }
            }
        }
    }
}
