using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
    /// <summary>
    /// The proxy for the despeckle process.
    /// </summary>
    [SRDisplayName("DespeckleProcessDisplayName")]
    [SRCategory("EnhancementsCategory")]
    [SRBitmap("DespeckleIcon")]
    [System.ComponentModel.DesignerCategory("preprocess|identification")]
    [SRDescription("DespeckleProcessDesc")]
    [SRBeforeProcessImage("DespeckleBeforeImage")]
    [SRAfterProcessImage("DespeckleAfterImage")]
    public class DespeckleProcessProxy : ProcessProxy
    {
        #region Fields

        private EnumWithData<SpeckleSize, int> speckleSize;
        private bool characterPreservation;

        #endregion

        #region Public API

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public DespeckleProcessProxy()
            : base("BPPageFixClient91.Despeckle")
        {
            // The constructor passes 4 with Small, but the SpeckleSize setter replaces that with
            // 2. So Small is always stored with 2.
            SpeckleSize = new EnumWithData<SpeckleSize, int>(Obnevio.BatchProcessor.ComponentModel.SpeckleSize.Small, 4);
            CharacterPreservation = true;
        }

        /// <summary>
        /// Gets or sets the desired speckle size.
        /// </summary>
        [SRDisplayName("SpeckleSizeDisplayName")]
        [SRInstructions("SpeckleSizeInstructions")]
        [Sortable(3)]
        [EditControl(typeof(EditRadioEnumControl), new object[] { typeof(SpeckleSize), "Obnevio.BatchProcessor.UI.NumericEditControl, Obnevio.BatchProcessor.UI" }, false)]
        [HREditPanelHelpItem("SpeckleSize_Title", "SpeckleSize_Text")]
        public EnumWithData<SpeckleSize, int> SpeckleSize
        {
            get { return speckleSize; }

            set
            {
                // This compares references unless EnumWithData overloads !=. Passing the same
                // instance back therefore skips the normalisation and the change notice.
                if (speckleSize != value)
                {
                    EnumWithData<SpeckleSize, int> old = speckleSize;
                    // The incoming object is stored and then changed in place. The caller's
                    // instance ends up carrying the normalised EnumData as well.
                    speckleSize = value;

                    //
                    // Speckle size can only be an enum value
                    //
                    switch (speckleSize.EnumValue)
                    {
                        // Each named size has a fixed EnumData: Small is 2, Medium is 4 and Large
                        // is 8. Any other enum value keeps whatever data it came with.
                        case Obnevio.BatchProcessor.ComponentModel.SpeckleSize.Small:
                            speckleSize.EnumData = 2;
                            break;
                        case Obnevio.BatchProcessor.ComponentModel.SpeckleSize.Medium:
                            speckleSize.EnumData = 4;
                            break;
                        case Obnevio.BatchProcessor.ComponentModel.SpeckleSize.Large:
                            speckleSize.EnumData = 8;
                            break;
                    }

                    // Listeners receive the caller's instance as the new value. It is the same
                    // object as the stored field, so they see the normalised data.
                    OnPropertyChanged("SpeckleSize", old, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to use character preservation.
        /// </summary>
        [SRDisplayName("CharacterPreservationDisplayName")]
        [SRInstructions("CharacterPreservationInstructions")]
        [Sortable(4)]
        [EditControl(typeof(EditCheckboxControl), false, ShowInstructions = false)]
        [HREditPanelHelpItem("CharProtection_Title", "CharProtection_Text")]
        public bool CharacterPreservation
        {
            get { return characterPreservation; }

            set
            {
                if (characterPreservation != value)
                {
                    bool old = characterPreservation;
                    characterPreservation = value;

                    OnPropertyChanged("CharacterPreservation", old, value);
                }
            }
        }

        #endregion

        #region Protected API

        /// <summary>
        /// Reads the additional process definition properties.
        /// </summary>
        /// <param name="provider">Provides supporting services for deserializing session XML.</param>
        /// <param name="reader">The XML reader.</param>
        /// <param name="version">The version of the data being read.</param>
        protected override void OnReadSessionXmlProperties(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
        {
            // The base class reads its elements first. Element order must match
            // OnWriteSessionXmlProperties exactly, because the reader consumes elements in
            // sequence.
            base.OnReadSessionXmlProperties(reader, version, provider);

            reader.ReadStartElement("SpeckleSize");

            // Enum.Parse throws on a name that is not a SpeckleSize member. int.Parse and
            // Boolean.Parse below throw on malformed text.
            SpeckleSize size = (SpeckleSize)Enum.Parse(typeof(SpeckleSize), reader.ReadElementString("Size"));
            // The stored SpecifiedValue is read, but for Small, Medium and Large the setter
            // overwrites it with the fixed value.
            int data = int.Parse(reader.ReadElementString("SpecifiedValue"));

            SpeckleSize = new EnumWithData<SpeckleSize, int>(size, data);
            reader.ReadEndElement();

            // CharacterPreservation is a sibling of the SpeckleSize element, not a child. It must
            // be read after ReadEndElement.
            CharacterPreservation = Boolean.Parse(reader.ReadElementString("CharacterPreservation"));
        }

        /// <summary>
        /// Writes the additional process definition properties.
        /// </summary>
        /// <param name="provider">Provides supporting services for deserializing session XML.</param>
        /// <param name="writer">The XML writer.</param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);

            // This layout and order are what OnReadSessionXmlProperties expects: Size and
            // SpecifiedValue nested in SpeckleSize, then CharacterPreservation.
            writer.WriteStartElement("SpeckleSize");
            writer.WriteElementString("Size", SpeckleSize.EnumValue.ToString());
            writer.WriteElementString("SpecifiedValue", SpeckleSize.EnumData.ToString());
            writer.WriteEndElement();
            writer.WriteElementString("CharacterPreservation", CharacterPreservation.ToString());
        }

        /// <summary>
        /// Writes the process definition properties to be included in the published XML.
        /// </summary>
        /// <param name="provider">Provides supporting services for serializing publication XML.</param>
        /// <param name="writer">The XML writer.</param>
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Save the property bag to the stream
            BPPropertyBagHelper.WritePropertyBagStartElement(writer, 2);
            // The published bag holds only the numeric size, not the enum name. The count of 2
            // passed above matches the two property elements written here.
            BPPropertyBagHelper.WritePropertyElement(writer, "SIZE", speckleSize.EnumData);
            BPPropertyBagHelper.WritePropertyElement(writer, "CHARPRESERVE", characterPreservation);
            BPPropertyBagHelper.WritePropertyBagEndElement(writer);
        }

        /// <summary>
        /// Gets a list of the names of the publicly exposed object properties.
        /// </summary>
        /// <returns>The list of property names.</returns>
        public override List<string> GetPropertyNames()
        {
            List<string> names = base.GetPropertyNames();
            names.Add("SpeckleSize");
            names.Add("CharacterPreservation");
            return names;
        }

        /// <summary>
        /// Gets the value for the specified property.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The value of the specified property.</returns>
        public override object GetProperty(string propertyName)
        {
            switch (propertyName)
            {
                case "SpeckleSize":
                    return SpeckleSize;
                case "CharacterPreservation":
                    return CharacterPreservation;
                default:
                    return base.GetProperty(propertyName);
            }
        }

        /// <summary>
        /// Sets the value of the specified property.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <param name="value">The value of the property.</param>
        public override void SetProperty(string propertyName, object value)
        {
            // The base SetProperty is still called for names handled here, so a base
            // implementation also sees these names.
            switch (propertyName)
            {
                case "SpeckleSize":
                    this.SpeckleSize = (EnumWithData<SpeckleSize, int>)value;
                    break;
                case "CharacterPreservation":
                    this.CharacterPreservation = (bool)value;
                    break;
            }

            base.SetProperty(propertyName, value);
        }

        #endregion
    }
}
