namespace Obnevio.OfficePlugin.Base
{
    /// <summary>
    /// How a document opened from a web-client link may be used; read from the "mode" field by
    /// WebServiceArguments.ProcessUrl.
    /// </summary>
    public enum WebServiceOpenMode
    {
        Default = 0,
        ReadOnly = 1
    }
}
