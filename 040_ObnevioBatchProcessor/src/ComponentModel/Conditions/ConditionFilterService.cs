/*
 * Registry of filters keyed by id. Three dictionaries share the same keys: the display name, the
 * converter type and the current value. SetFilter registers or re-registers a filter.
 * SetFilterValue changes its value and raises FilterValueChanged with the id as the property name.
 * Lookups for unknown ids return null or a given default.
 */
using System;
using System.Collections.Generic;
using Obnevio.Collections;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    public class ConditionFilterService
    {
        private Dictionary<string, object> filterValues;
        private Dictionary<string, string> filterNames;
        private Dictionary<string, Type> filterConverters;

        public ConditionFilterService()
        {
            filterValues = new Dictionary<string, object>();
            filterNames = new Dictionary<string, string>();
            filterConverters = new Dictionary<string, Type>();
        }

        /// <summary>
        /// Kept only for callers to read and replace through Context.
        /// </summary>
        private System.ComponentModel.ITypeDescriptorContext context;

        public ConditionFilterService(System.ComponentModel.ITypeDescriptorContext context)
        {
            filterValues = new Dictionary<string, object>();
            filterNames = new Dictionary<string, string>();
            filterConverters = new Dictionary<string, Type>();
            this.context = context;
        }

        public void Clear()
        {
            filterValues.Clear();
            filterNames.Clear();
            filterConverters.Clear();
        }

        public System.ComponentModel.ITypeDescriptorContext Context
        {
            get
            {
                return context;
            }
            set
            {
                context = value;
            }
        }

        public void SetFilter(string id, string name, Type converter)
        {
            SetFilter(id, name, converter, null);
        }

        public void SetFilter(string id, string name, Type converter, object defaultValue)
        {
            // Re-registering an id resets its value to defaultValue without raising
            // FilterValueChanged.
            filterValues[id] = defaultValue;
            // An empty or null name falls back to the id. For example, SetFilter("due", "", t)
            // lists the filter as "due".
            filterNames[id] = string.IsNullOrEmpty(name) ? id : name;
            filterConverters[id] = converter;
        }

        public bool IsFilter(string id)
        {
            return filterValues.ContainsKey(id);
        }

        public void SetFilterValue(string id, object value)
        {
            // Comparison is by reference. For an id never registered, a non-null value adds the id
            // to filterValues only, so IsFilter becomes true while FilterIds and AvailableFilters
            // still omit it. A null value for such an id counts as unchanged.
            if (GetFilterValue(id) != value)
            {
                filterValues[id] = value;
                OnValueChanged(id);
            }
        }

        protected virtual void OnValueChanged(string id)
        {
            if (FilterValueChanged != null)
            {
                FilterValueChanged(this, new System.ComponentModel.PropertyChangedEventArgs(id));
            }
        }

        public event EventHandler<System.ComponentModel.PropertyChangedEventArgs> FilterValueChanged;

        public object GetFilterValue(string id)
        {
            return GetFilterValue(id, null);
        }

        public object GetFilterValue(string id, object defaultValue)
        {
            if (filterValues.ContainsKey(id))
            {
                return filterValues[id];
            }
            return defaultValue;
        }

        public IEnumerable<string> FilterIds
        {
            get
            {
                // This is a live view of the dictionary keys, so registering or clearing filters
                // while enumerating it throws.
                return filterNames.Keys;
            }
        }

        public Display<string>[] AvailableFilters
        {
            get
            {
                // Builds a new array of id and name pairs on each read.
                List<Display<string>> displays = new List<Display<string>>();
                foreach (string key in filterNames.Keys)
                {
                    displays.Add(new Display<string>(key, filterNames[key]));
                }
                return displays.ToArray();
            }
        }

        /// <summary>
        /// Returns null both for an unregistered id and for one registered with a null converter.
        /// </summary>
        public Type RequestFilterConverter(string id)
        {
            if (filterConverters.ContainsKey(id))
            {
                return filterConverters[id];
            }
            return null;
        }
    }
}
