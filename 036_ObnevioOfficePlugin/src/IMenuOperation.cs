namespace Obnevio.OfficePlugin
{
    using stdole;
    using System;

    /// <summary>
    /// Marked non-CLS-compliant because members expose the stdole IPictureDisp type.
    /// </summary>
    [CLSCompliant(false)]
    public interface IMenuOperation
    {
        /// <summary>
        /// Called while the context or containing menu is shown, and determines
        /// whether the particular control should be enabled or disabled.
        /// </summary>
        /// <param name="controlId">Control ID as given by MSOPP.</param>
        /// <returns>True for enabled, false for disabled.</returns>
        bool GetEnabled(string controlId);

        /// <summary>
        /// Gets the text label to show for the relevant menu item.
        /// </summary>
        /// <param name="controlId">Control ID as given by MSOPP.</param>
        /// <returns>Menu item text.</returns>
        string GetLabel(string controlId);

        /// <summary>
        /// Gets the image to show for the relevant menu item.
        /// </summary>
        /// <param name="controlId">Control ID as given by MSOPP.</param>
        /// <returns>Menu item image.</returns>
        IPictureDisp GetImage(string controlId);

        /// <summary>
        /// Gets the text to show for the tooltip/screentip for the relevant menu item.
        /// </summary>
        /// <param name="controlId">Control ID as given by MSOPP.</param>
        /// <returns>Menu item tooltip/screentip text.</returns>
        string GetTooltip(string controlId);

        /// <summary>
        /// Determines whether the given menu item should appear in the contextual menu
        /// or whether should appear in the selected contextual submenu as determined
        /// by GetDestination() or location in MSOGetLocation.
        /// </summary>
        /// <remarks>
        /// This is to handle outlook context menus.
        /// </remarks>
        /// <param name="controlId">Control ID as given by MSOPP.</param>
        /// <returns>True if visible; false otherwise.</returns>
        bool GetVisible(string controlId);

        /// <summary>
        /// Called when the user selects a RootAction item
        /// </summary>
        void Action(string controlId);
    }
}
