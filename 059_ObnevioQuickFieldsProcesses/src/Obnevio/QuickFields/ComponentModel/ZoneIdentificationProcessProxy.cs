using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.Collections;
using Obnevio.QuickFields.Processes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// Defines a proxy for zone-based identification processes.
    /// </summary>
    /// <remarks>
    /// Use this proxy for processes that implement <see cref="Obnevio.BatchProcessor.ComponentModel.Conditions.IIdentificationCondition"/> <para/>
    /// An <see cref="Obnevio.BatchProcessor.ComponentModel.Conditions.IConditionEx"/> object is created for
    /// every <see cref="Obnevio.BatchProcessor.ComponentModel.ProcessProxy"/> that supports an identification
    /// condition. Please see the ConditionSetupControl in Visual Studio for advanced setup.
    /// </remarks>
    public abstract class ZoneIdentificationProcessProxy : ZoneProcessProxy, IConditionExFactory
    {
        /// <summary>
        /// Holds the identification condition. After any session load it is never null, because the
        /// reader always assigns a new instance.
        /// </summary>
        private CompositeConditionEx identificationCondition;
        /// <summary>
        /// Created on first use by ConditionFactory, so a subclass override of
        /// CreateConditionFactory is consulted only once per instance.
        /// </summary>
        private IConditionExFactory conditionFactory;

        /// <summary>
        /// Creates an identification process proxy using a specified programmatic ID.
        /// </summary>
        /// <param name="progID">A string that specifies the progID of the process.</param>
        public ZoneIdentificationProcessProxy(string progID)
            : base(progID)
        {
        }

        /// <summary>
        /// Gets or sets identification condition
        /// </summary>
        [SRDisplayName("IdConditionDisplayName")]
        [SRInstructions("IdConditionDescription")]
        [Browsable(false)]
        public virtual CompositeConditionEx IdentificationCondition
        {
            get
            {
                return this.identificationCondition;
            }

            set
            {
                // Compares references only, so assigning the same instance again raises no change
                // notification.
                if (this.identificationCondition != value)
                {
                    CompositeConditionEx old = this.identificationCondition;
                    this.identificationCondition = value;
                    // The old value is passed along so listeners receive both the previous and the
                    // new condition.
                    this.OnPropertyChanged("IdentificationCondition", old, value);
                }
            }
        }

        /// <summary>
        /// Gets the collection of supported condition types by this process proxy.
        /// </summary>
        [Browsable(false)]
        IEnumerable<Type> IConditionExFactory.ConditionTypes
        {
            get { return this.ConditionFactory.ConditionTypes; }
        }

        /// <summary>
        /// Gets or set a value that indicates whether support No Zone token is allowed.
        /// </summary>
        protected virtual bool SupportsNoZoneToken
        {
            // Subclasses return true to publish a single placeholder token when the step has no
            // zones.
            get { return false; }
        }

        /// <summary>
        /// Gets the name of No Zone token.
        /// </summary>
        protected virtual string NoZoneTokenName
        {
            // Defaults to the step's name, so the placeholder token shares the name of the step
            // that owns it.
            get { return this.Name; }
        }

        /// <summary>
        /// Gets the condition factory used by this process proxy.
        /// </summary>
        [Browsable(false)]
        protected IConditionExFactory ConditionFactory
        {
            get
            {
                // Lazy creation keeps a virtual call out of the constructor, where a derived
                // override would run before its own fields were set.
                if (null == this.conditionFactory)
                {
                    this.conditionFactory = this.CreateConditionFactory();
                }

                return this.conditionFactory;
            }
        }

        /// <summary>
        /// Processes the condition for publish.
        /// </summary>
        /// <param name="condition">Condition to pocess for publishing.</param>
        public virtual void ProcessConditionForPublish(IConditionNode condition)
        {
        }

        /// <summary>
        /// Creates a blank condition.
        /// </summary>
        /// <returns>Blank condition object.</returns>
        ConditionEx IConditionExFactory.CreateBlankCondition()
        {
            return this.ConditionFactory.CreateBlankCondition();
        }

        /// <summary>
        /// Creates a composite condition.
        /// </summary>
        /// <returns>Composite condition object.</returns>
        CompositeConditionEx IConditionExFactory.CreateCompositeCondition()
        {
            return this.ConditionFactory.CreateCompositeCondition();
        }

        /// <summary>
        /// Creates a condition of specified type based on a specified blank condition.
        /// </summary>
        /// <param name="conditionType">Condition type.</param>
        /// <param name="blankCondition">Blank condition to base new condition on.</param>
        /// <returns>New condition object based on blank condition.</returns>
        ConditionEx IConditionExFactory.CreateCondition(Type conditionType, ConditionEx blankCondition)
        {
            return this.ConditionFactory.CreateCondition(conditionType, blankCondition);
        }

        /// <summary>
        /// Creates a root condition.
        /// </summary>
        /// <returns>Root condition object.</returns>
        CompositeConditionEx IConditionExFactory.CreateRootCondition()
        {
            return this.ConditionFactory.CreateRootCondition();
        }

        /// <summary>
        /// Gets the tokens.
        /// </summary>
        /// <returns>A read-only collection of tokens.</returns>
        public override ReadOnlyCollection<Token> GetTokens()
        {
            List<Token> list = new List<Token>();
            // A null Zones collection yields an empty list, and in that case not even the
            // placeholder token is added.
            if (null != this.Zones)
            {
                foreach (Zone zone in this.Zones)
                {
                    // Every zone becomes a Boolean token named after the zone. For example, zones
                    // A and B give the two tokens A and B.
                    list.Add(new Token(zone.Name, TokenType.Boolean, this, this.Name));
                }

                // The placeholder is added only when the zone list exists and is empty, so adding
                // a single zone removes it.
                if (this.SupportsNoZoneToken && this.Zones.Count == 0)
                {
                    list.Add(new Token(this.NoZoneTokenName, TokenType.Unknown, this, this.Name));
                }
            }

            return list.AsReadOnly();
        }

        /// <summary>
        /// Reads the process' session XML properties.
        /// </summary>
        /// <param name="reader">XML reader object to use.</param>
        /// <param name="version">Batch Process version.</param>
        /// <param name="provider">Session storage provider object.</param>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            // The base properties are read first because the Condition element is expected right
            // after them.
            base.OnReadSessionXmlProperties(reader, version, provider);

            // identification condition
            this.identificationCondition = new CompositeConditionEx();
            // The condition was just reset, so a missing or empty Condition element leaves an
            // empty composite in place instead of null.
            if (reader.Name == "Condition" && !reader.IsEmptyElement)
            {
                // Steps into the element's content so that ReadXml starts on the first child node.
                reader.Read();
                this.identificationCondition.ReadXml(reader);
                // Consumes the closing Condition tag so the next property read starts on the
                // following sibling.
                reader.ReadEndElement();
            }
            else if (reader.Name == "Condition")
            {
                // Only moves past the empty element and keeps the freshly created empty condition.
                reader.Read();
            }
        }

        /// <summary>
        /// Writes the process' session XML properties.
        /// </summary>
        /// <param name="writer">XML writer object to use.</param>
        /// <param name="provider">Session storage provider object.</param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Writing after the base properties matches the order the reader expects.
            base.OnWriteSessionXmlProperties(writer, provider);

            // identification condition
            if (this is IIdentificationCondition
                && null != this.identificationCondition)
            {
                writer.WriteStartElement("Condition");
                this.identificationCondition.WriteXml(writer);
                writer.WriteEndElement();
            }
            else
            {
                // A Condition element is always written, even for steps that do not implement
                // IIdentificationCondition, so the reader always has an element to skip.
                writer.WriteElementString("Condition", string.Empty);
            }
        }

        /// <summary>
        /// Creates and returns the Condition Factory.
        /// </summary>
        /// <returns>Condition Factory instance.</returns>
        /// <remarks>
        /// If you need to provide your own Condition Factory to your process proxy, 
        /// <para>1. Create your own condition factory inside your process proxy.</para>
        /// <para>2. Set ProcessSupport attribute above your process proxy class. </para>
        /// <para>Sample code: </para>
        /// <para> [ProcessSupport(false, IdCondition = IdConditionType.OnIdentificationZone)]</para>
        /// <para> public MyProcess : ZoneIdentificationProcessProxy,  IConditionExFactory</para>
        /// </remarks>
        protected virtual IConditionExFactory CreateConditionFactory()
        {
            // Uses the common identification condition types. Subclasses override
            // CreateConditionFactory to supply their own set.
            return new DefaultConditionFactory();
        }

        /// <summary>
        /// Stateless adapter that forwards every factory call to the static
        /// IdentificationConditionFactory.
        /// </summary>
        private class DefaultConditionFactory : IConditionExFactory
        {
            IEnumerable<Type> IConditionExFactory.ConditionTypes
            {
                get { return IdentificationConditionFactory.CommonConditionTypes(); }
            }

            ConditionEx IConditionExFactory.CreateBlankCondition()
            {
                return IdentificationConditionFactory.CreateBlankCondition();
            }

            CompositeConditionEx IConditionExFactory.CreateCompositeCondition()
            {
                return IdentificationConditionFactory.CreateCompositeCondition();
            }

            ConditionEx IConditionExFactory.CreateCondition(Type conditionType, ConditionEx blankCondition)
            {
                return IdentificationConditionFactory.CreateCondition(conditionType, blankCondition);
            }

            CompositeConditionEx IConditionExFactory.CreateRootCondition()
            {
                return IdentificationConditionFactory.CreateRootCondition();
            }
        }
    }
}
