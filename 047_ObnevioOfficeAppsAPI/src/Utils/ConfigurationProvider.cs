using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Web.Hosting;
using System.Xml.Serialization;
using Obnevio.OfficeAppsAPI.Models;

namespace Obnevio.OfficeAppsAPI.Utils
{
    /// <summary>
    /// The repositories that documents are opened from, read once from the XML file that the
    /// RepositoryConfigurationFile setting names (default ~/App_Data/RepositoryConfiguration.xml):
    /// an ArrayOfRepositoryConfigModel with ServerName, Port, SecurePort, UseSSL and
    /// RepositoryName. The first one is used when a request names none.
    /// </summary>
    public static class ConfigurationProvider
    {
        private static List<RepositoryConfigModel> _repositoryConfiguration;

        public static List<RepositoryConfigModel> RepositoryConfiguration
        {
            get
            {
                if (_repositoryConfiguration == null)
                {
                    _repositoryConfiguration = Load();
                }
                return _repositoryConfiguration;
            }
        }

        private static List<RepositoryConfigModel> Load()
        {
            string path = ConfigurationManager.AppSettings["RepositoryConfigurationFile"];
            if (string.IsNullOrEmpty(path))
            {
                path = "~/App_Data/RepositoryConfiguration.xml";
            }
            if (path.StartsWith("~"))
            {
                path = HostingEnvironment.MapPath(path);
            }
            if (!File.Exists(path))
            {
                return new List<RepositoryConfigModel>();
            }
            using (StreamReader reader = new StreamReader(path))
            {
                return (List<RepositoryConfigModel>)new XmlSerializer(typeof(List<RepositoryConfigModel>)).Deserialize(reader);
            }
        }
    }
}
