using System;
using System.Linq;
using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;
using Obnevio.BatchProcessor.Runtime;
using Interop.BPINTERFACES10Lib;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.BatchProcessor;


namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Represents the default properties for <see cref="Zone"/>.
    /// </summary>
    public class ZonePropertiesTemplate : AnnotationPropertiesTemplate
    {
        /// <summary>
        /// Created lazily and shared by every caller. The initialization is not synchronized.
        /// </summary>
        private static ZonePropertiesTemplate noZoneTemplate;

        /// <summary>
        /// By default exactly one zone is allowed, with both the minimum and maximum set to 1.
        /// </summary>
        private int minZones = 1;
        private int maxZones = 1;
        private string defaultZoneName = Resources.ZoneProcess_DefaultZoneName;

        INameService nameService;

        /// <summary>
        /// Settings are looked up under this key. It defaults to the type's full name unless the
        /// public constructor supplies another.
        /// </summary>
        private string settingsTypeKey = typeof(ZonePropertiesTemplate).FullName;
        /// <summary>
        /// Initialize a new instance of the ZoneSettings class.
        /// </summary>
        /// <param name="settingsKey">The key to load settings.</param>
        public ZonePropertiesTemplate(string settingsKey)
        {
            this.settingsTypeKey = settingsKey;
        }

        internal ZonePropertiesTemplate() { }

        private Type zoneType = typeof(Zone);
        private bool useUniqueZoneNames = true;

        /// <summary>
        /// Gets a zone properties template that does not allow any zones
        /// </summary>
        public static ZonePropertiesTemplate NoZoneTemplate
        {
            get
            {
                if (noZoneTemplate == null)
                {
                    noZoneTemplate = new ZonePropertiesTemplate();
                    noZoneTemplate.minZones = 0;
                    noZoneTemplate.maxZones = 0;
                }
                return noZoneTemplate;
            }
        }

        /// <summary>
        /// Gets the minimum number of zones that this template allows.
        /// </summary>
        public virtual int MinimumZones
        {
            get { return this.minZones; }
            protected set
            {
                this.minZones = value;
            }
        }

        /// <summary>
        /// Gets the maximum number of zones that this template allows.
        /// </summary>
        public virtual int MaximumZones
        {
            get { return this.maxZones; }
            protected set
            {
                this.maxZones = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of zone that this template create.
        /// </summary>
        public virtual Type ZoneType
        {
            get { return this.zoneType; }
            protected set
            {
                this.zoneType = value;
            }
        }

        /// <summary>
        /// Gets the default name for the zone.
        /// </summary>
        public virtual string DefaultZoneName
        {
            get { return this.defaultZoneName; }
            protected set
            {
                this.defaultZoneName = value;
            }
        }

        /// <summary>
        /// Gets the default size of the new zones.
        /// </summary>
        public virtual Size DefaultZoneSize
        {
            // Reads a configured value under this name, falling back to the textbox size. The
            // setter writes only that fallback, so a configured setting still takes precedence.
            get { return this.GetSetting<Size>("DefaultZoneSize", this.DefaultTextboxSize); }
            protected set
            {
                DefaultTextboxSize = value;
            }
        }

        /// <summary>
        /// Gets the default unit of the new zones.
        /// </summary>
        public virtual ZoneExUnitEnum DefaultZoneUnit
        {
            // Read from the global options on every access, with percentage as the default.
            get { return (BPManager.Instance.Options as IBPOptionsEx)?.GetOption<ZoneExUnitEnum?>("DefaultZoneUnit") ?? ZoneExUnitEnum.bpZoneExUnitPercent; }
        }

        /// <summary>
        /// Gets the default location of the new zones.
        /// </summary>
        public virtual Point DefaultZoneLocation
        {
            get { return this.GetSetting<Point>("DefaultZoneLocation", this.DefaultTextboxLocation); }
            protected set
            {
                DefaultTextboxLocation = value;
            }
        }

        /// <summary>
        /// Gets the rectangle that represents the zone.
        /// </summary>
        public virtual Rectangle DefaultZoneRectangle
        {
            get { return new Rectangle(DefaultZoneLocation, DefaultZoneSize); }
        }

        /// <summary>
        /// Gets or sets whether zone names should be unique.
        /// </summary>
        public virtual bool UseUniqueZoneNames
        {
            get { return useUniqueZoneNames;}
            protected set
            {
                useUniqueZoneNames = value;
            }
        }

        /// <summary>
        /// Gets or sets the name service to determine the name of the zone.
        /// </summary>
        public virtual INameService NameService
        {
            get
            {
                // The service is fetched on first use and cached. A null result is not cached, so
                // the lookup is retried next time.
                if(nameService == null)
                    nameService = BPManager.Instance.GetService<INameService>();
                return nameService;
            }
            protected set
            {
                nameService = value;
            }
        }

        private string SuggestNewName(ZoneCollection collection)
        {
            return SuggestNewName(this.defaultZoneName, collection);
        }
	    /// <summary>
	    /// Suggest a unique zone name given the original zone name as a base.
	    /// </summary>
	    /// <param name="originalName">The original the zone is based off of.</param>
	    /// <returns>Returns a unique zone name that is based off of the original name.</returns>
        protected internal virtual string SuggestNewName(string originalName, ZoneCollection collection)
        {
            // With unique names turned off, every zone gets the default name and originalName is
            // ignored.
            if (!this.UseUniqueZoneNames) return this.DefaultZoneName;
            INameService nameService = this.NameService;
            // If no name service is registered, a BPNameService is added to the manager first, so
            // later lookups find it.
            if (nameService == null)
            {
                ((System.ComponentModel.Design.IServiceContainer)BPManager.Instance).AddService(typeof(INameService), new Obnevio.BatchProcessor.Runtime.BPNameService());
                nameService = this.NameService;
            }
            return nameService.SuggestZoneName(collection.Owner as ISessionItem, originalName);
        }

        /// <summary>
        /// Creates a new zone.
        /// </summary>
        /// <returns>The new zone that is created.</returns>
        protected internal virtual Zone CreateNewZone(ZoneCollection collection)
        {
            Zone newZone;

            Point zoneLocation;
            if (BPManager.Instance.ItemViewer != null)
            {
                var imageViewerEx = BPManager.Instance.ItemViewer.GetPanelService<IImageViewerEx>();
                if (imageViewerEx == null)
                {
                    zoneLocation = this.DefaultZoneLocation;
                }
                else
                {
                    // When an image viewer is available, a new zone is placed at the image point
                    // under the viewer's top-left corner, so it is visible without scrolling.
                    zoneLocation = imageViewerEx.GetImagePositionFromClientPosition(new Point(0, 0));
                }
            }
            else
            {
                zoneLocation = this.DefaultZoneLocation;
            }
            // The zone type must have a constructor taking (Point, Size, unit, bool, string). The
            // bool is false for new zones and true for copies.
            newZone = (Zone)Activator.CreateInstance(this.zoneType, zoneLocation, this.DefaultZoneSize, this.DefaultZoneUnit, false, this.SuggestNewName(collection));
            // For zones this override does not reset the rectangle, so the location and size
            // passed to the constructor are kept.
            this.ApplyAnnotationProperties(newZone);
            return newZone;
        }

        /// <summary>
        /// Creates a new copy of a zone.
        /// </summary>
        /// <returns>The new zone that is created.</returns>
        protected internal virtual Zone CreateZoneCopy(Zone source, Point location, ZoneCollection collection)
        {
            // The copy keeps the source's size and unit, but not its location. Its name is derived
            // from the source's name.
            var newZone = (Zone)Activator.CreateInstance(this.zoneType, location, ((TextboxAnnotation)source).Rectangle.Size, source.UnitType, true, this.SuggestNewName(source.Name, collection));
            this.ApplyAnnotationProperties(newZone);
            var newZoneAsSupportAdvancedOptions = newZone as ISupportAdvancedZoneOptions;
            var sourceAsSupportAdvancedOptions = source as ISupportAdvancedZoneOptions;
            if (sourceAsSupportAdvancedOptions != null && newZoneAsSupportAdvancedOptions != null)
            {
                // The options object is assigned, not cloned, so source and copy may share one
                // instance.
                newZoneAsSupportAdvancedOptions.AdvancedOptions = sourceAsSupportAdvancedOptions.AdvancedOptions;
            }
            return newZone;
        }

        /// <summary>
        /// Default implementation to apply a textbox's properties.
        /// </summary>
        /// <param name="textboxAnnotation">The annotation object</param>
        protected override void ApplyTextboxProperties(TextboxAnnotation textboxAnnotation)
        {
            // Unlike the base, this does not set Rectangle, which keeps a zone's constructor-given
            // position and size.
            textboxAnnotation.TextSize = this.DefaultTextSize;
            textboxAnnotation.FillColor = this.DefaultFillColor;
        }

        /// <summary>
        /// Gets the setting from the ProcessItemViewerProperties and app settings
        /// </summary>
        protected T GetSetting<T>(string settingName, T defaultValue)
        {
            return this.GetSetting<T>(settingName, false, defaultValue);
        }

        /// <summary>
        /// Gets the setting from the ProcessItemViewerProperties and the app settings, if it is told to check the app settings first.
        /// </summary>
        protected virtual T GetSetting<T>(string settingName, bool checkAppSettings, T defaultValue)
        {
            T setting = defaultValue;
            if (checkAppSettings)
            {
                // With checkAppSettings set, the application options are consulted first and the
                // result becomes the fallback.
                setting = BaseProject.Settings.ApplicationOptions.GetSetting<T>(settingName, defaultValue);
            }
            string settingsKey = this.settingsTypeKey;
            // The lookup happens only when a settings section exists for this key, yet it reads
            // from ApplicationOptions, not from that section.
            if (BaseProject.Settings.GetContentSettings(settingsKey) != null)
            {
                setting = BaseProject.Settings.ApplicationOptions.GetSetting<T>(settingName, setting);
            }
            return setting;
        }
    }
}
