using System;
using System.Collections.Generic;
using System.Linq;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Common.Event
{
    /// <summary>
    /// Event arguments passed to <see cref="PluginBase.WriteDocumentProperties"/> and <see cref="PluginBase.ReadDocumentProperties"/> methods
    /// </summary>
    public sealed class CustomPropertyEventArgs : EventArgs
    {
        /// <summary>
        /// A delegate used to retrieve the definition of custom property from UI layer
        /// </summary>
        /// <param name="key">The key of custom property defintion</param>
        /// <returns>A <see cref="CustomPropertyDefinition"/> object</returns>
        public delegate CustomPropertyDefinition RetrieveCustomPropertyDefintion(string key);

        /// <summary>
        /// Gets or sets the document identity
        /// </summary>
        public DocIdentity DocId { get; set; }

        /// <summary>
        /// Gets or sets the delegate used to retrieve the defintion of custom property from UI layer
        /// </summary>
        public RetrieveCustomPropertyDefintion Handler { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if it is in insert mode
        /// </summary>
        public bool InsertMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if UI should display a warning if need. (ie. values are incompatable with the type in definition or a value is too long)
        /// </summary>
        public bool PromptWarningIfNeed { get; set; }
    }

    /// <summary>
    /// A helper used to cache retrieved custom property definitions
    /// </summary>
    public sealed class RetrieveCustomPropertyDefintionCache
    {
        /// <summary>
        /// One entry per key, holding whatever the handler returned, null included.
        /// </summary>
        private Dictionary<string, CustomPropertyDefinition> _properties;
        private CustomPropertyEventArgs.RetrieveCustomPropertyDefintion _handler;

        /// <summary>
        /// Initializes a <see cref="RetrieveCustomPropertyDefintionCache"/>
        /// </summary>
        /// <param name="handler">A <see cref="CustomPropertyEventArgs.RetrieveCustomPropertyDefintion"/> delegate that used to retrieve the defintion of custom property</param>
        public RetrieveCustomPropertyDefintionCache(CustomPropertyEventArgs.RetrieveCustomPropertyDefintion handler)
        {
            // Keys compare with the default case-sensitive string comparer.
            _properties = new Dictionary<string, CustomPropertyDefinition>();
            _handler = handler;
        }

        /// <summary>
        /// Retrieve the definition of custom property
        /// </summary>
        /// <param name="key">The key of custom property</param>
        /// <returns>A custom property definition object</returns>
        public CustomPropertyDefinition RetrieveCustomPropertyDefintion(string key)
        {
            // A repeated key is answered from the cache, so the handler runs at most once per key,
            // even when it returned null. A null key throws from the dictionary.
            if (_properties.ContainsKey(key))
            {
                return _properties[key];
            }

            // If the handler throws, nothing is added and the next call for that key asks again.
            // The handler is not checked for null at construction, so a null one fails here.
            var result = _handler(key);
            _properties.Add(key, result);
            return result;
        }
    }
}
