using System;
using System.Collections.Generic;

using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// The save options for a <see cref="ISession"/> that is being saved.
    /// </summary>
    public class SaveSessionOptions
    {
        private static SaveSessionOptions defaultOptions;
        private Dictionary<object, object> saveOptions;

        public static SaveSessionOptions Default
        {
            get
            {
                if (defaultOptions == null)
                {
                    defaultOptions = new SaveSessionOptions();
                }
                return defaultOptions;
            }
            // Protected so only derived classes can replace the shared default instance.
            protected set { defaultOptions = value; }
        }

        /// <summary>
        /// Gets or sets the full path to the file that is open for the session.
        /// </summary>
        /// <value>A full path containing the file name. This value is stored as the save option identified by the key <b>filepath</b>.</value>
        public string FilePath
        {
            // Yields null when the option is missing or holds a non-string value.
            get { return GetSaveOption("filepath") as string; }
            set { SetSaveOption("filepath", value); }
        }

        /// <summary>
        /// Created on first access; derived classes can supply their own store by overriding this.
        /// </summary>
        protected virtual IDictionary<object, object> SaveOptions
        {
            get
            {
                if (saveOptions == null)
                {
                    saveOptions = new Dictionary<object, object>();
                }
                return saveOptions;
            }
        }

        /// <summary>
        /// Gets a save option by the provided key.
        /// </summary>
        /// <param name="optionKey">The key identifying the option.</param>
        /// <returns>The option value, or <b>null</b> if the key is not set.</returns>
        public virtual object GetSaveOption(object optionKey)
        {
            Object value;
            // A missing key leaves value null; a null key throws.
            SaveOptions.TryGetValue(optionKey, out value);
            return value;
        }

        /// <summary>
        /// Sets a save options.
        /// </summary>
        /// <param name="optionKey">The key identifying the option.</param>
        /// <param name="value">The value of the option.</param>
        public virtual void SetSaveOption(object optionKey, object value)
        {
            // Overwrites any existing value for the key rather than throwing on duplicates.
            SaveOptions[optionKey] = value;
        }
    }
}
