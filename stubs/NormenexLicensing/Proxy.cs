// Stand-in for the NormenexLicensing library: proxy settings, their registry storage and their use
// for the calls to the licence server.
using System.Net;
using Microsoft.Win32;

namespace NormenexLicensing
{
    public class ProxyInformation
    {
        public bool UseProxy { get; set; }
        public string Address { get; set; }
        public int Port { get; set; }
        public bool UseAuthentication { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// The proxy settings under HKLM\SOFTWARE\Normenex\Licensing\Proxy (writing needs administrator rights).
    /// </summary>
    public static class ProxyRegistryStorage
    {
        private const string KeyPath = @"SOFTWARE\Normenex\Licensing\Proxy";

        public static ProxyInformation Storage
        {
            get
            {
                ProxyInformation proxy = new ProxyInformation { Address = "", UserName = "", Password = "" };
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyPath))
                {
                    if (key != null)
                    {
                        proxy.UseProxy = (int)key.GetValue("UseProxy", 0) != 0;
                        proxy.Address = (string)key.GetValue("Address", "");
                        proxy.Port = (int)key.GetValue("Port", 0);
                        proxy.UseAuthentication = (int)key.GetValue("UseAuthentication", 0) != 0;
                        proxy.UserName = (string)key.GetValue("UserName", "");
                        proxy.Password = (string)key.GetValue("Password", "");
                    }
                }
                return proxy;
            }
            set
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyPath))
                {
                    key.SetValue("UseProxy", value.UseProxy ? 1 : 0, RegistryValueKind.DWord);
                    key.SetValue("Address", value.Address ?? "");
                    key.SetValue("Port", value.Port, RegistryValueKind.DWord);
                    key.SetValue("UseAuthentication", value.UseAuthentication ? 1 : 0, RegistryValueKind.DWord);
                    key.SetValue("UserName", value.UserName ?? "");
                    key.SetValue("Password", value.Password ?? "");
                }
            }
        }
    }

    public static class ProxyManager
    {
        /// <summary>
        /// Sets the proxy of the given web client, or with no client the default proxy that the service
        /// client uses. With no proxy information the system settings are used.
        /// </summary>
        public static void SetProxy(WebClient client, ProxyInformation info)
        {
            IWebProxy proxy;
            if (info == null)
            {
                proxy = WebRequest.GetSystemWebProxy();
            }
            else if (info.UseProxy)
            {
                WebProxy webProxy = new WebProxy(info.Address, info.Port);
                if (info.UseAuthentication)
                    webProxy.Credentials = new NetworkCredential(info.UserName, info.Password);
                proxy = webProxy;
            }
            else
            {
                proxy = new WebProxy();
            }

            if (client != null)
                client.Proxy = proxy;
            else
                WebRequest.DefaultWebProxy = proxy;
        }
    }
}
