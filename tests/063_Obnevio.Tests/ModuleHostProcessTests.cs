using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Obnevio.DistributedProcessing.Common.Admin;
using Obnevio.DistributedProcessing.Common.Config;
using Obnevio.DistributedProcessing.Common.ModuleHost;
using Obnevio.DistributedProcessing.InternalCommon;
using Xunit;

namespace Obnevio.DistributedProcessing.Common.Tests
{
    public class ModuleHostProcessTests : IDisposable
    {
        private readonly string directory = Path.Combine(Path.GetTempPath(), "dcc-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(directory, true);
        }

        [Fact]
        public void ManagerStartsTheModuleHostWithItsUniqueAddressSuffix()
        {
            Directory.CreateDirectory(directory);
            // Points ModuleHostPaths at the Visual Studio build layout, where the script below is
            // put in place of the host executable.
            ModuleHostPaths.RunningVisualStudioBuild = true;
            string hostExe = ModuleHostPaths.VisualStudioBuild.LfDccModuleHostFile;
            string marker = Path.Combine(directory, "started.txt");
            // Example module host: records the argument it was started with, then stays up.
            File.WriteAllText(hostExe, "#!/bin/sh\necho \"$1\" > \"" + marker + "\"\nexec sleep 60\n");
            // Without the execute bit the system cannot start the script.
            Process.Start("chmod", "+x \"" + hostExe + "\"").WaitForExit();

            var systemConfig = new SystemConfig(new NodeConfig(Path.Combine(directory, "NodeConfig.xml"), true), null, false);
            var clientCache = new ModuleHostMultiProcessClientCache();
            clientCache.Initialize();
            var manager = new ModuleHostProcessManager(clientCache, systemConfig);
            var watch = Stopwatch.StartNew();
            manager.Start();
            try
            {
                // Waits at most 20 s for the host to write the marker.
                while (!File.Exists(marker) && watch.Elapsed < TimeSpan.FromSeconds(20))
                    Thread.Sleep(100);
            }
            finally
            {
                // Stopping asks the host to shut down and, as it cannot answer, kills it.
                manager.Stop();
                File.Delete(hostExe);
            }

            // The suffix must have the shape of Guid.ToString("N"): 32 lowercase hex digits.
            Assert.Matches("^[0-9a-f]{32}$", File.ReadAllText(marker).Trim());
        }
    }
}
