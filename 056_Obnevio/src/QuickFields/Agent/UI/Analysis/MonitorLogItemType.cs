/*
 * Names three kinds of item, valued zero to two in declaration order.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Agent.UI.Analysis
{
    public enum MonitorLogItemType
    {
        Information,
        Error,
        Diagnostic,
    }
}
