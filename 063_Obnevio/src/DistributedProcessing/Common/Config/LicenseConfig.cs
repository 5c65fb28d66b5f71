using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common.Config
{
    /// <summary>
    /// What the cluster's licence allows, as LicenseReader read it. LicenseValid is false (with
    /// ErrorMessage saying why) unless a licence was read and validated.
    /// </summary>
    [DataContract]
    public class LicenseConfig
    {
        /// <summary>
        /// A new instance starts with empty lists. DataContractSerializer does not run field
        /// initializers, so after deserialization a missing list member is null.
        /// </summary>
        private List<AllowedModuleManifest> allowedModuleManifests = new List<AllowedModuleManifest>();
        private List<string> lfsSerials = new List<string>();

        /// <summary>
        /// Members are serialized by property name, so renaming one breaks exchange with peers
        /// still using the old name.
        /// </summary>
        [DataMember]
        public bool LicenseValid { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }

        [DataMember]
        public int ProductId { get; set; }

        [DataMember]
        public bool DemoMode { get; set; }

        [DataMember]
        public bool HasExpirationDate { get; set; }

        [DataMember]
        public DateTime ExpirationDate { get; set; }

        [DataMember]
        public bool AllowUndefinedModules { get; set; }

        [DataMember]
        public bool ShouldLimitNumAdditionalWorkers { get; set; }

        [DataMember]
        public int MaxNumAdditionalWorkers { get; set; }

        [DataMember]
        public bool ShouldLimitLfsConnectionsBySerials { get; set; }

        [DataMember]
        public List<string> LfsSerials
        {
            get { return lfsSerials; }
            set { lfsSerials = value; }
        }

        [DataMember]
        public List<AllowedModuleManifest> AllowedModuleManifests
        {
            get { return allowedModuleManifests; }
            set { allowedModuleManifests = value; }
        }
    }

    /// <summary>
    /// A module the licence allows: the manifest type that identifies it, and its node and page
    /// limits.
    /// </summary>
    [DataContract]
    public class AllowedModuleManifest
    {
        [DataMember]
        public string ModuleDisplayName { get; set; }

        /// <summary>
        /// A module is identified by its assembly name, its public key token and the manifest type
        /// name together.
        /// </summary>
        [DataMember]
        public string ManifestAssemblyName { get; set; }

        [DataMember]
        public string ManifestAssemblyPublicKeyToken { get; set; }

        [DataMember]
        public string ModuleManifestTypeName { get; set; }

        [DataMember]
        public bool LimitNumberOfNodes { get; set; }

        [DataMember]
        public int NumberOfNodes { get; set; }

        [DataMember]
        public bool LimitPages { get; set; }

        [DataMember]
        public int PageLimit { get; set; }
    }
}
