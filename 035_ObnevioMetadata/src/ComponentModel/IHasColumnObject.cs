namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Represents the base Obnevio column object.
    /// </summary>
    public interface IHasColumnObject
    {
        /// <summary>
        /// Gets the value by showing in column.
        /// </summary>
        /// <param name="name">Name of showing column</param>
        /// <returns>Value by showing in column</returns>
        string GetValueByColumn(string name);

        /// <summary>
        /// The entry whose values GetValueByColumn reports.
        /// </summary>
        ObnevioEntryItem EntryItem
        {
            get;
        }
    }
}
