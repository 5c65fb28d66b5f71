using System;
namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// This interface assigned to the delegated operation to bind onto the corresponding ribbon control.
    /// </summary>
    /// <remarks>
    /// This interface is deprecated and reserved for undocumented usage.
    /// </remarks>
    [CLSCompliant(false)]
    public interface ILfRibbonOperation
    {
        /// <summary>
        /// Returns the content of the control.
        /// </summary>
        /// <returns>The content of the control.</returns>
        string GetContent();

        /// <summary>
        /// Returns the description of the control.
        /// </summary>
        /// <returns>The description of the control.</returns>
        string GetDescription();

        /// <summary>
        /// Determines whether the control is enabled.
        /// </summary>
        /// <returns>The enabled property of the control.</returns>
        bool GetEnabled();

        /// <summary>
        /// Returns the label of the control.
        /// </summary>
        /// <returns>The label of the control.</returns>
        string GetLabel();

        /// <summary>
        /// Returns the image of the control.
        /// </summary>
        /// <returns>The image of the control.</returns>
        object GetImage();

        /// <summary>
        /// Returns the super tip of the control.
        /// </summary>
        /// <returns>The super tip of the control.</returns>
        string GetSupertip();

        /// <summary>
        /// Determines whether the control is visible.
        /// </summary>
        /// <returns>The visible property of the control.</returns>
        bool GetVisible();

        /// <summary>
        /// The main entry of binding operation.
        /// </summary>
        void Action();

        /// <summary>
        /// Informs the integration bridge to ignore the default action, if <paramref name="cancelDefault"/> is true.
        /// </summary>
        /// <remarks>
        /// All operations with this interface implemented will be ignored by *both* the new action entry and the old action entry.
        /// If they are delegated to other .NET classes by ILfRibbonOperationCollection, implementation of this interface will be ignored.
        /// </remarks>
        /// <param name="cancelDefault">Ignore the default action.</param>
        void Action(ref bool cancelDefault);
    }
}
