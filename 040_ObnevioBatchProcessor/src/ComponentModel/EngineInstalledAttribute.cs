using System;
using Microsoft.Win32;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Indicates when an engine component is installed.
    /// </summary>
    public class EngineInstalledAttribute : Attribute
    {
        private string engineKey;
        /// <summary>
        /// Creates an attribute instance with the reg key of the engine
        /// </summary>
        /// <param name="engineRegistryKey"></param>
        public EngineInstalledAttribute( string engineRegistryKey )
        {
            this.engineKey = engineRegistryKey;
        }

        /// <summary>
        /// Returns the engine registry key provided;
        /// </summary>
        public string EngineRegistryKey
        {
            get
            {
                return engineKey;
            }
        }

        /// <summary>
        /// Determines if the engine is installed on this machine.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsEngineInstalled()
        {
            // no reg key so we default to true
            if ( string.IsNullOrEmpty( this.engineKey ) )
            {
                return true;
            }
            try
            {
                // The engine counts as installed when the key exists under HKEY_CLASSES_ROOT; none
                // of its values are read. Any exception while opening it, such as denied access,
                // is treated as not installed.
                RegistryKey key = Registry.ClassesRoot.OpenSubKey( this.engineKey );
                if ( key != null )
                {
                    key.Close();
                    return true;
                }
            }
            catch ( System.Exception )
            {
            }
            return false;
        }
    }
}
