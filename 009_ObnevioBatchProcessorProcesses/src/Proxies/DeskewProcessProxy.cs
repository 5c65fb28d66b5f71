using System;
using System.ComponentModel;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
    /// <summary>
    /// Represents a <see cref="ProcessProxy"/> for use with the Deskew Component.
    /// </summary>
    [SRDisplayName(nameof(Resources.DeskewProcessDisplayName))]
    [SRCategory(nameof(Resources.EnhancementsCategory))]
    [SRBitmap(nameof(Resources.DeskewIcon))]
    [SRDescription(nameof(Resources.DeskewProcessDesc))]
    [SRBeforeProcessImage(nameof(Resources.DeskewBeforeImage))]
    [SRAfterProcessImage(nameof(Resources.DeskewAfterImage))]
    [DesignerCategory("preprocess|identification")]
    public class DeskewProcessProxy : ProcessProxy
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DeskewProcessProxy"/> class.
        /// </summary>
        public DeskewProcessProxy() : base("BPPageFixClient91.Deskew")
        {
            // Angle is the default detection mode for a new process.
            DeskewType = SkewDetection.Angle;
        }

        #endregion

        #region Variables

        private SkewDetection skewDetection;

        #endregion

        #region Edit Panel Properties

        [Sortable(3)]
        [SRDisplayName("SkewDetectionDisplayName")]
        [SRInstructions("SkewDetectionInstructions")]
        [EditControl(typeof(EditRadioEnumControl), new object[] { typeof(SkewDetection) }, false)]
        [HREditPanelHelpItem("DeskewDetect_Title", "DeskewDetect_Text")]
        public SkewDetection DeskewType
        {
            get { return skewDetection; }
            set
            {
                if (skewDetection != value)
                {
                    var oldValue = skewDetection;
                    skewDetection = value;
                    // The change is reported under the name SkewDetection rather than DeskewType,
                    // the same key used by GetPropertyNames, GetProperty and SetProperty.
                    OnPropertyChanged(nameof(SkewDetection), oldValue, value);
                }
            }
        }

        #endregion

        // OnReadSessionXmlProperties is be called by ReadSessionXml 
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Read the base class...
            base.OnReadSessionXmlProperties(reader, version, provider);

            // Read the skew detection info...
            reader.ReadStartElement("SkewDetection");
            // Enum.Parse throws on a detection name this enum does not define.
            var detectionType = (SkewDetection)Enum.Parse(typeof(SkewDetection), reader.ReadElementString("DetectionType"));

            // Just read past the Optimization field if it exists...
            if (reader.Name == "Optimization")
                reader.ReadElementString("Optimization");

            DeskewType = detectionType;

            // Consumes the closing SkewDetection tag before any derived element.
            reader.ReadEndElement();
        }

        // OnWriteSessionXmlProperties is called by WriteSessionXml
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Call the base...
            base.OnWriteSessionXmlProperties(writer, provider);

            // Write out the skew detection section...
            writer.WriteStartElement("SkewDetection");
            writer.WriteElementString("DetectionType", DeskewType.ToString());
            writer.WriteEndElement();
        }

        // OnPublishProperties is called when we publish the process to XML
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            BPPropertyBagHelper.WritePropertyBagStartElement(writer, 1);
            // Published as the enum name text rather than a number, unlike the other proxies.
            BPPropertyBagHelper.WritePropertyElement(writer, "DetectionType", DeskewType.ToString());
            BPPropertyBagHelper.WritePropertyBagEndElement(writer);
        }

        /// <summary>
        /// Retrieves a list of all available property names.
        /// </summary>
        /// <returns>The list of all available property names.</returns>
        public override System.Collections.Generic.List<string> GetPropertyNames()
        {
            var names = base.GetPropertyNames();
            // Listed as SkewDetection, so callers must use that name, not DeskewType, with
            // GetProperty and SetProperty.
            names.Add(nameof(SkewDetection));
            return names;
        }

        /// <summary>
        /// Gets the property with the specified name.
        /// </summary>
        /// <param name="propertyName">The name of the property to retrieve.</param>
        /// <returns>The specified property.</returns>
        public override object GetProperty(string propertyName)
        {
            if (propertyName == nameof(SkewDetection))
                return DeskewType;

            return base.GetProperty(propertyName);
        }

        /// <summary>
        /// Sets the property with the specified name.
        /// </summary>
        /// <param name="propertyName">The name of the property to set.</param>
        /// <param name="value">The value of the property to set.</param>
        public override void SetProperty(string propertyName, object value)
        {
            if (propertyName == nameof(SkewDetection))
                DeskewType = (SkewDetection)value;

            base.SetProperty(propertyName, value);
        }
    }
}
