/*
 * Supplies the process-wide help options object. GetHelpOptions builds an OfficePluginHelpOptions
 * under a shared lock when it finds none cached, and returns the cached instance on later calls.
 * The options it hands out turn local help off and give an empty help URL whatever the four
 * arguments are.
 */
using System;

namespace Obnevio.OfficePlugin.Base
{
    public class Configuration
    {
        private static IHelpOptions HelpOpt = null;
        private static readonly object Lock = new object();

        public static IHelpOptions GetHelpOptions()
        {
            if (HelpOpt == null)
            {
                lock (Lock)
                {
                    HelpOpt = new OfficePluginHelpOptions();
                }
            }
            return HelpOpt;
        }
    }

    internal sealed class OfficePluginHelpOptions : IHelpOptions, IDisposable
    {
        public bool UseLocalHelp
        {
            get
            {
                return false;
            }
        }
        public string GetHelpUrl(string relativePath, string localPathID, string onlinePathID, string pathToRoot)
        {
            return string.Empty;
        }

        #region IDisposable Members

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
