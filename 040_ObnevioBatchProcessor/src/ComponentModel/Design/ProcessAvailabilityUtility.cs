using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Utility class for the ProcessAvailability state
    /// </summary>
    public static class ProcessAvailabilityUtility
    {
        /// <summary>
        /// Gets the process proxy's availability
        /// </summary>
        public static ProcessAvailableState GetProcessAvailability(this ProcessProxy proxy)
        {
            // Flags start from Available and each failed check ORs in one more flag, so a process
            // can be both NotInstalled and NoLicense at once.
            ProcessAvailableState state = ProcessAvailableState.Available;
            if (!proxy.IsProcessInstalled())
                state |= ProcessAvailableState.NotInstalled;
            if (!proxy.IsProcessLicensed())
                state |= ProcessAvailableState.NoLicense;
            return state;
        }

        /// <summary>
        /// Gets whether the process in the process proxy is installed
        /// </summary>
        public static bool IsProcessInstalled(this ProcessProxy proxy)
        {
            // The false argument makes an unregistered ProgID give null rather than throw, so a
            // missing process reads as not installed.
            return (Obnevio.Project.LicensedCOMBuilder.GetTypeFromProgID(proxy.ProgId) != null);
        }

        /// <summary>
        /// Gets whether the process in the process proxy is licensed
        /// </summary>
        public static bool IsProcessLicensed(this ProcessProxy proxy)
        {
            bool? isLicensable = LicenseManager.CheckIfObjectIsLicensed(proxy, typeof(ProcessProxy));
            // When the license check gives no answer, the process is treated as licensed.
            if (!isLicensable.HasValue)
                return true;
            return isLicensable.GetValueOrDefault();
        }
    }
}
