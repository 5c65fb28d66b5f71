/*
 * Maps values of one type to and from fixed display strings. A derived class names the Type and
 * fills the value-to-string dictionary in PopulateStringValues. The StringValues getter calls
 * PopulateStringValues lazily on first read, or on every read when DynamicConverter is true.
 * ConvertFrom, ConvertTo and GetStandardValues first store their context in a field so population
 * can see it, then search the dictionary, falling back to TypeConverter when no entry fits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Provides a base class for single-value string type converters.
    /// </summary>
    public abstract class TypeConverterBase : TypeConverter
    {
        private Dictionary<object, string> stringValues = new Dictionary<object, string>();

        /// <summary>
        /// Set by each conversion call because PopulateStringValues has no other route to the
        /// caller's context; reset to null before falling back to the base class.
        /// </summary>
        private ITypeDescriptorContext context;

        private bool stringValuesInitialized;
        /// <summary>
        /// True while Initialize and PopulateStringValues run, so reading StringValues from inside
        /// them returns the dictionary as it stands instead of recursing.
        /// </summary>
        private bool initializing;

        protected abstract Type Type
        {
            get;
        }

        protected abstract void PopulateStringValues(ITypeDescriptorContext context);

        /// <summary>
        /// Gets or sets the collection of values and their corresponding string representation.
        /// </summary>
        protected Dictionary<object, string> StringValues
        {
            get
            {
                if (!this.initializing)
                {
                    // With DynamicConverter true this runs on every read, so ConvertTo, which
                    // reads StringValues up to three times, repopulates each time.
                    if (!this.stringValuesInitialized || this.DynamicConverter)
                    {
                        this.initializing = true;
                        // Marked before populating, so the one-time path is not entered again.
                        this.stringValuesInitialized = true;
                        this.Initialize();

                        this.PopulateStringValues(this.context);
                        this.initializing = false;
                    }
                }
                return this.stringValues;
            }
        }

        protected virtual bool DynamicConverter
        {
            get { return false; }
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            this.context = context;

            if (value == null || value is string)
            {
                foreach (KeyValuePair<object, string> item in this.StringValues)
                {
                    // Ordinal, case-sensitive match on display strings; the first hit wins, and a
                    // null value matches an entry whose string is null.
                    if (string.Equals(item.Value, (string)value))
                        return item.Key;
                }
            }

            this.context = null;
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            this.context = context;

            // A null value converts to null for any destination type.
            if (value == null)
                return null;

            // Needs the value's exact runtime type; a subclass goes to the base class.
            if (destinationType == typeof(string) && value.GetType() == this.Type)
            {
                if (this.StringValues.ContainsKey(value))
                    return this.StringValues[value];

                // This linear Equals scan finds keys the hash lookup misses, such as a key whose
                // GetHashCode disagrees with its Equals.
                foreach (KeyValuePair<object, string> item in this.StringValues)
                {
                    if (value.Equals(item.Key))
                        return item.Value;
                }
            }

            this.context = null;
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            this.context = context;

            List<object> list = new List<object>();
            foreach (object obj in this.StringValues.Keys)
            {
                list.Add(obj);
            }

            this.context = null;
            return new StandardValuesCollection(list);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive, so only the populated keys are offered as standard values.
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        protected virtual void Initialize()
        { }
    }
}
