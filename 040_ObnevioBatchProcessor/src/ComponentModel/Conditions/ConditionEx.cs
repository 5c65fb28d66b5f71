/*
 * Abstract base for one leaf condition in a condition tree. It holds a target, an optional index,
 * an operator and a list of values, and raises a change event when any of these four is replaced.
 * ReadXml and WriteXml store the core fields in a PropertyBag under fixed keys, then pass the same
 * bag to ReadProperties or SaveProperties so derived types can add their own entries. ToString
 * builds readable text from these values. It uses type converters and a display name found by
 * reflection on the concrete type, and each lookup runs once per instance and is cached in a
 * value-and-flag field pair. The parent is held through a weak reference, and Index and Depth are
 * computed by walking that link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Text;

using Obnevio.ComponentModel;
using Obnevio.Collections;
using System.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    [Serializable]
    public abstract class ConditionEx : IConditionNode, IXmlSerializable, System.ICloneable
    {
        private string name;
        /// <summary>
        /// The target, index and operator setters compare with != on object, which is a reference
        /// comparison. A new boxed 5 replacing an old boxed 5 therefore still counts as a change
        /// and raises the event.
        /// </summary>
        private object targetValue;
        private object indexValue;
        private object operatorValue;
        /// <summary>
        /// Starts empty and may be filled by the constructor from a default value. The Value setter
        /// replaces the whole list instance.
        /// </summary>
        private List<object> value;
        [NonSerialized()]
        private WeakReference parent;
        [NonSerialized()]
        private int notificationsSuspended;

        public abstract string PublishTypeName
        {
            get;
        }

        /// <summary>
        /// Chooses how ToString renders the value list: nothing for None, the first entry for
        /// Single, exactly two entries for Pair, and every entry in brackets for List.
        /// </summary>
        public abstract ValueFormat ValueFormat
        {
            get;
        }

        public ConditionEx()
        {
            value = new List<object>();

            // The default is applied only when the concrete type implements ICustomValueDescriptor.
            if (this is ICustomValueDescriptor)
            {
                // This runs inside the base constructor, after derived field initializers but
                // before any derived constructor body, so DefaultValue sees only state set by
                // initializers.
                object def = ((ICustomValueDescriptor)this).DefaultValue;
                if (def != null)
                {
                    // An enumerable default other than a string is spread into several entries
                    // rather than stored as one element, including sequences of value types.
                    if (def is IEnumerable<object> || (def is IEnumerable && !(def is string)))
                    {
                        // For example, a default of int[] {1, 2} gives two entries, 1 and 2, while
                        // a default of "ab" skips this branch and gives one entry.
                        foreach (object item in (IEnumerable)def)
                        {
                            value.Add(item);
                        }
                    }
                    else
                    {
                        value.Add(def);
                    }
                }
            }
        }

        public virtual string Name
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

        public virtual object TargetValue
        {
            get
            {
                return targetValue;
            }
            set
            {
                if (targetValue != value)
                {
                    object oldValue = targetValue;
                    targetValue = value;
                    OnTargetValueChanged(oldValue);
                }
            }
        }

        public event EventHandler<ChangedEventArgs<object>> TargetValueChanged;
        /// <summary>
        /// The event arguments carry the previous value and the current TargetValue. An override
        /// that does not call the base method stops the event from being raised.
        /// </summary>
        protected virtual void OnTargetValueChanged(object oldValue)
        {
            if (TargetValueChanged != null)
            {
                TargetValueChanged(this, new ChangedEventArgs<object>(oldValue, TargetValue));
            }
        }

        public virtual object IndexValue
        {
            get
            {
                return indexValue;
            }
            set
            {
                if (indexValue != value)
                {
                    object oldValue = indexValue;
                    indexValue = value;
                    OnIndexValueChanged(oldValue);
                }
            }
        }

        public event EventHandler<ChangedEventArgs<object>> IndexValueChanged;
        protected virtual void OnIndexValueChanged(object oldValue)
        {
            if (IndexValueChanged != null)
            {
                IndexValueChanged(this, new ChangedEventArgs<object>(oldValue, IndexValue));
            }
        }

        public virtual object OperatorValue
        {
            get
            {
                return operatorValue;
            }
            set
            {
                if (operatorValue != value)
                {
                    object oldValue = operatorValue;
                    operatorValue = value;
                    OnOperatorValueChanged(oldValue);
                }
            }
        }

        public event EventHandler<ChangedEventArgs<object>> OperatorValueChanged;
        protected virtual void OnOperatorValueChanged(object oldValue)
        {
            if (OperatorValueChanged != null)
            {
                OperatorValueChanged(this, new ChangedEventArgs<object>(oldValue, OperatorValue));
            }
        }

        public virtual List<object> Value
        {
            get
            {
                return value;
            }
            set
            {
                // Only assigning a different list instance raises ValueChanged. Adding to or
                // clearing the list returned by the getter raises nothing.
                if (this.value != value)
                {
                    object oldValue = this.value;
                    this.value = value;
                    OnValueChanged(oldValue);
                }
            }
        }

        /// <summary>
        /// Calls must be balanced. The event fires only while the count is exactly zero, so two
        /// suspends need two resumes, and resuming more times than suspending also keeps the event
        /// silent.
        /// </summary>
        public void SuspendNotification()
        {
            notificationsSuspended++;
        }

        public void ResumeNotification()
        {
            notificationsSuspended--;
        }

        public event EventHandler<ChangedEventArgs<object>> ValueChanged;
        protected virtual void OnValueChanged(object oldValue)
        {
            // While notifications are suspended, the replaced list reference is not reported
            // later; the change is simply not announced.
            if (ValueChanged != null && notificationsSuspended == 0)
            {
                ValueChanged(this, new ChangedEventArgs<object>(oldValue, Value));
            }
        }

        #region ICondition Members

        /// <summary>
        /// The node that holds this condition, or null.
        /// </summary>
        [XmlIgnore()]
        public IConditionNode Parent
        {
            // Forwards to the explicit implementation so the weak-reference logic lives in one
            // place. Publicly the parent can only be read; it is set through the interface.
            get { return ((IConditionNode)this).Parent; }
        }

        [XmlIgnore()]
        IConditionNode IConditionNode.Parent

        {
            get
            {
                // After the parent has been garbage-collected, IsAlive is false and the getter
                // returns null, the same as having no parent. A target that is not an
                // IConditionNode also yields null through the as cast.
                if (parent != null && parent.IsAlive)
                {
                    return parent.Target as IConditionNode;
                }
                return null;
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

        [XmlIgnore()]
        int IConditionNode.Index
        {
            get
            {
                IConditionNode _this = this;
                if (_this.Parent != null)
                {
                    // Copies the parent's children into a list so IndexOf can be used. For
                    // example, the third child returns 2. The result is -1 when there is no
                    // parent, or when the parent's children do not include this node.
                    List<IConditionNode> children = new List<IConditionNode>(_this.Parent.Children);
                    return children.IndexOf(_this);
                }
                return -1;
            }
        }

        [XmlIgnore()]
        int IConditionNode.Depth
        {
            get
            {
                // Counts ancestors by following Parent links up to the top. A condition inside a
                // composite that sits under the root has depth 2.
                int d = 0;
                IConditionNode node = this;
                while (node.Parent != null)
                {
                    node = node.Parent;
                    d++;
                }
                return d;
            }
        }

        [XmlIgnore()]
        bool IConditionNode.SupportsChildren
        {
            get { return false; }
        }

        IEnumerable<IConditionNode> IConditionNode.Children
        {
            // A leaf returns null rather than an empty sequence. Callers should check
            // SupportsChildren before enumerating.
            get { return null; }
        }

        /// <summary>
        /// The base OnInitialize does nothing; derived types override it to receive the service
        /// provider and the design-mode flag.
        /// </summary>
        void IConditionNode.Initialize(IServiceProvider provider, bool designMode)
        {
            OnInitialize(provider, designMode);
        }

        #endregion

        /// <summary>
        /// Derived types report problems by adding ConditionValidationError entries in OnValidate
        /// and returning false. The base implementation accepts every condition.
        /// </summary>
        public bool Validate(IList<ConditionValidationError> errors)
        {
            return OnValidate(errors);
        }

        protected virtual bool OnValidate(IList<ConditionValidationError> errors)
        {
            return true;
        }

        protected virtual void OnInitialize(IServiceProvider provider, bool designMode)
        {
        }

        #region IXmlSerializable Members

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// All fields are assigned through their property setters. During a load, each core field
        /// that changes raises its event; Name has no event, and ValueChanged is skipped while
        /// notifications are suspended.
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
            PropertyBag bag = new PropertyBag();
            ((IXmlSerializable)bag).ReadXml(reader);

			// The cast throws InvalidCastException if the stored entry is not a string; a null
			// entry passes.
			Name = (string)bag["Name"];
			TargetValue = bag["Target"];
			IndexValue = bag["Index"];
			OperatorValue = bag["Operator"];
			// The value is accepted in several shapes. A List<object> is used as the same
			// instance, an object[] is copied, and a Pair becomes two entries, First then Second.
			// Any other non-null value becomes a single entry, and null gives an empty list.
			object valueObj = bag["Value"];
			if (valueObj is List<object>)
			{
				Value = (List<object>)valueObj;
			}
			else
			{
				List<object> list = new List<object>();
				if (valueObj is object[])
				{
					list.AddRange((object[])valueObj);
				}
				else if (valueObj is Pair<object,object>)
				{
					Pair<object, object> pair = valueObj as Pair<object, object>;
					list.Add(pair.First);
					list.Add(pair.Second);
				}
				else
				{
					if (valueObj != null)
					{
						list.Add(valueObj);
					}
				}
				// A fresh list instance is assigned here, so ValueChanged fires even when the
				// content equals what was already held.
				Value = list;
			}
            // Runs after the core fields are set, so a derived ReadProperties can already read
            // them.
            ReadProperties(bag);
        }

        private void Publish(XmlWriter writer, IServiceProvider provider)
        {
            // OnPublish writes the same XML as WriteXml unless a derived type overrides it.
            OnPublish(writer, provider);
        }

        protected virtual void OnPublish(XmlWriter writer, IServiceProvider provider)
        {
            WriteXml(writer);
        }

        /// <summary>
        /// The target, index, operator and value are read from the backing fields, not the virtual
        /// properties, so derived overrides of those getters do not change what is written. Only
        /// Name goes through its property.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            PropertyBag bag = new PropertyBag();
            bag.Add("Name", Name);
            bag.Add("Target", targetValue);
            bag.Add("Index", indexValue);
            bag.Add("Operator", operatorValue);
            // The list itself is stored, which matches the List<object> branch in ReadXml.
            bag.Add("Value", value);
            // Derived types add their own entries here, after the core keys; ReadProperties
            // receives them back on load.
            SaveProperties(bag);

            ((IXmlSerializable)bag).WriteXml(writer);
        }

        protected virtual void SaveProperties(PropertyBag propertybag)
        {
        }

        protected virtual void ReadProperties(PropertyBag propertyBag)
        {
        }

        #endregion

        /// <summary>
        /// Builds text in the form subject, then operator, then value. Every converter receives a
        /// context whose Instance is this condition, so a converter can inspect the condition, for
        /// example to pick operator aliases or date patterns.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            TypeDescriptorContext context = new TypeDescriptorContext(null, this, null);

            // Plain ToString is the fallback. When a converter for TargetValue exists and converts
            // to string, its text replaces the fallback.
            string targetString = TargetValue != null ? TargetValue.ToString() : string.Empty;
            if (TargetValueConverter != null && TargetValueConverter.CanConvertTo(context, typeof(string)))
            {
                targetString = TargetValueConverter.ConvertToString(context, TargetValue);
            }

            // Indexed conditions combine the display name, the target and the index. Non-indexed
            // conditions combine only the display name and the target.
            if (Indexed)
            {
                string indexString = IndexValue != null ? IndexValue.ToString() : string.Empty;
                if (IndexConverter != null && IndexConverter.CanConvertTo(context, typeof(string)))
                {
                    indexString = IndexConverter.ConvertToString(context, IndexValue);
                }

                // Starts as the name from the DisplayNameAttribute on the concrete type and may be
                // replaced just below.
                string displayName = DisplayName;

                // We're on the placeholder condition of index node, get options from the derived class using custom value descriptor
                if (string.IsNullOrEmpty(targetString) && this is ICustomValueDescriptor)
                {
                    // After the swap, the target text is non-empty only when the type has a
                    // DisplayNameAttribute. Otherwise the next branch shows the descriptor's
                    // display name alone, or together with the index.
                    targetString = DisplayName;
                    displayName = ((ICustomValueDescriptor)this).DisplayName;
                }

                // With no target but a display name, the output is that name alone, or
                // ConditionTypeIndexedFormat_NoTarget filled with the name and index. For example,
                // the name "Field" with index "2" takes the second form.
                if (string.IsNullOrEmpty(targetString) && !string.IsNullOrEmpty(displayName))
                {
                    if (string.IsNullOrEmpty(indexString))
                    {
                        builder.Append(displayName);
                    }
                    else
                    {
                        builder.Append(string.Format(Resources.ConditionTypeIndexedFormat_NoTarget, displayName, indexString));
                    }
                }
                else if (string.IsNullOrEmpty(displayName))
                {
                    if (string.IsNullOrEmpty(indexString))
                    {
                        builder.Append(targetString);
                    }
                    else
                    {
                        builder.Append(string.Format(Resources.ConditionTypeFormat, indexString, targetString));
                    }
                }
                else if (string.IsNullOrEmpty(indexString))
                {
                    builder.Append(string.Format(Resources.ConditionTypeFormat, displayName, targetString));
                }
                else
                {
                    builder.Append(string.Format(Resources.ConditionTypeIndexedFormat, displayName, targetString, indexString));
                }
            }
            else
            {
                // For example, the display name "Status" with target "Open" goes through
                // ConditionTypeFormat. If either is empty, only the non-empty one is shown, and
                // the display name is preferred.
                if(string.IsNullOrEmpty(DisplayName) || string.IsNullOrEmpty(targetString))
                {
                    builder.Append(string.IsNullOrEmpty(DisplayName) ? targetString : DisplayName);
                }
                else
                {
                    builder.Append(string.Format(Resources.ConditionTypeFormat, DisplayName, targetString));
                }
            }

            // A null operator starts as Resources.Empty. The converter is still consulted and may
            // replace that text.
            string operatorString = OperatorValue != null ? OperatorValue.ToString() : Resources.Empty;
            if (OperatorConverter != null && OperatorConverter.CanConvertTo(context, typeof(string)))
            {
                operatorString = OperatorConverter.ConvertToString(context, OperatorValue);
            }

            // The separating space and the operator text are appended even when the operator text
            // is empty.
            builder.Append(" ");
            builder.Append(operatorString);
            
            if (ValueFormat != ValueFormat.None)
            {
                if (ValueFormat == ValueFormat.Single)
                {
                    builder.Append(" ");

                    // Only the first entry is shown and any further entries are ignored. An empty
                    // list, or a null first entry, shows Resources.Empty.
                    object value = Value != null && Value.Count > 0 && Value[0] != null ? Value[0] : null;

                    string valueString = Resources.Empty;
                    if (value != null)
                    {
                        if (ValueConverter != null && ValueConverter.CanConvertTo(context, typeof(string)))
                        {
                            valueString = ValueConverter.ConvertToString(context, Value[0]);
                        }
                        else
                        {
                            valueString = value.ToString();
                        }
                    }

                    builder.Append(valueString);
                }
                else if (ValueFormat == ValueFormat.Pair)
                {
                    builder.Append(" ");
                    string formattedString = Resources.Empty;
                    // Requires exactly two entries; any other count leaves only the space and
                    // Resources.Empty. For example, [1, 5] gives "1", then ConditionAnd, then "5".
                    if (Value != null && Value.Count == 2)
                    {
                        object first = Value[0];
                        object second = Value[1];

                        string firstString = Resources.Empty;
                        if (first != null)
                        {
                            if (ValueConverter != null && ValueConverter.CanConvertTo(context, typeof(string)))
                            {
                                firstString = ValueConverter.ConvertToString(context, first);
                            }
                            else
                            {
                                firstString = first.ToString();
                            }
                        }

                        string secondString = Resources.Empty;
                        if (second != null)
                        {
                            if (ValueConverter != null && ValueConverter.CanConvertTo(context, typeof(string)))
                            {
                                secondString = ValueConverter.ConvertToString(context, second);
                            }
                            else
                            {
                                secondString = second.ToString();
                            }
                        }

                        formattedString = string.Format("{0} {1} {2}", firstString, Resources.ConditionAnd, secondString);
                    }
                    builder.Append(formattedString);
                }
                else if (ValueFormat == ValueFormat.List)
                {
                    builder.Append(" ");
                    string formattedString = Resources.Empty;

                    if (Value != null)
                    {
                        StringBuilder newBuilder = new StringBuilder();
                        // A separator follows every entry, including null entries, which
                        // contribute Resources.Empty. So [a, null] first builds "a", separator,
                        // separator.
                        foreach (object newobj in Value)
                        {
                            if (newobj != null)
                            {
                                if (ValueConverter != null && ValueConverter.CanConvertTo(context, typeof(string)))
                                {
                                    newBuilder.Append(ValueConverter.ConvertToString(context, newobj));
                                }
                                else
                                {
                                    newBuilder.Append(newobj.ToString());
                                }
                            }
                            else
                            {
                                newBuilder.Append(Resources.Empty);
                            }

                            newBuilder.Append(Resources.ListSeparator);
                        }

                        // Removes the trailing separator. For an empty list the builder has length
                        // zero, nothing is removed, and the result is just the opening and closing
                        // markers.
                        if (newBuilder.Length > 0)
                        {
                            newBuilder.Remove(newBuilder.Length - Resources.ListSeparator.Length, Resources.ListSeparator.Length);
                        }

                        newBuilder.Insert(0, Resources.ListOpeningIdentifier);
                        newBuilder.Append(Resources.ListClosingIdentifier);

                        formattedString = newBuilder.ToString();

                    }

                    builder.Append(formattedString);
                }
            }

            return builder.ToString();
        }

        private Type type;
        private bool typeSet;

        /// <summary>
        /// Caches GetType so the attribute lookups below reflect on the concrete derived type.
        /// </summary>
        private Type Type
        {
            get
            {
                if (!typeSet)
                {
                    typeSet = true;
                    type = this.GetType();
                }
                return type;
            }
        }

        private bool indexedSet;
        private bool indexed;

        /// <summary>
        /// Read from IndexedConditionAttribute on the concrete type or its bases. Without the
        /// attribute the result is false; a bare attribute yields true, because IsIndexed defaults
        /// to true there.
        /// </summary>
        private bool Indexed
        {
            get
            {
                if (!indexedSet)
                {
                    indexedSet = true;
                    object[] atts = Type.GetCustomAttributes(typeof(IndexedConditionAttribute), true);
                    if (atts != null && atts.Length > 0)
                    {
                        indexed = ((IndexedConditionAttribute)atts[0]).IsIndexed;
                    }
                    else
                    {
                        indexed = false;
                    }
                }
                return indexed;
            }
        }

        private TypeConverter indexConverter;
        private bool retrievedIndexConverter;

        /// <summary>
        /// Resolves the converter named by the TypeConverterAttribute on the concrete type's
        /// IndexValue property. The flag is set before the attempt, so a failed lookup is never
        /// retried and the converter stays null.
        /// </summary>
        private TypeConverter IndexConverter
        {
            get
            {
                if (!retrievedIndexConverter)
                {
                    retrievedIndexConverter = true;

                    // PropertyInfo.GetCustomAttributes ignores its inherit argument, so the
                    // attribute must be on the declaration GetProperty returns. When a derived
                    // class overrides the property, that means the override.
                    object[] atts = Type.GetProperty("IndexValue").GetCustomAttributes(typeof(TypeConverterAttribute), true);
                    if (atts.Length > 0)
                    {
                        string typeName = ((TypeConverterAttribute)atts[0]).ConverterTypeName;
                        typeName = TypeName.GetShortName(typeName);
                        // Any failure to resolve or create the converter is swallowed; ToString
                        // then falls back to the value's own ToString.
                        try
                        {
                            Type conv = TypeGetter.GetType(typeName);
                            indexConverter = (TypeConverter)(System.Activator.CreateInstance(conv));
                        }
                        catch { }
                    }
                }
                return indexConverter;
            }
        }

        private TypeConverter valueConverter;
        private bool retrievedValueConverter;

        /// <summary>
        /// Same lookup as IndexConverter, for the Value property. This converter formats every
        /// value entry in ToString.
        /// </summary>
        private TypeConverter ValueConverter
        {
            get
            {
                if (!retrievedValueConverter)
                {
                    retrievedValueConverter = true;

                    object[] atts = Type.GetProperty("Value").GetCustomAttributes(typeof(TypeConverterAttribute), true);
                    if (atts.Length > 0)
                    {
                        string typeName = ((TypeConverterAttribute)atts[0]).ConverterTypeName;
                        typeName = TypeName.GetShortName(typeName);
                        try
                        {
                            Type conv = TypeGetter.GetType(typeName);
                            valueConverter = (TypeConverter)(System.Activator.CreateInstance(conv));
                        }
                        catch { }
                    }
                }
                return valueConverter;
            }
        }

        private TypeConverter targetValueConverter;
        private bool retrievedTargetValueConverter;

        /// <summary>
        /// Same lookup as IndexConverter, for the TargetValue property.
        /// </summary>
        private TypeConverter TargetValueConverter
        {
            get
            {
                if (!retrievedTargetValueConverter)
                {
                    retrievedTargetValueConverter = true;

                    object[] atts = Type.GetProperty("TargetValue").GetCustomAttributes(typeof(TypeConverterAttribute), true);
                    if (atts.Length > 0)
                    {
                        string typeName = ((TypeConverterAttribute)atts[0]).ConverterTypeName;
                        typeName = TypeName.GetShortName(typeName);
                        try
                        {
                            Type conv = TypeGetter.GetType(typeName);
                            targetValueConverter = (TypeConverter)(System.Activator.CreateInstance(conv));
                        }
                        catch { }
                    }
                }
                return targetValueConverter;
            }
        }

        private TypeConverter operatorConverter;
        private bool retrievedOperatorConverter;

        /// <summary>
        /// Same lookup as IndexConverter, for the OperatorValue property.
        /// </summary>
        private TypeConverter OperatorConverter
        {
            get
            {
                if (!retrievedOperatorConverter)
                {
                    retrievedOperatorConverter = true;

                    object[] atts = Type.GetProperty("OperatorValue").GetCustomAttributes(typeof(TypeConverterAttribute), true);
                    if (atts.Length > 0)
                    {
                        string typeName = ((TypeConverterAttribute)atts[0]).ConverterTypeName;
                        typeName = TypeName.GetShortName(typeName);
                        try
                        {
                            Type conv = TypeGetter.GetType(typeName);
                            operatorConverter = (TypeConverter)(System.Activator.CreateInstance(conv));
                        }
                        catch { }
                    }
                }
                return operatorConverter;
            }
        }

        private string displayName;
        private bool retrievedDisplayName;

        /// <summary>
        /// Taken from a DisplayNameAttribute on the concrete type or its bases. It is null when
        /// there is none, and ToString treats null the same as empty.
        /// </summary>
        private string DisplayName
        {
            get
            {
                if (!retrievedDisplayName)
                {
                    retrievedDisplayName = true;

                    object[] atts = Type.GetCustomAttributes(typeof(DisplayNameAttribute), true);
                    if (atts != null && atts.Length > 0)
                    {
                        displayName = ((DisplayNameAttribute)atts[0]).DisplayName;
                    }
                }
                return displayName;
            }
        }

        #region ICloneable Members

        object System.ICloneable.Clone()
        {
            // Creates a new instance of the same concrete type through its parameterless
            // constructor. Parent, event subscribers and the suspension count are not copied.
            ConditionEx clone = (ConditionEx)(System.Activator.CreateInstance(Type));
            clone.TargetValue = TargetValue.Clone();
            clone.IndexValue = IndexValue.Clone();
            clone.OperatorValue = OperatorValue.Clone();
            // Clearing is needed because the constructor may already have added defaults.
            // IdentificationCondition, for example, adds true, which would otherwise come before
            // the copied entries.
            clone.Value.Clear();
            clone.Value.AddRange(Value.Clone());
            clone.Name = Name;
            return clone;
        }

        #endregion
    }
}
