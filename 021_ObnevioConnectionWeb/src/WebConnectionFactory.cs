/*
 * Creates the web-backed providers for one connection. Repository information and trustee
 * providers are built from the stored WebConnectionInfo, and each document store is fresh. A field
 * validator and the application name come from an optional parent factory. WebConnectionInfo
 * carries the server URL and connection profile these providers use.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor;

namespace Obnevio.Connection.Web
{
    class WebConnectionFactory : IConnectionFactory
    {
        #region constructor
        public WebConnectionFactory(IConnectionFactory parentFactory, WebConnectionInfo info)
        {
            this.parentFactory = parentFactory;
            this.info=info;
        }
        #endregion

        #region IConnectionFactory Members

        /// <summary>
        /// Builds from the factory's own WebConnectionInfo; the connectionInfo argument is not
        /// read.
        /// </summary>
        public IRepositoryInfoProvider CreateRepositoryInformationProvider(ConnectionInfo connectionInfo)
        {
            Initialize();
            return new WebRepositoryInfo(info);
        }

        /// <summary>
        /// With no parent factory there is no validator, and callers receive null.
        /// </summary>
        public IFieldValidator CreateFieldValidator()
        {
            if (parentFactory != null)
                return parentFactory.CreateFieldValidator();
            return null;
        }

        public ITrusteeInfoProvider CreateTrusteeInfoProvider(ConnectionInfo connectionInfo)
        {
            // Needs info.Profile set. A WebConnectionInfo built with only a URL has a null
            // profile, and reading Repository from it throws.
            return new WebTrusteeInfoProvider(info.Url, info.Profile.Repository, info.Profile.User);
        }

        /// <summary>
        /// Returns a new store on each call, so each store keeps its own folder cache.
        /// </summary>
        public IDocumentStore CreateDocumentStore(ConnectionInfo info)
        {
            return new WebDocumentStore();
        }

        #endregion

        #region public members
        /// <summary>
        /// A parent factory's name takes precedence. The literal is used only when there is no
        /// parent.
        /// </summary>
        public string ApplicationName
        {
            get
            {
                if (parentFactory != null)
                    return parentFactory.ApplicationName;
                return "Web Scanning 8.2";
            }
        }
        #endregion

        #region private members

        void Initialize()
        {
            if (initialized)
                return;
            initialized = true;
        }
        #endregion

        #region private variables

        WebConnectionInfo info;
        bool initialized;
        IConnectionFactory parentFactory;
        #endregion
    }

    #region WebConnectionInfo
    /// <summary>
    /// Holds the server URL and profile. The one-argument constructor leaves Profile null until it
    /// is set.
    /// </summary>
    internal class WebConnectionInfo
    {
        #region constructor
        public WebConnectionInfo(string url)
        {
            this.url = url;
        }
        public WebConnectionInfo(string url, ConnectionProfile profile)
        {
            this.url = url;
            this.profile = profile;
        }
        #endregion

        #region public members
        public string Url
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
            }
        }

        public ConnectionProfile Profile { get => profile; set => profile = value; }

        #endregion



        #region private variables
        #region ConnectionProfile profile
        ConnectionProfile profile;
        #endregion

        #region string url
        string url;
        #endregion

        #endregion
    }
    #endregion
}
