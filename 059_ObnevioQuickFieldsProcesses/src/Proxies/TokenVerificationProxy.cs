/*
 * Proxy for a token verification process that uses a data source as its lookup. It holds a list of
 * TokenVerificationInformation entries and a flag value saying what to do with tokens. Publishing
 * writes the base properties, then the source, then the action as two separate booleans, then each
 * verification's XML. Session XML uses a different form: the action as enum text followed by the
 * verifications. OnReadSessionXmlProperties reads them back in the same order, and it must stay in
 * step with OnWriteSessionXmlProperties.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.Project.Data;
using Obnevio.Project.Data.UI;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Processes.Designers;
using Obnevio.QuickFields.Processes.UI;
using Obnevio.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace Obnevio.QuickFields.Processes.Proxies
{
    [SRDisplayName("TokenVerificationDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRDescription("TokenVerificationDescription")]
    [SRBitmap("TokenVerificationIcon")]
    [DesignerCategory("identification|process")]
    [ProcessTypeConversion(ProcessCategoryTypes.Identification)]
    [Designer(typeof(TokenVerificationDesigner), typeof(BPItemDesigner))]
    [ProcessSupport(false,false)]
    [LicenseFlag("Lookup")]
    [HelpTopic(Keyword = "Token Verification")]
    [ProcessType(ProcessTypes.Identification)]
    public sealed class TokenVerificationProxy : DataSourceProcessProxy
    {
        /// <summary>
        /// Starts as MarkUnverified, which has the same value as TokenVerificationAction.Default.
        /// </summary>
        private TokenVerificationAction verificationAction = TokenVerificationAction.MarkUnverified;
        private List<TokenVerificationInformation> verifications = new List<TokenVerificationInformation>();

        public TokenVerificationProxy()
            : base("TokenVerification.BPProcessEx.1")
        {
        }

        [SRDisplayName("LookupSourceDisplayName")]
        [EditControl(typeof(DataSourceEditControl), false)]
        [HREditPanelHelp("LookupSourceDisplayName", "TokenVerificationDatabaseSelection")]
        [Sortable(2)]
        public override SourceInformation Source
        {
            get => base.Source;
            set => base.Source = value;
        }

        [SRDisplayName("TokenVerification_Verifications")]
        [SRInstructions("TokenVerification_VerificationsInstructions")]
        [Sortable(10)]
        [EditControl(typeof(TokenVerificationRecordControl))]
        [HREditPanelHelp("TokenVerificationVerificationsDisplayName", "TokenVerificationVerifications")]
        public List<TokenVerificationInformation> Verifications
        {
            get => verifications;
            set
            {
                // The comparison is by reference, so adding to or removing from the current list
                // in place raises no change notification; only assigning a different list does.
                if (verifications != value)
                {
                    var oldValue = verifications;
                    verifications = value;
                    OnPropertyChanged(nameof(Verifications), oldValue, value);
                }
            }
        }

        [Browsable(true)]
        [SRDisplayName("TokenVerification_DetermineAction")]
        [SRInstructions("TokenVerification_DetermineActionInstructions")]
        [EditControl(typeof(Obnevio.UI.EditPanel.EditRadioEnumControl), new object[] { typeof(TokenVerificationAction) })]
        [Sortable(11)]
        [HREditPanelHelp("TokenVerificationActionDisplayName", "TokenVerificationAction")]
        public TokenVerificationAction VerificationAction
        {
            get => verificationAction;
            set
            {
                if (verificationAction != value)
                {
                    var oldValue = verificationAction;
                    verificationAction = value;
                    // Listeners receive this change under the name "VerificationActionWithData",
                    // not "VerificationAction".
                    OnPropertyChanged("VerificationActionWithData", oldValue, value);
                }
            }
        }

        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnPublishProperties(writer, provider);
            // The source is written right after the base properties and before the action
            // booleans.
            DataProcessProxy.PublishSourceInformation(Source, writer, provider);

            // Each bit is tested on its own. For example, 3 gives ClearToken=true and
            // MarkToken=true, 2 gives only ClearToken, and 0 gives both false.
            var clearToken = (verificationAction & TokenVerificationAction.ClearValue) == TokenVerificationAction.ClearValue;
            var markUnverified = (verificationAction & TokenVerificationAction.MarkUnverified) == TokenVerificationAction.MarkUnverified;
            XmlUtility.WriteElementString(writer, "ClearToken", clearToken);
            XmlUtility.WriteElementString(writer, "MarkToken", markUnverified);

            // An empty list still produces an empty Verifications element.
            writer.WriteStartElement("Verifications");
            foreach (var verification in verifications)
            {
                verification.WriteXml(writer, provider);
            }
            writer.WriteEndElement();
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);
            // Enum.ToString on a Flags value writes combined bits as comma-separated names, and
            // ReadElementContentAsEnum must read back that same text.
            writer.WriteElementString("Actions", this.VerificationAction.ToString());

            writer.WriteStartElement("Verifications");
            foreach (var verificationInfo in Verifications)
            {
                verificationInfo.WriteXml(writer, provider);
            }
            writer.WriteEndElement();
        }

        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);

            // This goes through the setter, so a value that differs from the current one raises
            // the change notification.
            VerificationAction = XmlUtility.ReadElementContentAsEnum<TokenVerificationAction>(reader, "Actions");
            // The existing list is cleared in place and keeps its identity, so no Verifications
            // change is raised while reading.
            verifications.Clear();
            // If the next element is not Verifications, the list simply stays empty.
            if (reader.Name == "Verifications")
            {
                // A self-closing <Verifications/> has no end tag, so the reader only steps past it
                // and returns before ReadEndElement.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return;
                }
                reader.Read();
                // This loop depends on each info.ReadXml consuming its whole Verification element.
                // Otherwise reader.Name would not advance and the loop would not end.
                while (reader.Name == "Verification")
                {
                    var info = new TokenVerificationInformation();
                    info.ReadXml(reader, version, provider);
                    verifications.Add(info);
                }
                // Consumes </Verifications>, leaving the reader on the next sibling for any later
                // reads.
                reader.ReadEndElement();
            }
        }
    }
}
