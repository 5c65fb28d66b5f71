/*
 * Serializable identity of a launched module host: its process id plus the URI suffix it was
 * started with. The default value means "no address". Invalid returns it, and IsInvalid tests for
 * it through the struct's field-by-field equality.
 */
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common.ModuleHost
{
    [DataContract]
    public struct ModuleHostProcessAddress : IInvalidState
    {
        public static ModuleHostProcessAddress Invalid
        {
            get
            {
                return new ModuleHostProcessAddress();
            }
        }

        public ModuleHostProcessAddress(ModuleHostProcessId id, string suffix)
            : this()
        {
            Id = id;
            UriSuffix = suffix;
        }

        [DataMember]
        public ModuleHostProcessId Id { get; set; }

        [DataMember]
        public string UriSuffix { get; set; }

        [IgnoreDataMember]
        public bool IsInvalid
        {
            get
            {
                return (Equals(new ModuleHostProcessAddress()));
            }
        }
    }
}
