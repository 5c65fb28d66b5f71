/*
 * Base for the repository item types, giving each a Name and an Id (defaulting to a resource name
 * and -1) and value equality over those two.
 */
using System;
using Obnevio.Metadata.Properties;


namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// This class defines a repository item.
    /// </summary>
    public class ObnevioItem
    {
        protected const int UnknownId = -1;

        protected static string DefaultName
        {
            get
            {
                return Resources.DefaultItemName;
            }
        }

        public string Name {get; set; }
        public int Id {get; set; }

        protected ObnevioItem()
        {
            this.Id = UnknownId;
            this.Name = ObnevioItem.DefaultName;
        }

        #region object methods

        public override string ToString()
        {
            if (string.IsNullOrEmpty(Name))
            {
                return DefaultName;
            }

            return Name;
        }

        public override bool Equals(Object obj)
        {
            ObnevioItem objItem = obj as ObnevioItem;
            if (objItem != null)
            {
                // The comparison is ordinal and case-sensitive and checks no type, so a volume and
                // a link type with the same name and id compare equal.
                if ((Name == objItem.Name) && (Id == objItem.Id))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Hash built from Name and Id, so equal items hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            // A null Name hashes as 0, so an item with a null name and Id -1 hashes to -1.
            return (Name == null ? 0 : Name.GetHashCode()) ^ Id;
        }

        #endregion
    }
}
