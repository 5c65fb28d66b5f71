#pragma warning disable 1591

namespace Obnevio.QuickFields.Processes.Runtime {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal sealed class SR {
        
        private static SR instance;
        
        #region Static Properties
        
        private System.Resources.ResourceManager resources;
        
        private SR() {
          this.resources = new System.Resources.ResourceManager(resourceClass, GetType().Assembly);
        }
        
        private static SR Instance
        {
          get
          {
            if (instance == null)
              instance = new SR();
            return instance;
          }
        }
        #endregion
        
        #region Constants
        /// <summary>
        /// The 'Property' element.
        /// </summary>
        internal const string PropertyElement = "Property";
        /// <summary>
        /// The 'Process' element.
        /// </summary>
        internal const string ProcessElement = "Process";
        /// <summary>
        /// The 'Name' attribute.
        /// </summary>
        internal const string NameAttribute = "Name";
        /// <summary>
        /// The 'PageRange' element.
        /// </summary>
        internal const string PageRangeElement = "PageRange";
        /// <summary>
        /// The 'AnnotationType' element.
        /// </summary>
        internal const string AnnotationTypeElement = "Type";
        internal const string AnnotationType_Highlight = "Highlight";
        internal const string AnnotationType_StickyNote = "StickyNote";
        internal const string AnnotationType_TextBox = "TextBox";
        internal const string AnnotationType_Stamp = "Stamp";
        internal const string AnnotationType_CustomStamp = "CustomTextStamp";
        internal const string AnnotationType_Redaction = "Redaction";
        /// <summary>
        /// The 'Color' element.
        /// </summary>
        internal const string ColorElement = "Color";
        /// <summary>
        /// The 'Text' element.
        /// </summary>
        internal const string TextElement = "Text";
        /// <summary>
        /// The 'FontSize' element.
        /// </summary>
        internal const string FontSizeElement = "FontSize";
        /// <summary>
        /// The 'Rotation' element.
        /// </summary>
        internal const string RotationElement = "Rotation";
        /// <summary>
        /// The 'IsCustomStamp' element.
        /// </summary>
        internal const string StampIsCustomElement = "IsCustomStamp";
        /// <summary>
        /// The 'StampId' element.
        /// </summary>
        internal const string StampIdElement = "StampId";
        /// <summary>
        /// The 'StampName' element.
        /// </summary>
        internal const string StampNameElement = "StampName";
        /// <summary>
        /// The 'TextBoxFillColor' element.
        /// </summary>
        internal const string TextboxFillColorElement = "TextBoxFillColor";
        /// <summary>
        /// The 'TextBoxLineColor' element.
        /// </summary>
        internal const string TextboxLineColorElement = "TextBoxLineColor";
        /// <summary>
        /// The 'TextboxText' element.
        /// </summary>
        internal const string TextboxTextElement = "TextboxText";
        /// <summary>
        /// The 'TextboxFontSize' element.
        /// </summary>
        internal const string TextboxFontSizeElement = "TextboxFontSize";
        /// <summary>
        /// The 'TextBoxLineThickness' element.
        /// </summary>
        internal const string TextboxLineThicknessElement = "TextBoxLineThickness";
        /// <summary>
        /// The 'TextBoxLineStyle' element.
        /// </summary>
        internal const string TextboxLineStyleElement = "TextBoxLineStyle";
        /// <summary>
        /// The 'TextBoxOpacity' element.
        /// </summary>
        internal const string TextboxOpacityElement = "TextBoxOpacity";
        /// <summary>
        /// The 'AnnotationProtection' element.
        /// </summary>
        internal const string AnnotationProtectionElement = "AnnotationProtection";
        /// <summary>
        /// The 'ZoneManager' element.
        /// </summary>
        internal const string ZoneManagerElement = "ZoneManager";
        /// <summary>
        /// The 'Range' attribute.
        /// </summary>
        internal const string RangeAttribute = "Range";
        /// <summary>
        /// The annotation file extension.
        /// </summary>
        internal const string AnnotationFileExtension = ".bxa";
        /// <summary>
        /// The format to use when writing a Color within an XML element.
        /// </summary>
        internal const string ColorXmlFormat = "{0}, {1}, {2}, {3}";
        /// <summary>
        /// The delimiter used to parse a Color from an XML element.
        /// </summary>
        internal const char ColorXmlDelimiter = ',';
        #endregion
        
        string resourceClass = typeof(SR).Namespace + ".Resources";
        
        public static System.Resources.ResourceManager Resources
        {
          get
          {
            return Instance.resources;
          }
        }
    
        /// <summary>
        ///   Looks up a resource object by name.
        /// </summary>
        public static object GetObject(string name)
        {
          if (Instance == null)
            return null;
          return Instance.resources.GetObject(name);
        }
    
        public static string GetString(string name)
        {
          if (Instance == null)
            return null;
          return Instance.resources.GetString(name);
        }
    }
}
#pragma warning restore 1591
