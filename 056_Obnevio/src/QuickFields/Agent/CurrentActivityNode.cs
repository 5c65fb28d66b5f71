/*
 * Declares a delegate type for methods that take an EmailProperties value and return nothing.
 */
using Microsoft.ManagementConsole;
using System.Windows.Forms;
using Obnevio.QuickFields.Agent.Console;
using Obnevio.QuickFields.Agent.Server;
using System.ServiceModel;

namespace Obnevio.QuickFields.Agent
{
    public delegate void TestEmailDelegate(EmailProperties emailProperties);
}
