using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.UI;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.UI.Controls;
using Obnevio.UI.EditPanel;
using System;
using System.ComponentModel;
using System.Drawing;
using Obnevio.QuickFields.Processes.Proxies;

namespace Obnevio.QuickFields.Processes
{
    /// <summary>
    /// ZoneProcess for finding distinct rectangles and converting them to strings representing the rectangle's positional rank.
    /// </summary>
    [SRDisplayName("OMRFindRegionsWizardName")]
    [AnnotationCollectionOwner(RefreshNameProperty = false, RefreshProperties = new string[] { "MatchRegion", "SearchRegion" })]
    public class FindCheckboxesWizard : IZoneItem, IDisposable, IReadOnlyService
    {
        #region Private Members
        // Zone template for this wizard: index 0 is the match (sample) zone and index 1 is the
        // search zone. No zone is required and at most two are allowed.
        private class FindCheckboxWizardZoneProperties : ZonePropertiesTemplate
        {
            public FindCheckboxWizardZoneProperties() : base("FindCheckboxWizard")
            {
                MinimumZones = 0;
                MaximumZones = 2;
                UseUniqueZoneNames = false;
                DefaultIsVisible = false;
                DefaultZoneName = string.Empty;
            }

            /// <summary>
            /// Zone rectangles default to percent units, so they follow page size rather than pixel
            /// count.
            /// </summary>
            public override Interop.BPINTERFACES10Lib.ZoneExUnitEnum DefaultZoneUnit
            {
                get
                {
                    return Interop.BPINTERFACES10Lib.ZoneExUnitEnum.UNIT_PERCENT;
                }
            }
        }

        private string tokenPrefix;
        private AutoOMRSearchZoneCollection zones;
        private RegionType searchType;
        private OMRGroupingType exclusiveGroupMatch;
        private Pair<string, int> tokenNameFormat;
        private AutoOMRTokenValuesInformation tokenValues;
        private int subgroupWidth;

        private bool readOnly;
        #endregion

        /// <summary>
        /// Default Contructor
        /// </summary>
        public FindCheckboxesWizard(AutoOMRCollection group)
        {
            // Zones are not created here; SearchRegion and MatchRegion index into the collection,
            // so InvisibleSetRegions must run before they are used.
            this.zones = new AutoOMRSearchZoneCollection(this, new FindCheckboxWizardZoneProperties());
            this.exclusiveGroupMatch = OMRGroupingType.IsMarked;
            this.searchType = RegionType.Rectangle;
            this.tokenPrefix = string.Empty;
            this.subgroupWidth = 0;
            this.tokenValues = new AutoOMRTokenValuesInformation();
        }

        /// <summary>
        /// Sets the prefix used for the token text.
        /// </summary>
        [Sortable(1)]
        [SRDisplayName("OMRTokenNameDisplayName")]
        [SRInstructions("OMRTokenNameInstructions")]
        [EditControl(typeof(EditTextBoxControl),
            ShowInstructions = true)]
        [HREditPanelHelp("OMRTokenName_Title", "OMRTokenName_Text")]
        public string TokenPrefix
        {
            get
            {
                return tokenPrefix;
            }
            set
            {
                tokenPrefix = value;
            }
        }

        /// <summary>
        /// Sets the exclusivity grouping rule for checkbox groups.
        /// </summary>
        [Sortable(2)]
        [SRDisplayName("OMRExclusiveGroupingDisplayName")]
        [SRInstructions("OMRExclusiveGroupingInstructions")]
        [EditControl(typeof(EditRadioEnumControl), new object[] { typeof(OMRGroupingType) }, ShowInstructions = true)]
        [HREditPanelHelp("OMRGrouping_Title", "OMRGrouping_Text")]
        [HREditPanelHelpItem("OMRGrouping_Grouped_Title", "OMRGrouping_Grouped_Text", 1)]
        [HREditPanelHelpItem("OMRGrouping_NotGrouped_Title", "OMRGrouping_NotGrouped_Text", 2)]
        public OMRGroupingType ExclusiveGroupMatch
        {
            get { return exclusiveGroupMatch; }
            set { exclusiveGroupMatch = value; }
        }

