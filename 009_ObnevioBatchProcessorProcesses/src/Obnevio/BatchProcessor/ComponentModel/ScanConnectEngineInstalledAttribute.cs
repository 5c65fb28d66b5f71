using System;
using System.Diagnostics;
using System.IO;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Determines if specified engine is installed.
    /// </summary>
    public class ScanConnectEngineInstalledAttribute : EngineInstalledAttribute
    {
        /// <summary>
        /// Constructor for creating an instance of the <see cref="ScanConnectEngineInstalledAttribute"/> class.
        /// </summary>
        /// <param name="engineRegistryKey">The registry key of the engine.</param>
        public ScanConnectEngineInstalledAttribute(string engineRegistryKey)
            : base(engineRegistryKey)
        {
        }

        /// <summary>
        /// Returns a boolean indicating if the engine is installed.
        /// </summary>
        /// <returns>A true boolean if the engine is installed; otherwise, false.</returns>
        public override bool IsEngineInstalled()
        {
            // The runtime file is a precondition. Without it the result is false even if the base
            // test passes. With it, a failed base test triggers one registration attempt and then
            // a re-check.
            bool isPixelInstalled = IsPixelInstalled();
            if (isPixelInstalled && !base.IsEngineInstalled())
            {
                RegisterScanConnectEngine();
                return base.IsEngineInstalled();
            }
            else if (isPixelInstalled)
            {
                return true;
            }
            return false;
        }

        private void RegisterScanConnectEngine()
        {
            // Any failure to start the client is swallowed; the caller learns the outcome only
            // from its re-check of the base test.
            try
            {
                if (!IsPixelInstalled())
                {
                    return;
                }

                using (Process process = new Process())
                {
                    ProcessStartInfo processstartinfo = new ProcessStartInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + "\\Obnevio\\Batch Processor\\ScanConnectClient91.exe", "-regserver");
                    process.StartInfo = processstartinfo;
                    process.Start();
                    // Waits at most 2000 ms, so registration may still be running when the caller
                    // re-checks and gets false.
                    process.WaitForExit(2000);
                }
            }
            catch (Exception)
            {
            }
        }

        private bool IsPixelInstalled()
        {
            // The only test for the imaging runtime is whether this file exists in the system
            // folder.
            if (!File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\PIXDFLTN.DLL"))
            {
                return false;
            }
            return true;
        }
    }
}
