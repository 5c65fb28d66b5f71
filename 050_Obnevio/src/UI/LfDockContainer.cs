using System.Windows.Input;
using System.Windows.Forms;
using Obnevio.ComponentModel;

namespace Obnevio.UI
{
    /// <summary>
    /// The PreProcessCommandHandler delegate is based on the ExecuteEventHandler for the ICommand 
    /// interface. It allows callees who handle the event to cancel the execution of the command 
    /// and to do things in the UI before execution occurs (such as provide and prepare for input). 
    /// </summary>
    /// <param name="args">The event arguments associated with the PreProcessCommand event.</param>
    public delegate void PreProcessCommandHandler(PreProcessCommandArgs args);

}
