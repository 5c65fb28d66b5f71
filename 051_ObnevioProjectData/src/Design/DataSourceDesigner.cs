using Obnevio.Project.Collections;
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace Obnevio.Project.Data.Design
{
    /// <summary>
    /// A designer that provides information about the capabilities and requirements of a data source type.
    /// </summary>
    public class DataSourceDesigner
    {
        /// <summary>
        /// Built only by Initialize and only from visible browse attributes. Null when the adapter
        /// type declares no browse attributes at all, which the browse lookups treat as "nothing
        /// supported".
        /// </summary>
        private Dictionary<BrowseType, DataSourceDialogBrowseAttribute> browseAttributeMap;
        private string otherOptionsDialogType;

        /// <summary>
        /// Starts true so that a designer that has not run CheckIfInstalled, or whose adapter names
        /// no install designer, reports itself as installed.
        /// </summary>
        private bool isInstalled = true;
        private string installationError = string.Empty;

        /// <summary>
        /// Create(TypeConfigurationFile) only instantiates a configured designer type whose simple
        /// Name is in this list and which is defined in this class's own assembly.
        /// </summary>
        private static List<string> dataSourceWhitelist = new List<string>{ "DataSourceDesigner", "DataSourceAttributeDesginer" };
        
        #region Public Properties and Methods
        /// <summary>
        /// Gets a value indicating whether the data source type supports authentication.
        /// </summary>
        public virtual bool RequiresAuthentication
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value representing the type of location setup required for the data source.
        /// </summary>
        public virtual LocationType LocationSetupRequired
        {
            get
            {
                return LocationType.ServerDatabase;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the data source type supports "other options" configuration.
        /// </summary>
        public virtual bool SupportsOtherOptions
        {
            get
            {
                return !string.IsNullOrEmpty(this.otherOptionsDialogType);
            }
        }

        /// <summary>
        /// Gets a value representing the type of the "other options" dialog.
        /// </summary>
        public virtual Type OtherOptionsType
        {
            get
            {
                return TypeGetter.GetType(otherOptionsDialogType);
            }
        }

        /// <summary>
        /// Gets or sets a value representing the string name of the "other options" dialog.
        /// </summary>
        public virtual string OtherOptionsTypeString
        {
            get
            {
                return otherOptionsDialogType;
            }
            set
            {
                otherOptionsDialogType = value;
            }
        }

        public bool IsInstalled
        {
            get
            {
                return isInstalled;
            }
        }

        public string InstallationError
        {
            get
            {
                return installationError;
            }
        }


        /// <summary>
        /// Returns null rather than throwing so that Create falls back to attribute-based designer
        /// lookup for types not in the list.
        /// </summary>
        private static Type ReturnValidTypeOrNull(Type typeToCheck)
        {
            if (!dataSourceWhitelist.Contains(typeToCheck.Name))
                return null;

            if (typeToCheck.Assembly != typeof(DataSourceDesigner).Assembly)
                return null;

            return typeToCheck;
        }

        /// <summary>
        /// Using the provided string, location, and configuration objects, instantiate a new data source type instance.
        /// </summary>
        /// <param name="typeConfigurationFile">The server configuration object.</param>
        /// <returns>A new data source designer instance.</returns>
        public static DataSourceDesigner Create(Obnevio.Configuration.TypeConfigurationFile typeConfigurationFile)
        {
            // A missing "DataSourceDesignerType" entry, an unresolvable type, a type not in the
            // list, or a failed construction all fall through to Create(Type) below.
            string designerType = string.Empty;

            if (typeConfigurationFile.OtherAttributes.TryGetValue("DataSourceDesignerType", out designerType))
            {
                Type outerType = TypeGetter.GetType(designerType);

                if (outerType != null)
                {
                    Type innerType = ReturnValidTypeOrNull(outerType);

                    if (innerType != null)
                    {
                        try
                        {
                            // Construction or Initialize failures are shown to the user, not
                            // rethrown, and the attribute-based path is tried instead.
                            DataSourceDesigner dsd = (DataSourceDesigner)Activator.CreateInstance(innerType);
                            dsd.Initialize(typeConfigurationFile.Type);
                            return dsd;
                        }
                        catch (Exception ex)
                        {
                            BaseProject.ShowErrorMessage(ex);
                        }
                    }
                }
            }

            // Only reached when no configured designer was produced. Without a resolved adapter
            // type there is nothing to read attributes from.
            if (typeConfigurationFile.Type == null)
                throw new NotLocalizedException(string.Format("The data source type '{0}' could not be found.", typeConfigurationFile.TypeName));

            return Create(typeConfigurationFile.Type);
        }


        /// <summary>
        /// Instantiate a new instance of the data source designer for the specified data source type.
        /// </summary>
        /// <param name="adapterType">The type of the data source for which to return a designer.</param>
        /// <returns>A new instance of the data source designer.</returns>
        public static DataSourceDesigner Create(Type adapterType)
        {
            // Stays null until a designer is chosen, so the finally block initializes exactly the
            // instance being returned.
            DataSourceDesigner dataSource = null;

            try
            {
                // Only a DesignerAttribute whose base type name equals this class's full name
                // counts. The first match wins.
                DesignerAttribute[] designers = AttributeHelper.GetAttributes<DesignerAttribute>(adapterType);
                DesignerAttribute designerAttribute = null;
                Type baseType = typeof(DataSourceDesigner);
                foreach (DesignerAttribute designer in designers)
                {
                    if (string.Equals(baseType.FullName, designer.DesignerBaseTypeName))
                    {
                        designerAttribute = designer;
                        break;
                    }
                }

                // DataSourceDesignerAttribute is consulted only when no matching DesignerAttribute
                // exists.
                if (designerAttribute == null)
                {
                    DataSourceDesignerAttribute dataSourceDesignerAttribute = AttributeHelper.GetAttribute<DataSourceDesignerAttribute>(adapterType);

                    if (dataSourceDesignerAttribute != null)
                    {
                        dataSource = new DataSourceAttributeDesigner(dataSourceDesignerAttribute);
                        return dataSource;
                    }
                }
                else
                {
                    Type devType = TypeGetter.GetType(designerAttribute.DesignerTypeName);
                    // If the designer type name does not resolve, this falls through to the plain
                    // default designer rather than failing.
                    if (devType != null)
                    {
                        dataSource = (DataSourceDesigner)Activator.CreateInstance(devType);

                        if (dataSource != null)
                            return dataSource;
                    }
                }

                // The default designer requires authentication and a server database location.
                dataSource = new DataSourceDesigner();
                return dataSource;
            }
            finally
            {
                // Initialize runs in finally so that every returned designer, whichever branch
                // produced it, has its browse map and install state filled. If an exception leaves
                // dataSource null, nothing runs.
                if (dataSource != null)
                {
                    dataSource.Initialize(adapterType);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the specifed <see cref="Obnevio.BrowseType"/> is supported
        /// for the specified data source type.
        /// </summary>
        /// <param name="browseType">A value representing the browse type.</param>
        /// <returns>True if the specified browse type is supported; otherwise false.</returns>
        public virtual bool SupportsBrowsing(BrowseType browseType)
        {
            return browseAttributeMap != null && browseAttributeMap.ContainsKey(browseType);
        }

        /// <summary>
        /// Gets a value representing the browse attibute for the specified browse type.
        /// </summary>
        /// <param name="browseType">A value representing the browse type.</param>
        /// <returns>A DataSourceDialogBrowseAttribute representing the browse attribute for the specified browse type.</returns>
        public virtual DataSourceDialogBrowseAttribute GetBrowseAttribute(BrowseType browseType)
        {
            DataSourceDialogBrowseAttribute attribute = null;

            if (browseAttributeMap != null)
            {
                browseAttributeMap.TryGetValue(browseType, out attribute);
            }

            return attribute;
        }

        /// <summary>
        /// Intialize the designer 
        /// </summary>
        /// <param name="adapterType">The type of the data source for which to return a designer.</param>
        public virtual void Initialize(Type adapterType)
        {
            // Later attributes with the same BrowseType overwrite earlier ones. Invisible
            // attributes are skipped, so their browse type reads as unsupported.
            DataSourceDialogBrowseAttribute[] attributes = AttributeHelper.GetAttributes<DataSourceDialogBrowseAttribute>(adapterType);

            foreach (DataSourceDialogBrowseAttribute browseAttribute in attributes)
            {
                // The map is created as soon as any attribute exists, even if none is visible, so
                // an empty map and a null map both mean nothing is supported.
                if (browseAttributeMap == null)
                {
                    browseAttributeMap = new Dictionary<BrowseType, DataSourceDialogBrowseAttribute>();
                }

                if (browseAttribute.IsVisible)
                {
                    browseAttributeMap[browseAttribute.BrowseType] = browseAttribute;
                }
            }

            // The install check runs after the browse map is built, and on every Initialize call.
            CheckIfInstalled(adapterType);
        }

        protected virtual void CheckIfInstalled(Type adapterType)
        {
            // Reset so a repeated check does not keep a previous failure. Note that
            // installationError is not cleared here.
            isInstalled = true;

            DesignerAttribute[] designers = AttributeHelper.GetDesigners(adapterType, typeof(DataSourceInstallDesigner));
            foreach (DesignerAttribute designer in designers) 
            {
                try
                {
                    Type devType = TypeGetter.GetType(designer.DesignerTypeName);
                    if (devType != null)
                    {
                        // Only the first install designer whose type resolves is used. The break
                        // below stops the loop whether or not the check passed.
                        DataSourceInstallDesigner dataSorce = (DataSourceInstallDesigner)Activator.CreateInstance(devType);
                        isInstalled = dataSorce.CheckIfInstalled(adapterType);
                        if (!isInstalled)
                        {
                            installationError = dataSorce.GetInstallMessage();

                            // Append the error number for the driver that is not installed. We need this as it will allow a BizAPI client 
                            // determine which driver is not installed. 
                            int baseErrorCode = 15;  // Errors returned through BizAPI need to have an error code block of 15
                            int driverErrorCode = 0; // default to 0 if the driver does not supply a attribute
                                                     // In the DriverErrorCode we don't need to add a base error code because the section of DriverErrorCode is within the driver 
                                                     // that provide the DriverErrorCode. In the AppendErrorCode method, we scape any excess bits.
                            DriverErrorCodeAttribute driverErrorCodeAttribute = AttributeHelper.GetAttribute<DriverErrorCodeAttribute>(adapterType);
                            if (driverErrorCodeAttribute != null)
                            {
                                driverErrorCode = driverErrorCodeAttribute.ErrorCode;
                            }
                            // The message gets block 15 plus the driver's own code, or 0 if the
                            // adapter type has no DriverErrorCodeAttribute.
                            installationError = ER.AppendErrorCode(installationError, baseErrorCode, driverErrorCode);
                        }
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // A failing install designer is reported and the next one is tried.
                    // isInstalled keeps its last value.
                    BaseProject.ShowErrorMessage(ex, true);
                }
            }
        }

        #endregion
    }
}
