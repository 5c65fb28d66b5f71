namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    using Obnevio.Collections;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// A node contained within a condition tree whose evaluation depends the
    /// evaluation of its immediate children.
    /// </summary>
    public class CompositeConditionEx : IList<IConditionNode>, IConditionNode, IXmlSerializable, ICloneable, IConditionEvaluator
    {
        #region Fields

        private string name;
        private bool conjunction;
        private bool negated;
        private WeakReference parent;
        private string description;
        private NoisyList<IConditionNode> conditions;
        private List<string> conditionWhitelist;

        #endregion Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeConditionEx"/> class.
        /// </summary>
        public CompositeConditionEx()
        {
            conditions = new NoisyList<IConditionNode>();
            // ReadXml matches these against the type's full name and assembly name, the form the
            // saved Type attribute is cut to, so only these condition classes are accepted.
            conditionWhitelist = new List<string> { "Obnevio.BatchProcessor.ComponentModel.Conditions.CompositeConditionEx, Obnevio.BatchProcessor", "Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionEx, Obnevio.BatchProcessor", "Obnevio.BatchProcessor.ComponentModel.Conditions.IdentificationCondition, Obnevio.BatchProcessor", "Obnevio.BatchProcessor.ComponentModel.Conditions.OperatorCondition, Obnevio.BatchProcessor", "Obnevio.BatchProcessor.ComponentModel.Conditions.ProcessTokenCondition, Obnevio.BatchProcessor", "Obnevio.BatchProcessor.ComponentModel.Conditions.TokenCondition, Obnevio.BatchProcessor", "Obnevio.QuickFields.Processes.Proxies.AutoFindOMRProcessProxy+AutoOMRCondition, Obnevio.QuickFields.Processes", "Obnevio.QuickFields.Processes.Proxies.OMRProcessProxy+OMRCondition, Obnevio.QuickFields.Processes" };

            // These handlers relay the list's change notifications as this node's own Condition*
            // events, with this node as the sender.
            conditions.ItemAdded += Conditions_ItemAdded;
            conditions.ItemInserted += Conditions_ItemInserted;
            conditions.ItemRemoved += Conditions_ItemRemoved;
            conditions.ItemRemovedAt += Conditions_ItemRemovedAt;
            conditions.ItemsCleared += Conditions_ItemsCleared;
        }

        /// <summary>
        /// Occurs when the negated status of this node is modified.  This applies only if
        /// the node is the root of the tree, otherwise it is a no-op.
        /// </summary>
        public event EventHandler IsNegatedChanged;

        /// <summary>
        /// Occurs when the conjunction status of this node is modified.
        /// </summary>
        public event EventHandler IsConjunctionChanged;

        /// <summary>
        /// Occurs when a new condition is added to this node.
        /// </summary>
        public event EventHandler<EventArgs<IConditionNode>> ConditionAdded;

        /// <summary>
        /// Occurs when a new condition is added to this node at a specified index.
        /// </summary>
        public event EventHandler<ConditionIndexPairEventArgs> ConditionInserted;

        /// <summary>
        /// Occurs when a condition is removed from this node.
        /// </summary>
        public event EventHandler<EventArgs<IConditionNode>> ConditionRemoved;

        /// <summary>
        /// Occurs when a condition is removed from this node at a specific index.
        /// </summary>
        public event EventHandler<ConditionIndexPairEventArgs> ConditionRemovedAt;

        /// <summary>
        /// Occurs when the list of conditions for this node is cleared.
        /// </summary>
        public event EventHandler ConditionsCleared;

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the evaluation value for the
        /// root of this tree must be negated (i.e. not'ed).  This applies only if
        /// this node is the root of the tree, otherwise it is a no-op.
        /// </summary>
        public bool IsNegated
        {
            get
            {
                return negated;
            }

            set
            {
                if (negated != value)
                {
                    negated = value;

                    OnIsNegatedChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this node will be considered
        /// true iff all of its immediate children evaluate to true.  That is if
        /// this value is true, then the condition becomes an AND condition over
        /// its immediate children.  If the value is false, then the condition
        /// becomes an OR condition over its immediate children.
        /// </summary>
        public bool IsConjunction
        {
            get
            {
                return conjunction;
            }

            set
            {
                if (conjunction != value)
                {
                    conjunction = value;

                    OnIsConjunctionChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a string representation of data that this condition evaluates over.
        /// This can be used by a user interface to display a meaningful message to the user.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                description = value;
            }
        }

        /// <summary>
        /// Gets or sets the name associated with this condition
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        string IConditionNode.PublishTypeName
        {
            get { return GetType().AssemblyQualifiedName; }
        }

        /// <summary>
        /// Gets the number of conditions contained within this node.  These are the
        /// conditions that have this node set as their parent.
        /// </summary>
        [XmlIgnore]
        public int Count
        {
            get
            {
                return conditions.Count;
            }
        }

        bool ICollection<IConditionNode>.IsReadOnly
        {
            get { return ((ICollection<IConditionNode>)conditions).IsReadOnly; }
        }

        public IEnumerable<IConditionNode> Conditions
        {
            get
            {
                return conditions;
            }
        }

        /// <summary>
        /// Gets or sets the parent node of this node if one exists.  If this node is the
        /// root of the tree then the parent will be null.
        /// </summary>
        /// <remarks>
        /// When setting the parent, the old parent node must be removed automatically from
        /// the node.
        /// </remarks>
        [XmlIgnore]
        IConditionNode IConditionNode.Parent
        {
            get
            {
                // The parent is held weakly, so a child does not keep its parent alive. Once the
                // parent has been collected this returns null and the node acts as a root.
                return parent != null && parent.IsAlive ? parent.Target as IConditionNode : null;
            }
            set
            {
                if (value != null)
                {
                    parent = new WeakReference(value);
                }
                else
                {
                    parent = null;
                }
            }
        }

        /// <summary>
        /// Gets the index of this node relative to its parent using <see cref="IConditionNode.Children"/>.
        /// If this node is the root, then the index will be -1.
        /// </summary>
        [XmlIgnore]
        int IConditionNode.Index
        {
            get
            {
                // This is a linear scan of the parent's Children, copied into a new list on every
                // call. It returns -1 for a root or when the parent no longer lists this node.
                var self = (IConditionNode)this;

                if (self.Parent != null)
                {
                    var children = new List<IConditionNode>(self.Parent.Children);
                    return children.IndexOf(self);
                }

                return -1;
            }
        }

        /// <summary>
        /// Gets the depth of this node in the hierarchy as retrieved from iterating up
        /// <see cref="IConditionNode.Parent"/> until null is reached.
        /// </summary>
        [XmlIgnore]
        public int Depth
        {
            get { return ((IConditionNode)this).Depth; }
        }

        [XmlIgnore]
        int IConditionNode.Depth

        {
            get
            {
                // This walks up to the root on each call, so a direct child of the root has depth
                // 1 and the root has depth 0.
                int depth = 0;
                IConditionNode node = this;

                while (node.Parent != null)
                {
                    node = node.Parent;
                    depth++;
                }

                return depth;
            }
        }

        /// <summary>
        /// Enumerates the immediate children of the current node.  If the current
        /// node does not support children, then the result will be an empty enumeration.
        /// </summary>
        /// <remarks>
        /// The contents of the resulting enumeration may be impacted by the properties
        /// available on the <see cref="IConditionNode"/> instance.  For example, dependent
        /// on the <see cref="IConditionNode.ExecutionType"/>, a <see cref="Sweep.SweepConditionNode"/>
        /// may only contain a single child, regardless of how many children are actually in the
        /// underlying collection.
        /// </remarks>
        IEnumerable<IConditionNode> IConditionNode.Children
        {
            get
            {
                return conditions;
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not the <see cref="IConditionNode"/> supports
        /// children.  Simple conditions reside at the leaves of a condition tree, and have
        /// no children.  Conversely, composite conditions, such as a <see cref="Sweep.SweepConditionNode"/>
        /// may contain many child nodes.
        /// </summary>
        [XmlIgnore]
        bool IConditionNode.SupportsChildren
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets the condition at the specified index.
        /// </summary>
        [XmlIgnore]
        public IConditionNode this[int index]
        {
            get
            {
                return conditions[index];
            }
            set
            {
                // The parent link moves before the slot is overwritten. The old child is detached
                // and the new child is attached first, so it already points here when the list
                // raises its event.
                ClearItemParent(this[index]);
                SetItemParent(value);
                conditions[index] = value;
            }
        }

        #endregion Properties


        #region Methods

        /// <summary>
        /// Determines the index of a specific item in the <see cref="CompositeConditionEx"/>.
        /// </summary>
        /// <param name="item">The object to locate in the <see cref="CompositeConditionEx"/>.</param>
        /// <returns>
        /// The index of <paramref name="item"/>, if found in the list; otherwise, -1.
        /// </returns>
        public int IndexOf(IConditionNode item)
        {
            return conditions.IndexOf(item);
        }

        /// <summary>
        /// Inserts an item to the <see cref="CompositeConditionEx"/> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which <paramref name="item"/> should be inserted.</param>
        /// <param name="item">The object to insert into the <see cref="CompositeConditionEx"/>.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <paramref name="index"/> is not a valid index in the <see cref="CompositeConditionEx"/>.
        /// </exception>
        public void Insert(int index, IConditionNode item)
        {
            // The parent is set before the list changes, so ConditionInserted handlers see the
            // child already attached. The same ordering is used in Add.
            SetItemParent(item);

            conditions.Insert(index, item);
        }

        /// <summary>
        /// Removes the <see cref="CompositeConditionEx"/> item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <paramref name="index"/> is not a valid index in the <see cref="CompositeConditionEx"/>.
        /// </exception>
        public void RemoveAt(int index)
        {
            // The item is read before removal so its parent can still be cleared. An out-of-range
            // index throws here, before the list is touched.
            ClearItemParent(this[index]);

            conditions.RemoveAt(index);
        }

        /// <summary>
        /// Adds an item to the <see cref="CompositeConditionEx"/>.
        /// </summary>
        /// <param name="item">The object to add to the <see cref="CompositeConditionEx"/>.</param>
        public void Add(IConditionNode item)
        {
            SetItemParent(item);

            conditions.Add(item);
        }

        /// <summary>
        /// Removes all items from the <see cref="CompositeConditionEx"/>.
        /// </summary>
        public void Clear()
        {
            // Every child is detached before the list empties, so none keeps a stale reference to
            // this node.
            conditions.ForEach(ClearItemParent);

            conditions.Clear();
        }

        /// <summary>
        /// Determines whether the <see cref="CompositeConditionEx"/> contains a specific value.
        /// </summary>
        /// <param name="item">The object to locate in the <see cref="CompositeConditionEx"/>.</param>
        /// <returns>
        /// true if <paramref name="item"/> is found in the <see cref="CompositeConditionEx"/>;
        /// otherwise, false.
        /// </returns>
        public bool Contains(IConditionNode item)
        {
            return conditions.Contains(item);
        }

        /// <summary>
        /// Copies the elements of the <see cref="CompositeConditionEx"/> to an <see cref="System.Array"/>,
        /// starting at a particular <see cref="System.Array"/> index.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional <see cref="System.Array"/> that is the destination of the elements
        /// copied from <see cref="CompositeConditionEx"/>. The <see cref="System.Array"/> must have zero-based indexing.
        /// </param>
        /// <param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying begins.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <paramref name="arrayIndex"/> is less than 0.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="array"/> is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <paramref name="arrayIndex"/> is equal to or greater than the length of <paramref name="array"/>.
        /// <para>-or-</para>
        /// The number of elements in the source <see cref="CompositeConditionEx"/> is greater than the
        /// available space from <paramref name="arrayIndex"/> to the end of the destination
        /// <paramref name="array"/>.
        /// </exception>
        public void CopyTo(IConditionNode[] array, int arrayIndex)
        {
            // This re-attaches this node's own children before copying them to the destination
            // array. The entries already in the destination array are not touched.
            var items = new List<IConditionNode>(conditions);

            items.ForEach(SetItemParent);

            conditions.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the <see cref="CompositeConditionEx"/>.
        /// </summary>
        /// <param name="item">The object to remove from the <see cref="CompositeConditionEx"/>.</param>
        /// <returns>
        /// true if <paramref name="item"/> was successfully removed from the
        /// <see cref="CompositeConditionEx"/>; otherwise, false. This method also
        /// returns false if <paramref name="item"/> is not found in the original
        /// <see cref="CompositeConditionEx"/>.
        /// </returns>
        public bool Remove(IConditionNode item)
        {
            // The parent is cleared only when the item was actually found and removed. A child
            // that belongs to another node keeps its parent.
            if (conditions.Remove(item))
            {
                ClearItemParent(item);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="System.Collections.Generic.IEnumerator{T}"/> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<IConditionNode> GetEnumerator()
        {
            return conditions.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return conditions.GetEnumerator();
        }

        /// <summary>
        /// Initializes this node to be ready for evaluation.
        /// </summary>
        /// <param name="provider">
        /// A service provider that provides access to environment values needed to set up
        /// state prior to condition evaluation.
        /// </param>
        /// <param name="designMode">
        /// Determines whether the batch is initialized in design mode. In design mode, some
        /// services may not be available or may not function anticipated.
        /// </param>
        /// <remarks>
        /// It is expected that this node will initialize all its child node as well, so
        /// it is not necessary to initialize children, just iterate over them.
        /// </remarks>
        public void Initialize(IServiceProvider provider, bool designMode)
        {
            OnInitialize(provider, designMode);
        }

        /// <summary>
        /// Returns a value indicating whether this node is valid for evaluation.
        /// </summary>
        /// <param name="errors">
        /// A list of errors that accumulates error messages encountered during validation.
        /// </param>
        /// <returns>
        /// True if this node is valid for evaluation within the context of the execution model.
        ///  Otherwise this method returns false and the message list will provide a list of
        /// validation issues that were found.  If this node is valid, but contains an invalid
        /// child, then it is expected that this method will still return false and indicate the
        /// issue with the child in the validation message.
        /// </returns>
        public bool Validate(IList<ConditionValidationError> errors)
        {
            return OnValidate(errors, false);
        }

        /// <summary>
        /// Returns a value indicating whether this node is valid for evaluation.
        /// </summary>
        /// <param name="errors">
        /// A list of errors that accumulates error messages encountered during validation.
        /// </param>
        /// <param name="validateChildren">
        /// Determines whether if children are to be validated
        /// </param>
        /// <returns>
        /// True if this node is valid for evaluation within the context of the execution model.
        ///  Otherwise this method returns false and the message list will provide a list of
        /// validation issues that were found.  If this node is valid, but contains an invalid
        /// child, then it is expected that this method will still return false and indicate the
        /// issue with the child in the validation message.
        /// </returns>
        public bool Validate(IList<ConditionValidationError> errors, bool validateChildren)
        {
            return OnValidate(errors, validateChildren);
        }


        #endregion Methods


        #region IXmlSerializable Implementation

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the state of this instance from the provided xml reader.
        /// </summary>
        /// <param name="reader">
        /// Stream providing the xml serialization input.
        /// </param>
        public void ReadXml(XmlReader reader)
        {
            // ReadXml can be called either positioned on the "Name" element or on an enclosing
            // element. This flag tracks which case applies, so the matching end tag is consumed
            // only in the second case.
            bool moveToEndElement = false;

            // When positioned on a container element rather than on the "Name" element,
            // step inside it and remember to consume its end tag afterwards.
            if (reader.Name != "Name")
            {
                reader.Read();
                moveToEndElement = true;
            }

            // Elements are read by position, not by name, so the order must match WriteXml: Name,
            // then Negated, then IsConjunction.
            Name = reader.ReadElementContentAsString();
            IsNegated = reader.ReadElementContentAsBoolean();
            IsConjunction = reader.ReadElementContentAsBoolean();

            // Collect children
            while (reader.IsStartElement() && reader.Name == "Condition")
            {
                // The stored AssemblyQualifiedName is cut to "type, assembly", so a saved file
                // still resolves after the assembly version changes.
                string typeName = TypeName.GetShortName(reader.GetAttribute("Type"));
                Type readType = TypeGetter.GetType(typeName);
                // A missing Type attribute passes null to GetShortName, and an unresolved type
                // passes null here, which fails on typeToCheck.Name.
                Type validType = ReturnValidTypeOrNull(readType);

                // The start tag is consumed whether or not the type is allowed.
                reader.ReadStartElement("Condition");

                // Only condition types that are on the whitelist are created; any other
                // type is not instantiated.
                if (validType != null)
                {
                    IConditionNode condition;
                    condition = (IConditionNode)Activator.CreateInstance(validType);

                    // The child reads its own content and the end tag of Condition is consumed
                    // here, so each child's ReadXml must stop just before that end tag.
                    condition.ReadXml(reader);

                    reader.ReadEndElement();

                    // Add sets this node as the child's parent and raises ConditionAdded for every
                    // loaded child.
                    Add(condition);
                }
            }

            // The enclosing end tag is consumed only if the reader actually stopped on an end
            // element. Otherwise the reader is left where the children ended.
            if (moveToEndElement && reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
            }
        }

        private Type ReturnValidTypeOrNull(Type typeToCheck)
        {
            if (!conditionWhitelist.Contains(typeToCheck.FullName + ", " + typeToCheck.Assembly.GetName().Name))
            {
                return null;
            }
            else
            {
                return typeToCheck;
            }
        }

        /// <summary>
        /// Writes the valid representation of the current instance to the provided stream.
        /// </summary>
        /// <remarks>
        /// Can be used to write configuration information such that it can be persisted.
        /// </remarks>
        /// <param name="writer">
        /// Stream to receive the xml serialization output.
        /// </param>
        /// <summary>
        /// Writes the condition for the engine, as the value of a process property.
        /// </summary>
        public void Publish(XmlWriter writer, IServiceProvider provider)
        {
            WriteXml(writer);
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("Name", name);
            // Lowercase "true"/"false" is used because ReadElementContentAsBoolean accepts the
            // xsd:boolean form, and bool.ToString gives "True"/"False".
            writer.WriteElementString("Negated", negated.ToString().ToLower());
            writer.WriteElementString("IsConjunction", conjunction.ToString().ToLower());

            foreach (IConditionNode condition in conditions)
            {
                writer.WriteStartElement("Condition");
                // The full assembly-qualified name is written. On read it is shortened again to
                // type plus assembly.
                writer.WriteAttributeString("Type", condition.GetType().AssemblyQualifiedName);

                condition.WriteXml(writer);

                writer.WriteEndElement();
            }
        }

        #endregion IXmlSerializable Implementation


        #region Object Overrides

        /// <summary>
        /// Returns a string representation of this instance.
        /// </summary>
        /// <returns>
        /// The description if one is set; otherwise a summary of the conjunction and negation settings.
        /// </returns>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(description))
            {
                return description;
            }

            // Without a description, the text is built from resource strings. A negated node shows
            // the False wording.
            string allOrOneValue = IsConjunction ? Resources.All : Resources.One;
            string trueOrFalseValue = IsNegated ? Resources.False : Resources.True;

            return string.Format("{0} {1} {2} {3}", Resources.CompositeConditionPrefix, allOrOneValue, Resources.CompositeConditionInfix, trueOrFalseValue);
        }

        #endregion Object Overrides


        #region IConditionEvaluator Implementation

        /// <summary>
        /// Returns a value indicating whether or not the current node should be considered
        /// true given the assumptions that exist within the data model.
        /// </summary>
        /// <param name="provider">
        /// A service provider that provides access to environment values needed to perform
        /// evaluation.
        /// </param>
        /// <returns>
        /// True when this node of the tree evaluates to True and should be considered for activitiy.
        /// </returns>
        bool IConditionEvaluator.Evaluate(IServiceProvider provider)
        {
            // An empty node is true whatever IsNegated is, so negation does not turn an empty node
            // false.
            if (conditions.Count == 0)
            {
                // an empty node is considered true
                return true;
            }

            foreach (IConditionNode condition in conditions)
            {
                // Children that are not IConditionEvaluator are skipped. If every child is
                // skipped, the result falls through to IsConjunction.
                var evaluator = condition as IConditionEvaluator;

                if (evaluator != null)
                {
                    bool value = evaluator.Evaluate(provider);

                    // note: the list of conditions is assumed to be homogeneous
                    // that is a composite condition can be an AND set or an OR set, but not both
                    // this implementation will always evaluate a list of conditions in left-to-right
                    // order and immediately return if the desired evaluation is found for the set
                    if (IsConjunction)
                    {
                        // Here IsNegated is applied to each child, not to the total. For example,
                        // with AND and negated set, children false,false pass, while true,false
                        // fails at the first child.
                        if (IsNegated != value)
                        {
                            // success condition
                            continue;
                        }

                        return false;
                    }
                    else if (value ^ IsNegated)
                    {
                        return true;
                    }
                }
            }

            // conditionals are negated appropriately within the loop
            // thus it is sufficient to return "success" depending
            // upon the conjunction status of the conditional.

            return IsConjunction;
        }

        #endregion IConditionEvaluator Implementation


        #region ICloneable Implementation

        /// <summary>
        /// Returns a deep copy of this instance.
        /// </summary>
        /// <returns>
        /// A deep copy of this instance.
        /// </returns>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Returns a <see cref="CompositeConditionEx"/> that performs assignment
        /// to a copy of this instance.
        /// </summary>
        /// <returns>
        /// A strongly-typed deep copy of this instance.
        /// </returns>
        public CompositeConditionEx Clone()
        {
            // The new instance is created from the runtime type, so a derived class is cloned as
            // itself. This requires a public parameterless constructor.
            var node = (CompositeConditionEx)Activator.CreateInstance(GetType());

            // Setting these raises the change events on the new node, but it has no subscribers
            // yet.
            node.IsConjunction = IsConjunction;
            node.IsNegated = IsNegated;
            node.Name = Name;
            node.Description = Description;

            foreach (var condition in Conditions)
            {
                // Each child is cloned in turn and reattached through Add, so the copies point to
                // the new node as their parent.
                node.Add((IConditionNode)condition.Clone());
            }

            return node;
        }

        #endregion ICloneable Implementation


        #region Protected Members

        /// <summary>
        /// Verifies that the current instance is in a valid state.
        /// </summary>
        /// <param name="errors">
        /// A list used to store errors detailing why validation failed.
        /// </param>
        /// <param name="validateChildren">
        /// Determines if children will be validated
        /// </param>
        /// <returns>
        /// True when the current instance is valid, otherwise false.
        /// </returns>
        protected virtual bool OnValidate(IList<ConditionValidationError> errors, bool validateChildren)
        {
            bool hasErrors = false;

            // An empty node is reported as invalid even though Evaluate treats it as true.
            if (conditions.Count == 0)
            {
                errors.Add(new ConditionValidationError(Resources.CompositeCondition_MustHaveChildren, false));
                hasErrors = true;
            }

            if (validateChildren)
            {
                // Every child is checked even after one fails, so all errors accumulate in the
                // list rather than stopping at the first.
                bool valid = !hasErrors;

                foreach (var condition in conditions)
                {
                    // Only CompositeConditionEx children receive validateChildren. Other node
                    // kinds get the single-argument Validate.
                    if (condition is CompositeConditionEx)
                    {
                        valid &= ((CompositeConditionEx)condition).Validate(errors, validateChildren);
                    }
                    else
                    {
                        valid &= condition.Validate(errors);
                    }
                }

                return valid;
            }

            return !hasErrors;
        }

        /// <summary>
        /// Handles initializing all child conditions.
        /// </summary>
        /// <param name="provider">
        /// A service provider that provides access to environment values needed to set up state.
        /// </param>
        /// <param name="designMode">
        /// Determines whether the batch is initialized in design mode. In design mode, some
        /// services may not be available or may not function anticipated.
        /// </param>
        protected virtual void OnInitialize(IServiceProvider provider, bool designMode)
        {
            // Children are initialized in list order. Derived classes that override this must call
            // the base to keep the children initialized.
            foreach (var condition in conditions)
            {
                condition.Initialize(provider, designMode);
            }
        }

        /// <summary>
        /// Raises the <see cref="IsNegatedChanged"/> event.
        /// </summary>
        protected virtual void OnIsNegatedChanged()
        {
            if (IsNegatedChanged != null)
            {
                IsNegatedChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="IsConjunctionChanged"/> event.
        /// </summary>
        protected virtual void OnIsConjunctionChanged()
        {
            if (IsConjunctionChanged != null)
            {
                IsConjunctionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handles the <see cref="Obnevio.Collections.NoisyList{T}.ItemAdded"/>
        /// event to raise the <see cref="ConditionAdded"/> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="Obnevio.Collections.NoisyList{T}.ItemAddedEventArgs"/> instance
        /// containing the event data.
        /// </param>
        protected virtual void Conditions_ItemAdded(object sender, NoisyList<IConditionNode>.ItemAddedEventArgs e)
        {
            if (ConditionAdded != null)
            {
                ConditionAdded(this, new EventArgs<IConditionNode>(e.Item));
            }
        }

        /// <summary>
        /// Handles the <see cref="Obnevio.Collections.NoisyList{T}.ItemInserted"/>
        /// event to raise the <see cref="ConditionInserted"/> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="Obnevio.Collections.NoisyList{T}.ItemInsertedEventArgs"/> instance
        /// containing the event data.
        /// </param>
        protected virtual void Conditions_ItemInserted(object sender, NoisyList<IConditionNode>.ItemInsertedEventArgs e)
        {
            if (ConditionInserted != null)
            {
                ConditionInserted(this, new ConditionIndexPairEventArgs(e.Index, e.Item));
            }
        }

        /// <summary>
        /// Handles the <see cref="Obnevio.Collections.NoisyList{T}.ItemRemoved"/>
        /// event to raise the <see cref="ConditionRemoved"/> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="Obnevio.Collections.NoisyList{T}.ItemRemovedEventArgs"/> instance
        /// containing the event data.
        /// </param>
        protected virtual void Conditions_ItemRemoved(object sender, NoisyList<IConditionNode>.ItemRemovedEventArgs e)
        {
            if (ConditionRemoved != null)
            {
                ConditionRemoved(this, new EventArgs<IConditionNode>(e.Item));
            }
        }

        /// <summary>
        /// Handles the <see cref="Obnevio.Collections.NoisyList{T}.ItemRemovedAt"/>
        /// event to raise the <see cref="ConditionRemovedAt"/> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="Obnevio.Collections.NoisyList{T}.ItemRemovedAtEventArgs"/> instance
        /// containing the event data.
        /// </param>
        protected virtual void Conditions_ItemRemovedAt(object sender, NoisyList<IConditionNode>.ItemRemovedAtEventArgs e)
        {
            if (ConditionRemovedAt != null)
            {
                ConditionRemovedAt(this, new ConditionIndexPairEventArgs(e.Index, e.Item));
            }
        }

        /// <summary>
        /// Handles the <see cref="Obnevio.Collections.NoisyList{T}.ItemsCleared"/>
        /// event to raise the <see cref="ConditionsCleared"/> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="Obnevio.Collections.NoisyList{T}.ItemsClearedEventArgs"/> instance
        /// containing the event data.
        /// </param>
        protected virtual void Conditions_ItemsCleared(object sender, NoisyList<IConditionNode>.ItemsClearedEventArgs e)
        {
            if (ConditionsCleared != null)
            {
                ConditionsCleared(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears the parent of the specified child item.
        /// </summary>
        /// <param name="childItem">
        /// The <see cref="Obnevio.BatchProcessor.ComponentModel.Conditions.IConditionNode"/>
        /// instance in which to clear the parent.
        /// </param>
        protected virtual void ClearItemParent(IConditionNode childItem)
        {
            childItem.Parent = null;
        }

        /// <summary>
        /// Sets the parent of the specified child item to <b>this</b> instance.
        /// </summary>
        /// <param name="childItem">
        /// The <see cref="Obnevio.BatchProcessor.ComponentModel.Conditions.IConditionNode"/>
        /// in which to set this instance as the parent.
        /// </param>
        protected virtual void SetItemParent(IConditionNode childItem)
        {
            childItem.Parent = this;
        }

        #endregion Protected Members


        /// <summary>
        /// Contains event data for a condition and the corresponding index.
        /// </summary>
        public class ConditionIndexPairEventArgs : PairEventArgs<int, IConditionNode>
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ConditionIndexPairEventArgs"/> class.
            /// </summary>
            /// <param name="index">The index.</param>
            /// <param name="condition">The condition.</param>
            public ConditionIndexPairEventArgs(int index, IConditionNode condition) : base(index, condition)
            { }

            /// <summary>
            /// Gets the index.
            /// </summary>
            /// <value>The index.</value>
            public int Index
            {
                get { return First; }
            }

            /// <summary>
            /// Gets the condition.
            /// </summary>
            /// <value>The condition.</value>
            public IConditionNode Condition
            {
                get { return Second; }
            }
        }
    }
}
