using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.Project.Design;
using Obnevio.UI;

namespace Obnevio.Project
{
    /// <summary>
    /// Holds the commands of the application by id, and per key category the commands that
    /// can be run from a key (CommandIdMap) and the keys assigned to them (CommandKeyMap).
    /// The command form's key presses run the command assigned to the key.
    /// </summary>
    public class CommandManager
    {
        private readonly Dictionary<string, Command> commands = new Dictionary<string, Command>(StringComparer.InvariantCultureIgnoreCase);
        private readonly Dictionary<string, CommandIdMap> idMaps = new Dictionary<string, CommandIdMap>();
        private readonly Dictionary<string, CommandKeyMap> keyMaps = new Dictionary<string, CommandKeyMap>();
        private CommandBaseForm commandForm;

        public event CommandEventHandler CommandAdded;

        public event CommandEventHandler CommandRemoved;

        /// <summary>
        /// Raised with each key of the command form before the form handles it.
        /// </summary>
        public event ProcessCommandHandler PreProcessCommand;

        /// <summary>
        /// The command with the id, or null.
        /// </summary>
        public Command this[string id]
        {
            get
            {
                Command command;
                commands.TryGetValue(id ?? string.Empty, out command);
                return command;
            }
        }

        /// <summary>
        /// The command with the id in the key category, or else the application's; null when
        /// there is none.
        /// </summary>
        public Command this[string category, string id]
        {
            get { return GetIdMap(category)[id]; }
        }

        /// <summary>
        /// The active form whose keys run commands.
        /// </summary>
        public CommandBaseForm CommandForm
        {
            get { return commandForm; }
            set
            {
                if (commandForm == value)
                {
                    return;
                }
                if (commandForm != null)
                {
                    commandForm.PreProcessCommand -= new ProcessCommandHandler(Form_PreProcessCommand);
                    commandForm.ProcessCommand -= new ProcessCommandHandler(Form_ProcessCommand);
                }
                commandForm = value;
                if (commandForm != null)
                {
                    commandForm.PreProcessCommand += new ProcessCommandHandler(Form_PreProcessCommand);
                    commandForm.ProcessCommand += new ProcessCommandHandler(Form_ProcessCommand);
                }
            }
        }

        /// <summary>
        /// Adds the command; an id already held throws.
        /// </summary>
        public void Add(Command command)
        {
            if (commands.ContainsKey(command.ID))
            {
                throw ER.NewInvalidOperationException(ER.Command_AlreadyAssigned, command.ID);
            }
            commands.Add(command.ID, command);
            CommandEventHandler handler = CommandAdded;
            if (handler != null)
            {
                handler(this, command);
            }
        }

        public void Remove(Command command)
        {
            if (commands.Remove(command.ID))
            {
                CommandEventHandler handler = CommandRemoved;
                if (handler != null)
                {
                    handler(this, command);
                }
            }
        }

        public bool Contains(Command command)
        {
            return commands.ContainsKey(command.ID);
        }

        /// <summary>
        /// The command that runs for the id now: the one of the command form's active category
        /// when it holds one, else the application's.
        /// </summary>
        public Command GetActiveCommand(string id)
        {
            if (commandForm != null && commandForm.ActiveCommandCategory != null)
            {
                Command command = GetIdMap(commandForm.ActiveCommandCategory)[id];
                if (command != null)
                {
                    return command;
                }
            }
            return this[id];
        }

        /// <summary>
        /// The commands that carry the metadata value.
        /// </summary>
        public CommandCollection GetCommandsWithMetadata(object metadata)
        {
            CommandCollection result = new CommandCollection();
            foreach (Command command in commands.Values)
            {
                if (command.HasMetadata(metadata))
                {
                    result.Add(command);
                }
            }
            return result;
        }

        /// <summary>
        /// The categories that have a key map.
        /// </summary>
        public IEnumerable<string> KeyMapIds
        {
            get { return new List<string>(keyMaps.Keys); }
        }

        public CommandIdMap GetIdMap(string category)
        {
            category = category ?? string.Empty;
            CommandIdMap map;
            if (!idMaps.TryGetValue(category, out map))
            {
                map = new CommandIdMap(this);
                idMaps.Add(category, map);
            }
            return map;
        }

        public CommandKeyMap GetKeyMap(string category)
        {
            category = category ?? string.Empty;
            CommandKeyMap map;
            if (!keyMaps.TryGetValue(category, out map))
            {
                map = new CommandKeyMap(GetIdMap(category));
                keyMaps.Add(category, map);
            }
            return map;
        }

