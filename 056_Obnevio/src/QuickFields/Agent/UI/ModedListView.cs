using Microsoft.ManagementConsole;

namespace Obnevio.QuickFields.Agent.UI
{
    /// <summary>
    /// The list view of the console's root and agent nodes: their child nodes, shown in the view mode the user
    /// picked (report by default).
    /// </summary>
    public class ModedListView : MmcListView
    {
    }
}