        /// <summary>
        /// Sets the token name format of the output.
        /// </summary>
        [Sortable(3)]
        [SRDisplayName("OMRTokenFormatDisplayName")]
        [SRInstructions("OMRTokenFormatInstructions")]
        [EditControl(typeof(AutoOMRFormatEditControl), ShowInstructions = true)]
        public Pair<string, int> TokenNameFormat
        {
            get
            {
                return tokenNameFormat;
            }
            set
            {
                tokenNameFormat = value;
            }
        }

        /// <summary>
        /// Sets the region to search in within a file.
        /// </summary>
        [Browsable(false)]
        public Zone SearchRegion
        {
            get
            {
                return (Zone)zones[1];
            }
            set
            {
                // Only the rectangle is copied into the stored zone, which keeps the existing zone
                // object, its name and its annotation properties.
                if (zones[1] != value)
                {
                    zones[1].Rectangle = value.Rectangle;
                    BPManager.Instance.AnnotationManager.Update(zones);
                }
            }
        }

        /// <summary>
        /// Sets the sample region to match against.
        /// </summary>
        [Browsable(false)]
        public Zone MatchRegion
        {
            get
            {
                return (Zone)zones[0];
            }
            set
            {
                if (zones[0] != value)
                {
                    zones[0].Rectangle = value.Rectangle;
                    BPManager.Instance.AnnotationManager.Update(zones);
                }
            }
        }

        /// <summary>
        /// Sets how the search area is defined.
        /// </summary>
        [Browsable(false)]
        public RegionType SearchType
        {
            get
            {
                return this.searchType;
            }
            set
            {
                if (this.searchType != value)
                {
                    this.searchType = value;
                    // The search zone is shown only for Rectangle search; in any other mode its
                    // rectangle is kept but hidden.
                    zones[1].IsVisible = (value == RegionType.Rectangle);
                    BPManager.Instance.AnnotationManager.Update(zones);
                }
            }
        }

        /// <summary>
        /// Gets whether the search type is over the entire image.
        /// </summary>
        [Browsable(false)]
        public bool SearchEntireImage
        {
            get
            {
                return searchType == RegionType.EntireImage;
            }
        }

        /// <summary>
        /// Sets the search parameters.
        /// </summary>
        [Sortable(4)]
        [SRDisplayName("OMRSearchDisplayName")]
        [SRInstructions("OMRSearchInstructions")]
        [EditControl(typeof(OMRSearchEditControl), ShowInstructions = true)]
        [HREditPanelHelp("OMRSearch_Title", "OMRSearch_Text")]
        [HREditPanelHelpItem("OMRSearch_Sample_Title", "OMRSearch_Sample_Text", 1)]
        [HREditPanelHelpItem("OMRSearch_Area_Title", "OMRSearch_Area_Text", 2)]
        public OMRSearchParameters Search
        {
            get
            {
                // A new snapshot is built on each read; changing it does nothing until it is
                // assigned back.
                return new OMRSearchParameters(SearchRegion, MatchRegion, this.searchType);
            }
            set
            {
                // SearchType is set first so the search zone's visibility is correct before the
                // regions are updated and redrawn.
                SearchType = value.SearchType;
                SearchRegion = value.SearchRegion;
                MatchRegion = value.MatchRegion;
            }
        }

        /// <summary>
        /// Sets token value information for assigning token text and values
        /// </summary>
        [Sortable(5)]
        [SRDisplayName("OMRTokenValuesDisplayName")]
        [EditControl(typeof(AutoOMRTokenValueEditControl))]
        public AutoOMRTokenValuesInformation TokenValues
        {
            get
            {
                return tokenValues;
            }
            set
            {
                tokenValues = value;
            }
        }

        /// <summary>
        /// Gets the zones the zone item is defined with.
        /// </summary>
        [Browsable(false)]
        public ZoneCollection Zones
        {
            get
            {
                return zones;
            }
        }

        /// <summary>
        /// Gets whether the zones are shown on the image.
        /// </summary>
        [Browsable(false)]
        public bool ShowZones
        {
            get { return Zones.Visible; }
        }

        /// <summary>
        /// Gets the fewest and most zones, the limits of the zone template.
        /// </summary>
        [Browsable(false)]
        public int MinimumZones
        {
            get { return Zones.Template.MinimumZones; }
        }