        /// <summary>
        /// Whether the key runs the command in the command form's active category.
        /// </summary>
        public bool IsAssignedKey(Command command, Keys key)
        {
            if (command == null)
            {
                return false;
            }
            string category = commandForm != null ? commandForm.ActiveCommandCategory : null;
            return GetKeyMap(category).GetAssignedKeys(command.ID).Contains(key);
        }

        public void ResetToLoadedKeyAssignments()
        {
            ResetToLoadedKeyAssignments(true);
        }

        /// <summary>
        /// Puts every key map back to the keys loaded last (or set by code when none were
        /// loaded); with updateKeys also shows the keys on the commands again.
        /// </summary>
        public void ResetToLoadedKeyAssignments(bool updateKeys)
        {
            foreach (CommandKeyMap map in keyMaps.Values)
            {
                map.ResetToLoaded(updateKeys);
            }
        }

        private void Form_PreProcessCommand(ProcessCommandArgs args)
        {
            ProcessCommandHandler handler = PreProcessCommand;
            if (handler != null)
            {
                handler(args);
            }
        }

        private void Form_ProcessCommand(ProcessCommandArgs args)
        {
            if (args.Handled || commandForm == null)
            {
                return;
            }
            string id = GetKeyMap(commandForm.ActiveCommandCategory).GetCommandId(args.Keys);
            if (id == null && !string.IsNullOrEmpty(commandForm.ActiveCommandCategory))
            {
                id = GetKeyMap(null).GetCommandId(args.Keys);
            }
            Command command = id == null ? null : GetActiveCommand(id);
            if (command != null)
            {
                command.RequestUpdate(commandForm, null, CommandSource.CommandKey);
                if (command.Enabled && command.Visible)
                {
                    command.Click(commandForm, null, CommandSource.CommandKey);
                    args.Handled = true;
                }
            }
        }

        /// <summary>
        /// The commands of one key category by id; a command not added here is looked up among
        /// the application's commands.
        /// </summary>
        public class CommandIdMap
        {
            private readonly CommandManager manager;
            private readonly Dictionary<string, Command> commands = new Dictionary<string, Command>(StringComparer.InvariantCultureIgnoreCase);

            internal CommandIdMap(CommandManager manager)
            {
                this.manager = manager;
            }

            public Command this[string id]
            {
                get
                {
                    Command command;
                    if (commands.TryGetValue(id ?? string.Empty, out command))
                    {
                        return command;
                    }
                    return manager[id];
                }
            }

            public void Add(Command command)
            {
                commands[command.ID] = command;
            }

            public bool Contains(string id)
            {
                return commands.ContainsKey(id);
            }

            /// <summary>
            /// The ids of the commands of the category and of the application.
            /// </summary>
            public IEnumerable<string> Keys
            {
                get
                {
                    List<string> ids = new List<string>(commands.Keys);
                    foreach (string id in manager.commands.Keys)
                    {
                        if (!commands.ContainsKey(id))
                        {
                            ids.Add(id);
                        }
                    }
                    return ids;
                }
            }

