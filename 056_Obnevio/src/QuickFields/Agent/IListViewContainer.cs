/*
 * Declares one callback that lets a list view tell the object containing it that a double-click
 * happened, and leaves the response up to the implementing container.
 */
using System.ServiceModel;
using System.Timers;
using Obnevio.QuickFields.Agent.Server;
using Microsoft.ManagementConsole;
using System.Security.Principal;
using System.ServiceModel.Channels;
using System.Net.Sockets;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;

namespace Obnevio.QuickFields.Agent
{
    interface IListViewContainer
    {
        void NotifyListViewDoubleClick();
    }
}
