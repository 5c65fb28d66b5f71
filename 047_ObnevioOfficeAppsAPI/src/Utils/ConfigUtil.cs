using System.Configuration;
using System.IO;
using System.Threading.Tasks;
using System.Web.Hosting;
using System.Xml.Serialization;
using Obnevio.OfficeAppsAPI.Models;

namespace Obnevio.OfficeAppsAPI.Utils
{
    /// <summary>
    /// The service configuration that an administrator saves on the Configure page. It is kept
    /// as XML in the file that the ConfigurationFile setting names (default
    /// ~/App_Data/ConfigurationData.xml); until one is saved, the appSettings of web.config
    /// apply. Cloud mode always comes from web.config.
    /// </summary>
    public static class ConfigUtil
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(ConfigurationData));

        public static string ConfigurationFilePath
        {
            get
            {
                string path = ConfigurationManager.AppSettings["ConfigurationFile"];
                if (string.IsNullOrEmpty(path))
                {
                    path = "~/App_Data/ConfigurationData.xml";
                }
                return path.StartsWith("~") ? HostingEnvironment.MapPath(path) : path;
            }
        }

        public static async Task<ConfigurationData> GetConfigurationAsync()
        {
            ConfigurationData config = null;
            string path = ConfigurationFilePath;
            if (File.Exists(path))
            {
                string xml;
                using (StreamReader reader = new StreamReader(path))
                {
                    xml = await reader.ReadToEndAsync();
                }
                using (StringReader stringReader = new StringReader(xml))
                {
                    config = (ConfigurationData)Serializer.Deserialize(stringReader);
                }
            }
            if (config == null)
            {
                config = new ConfigurationData
                {
                    WopiClientUrl = WebConfigHelper.WopiClientUrl,
                    WopiClientInternal = WebConfigHelper.WopiClientInternal,
                    ByPassRequestVerification = WebConfigHelper.ByPassRequestVerification,
                };
            }
            config.CloudMode = WebConfigHelper.IsCloud;
            return config;
        }

        public static void SaveServiceConfiguration(ConfigurationData config)
        {
            string path = ConfigurationFilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (StreamWriter writer = new StreamWriter(path))
            {
                Serializer.Serialize(writer, config);
            }
        }
    }
}
