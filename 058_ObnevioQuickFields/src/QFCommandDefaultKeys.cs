/*
 * Sets the default shortcut keys for commands and loads user-customized hot keys from the
 * settings. Assign applies its own bindings after the base defaults. LoadCommandKeys splits each
 * stored custom name into a key map name and a command name, hands its key list to that map, and
 * only then runs the base loading step.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Obnevio.BatchProcessor;
using Obnevio.Project;
using static Obnevio.Project.CommandManager;

namespace Obnevio.QuickFields
{
    public class QFCommandDefaultKeys : BPCommandDefaultKeys
	{
		public override void Assign (CommandKeyMap keyMap)
		{
			// Base defaults are assigned first, and every binding below is applied after them.
			base.Assign (keyMap);
			keyMap.AssignKey ("File.New", Keys.N | Keys.Control);
			keyMap.AssignKey ("File.New.Wizard", Keys.N | Keys.Shift | Keys.Control);
            keyMap.AssignKey ("File.Save", Keys.S | Keys.Control);
            keyMap.AssignKey ("File.Publish", Keys.Q | Keys.Control);

			keyMap.AssignKey ("Action.AssignDocument", Keys.P | Keys.Control);
            keyMap.AssignKey ("Action.AssignDocumentLast", Keys.P | Keys.Shift | Keys.Control);
			keyMap.AssignKey ("Action.AddDocumentClass", Keys.C | Keys.Shift | Keys.Control);
            keyMap.AssignKey ("Action.ChangeTemplate", Keys.T | Keys.Control);
            keyMap.AssignKey ("Action.AssignFolder", Keys.P | Keys.Control | Keys.Alt);
			
			keyMap.AssignKey ("SlideShowStart", Keys.S | Keys.Control | Keys.Alt);
			// Escape has no modifier, so the bare key is bound.
			keyMap.AssignKey ("SlideShowEnd", Keys.Escape);

			keyMap.AssignKey ("Image.PanTool", Keys.H | Keys.Control);

			keyMap.AssignKey ("View.Panel1", Keys.I | Keys.Shift | Keys.Control);
			keyMap.AssignKey ("View.Panel2", Keys.T | Keys.Shift | Keys.Control);

            // C# combines these Keys members with bitwise OR into one value, so each member adds
            // flag bits to a single key code; they are not separate keys held together.
            keyMap.AssignKey ("Image.ZoomOut", Keys.LButton | Keys.MButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Control);
            keyMap.AssignKey ("Image.ZoomIn", Keys.LButton | Keys.RButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Control);
			keyMap.AssignKey ("Image.Rotate270", Keys.L | Keys.Control);
			keyMap.AssignKey ("Image.Rotate90", Keys.R | Keys.Control);

			keyMap.AssignKey ("View.AddBookmark", Keys.B | Keys.Control);
			keyMap.AssignKey ("View.GotoNextBookmark", Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Control);
			keyMap.AssignKey ("View.GotoPrevBookmark", Keys.LButton | Keys.MButton | Keys.Space | Keys.Control);

            keyMap.AssignKey ("View.FindDocuments", Keys.F | Keys.Control);

            keyMap.AssignKey ("Tools.Options", Keys.F10);
            keyMap.AssignKey ("Tools.ViewScripts", Keys.F11);
		}

		public override void LoadCommandKeys ()
		{
            // Each stored entry pairs a name of the form map|command with a value that is applied
            // only if it is a sequence of Keys.
            foreach (KeyValuePair<string, object> old_key_mapping in BPManager.Instance.Settings.CustomHotKeys)
            {
                string name = old_key_mapping.Key;
                // Only the first bar splits the name: "Image|Image.ZoomIn" gives map "Image" and
                // command "Image.ZoomIn", while "a|b|c" gives map "a" and command "b|c".
                int index = name.IndexOf("|");
                string map_name = string.Empty;
                string key_name = string.Empty;
                if (index != -1)
                {
                    map_name = name.Substring(0, index);
                    key_name = name.Substring(index + 1);
                }
                else
                {
                    // Without a bar, the whole name is the command and string.Empty is passed on
                    // as the map name.
                    key_name = name;
                }

                // Entries whose value is not a sequence of Keys, or whose map lookup returns null,
                // are skipped without error.
                IEnumerable<Keys> keys = old_key_mapping.Value as IEnumerable<Keys>;
                if (keys != null)
                {
                    CommandKeyMap map = BaseProject.CommandManager.GetKeyMap(map_name);
                    if (map != null)
                    {
                        map.SetLoadedKey(key_name, keys);
                    }
                }
            }

            // The base loading step runs only after every stored custom mapping has been handed to
            // its map.
            base.LoadCommandKeys();
		}
	}
}
