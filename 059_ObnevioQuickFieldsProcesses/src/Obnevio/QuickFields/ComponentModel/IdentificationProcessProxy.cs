using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Collections;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// Defines a proxy class for identification processes.
    /// </summary>
    /// <remarks>
    /// Use this proxy for processes that implement <see cref="Obnevio.BatchProcessor.ComponentModel.Conditions.IIdentificationCondition"/>.<para/>
    /// An <see cref="Obnevio.BatchProcessor.ComponentModel.Conditions.IConditionEx"/> object is created for every
    /// <see cref="Obnevio.BatchProcessor.ComponentModel.ProcessProxy"/> that supports an
    /// identification condition. Please see the ConditionSetupControl in Visual Studio for advanced setup.
    /// </remarks>
    [ProcessSupport(false, false)]
    public abstract class IdentificationProcessProxy : ProcessProxy, IConditionExFactory
    {
        /// <summary>
        /// Holds the condition that is written to and read back from the session XML. It stays null
        /// until it is set or a non-empty Condition element is read.
        /// </summary>
        private CompositeConditionEx identificationCondition;
        /// <summary>
        /// Created on first use by ConditionFactory, so a subclass override of
        /// CreateConditionFactory is consulted only once per instance.
        /// </summary>
        private IConditionExFactory conditionFactory;

        /// <summary>
        /// Creates an identification proxy using a specified programmatic ID.
        /// </summary>
        /// <param name="progID">A string that specifies the process' progID.</param>
        public IdentificationProcessProxy(string progID)
            : base(progID)
        {
        }

        /// <summary>
        /// Gets or sets the composite condition.
        /// </summary>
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
        /// <param name="condition">Condition object to process.</param>
        public virtual void ProcessConditionForPublish(IConditionNode condition)
        {
            // Publishing names the condition after this step, so renaming the step changes the
            // name the condition is published under on the next publish.
            condition.Name = this.Name;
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
        /// Creates a condition using a specified type, copying from a specified blank condition.
        /// </summary>
        /// <param name="conditionType">Condition type to create.</param>
        /// <param name="blankCondition">Blank condition.</param>
        /// <returns>New condition object.</returns>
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
        /// Reads the process' session XML properties.
        /// </summary>
        /// <param name="reader">XML reader object to use.</param>
        /// <param name="version">Batch Process version.</param>
        /// <param name="provider">Session storage provider.</param>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            // The base properties are read first because the Condition element is expected right
            // after them, in the same order the writer emits them.
            base.OnReadSessionXmlProperties(reader, version, provider);

            // identification condition
            if (reader.Name == "Condition" && !reader.IsEmptyElement)
            {
                // Steps into the element's content so that ReadXml starts on the first child node.
                reader.Read();
                // A fresh instance is built on every load, so a condition loaded earlier is
                // replaced rather than merged.
                this.identificationCondition = new CompositeConditionEx();
                this.identificationCondition.ReadXml(reader);
                // Consumes the closing Condition tag so the base class or the caller continues on
                // the next sibling.
                reader.ReadEndElement();
            }
            else if (reader.Name == "Condition")
            {
                // An empty Condition element leaves the current condition untouched, which is null
                // on a new proxy, and only moves past the element.
                reader.Read();
            }
        }

        /// <summary>
        /// Writes the process' session XML properties.
        /// </summary>
        /// <param name="writer">XML writer object to use.</param>
        /// <param name="provider">Session storage provider.</param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Writing after the base properties matches the order the reader expects.
            base.OnWriteSessionXmlProperties(writer, provider);

            // identification condition
            if (this is IIdentificationCondition)
            {
                // An empty Condition element is written for a null condition so that the reader
                // still finds and skips the element.
                if (null != this.identificationCondition)
                {
                    writer.WriteStartElement("Condition");
                    this.identificationCondition.WriteXml(writer);
                    writer.WriteEndElement();
                }
                else
                {
                    writer.WriteElementString("Condition", string.Empty);
                }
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
