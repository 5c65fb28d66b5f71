namespace Obnevio.QuickFields.Processes.Runtime
{
    /// <summary>
    /// What a pattern or substitution rule searches, read by name from the "Type" attribute the
    /// design-time proxies write: the page text or a token's value.
    /// </summary>
    public enum SearchType
    {
        Text = 0,
        Token = 1,
    }
}
