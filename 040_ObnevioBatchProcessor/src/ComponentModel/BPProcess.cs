using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using Interop.BPINTERFACES10Lib;
using System.Threading;
using System.Globalization;
using Obnevio.Project;
using System.Runtime.InteropServices;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Base class for batch processing component in .NET.
    /// </summary>
    public abstract class BPProcess : IBPProcessEx
    {
        /// <summary>
        /// Contains the error code used for all errors that are not explicited categorized.
        /// </summary>
        public const int GenericBPProcessError = unchecked((int)0x80040006);
        static Type defaultXmlMarkupType;
        static Type defaultZoneManagerType;
        static Type defaultPageRangeType;
        static Type defaultStatusMessageType;
        static Type defaultAnnotationFileType;
        static Type defaultTextFileType;
        static Type defaultLocationFileType;
        static Type defaultTokenType;
        static Type defaultTokenResolverType;

        IBPPageRange pageRange;
        BPProcessMode mode;
        string name;
        BPProcessTypeEnum processType;
        IBPZoneManager zoneManager;
        bool hasZones;
        bool autoFormatTokenNames;
        string cultureName;

        /// <summary>
        /// Static constructor for BPProcess
        /// </summary>
        static BPProcess()
        {
            // A missing or unregistered ProgID leaves the matching default type null. Creating
            // that component later through Activator.CreateInstance will then fail, rather than
            // the type initializer failing here.
            try
            {
                defaultXmlMarkupType = Obnevio.Project.LicensedCOMBuilder.GetTypeFromProgID("BPObjects10.BPXMLMarkup.1");
                defaultZoneManagerType = Obnevio.Project.LicensedCOMBuilder.GetTypeFromProgID("BPObjects10.BPZoneManager.1");
                defaultPageRangeType = Obnevio.Project.LicensedCOMBuilder.GetTypeFromProgID("BPObjects10.BPPageRange.1");
                defaultStatusMessageType = Obnevio.Project.LicensedCOMBuilder.GetTypeFromProgID("BPObjects10.BPStatusMessage.1");
                defaultAnnotationFileType = Obnevio.Project.LicensedCOMBuilder.GetTypeFromProgID("BPObjects10.BPAnnotationFile.1");
                defaultTextFileType = Obnevio.Project.LicensedCOMBuilder.GetTypeFromProgID("BPObjects10.BPTextFile.1");
                defaultLocationFileType = Obnevio.Project.LicensedCOMBuilder.GetTypeFromProgID("BPObjects10.BPLocFile.1");
                defaultTokenType = Obnevio.Project.LicensedCOMBuilder.GetTypeFromProgID("BPObjects10.BPToken.1");
                defaultTokenResolverType = Obnevio.Project.LicensedCOMBuilder.GetTypeFromProgID("BPObjects10.BPTokenResolver.1");
            }
            catch (Exception exc)
            {
                // The failure is only traced, so the class stays usable for the parts that do not
                // need the COM types.
                Trace.TraceWarning("BPProcess exception: " + exc.Message);
            }
        }

        Dictionary<string, object> propertyBag = new Dictionary<string,object>();

        /// <summary>
        /// Initializes a default instance of the <see cref="BPProcess">BPProcess</see> class
        /// </summary>
        public BPProcess()
        {
        }

        /// <summary>
        /// Class that represents common exceptions threw by .NET Component Model
        /// </summary>
        protected class ProcessComException : System.Runtime.InteropServices.COMException
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ProcessComException"/> class
            /// </summary>
            public ProcessComException()
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ProcessComException"/> class
            /// </summary>
            /// <param name="message"></param>
            public ProcessComException(string message)
                : base(message)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ProcessComException"/> class
            /// </summary>
            /// <param name="message"></param>
            /// <param name="errorCode"></param>
            public ProcessComException(string message, int errorCode)
                : base(message, errorCode)
            {
            }


            /// <summary>
            /// Initializes a new instance of the <see cref="ProcessComException"/> class
            /// </summary>
            /// <param name="message"></param>
            /// <param name="errorCode"></param>
            /// <param name="innerException"></param>
            public ProcessComException(string message, int errorCode, Exception innerException)
                : base(message, innerException)
            {
                
                // The base constructor used here takes no error code, so HResult is set afterwards
                // to carry it.
                HResult = errorCode;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ProcessComException"/> class
            /// </summary>
            /// <param name="message"></param>
            /// <param name="errorCode"></param>
            /// <param name="innerException"></param>
            /// <param name="process"></param>
            public ProcessComException(string message, int errorCode, Exception innerException, BPProcess process)
                : this(message, errorCode, innerException)
            {
                if (process != null)
                {
                    Type processType = process.GetType();
                    // These entries let a handler identify which process raised the error without
                    // parsing the message.
                    Data["IsProcessException"] = true;
                    Data["ProcessName"] = process.Name;
                    Data["ProcessMode"] = process.Mode.ToString();
                    Data["ProcessType"] = processType.AssemblyQualifiedName;
                    // This is the assembly's file path on disk. It can be empty for assemblies
                    // loaded from memory.
                    Data["ProcessLocation"] = processType.Assembly.Location;
                    Data["ProcessBpType"] = process.ProcessType.ToString();
                }
            }


            /// <summary>
            /// Initializes a new instance of the <see cref="ProcessComException"/> class
            /// </summary>
            /// <param name="info"></param>
            /// <param name="context"></param>
            public ProcessComException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
                : base(info, context)
            {
            }
        }

        /// <summary>
        /// Initializes a default instance of the BPProcess class.
        /// </summary>
        /// <param name="hasZones">Indicates if the process includes zones.</param>
        public BPProcess(bool hasZones)
        {
            this.hasZones = hasZones;
        }

        /// <summary>
        /// gets the xml configuration dom of the object
        /// </summary>
        public string XML
        {
            get
            {
                try
                {
                    // A fresh markup object is built on every read, so each access serializes the
                    // current settings again.
                    IBPXMLMarkup xmlMarkup = CreateXmlMarkup();
                    this.SaveProperties(xmlMarkup);
                    return xmlMarkup.GetDocument();
                }
                catch (Exception error)
                {
                    // Any failure, including a failure to create the COM markup object, reaches
                    // the caller as a ProcessComException carrying GenericBPProcessError.
                    return ThrowHelper<string>(error);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the process usage mode.
        /// </summary>
        public BPProcessMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        /// <summary>
        /// Gets or sets the name of the process.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets the culture used when the process was loaded, saved, or processed.
        /// </summary>
        /// <remarks>
        /// This should be an <see cref="System.Globalization.CultureInfo"/> name string.
        ///</remarks>
        public string Culture
        {
            get
            {
                return Thread.CurrentThread.CurrentUICulture.Name;
            }
            set
            {
                // The comparison ignores case. Setting the same culture in different casing does
                // nothing, and cultureName keeps its earlier value.
                if (String.Compare(Thread.CurrentThread.CurrentUICulture.Name, value, true) != 0)
                {
                    try
                    {
                        Thread.CurrentThread.CurrentUICulture = new CultureInfo(value);
                        // This is set only after the CultureInfo constructor succeeds, so an
                        // invalid name leaves the remembered culture unchanged.
                        cultureName = value;
                    }
                    catch (Exception error)
                    {
                        // An invalid culture name is shown to the user instead of thrown. The
                        // current thread keeps its previous UI culture.
                        BaseProject.ShowErrorMessage(error);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the process.
        /// </summary>
        public BPProcessTypeEnum ProcessType
        {
            get { return processType; }
            set { processType = value; }
        }

        /// <summary>
        /// Gets the <see cref="IBPPageRange">IBPPageRange</see> for the process.
        /// </summary>
        public IBPPageRange GetPageRange()
        {
            try { return PageRange; }
            catch (Exception error)
            {
                return ThrowHelper<IBPPageRange>(error);
            }
        }

        /// <summary>
        /// Propagates notification that the process should execute.
        /// </summary>
        /// <param name="context">The context object (<see cref="IBPContext">IBPContext</see>) that provides the process with document and page-related processing information and the runtime utility methods such as adding status messages to documents.</param>
        /// <returns>A value of <c>true</c> is successful; <c>false</c> cancels the job.</returns>
        public bool Process(IBPContext context)
        {
            // This applies the culture saved by the Culture setter, in case Process runs on a
            // thread whose UI culture differs from the one active when the setting was made. When
            // no culture was ever set, the thread culture is left alone.
            if (!String.IsNullOrEmpty(cultureName) &&
                String.Compare(cultureName, System.Globalization.CultureInfo.CurrentUICulture.Name, true) != 0)
            {
                // Only the UI culture is changed. CurrentCulture, which is used for number and
                // date formatting, is not touched.
                System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureName);
            }

            return OnProcess(context);
        }

        /// <summary>
        /// Gets the <see cref="IBPZoneManager">IBPZoneManager</see> for the process.
        /// </summary>
        IBPZoneManager IBPProcessEx.GetZoneManager()
        {
            try
            {
                return ZoneManager;
            }
            catch (Exception error)
            {
                return ThrowHelper<IBPZoneManager>(error);
            }
        }

        /// <summary>
        /// Gets or sets the value of a property.
        /// </summary>
        /// <param name="propertyName">The name of the property to get or set.</param>
        /// <returns>The value of the property.</returns>
        public object get_Properties(string propertyName)
        {
            try
            {
                // if the value is in the property bag return the property value
                if (propertyBag.ContainsKey(propertyName))
                    return GetProperty(propertyName);

                // then let the derived object do it
                return GetCustomProperty(propertyName);
            }
            catch (Exception error)
            {
                return ThrowHelper(error);
            }
        }

        /// <summary>
        /// Returns an array of string containing all the properties exposed by the process
        /// Must be called before accesing any properties
        /// </summary>
        /// <returns></returns>
        public object GetPropertyNames()
        {
            try
            {
                // The names are copied into an array, so callers get a snapshot that later bag
                // changes do not affect.
                List<string> names = new List<string>(this.InternalGetPropertyNames());
                return names.ToArray();
            }
            catch (Exception error)
            {
                return ThrowHelper(error);
            }
        }

        /// <summary>
        /// Gets or sets the value of a property.
        /// </summary>
        /// <param name="propertyName">The name of the property to get or set.</param>
        /// <param name="propertyValue">The value to assign to the property specified.</param>
        public void set_Properties(string propertyName, object propertyValue)
        {
            try
            {
                // The culture property is handled before the property bag lookup, so a bag entry
                // named "Culture" is only written when the culture does not change.
                if (CheckForCultureProperty(propertyName, propertyValue))
                    return;

                // Existing keys are set through SetProperty. Unknown keys go to SetCustomProperty,
                // which adds them to the bag only when AutoExpandPropertyBag is true.
                if (propertyBag.ContainsKey(propertyName))
                    SetProperty(propertyName, propertyValue);
                else
                    SetCustomProperty(propertyName, propertyValue);
            }
            catch (Exception error)
            {
                // ThrowHelper always throws, so no error is ever swallowed here.
                ThrowHelper(error);
            }
        }

        #region abstractMethods

        /// <summary>
        /// Gets or sets a value indicating if the default behavior should be to store
        /// a new property when the a calls set a property that doesn't exist in the property bag.
        /// </summary>
        /// <remarks>
        /// <para><b>True</b> will add the new propert to the property bag.</para>
        /// <para><b>False</b> will ignore and silent fail.</para>
        /// <para>The default is <b>true</b>.</para>
        /// </remarks>
        protected virtual bool AutoExpandPropertyBag
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets a value indicating if the tokenname should be auto adding a prefix based on name of the process.
        /// </summary>
        protected bool AutoFormatTokenNames
        {
            get { return autoFormatTokenNames; }
            set { autoFormatTokenNames = value; }
        }

        /// <summary>
        /// Gets the <see cref="IBPZoneManager">IBPZoneManager</see> for the process.
        /// </summary>
        protected IBPZoneManager ZoneManager
        {
            get
            {
                // When the process was built without zones, this always returns null and no zone
                // manager is ever created.
                if (hasZones)
                {
                    // The zone manager is created once, on first access, and then reused.
                    if (zoneManager == null)
                        zoneManager = CreateZoneManager();
                    return zoneManager;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the <see cref="IBPPageRange">IBPPageRange</see> for the process.
        /// </summary>
        protected IBPPageRange PageRange
        {
            get
            {
                // The page range is created on first access. ReadBaseProperties relies on this to
                // assign a range while loading.
                if (pageRange == null)
                    pageRange = CreatePageRange();
                return pageRange;
            }
        }

        /// <summary>
        /// Gets the custom/extended properties of the process.
        /// </summary>
        protected IDictionary<string, object> PropertyBag
        {
            get { return propertyBag; }
        }

        /// <summary>
        /// Gets the type of the COM component that implements the <see cref="IBPXMLMarkup"/> COM interface. 
        /// </summary>
        protected virtual Type BPXmlMarkupType
        {
            get { return defaultXmlMarkupType; }
        }

        /// <summary>
        /// Gets the type of the COM component that implements the <see cref="IBPZoneManager">IBPZoneManager</see> COM interface. 
        /// </summary>
        protected virtual Type ZoneManagerType
        {
            get { return defaultZoneManagerType; }
        }

        /// <summary>
        /// Gets the type of the COM component that implements the <see cref="IBPPageRange">IBPPageRange</see> COM interface. 
        /// </summary>
        protected virtual Type PageRangeType
        {
            get { return defaultPageRangeType; }
        }

        /// <summary>
        /// Gets the type of the COM component that implements the <see cref="IBPStatusMessage">IBPStatusMessage</see> COM interface. 
        /// </summary>
        protected virtual Type StatusMessageType
        {
            get { return defaultStatusMessageType; }
        }

        /// <summary>
        /// Gets the type of the COM component that implements the <see cref="IBPAnnotationFile">IBPAnnotationFile</see> COM interface. 
        /// </summary>
        protected virtual Type AnnotationFileType
        {
            get { return defaultAnnotationFileType; }
        }

        /// <summary>
        /// Gets the type of the COM component that implements the <see cref="IBPLocFile">IBPLocFile</see> COM interface. 
        /// </summary>
        protected virtual Type LocationFileType
        {
            get { return defaultLocationFileType; }
        }

        /// <summary>
        /// Gets the type of the COM component that implements the <see cref="IBPTextFile">IBPTextFile</see> COM interface. 
        /// </summary>
        protected virtual Type TextFileType
        {
            get { return defaultTextFileType; }
        }

        /// <summary>
        /// Gets the type of the COM component that implements the <see cref="IBPToken">IBPToken</see> COM interface. 
        /// </summary>
        protected virtual Type TokenObjectType
        {
            get { return defaultTokenType; }
        }

        /// <summary>
        /// Gets the type of the COM component that implements the <see cref="IBPTokenResolver">IBPTokenResolver</see> COM interface. 
        /// </summary>
        protected virtual Type TokenResolverType
        {
            get { return defaultTokenResolverType; }
        }

        /// <summary>
        /// Gets or sets the value of a property of the object.
        /// </summary>
        /// <param name="propertyName">The name of the property to get or set.</param>
        /// <returns>The value of the property.</returns>
        protected object this[string propertyName]
        {
            get
            {
                return this.get_Properties(propertyName);
            }
            set
            {
                this.set_Properties(propertyName, value);
            }
        }

        /// <summary>
        /// Handles loading the properties from the program data.
        /// </summary>
        /// <param name="xmlReader">An object (<c>IBPXMLMarkup</c>) that provides acesss to the configuration 
        /// data for the process.</param>
        public abstract void LoadProperties(IBPXMLMarkup xmlReader);

        /// <summary>
        /// Handles saving the properties to the program data.
        /// </summary>
        /// <param name="xmlWriter">An object (<see cref="IBPXMLMarkup">IBPXMLMarkup</see>) that provides acesss to the configuration database for the process.</param>
        public abstract void SaveProperties(IBPXMLMarkup xmlWriter);

        /// <summary>
        /// Handles the calling process event.
        /// </summary>
        /// <param name="context">The context object (<see cref="IBPContext">IBPContext</see>) that provides the process with document and page-related processing information and the runtime utility methods such as adding status messages to documents.</param>
        /// <returns>A value of <c>true</c> is successful; <c>false</c> cancels the job.</returns>
        protected abstract bool OnProcess(IBPContext context);

        /// <summary>
        /// Gets a list of available properties in the object.
        /// </summary>
        /// <returns>Enumerable list of properties in the object (<see cref="IEnumerable{T}">IEnumerable&lt;<see cref="string"/>></see>).</returns>
        protected internal virtual IEnumerable<string> InternalGetPropertyNames()
        {
            // By default only bag keys are listed. Derived classes that serve custom properties
            // must add those names themselves.
            return propertyBag.Keys;
        }

        /// <summary>
        /// Gets the value of a custom/extended property.
        /// </summary>
        protected internal virtual object GetCustomProperty(string propertyName)
        {
            return null;
        }

        /// <summary>
        /// Sets the value of a custom/extended property.
        /// </summary>
        protected internal virtual void SetCustomProperty(string propertyName, object value)
        {
            // Once a new name is added here, later reads of it are served from the bag and no
            // longer reach GetCustomProperty.
            if (AutoExpandPropertyBag)
                this.propertyBag[propertyName] = value;
        }

        private bool CheckForCultureProperty(string propertyName, object propertyValue)
        {
            // The property name is matched without regard to case. A null value is never treated
            // as a culture change and goes on to normal property handling.
            if (String.Compare(propertyName, "CULTURE", true) == 0 && propertyValue != null)
            {
                string cultureName = propertyValue.ToString();
                // When the requested culture already matches the current UI culture (ignoring
                // case), this returns false. The call then falls through to the property bag, so a
                // "Culture" entry may be stored there.
                if (String.Compare(Thread.CurrentThread.CurrentUICulture.Name, cultureName, true) != 0)
                {
                    try
                    {
                        Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureName);
                    }
                    catch (Exception error)
                    {
                        BaseProject.ShowErrorMessage(error);
                    }
                    // This returns true even when the CultureInfo constructor failed and the error
                    // was shown, so an unknown culture name is not stored as a property.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Saves the property bag values to the xmlWriter.
        /// </summary>
        /// <param name="xmlWriter">An object (<see cref="IBPXMLMarkup">IBPXMLMarkup</see>) that provides acesss to the configuration database for the process.</param>
        /// <remarks>
        /// <para>This method writes the contents of the property bag in a very specific format.</para>
        /// <para>Making changes to how this information is written will cause the saved properties to not be able to be read properly.</para>
        /// <para> The method <see cref="ReadBaseProperties" />counterpart exists.</para>
        /// </remarks>
        protected internal virtual void SavePropertyBag(IBPXMLMarkup xmlWriter)
        {
            // Write <PropertyBag Version="710" Size="2">
            //           <Property Name="Audit" Type="Integer">
            //               <Data>0</Data>
            //           </Property>
            //           ....
            //       </PropertyBag>

            xmlWriter.WriteStartElement("PropertyBag", String.Empty);
            {
                // The version attribute is fixed. ReadBaseProperties and any readers of this
                // markup depend on this layout staying the same.
                xmlWriter.WriteAttribute("Version", 710.ToString());
                // Size is the count of entries at write time and matches the number of Property
                // elements written below.
                xmlWriter.WriteAttribute("Size", propertyBag.Count.ToString());

                // write the properties
                foreach (KeyValuePair<string, object> property in propertyBag)
                {
                    xmlWriter.WriteStartElement("Property", String.Empty);
                    {
                        xmlWriter.WriteAttribute("Name", property.Key);
                        // A null value in the bag throws here, and XML wraps the exception into a
                        // ProcessComException.
                        string propertyType = ConvertPropertyValueTypeToPropertyBagType(property.Value.GetType());
                        xmlWriter.WriteAttribute("Type", propertyType);
                        string text = ConvertPropertyValueToString(property);
                        // The value text is passed as the content of the Data element when it is
                        // opened.
                        xmlWriter.WriteStartElement("Data", text);
                        xmlWriter.WriteEndElement();
                    }
                    xmlWriter.WriteEndElement();
                }
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Converts a property value to a string to be stored in the saved property bag.
        /// </summary>
        protected internal virtual string ConvertPropertyValueToString(KeyValuePair<string, object> property)
        {
            // Convert.ToString uses the current culture, so dates and decimals are written in the
            // culture active at save time.
            return Convert.ToString(property.Value);
        }


        /// <summary>
        /// Converts the .NET type to the corresponding saved property bag hint.
        /// For use when saving the property bag to the process setup.
        /// </summary>
        protected internal virtual string ConvertPropertyValueTypeToPropertyBagType(Type propertyType)
        {
            if(propertyType == typeof(int))
                return "Integer";
             
            if(propertyType == typeof(string))
                return "String";

            if (propertyType == typeof(bool))
                return "Bool";

            // Only a single byte maps to Binary. A byte[] falls through to the String default.
            if (propertyType == typeof(byte))
                return "Binary";

            if (propertyType == typeof(DateTime))
                return "Date";

            if (propertyType == typeof(decimal))
                return "Currency";

            // Any type not listed, such as long, double or arrays, is tagged as String. Its value
            // is still written with Convert.ToString.
            return "String"; // default
        }

        #region default property handling

        /// <summary>
        /// Reads the common base properties which are read-only.
        /// Properties include the process name and page range.
        /// This method should be called by all derived class ReadProperties method.
        /// </summary>
        /// <remarks>
        /// <para>This method reads the content of the reader in a very specific format.</para>
        /// <para>The method <see cref="SavePropertyBag" />counterpart exists.</para>
        /// </remarks>
        protected virtual void ReadBaseProperties(IBPXmlReader reader)
        {
            // The reader must be positioned on the Process element. Otherwise nothing is read and
            // the reader does not advance.
            if (reader.Name == "Process")
            {
                name = reader.GetAttribute("Name");
                // This advances past Process, so the next node can be checked for an optional
                // PageRange.
                reader.Read();

                // Having no PageRange node in a process xml is valid.

                if (reader.Name == "PageRange")
                {
                    PageRange.Range = reader.GetAttribute("PageRange");
                    // The reader advances only when a PageRange node was consumed, so the caller
                    // finds the reader on the next unread node either way.
                    reader.Read();
                }
            }
        }

        /// <summary>
        /// Method that can be overridden to finish reading the base properties.
        /// </summary>
        protected virtual void EndReadBaseProperties(IBPXmlReader reader)
        {
        }

        /// <summary>
        /// Sets the value of an existing property in the property bag.
        /// </summary>
        protected virtual void SetProperty(string propertyName, object propertyValue)
        {
            // The indexer assignment adds the key when it is missing, so this never throws for an
            // unknown name.
            this.propertyBag[propertyName] = propertyValue;
        }

        /// <summary>
        /// Gets the value of an existing property in the property bag.
        /// </summary>
        protected virtual object GetProperty(string propertyName)
        {
            // This throws KeyNotFoundException for a missing name. get_Properties calls it only
            // after checking that the key exists.
            return this.propertyBag[propertyName];
        }

        #endregion

        #region utilities

        /// <summary>
        /// Handles excetion by throwing a Process Exception with a generic error code.
        /// </summary>
        protected object ThrowHelper(Exception error)
        {
            return ThrowHelper(error, BPProcess.GenericBPProcessError, null);
        }

        /// <summary>
        /// Handles excetion by throwing a Process Exception with a generic error code.
        /// </summary>
        protected T ThrowHelper<T>(Exception error)
        {
            // The cast never runs, because the inner call always throws. default(T) is passed only
            // to satisfy the signature.
            return (T)ThrowHelper(error, BPProcess.GenericBPProcessError, default(T));
        }

        /// <summary>
        /// Handles excetion by throwing a Process Exception.
        /// </summary>
        protected object ThrowHelper(Exception error, int errorCode)
        {
            return ThrowHelper(error, errorCode, null);
        }

        /// <summary>
        /// Handles excetion by throwing a Process Exception with a generic error code.
        /// </summary>
        protected object ThrowHelper(Exception error, object returnValue)
        {
            return ThrowHelper(error, BPProcess.GenericBPProcessError, returnValue);
        }

        /// <summary>
        /// Handles excetion by throwing a Process Exception with the specified error code.
        /// </summary>
        protected virtual object ThrowHelper(Exception error, int errorCode, object returnValue)
        {
            // This always throws and never returns. The return type only lets callers write
            // "return ThrowHelper(...)" inside getters and methods that return a value. The
            // returnValue argument is never used.
            throw new ProcessComException(error.Message, errorCode, error, this);
        }

        /// <summary>
        /// Adds a property with to the property bag.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="defaultValue"></param>
        protected void AddProperty(string propertyName, object defaultValue)
        {
            // This overwrites any existing value with the same name without raising an error.
            this.propertyBag[propertyName] = defaultValue;
        }

        #endregion

        #region Component Creation

        /// <summary>
        /// Creates a <see cref="IBPZoneManager">IBPZoneManager</see> object.
        /// </summary>
        protected virtual IBPZoneManager CreateZoneManager()
        {
            return (IBPZoneManager)Activator.CreateInstance(ZoneManagerType);
        }

        /// <summary>
        /// Creates a <see cref="IBPXMLMarkup">IBPXMLMarkup</see> object.
        /// </summary>
        protected virtual IBPXMLMarkup CreateXmlMarkup()
        {
            return (IBPXMLMarkup)Activator.CreateInstance(BPXmlMarkupType);
        }

        /// <summary>
        /// Creates an <see cref="IBPPageRange">IBPPageRange</see> object.
        /// </summary>
        protected virtual IBPPageRange CreatePageRange()
        {
            return (IBPPageRange)Activator.CreateInstance(defaultPageRangeType);
        }

        /// <summary>
        /// Creates a <see cref="IBPStatusMessage">IBPStatusMessage</see> object.
        /// </summary>
        protected virtual IBPStatusMessage CreateStatusMessage()
        {
            return (IBPStatusMessage)Activator.CreateInstance(StatusMessageType);
        }

        /// <summary>
        /// Creates a <see cref="IBPStatusMessage">IBPStatusMessage</see> object.
        /// </summary>
        protected IBPStatusMessage CreateStatusMessage(string message)
        {
            return CreateStatusMessage(message, BPStatusMessageType.bpStatusTypeInformation);
        }

        /// <summary>
        /// Creates a <see cref="IBPStatusMessage">IBPStatusMessage</see> object.
        /// </summary>
        protected IBPStatusMessage CreateStatusMessage(string message, BPStatusMessageType messageType)
        {
            IBPStatusMessage statusMessage = CreateStatusMessage();
            statusMessage.Message = message;
            statusMessage.MessageType = messageType;
            // Each message is stamped with this process's name, so messages from several steps on
            // one page can be told apart.
            statusMessage.ProcessName = this.Name;
            return statusMessage;
        }

        #endregion

        #region error Reporting

        /// <summary>
        /// Sets a status message in the page.
        /// </summary>
        protected void ReportStatusMessage(IBPPageEx page, string message)
        {
            ReportStatusMessage(page, message, BPStatusMessageType.bpStatusTypeInformation);
        }

        /// <summary>
        /// Sets a status message in the page, with the specified message type.
        /// </summary>
        protected void ReportStatusMessage(IBPPageEx page, string message, BPStatusMessageType messageType)
        {
            page.GetStatusMessages().AddStatusMessage(CreateStatusMessage(message, messageType));
        }

        /// <summary>
        /// Sets a status message in the status messages collection, with the specified message type.
        /// </summary>
        protected void ReportStatusMessage(IBPStatusMessages messages, string message, BPStatusMessageType messageType)
        {
            // Unlike the page overloads, this passes the text straight to the collection without
            // building a status message object.
            messages.AddMessage(message, messageType, Name);
        }

        /// <summary>
        /// Sets a status message of type error in the page from an <see cref="Exception">Exception</see>.
        /// </summary>
        protected void ReportError(Exception exception, IBPPageEx currentPage)
        {
            StringBuilder messageBuilder = new StringBuilder();

            // Messages from the whole InnerException chain are gathered, outermost first, one per
            // line. A null exception throws on the first pass.
            do
            {
                // For example, an outer "Save failed" wrapping "Disk full" yields two lines in
                // that order.
                messageBuilder.AppendLine(exception.Message);
                exception = exception.InnerException;

            } while (exception != null);
            ReportStatusMessage(currentPage, messageBuilder.ToString(), BPStatusMessageType.bpStatusTypeError);
        }

        /// <summary>
        /// Sets a status message of type error in the status messages from an <see cref="Exception">Exception</see>.
        /// </summary>
        protected void ReportError(Exception exception, IBPStatusMessages statusMessages)
        {
            StringBuilder messageBuilder = new StringBuilder();

            do
            {
                messageBuilder.AppendLine(exception.Message);
                exception = exception.InnerException;
            } while (exception != null);

            PrintMessage(messageBuilder.ToString(), statusMessages, BPStatusMessageType.bpStatusTypeError);
        }

        /// <summary>
        /// Sets a status message of type error in the page with a specified message.
        /// </summary>
        protected void ReportError(string message, IBPPageEx currentPage)
        {
            ReportStatusMessage(currentPage, message, BPStatusMessageType.bpStatusTypeError); 
        }

        /// <summary>
        /// Sets a status message of type warning in the page from an <see cref="Exception">Exception</see>.
        /// </summary>
        protected void ReportWarning(Exception exception, IBPPageEx currentPage)
        {
            // Only the outer exception's message is reported here. Inner exceptions are not
            // included, unlike ReportError.
            ReportStatusMessage(currentPage, exception.Message, BPStatusMessageType.bpStatusTypeWarning);
        }

        /// <summary>
        /// Sets a status message of type warning in the page with a specified message.
        /// </summary>
        protected void ReportWarning(string message, IBPPageEx currentPage)
        {
            ReportStatusMessage(currentPage, message, BPStatusMessageType.bpStatusTypeWarning);
        }

        #endregion

        #region auxilary files

        /// <summary>
        /// Creates an <see cref="IBPAnnotationFile">IBPAnnotationFile</see> object.
        /// </summary>
        protected virtual IBPAnnotationFile CreateAnnotationFile()
        {
            return (IBPAnnotationFile)Activator.CreateInstance(AnnotationFileType);
        }

        /// <summary>
        /// Creates an <see cref="IBPLocFile">IBPLocFile</see> object.
        /// </summary>
        protected virtual IBPLocFile CreateLocationFile()
        {
            return (IBPLocFile)Activator.CreateInstance(LocationFileType);
        }

        /// <summary>
        /// Creates an <see cref="IBPTextFile">IBPTextFile</see> object.
        /// </summary>
        protected virtual IBPTextFile CreateTextFile()
        {
            return (IBPTextFile)Activator.CreateInstance(TextFileType);
        }

        #endregion

        #region tokens

        /// <summary>
        /// Creates an <see cref="IBPToken">IBPToken</see> object.
        /// </summary>
        protected virtual IBPToken CreateTokenObject()
        {
            return (IBPToken)Activator.CreateInstance(TokenObjectType);
        }

        /// <summary>
        /// Creates an <see cref="IBPTokenResolver">IBPTokenResolver</see> object.
        /// </summary>
        protected virtual IBPTokenResolver CreateTokenResolver()
        {
            return (IBPTokenResolver)Activator.CreateInstance(TokenResolverType);
        }

        /// <summary>
        /// Create an <see cref="IBPToken">IBPToken</see> object.
        /// </summary>
        protected IBPToken CreateToken()
        {
            return CreateToken(String.Empty, String.Empty, BPTokenDataType.bpTokenDataTypeString);
        }

        /// <summary>
        /// Create an <see cref="IBPToken">IBPToken</see> object.
        /// </summary>
        protected IBPToken CreateToken(string name)
        {
            return CreateToken(name, String.Empty, BPTokenDataType.bpTokenDataTypeString);
        }

        /// <summary>
        /// Create an <see cref="IBPToken">IBPToken</see> object.
        /// </summary>
        protected virtual IBPToken CreateToken(string name, string value, BPTokenDataType tokenType)
        {
            IBPToken token = this.CreateTokenObject();
            token.Name = name;
            token.TokenValueEx = value;
            token.DataType = tokenType;
            // Every token made here gets the value 2 in TokenType. AddToken later combines this
            // with the scope.
            token.TokenType = 2;
            return token;
        }

        /// <summary>
        /// Create an <see cref="IBPToken">IBPToken</see> object.
        /// </summary>
        protected IBPToken CreateToken(string name, object value)
        {
            // The data type is inferred from the value, so a null value produces an Undefined
            // token.
            BPTokenDataType type = TokenTypeConverter.GetTokenTypeFromValue(value);
            return CreateToken(name, value, type);
        }

        /// <summary>
        /// Create an <see cref="IBPToken">IBPToken</see> object.
        /// </summary>
        protected virtual IBPToken CreateToken(string name, object value, BPTokenDataType tokenType)
        {
            IBPToken token = this.CreateTokenObject();
            token.Name = name;
            token.TokenValueEx = value;
            token.DataType = tokenType;
            token.TokenType = 2;
            return token;
        }

        /// <summary>
        /// Converts object values to <see cref="BPTokenDataType">BPTokenDataType</see> values.
        /// </summary>
        public static class TokenTypeConverter
        {
            /// <summary>
            /// determines the appropriate BPTokenDataType from a specified value 
            /// </summary>
            public static BPTokenDataType GetTokenTypeFromValue(object value)
            {
                BPTokenDataType returnValue = BPTokenDataType.bpTokenDataTypeUndefined;
                // The text is taken once up front. The later parses depend on the current culture,
                // so the same value can classify differently under another culture.
                if (value != null)
                {
                    var strValue = value.ToString();
                    // The order of these tests matters. Arrays, bools, strings and the small
                    // integer types are matched by their runtime type first. Every other value is
                    // classified by parsing its ToString text, so it tries long, then decimal,
                    // then date.
                    if (value is Array)
                        returnValue = BPTokenDataType.bpTokenDataTypeArray;
                    else if (value is bool)
                        returnValue = BPTokenDataType.bpTokenDataTypeBoolean;
                    else if (value is string)
                        returnValue = BPTokenDataType.bpTokenDataTypeString;
                    else if (value is short || value is char || value is byte || value is ushort)
                        returnValue = BPTokenDataType.bpTokenDataTypeShort;
                    else if (long.TryParse(strValue, out long longValue))
                        returnValue = BPTokenDataType.bpTokenDataTypeLong;
                    else if (decimal.TryParse(strValue, out decimal decimalValue))
                        returnValue = BPTokenDataType.bpTokenDataTypeCurrency;
                    else if (DateTime.TryParse(strValue, out DateTime dateValue))
                    {
                        // A parsed date whose time of day is exactly midnight counts as a Date.
                        // Any other time counts as DateTime, so "2:30 PM" alone still becomes
                        // DateTime.
                        if (dateValue.TimeOfDay == TimeSpan.Zero)
                            returnValue = BPTokenDataType.bpTokenDataTypeDate;
                        else
                            returnValue = BPTokenDataType.bpTokenDataTypeDateTime;
                    }
                }
                // A null value, or one whose text matches none of the parses, stays Undefined.
                return returnValue;
            }
        }

        /// <summary>
        /// Creates a token (<see cref="IBPToken">IBPToken</see>) and adds it to the token manager
        /// using the process scope and the data type determined from the value.
        /// </summary>
        protected IBPToken AddToken(IBPTokenManager tokenManager, string tokenName, object tokenValue)
        {
            BPTokenDataType tokenDataType = TokenTypeConverter.GetTokenTypeFromValue(tokenValue);
            return AddToken(tokenManager, tokenName, tokenValue, tokenDataType, BPTokenType.bpTokenTypeProcess);
        }

        /// <summary>
        /// Creates a token (<see cref="IBPToken">IBPToken</see>) and adds it to the token manager
        /// using the specified scope (<see cref="BPTokenType">BPTokenType</see>)
        /// and type <see cref="BPTokenDataType">BPTokenDataType</see>).
        /// </summary>
        protected virtual IBPToken AddToken(IBPTokenManager tokenManager, string tokenName, object tokenValue, BPTokenDataType tokenDataType, BPTokenType tokenType)
        {
            // When enabled, names are prefixed with the process name. For example, "Count" in a
            // process named "OCR" becomes "OCR_Count".
            if (AutoFormatTokenNames)
                tokenName = FormatTokenName(tokenName);

            IBPToken token = CreateToken(tokenName, tokenValue, tokenDataType);
            // The scope passed in is ORed with 2, so bit 2 set by CreateToken always stays on. For
            // example, if the scope value were 4, the stored TokenType would be 6.
            token.TokenType = (int)tokenType | 2;
            tokenManager.AddTokenFast(token);
            return token;
        }

        /// <summary>
        /// Formats the token name by prefixing it with the process name.
        /// </summary>
        protected virtual string FormatTokenName(string tokenName)
        {
            // A null or empty Name still produces the underscore. For example, "Count" becomes
            // "_Count".
            return String.Format("{0}_{1}", this.Name, tokenName);
        }

        /// <summary>
        /// Resolves the tokens in the text using the page, document and context token managers.
        /// </summary>
        protected string ResolveTokens(IBPContext context, string inputText)
        {
            string returnValue = inputText;
            // With a null context, the input text is returned unchanged.
            if (context != null)
            {   
                IBPTokenResolver resolver = CreateTokenResolver();

                // Resolution runs from the page, to the document, to the context. Each pass works
                // on the output of the one before, so a token still unresolved at page level can
                // be filled by a wider scope.
                if (context.Page != null)
                    returnValue = resolver.ResolveTokens(context.Page.GetTokenManager(), returnValue);

                if (context.Document != null)
                    returnValue = resolver.ResolveTokens(context.Document.GetTokenManager(), returnValue);

                returnValue = resolver.ResolveTokens(context.GetTokenManager(), returnValue);
            }
            return returnValue;
        }

        /// <summary>
        /// Resolves the tokens in the text using the specified token manager.
        /// </summary>
        protected string ResolveTokens(IBPTokenManager tokenManager, string inputText)
        {
            string returnValue = inputText;
            // With a null token manager, the input is returned unchanged and no resolver is
            // created.
            if (tokenManager != null)
            {
                IBPTokenResolver resolver = CreateTokenResolver();
                returnValue = resolver.ResolveTokens(tokenManager, returnValue);
            }
            return returnValue;
        }

        /// <summary>
        /// Resolves a tokenized text and provides the values as string list.
        /// </summary>
        protected string[] ResolveTokensToArray(IBPContext context, string inputText)
        {
            string[] returnValue = null;
            
            if (context != null)
            {
                if (context.Page != null)
                    returnValue = ResolveTokensToArray(context.Page.GetTokenManager(), inputText);

                // Wider scopes are tried only while nothing was found. The first non-empty result
                // wins and is not merged with others.
                if (returnValue == null || returnValue.Length == 0)
                {
                    if (context.Document != null)
                        returnValue = ResolveTokensToArray(context.Document.GetTokenManager(), inputText);
                }

                if (returnValue == null || returnValue.Length == 0)
                    returnValue = ResolveTokensToArray(context.GetTokenManager(), inputText);
            }

            // The result is null when the context is null.
            return returnValue;
        }

        /// <summary>
        /// Resolves a tokenized text and provides the values as string list.
        /// </summary>
        protected string[] ResolveTokensToArray(IBPTokenManager tokenManager, string inputText)
        {
            BPTokenResolver resolver = new BPTokenResolver();
            return resolver.ResolveTokensToArray(tokenManager, inputText);
        }

        #endregion

        #region message printing

        /// <summary>
        /// Sets the specified information message in the specified page.
        /// </summary>
        protected void PrintInformationMessage(string message, IBPPageEx pageBeingProcessed)
        {
            PrintMessage(message, pageBeingProcessed.GetStatusMessages(), BPStatusMessageType.bpStatusTypeInformation);
        }

        /// <summary>
        /// Sets the specified warning message in the specified page.
        /// </summary>
        protected void PrintWarningMessage(string message, IBPPageEx pageBeingProcessed)
        {
            PrintMessage(message, pageBeingProcessed.GetStatusMessages(), BPStatusMessageType.bpStatusTypeWarning);
        }

        /// <summary>
        /// Sets the specified error message in the specified page.
        /// </summary>
        protected void PrintErrorMessage(string errorText, IBPPageEx pageBeingProcessed)
        {
            PrintMessage(errorText, pageBeingProcessed.GetStatusMessages(), BPStatusMessageType.bpStatusTypeError);
        }

        /// <summary>
        /// print a message with the current process name in the specified container.
        /// </summary>
        protected void PrintMessage(string message, IBPStatusMessages messages, BPStatusMessageType messageType)
        {
            PrintMessage(message, messages, messageType, this.Name);
        }

        /// <summary>
        /// print a message with the specified process name in the specified container.
        /// </summary>
        protected void PrintMessage(string message, IBPStatusMessages messages, BPStatusMessageType messageType, string processName)
        {
            messages.AddMessage(message, messageType, processName);
        }
        #endregion

        #endregion
    }

}