        [Browsable(false)]
        public int MaximumZones
        {
            get { return Zones.Template.MaximumZones; }
        }

        /// <summary>
        /// Suggests a name for the zone to add next.
        /// </summary>
        public string SuggestNewZoneName()
        {
            return Zones.SuggestNewZoneName();
        }

        /// <summary>
        /// Refreshes the quickfields zone definitions.
        /// </summary>
        public void RefreshZones()
        {
            BPManager.Instance.AnnotationManager.Update();
        }

        /// <summary>
        /// Resets the zones to have the corrent value properties and data.
        /// </summary>
        /// <param name="match"></param>
        /// <param name="search"></param>
        public void InvisibleSetRegions(System.Drawing.Rectangle match, EnumWithData<RegionType, System.Drawing.Rectangle> search)
        {
            // Match is added before search, which gives the indexes 0 and 1 that MatchRegion and
            // SearchRegion depend on; calling this again would add more zones after those two.
            Zone match_zone = zones.CreateNewZone();
            match_zone.Rectangle = match;
            match_zone.Name = Resources.MatchRegion;
            match_zone.Text = string.Empty;
            AutoOMRMatchZoneTemplate.Default.ApplyAnnotationProperties(match_zone);
            match_zone.IsVisible = true;
            zones.Add(match_zone);

            Zone search_zone = zones.CreateNewZone();
            search_zone.Rectangle = search.EnumData;
            search_zone.Name = Resources.SearchRegion;
            search_zone.Text = string.Empty;
            AutoOMRSearchZoneTemplate.Default.ApplyAnnotationProperties(search_zone);
            search_zone.IsVisible = (search.EnumValue == RegionType.Rectangle);
            zones.Add(search_zone);

            // Set through the field rather than the property, because visibility was already set
            // above and no annotation update is wanted yet.
            this.searchType = search.EnumValue;

            // The collection must be registered with the annotation manager before the region
            // setters call Update on it.
            BPManager.Instance.AnnotationManager.SetAnnotationCollection(zones, true);
            SearchRegion = search_zone;
            MatchRegion = match_zone;
            ShowingSearchRegions = false;
            RefreshZones();
        }
        
        /// <summary>
        /// Sets and gets whether search regins are visible.
        /// </summary>
        [Browsable(false)]
        public bool ShowingSearchRegions
        {
            get
            {
                return zones.Visible;
            }
            set
            {
                zones.Visible = value;
            }
        }

        /// <summary>
        /// Refreshes zone values.
        /// </summary>
        public void RefreshSearchRegions()
        {
            // Removing the zones and registering them again makes the annotation manager pick up
            // the current zone values.
            BPManager.Instance.AnnotationManager.Remove(zones);
            BPManager.Instance.AnnotationManager.SetAnnotationCollection(zones, false);
        }
        
        /// <summary>
        /// Dispose Function
        /// </summary>
        public void Dispose()
        {
            BPManager.Instance.AnnotationManager.Remove(zones); //ensure they are gone!
        }

        /// <summary>
        /// Sets the grouping width for checkbox subgrouping.
        /// </summary>
        [Browsable(false)]
        public int GroupWidth
        {
            get
            {
                return this.subgroupWidth;
            }
            set
            {
                this.subgroupWidth = value;
            }
        }

        /// <summary>
        /// Fires when ReadOnly changes.
        /// </summary>
        public event EventHandler ReadOnlyChanged;

        /// <summary>
        /// Shows or hides zones and sets whether they can be moved or resized.
        /// </summary>
        [Browsable(false)]
        public bool ReadOnly
        {
            get
            {
                return readOnly;
            }
            set
            {
                if (readOnly != value)
                {
                    readOnly = value;
                    // Both zones must already exist, which means InvisibleSetRegions has to have
                    // run before ReadOnly is changed.
                    MatchRegion.IsReadOnly = readOnly;
                    SearchRegion.IsReadOnly = readOnly;
                    BPManager.Instance.AnnotationManager.Update();

                    if (ReadOnlyChanged != null)
                    {
                        ReadOnlyChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
    }
}
