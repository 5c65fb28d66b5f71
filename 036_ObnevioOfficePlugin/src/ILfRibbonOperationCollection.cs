namespace Obnevio.OfficePlugin
{
    using System;

    /// <summary>
    /// This interface defined to create a COM visible ribbon operation library.
    /// </summary>
    /// <remarks>
    /// This interface is deprecated and reserved for undocumented usage.
    /// </remarks>
    [CLSCompliant(false)]
    public interface ILfRibbonOperationCollection
    {
        /// <summary>
        /// Returns an operation by tag name.
        /// </summary>
        /// <param name="uiID">Identifier of this specific control.</param>
        /// <returns>The operation as identified by <paramref name="uiID"/>.</returns>
        ILfRibbonOperation GetOperation(string uiID);
    }
}
