/*
 * Describes a volume with an id, a name, a localized name and a source logic id that starts at -1.
 */
using System;

namespace Obnevio.WebAccess.ClientLib
{
    public class CommonVolume
    {
        public int Id { get; set; }

        public String Name { get; set; }
        public int SourceLogicId { get; set; } = -1;
        public String LocalizedName { get; set; }

        /// <summary>
        /// Uses LocalizedName unless it is null or empty, otherwise Name; ToString returns the same
        /// value.
        /// </summary>
        public String DisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(LocalizedName))
                {
                    return LocalizedName;
                }

                return Name;
            }
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
