/*
 * Adds a speed-or-accuracy choice, starting at Accuracy, on top of the form process base class.
 * The property setter raises a change notice only when the value actually changes. Session XML
 * carries an Optimization element only for proxies that do not support multiple master forms, so
 * reading and writing must test the same flag.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.Serialization;
using System;
using System.ComponentModel;
using System.Xml;

namespace Obnevio.QuickFields.Processes.Proxies
{
    [Designer(typeof(Obnevio.QuickFields.Processes.Designers.FormProcessDesigner), typeof(Obnevio.BatchProcessor.BPItemDesigner))]
    [ProcessSupport(false, false)]
    public abstract class FormProcessProxy : FormProcessProxyBase
    {
        private Optimization optimization;

        /// <summary>
        /// The one-argument form turns off multiple master forms and initializes a default master
        /// form, so this variant reads and writes the Optimization element.
        /// </summary>
        public FormProcessProxy(string progId)
            : this(progId, false, true)
        { }

        public FormProcessProxy(string progId, bool supportsMultiplMasterForms, bool initializeDefaultMasterForm)
            : base(progId, supportsMultiplMasterForms, initializeDefaultMasterForm)
        {
            // Accuracy remains in effect when a proxy that supports multiple master forms loads
            // session XML, because that case never reads the element.
            optimization = Optimization.Accuracy;
        }

        [Sortable(10), SRDisplayName("OptimizationDisplayName"), SRInstructions("OptimizationInstructions")]
        [EditControl(typeof(Obnevio.UI.EditPanel.EditRadioEnumControl), new object[] { typeof(Optimization) }, false)]
        [HREditPanelHelpItem("Optimization_Speed_Title", "Optimization_Speed_Text", 1)]
        [HREditPanelHelpItem("Optimization_Accuracy_Title", "Optimization_Accuracy_Text", 2)]
        public virtual Optimization OptimizationType
        {
            get { return optimization; }
            set
            {
                if (optimization != value)
                {
                    Optimization previousValue = optimization;
                    optimization = value;
                    OnPropertyChanged("OptimizationType", previousValue, value);
                }
            }
        }

        #region IXmlSerializable Members

        /// <summary>
        /// The base properties are read first, and Optimization must come right after them; reading
        /// when no element was written, or the reverse, leaves the reader out of step.
        /// </summary>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);
            if (SupportsMultipleMasterForms == false) // backwards compatability.
                optimization = XmlUtility.ReadElementContentAsEnum<Optimization>(reader, "Optimization");
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Written after the base properties, in the same order and under the same condition
            // that OnReadSessionXmlProperties reads them.
            base.OnWriteSessionXmlProperties(writer, provider);
            if (SupportsMultipleMasterForms == false) // backwards compatability.
                writer.WriteElementString("Optimization", optimization.ToString());
        }
        #endregion
    }
}
