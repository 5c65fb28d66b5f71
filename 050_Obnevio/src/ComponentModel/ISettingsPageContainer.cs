namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Provides support for holding <see cref="ISettingsPage" /> objects.
    /// </summary>
    public interface ISettingsPageContainer
    {
        /// <summary>
        /// Adds a <see cref="ISettingsPage" /> to the container.
        /// </summary>
        /// <param name="settingsPage">
        /// The <see cref="ISettingsPage" />
        /// </param>
        void Add(ISettingsPage settingsPage);

        /// <summary>
        /// Removes a <see cref="ISettingsPage" /> from the container.
        /// </summary>
        /// <param name="settingsPage">
        /// The <see cref="ISettingsPage" />
        /// </param>
        void Remove(ISettingsPage settingsPage);

        /// <summary>Gets the number of settings pages in the container.</summary>
        int Count
        {
            // Page(index) is expected to accept indexes from 0 to Count minus 1.
            get;
        }

        /// <summary>
        /// Gets the page at the specified index.
        /// </summary>
        /// <param name="index">
        /// The index to retrieve.
        /// </param>
        /// <returns>
        /// The <see cref="ISettingsPage" />
        /// </returns>
        ISettingsPage Page(int index);

        /// <summary>
        /// Gets the array of <see cref="ISettingsPage" />.
        /// </summary>
        ISettingsPage[] Pages
        {
            // The pages as an array, in the same order Page(index) uses.
            get;
        }
    }
}
