namespace Obnevio.QuickFields
{
    /// <summary>
    /// How a session is shown to its user (QFSession.DisplayMode, from the "DisplayMode" create parameter):
    /// an administrator designs it, an operator only runs it; options pages and commands check the mode.
    /// </summary>
    public enum SessionDisplayMode
    {
        None,
        Administrator,
        Operator,
        Normal,
        User,
        Standalone,
        Embedded,
        Capture
    }
}
