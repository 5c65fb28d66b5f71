using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Services;
using Obnevio.Metadata.UI.Error;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace Obnevio.Metadata
{
    /// <summary>
    /// The Component designer for the <see cref="MetadataProperty"/> class. <para/>
    /// This designer is not suitable for implementation on Web pages as it will not return the correct values for any controls that
    /// are used by pages.
    /// </summary>
    public sealed class MetadataPropertyDesigner : IServiceContainer, IServiceProvider, IMetadataPageService, IDisposable
    {
        /// <summary>
        /// UNKNOWN is never added to pages, so this default only lasts until the constructor stores
        /// the caller's choice.
        /// </summary>
        private ObnevioMetadataPage selectedPage = ObnevioMetadataPage.UNKNOWN;
        /// <summary>
        /// Filled once by the constructor in a fixed order that does not depend on the flags value;
        /// Pages returns this same list.
        /// </summary>
        private List<ObnevioMetadataPage> pages =
           new List<ObnevioMetadataPage>();

        MetadataProperty metadataProperty;
        /// <summary>
        /// Created on first use by the ServiceContainer property, not in the constructor.
        /// </summary>
        private ObnevioServiceContainer serviceContainer;
        private bool isImport;

        /// <summary>
        /// Gets the MetadataProperty that the <see cref="MetadataPropertyDesigner"/> is designing.
        /// </summary>
        public MetadataProperty MetadataProperty
        {
            get
            {
                return this.metadataProperty;
            }
        }

        public bool IsImport
        {
            get { return this.isImport; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataPropertyDesigner"/> class.
        /// </summary>
        /// <param name="metadataProperty">The metadata property to design.</param>
        /// <param name="pages">The metadata pages to display.</param>
        /// <param name="selectedPage">Ths metadata page selected.</param>
        /// <param name="isImport">Indicate whether the dialog is for import.</param>
        /// <exception cref="ArgumentNullException">The <paramref name="metadataProperty"/> argument is <c>null</c>.</exception>
        public MetadataPropertyDesigner(MetadataProperty metadataProperty,
           ObnevioMetadataPages pages,
           ObnevioMetadataPage selectedPage,
           bool isImport)
        {
            if (metadataProperty == null)
                throw ER.NewArgumentNullException(nameof(metadataProperty));

            // Each check needs every bit of the flag to be set, so a flag made of several bits
            // only adds its page when all of them are present. Pages are appended in this fixed
            // order, which is the order Pages returns.
            if ((pages & ObnevioMetadataPages.ATTACHMENTS) == ObnevioMetadataPages.ATTACHMENTS)
            {
                this.pages.Add(ObnevioMetadataPage.ATTACHMENTS);
            }
            if ((pages & ObnevioMetadataPages.DISTRIBUTES) == ObnevioMetadataPages.DISTRIBUTES)
            {
                this.pages.Add(ObnevioMetadataPage.DISTRIBUTES);
            }
            if ((pages & ObnevioMetadataPages.DOCUMENTNAME) == ObnevioMetadataPages.DOCUMENTNAME)
            {
                this.pages.Add(ObnevioMetadataPage.DOCUMENTNAME);
            }
            if ((pages & ObnevioMetadataPages.GENERAL) == ObnevioMetadataPages.GENERAL)
            {
                this.pages.Add(ObnevioMetadataPage.GENERAL);
            }
            if ((pages & ObnevioMetadataPages.LINKGRP) == ObnevioMetadataPages.LINKGRP)
            {
                this.pages.Add(ObnevioMetadataPage.LINKGRP);
            }
            if ((pages & ObnevioMetadataPages.LINKS) == ObnevioMetadataPages.LINKS)
            {
                this.pages.Add(ObnevioMetadataPage.LINKS);
            }
            if ((pages & ObnevioMetadataPages.SIGNATURES) == ObnevioMetadataPages.SIGNATURES)
            {
                this.pages.Add(ObnevioMetadataPage.SIGNATURES);
            }
            if ((pages & ObnevioMetadataPages.SIGNING) == ObnevioMetadataPages.SIGNING)
            {
                this.pages.Add(ObnevioMetadataPage.SIGNING);
            }
            if ((pages & ObnevioMetadataPages.TAGS) == ObnevioMetadataPages.TAGS)
            {
                this.pages.Add(ObnevioMetadataPage.TAGS);
            }
            if ((pages & ObnevioMetadataPages.TEMPLATEFIELDS) == ObnevioMetadataPages.TEMPLATEFIELDS)
            {
                this.pages.Add(ObnevioMetadataPage.TEMPLATEFIELDS);
            }
            if ((pages & ObnevioMetadataPages.VERDETAILS) == ObnevioMetadataPages.VERDETAILS)
            {
                this.pages.Add(ObnevioMetadataPage.VERDETAILS);
            }
            if ((pages & ObnevioMetadataPages.VERHISTORY) == ObnevioMetadataPages.VERHISTORY)
            {
                this.pages.Add(ObnevioMetadataPage.VERHISTORY);
            }
            if ((pages & ObnevioMetadataPages.SIGDETAILS) == ObnevioMetadataPages.SIGDETAILS)
            {
                this.pages.Add(ObnevioMetadataPage.SIGDETAILS);
            }

            // The selected page must be one of the enabled pages. UNKNOWN is never added, so
            // passing it always throws here.
            this.selectedPage = selectedPage;
            if (!this.pages.Contains(this.selectedPage))
            {
                throw ER.NewInvalidOperationException(ObnevioMetadataUiErrorCode.UserControlInvalidSelectedTab, SR.GetEnumDisplayName(typeof(ObnevioMetadataPage), this.selectedPage));
            }

            this.metadataProperty = metadataProperty;
            this.isImport = isImport;
        }

        /// <summary>
        /// Gets or sets the selected metadata page to edit in the designer.
        /// </summary>
        /// <value>The selected metadata page to edit in the designer.</value>
        public ObnevioMetadataPage SelectedPage
        {
            get
            {
                return this.selectedPage;
            }
            set
            {
                this.selectedPage = value;
            }
        }

        /// <summary>
        /// Gets the metadata pages that are supported in the designer. (read-only)
        /// </summary>
        /// <value>The metadata pages supported in the designer.(read-only)</value>
        public ICollection<ObnevioMetadataPage> Pages
        {
            get
            {
                return this.pages;
            }
        }

        /// <summary>
        /// Built lazily, so the container and its registrations appear on the first service request
        /// or registration.
        /// </summary>
        private ObnevioServiceContainer ServiceContainer
        {
            get
            {
                if (this.serviceContainer == null)
                    this.serviceContainer = CreateServiceContainer();

                return this.serviceContainer;
            }
        }

        private ObnevioServiceContainer CreateServiceContainer()
        {
            ObnevioServiceContainer container =
               new ObnevioServiceContainer();

            // Registering under every implemented interface and under the concrete type means a
            // request for IMetadataPageService, IServiceProvider, IServiceContainer, IDisposable
            // or MetadataPropertyDesigner returns this instance.
            Type t = GetType();
            Type[] interfaces =
               t.GetInterfaces();

            //add all found interfaces
            //that the control designer impliments
            foreach (Type i in interfaces)
            {
                container.AddService(i, this);
            }

            //add the control designer itself
            container.AddService(t, this);

            return container;
        }

        /// <summary>
        /// Gets the appropriate help topic for the specified page. This is intended for use with
        /// hosting applications.
        /// </summary>
        public int GetHelpTopic()
        {
            // The topic depends only on the selected page and the import mode, not on Pages.
            // Import topics run from 2000 to 2006 and the others from 1000 to 1005; LINKS and
            // LINKGRP share 1001. A page with no topic in the current mode throws
            // NotSupportedException, and so do DOCUMENTNAME and UNKNOWN, so a host must be ready
            // for it.
            switch (selectedPage)
            {
                case ObnevioMetadataPage.TEMPLATEFIELDS:
                    return isImport ? 2004 : 1003;
                case ObnevioMetadataPage.TAGS:
                    return isImport ? 2003 : 1000;
                case ObnevioMetadataPage.GENERAL:
                    if (isImport == true)
                    {
                        return 2000;
                    }
                    else
                        throw ER.NewNotSupportedException();
                case ObnevioMetadataPage.ATTACHMENTS:
                    if (isImport == true)
                    {
                        return 2001;
                    }
                    else
                        throw ER.NewNotSupportedException();
                case ObnevioMetadataPage.DISTRIBUTES:
                    if (isImport == true)
                    {
                        return 2002;
                    }
                    else
                        throw ER.NewNotSupportedException();
                case ObnevioMetadataPage.VERDETAILS:
                    if (isImport == true)
                    {
                        return 2005;
                    }
                    else
                        throw ER.NewNotSupportedException();
                case ObnevioMetadataPage.SIGNING:
                    if (isImport == true)
                    {
                        return 2006;
                    }
                    else
                        throw ER.NewNotSupportedException();
                case ObnevioMetadataPage.LINKS:
                    if (isImport == true)
                    {
                        throw ER.NewNotSupportedException();
                    }
                    else
                        return 1001;
                case ObnevioMetadataPage.LINKGRP:
                    if (isImport == true)
                    {
                        throw ER.NewNotSupportedException();
                    }
                    else
                        return 1001;
                case ObnevioMetadataPage.VERHISTORY:
                    if (isImport == true)
                    {
                        throw ER.NewNotSupportedException();
                    }
                    else
                        return 1002;
                case ObnevioMetadataPage.SIGNATURES:
                    if (isImport == true)
                    {
                        throw ER.NewNotSupportedException();
                    }
                    else
                        return 1004;
                case ObnevioMetadataPage.SIGDETAILS:
                    if (isImport == true)
                    {
                        throw ER.NewNotSupportedException();
                    }
                    else
                        return 1005;
                case ObnevioMetadataPage.UNKNOWN:
                default:
                    throw ER.NewNotSupportedException();
            }
        }

        #region IServiceContainer Members

        /// <summary>
        /// Returns an object that implements the requested
        /// service.
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        public object GetService(Type serviceType)
        {
            // The first call builds the container, so this designer's own types resolve even if
            // nothing was ever added.
            return ServiceContainer.GetService(serviceType);
        }

        /// <summary>
        /// The explicit members delegate unchanged; only the two-argument AddService and the
        /// one-argument RemoveService are public on the class.
        /// </summary>
        void IServiceContainer.AddService(Type serviceType,
           ServiceCreatorCallback callback,
           bool promote)
        {
            ServiceContainer.AddService(serviceType, callback, promote);
        }

        void IServiceContainer.AddService(Type serviceType,
           ServiceCreatorCallback callback)
        {
            ServiceContainer.AddService(serviceType, callback);
        }

        void IServiceContainer.AddService(Type serviceType,
           object serviceInstance,
           bool promote)
        {
            ServiceContainer.AddService(serviceType, serviceInstance, promote);
        }

        /// <summary>
        /// Adds the specified service instance to the service container.
        /// </summary>
        /// <param name="serviceType"></param>
        /// <param name="serviceInstance"></param>
        public void AddService(Type serviceType, object serviceInstance)
        {
            ServiceContainer.AddService(serviceType, serviceInstance);
        }

        void IServiceContainer.RemoveService(Type serviceType,
           bool promote)
        {
            ServiceContainer.RemoveService(serviceType, promote);
        }

        /// <summary>
        /// Removes the service instance of the service type specified.
        /// </summary>
        /// <param name="serviceType"></param>
        public void RemoveService(Type serviceType)
        {
            ServiceContainer.RemoveService(serviceType);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes of the resources (other than memory) used by the
        /// <see cref="MetadataPropertyDesigner"/>.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
