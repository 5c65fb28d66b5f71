namespace Obnevio.UI.Wizard
{
    /// <summary>
    /// Delegate for wizard page events, taking the sender and a PageEventArgs.
    /// </summary>
    public delegate void PageEventHandler(object sender, PageEventArgs e);
}
