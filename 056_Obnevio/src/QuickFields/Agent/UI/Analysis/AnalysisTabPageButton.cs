/*
 * Enumerates four buttons with implicit values zero through three, in declaration order.
 */
using System.Resources;
using System.Windows.Forms;
using Obnevio.QuickFields.Agent.Server;

namespace Obnevio.QuickFields.Agent.UI.Analysis
{
    public enum AnalysisTabPageButton
    {
        Button1,
        Button2,
        Button3,
        Button4,
    }
}
