namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Implemented by an object that offers other services to clients.
    /// </summary>
    public interface IServicePerformer
    {
        /// <summary>
        /// Calls another object's service, providing no arguments.
        /// </summary>
        /// <param name="service">A constant string referring to the desired service.</param>
        /// <returns>The standard object return.</returns>
        object PerformService(string service);

        /// <summary>
        /// Calls another object's service, providing <paramref name="param1"/> as an argument.
        /// </summary>
        /// <param name="service">A constant string referring to the desired service.</param>
        /// <param name="param1">An arbitrary object to pass to the service consumer for argument.</param>
        /// <returns>The standard object return.</returns>
        object PerformService(string service, object param1);

        /// <summary>
        /// Calls another object's service, providing <paramref name="param1"/> and <paramref name="param2"/> as arguments.
        /// </summary>
        /// <param name="service">A constant string referring to the desired service.</param>
        /// <param name="param1">An arbitrary object to pass to the service consumer for argument.</param>
        /// <param name="param2">An arbitrary object to pass to the service consumer for argument.</param>
        /// <returns>The standard object return.</returns>
        object PerformService(string service, object param1, object param2);

        /// <summary>
        /// Calls another object's service, providing each element of <paramref name="paramList"/> as an argument in the order provided.
        /// </summary>
        /// <param name="service">A constant string referring to the desired service.</param>
        /// <param name="paramList">The parameter list to pass to the service consumer. Each element will be passed in order, using the index of the array as the argument order.</param>
        /// <returns>The standard object return.</returns>
        object PerformService(string service, params object[] paramList);
    }
}
