using Obnevio.WebtoolsAgent.CommonUtil;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Obnevio.WebtoolsAgent.Tests
{
    public class NamedPipeSecurityTests
    {
        private static readonly string OwnExe = Process.GetCurrentProcess().MainModule.FileName;

        [Fact]
        public void ProcessIdZero_IsRefused_UnlessClientSecurityIsDisabled()
        {
            var security = new NamedPipeSecurity();
            Assert.False(security.CheckValidClientProcess(0, new NamedPipeSecuritySettings { ClientApplicationAllowList = new List<string>() }));
            Assert.True(security.CheckValidClientProcess(0, new NamedPipeSecuritySettings { DisableClientSecurity = true }));
        }

        [Fact]
        public void AllowList_AllowsOnlyTheListedExecutable()
        {
            var security = new NamedPipeSecurity();
            int pid = Process.GetCurrentProcess().Id;
            Assert.False(security.CheckValidClientProcess(pid, new NamedPipeSecuritySettings { ClientApplicationAllowList = new List<string> { Path.GetDirectoryName(OwnExe) } }));
            Assert.True(security.CheckValidClientProcess(pid, new NamedPipeSecuritySettings { ClientApplicationAllowList = new List<string> { " \"" + OwnExe + "\" " } }));
        }

        [Fact]
        public void ObnevioFolder_AllowsItsProgramsOnly_WhenObnevioApplicationsAreAllowed()
        {
            // On Unix a file name may hold the backslash the rule appends, so "<ProgramW6432>/Obnevio\client"
            // is a program in the Obnevio folder and "<ProgramW6432>/ObnevioTools\client" one beside it.
            string programFiles = Path.Combine(Path.GetTempPath(), "p038-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(programFiles);
            string previous = Environment.GetEnvironmentVariable("ProgramW6432");
            Environment.SetEnvironmentVariable("ProgramW6432", programFiles);
            try
            {
                var security = new NamedPipeSecurity();
                var allowObnevio = new NamedPipeSecuritySettings { ClientApplicationAllowList = new List<string>() };
                var denyObnevio = new NamedPipeSecuritySettings { AllowObnevioApplications = false, ClientApplicationAllowList = new List<string>() };
                using (Process inFolder = StartCopyOfSleep(Path.Combine(programFiles, "Obnevio\\client")))
                using (Process besideFolder = StartCopyOfSleep(Path.Combine(programFiles, "ObnevioTools\\client")))
                {
                    Assert.True(security.CheckValidClientProcess(inFolder.Id, allowObnevio));
                    Assert.False(security.CheckValidClientProcess(inFolder.Id, denyObnevio));
                    Assert.False(security.CheckValidClientProcess(besideFolder.Id, allowObnevio));
                    inFolder.Kill();
                    besideFolder.Kill();
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("ProgramW6432", previous);
                Directory.Delete(programFiles, true);
            }
        }

        private static Process StartCopyOfSleep(string path)
        {
            File.Copy("/bin/sleep", path);
            // exec through the shell so the process runs from exactly this path
            var process = Process.Start(new ProcessStartInfo("/bin/sh", $"-c 'exec \"{path.Replace("\\", "\\\\")}\" 30'") { UseShellExecute = false });
            for (int i = 0; i < 50 && !Process.GetProcessById(process.Id).MainModule.FileName.Equals(path); i++)
            {
                Thread.Sleep(100);
            }
            return process;
        }
    }
}
