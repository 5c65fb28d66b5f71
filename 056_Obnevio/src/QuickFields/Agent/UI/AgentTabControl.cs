/*
 * A TabControl given the ContainerControl style, used as the settings dialog's tab host.
 */
namespace Obnevio.QuickFields.Agent.UI
{
    using System.Windows.Forms;
    
    public class AgentTabControl : TabControl
    {
        public AgentTabControl()
        {
            SetStyle(ControlStyles.ContainerControl, true);
        }
    }
}
