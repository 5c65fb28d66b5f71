/*
 * Defines a process proxy that holds a token name and a default value. It shares its program id
 * with the token retriever proxy. The two are told apart in published XML only by the
 * RetrieveToken element, which is False here. In session XML, TokenName and then DefaultValue
 * follow the base properties, and they are read back in that same order.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using System;
using System.Xml;
using Obnevio.QuickFields.Processes.UI;
using System.ComponentModel;

namespace Obnevio.QuickFields.Processes.Proxies
{
    [SRDisplayName("TokenCollectorProcessDisplayName")]
    [SRDescription("TokenCollectorProcessDesc")]
    [SRCategory("ProcessesCategory")]
    [SRBitmap("TokenCollectorIcon")]
    [DesignerCategory("process")]
    [ProcessTypeConversion(ProcessCategoryTypes.DocumentAndPage)]
    [ProcessNameValidation(true)]
    [ProcessSupport(false, false, SupportLies = false)]
    [LicenseFlag("Document Classification")]
    [HelpTopic(Keyword = "Token Collector")]
    public class TokenCollectorProcessProxy : ProcessProxy
    {
        #region fields

        /// <summary>
        /// Both fields stay null until set or loaded.
        /// </summary>
        private string tokenName;
        private string defaultValue;

        #endregion fields

        /// <summary>
        /// This program id is also passed by TokenRetrieverProcessProxy.
        /// </summary>
        public TokenCollectorProcessProxy()
            : base("TokenCollector.BPProcessEx.1")
        { }

        #region properties

        [Sortable(1)]
        [SRDisplayName("TokenCollectorTokenDisplayName")]
        [SRInstructions("TokenCollectorTokenInstructions")]
        [EditControl(typeof(TokenCollectorTokenEditControl))]
        [HREditPanelHelp("TokenCollector_TokenName_Title", "TokenCollector_TokenName_Text")]
        public string TokenName
        {
            get { return tokenName; }
            set
            {
                if (tokenName != value)
                {
                    string previousValue = tokenName;
                    tokenName = value;
                    OnPropertyChanged("TokenName", previousValue, value);
                }
            }
        }

        [Sortable(2)]
        [SRDisplayName("TokenCollectorDefaultValueDisplayName")]
        [SRInstructions("TokenCollectorDefaultValueInstructions")]
        [EditControl("Obnevio.BatchProcessor.UI.TextBoxEditControl, Obnevio.BatchProcessor.UI", false)]
        [HREditPanelHelp("TokenCollector_DefaultValue_Title", "TokenCollector_DefaultValue_Text")]
        public string DefaultValue
        {
            get { return defaultValue; }
            set
            {
                if (defaultValue != value)
                {
                    string previousValue = defaultValue;
                    defaultValue = value;
                    OnPropertyChanged("DefaultValue", previousValue, value);
                }
            }
        }

        #endregion properties

        #region IXmlSerializable methods

        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);
            // ReadElementString demands these elements in exactly this order. A null written
            // earlier comes out as an empty element and reads back as "", so null does not survive
            // a save and load.
            tokenName = reader.ReadElementString("TokenName");
            // Like the token name, this field is set directly, so loading raises no change
            // notices.
            defaultValue = reader.ReadElementString("DefaultValue");
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);
            writer.WriteElementString("TokenName", tokenName);
            writer.WriteElementString("DefaultValue", defaultValue);
        }

        #endregion IXmlSerializable methods

        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            // false.ToString() writes "False". The three elements mirror what the retriever
            // publishes, so the process sees one layout for both proxies.
            writer.WriteElementString("RetrieveToken", false.ToString());
            writer.WriteElementString("TokenName", tokenName);
            writer.WriteElementString("DefaultValue", defaultValue);
        }
    }
}
