namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Defines an interface for controls can set their focus depending on if they are the first or
    /// last control to be focused after a tab operation
    /// </summary>
    public interface ICustomSelectionFocus
    {
        /// <summary>
        /// Sets the focus on the control depending if they are the first or last control to be
        /// focused after a tab operation
        /// </summary>
        /// <param name="fromBack">True if control just tabbed from the control directly after this control, 
        /// false when tab from the control directly before this control</param>
        void SetSelectionFocus(bool fromBack);
    }
}
