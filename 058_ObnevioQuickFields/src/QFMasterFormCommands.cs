/*
 * Adds master form commands: a View.MasterFormToolbar command and a MasterFormCommandGroup. The
 * group bundles the import, scan, copy, add and remove master form commands, with
 * Process.ImportMasterForm as its active command. Both send their Update events to
 * MasterFormCommand_Updated. OnMasterFormCommandUpdated handles these two IDs itself and passes
 * every other ID to the base class.
 */
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.BatchProcessor;
using Obnevio.Project;
using Obnevio.Project.Design;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// <para>Control the commands available for a master form.</para>
    /// </summary>
    public class QFMasterFormCommands : MasterFormCommands
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public QFMasterFormCommands(System.Windows.Forms.RightToLeft rtl) : base(rtl)
        {
        }

        #endregion Constructors

        /// <summary>
        /// The toolbar command is created before the base commands, and the group after them.
        /// </summary>
        protected override void CreateOtherMasterFormCommands()
        {
			CreateViewMasterFormToolbar ();

            base.CreateOtherMasterFormCommands();

            Project.CommandGroup group = new Project.CommandGroup();
            group.ID = "MasterFormCommandGroup";
            Project.Command activeCommand = group.AddCommand("Process.ImportMasterForm");
            // With ClickActiveCommandOnly set, a click on the group goes to its active command
            // rather than to every member.
            group.ClickActiveCommandOnly = true;
            group.AddCommand("Process.ScanMasterForm");
            group.AddCommand("Process.CopyMasterForm");
            group.AddCommand("Process.AddMasterForm");
            group.AddCommand("Process.RemoveMasterForm");
            group.ActiveCommand = activeCommand;

            // The group copies its display name, text and icon from the active command once, here
            // at creation.
            group.DisplayName = activeCommand.DisplayName;
            group.Text = activeCommand.Text;
            group.IconFile = activeCommand.IconFile;
            group.Update += new CommandUpdateHandler(MasterFormCommand_Updated);
            AddCommand(group);
        }

		/// <summary>
		/// Virtual, so a subclass can replace or drop the View.MasterFormToolbar command.
		/// </summary>
		protected virtual void CreateViewMasterFormToolbar ()
		{
			Project.Command command = new Project.Command ();
			command.DisplayName = Resources.Command_ViewMasterFormToolbar;
			command.Description = Resources.Command_ViewMasterFormToolbar_Desc;
			command.ID = "View.MasterFormToolbar";
			command.IconFile = Resources.ViewMasterFormToolbarImage;
			command.AddMetadata (Resources.ViewCommands);
			AddCommand (command);
			// Update and click events both go to the shared master form handlers.
			command.Update += new CommandUpdateHandler (MasterFormCommand_Updated);
			command.Clicked += new CommandClickHandler (MasterFormCommand_Clicked);
		}

        protected override bool OnMasterFormCommandUpdated(object source, CommandUpdateArgs e, BPItemDesigner designer, IMasterFormContainerDesigner mfDesigner)
        {
            switch (e.ID)
            {
                case "MasterFormCommandGroup":
                    // visible starts true and enabled starts false; RequestGroupUpdate may change
                    // both through the ref arguments before they are copied to e.
                    bool visible = true;
                    bool enabled = false;
                    Project.CommandGroup group = (Project.CommandGroup)e.Command;
                    group.RequestGroupUpdate(source, ref visible, ref enabled);
                    ((Project.Command)group.ActiveCommand).RequestUpdate(source);
                    e.Enabled = enabled;
                    e.Visible = visible;
                    return true;

				case "View.MasterFormToolbar":
					// The toolbar should be visible exactly when a master form container designer
					// is present; it is changed only when its current visibility disagrees with
					// that.
					bool is_visible_masterform = BaseProject.ToolbarSystem.GetFrameToolbar("MasterFormToolbar").Visible;

					if (!is_visible_masterform &&
						mfDesigner != null)
					{
                        ((Project.CommandChoice)BaseProject.CommandManager["Process.MasterForm"]).Choices.Clear();
						BaseProject.ToolbarSystem.GetFrameToolbar("MasterFormToolbar").Visible = true;
					}
					else if (is_visible_masterform && mfDesigner == null)
					{
						BaseProject.ToolbarSystem.GetFrameToolbar("MasterFormToolbar").Visible = false;
					}

					// The command itself is always reported as invisible; its update only drives
					// the toolbar's visibility.
					e.Visible = false;
					
					return true;
            }

            // IDs not handled above go to the base handler.
            return base.OnMasterFormCommandUpdated(source, e, designer, mfDesigner);
        }
    }
}
