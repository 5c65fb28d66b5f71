/*
 * Defines a script folder that carries a default event id, and a designer that adds a command to
 * the folder's context menu. The document manager uses this id to preselect the event for new
 * scripts and copies it into new subfolders.
 */
using Obnevio.Project;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Xml.Serialization;
using Obnevio.Project.Script;
using Obnevio.Project.Script.UI;
using Obnevio.Project.Script.ComponentModel;
using Obnevio.Project.Script.ComponentModel.Design;

namespace Obnevio.QuickFields.Scripting
{
    /// <summary>
    /// The Designer attribute connects this folder type to QFScriptFolderDesigner for its script
    /// item design behaviour.
    /// </summary>
    [Designer(typeof(QFScriptFolderDesigner), typeof(IScriptItemDesigner))]
    public class QFScriptFolder : ScriptFolder
    {
        private string defaultEventId;

        #region Public Properties

        /// <summary>
        /// A folder created with only a name has no default event.
        /// </summary>
        public QFScriptFolder(string name) : this(name, null) { }
        public QFScriptFolder(string name, string defaultEventId) : base(name)
        {
            this.defaultEventId = defaultEventId;
        }
        public QFScriptFolder(string name, string defaultEventId, string key) : base(name, key)
        {
            this.defaultEventId = defaultEventId;
        }

        public string DefaultEventId
        {
            get { return defaultEventId; }
            set { defaultEventId = value; }
        }

        #endregion
    }

    public class QFScriptFolderDesigner : ScriptFolderDesigner
    {
        public override IList<ICommandTreeNode> GetContextCommands()
        {
            IList<ICommandTreeNode> commands = base.GetContextCommands();

            commands.Add(null);
            // The command is looked up by key in the shared command manager and placed after the
            // base commands and a null entry.
            commands.Add(new CommandTreeNode(BaseProject.CommandManager["Other.SetDefaultEvent"]));

            return commands;
        }
    }
}
