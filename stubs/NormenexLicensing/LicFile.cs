// Stand-in for the NormenexLicensing library: one licence file. The maker's format and signing key
// are not available, so this reads a plain XML form and accepts no signature: every licence is
// refused (IsSignatureValid is always false), and no key is made.
//
//   <License serial="..." product="..." version="11" type="Full" expiration="2030-01-01" validity="...">
//     <Feature>...</Feature> <Customer>...</Customer> <Activation>fingerprint or OEM key</Activation>
//     <Signature>...</Signature>
//   </License>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace NormenexLicensing
{
    public class LicFile
    {
        public enum LOADTYPE
        {
            New,
            Store,
        }

        public class Product
        {
            public string m_serialNum = "";
            public string m_name = "";
            public int m_majorVersion;
            public string m_licenseType = "";
            public string m_expirationDate = "";
            public List<string> m_features = new List<string>();
        }

        public Product m_product = new Product();
        public string m_licensevalidity = "";
        public string m_filePath = "";
        private string m_content = "";
        private XElement m_root;
        private string m_customer = "";
        private string m_activation = "";

        public bool LoadLicFile(string content, LOADTYPE loadType)
        {
            try
            {
                m_root = XElement.Parse(content);
            }
            catch (XmlException)
            {
                return false;
            }
            if (m_root.Name != "License")
                return false;
            m_content = content;
            return true;
        }

        public bool ExtractInfo()
        {
            if (m_root == null)
                return false;
            m_product.m_serialNum = (string)m_root.Attribute("serial") ?? "";
            m_product.m_name = (string)m_root.Attribute("product") ?? "";
            string version = (string)m_root.Attribute("version") ?? "";
            if (!int.TryParse(version.Split('.')[0], out m_product.m_majorVersion))
                return false;
            m_product.m_licenseType = (string)m_root.Attribute("type") ?? "";
            m_product.m_expirationDate = (string)m_root.Attribute("expiration") ?? "";
            m_product.m_features = m_root.Elements("Feature").Select(f => f.Value).ToList();
            m_licensevalidity = (string)m_root.Attribute("validity") ?? "";
            m_customer = (string)m_root.Element("Customer") ?? "";
            m_activation = (string)m_root.Element("Activation") ?? "";
            return true;
        }

        /// <summary>
        /// Always false: the stand-in holds no key to check the maker's signature with.
        /// </summary>
        public bool IsSignatureValid()
        {
            return false;
        }

        /// <summary>An OEM licence is bound to an OEM key instead of being activated on a machine.</summary>
        public bool IsActivating()
        {
            return !m_product.m_features.Contains("OEM");
        }

        public bool IsActivated()
        {
            return m_activation.Length > 0;
        }

        public bool IsCorrectlyActivated(string key)
        {
            return IsActivated() && IsSignatureValid() && m_activation == key;
        }

        public string GetSerial()
        {
            return m_product.m_serialNum;
        }

        public string GetLicenseInfo()
        {
            return string.Join("|", m_product.m_serialNum, m_product.m_name, m_product.m_majorVersion.ToString(), m_product.m_licenseType, m_product.m_expirationDate, m_licensevalidity);
        }

        /// <summary>"feature,expirydate|feature,expirydate|"</summary>
        public string GetFeatures(string serial)
        {
            return string.Concat(m_product.m_features.Select(f => f + "," + m_product.m_expirationDate + "|"));
        }

        public string GetCustomerInfo()
        {
            return m_customer;
        }

        public string GetFileContent()
        {
            return m_content;
        }

        public bool SaveContent(string path)
        {
            try
            {
                File.WriteAllText(path, m_content);
                return true;
            }
            catch (Exception e)
            {
                InternalLog.Log.TraceEvent(System.Diagnostics.TraceEventType.Error, 0, "SaveContent: {0}", e.Message);
                return false;
            }
        }
    }
}
