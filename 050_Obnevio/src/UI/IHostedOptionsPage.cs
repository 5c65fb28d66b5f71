namespace Obnevio.UI
{
    /// <summary>
    /// An options page hosted in an options dialog.
    /// </summary>
    public interface IHostedOptionsPage
    {
        /// <summary>
        /// The control of the options page.
        /// </summary>
        OptionsPageBase OptionControl { get; }
        /// <summary>
        /// The options object edited by the page.
        /// </summary>
        object Value { get; set; }
        /// <summary>
        /// Creates an options object with default values.
        /// </summary>
        /// <returns></returns>
        object CreateDefaultOptionsObject();
        /// <summary>
        /// Creates a copy of an options object.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        object CloneOptionsObject(object value);
    }
}
