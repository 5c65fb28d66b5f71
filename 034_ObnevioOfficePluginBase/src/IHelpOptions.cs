namespace Obnevio.OfficePlugin.Base
{
    /// <summary>
    /// Where the add-ins find their help: local help files or an online address.
    /// </summary>
    public interface IHelpOptions
    {
        bool UseLocalHelp { get; }

        string GetHelpUrl(string relativePath, string localPathID, string onlinePathID, string pathToRoot);
    }
}
