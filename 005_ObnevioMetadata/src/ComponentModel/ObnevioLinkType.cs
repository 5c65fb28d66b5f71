using Obnevio.Metadata.Properties;


namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// This class defines a link type which can be used to
    /// link two repository documents.
    /// This class is an abstraction about a LinkDefinition object.
    /// </summary>
    public sealed class ObnevioLinkType : ObnevioItem
    {
        public string CounterpartName { get; private set; }
        public bool IsSource { get; private set; }

        public ObnevioLinkType(int id, string name, string counterpartName, bool isSource)
        {
            this.Id = id;
            this.Name = name;
            this.CounterpartName = counterpartName;
            this.IsSource = isSource;
        }

        #region object Members

        /// <summary>
        /// The hash comes from the base object.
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
