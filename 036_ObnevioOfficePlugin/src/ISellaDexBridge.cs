namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// Provides the Integration Bridge functionality for the OfficePlugin <see cref="IntegratedApplication"/>.
    /// </summary>
    /// <remarks>
    /// This interface should not inherit anything from other assemblies defined in Obnevio.OfficePlugin.Connector.dll,
    /// as operation layout assemblies will not have the reference to that assembly.
    /// </remarks>
    public interface ISellaDexBridge
    {
        /// <summary>
        /// Initialize the integration plugin operation.
        /// </summary>
        /// <param name="application">An application object as <see cref="System.Object"/>.</param>
        void OnConnection(object application);

        /// <summary>
        /// Dispose the integration plugin operation.
        /// </summary>
        void OnDisconnection();

        /// <summary>
        /// Raised by the unmanaged bridge when the OPA is updated.
        /// </summary>
        void OnAddInsUpdate();

        /// <summary>
        /// Raised by the unmanaged bridge when the OPA is started.
        /// </summary>
        void OnStartupComplete();

        /// <summary>
        /// Raised by the unmanaged bridge before the Office application beginning to shutdown.
        /// </summary>
        void OnBeginShutdown();

        /// <summary>
        /// Delegated ribbon loading event from the unmanaged code.
        /// </summary>
        ISellaDexRibbon GetRibbons();

        /// <summary>
        /// Obtains custom user interface information as an XML string.
        /// </summary>
        string GetCustomUI(string RibbonID);

        /// <summary>
        ///  Delegated ribbon loading event from the bridge.
        /// </summary>
        void ObnevioRibbon_Load(object ribbon);

        /// <summary>
        /// Provides an entry for customized ribbon to transform a Web Access URL to a relative URL.
        /// </summary>
        /// <remarks>
        /// IMPORTANT: Neither the absolute URL nor the relative URL targets a valid resource.
        /// A Obnevio Web Access application must translate what they look like and decide what to do with them.
        /// </remarks>
        /// <param name="url">An absolute URL.</param>
        /// <returns>A relative URL.</returns>
        string ProcessWebAccessUrl(string url);
    }
}
