using Obnevio.Metadata.Properties;


namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// A security level, where 0 is the "none" level with a resource-defined name.
    /// </summary>
    public sealed class ObnevioClassificationLevel : ObnevioItem
    {
        private const int noneLevel = 0;
        private int level;
        static string noneLevelName = Resources.NoneLevelName;
        public int Level
        {
            get
            {
                return this.level;
            }
            // Setting Level also sets Id, so two levels match under ObnevioItem.Equals only when
            // both the level and the name agree.
            set
            {
                this.level = value;
                //By default, Level is also the Id. This can be changed if
                //there is another more user friendly way to identify levels.
                this.Id = value;
            }
        }

        public ObnevioClassificationLevel()
        {
            Level = noneLevel;
            Name = noneLevelName;
        }

        public ObnevioClassificationLevel(int level, string name)
        {
            this.Level = level;
            this.Name = name;
        }

        #region object Members

        /// <summary>
        /// The hash comes from the base item, so it follows Name and Id, which is the level.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }
        #endregion

    }
}
