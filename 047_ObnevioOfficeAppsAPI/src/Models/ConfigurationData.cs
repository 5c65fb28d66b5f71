/*
 * Holds the WOPI client settings as an XML-serializable object with root element
 * ConfigurationData, and the copy constructor clones an instance field by field.
 */
using System;
using System.Web;
using System.Xml.Serialization;

namespace Obnevio.OfficeAppsAPI.Models
{
    [Serializable]
    [XmlRoot(ElementName = "ConfigurationData", IsNullable = true)]
    public class ConfigurationData
    {
        public ConfigurationData() { }

        /// <summary>
        /// Copies all four properties, including CloudMode, which XML serialization never carries,
        /// and throws NullReferenceException if config is null.
        /// </summary>
        public ConfigurationData(ConfigurationData config)
        {
            this.WopiClientUrl = config.WopiClientUrl;
            this.WopiClientInternal = config.WopiClientInternal;
            this.ByPassRequestVerification = config.ByPassRequestVerification;
            this.CloudMode = config.CloudMode;
        }

        [XmlElement("WopiClientUrl")]
        public string WopiClientUrl { get; set; }

        [XmlElement("WopiClientInternal")]
        public bool WopiClientInternal { get; set; }

        [XmlElement("ByPassRequestVerification")]
        public bool ByPassRequestVerification { get; set; }

        /// <summary>
        /// XmlIgnore keeps CloudMode out of the XML, so a deserialized instance has false here
        /// until code sets it.
        /// </summary>
        [XmlIgnore]
        public bool CloudMode { get; set; }
    }
}
