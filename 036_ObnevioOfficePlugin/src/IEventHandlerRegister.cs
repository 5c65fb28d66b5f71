namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// Provides a function for registering event handlers inside delegated operations.
    /// </summary>
    public interface IEventHandlerRegister
    {
        /// <summary>
        /// Registers event handlers required for delegated functionality.
        /// Called, for example, when a model inspector window is activated.
        /// </summary>
        void RegisterEventHandlers();

        /// <summary>
        /// Unregisters event handlers required for delegated functionality.
        /// Called, for example, when a corresponding model inspector window is deactivated or closed.
        /// </summary>
        void UnregisterEventHandlers();
    }
}
