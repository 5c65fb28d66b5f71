using System.Windows.Input;
using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Contains pertinent information about commands to the object with which they are associated. 
    /// Commands are basically ICommands with the additional nacessary functionality for working 
    /// withing a Obnevio UI. CommandBindings are responsible for measuring the availability 
    /// of the command via the Availibility flags as well as handling shortcut key interactions.
    /// </summary>
    public interface ICmd
    {
        /// <summary>The name of the command.</summary>
        string Name { get; set; }

        /// <summary>An event that is associated with both the name and description changing in a 
        /// single operation.</summary>
        event ItemNameChangedEventHandler NameChanged;

        /// <summary>An event that is associated with the description changing.</summary>
        event ItemDescriptionChangedEventHandler DescriptionChanged;

        /// <summary>The description of the command.</summary>
        string Description { get; set; }

        /// <summary>The Key that is associated with this command.</summary>
        Obnevio.Project.AcceleratorKey Key { get; }

        /// <summary>An event that is raised whenever this command is executed.</summary>
        event CommandClickHandler Clicked;

        /// <summary>This method is used to indicate a command was clicked indirectly.
        /// This may be done when a shortcut key was invoked on the ICmd's associated container
        /// or via code indirectly.</summary>
        void Click();
    }

    /// <summary>
    /// Adds features to ICmd to notify the controller when it is a good time to check for updates.
    /// </summary>
    public interface ICmdUpdateable
    {
        /// <summary>Raised whenever the command's availability switch has changed.</summary>
        event CommandEventHandler Update;

        /// <summary>Raised whenever an external controller has requested an update.</summary>
        event CommandEventHandler RequestedUpdate;

        /// <summary>Raised whenever the command is updating in bulk.</summary>
        event CommandEventHandler BeginUpdate;

        /// <summary>Raised whenever the command completes an update process.</summary>
        event CommandEventHandler EndUpdate;

        /// <summary>Called when an outside procedure requests the command be updated.</summary>
        void RequestUpdate();

        /// <summary>Gets whether the command is updating availability.</summary>
        bool IsUpdating { get; }
    }
}
