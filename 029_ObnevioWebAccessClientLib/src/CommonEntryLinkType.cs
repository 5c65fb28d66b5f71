/*
 * Describes a link type's two sides, each with a raw and a localized name.
 */
namespace Obnevio.WebAccess.ClientLib
{
    public class CommonEntryLinkType
    {
        public string Description { get; set; }

        public string SourceName { get; set; }

        public string LocalizedSourceName { get; set; }

        /// <summary>
        /// Uses the localized name unless it is null or empty, then falls back to SourceName, which
        /// may itself be null.
        /// </summary>
        public string DisplaySourceName
        {
            get
            {
                if (!string.IsNullOrEmpty(LocalizedSourceName))
                {
                    return LocalizedSourceName;
                }

                return SourceName;
            }
        }

        public string TargetName { get; set; }

        public string LocalizedTargetName { get; set; }

        /// <summary>
        /// Same fallback rule as DisplaySourceName, applied to the target side.
        /// </summary>
        public string DisplayTargetName
        {
            get
            {
                if (!string.IsNullOrEmpty(LocalizedTargetName))
                {
                    return LocalizedTargetName;
                }

                return TargetName;
            }
        }
    }
}
