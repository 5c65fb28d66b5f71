namespace Obnevio.Serialization
{
    using System;
    using System.IO;
    using System.Xml;
    using System.ComponentModel.Design;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Describes objects that can serialize and deserialize themselves to XmlDocument. 
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class XmlDocumentBase : IServiceProvider
    {
        #region Constants
        
        /// <summary>
        /// XML attribute "Id"
        /// </summary>
        public const string XmlAttributeId = "Id";
        
        /// <summary>
        /// XML attribute "Name"
        /// </summary>
        public const string XmlAttributeName = "Name";
        
        /// <summary>
        /// XML attribute "Flags"
        /// </summary>
        public const string XmlAttributeFlags = "Flags";
        
        /// <summary>
        /// XML attribute "Type"
        /// </summary>
        public const string XmlAttributeType = "Type"; 

        #endregion Constants
        /// <summary>
        /// Excluded from binary serialization, so a deserialized copy has no container and
        /// GetService returns null until SetServiceContainer is called again.
        /// </summary>
        [NonSerialized]
        private ServiceContainer serviceContainer;

        /// <summary>
        /// A plain StringWriter reports UTF-16, and XmlDocument.Save writes the writer's encoding
        /// into the XML declaration. Reporting UTF-8 makes saved strings declare encoding="utf-8",
        /// although the string itself is still held as UTF-16 text.
        /// </summary>
        private class UTF8StringWriter : StringWriter
        {
            public UTF8StringWriter(StringBuilder builder)
                : base(builder, CultureInfo.InvariantCulture)
            {
            }

            public UTF8StringWriter(StringBuilder builder, CultureInfo cultureInfo)
                : base(builder, cultureInfo)
            {
            }

            public override Encoding Encoding
            {
                get
                {
                    return Encoding.UTF8;
                }
            }
        }
        #region Protected Abstract and Virutal Methods

        /// <summary>
        /// Construct XmlDocument
        /// </summary>
        /// <param name="document">XmlDocument</param>
        protected abstract void ConstructXmlDocument(XmlDocument document);

        /// <summary>
        /// Load from XmlDocument
        /// </summary>
        /// <param name="document">XmlDocument</param>
        protected abstract void ParseDocument(XmlDocument document);

        #endregion Protected Abstract and Virutal Methods

        #region Public Methods
        
        /// <summary>
        /// Save to xml string.
        /// </summary>
        public static string SaveXml(XmlDocument document)
        {
            // The document is written as it stands; ConstructXmlDocument is not called here.
            using (StringWriter stream = new UTF8StringWriter(new StringBuilder()))
            {
                document.Save(stream);

                return stream.ToString();
            }
        }

        /// <summary>
        /// Save to TextWriter.
        /// </summary>
        public void SaveXml(TextWriter writer)
        {
            // Each save builds a fresh document, so ConstructXmlDocument always starts from an
            // empty one.
            XmlDocument document = new XmlDocument();
            
            this.ConstructXmlDocument(document);

            document.Save(writer);
        }

        /// <summary>
        /// Save to xml stream.
        /// </summary>
        public void SaveXml(Stream stream)
        {
            XmlDocument document = new XmlDocument();
            
            this.ConstructXmlDocument(document);

            document.Save(stream);
        }

        /// <summary>
        /// Save to XmlWriter
        /// </summary>
        public void SaveXml(XmlWriter writer)
        {
            XmlDocument document = new XmlDocument();
            
            this.ConstructXmlDocument(document);

            document.Save(writer);
        }

        /// <summary>
        /// Save to xml string.
        /// </summary>
        public string SaveXml()
        {
            // An empty object saves as null rather than as an empty string. LoadXml treats null as
            // "nothing to load", so the round trip leaves the object unchanged.
            if (this.IsEmptyDocument())
            {
                return null;
            }

            using (StringWriter writer = new UTF8StringWriter(new StringBuilder()))
            {
                this.SaveXml(writer);
                writer.Flush();

                return writer.ToString();
            }
        }

        /// <summary>
        /// Load from xml string.
        /// </summary>
        public void LoadXml(string xml)
        {
            // Null or empty input is ignored and the current state is kept. A string holding only
            // whitespace still reaches XmlDocument.LoadXml and throws.
            if (!string.IsNullOrEmpty(xml))
            {
                XmlDocument document = new XmlDocument();

                document.LoadXml(xml);

                this.ParseDocument(document);
            }
        }

        /// <summary>
        /// Load from xml stream.
        /// </summary>
        public void Load(Stream stream)
        {
            XmlDocument document = new XmlDocument();

            // Unlike LoadXml(string), there is no empty check here; an empty stream throws
            // XmlException before ParseDocument runs.
            document.Load(stream);

            this.ParseDocument(document);
        }

        #endregion Public Methods

        #region Service Container

        /// <summary>
        /// For internal use only outside this library. Do not use. 
        /// </summary>
        public void SetServiceContainer(ServiceContainer container)
        {
            this.serviceContainer = container;
        }

        #endregion Service Container

        #region IServiceProvider Members
        /// <summary>
        /// Gets the service object of the specified type. 
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            // Returns null while no container has been set.
            if (this.serviceContainer != null)
            {
                return this.serviceContainer.GetService(serviceType);
            }

            return null;
        }
        #endregion

        /// <summary>
        /// By default nothing counts as empty, so SaveXml() always returns text.
        /// </summary>
        protected virtual bool IsEmptyDocument()
        {
            return false;
        }

        /// <summary>
        /// Protected Properties. 
        /// </summary>
        protected IServiceContainer ServiceContainer
        {
            get { return this.serviceContainer; }
        }
    }

}
