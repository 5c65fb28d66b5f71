namespace Obnevio.ComponentModel
{
    /// <summary>Defines the interface of a browsable class.</summary>
    public interface IDynamicBrowsable
    {
        /// <summary>
        /// Gets if a property is browsable or not.
        /// </summary>
        /// <param name="propertyName">Property name (should be public)</param>
        /// <returns>
        /// <b>True</b> if the property should be shown, <b>False</b> if it shouldn't.
        /// </returns>
        bool IsPropertyBrowsable(string propertyName);
    }
}
