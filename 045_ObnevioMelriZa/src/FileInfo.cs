/*
 * Describes a file, its user's rights and the host's capabilities as a JSON object, and writes it
 * with Newtonsoft through ToJsonString. Each member's JSON key comes from its JsonProperty
 * attribute. Members marked NullValueHandling.Ignore drop out of the output while null, so an
 * unset flag means the key is absent rather than false. The first five members have no such
 * setting, and Size is a non-nullable long, so those keys are written even when unset.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Obnevio.MelriZa
{
    // Defined by https://docs.microsoft.com/en-us/openspecs/office_protocols/ms-wopi/6c2f5a29-0a9f-4b47-ad8e-a44e7b1ce7c8
    public class FileInfo
    {
        /// <summary>
        /// With default serializer settings, BaseFileName, OwnerId, UserId and Version are written
        /// as JSON null when unset, and Size as 0.
        /// </summary>
        [JsonProperty("BaseFileName")]
        public string BaseFileName { set; get; }

        [JsonProperty("OwnerId")]
        public string OwnerId { set; get; }

        [JsonProperty("Size")]
        public long Size { set; get; }

        [JsonProperty("UserId")]
        public string UserId { set; get; }

        [JsonProperty("Version")]
        public string Version { set; get; }

        /// <summary>
        /// This is a public field, not a property, and is serialized only because of its attribute.
        /// The C# name says "Shared" while the JSON key says "Share", so code must use
        /// SupportedSharedUrlTypes for the key SupportedShareUrlTypes.
        /// </summary>
        [JsonProperty("SupportedShareUrlTypes", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> SupportedSharedUrlTypes;

        /// <summary>
        /// Every capability flag below is a bool?, which allows three cases: null leaves the key
        /// out, while false and true are both written explicitly.
        /// </summary>
        [JsonProperty("SupportsCobalt", NullValueHandling = NullValueHandling.Ignore)]
        public bool? SupportsCobalt { set; get; }

        [JsonProperty("SupportsContainers", NullValueHandling = NullValueHandling.Ignore)]
        public bool? SupportsContainers { set; get; }

        [JsonProperty("SupportsDeleteFile", NullValueHandling = NullValueHandling.Ignore)]
        public bool? SupportsDeleteFile { set; get; }

        [JsonProperty("SupportsEcosystem", NullValueHandling = NullValueHandling.Ignore)]
        public bool? SupportsEcosystem { set; get; }

        [JsonProperty("SupportsExtendedLockLength", NullValueHandling = NullValueHandling.Ignore)]
        public bool? SupportsExtendedLockLength { set; get; }

        [JsonProperty("SupportsFolders", NullValueHandling = NullValueHandling.Ignore)]
        public bool? SupportsFolders { set; get; }

        [JsonProperty("SupportsGetLock", NullValueHandling = NullValueHandling.Ignore)]
        public bool? SupportsGetLock { set; get; }

        [JsonProperty("SupportsLocks", NullValueHandling = NullValueHandling.Ignore)]
        public bool? SupportsLocks { set; get; }

        [JsonProperty("SupportsRename", NullValueHandling = NullValueHandling.Ignore)]
        public bool? SupportsRename { set; get; }

        [JsonProperty("SupportsUpdate", NullValueHandling = NullValueHandling.Ignore)]
        public bool? SupportsUpdate { set; get; }

        [JsonProperty("SupportsUserInfo", NullValueHandling = NullValueHandling.Ignore)]
        public bool? SupportsUserInfo { set; get; }

        /// <summary>
        /// These user-related flags follow the same rule: leave them null to omit them, or set
        /// false to send an explicit false.
        /// </summary>
        [JsonProperty("IsAnonymousUser", NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsAnonymousUser { set; get; }

        [JsonProperty("IsEduUser", NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsEduUser { set; get; }

        [JsonProperty("LicenseCheckForEditIsEnabled", NullValueHandling = NullValueHandling.Ignore)]
        public bool? LicenseCheckForEditIsEnabled { set; get; }

        [JsonProperty("UserFriendlyName", NullValueHandling = NullValueHandling.Ignore)]
        public string UserFriendlyName { set; get; }

        [JsonProperty("UserInfo", NullValueHandling = NullValueHandling.Ignore)]
        public string UserInfo { set; get; }

        [JsonProperty("ReadOnly", NullValueHandling = NullValueHandling.Ignore)]
        public bool? ReadOnly { set; get; }

        [JsonProperty("RestrictedWebViewOnly", NullValueHandling = NullValueHandling.Ignore)]
        public bool? RestrictedWebViewOnly { set; get; }

        [JsonProperty("UserCanAttend", NullValueHandling = NullValueHandling.Ignore)]
        public bool? UserCanAttend { set; get; }

        /// <summary>
        /// This flag is phrased negatively, so true forbids the action and false or null does not.
        /// </summary>
        [JsonProperty("UserCanNotWriteRelative", NullValueHandling = NullValueHandling.Ignore)]
        public bool? UserCanNotWriteRelative { set; get; }

        [JsonProperty("UserCanPresent", NullValueHandling = NullValueHandling.Ignore)]
        public bool? UserCanPresent { set; get; }

        [JsonProperty("UserCanRename", NullValueHandling = NullValueHandling.Ignore)]
        public bool? UserCanRename { set; get; }

        [JsonProperty("UserCanWrite", NullValueHandling = NullValueHandling.Ignore)]
        public bool? UserCanWrite { set; get; }

        /// <summary>
        /// The URL strings are omitted only when null, so an empty string is still written as an
        /// empty value.
        /// </summary>
        [JsonProperty("CloseUrl", NullValueHandling = NullValueHandling.Ignore)]
        public string CloseUrl { set; get; }

        [JsonProperty("DownloadUrl", NullValueHandling = NullValueHandling.Ignore)]
        public string DownloadUrl { set; get; }

        [JsonProperty("FileSharingUrl", NullValueHandling = NullValueHandling.Ignore)]
        public string FileSharingUrl { set; get; }

        [JsonProperty("FileUrl", NullValueHandling = NullValueHandling.Ignore)]
        public string FileUrl { set; get; }

        [JsonProperty("FileVersionUrl", NullValueHandling = NullValueHandling.Ignore)]
        public string FileVersionUrl { set; get; }

        [JsonProperty("HostEditUrl", NullValueHandling = NullValueHandling.Ignore)]
        public string HostEditUrl { set; get; }

        [JsonProperty("HostEmbeddedViewUrl", NullValueHandling = NullValueHandling.Ignore)]
        public string HostEmbeddedViewUrl { set; get; }

        [JsonProperty("HostViewUrl", NullValueHandling = NullValueHandling.Ignore)]
        public string HostViewUrl { set; get; }

        [JsonProperty("SignoutUrl", NullValueHandling = NullValueHandling.Ignore)]
        public string SignoutUrl { set; get; }

        [JsonProperty("BreadcrumbBrandName", NullValueHandling = NullValueHandling.Ignore)]
        public string BreadcrumbBrandName { set; get; }

        [JsonProperty("BreadcrumbBrandUrl", NullValueHandling = NullValueHandling.Ignore)]
        public string BreadcrumbBrandUrl { set; get; }

        [JsonProperty("BreadcrumbDocName", NullValueHandling = NullValueHandling.Ignore)]
        public string BreadcrumbDocName { set; get; }

        [JsonProperty("BreadcrumbFolderName", NullValueHandling = NullValueHandling.Ignore)]
        public string BreadcrumbFolderName { set; get; }

        [JsonProperty("BreadcrumbFolderUrl", NullValueHandling = NullValueHandling.Ignore)]
        public string BreadcrumbFolderUrl { set; get; }

        /// <summary>
        /// These post-message flags and PostMessageOrigin are independent members; nothing here
        /// keeps them consistent with each other.
        /// </summary>
        [JsonProperty("ClosePostMessage", NullValueHandling = NullValueHandling.Ignore)]
        public bool? ClosePostMessage { set; get; }

        [JsonProperty("EditModePostMessage", NullValueHandling = NullValueHandling.Ignore)]
        public bool? EditModePostMessage { set; get; }

        [JsonProperty("EditNotificationPostMessage", NullValueHandling = NullValueHandling.Ignore)]
        public bool? EditNotificationPostMessage { set; get; }

        [JsonProperty("FileSharingPostMessage", NullValueHandling = NullValueHandling.Ignore)]
        public bool? FileSharingPostMessage { set; get; }

        [JsonProperty("FileVersionPostMessage", NullValueHandling = NullValueHandling.Ignore)]
        public bool? FileVersionPostMessage { set; get; }

        [JsonProperty("PostMessageOrigin", NullValueHandling = NullValueHandling.Ignore)]
        public string PostMessageOrigin { set; get; }

        [JsonProperty("AllowAdditionalMicrosoftServices", NullValueHandling = NullValueHandling.Ignore)]
        public bool? AllowAdditionalMicrosoftServices { set; get; }

        [JsonProperty("AllowExternalMarketplace", NullValueHandling = NullValueHandling.Ignore)]
        public bool? AllowExternalMarketplace { set; get; }

        [JsonProperty("DisablePrint", NullValueHandling = NullValueHandling.Ignore)]
        public bool? DisablePrint { set; get; }

        [JsonProperty("DisableTranslation", NullValueHandling = NullValueHandling.Ignore)]
        public bool? DisableTranslation { set; get; }

        [JsonProperty("FileExtension", NullValueHandling = NullValueHandling.Ignore)]
        public string FileExtension { set; get; }

        /// <summary>
        /// This is the only int? member, so leaving it null omits the key instead of sending 0.
        /// </summary>
        [JsonProperty("FileNameMaxLength", NullValueHandling = NullValueHandling.Ignore)]
        public int? FileNameMaxLength { set; get; }

        /// <summary>
        /// The time is held as a string, so callers must supply it already formatted; no date
        /// conversion happens in this class.
        /// </summary>
        [JsonProperty("LastModifiedTime", NullValueHandling = NullValueHandling.Ignore)]
        public string LastModifiedTime { set; get; }

        /// <summary>
        /// The hash is passed through as given; this class does not compute or check it.
        /// </summary>
        [JsonProperty("SHA256", NullValueHandling = NullValueHandling.Ignore)]
        public string SHA256 { set; get; }

        [JsonProperty("UniqueContentId", NullValueHandling = NullValueHandling.Ignore)]
        public string UniqueContentId { set; get; }

        /// <summary>
        /// Serializes the current values with Formatting.Indented, which adds line breaks and
        /// indentation but leaves keys and values unchanged. Each call builds a new string, so
        /// later property changes need another call.
        /// </summary>
        public string ToJsonString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
