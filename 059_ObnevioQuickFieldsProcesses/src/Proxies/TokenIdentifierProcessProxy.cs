/*
 * Proxy for a token identification process whose only setting is a composite identification
 * condition. It exposes that condition for editing and builds new conditions through
 * TokenConditionFactory. Publishing runs only through the explicit IBPPublisher.Publish, which
 * writes a single Process element. That element holds the condition's name, the ProgId and
 * Enabled="True", and wraps the condition's own published XML in a Property element. The two base
 * publishing hooks are overridden with empty bodies, so this class adds nothing through them.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.UI.Conditions;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Conditions;
using Obnevio.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;

using System.Drawing.Design;
using System.ComponentModel;
using System.Xml;

namespace Obnevio.QuickFields.Processes.Proxies
{
    [SRDisplayName("TokenIdentifierProcessDisplayName")]
    [SRDescription("TokenIdentifierProcessDesc")]
    [SRCategory("ProcessesCategory")]
    [SRBitmap("TokenIdentifierIcon")]
    [DesignerCategory("identification")]
    [ProcessTypeConversion(ProcessCategoryTypes.ModifyTokens)]
    [Designer(typeof(TokenIdentifierProcessProxy.TokenIdentificationConditionDesigner), typeof(IConditionExEditControlDesigner))]
    [HelpTopic(Keyword = "Token Identification")]
    [ProcessSupport(false, false, SupportLies = false)] // not lie-able
    public class TokenIdentifierProcessProxy : IdentificationProcessProxy, IConditionExFactory, IIdentificationCondition, IBPPublisher
    {
        public TokenIdentifierProcessProxy()
            : base("TokenIdentifier.BPProcessEx.1")
        {
        }

        #region "Properties"
        [SRDisplayName("TokenIdConditionDisplayName")]
        [Sortable(2)]
        [Editor(typeof(ConditionExTypeEditor), typeof(UITypeEditor))]
        [EditControl(typeof(ConditionExEditControl),ShowInstructions= false)]
        [HREditPanelHelp("IdCondition_Title", "IdCondition_Text")]
        public override CompositeConditionEx IdentificationCondition
        {
            get => base.IdentificationCondition;
            set => base.IdentificationCondition = value;
        }

        [Browsable(false)]
        IEnumerable IIdentificationCondition.ConditionNodes => (IdentificationCondition ?? new CompositeConditionEx()).Conditions;

        /// <summary>
        /// Unlike ConditionNodes, this returns the base value as is and can be null.
        /// </summary>
        IConditionNode IIdentificationCondition.Condition => base.IdentificationCondition;

        #endregion

        #region IConditionExFactory

        [Browsable(false)]
        IEnumerable<Type> IConditionExFactory.ConditionTypes => TokenConditionFactory.CommonConditionTypes();
        #endregion

        #region IBPPublisher

        [Browsable(false)]
        public override bool ShouldPublish => false;

        // Publish is implemented with explict interface implementation so it does not appear in the ProxyPublisher
        void IBPPublisher.Publish(XmlWriter writer, IServiceProvider provider)
        {
            // Output shape: <Process Name=".." ProgID=".." Enabled="True"><Property
            // Name="IdentificationCondition">…condition XML…</Property></Process>.
            writer.WriteStartElement("Process");

            // A missing condition publishes an empty Name attribute rather than omitting it.
            var name = IdentificationCondition != null ? IdentificationCondition.Name : string.Empty;
            writer.WriteAttributeString("Name", name);
            writer.WriteAttributeString("ProgID", ProgId);

            var enabled = true; //Enabled is always published as true for Token Identifier since we do not let users configure it
            // bool.ToString() yields "True", so this attribute is constant.
            writer.WriteAttributeString("Enabled", enabled.ToString());

            writer.WriteStartElement("Property");
            writer.WriteAttributeString("Name", "IdentificationCondition");

            // With no condition, the Property element is still written, but empty.
            IdentificationCondition?.Publish(writer, provider);

            writer.WriteEndElement();

            writer.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// Each factory method forwards to TokenConditionFactory, so changes to condition
        /// construction belong there.
        /// </summary>
        ConditionEx IConditionExFactory.CreateBlankCondition()
        {
            return TokenConditionFactory.CreateBlankCondition();
        }

        CompositeConditionEx IConditionExFactory.CreateCompositeCondition()
        {
            return TokenConditionFactory.CreateCompositeCondition();
        }

        ConditionEx IConditionExFactory.CreateCondition(Type conditionType, ConditionEx blankCondition)
        {
            return TokenConditionFactory.CreateCondition(conditionType, blankCondition);
        }

        CompositeConditionEx IConditionExFactory.CreateRootCondition()
        {
            return TokenConditionFactory.CreateRootCondition();
        }

        private class TokenIdentificationConditionDesigner : FormattedConditionDesigner
        {
            /// <summary>
            /// Makes the condition designer group its items by category.
            /// </summary>
            public override bool ShowCategories => true;
        }

        /// <summary>
        /// Intentionally empty, so this proxy adds no properties through the base publishing path;
        /// Publish writes them directly.
        /// </summary>
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
        }

        protected override void OnPublishPageRange(XmlWriter writer)
        {
        }
    }
}
