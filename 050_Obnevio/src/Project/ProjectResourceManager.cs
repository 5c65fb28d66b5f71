namespace Obnevio.Project
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Drawing;

    using Obnevio.Project.Design;
    using Obnevio.Project;
    using Obnevio.Project.Exceptions;
    using Obnevio.Project.Resources;
    
    /// <summary>
    /// The base project's resource manager, contains all the resources that a project can specify -
    /// compatible and multi-lingual images, icons, strings and miscellanious resources. This object
    /// is used by the project's design environment, but not used by loading applications, therefore
    /// this object can't be used at runtime to extract resources.
    /// </summary>
    public class ProjectResourceManager
    {
        /// <summary>
        /// A special Guid value used to determine that the resource the user is trying to access
        /// is the default resource and not an external one.
        /// </summary>
        public static Guid DefaultResourceID = new Guid("00000000-0000-0000-0000-000000000000");

        /// <summary>
        /// Storage for all icons requested, any repeated requested are given from here
        /// </summary>
        private Dictionary<string, WeakReference> m_Icons;

        /// <summary>
        /// Storage for all images requested, any repeated requested are given from here
        /// </summary>
        private Dictionary<string, WeakReference> m_Images;

        /// <summary>
        /// Storage for all non-default resources
        /// </summary>
        private Dictionary<Guid, ResourceManager> m_OtherResources;

        /// <summary>
        /// Main resource storage accessor, loaded at run-time and used to pull resources from.
        /// </summary>
        private ResourceManager m_defaultResourceManager;
        
        /// <summary>
        /// This is the current language culture being used, useful when designing and creating
        /// multi-lingual projects.
        /// </summary>
        private CultureInfo m_Culture;

        /// <summary>
        /// The value of the id when default resource should be used
        /// </summary>
        private Guid m_defaultGuid;

        /// <summary>
        /// Event notification for when the active language has changed.
        /// </summary>
        public event EventHandler OnLanguageChanged;

        /// <summary>
        /// Create a new resource manager, it has no resources loaded when using this constructor,
        /// use the alternative constructor instead.
        /// </summary>
        public ProjectResourceManager()
        {
            m_Icons = new Dictionary<string, WeakReference>();
            m_Images = new Dictionary<string, WeakReference>();
            m_OtherResources = new Dictionary<Guid, ResourceManager>();
            m_defaultGuid = new Guid("00000000-0000-0000-0000-000000000000");
        }

        /// <summary>
        /// Destructor that closes all open-ended resources
        /// </summary>
        ~ProjectResourceManager()
        {
            // closing all images previously extracted by this object.
            foreach (WeakReference wi in m_Icons.Values)
            {
                Image image = wi.Target as Image;
                if (image != null)
                {
                    image.Dispose();
                }
            }

            m_Icons.Clear();
            m_Icons = null;

            // closing all the images previously extracted by this object
            foreach (WeakReference wi in m_Images.Values)
            {
                Image image = wi.Target as Image;
                if (image != null)
                {
                    image.Dispose();
                }
            }
            m_Images.Clear();
            m_Images = null;
        }

        /// <summary>
        /// Gets/Sets the current active culture - used by all string resources or when
        /// accessing language-specific images.
        /// </summary>
        public CultureInfo CurrentCulture
        {
            [DebuggerStepThrough]
            get { return m_Culture; }
            [DebuggerStepThrough]
            set { m_Culture = value; }
        }

        /// <summary>
        /// Set the owning assembly for this Resource Manager
        /// </summary>
        /// <param name="resourcepath">Specific path to the resources, most likely contains the name of the resource for this assembly</param>
        /// <param name="assembly">Assembly that this resource manager should query from</param>
        public void SetResourceAssembly(String resourcepath, Assembly assembly)
        {
            m_defaultResourceManager = new ResourceManager(resourcepath, assembly);
        }

        /// <summary>
        /// Get a declared language string - uses the default resource
        /// </summary>
        /// <param name="stringid">The item to extract from the default resources, assumed to be a string</param>
        /// <returns>The string found in the resources</returns>
        public string GetString(string stringid)
        {
            try
            {
                if (m_defaultResourceManager == null)
                {
                    return stringid;
                }

                string result = m_defaultResourceManager.GetString(stringid, m_Culture);
                if (result == null)
                {
                    return stringid;
                }
                else
                {
                    return result;
                }
            }
            catch
            {
            }

            return stringid;
        }

        /// <summary>
        /// Get a declared language string from the project.
        /// </summary>
        /// <param name="stringid">String identifier to extract (the key name)</param>
        /// <param name="resourceid">The identifier associated with a registered resource, use DefaultResourceID for the
        /// default project resource manager.</param>
        /// <returns></returns>
        public string GetString(string stringid, Guid resourceid)
        {
            try
            {
                ResourceManager resources;
                if (resourceid.Equals(m_defaultGuid))
                {
                    resources = m_defaultResourceManager;
                }
                else
                {
                    if (!IsExternalResourceRegistered(resourceid))
                    {
                        return stringid;
                    }
                    resources = m_OtherResources[resourceid];
                }
                if (resources == null)
                {
                    return stringid;
                }
                string result = resources.GetString(stringid, m_Culture);
                if (result == null)
                {
                    return stringid;
                }

                return result;
            }
            catch (InvalidOperationException ex)
            {
                BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(111, ex, stringid, resourceid));
            }

            return stringid;
        }

        /// <summary>
        /// Gets a declared language string from the project.
        /// 
        /// Note: This uses the base resource accessor.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string this[string id]
        {
            get
            {
                return GetString(id);
            }
        }

        /// <summary>
        /// Gets a declared language string from the project.
        /// 
        /// Note: You should use this accessor if the resource accessor isn't the base resource.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string this[string id, Guid resourceid]
        {
            get
            {
                return GetString(id, resourceid);
            }
        }

        /// <summary>
        /// Get an icon's associated Image value for a given size from the default
        /// language specific resource manager. An icon may contain multiple icons
        /// for different size and color displays, the specified size will be extracted
        /// only.
        /// 
        /// Please note, this function uses cached resources
        /// </summary>
        /// <param name="id">The string key of the resources specified at design time</param>
        /// <param name="size">The desired size of the image to extract</param>
        /// <returns></returns>
        public Image GetIconImage(string id, int size)
        {
            return GetIconImage(id, size, m_defaultGuid);
        }

        /// <summary>
        /// Get an icon's associated Image value for a given size from a given language specific
        /// resource manager. An icon may contain multiple icons for different size and color
        /// displays, the specified size will be extracted only.
        /// 
        /// Please note, this command cached resources
        /// </summary>
        /// <param name="id">The string key of the resources specified at design time</param>
        /// <param name="size">The desired size of the image to extract</param>
        /// <param name="resourceID">The package specific resource accessor, use DefaultResourceID
        /// for the default project resource manager.</param>
        /// <returns></returns>
        public Image GetIconImage(string id, int size, Guid resourceID)
        {
            if (id.Length == 0)
            {
                return null;
            }

            // the unique key for the caching system
            string key = id + "_" + size.ToString() + "_" + resourceID.ToString() + "_" + (m_Culture == null ? String.Empty : m_Culture.Name);

            // check first to see if this image is in cache, if so then simply return that image
            if (m_Icons.ContainsKey(key))
            {
                WeakReference wref = (WeakReference)m_Icons[key];
                if (wref.IsAlive)
                {
                    return (Image)wref.Target;
                }
                else
                {
                    m_Icons.Remove(key);
                }
            }

            // get the icon first and then convert it to an image to extract desired sizes.
            Icon icon = ExtractIcon(id, size, resourceID);
            if (icon == null)
            {
                return null;
            }

            // convert the icon to an image and then dispose and destroy the icon to save resources
            // then store the image in cache and return it
            Image image = icon.ToBitmap();
            icon.Dispose();
            m_Icons.Add(key, new WeakReference(image));
            return image;
        }

        /// <summary>
        /// Get an icon for a given size from the default language resource manager.
        /// </summary>
        /// <param name="id">The string key of the resource file to extract the icon from</param>
        /// <param name="size">The desired size of the icon to extract</param>
        /// <returns></returns>
        public Icon GetIcon(string id, int size)
        {
            return GetIcon(id, size, m_defaultGuid);
        }

        /// <summary>
        /// Get an icon for a given size from a given language specific resource manager.
        /// </summary>
        /// <param name="id">The string key of the resource file to extract the icon from</param>
        /// <param name="size">The desired size of the icon to extract</param>
        /// <param name="resourceID">The package specific resource accessor, use DefaultResourceID
        /// for the default project resource manager.</param>
        /// <returns></returns>
        public Icon GetIcon(string id, int size, Guid resourceID)
        {
            if (id.Length == 0)
            {
                return null;
            }

            return ExtractIcon(id, size, resourceID);
        }

        /// <summary>
        /// Gets an image for a specified string resource identifier.
        /// 
        /// Please note, this function uses cached resources.
        /// </summary>
        /// <param name="id">The string key of the resources specified at design time</param>
        /// <returns></returns>
        public Image GetImage(string id)
        {
            return GetImage(id, m_defaultGuid);
        }

        /// <summary>
        /// Gets an image for a specified string resource identifier.
        /// 
        /// Please note, this function uses cached resources.
        /// </summary>
        /// <param name="id">The string key of the resources specified at design time</param>
        /// <param name="resourceID">The package specific resource accessor, use DefaultResourceID
        /// for the default project resource manager.</param>
        /// <returns></returns>
        public Image GetImage(string id, Guid resourceID)
        {
            if (id.Length == 0)
            {
                return null;
            }

            ResourceManager resources;

            // the unique key for the caching system
            string key = id + "_" + resourceID.ToString() + "_" + (m_Culture == null ? String.Empty : m_Culture.Name);

            // first try to get it from the cache
            if (m_Images.ContainsKey(key))
            {
                WeakReference wref = (WeakReference)m_Images[key];
                if (wref.IsAlive)
                {
                    return (Image)wref.Target;
                }
                else
                {
                    m_Images.Remove(key);
                }
            }

            if (resourceID.Equals(m_defaultGuid) || (!IsExternalResourceRegistered(resourceID)))
            {
                resources = m_defaultResourceManager;
            }
            else
            {
                resources = m_OtherResources[resourceID];
            }


            if (resources == null)
            {
                return null;
            }

            // get the image from the specified resource and then cache it and return the extracted image
            Image image = (Image)resources.GetObject(id, m_Culture);
            if (image == null)
            {
                return null;
            }
            m_Images.Add(key, new WeakReference(image));
            return image;
        }

        /// <summary>
        /// Gets the contents of a file stored as a string in the resource storage.
        /// </summary>
        /// <param name="id">The identifier of the file in resources</param>
        /// <param name="resourceID">The package specific resource accessor, use DefaultResourceID
        /// for the default project resource manager.</param>
        /// <returns></returns>
        public string GetFile(string id, Guid resourceID)
        {
            if (id.Length == 0)
            {
                return String.Empty;
            }

            ResourceManager resources;
            if (resourceID.Equals(m_defaultGuid) || (!IsExternalResourceRegistered(resourceID)))
            {
                resources = m_defaultResourceManager;
            }
            else
            {
                resources = m_OtherResources[resourceID];
            }

            if (resources == null)
            {
                return id;
            }

            return resources.GetString(id, m_Culture);
        }

        /// <summary>
        /// Gets the contents of a file stored as a string in the resource storage.
        /// </summary>
        /// <param name="id">The identifier of the file in resources</param>
        /// <returns></returns>
        public string GetFile(string id)
        {
            return GetFile(id, m_defaultGuid);
        }

        /// <summary>
        /// [DANGEROUS - Use with care]
        /// This function extracts a binary file from the resource storage into a memory
        /// stream that you can use to import or use with third-party functions.
        /// </summary>
        /// <param name="id">The identifier of the file in resources</param>
        /// <returns></returns>
        public UnmanagedMemoryStream GetStream(string id)
        {
            return GetStream(id, m_defaultGuid);
        }

        /// <summary>
        /// [DANGEROUS - Use with care]
        /// This function extracts a binary file from the resource storage into a memory
        /// stream that you can use to import or use with third-party functions. In client
        /// applications that don't have read/write access, you'll be unable to dump any
        /// of the data to a file - storing them into a memory stream is far safer than
        /// the alternative.
        /// </summary>
        /// <param name="id">The identifier of the file in resources</param>
        /// <param name="resourceID">The package specific resource accessor, use DefaultResourceID
        /// for the default project resource manager.</param>
        /// <returns></returns>
        public UnmanagedMemoryStream GetStream(string id, Guid resourceID)
        {
            if (id.Length == 0)
            {
                return null;
            }

            ResourceManager resources;
            if (resourceID.Equals(m_defaultGuid) || (!IsExternalResourceRegistered(resourceID)))
            {
                resources = m_defaultResourceManager;
            }
            else
            {
                resources = m_OtherResources[resourceID];
            }

            if (resources == null)
            {
                return null;
            }

            return resources.GetStream(id, m_Culture);
        }

        /// <summary>
        /// Registers some external resources with a predefined ID.
        /// </summary>
        /// <param name="resourceID">To be used for storing, make sure that noone else is using
        /// this Guid in the same application.</param>
        /// <param name="assembly">The external assembly that contains the external resource file</param>
        /// <param name="resourcepath">The file path to the resource that should be opened</param>
        /// <returns>True if it was successfully initialized, False otherwise</returns>
        public bool RegisterExternalResource(Guid resourceID, Assembly assembly, string resourcepath)
        {
            if (assembly == null)
            {
                return false;
            }

            // try to set up resource manager for the assembly in the path (in order to set up project resources)
            ResourceManager packageResource = new ResourceManager(resourcepath, assembly);
            if (packageResource == null)
            {
                return false;
            }

            m_OtherResources.Add(resourceID, packageResource);

            return true;
        }

        /// <summary>
        /// Unregister an external resource, or a set of external resources with a package (that was registered
        /// via the designer).
        /// </summary>
        /// <param name="resourceID">The identifier that was registered with a resource, or package of resources.</param>
        /// <returns>True if the resource was found and removed, false if the resource didn't exist in the first place.</returns>
        public bool UnregisterExternalResource(Guid resourceID)
        {
            return (m_OtherResources.ContainsKey(resourceID) ? m_OtherResources.Remove(resourceID) : false);
        }

        /// <summary>
        /// Check to see if a given external resource has been registered.
        /// </summary>
        /// <param name="resourceID">The identifier that was registered with a resource, or package of resources.</param>
        /// <returns>True if the specified ID is registered, false otherwise.</returns>
        public bool IsExternalResourceRegistered(Guid resourceID)
        {
            return m_OtherResources.ContainsKey(resourceID);
        }

        public void NotifyLanguageChanged()
        {
            if (OnLanguageChanged != null)
            {
                OnLanguageChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Helper function to extract an icon's image from the predefined resource manager.
        /// 
        /// Please note, this function is uncached.
        /// </summary>
        /// <param name="id">The string key of the resource manager to extract from</param>
        /// <param name="size">The size of the icon to extract</param>
        /// <param name="resourceID">The package specific resource accessor, use DefaultResourceID
        /// for the default project resource manager.</param>
        /// <returns>The icon, otherwise null if the size or icon aren't found</returns>
        private Icon ExtractIcon(string id, int size, Guid resourceID)
        {

            try
            {
                // load icon (as an object) from the id of the resource manager storage
                // return the icon itself

                ResourceManager resources;
                if (resourceID.Equals(m_defaultGuid) || (!IsExternalResourceRegistered(resourceID)))
                {
                    resources = m_defaultResourceManager;
                }
                else
                {
                    resources = m_OtherResources[resourceID];
                }


                if (resources == null)
                {
                    return null;
                }

                Icon icon = (Icon)resources.GetObject(id, m_Culture);
                if (icon == null)
                {
                    return null;
                }

                // the icon may exist but perhaps not for the specified size, in some cases thats ok
                // icons can have a single icon in them which we'll try to resize, otherwise in the case
                // of the image controller anything that doesn't match squarely isn't used (otherwise 
                // the toolbar would look awful if the size can't be found)
                if (!icon.Width.Equals(size))
                {
                    // try to resize anyways - the resize will usually work for single-icon images
                    icon = new Icon(icon, new Size(size, size));
                }

                return icon;
            }
            catch
            {
            }
            return null;
        }
    }
}
