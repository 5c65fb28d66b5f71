/*
 * Writes the enabled identification processes to XML. Each enabled proxy that publishes itself
 * goes through PublishProcess. The conditions of non-conditional identification proxies are
 * gathered into one composite and published as a single token-identifier process. Conditional
 * proxies are published one process per condition through PublishConditionalIdentification.
 * hasGrouping tracks whether a ProcessGroup element is open, so it can be closed before Processes
 * ends.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Serialization;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.UI;
using Obnevio.Collections;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel.Conditions;

namespace Obnevio.QuickFields.ComponentModel
{
    [Designer(typeof(QFIdentificationsDesigner), typeof(BPItemDesigner))]
    [HelpTopic(Keyword = "Identification Processes")]
    internal class QFIdentifications : Identifications
    {
        public override void Publish(XmlWriter writer, IServiceProvider provider)
        {
            // A conjunction, so the gathered conditions are combined into one identification.
            CompositeConditionEx idCondition = new CompositeConditionEx();
            idCondition.IsConjunction = true;
            // With no enabled process, not even an empty Processes element is written.
            if (this.EnabledCount > 0)
            {
                writer.WriteStartElement("Processes");
                bool modifyImage = CheckImageModifiedAttributes();
                XmlUtility.WriteAttributeString(writer, "ModifyImage", modifyImage);
                bool hasGrouping = false;
                foreach (ProcessProxy proxy in this)
                {
                    if (proxy.Enabled)
                    {
                        IBPPublisher publisher = proxy as IBPPublisher;
                        if (publisher != null)
                        {
                            // PublishProcess takes and returns the grouping state, so a group it
                            // opens stays open for the processes that follow.
                            hasGrouping = PublishProcess(writer, provider, hasGrouping, publisher, false);
                        }

                        // Identification/PageCount
                        if (!proxy.IsConditional)
                        {
                            IIdentificationCondition condProxy = proxy as IIdentificationCondition;
                            if (condProxy != null && condProxy.Condition != null)
                            {
                                condProxy.ProcessConditionForPublish(condProxy.Condition);
                                idCondition.Add(condProxy.Condition);
                            }
                        }
                    }
                }

                if (idCondition.Count > 0)
                {
                    // The combined identification is written inside a ProcessGroup, so one is
                    // opened if none is open yet.
                    if (!hasGrouping)
                    {
                        writer.WriteStartElement("ProcessGroup");
                        hasGrouping = true;
                    }

                    PublishIdentification(writer, provider, idCondition, false);
                }
                

                if (hasGrouping)
                {
                    writer.WriteEndElement();    // Process group
                }

                writer.WriteEndElement(); // Processes
            }
        }

        /// <summary>
        /// A conditional proxy gets its own process, holding only its condition and marked with the
        /// conditional ProgID.
        /// </summary>
        protected override void PublishConditionalIdentification(ProcessProxy proxy, XmlWriter writer, IServiceProvider provider)
        {
            IIdentificationCondition condProxy = proxy as IIdentificationCondition;
            if (condProxy != null && condProxy.Condition != null)
            {

                CompositeConditionEx idCondition = new CompositeConditionEx();
                condProxy.ProcessConditionForPublish(condProxy.Condition);
                idCondition.Add(condProxy.Condition);
                PublishIdentification(writer, provider, idCondition, true);
            }
        }

        /// <summary>
        /// Writes one Process element named after the composite, always enabled, with the condition
        /// published inside an IdentificationCondition Property element.
        /// </summary>
        private void PublishIdentification(XmlWriter writer, IServiceProvider provider, CompositeConditionEx idCondition, bool isConditional)
        {
            writer.WriteStartElement("Process");
            string name = idCondition.Name;
            writer.WriteAttributeString("Name", name);
            writer.WriteAttributeString("ProgID", isConditional ? "Conditional.BPProcessEx.1" : "TokenIdentifier.BPProcessEx.1");
            bool isEnabled = true;
            writer.WriteAttributeString("Enabled", isEnabled.ToString());

            writer.WriteStartElement("Property");
            writer.WriteAttributeString("Name", "IdentificationCondition");
            idCondition.Publish(writer, provider);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }
}
