/*
 * Holds host, port, realm and base address; Port stays 0 unless the configured address carries a
 * numeric port.
 */
using System;

namespace Obnevio.LoginWinFormsUserControl
{
    /// <summary>
    /// LFDS Information Holder.
    /// </summary>
    public class LFDSInfo
    {
        public string HostName { get; set; }
        public int Port { get; set; }
        public string Realm { get; set; }
        public Uri LfLicmgrBaseAddress { get; set; }
    }
}
