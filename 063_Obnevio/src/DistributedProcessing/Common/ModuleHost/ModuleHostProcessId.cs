using System;
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common.ModuleHost
{
    /// <summary>
    /// Names a module host process by the executable it runs from.
    /// </summary>
    [DataContract]
    public struct ModuleHostProcessId : IEquatable<ModuleHostProcessId>
    {
        public ModuleHostProcessId(string exePath)
            : this()
        {
            this.ExePath = exePath;
        }

        [DataMember]
        public string ExePath { get; set; }

        public bool Equals(ModuleHostProcessId other)
        {
            // Paths that differ only in case name the same process.
            return string.Equals(this.ExePath, other.ExePath, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return obj is ModuleHostProcessId && this.Equals((ModuleHostProcessId)obj);
        }

        public override int GetHashCode()
        {
            // Lower-cased so that paths equal apart from case hash alike. A null path hashes to 0.
            return this.ExePath == null ? 0 : this.ExePath.ToLowerInvariant().GetHashCode();
        }

        public override string ToString()
        {
            // Returns null when no path is set.
            return this.ExePath;
        }
    }
}
