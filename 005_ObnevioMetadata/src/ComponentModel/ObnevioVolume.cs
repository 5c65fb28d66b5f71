/*
 * Represents a volume item with a display name kept apart from its Name; only Name and Id take
 * part in equality.
 */
using Obnevio.Metadata.Properties;

namespace Obnevio.Metadata.ComponentModel
{
    public sealed class ObnevioVolume : ObnevioItem
    {
        public string DisplayName { get; set; } = string.Empty;

        /// <summary>
        /// Unnamed-id form: Id -1, with the resource default folder-volume text as the display
        /// name.
        /// </summary>
        public ObnevioVolume(string name)
            : this(UnknownId, name, Resources.DefaultFolderVolume)
        {
        }

        public ObnevioVolume(int id, string name)
            : this(id, name, name)
        {
        }

        public ObnevioVolume(int id, string name, string displayName)
        {
            this.Id = id;
            this.Name = name;
            this.DisplayName = displayName;

            // Ids below -1 become -1, a null name becomes empty, and an empty display name falls
            // back to Name; for example, (-5, null, null) gives Id -1, Name "" and DisplayName "".
            if (this.Id < UnknownId)
            {
                this.Id = UnknownId;
            }
            if (this.Name == null)
            {
                this.Name = string.Empty;
            }
            if (string.IsNullOrEmpty(this.DisplayName))
            {
                this.DisplayName = this.Name;
            }
        }

        #region object Members

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return DisplayName;
        }
        /// <summary>
        /// True for the empty-name volume that ObnevioGeneral starts with.
        /// </summary>
        public bool EmptyVolume
        {
            get
            {
                return string.IsNullOrEmpty(Name);
            }
        }
        #endregion

    }
}
