using System.Reflection;

namespace Obnevio.UI
{
    /// <summary>
    /// A view that can be refreshed.
    /// </summary>
    public interface IRefreshView
    {
        /// <summary>
        /// Whether the view can be refreshed.
        /// </summary>
        bool CanRefresh { get; }
        /// <summary>
        /// Refreshes the view.
        /// </summary>
        void Refresh();
    }

    /// <summary>
    /// A control that contains a suggest box.
    /// </summary>
    public interface ISuggestBoxContainer
    {
        /// <summary>
        /// The contained suggest box.
        /// </summary>
        SuggestBox SuggestBox { get; }
    }

    /// <summary>
    /// An object that supports custom actions.
    /// </summary>
    public interface ISupportCustomActions
    {
        /// <summary>
        /// The methods of the supported actions.
        /// </summary>
        MethodInfo[] SupportedActions { get; }
    }
}
