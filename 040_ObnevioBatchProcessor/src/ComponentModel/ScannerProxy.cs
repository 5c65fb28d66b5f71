/*
 * Wraps a scanner engine and exposes its paper size, paper source and color format settings as
 * readable names. At construction each of three enums is reflected into a value-to-name
 * dictionary. The engine's bitmask properties are then filtered through those dictionaries into
 * cached name lists, built lazily once the engine is initialized. Getters map the engine's current
 * value to a name; setters map a name back to a value and write it only when it differs. Dialog
 * methods raise flags telling the toolbar to refresh, and ClearRefresh lowers them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;


namespace Obnevio.BatchProcessor.ComponentModel
{
    // Complex properties are defined in the Scanner Sdks as Long Numbers that are defined in
    // the PaperSizes Enumertion. This helper class will take a scanner, query its property map
    // extract the avaialable paper sizes, and provide access to them using standard lists.

    /// <summary>
    /// Proxy for the imaging scanner
    /// </summary>
    public class ScannerProxy : EngineProxy
    {
        // Scanner SDK PropertyMap keys
        private const string Prop_PaperSizes = "PAPERSIZES";
        /// <summary>
        /// The singular keys hold the engine's current setting, while the plural keys hold a
        /// bitmask of every value the engine supports.
        /// </summary>
        private const string Prop_PaperSize = "PAPERSIZE";
        private const string Prop_PaperSources = "PAPERSOURCES";
        private const string Prop_PaperSource = "PAPERSOURCE";
        private const string Prop_ColorDepths = "COLORFORMATS";
        private const string Prop_ColorDepth = "COLORFORMAT";
        private const string Prop_UseJPEG = "USEJPEG";

        /// <summary>
        /// Raised by RefreshOptions after the setup dialog and lowered by ClearRefresh or the
        /// property setter.
        /// </summary>
        private bool refreshToolbarList = false;
        /// <summary>
        /// Keys are boxed enum values, so a lookup must pass a value of the same enum type; a boxed
        /// plain int with the same number does not match.
        /// </summary>
        private Dictionary<object, string> paperSizeNames = new Dictionary<object, string>();
        private Dictionary<object, string> paperSourceNames = new Dictionary<object, string>();
        private Dictionary<object, string> paperColorFormatNames = new Dictionary<object, string>();

        /// <summary>
        /// An empty list means not yet built, and each getter that finds one empty rebuilds it from
        /// the engine.
        /// </summary>
        private List<string> paperSizes = new List<string>();
        private List<string> paperSources = new List<string>();
        private List<string> colorFormats = new List<string>();
        /// <summary>
        /// Starts raised, so the first toolbar check refreshes.
        /// </summary>
        private bool refreshToolbar = true;

        /// <param name="progID"></param>
        public ScannerProxy( string progID )
            : base( progID )
        {
            // The name dictionaries depend only on the enums, so they are filled once here, before
            // any engine is initialized.
            this.LoadPaperSizeStrings();
            this.LoadColorFormatStrings();
            this.LoadPaperSourceStrings();
        }

        /// <summary/>
        public override void ShowSetupDialog( IntPtr handle )
        {
            base.ShowSetupDialog( handle );

            this.refreshToolbar = true;
            // The setup dialog may select another scanner, so the cached lists are discarded as
            // well as the toolbar flagged.
            this.RefreshOptions();
        }

        private void RefreshOptions()
        {
            // we should only refresh the options menu when the scanner is changed
            this.refreshToolbarList = true;

            // clear out cached lists
            this.colorFormats.Clear();
            // Clearing makes the next read of PaperSizes, PaperSources or ColorFormats rebuild
            // from the engine.
            this.paperSizes.Clear();
            this.paperSources.Clear();
        }

        /// <summary/>
        public override void ShowOptionsDialog( IntPtr handle )
        {
            base.ShowOptionsDialog( handle );

            // Only the toolbar flag is raised here; the cached lists are kept.
            this.refreshToolbar = true;
        }

        /// <summary/>
        public override void ShowAdvancedDialog( IntPtr handle )
        {
            base.ShowAdvancedDialog( handle );

            this.refreshToolbar = true;
        }

        /// <summary/>
        public bool RefreshToolbar
        {
            get { return this.refreshToolbar; }
        }

        /// <summary/>
        public bool RefershToolbarList
        {
            get { return refreshToolbarList; }
            set { refreshToolbarList = value; }
        }
        /// <summary/>
        public void ClearRefresh()
        {
            // Lowers both flags, which stay down until the next dialog raises them.
            this.refreshToolbar = false;
            this.refreshToolbarList = false;
        }

        /// <summary/>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<string> PaperSizes
        {
            get
            {
                // While the engine is not initialized the build adds nothing, so the list stays
                // empty and every read retries.
                if ( paperSizes.Count == 0 )
                {
                    CreatePaperSizeList();
                }
                return this.paperSizes.AsReadOnly();
            }
        }

        /// <summary/>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<string> PaperSources
        {
            get
            {
                if ( paperSources.Count == 0 )
                {
                    CreatePaperSourceList();
                }
                return this.paperSources.AsReadOnly();
            }
        }
        /// <summary/>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<string> ColorFormats
        {
            get
            {
                if ( this.colorFormats.Count == 0 )
                {
                    CreateColorFormatList();
                }
                return this.colorFormats.AsReadOnly();
            }
        }

        /// <summary/>
        public virtual string ColorFormat
        {
            get
            {
                // The engine must be Initialize
                if ( this.IsEngineInitialized )
                {
                    int colorFormat;
                    try
                    {
                        // Create the color format list
                        if ( this.colorFormats.Count == 0 )
                        {
                            CreateColorFormatList();
                        }

                        // Get the current color format
                        if ( this[ Prop_ColorDepth ] is IntPtr )
                        {
                            // The engine may report the value as an IntPtr or as another
                            // convertible type; both become an int.
                            colorFormat = ( ( IntPtr ) this[ Prop_ColorDepth ] ).ToInt32();
                        }
                        else
                        {
                            colorFormat = Convert.ToInt32( this[ Prop_ColorDepth ] );
                        }
                    }
                    catch ( InvalidCastException )
                    {
                        // try to recover
                        colorFormat = 1;
                    }

                    // Return the color format name
                    ScanColorDepths depth = ( ScanColorDepths ) colorFormat;
                    // The int is cast to ScanColorDepths so it matches the dictionary's boxed
                    // keys; an unknown value gives an empty string, as does an uninitialized
                    // engine.
                    if ( this.paperColorFormatNames.ContainsKey( depth ) )
                    {
                        return this.paperColorFormatNames[ depth ];
                    }
                }
                return string.Empty;
            }
            set
            {
                // Find the value
                foreach ( KeyValuePair<object, string> pair in paperColorFormatNames )
                {
                    // Names match case-insensitively; a name not in the dictionary leaves the
                    // engine untouched.
                    if ( string.Compare( pair.Value, value, true ) == 0 )
                    {
                        // Found the value, now see if its new
                        int colorFormat;
                        if ( this[ Prop_ColorDepth ] is IntPtr )
                        {
                            colorFormat = ( ( IntPtr ) this[ Prop_ColorDepth ] ).ToInt32();
                        }
                        else
                        {
                            colorFormat = Convert.ToInt32( this[ Prop_ColorDepth ] );
                        }
                        // The engine property is written only when its stored value differs from
                        // the chosen one.
                        if ( colorFormat == ( int ) pair.Key )
                        {
                            // No change tp property needed
                            break;
                        }
                        // Found a new value, set it and return
                        this[ Prop_ColorDepth ] = ( int ) pair.Key;
                        break;
                    }
                }

            }
        }

        /// <summary/>
        public virtual string PaperSource
        {
            get
            {
                // Return if the current value
                if ( this.IsEngineInitialized )
                {
                    if ( paperSources.Count == 0 )
                    {
                        CreatePaperSourceList();
                    }

                    // The property should be a Long
                    object o = this[ Prop_PaperSource ] ?? Obnevio.BatchProcessor.ComponentModel.PaperSources.NoSource;
                    // A missing value reads as NoSource, which is then looked up like any other
                    // source.
                    PaperSources paperSource = ( PaperSources ) Convert.ToInt32( o );
                    // Return the name of it if known
                    if ( this.paperSourceNames != null && this.paperSourceNames.ContainsKey( paperSource ) )
                    {
                        return this.paperSourceNames[ paperSource ];
                    }
                }
                return string.Empty;
            }
            set
            {
                // Find the value
                foreach ( KeyValuePair<object, string> pair in paperSourceNames )
                {
                    if ( string.Compare( pair.Value, value, true ) == 0 )
                    {
                        // Found the value, now see if its new
                        int paperSource = 0;
                        // The current source is read as a short or an int; any other type counts
                        // as 0, so the chosen value is then written unless its key is 0.
                        if ( this[ Prop_PaperSource ] is short )
                        {
                            paperSource = Convert.ToInt32( ( short ) this[ Prop_PaperSource ] );
                        }
                        else if ( this[ Prop_PaperSource ] is int )
                        {
                            paperSource = ( int ) this[ Prop_PaperSource ];
                        }
                        if ( paperSource == ( int ) pair.Key )
                        {
                            // No change to property needed
                            break;
                        }
                        // Found a new value, set it and return
                        this[ Prop_PaperSource ] = ( int ) pair.Key;
                        break;
                    }
                }
            }
        }

        /// <summary/>
        public virtual PaperSources PaperSourceEnumValue
        {
            get
            {
                // return the enum value of the selected Paper Source
                string val = PaperSource;
                // The current source's name is matched back to its key, so a source with no name,
                // or an uninitialized engine, yields NoSource.
                if ( !string.IsNullOrEmpty( val ) )
                {
                    foreach ( KeyValuePair<object, string> pair in paperSourceNames )
                    {
                        if ( 0 == string.Compare( pair.Value, val, true ) )
                        {
                            return ( PaperSources ) pair.Key;
                        }
                    }
                }
                return Obnevio.BatchProcessor.ComponentModel.PaperSources.NoSource;
            }
        }

        /// <summary/>
        public virtual string PaperSize
        {
            get
            {
                if ( this.IsEngineInitialized )
                {
                    if ( paperSizes.Count == 0 )
                    {
                        CreatePaperSizeList();
                    }

                    // The stored value is unboxed straight to PaperSizes, so the engine must
                    // return a value of that enum's underlying type.
                    PaperSizes paper = ( PaperSizes ) this[ Prop_PaperSize ];
                    if ( paperSizeNames.ContainsKey( paper ) )
                    {
                        return paperSizeNames[ paper ];
                    }
                }
                return string.Empty;
            }
            set
            {
                foreach ( KeyValuePair<object, string> pair in paperSizeNames )
                {
                    // Both the stored and the chosen value are compared as long.
                    if ( string.Compare( pair.Value, value, true ) == 0 )
                    {
                        // Found the value, now see if its new
                        if ( ( long ) this[ Prop_PaperSize ] == ( long ) pair.Key )
                        {
                            // No change tp property needed
                            break;
                        }
                        // Found a new value, set it and return
                        this[ Prop_PaperSize ] = ( long ) pair.Key;
                        break;
                    }
                }
            }
        }

        /// <summary/>
        protected void CreatePaperSizeList()
        {
            // This required that the scanner is or has been intialized
            try
            {
                // Any exception, including a failed cast of the mask, is swallowed, and the list
                // keeps whatever it held at that point.
                if ( !this.IsEngineInitialized )
                {
                    return;
                }
                object oAvailablePaperSizes = this[ Prop_PaperSizes ];

                // If we can't get the paper sizes just return
                if ( oAvailablePaperSizes == null )
                {
                    return;
                }

                // The supported sizes must arrive as a boxed long.
                long lAvailablePaperSizes = ( long ) oAvailablePaperSizes;

                // Add the values from the available list to the paperSizes List
                this.paperSizes.Clear();
                PaperSizes availableSizes = ( PaperSizes ) lAvailablePaperSizes;
                foreach ( PaperSizes size in Enum.GetValues( typeof( PaperSizes ) ) )
                {
                    // A member is kept when all of its bits lie inside the mask; if the mask holds
                    // the bits of two sizes, both names are added in the order Enum.GetValues
                    // returns them, while the zero member, which always passes the bit test, is
                    // skipped.
                    if ( ( ( size & availableSizes ) == size ) && ( ( long ) size != 0 ) )
                    {
                        if ( paperSizeNames.ContainsKey( size ) )
                        {
                            paperSizes.Add( paperSizeNames[ size ] );
                        }
                    }
                }
            }
            catch ( Exception )
            {
            }
        }

        /// <summary/>
        protected void CreateColorFormatList()
        {
            // This required that the scanner is or has been intialized
            try
            {
                if ( !this.IsEngineInitialized )
                {
                    return;
                }

                object oAvailableColorFormats = this[ Prop_ColorDepths ];

                // If we can't get the paper sizes just return
                if ( oAvailableColorFormats == null )
                {
                    return;
                }

                // The supported color formats must arrive as a boxed int.
                int lAvailableColorFormat = ( int ) oAvailableColorFormats;

                // Add the values from the available list to the paperSizes List
                this.colorFormats.Clear();
                ScanColorDepths lav = ( ScanColorDepths ) lAvailableColorFormat;
                foreach ( ScanColorDepths lp in Enum.GetValues( typeof( ScanColorDepths ) ) )
                {
                    // The same bit test as for paper sizes: a nonzero member whose bits all lie in
                    // the mask, and which has a name, is added.
                    if ( ( ( lp & lav ) == lp ) && ( ( int ) lp != 0 ) )
                    {
                        if ( paperColorFormatNames.ContainsKey( lp ) )
                        {
                            colorFormats.Add( paperColorFormatNames[ lp ] );
                        }
                    }
                }
            }
            catch ( Exception )
            {
            }

        }

        /// <summary/>
        protected void CreatePaperSourceList()
        {
            try
            {
                if ( !this.IsEngineInitialized )
                {
                    return;
                }

                object oAvailablePaperSources = this[ Prop_PaperSources ];

                // If we can't get the paper sizes just return
                if ( oAvailablePaperSources == null )
                {
                    return;
                }

                // The supported sources must arrive as a boxed int.
                int iAvailablePaperSources = ( int ) oAvailablePaperSources;

                // Add the values from the available list to the paperSizes List
                this.paperSources.Clear();
                PaperSources lav = ( PaperSources ) iAvailablePaperSources;
                foreach ( PaperSources lp in Enum.GetValues( typeof( PaperSources ) ) )
                {
                    // Each nonzero source wholly inside the mask and present in the name
                    // dictionary is added.
                    if ( ( ( lp & lav ) == lp ) && ( ( int ) lp != 0 ) )
                    {
                        if ( paperSourceNames.ContainsKey( lp ) )
                        {
                            paperSources.Add( paperSourceNames[ lp ] );
                        }
                    }
                }
            }
            catch ( Exception )
            {
            }
        }

        private void LoadPaperSizeStrings()
        {
            this.LoadEnumStrings( typeof( PaperSizes ), this.paperSizeNames );
        }
        private void LoadPaperSourceStrings()
        {
            this.LoadEnumStrings( typeof( PaperSources ), this.paperSourceNames );
        }
        private void LoadColorFormatStrings()
        {
            this.LoadEnumStrings( typeof( ScanColorDepths ), this.paperColorFormatNames );
        }
        private void LoadEnumStrings( Type enumType, IDictionary<object, string> dict )
        {
            Activator.CreateInstance( enumType );

            // The public static fields of an enum are its members, one per declared name.
            FieldInfo[] infoList = enumType.GetFields( BindingFlags.Public | BindingFlags.Static | BindingFlags.GetField );

            foreach ( FieldInfo info in infoList )
            {
                string name;
                // Parsing the field name yields the boxed enum value used as the dictionary key.
                object val = Enum.Parse( enumType, info.Name );

                name = info.Name;

                // A DisplayName attribute on the member replaces the field name as the shown text.
                DisplayNameAttribute[] attrib = ( DisplayNameAttribute[] ) info.GetCustomAttributes( typeof( DisplayNameAttribute ), false );
                if ( attrib.Length > 0 )
                {
                    name = attrib[ 0 ].DisplayName;
                }

                // When two members share a value, the first field seen keeps the entry.
                if ( !dict.ContainsKey( val ) )
                {
                    dict.Add( val, name );
                }
            }
        }
    }
}
