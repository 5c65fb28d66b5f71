using Obnevio.QuickFields.Processes;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.Project.Data;
using Obnevio.Project.Data.UI;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;


namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// Specifies the settings to use when searching a page for an OMR
    /// </summary>
    /// <remarks>Although settings were already stored using other classes, 
    /// it was decided to create this one for convienence and readability</remarks>
    public class OMRSearchParameters
    {
        Zone searchRegion;
        Zone matchRegion;
        RegionType wholePage;

        /// <summary>
        /// Creates a new instance of <c>OMRSearchParameters</c>
        /// </summary>
        public OMRSearchParameters()
        {
            // Empty zones stand for no region yet; searching the whole page is the default.
            this.searchRegion = new Zone();
            this.matchRegion = new Zone();
            this.wholePage = RegionType.WholePage;
        }

        /// <summary>
        /// Creates a new instance of <c>OMRSearchParameters</c>
        /// </summary>
        /// <param name="searchRegion">The search region to use</param>
        /// <param name="matchRegion">The match region to use</param>
        /// <param name="type">The region type (whole page or within search region)</param>
        public OMRSearchParameters(Zone searchRegion, Zone matchRegion, RegionType type)
        {
            this.searchRegion = searchRegion;
            this.matchRegion = matchRegion;
            this.wholePage = type;
        }

        /// <summary>
        /// Gets or sets the region where OMR zones must fall vertically
        /// </summary>
        public Zone SearchRegion
        {
            get { return this.searchRegion; }
            set { this.searchRegion = value; }
        }

        /// <summary>
        /// Gets or sets the region that must match the OMR
        /// </summary>
        public Zone MatchRegion
        {
            get { return this.matchRegion; }
            set { this.matchRegion = value; }
        }

        /// <summary>
        /// Gets or sets whether to search the whole page or just the search region.
        /// </summary>
        public RegionType SearchType
        {
            get { return this.wholePage; }
            set { this.wholePage = value; }
        }
        /// <summary>
        /// Compares a zone object to determine if its values are equal to another zone
        /// </summary>
        /// <param name="obj">A different <see cref="OMRSearchParameters"/> object to compare this instance with </param>
        /// <returns>true if equal; false otherwise</returns>
        public bool ValueEquals(OMRSearchParameters obj)
        {
            // Null gives false. The type test always holds for a non-null argument, since the
            // parameter is already typed.
            if (obj != null && obj is OMRSearchParameters)
            {
                OMRSearchParameters z = (OMRSearchParameters)obj;
                // Equality rests on the rectangles and search type only; other zone properties are
                // ignored. Both zones must be non-null on each side.
                if (z.MatchRegion.Rectangle.Equals(this.MatchRegion.Rectangle))
                    if (z.SearchRegion.Rectangle.Equals(this.SearchRegion.Rectangle))
                        if (z.SearchType == this.SearchType)
                            return true;
                return false;
            }
            else
                return false;
        }
    }


    /// <summary>
    /// Provides information necessary to match identification information to 
    /// a list of recognition results
    /// </summary>
    [Serializable]
    [MemberwiseSerializable]
    [PrimitiveSerializable]
    public class TextIdentificationInformation : ICloneable
    {
        /// <summary>
        /// Holds reference to name string
        /// </summary>
        string name;
        /// <summary>
        /// Holds reference to regular expresion
        /// </summary>
        string regexp;
        /// <summary>
        /// Holds reference to match case boolean
        /// </summary>
        bool matchCase;

        /// <summary>
        /// Constructs a new instance with the default settings
        /// </summary>
        public TextIdentificationInformation()
        {
            name = string.Empty;
            regexp = string.Empty;
            matchCase = true;
        }

        /// <summary>
        /// Constructs a new class from the specified settings
        /// </summary>
        public TextIdentificationInformation(
            string name, 
            string regexp, 
            bool matchCase)
        {
            this.name = name;
            this.regexp = regexp;
            this.matchCase = matchCase;
        }

        /// <summary>
        /// Gets or sets the name of this item.
        /// </summary>
        public string Name
        {
            get { return this.name; }

            set { this.name = value; }
        }

        /// <summary>
        /// Gets or sets the regular expression to match against the OCR results
        /// </summary>
        public string RegExp
        {
            get { return this.regexp; }
            set { this.regexp = value; }
        }

        /// <summary>
        /// Gets or sets whether to match case (TRUE) or ignore case (FALSE) when matching against the OCR results
        /// </summary>
        public bool MatchCase
        {
            get { return this.matchCase; }
            set { this.matchCase = value; }
        }

        #region ICloneable Members

        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        public object Clone()
        {
            // Copies field by field; the strings are shared, which has no effect because strings
            // are immutable.
            return new TextIdentificationInformation()
            {
                Name = name,
                regexp = regexp,
                MatchCase = matchCase
            };
        }
        #endregion
    }


    /// <summary>
    /// Provides information pertaining to common page sizes
    /// </summary>
    [Serializable]
    [MemberwiseSerializable]
    [PrimitiveSerializable]
    public class PageSizeInformation : ICloneable, IComparable
    {
        /// <summary>
        /// Holds reference to use inches boolean
        /// </summary>
        bool useInches;
        /// <summary>
        /// Holds reference to use custom size boolean
        /// </summary>
        bool useCustomSize;
        /// <summary>
        /// Holds reference to custom height value
        /// </summary>
        double customHeight;
        /// <summary>
        /// Holds reference to custom width value
        /// </summary>
        double customWidth;
        /// <summary>
        /// Holds reference to standard size string
        /// </summary>
        string standardSize;

        /// <summary>
        /// Constructs a new PageSizeInformation object with default values
        /// for Letter size - i.e 11x8.5 inches
        /// </summary>
        public PageSizeInformation()
        {
            // Defaults to Letter; the custom width and height are also set to the Letter size so
            // that switching to a custom size starts from 8.5 by 11 inches.
            useInches = true;
            useCustomSize = false;
            customHeight = 11.0;
            customWidth = 8.5;
            standardSize = "Letter";
        }

        /// <summary>
        /// Constructs a new PageSizeInformation object with the specified values
        /// </summary>
        /// <param name="useInches">true to use inches, false to use mm</param>
        /// <param name="useCustomSize">true to use custom size, false to use a predefined standard size</param>
        /// <param name="customHeight">The height (in inches or mm) of the custom size
        /// (used only if <paramref name="useCustomSize"/> is true)</param>
        /// <param name="customWidth">The width (in inches or mm) of the custom size
        /// (used only if <paramref name="useCustomSize"/> is true)</param>
        /// <param name="standardSize">The standard size that you want to use (used only if <paramref name="useCustomSize"/> is false)</param>
        public PageSizeInformation(
            bool useInches,
            bool useCustomSize,
            double customHeight,
            double customWidth,
            string standardSize)
        {
            this.useInches = useInches;
            this.useCustomSize = useCustomSize;
            this.customHeight = customHeight;
            this.customWidth = customWidth;
            this.standardSize = standardSize;

        }

        #region Public Properties

        /// <summary>
        /// Gets or sets whether or not to use a custom size.
        /// </summary>
        public bool UseCustomSize
        {
            get { return this.useCustomSize; }
            set { this.useCustomSize = value; }
        }

        /// <summary>
        /// Gets whether or not to use inches when the User has selected 
        /// a custom size or when the User has selected a standard size
        /// </summary>
        public bool UseInches 
        {
            // Standard sizes always count as inches; the stored inch flag only applies when a
            // custom size is selected.
            get { return !useCustomSize || CustomUseInches; }
        }


        /// <summary>
        /// Gets or sets whether or not to use inches if the User has selected a custom size
        /// </summary>
        public bool CustomUseInches
        {
            get { return this.useInches; }
            set { this.useInches = value; }
        }

        /// <summary>
        /// Gets or sets the standard size to use (used only if <see cref="UseCustomSize"/> is false)
        /// </summary>
        public string StandardSize
        {
            get { return this.standardSize; }
            set { this.standardSize = value; }
        }

        /// <summary>
        /// Gets or sets the custom width of the page (used only if <see cref="UseCustomSize"/> is true)
        /// </summary>
        public double CustomWidth
        {
            get { return this.customWidth; }
            set { this.customWidth = value; }
        }

        /// <summary>
        /// Gets or sets the custom height of the page (used only if <see cref="UseCustomSize"/> is true)
        /// </summary>
        public double CustomHeight
        {
            get { return this.customHeight; }
            set { this.customHeight = value; }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        public object Clone()
        {
            return new PageSizeInformation()
                {
                    useInches = this.useInches,
                    useCustomSize = this.useCustomSize,
                    customHeight = this.customHeight,
                    customWidth = this.customWidth,
                    standardSize = this.standardSize
                };
        }
        #endregion

        /// <summary>
        /// Gets the string representation of the settings.
        /// </summary>
        public override string ToString()
        {
            // A standard size is shown by its name alone, for example "Letter".
            if (!this.useCustomSize)
                return this.standardSize;

            string measurement;
            if (this.UseInches)
                measurement = "I";
            else
                measurement = "M";
            return "CUSTOM" + measurement + " " + this.customWidth.ToString() + " " + this.customHeight.ToString();
        }

        #region IComparable Members

        /// <summary>
        /// Only tells equal (0) from not equal (1); it never returns a negative value, so it gives
        /// no ordering and serves only as an equality test.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            if (obj is PageSizeInformation)
            {
                PageSizeInformation other = (PageSizeInformation)obj;
                // Compares UseInches, which is true for every standard size, so two standard sizes
                // that differ only in their stored inch flag compare equal.
                if (this.UseCustomSize == other.UseCustomSize && this.UseInches == other.UseInches
                   && this.StandardSize == other.StandardSize &&
                   this.CustomHeight == other.CustomHeight && this.CustomWidth == other.CustomWidth)
                    return 0;
                return 1;
            }
            else { throw new ArgumentException("obj is not the same type as this instance.", "obj"); }
        }
        #endregion

    }

    /// <summary>
    /// Process proxy for database process items.
    /// </summary>
    public abstract class DataSourceProcessProxy : Obnevio.BatchProcessor.ComponentModel.ProcessProxy
    {
        private SourceInformation sourceInformation = new SourceInformation();

        /// <summary>
        /// Initializes a new instance with the specified program id.
        /// </summary>
        /// <param name="progId"></param>
        protected DataSourceProcessProxy(string progId)
            : base(progId)
        {
        }
        /// <summary>
        /// Gets or sets the data source of this proxy item.
        /// </summary>
        [SRDisplayName("LookupSourceDisplayName"),
        Sortable(2),
        EditControl(typeof(DataSourceEditControl), false),
        HREditPanelHelp("LookupSourceDisplayName", "LookupDatabaseSelection")]
        public virtual SourceInformation Source
        {
            get { return sourceInformation; }
            set
            {
                // Reference comparison: assigning the same instance raises no change notification,
                // while an equal but distinct instance does.
                if (this.sourceInformation != value)
                {
                    SourceInformation oldSource = this.sourceInformation;
                    this.sourceInformation = value;
                    OnPropertyChanged("Source", oldSource, value);
                }
            }
        }

        /// <summary>
        /// Loads the items properties from the Session.XML file.
        /// </summary>
        /// <param name="reader">
        /// <see cref="XmlReader"/> for accessing the data pertaining to this item
        /// </param>
        /// <param name="version">The current version of this item.</param>
        /// <param name="provider">
        /// Service provider relating to the request for loading session data
        /// </param>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);

            // The source is read after the base properties, matching the order
            // OnWriteSessionXmlProperties writes them.
            this.Source.ReadXml(reader, version, provider);
        }

        /// <summary>
        /// Saves the items properties to the Session.XML file.
        /// </summary>
        /// <param name="writer"><see cref="XmlWriter"/> for writing the proxy data</param>
        /// <param name="provider">
        /// Service provider relating to the request for saving session data
        /// </param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);

            // Must stay after the base write so the order matches OnReadSessionXmlProperties.
            this.Source.WriteXml(writer, provider);
        }

    }

    /// <summary>
    /// Process proxy for database process items.
    /// </summary>
    [System.ComponentModel.Designer(typeof(Obnevio.QuickFields.Processes.Designers.DataProcessDesigner), typeof(Obnevio.BatchProcessor.BPItemDesigner))]
    [ProcessTypeAttribute(ProcessTypes.User)]
    [Obnevio.BatchProcessor.ComponentModel.Design.ProcessSupport(false, false)]
    public abstract class DataProcessProxy : DataSourceProcessProxy
    {
        private Criteria criteria = new Criteria();
        private bool generateColumnTokens = true;

        /// <summary>
        /// Initializes a new instance with the specified program id.
        /// </summary>
        /// <param name="progId"></param>
        protected DataProcessProxy(string progId)
            : base(progId)
        {

        }

        /// <summary>
        /// Gets or sets the lookup criteria of this proxy item.
        /// </summary>
        [SRDisplayName("LookupCriteriaDisplayName"),
        Sortable(3),
        EditControl(typeof(CriteriaEditControl), false)]
        public virtual Criteria Criteria
        {
            get
            {
                return criteria;
            }

            set
            {
                // Reference comparison, as for Source: only a different instance raises the change
                // notification with the old value.
                if (this.criteria != value)
                {
                    Criteria oldCriteria = this.criteria;
                    this.criteria = value;
                    OnPropertyChanged("Criteria", oldCriteria, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to automatically generate tokens
        /// upon returning or refreshing tokens 
        /// </summary>
        protected bool GenerateColumnTokens 
        {
            get {return this.generateColumnTokens;}
            set{this.generateColumnTokens = value;}
        }

        /// <summary>
        /// Gets the token if there is any.
        /// </summary>
        /// <returns>the token array</returns>
        public override ReadOnlyCollection<Token> GetTokens()
        {
            // Tokens are rebuilt from scratch on every call so that a change of table or columns
            // leaves no stale tokens behind.
            ClearTokens();

            // With no criteria, table or columns, no column tokens are added and only the tokens
            // already held by the base are returned.
            if ((criteria != null) && (criteria.Table != null) && (criteria.Table.Columns != null))
            {
                foreach (Column column in this.criteria.Table.Columns)
                {
                    // Token name is the process name and column name joined by an underscore, for
                    // example a process "Lookup" with column "Id" gives "Lookup_Id".
                    Token token = new Token(string.Format(CultureInfo.CurrentCulture, "{0}_{1}", this.Name, column.Name),
                        column.Type, this, this.Name, column.Name);
                    AddToken(token);
                }
            }
            return base.GetTokens();
        }

        /// <summary>
        /// Loads the items properties from the Session.XML file.
        /// </summary>
        /// <param name="reader">
        /// <see cref="XmlReader"/> for accessing the data pertaining to this item
        /// </param>
        /// <param name="version">The current version of this item.</param>
        /// <param name="provider">
        /// Service provider relating to the request for loading session data
        /// </param>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);

            // Reads criteria after the source read by the base class, mirroring the write order
            // below.
            this.criteria.ReadXml(reader, version, provider);
        }

        /// <summary>
        /// Saves the items properties to the Session.XML file.
        /// </summary>
        /// <param name="writer"><see cref="XmlWriter"/> for writing the proxy data</param>
        /// <param name="provider">
        /// Service provider relating to the request for saving session data
        /// </param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);

            // Criteria follow the source written by the base class; the read override depends on
            // this order.
            this.criteria.WriteXml(writer, provider);
        }

        /// <summary>
        /// Writes the necessary properties to the provided <see cref="XmlWriter"/> object that
        /// stores the properties for the current process.
        /// </summary>
        /// <param name="writer">XmlWriter where properties should be written to.</param>
        /// <param name="provider">
        /// Service provider relating to this request
        /// </param>
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Publishes the source through the rewriting helper rather than Source.WriteXml, then
            // the criteria; readers must expect source first, criteria second.
            PublishSourceInformation(this.Source, writer, provider);
            this.criteria.WriteXml(writer, provider);
        }

        /// <summary>
        /// Writes the current source object, replacing version 9.0.0.0 with 10.1.0.0 so that
        /// the engine can read it.
        /// </summary>
        /// <param name="source">The current source object.</param>
        /// <param name="writer"><see cref="XmlWriter"/> for writing the proxy data.</param>
        /// <param name="provider">
        /// Service provider relating to the request for saving session data.
        /// </param>
        internal static void PublishSourceInformation(SourceInformation source, XmlWriter writer,IServiceProvider provider)
        {
            //Create a string that will hold the content
            StringBuilder sb = new StringBuilder();
            //Create an encoding scheme
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = System.Text.Encoding.UTF8;
            // Leaving the declaration out matters because the text is embedded raw inside the
            // outer document, where a second declaration would make it invalid.
            settings.OmitXmlDeclaration = true;
            using (XmlWriter writer1 = XmlWriter.Create(sb, settings))
            {
                source.WriteXml(writer1, provider);
            }

            sb.Replace("9.0.0.0", "10.1.0.0");

            // The fragment is written raw, so it is not escaped or checked again; it must already
            // be well-formed XML, which is why the inner writer omits its own declaration.
            writer.WriteRaw(sb.ToString());
        }

        /// <summary>
        /// Loads the source object and reloads it with version 9.0.0.0 replaced by 10.1.0.0
        /// </summary>
        /// <param name="reader"><see cref="XmlReader"/> for reading the data pertaining to this item.</param>
        /// <param name="version">The current version of this item.</param>
        /// <param name="provider">
        /// Service provider relating to the request for loading session data.
        /// </param>
        /// <returns>A <see cref="SourceInformation"/> object containing the required description information</returns>
        internal static SourceInformation LoadSourceInformation(XmlReader reader, Version version, IServiceProvider provider)
        {
            SourceInformation source = new SourceInformation();
            source.ReadXml(reader, version, provider);

            //Create a string that will hold the content
            StringBuilder sb = new StringBuilder();
            //Create an encoding scheme
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = System.Text.Encoding.UTF8;
            settings.OmitXmlDeclaration = true;
            using (XmlWriter writer = XmlWriter.Create(sb, settings))
            {
                source.WriteXml(writer, provider);
            }

            // The same textual replacement as in PublishSourceInformation, so a loaded source
            // matches what is published.
            sb.Replace("9.0.0.0", "10.1.0.0");

            using (System.IO.StringReader stringReader = new System.IO.StringReader(sb.ToString()))
            {
                XmlReaderSettings xrSettings = new XmlReaderSettings();
                xrSettings.IgnoreComments = true;
                xrSettings.IgnoreWhitespace = true;
                xrSettings.IgnoreProcessingInstructions = true;
                // Character checking is off so that text written by the inner writer reads back
                // even if it holds characters the default settings would reject.
                xrSettings.CheckCharacters = false;

                using (XmlReader sessionReader = XmlReader.Create(stringReader, xrSettings))
                {
                    // A fresh instance is read from the rewritten text; the first instance only
                    // serves to produce the text and is then dropped.
                    SourceInformation newinfo = new SourceInformation();
                    // Moves the new reader onto the first node, because a freshly created
                    // XmlReader is positioned before the document and ReadXml expects to start on
                    // the source element.
                    sessionReader.Read();
                    newinfo.ReadXml(sessionReader, version, provider);
                    return newinfo;
                }//using
            }//using
        }//func
    }

    /// <summary>
    /// Provides information pertaining to the maximum error in a page's size to
    /// still be considered to be of a certain size
    /// </summary>
    [Serializable]
    [MemberwiseSerializable]
    [PrimitiveSerializable]
    public class PageSizeIDErrorInformation : ICloneable, IComparable
    {
        /// <summary>
        /// Holds reference to use fixed boolean
        /// </summary>
        bool useFixed;
        /// <summary>
        /// Holds reference to fixed error double
        /// </summary>
        double fixedError;
        /// <summary>
        /// Holds reference to ratio error double
        /// </summary>
        double ratioError;
        /// <summary>
        /// holds reference to use inches boolean
        /// </summary>
        bool useInches;

        /// <summary>
        /// Constructs a new instance with default values
        /// </summary>
        public PageSizeIDErrorInformation()
        {
            // Defaults to a fixed tolerance of 0.5 inch; the ratio of 5 only applies once UseFixed
            // is false.
            useFixed = true;
            fixedError = 0.5;
            ratioError = 5;
            useInches = true;
        }

        /// <summary>
        /// Constructs a new instance with the specified values
        /// </summary>
        public PageSizeIDErrorInformation(
            bool useFixed, 
            double fixedError, 
            double ratioError,
            bool useInches)
        {
            this.useFixed = useFixed;
            this.fixedError = fixedError;
            this.ratioError = ratioError;
            this.useInches = useInches;
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets whether or not to use a fixed error (TRUE)
        /// </summary>
        public bool UseFixed
        {
            get { return this.useFixed; }
            set { this.useFixed = value; }
        }

        /// <summary>
        /// Gets or sets the fixed error size (used only when <see cref="UseFixed"/> is true)
        /// </summary>
        public double FixedError
        {
            get { return this.fixedError; }
            set { this.fixedError = value; }
        }

        /// <summary>
        /// Gets or sets the ratio error to use (used when <see cref="UseFixed"/> is false)
        /// </summary>
        public double RatioError
        {
            get { return this.ratioError; }
            set { this.ratioError = value; }
        }

        /// <summary>
        /// Gets or sets whether or not to use inches (TRUE) for the fixed error
        /// </summary>
        public bool UseInches
        {
            get { return this.useInches; }
            set { this.useInches = value; }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        public object Clone()
        {
            return new PageSizeIDErrorInformation()
            {
                useFixed = this.useFixed,
                FixedError = this.fixedError,
                ratioError = this.ratioError,
                useInches = this.useInches
            };
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// As with PageSizeInformation, returns 0 for equal and 1 otherwise, so it is an equality
        /// test rather than an ordering.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            if (obj is PageSizeIDErrorInformation)
            {
                PageSizeIDErrorInformation other = (PageSizeIDErrorInformation)obj;
                if (this.UseFixed == other.UseFixed && this.UseInches == other.UseInches
                   && this.RatioError == other.RatioError &&
                   this.FixedError == other.FixedError)
                    return 0;
                return 1;
            }
            else { throw new ArgumentException("obj is not the same type as this instance.", "obj"); }
        }
        #endregion
    }

    /// <summary>
    /// Provides information necessary to perform a pattern match
    /// </summary>
    [Serializable]
    [MemberwiseSerializable]
    [PrimitiveSerializable]
    public class PatternMatchingInformation : ICloneable
    {
        /// <summary>
        /// Holds reference to token name string
        /// </summary>
        string tokenName;
        /// <summary>
        /// Holds reference to search type enum
        /// </summary>
        SearchType type;
        /// <summary>
        /// Holds reference to input string
        /// </summary>
        string input;
        /// <summary>
        /// Holds reference to lines string
        /// </summary>
        string lines;
        /// <summary>
        /// Holds reference to expression string
        /// </summary>
        string regExp;
        /// <summary>
        /// Holds reference to match case bool
        /// </summary>
        bool matchCase;
        /// <summary>
        /// Holds reference to return enum
        /// </summary>
        PatternMatchingTokenType returnType;        
        /// <summary>
        /// Holds reference to mark invalid bool
        /// </summary>
        bool markInvalid;
        /// <summary>
        /// Holds reference to clear invalid bool
        /// </summary>
        bool clearInvalid;

        /// <summary>
        /// Constructs a new instance of PatternMatchingInformation with the default settings
        /// </summary>
        public PatternMatchingInformation()
        {
            tokenName = string.Empty;
            type = SearchType.Token;
            lines = string.Empty;
            input = string.Empty;
            regExp = string.Empty;
            matchCase = true;
            returnType = PatternMatchingTokenType.OneMatch;
            markInvalid = false;
            clearInvalid = false;
        }

        /// <summary>
        /// Constructs a new instance of PatternMatchingInformation with the specified settings
        /// </summary>
        public PatternMatchingInformation(
            string tokenName,
            SearchType type,
            string lines,
            string input,
            string regexp, 
            bool matchCase, 
            PatternMatchingTokenType returnType,
            bool markInvalid,
            bool clearInvalid)
        {
            this.tokenName = tokenName;
            this.type = type;
            this.lines = lines;
            this.input = input;
            this.regExp = regexp;
            this.matchCase = matchCase;
            this.returnType = returnType;
            this.markInvalid = markInvalid;
            this.clearInvalid = clearInvalid;
        }

        /// <summary>
        /// Gets or sets the name of the output token
        /// </summary>
        public string TokenName
        {
            get { return this.tokenName; }
            set { this.tokenName = value; }
        }

        /// <summary>
        /// Gets or sets what sort value should be used in the pattern matching. 
        /// This can be either a token or a pattern
        /// </summary>
        public SearchType Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        /// <summary>
        /// Gets or sets which lines in the document to search in, with commas separating multiple numbers.  <example>Ex: 1,2</example>
        /// </summary>
        public string Lines
        {
            get { return this.lines; }
            set { this.lines = value; }
        }

        /// <summary>
        /// Gets or sets the token or pattern(regular expression) to look for, based on the value of match type
        /// </summary>
        public string InputData
        {
            get { return this.input; }
            set { this.input = value; }
        }

        /// <summary>
        /// Gets or sets the Regular Expression create based on Input when the Type property is SearchType.Pattern
        /// </summary>
        public string RegExp
        {
            get { return this.regExp; }
            set { this.regExp = value; }
        }

        /// <summary>
        /// Gets or sets whether or not the match should be case sensitive
        /// </summary>
        public bool MatchCase
        {
            get { return this.matchCase; }
            set { this.matchCase = value; }
        }

        /// <summary>
        /// Gets or sets how many matches should be turned into tokens
        /// </summary>
        public PatternMatchingTokenType ReturnType
        {
            get { return this.returnType; }
            set { this.returnType = value; }
        }
        /// <summary>
        /// Gets or sets whether the token is true or false value should be mark invalid
        /// </summary>
        public bool MarkInvalid
        {
            get { return this.markInvalid; }
            set { this.markInvalid = value; }
        }
        /// <summary>
        /// Gets or sets whether the token invalid flag should be clear if a match is found
        /// </summary>
        public bool ClearInvalid
        {
            get { return this.clearInvalid; }
            set { this.clearInvalid = value; }
        }

        #region ICloneable Members

        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        public object Clone()
        {
            return new PatternMatchingInformation()
            {
                tokenName = this.tokenName,
                type = this.type,
                lines = this.lines,
                input = this.input,
                regExp = this.regExp,
                matchCase = this.matchCase,
                returnType = this.returnType,
                markInvalid = this.markInvalid,
                clearInvalid = this.clearInvalid
            };
        }
        #endregion
    }

    /// <summary>
    /// Provides information necessary to define a substitution to
    /// a list of recognition results
    /// </summary>
    [Serializable]
    [MemberwiseSerializable]
    [PrimitiveSerializable]
    public class SubstitutionInformation : ICloneable
    {
        /// <summary>
        /// Holds reference to name string
        /// </summary>
        string name;
        /// <summary>
        /// Holds reference to search type enum
        /// </summary>
        SearchType type;
        /// <summary>
        /// Holds reference to substitution string
        /// </summary>
        string substitution;
        /// <summary>
        /// Holds reference to expression string
        /// </summary>
        string regExp;
        /// <summary>
        /// Holds reference to lines string
        /// </summary>
        string lines;
        /// <summary>
        /// Holds reference to token value string
        /// </summary>
        string tokenValue;
        /// <summary>
        /// Holds reference to match case boolean
        /// </summary>
        bool matchCase;
        /// <summary>
        /// Holds reference to sub in place boolean
        /// </summary>
        bool subInPlace;
        /// <summary>
        /// Holds reference to clear value boolean
        /// </summary>
        bool clearNotFound;

        /// <summary>
        /// Constructs a new instance with the default values 
        /// for a standard substitution
        /// </summary>
        public SubstitutionInformation()
        {
            name = string.Empty;
            type = SearchType.Token;
            substitution = string.Empty;
            regExp = string.Empty;
            lines = string.Empty;
            tokenValue = string.Empty;
            matchCase = true;
            subInPlace = false;
            clearNotFound = false;
        }

        /// <summary>
        /// Constructs a new instance of the class with the provided values
        /// </summary>
        public SubstitutionInformation(
            string name,
            SearchType type,
            string tokenValue,
            string regexp,
            string substitution,
            string lines,
            bool matchCase,
            bool subInPlace,
            bool clearNotFound)
        {
            this.name = name;
            this.type = type;
            this.substitution = substitution;
            this.regExp = regexp;
            this.lines = lines;
            this.tokenValue = tokenValue;
            this.matchCase = matchCase;
            this.subInPlace = subInPlace;
            this.clearNotFound = clearNotFound;

        }

        /// <summary>
        /// Gets or sets the name of this substitution 
        /// (for standard substitutions can't be Replacement, otherwise any name will do)
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Gets or sets whether this substitution uses a token or a regular expression as the match pattern
        /// </summary>
        public SearchType Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        /// <summary>
        /// Gets or sets the string to replace the match value with
        /// </summary>
        public string Replacement
        {
            get { return this.substitution; }
            set { this.substitution = value; }
        }

        /// <summary>
        /// Gets or sets the regular expression to match against the OCR results
        /// </summary>
        public string RegExp
        {
            get { return this.regExp; }
            set { this.regExp = value; }
        }

        /// <summary>
        /// Gets or sets the lines to match against
        /// </summary>
        public string Lines
        {
            get { return this.lines; }
            set { this.lines = value; }
        }

        /// <summary>
        /// Gets or sets the token name to use when <see cref="Type"/> is SearchType.Token
        /// </summary>
        public string TokenValue
        {
            get { return this.tokenValue; }
            set { this.tokenValue = value; }
        }

        /// <summary>
        /// Gets or sets whether to match case (True) or ignore case (False)
        /// </summary>
        public bool MatchCase
        {
            get { return this.matchCase; }
            set { this.matchCase = value; }
        }

        /// <summary>
        /// Gets or sets whether to substitute the match within the match (for partial replacements)
        /// or to substitute the entire match (for full replacements)
        /// </summary>
        public bool SubInPlace
        {
            get { return this.subInPlace; }
            set { this.subInPlace = value; }
        }

        /// <summary>
        /// Gets or sets whether the token should clear its value if no match was found
        /// </summary>
        public bool ClearNotFound
        {
            get { return this.clearNotFound; }
            set { this.clearNotFound = value; }
        }

        #region ICloneable Members

        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        public object Clone()
        {
            return new SubstitutionInformation()
            {
                Name = this.name,
                Type = this.type,
                Replacement = this.substitution,
                RegExp = this.regExp,
                Lines = this.lines,
                tokenValue = this.tokenValue,
                MatchCase = this.matchCase,
                subInPlace = this.subInPlace,
                clearNotFound = this.clearNotFound
            };
        }
        #endregion
    }

    /// <summary>
    /// Container class for the user defined options for this proxy item's behavior.
    /// </summary>
    public sealed class TokenVerificationInformation
    {
        /// <summary>
        /// Gets or sets the <see cref="Table"/> to use in SQL verification
        /// </summary>
        public Table Table { get; set; }
        /// <summary>
        /// Gets or sets the <see cref="Column"/> to use in SQL verification
        /// </summary>
        public Column Column { get; set; }
        /// <summary>
        /// Gets or sets the name of the token used to generate the SQL verification value.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the value of the token to be used in SQL verification.
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// Gets or sets the delimiter in the SQL verification value used for the row name and row value.
        /// </summary>
        public string Delimiter { get; set; }

        /// <summary>
        /// Gets whether this object contains a configured Table and Column (and thus is a valid verification)
        /// </summary>
        public bool IsConfigured
        {
            get 
            {
                return (this.Table != null && this.Column != null);
            }
        }

        /// <summary>
        /// Writes the properties to its internal XML format.
        /// </summary>
        /// <param name="writer"><see cref="XmlWriter"/> for writing the proxy data</param>
        /// <param name="provider">
        /// Service provider relating to the request for saving session data
        /// </param>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("Verification");

            // A missing Table or Column is written as an empty string so the element order stays
            // fixed for ReadXml.
            writer.WriteElementString("Table", this.Table != null ? this.Table.Name : string.Empty);
            writer.WriteElementString("Column", this.Column != null ? this.Column.Name : string.Empty);
            writer.WriteElementString("Name", this.Name);
            writer.WriteElementString("Value", this.Value);

            // A single space is stored as the word "Space" so it survives as an element value;
            // ReadXml maps it back. A delimiter that is literally "Space" therefore reads back as
            // " ".
            if (this.Delimiter == " ")
            {
                writer.WriteElementString("Delimiter", "Space");
            }
            else
            {
                writer.WriteElementString("Delimiter", this.Delimiter);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the internal XML format.
        /// </summary>
        /// <param name="reader">A <see cref="XmlReader"/> containing the item's properties.</param>
        /// <param name="version">The version of the xml.</param>
        /// <param name="provider">A service provider for loading any linked objects necessary to retrieve the properties correctly.</param>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Reads only when positioned on a Verification element; otherwise the reader and this
            // object are left untouched.
            if (reader.Name == "Verification")
            {
                // Child elements are read strictly in the order WriteXml writes them: Table,
                // Column, Name, Value, Delimiter. Reordering either method breaks round-tripping.
                reader.Read();
                string tableName = reader.ReadElementContentAsString();
                string columnName = reader.ReadElementContentAsString();
                this.Name = reader.ReadElementContentAsString();
                this.Value = reader.ReadElementContentAsString();
                this.Delimiter = reader.ReadElementContentAsString();

                if (this.Delimiter == "Space")
                {
                    this.Delimiter = " ";
                }

                // An empty table or column name becomes null, which makes IsConfigured false; only
                // names are restored, so Table and Column carry no further metadata after loading.
                this.Table = string.IsNullOrEmpty(tableName) ? null : new Table(tableName);
                this.Column = string.IsNullOrEmpty(columnName) ? null : new Column(columnName);

                // Consumes the closing Verification tag so the caller's reader is left on the next
                // sibling.
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// deeply copies the current object.
        /// </summary>
        /// <returns></returns>
        public TokenVerificationInformation Clone()
        {
            // Copies Table and Column through their copy constructors; an unset one stays null.
            return new TokenVerificationInformation()
            {
                Column = this.Column != null ? new Column(this.Column) : null,
                Table = this.Table != null ? new Table(this.Table) : null,
                Delimiter = this.Delimiter,
                Name = this.Name,
                Value = this.Value
            };
        }

        /// <summary>
        /// Constructs a <see cref="Criteria.Table"/> objects for querying the current database based just
        /// on the table name and the existing Name/Value pairs.
        /// </summary>
        /// <returns>The <see cref="Obnevio.Project.Data.Criteria"/> Object used to select the column that matches the specified column and value.</returns>
        public Criteria ConvertToCriteria()
        {
            // Builds a criteria with one criterion: the configured column must equal Value.
            Criteria criteria = new Criteria()
            {
                Table = new Table(this.Table)
            };

            Criterion criterion = 
                 new Criterion(new Column(this.Column), 
                               this.Value);
            criteria.Add(criterion);

            return criteria;
        }
    }
}
