/*
 * Carries the general import settings and the parent entry's state between components, with a copy
 * constructor that copies every field. The volume and classification level start as placeholders:
 * an empty-name volume with Id -1, and a level -1 with an empty name. Their setters keep the
 * current object unless a non-null, unequal value arrives.
 */
using System;

namespace Obnevio.Metadata.ComponentModel
{
    public sealed class ObnevioGeneral
    {
        public bool GenerateText { get; set; }
        public bool IndexPages { get; set; }
        public bool GenerateLFPages { get; set; }
      
        ObnevioVolume volume = new ObnevioVolume(string.Empty);
        public ObnevioVolume Volume
        {
            get
            {
                return volume;
            }
            set
            {
                // Equality is ObnevioItem's Name-and-Id test, so a volume with the same name and
                // id but another DisplayName does not replace the held one; null is ignored.
                if (value != null && !value.Equals(volume))
                {
                    volume = value;
                }
            }
        }

        ObnevioClassificationLevel level = new ObnevioClassificationLevel(-1, string.Empty);
        public ObnevioClassificationLevel ClassificationLevel
        {
            get
            {
                return level;
            }
            set
            {
                if (value != null && !value.Equals(level))
                {
                    level = value;
                }
            }
        }

        public bool ParentCanCreateDocument { get; set; }
        public bool ParentCanCreateFolder { get; set; } = true;
        public bool ParentEntryChanged { get; set; }
        public int ParentEntryId { get; set; } = -1;
        public string ParentVolumeName { get; set; } = string.Empty;
        public int ParentClassificationLevel { get; set; } = -1;
        public string ParentEntryPath { get; set; } = string.Empty;
        public bool ParentEntryIsFolder { get; set; } = true;

        /// <summary>
        /// Passing null runs the copy constructor with nothing to copy, so every property keeps its
        /// initializer.
        /// </summary>
        public ObnevioGeneral()
            :this((ObnevioGeneral)null)
        {
        }

        public ObnevioGeneral(ObnevioGeneral general)
        {
            if (general != null)
            {
                this.GenerateText = general.GenerateText;
                this.IndexPages = general.IndexPages;
                this.GenerateLFPages = general.GenerateLFPages;
                // The volume and level are shared by reference with the source object, not cloned.
                volume = general.volume;
                level = general.level;
                this.ParentCanCreateDocument = general.ParentCanCreateDocument;
                this.ParentCanCreateFolder = general.ParentCanCreateFolder;
                this.ParentEntryChanged = general.ParentEntryChanged;
                this.ParentEntryId = general.ParentEntryId;
                this.ParentVolumeName = general.ParentVolumeName;
                this.ParentClassificationLevel = general.ParentClassificationLevel;
                this.ParentEntryPath = general.ParentEntryPath;
                this.ParentEntryIsFolder = general.ParentEntryIsFolder;
            }
        }
    }
}