            /// <summary>
            /// Adds to the collection the commands of the category, and of the application,
            /// that carry a metadata value of the type.
            /// </summary>
            public void GetCommandsWithMetadata(CommandCollection result, Type metadataType)
            {
                List<Command> all = new List<Command>(commands.Values);
                foreach (Command command in manager.commands.Values)
                {
                    if (!commands.ContainsKey(command.ID))
                    {
                        all.Add(command);
                    }
                }
                foreach (Command command in all)
                {
                    foreach (Obnevio.ComponentModel.MetadataItem item in command.Metadata)
                    {
                        if (item.Value != null && metadataType.IsInstanceOfType(item.Value))
                        {
                            result.Add(command);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The keys of one key category: the keys code assigns (the defaults), the keys loaded
        /// from the user's settings, and the keys assigned now.
        /// </summary>
        public class CommandKeyMap
        {
            private readonly CommandIdMap idMap;
            private readonly Dictionary<Keys, string> keys = new Dictionary<Keys, string>();
            private readonly Dictionary<Keys, string> defaults = new Dictionary<Keys, string>();
            private Dictionary<Keys, string> loaded;

            internal CommandKeyMap(CommandIdMap idMap)
            {
                this.idMap = idMap;
            }

            /// <summary>
            /// The id of the command the key runs, or null.
            /// </summary>
            public string this[Keys key]
            {
                get { return GetCommandId(key); }
            }

            /// <summary>
            /// Whether any key is assigned.
            /// </summary>
            public bool HasAssignedKeys
            {
                get { return keys.Count > 0; }
            }

            /// <summary>
            /// Assigns a default key to the command with the id.
            /// </summary>
            public void AssignKey(string commandId, Keys key)
            {
                defaults[key] = commandId;
                keys[key] = commandId;
                ShowKey(commandId);
            }

            /// <summary>
            /// Assigns the key to the command; with isDefault it becomes a default key too.
            /// </summary>
            public void AssignKey(Keys key, Command command, bool isDefault)
            {
                if (isDefault)
                {
                    defaults[key] = command.ID;
                }
                keys[key] = command.ID;
                ShowKey(command.ID);
            }

            public void UnassignKey(Keys key)
            {
                string id;
                if (keys.TryGetValue(key, out id))
                {
                    keys.Remove(key);
                    ShowKey(id);
                }
            }

            /// <summary>
            /// Assigns a key loaded from the user's settings; the loaded keys are what
            /// ResetToLoadedKeyAssignments returns to.
            /// </summary>
            public void SetLoadedKey(string commandId, Keys key)
            {
                if (loaded == null)
                {
                    loaded = new Dictionary<Keys, string>();
                }
                loaded[key] = commandId;
                keys[key] = commandId;
                ShowKey(commandId);
            }

            /// <summary>
            /// Assigns the keys loaded from the user's settings to the command.
            /// </summary>
            public void SetLoadedKey(string commandId, IEnumerable<Keys> keys)
            {
                foreach (Keys key in keys)
                {
                    SetLoadedKey(commandId, key);
                }
            }

            /// <summary>
            /// Makes these keys, by command id, the loaded keys in place of those loaded before.
            /// </summary>
            public void SetLoadedKeys(Dictionary<string, List<Keys>> loadedKeys)
            {
                loaded = new Dictionary<Keys, string>();
                foreach (KeyValuePair<string, List<Keys>> pair in loadedKeys)
                {
                    SetLoadedKey(pair.Key, pair.Value);
                }
            }

            /// <summary>
            /// The command id the key runs, or null.
            /// </summary>
            public string GetCommandId(Keys key)
            {
                string id;
                keys.TryGetValue(key, out id);
                return id;
            }

            public IList<Keys> GetAssignedKeys(string commandId)
            {
                return KeysOf(keys, commandId);
            }

            public IList<Keys> GetDefaultKey(string commandId)
            {
                return KeysOf(defaults, commandId);
            }

            /// <summary>
            /// Puts back the default keys.
            /// </summary>
            public void ResetToDefault()
            {
                Replace(defaults);
            }

            internal void ResetToLoaded(bool updateKeys)
            {
                Dictionary<Keys, string> source = loaded ?? defaults;
                keys.Clear();
                foreach (KeyValuePair<Keys, string> pair in source)
                {
                    keys[pair.Key] = pair.Value;
                }
                if (updateKeys)
                {
                    ShowAllKeys();
                }
            }

            private void Replace(Dictionary<Keys, string> source)
            {
                keys.Clear();
                foreach (KeyValuePair<Keys, string> pair in source)
                {
                    keys[pair.Key] = pair.Value;
                }
                ShowAllKeys();
            }

            private void ShowAllKeys()
            {
                foreach (string id in new HashSet<string>(keys.Values))
                {
                    ShowKey(id);
                }
            }

            /// <summary>
            /// Shows the first key of the command on it.
            /// </summary>
            private void ShowKey(string commandId)
            {
                Command command = idMap[commandId];
                if (command != null)
                {
                    IList<Keys> assigned = GetAssignedKeys(commandId);
                    command.Key = assigned.Count > 0 ? assigned[0] : Keys.None;
                }
            }

            private static IList<Keys> KeysOf(Dictionary<Keys, string> map, string commandId)
            {
                List<Keys> result = new List<Keys>();
                foreach (KeyValuePair<Keys, string> pair in map)
                {
                    if (string.Equals(pair.Value, commandId, StringComparison.InvariantCultureIgnoreCase))
                    {
                        result.Add(pair.Key);
                    }
                }
                return result;
            }
        }
    }

    /// <summary>
    /// A list of commands.
    /// </summary>
    public class CommandCollection : List<Command>
    {
    }
}
