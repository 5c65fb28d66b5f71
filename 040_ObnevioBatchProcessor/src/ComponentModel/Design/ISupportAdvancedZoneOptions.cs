namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// For process designers that support advanced zone options for a zone modifier.
    /// </summary>
    public interface ISupportAdvancedZoneOptions
    {
        /// <summary>
        /// Gets or sets the current options.
        /// </summary>
        /// <remarks>
        /// This is used to retrieve the currently-set options to display to the user.
        /// This should be available at all times.
        /// </remarks>
        object AdvancedOptions { get; set; }

        /// <summary>
        /// Restores the original default options object.
        /// </summary>
        /// <returns>The options prior to <see cref="SetDefaultOptions"/> being called.</returns>
        /// <remarks>
        /// This method is usedby the zone modifier property page to reset the current options
        /// object to the original default options.
        /// </remarks>
        object RestoreOriginalDefaultOptions();

        /// <summary>
        /// Sets the default options to the specified options.
        /// </summary>
        /// <param name="options">The options to store.</param>
        void SetDefaultOptions(object options);
    }
}
