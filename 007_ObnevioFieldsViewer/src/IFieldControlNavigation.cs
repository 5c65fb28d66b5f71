using System.Linq;

namespace Obnevio.FieldsViewer
{
    /// <summary>
    /// Interface that allows for "to" and "from" navigation
    /// within a control
    /// </summary>
    interface IFieldControlNavigation
    {
        /// <summary>
        /// Indicates whether the control can be navigable.  i.e. it doesn't
        /// make sense to navigate to a label (there's nothing there to get the focus)
        /// </summary>
        bool IsNavigable { get; }

        /// <summary>
        /// Navigate to the control from another source
        /// </summary>
        /// <param name="isSkipForward">If true, we received focus from a <b>previous</b> control or label.  Otherwise, focus came from a later one.</param>
        /// <returns><c>true</c> if the control faceses the direction we want to go, <c>false</c> if we should find another control to place focus</returns>
        bool NavigateToControl(bool isSkipForward);
    }
}
