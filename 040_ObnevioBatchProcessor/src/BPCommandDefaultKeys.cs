using System;
using Obnevio.Project;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Assigns default key-binding to the Batch Processor.
    /// </summary>
    public class BPCommandDefaultKeys
    {
        /// <summary>
        /// Assigns default command key map. 
        /// </summary>
        /// <param name="keyMap">Command key map to assign defaults.</param>
        public virtual void Assign(CommandManager.CommandKeyMap keyMap)
        {
            #region Command Shortcuts

            // view
            keyMap.AssignKey("View.Autohide", Keys.H | Keys.Shift | Keys.Control); //Batch AutoHide

            // edit
            keyMap.AssignKey("Edit.Rename", Keys.F2); //Batch Rename 
            // Each command name maps to one key combination; the global undo and redo differ from
            // the per-item ones only by Shift.
            keyMap.AssignKey("Edit.Delete", Keys.Delete); //Batch Delete 
            keyMap.AssignKey("Edit.Copy", Keys.C | Keys.Control); //Batch Copy
            keyMap.AssignKey("Edit.Paste", Keys.V | Keys.Control); //Batch Paste
            keyMap.AssignKey("Edit.Cut", Keys.X | Keys.Control); //Batch Cut
            keyMap.AssignKey("Edit.Undo", Keys.Z | Keys.Control); // Undo in the current item
            keyMap.AssignKey("Edit.Redo", Keys.Y | Keys.Control); // Redo in the current item
            keyMap.AssignKey("Edit.Undo.Global", Keys.Z | Keys.Shift | Keys.Control); // Undo in the global
            keyMap.AssignKey("Edit.Redo.Global", Keys.Y | Keys.Shift | Keys.Control); // Redo in the global

            // These are Keys flag combinations written as OR'd enum names; the key they mean comes
            // from their combined numeric value, not from the names shown.
            keyMap.AssignKey("View.ZoomInThumbnails", Keys.LButton | Keys.RButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Control | Keys.Alt); // Zoom in thumbnails
            keyMap.AssignKey("View.ZoomOutThumbnails", Keys.LButton | Keys.MButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Control | Keys.Alt); // Zoom out thumbnails
            keyMap.AssignKey("Edit.ThumbnailRotateRight", Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Control | Keys.Alt);
            keyMap.AssignKey("Edit.ThumbnailRotateLeft", Keys.LButton | Keys.MButton | Keys.Space | Keys.Control | Keys.Alt);

            keyMap.AssignKey("View.Output", Keys.F3); //Batch Output
            keyMap.AssignKey("View.Properties", Keys.F4); //Batch Properties
            keyMap.AssignKey("View.ProcessResults", Keys.F5); // Batch Process Result
            keyMap.AssignKey("View.Session", Keys.F6); //Batch Session
            keyMap.AssignKey("View.Revision", Keys.F7); //Batch Revision
            keyMap.AssignKey("View.Thumbnails", Keys.F8); //Batch Thumbnail
            keyMap.AssignKey("View.ErrorLog", Keys.F12); //Batch Log

            //action
            keyMap.AssignKey("Action.SplitDocument", Keys.D | Keys.Control); //Batch Split Document
            // Same letter as SplitDocument with Shift added.
            keyMap.AssignKey("Action.CreateDocument", Keys.D | Keys.Shift | Keys.Control); //Batch Create New Document

            //Scan
            keyMap.AssignKey("Scan.Start", Keys.S | Keys.Shift | Keys.Control); //Start Scan
            keyMap.AssignKey("Scan.Stop", Keys.O | Keys.Shift | Keys.Control); //Stop Scan

            //Navigation
            //Navigate Next Page
            keyMap.AssignKey("Nagivate.NextPage", Keys.Back | Keys.Space | Keys.Alt);
            //Navigate Prev Page
            keyMap.AssignKey("Navigate.PreviousPage", Keys.RButton | Keys.MButton | Keys.Space | Keys.Alt);
            //Navigate Next Document
            keyMap.AssignKey("Navigate.NextDocument", Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Alt);
            //Navigate Prev Document
            keyMap.AssignKey("Navigate.PrevDocument", Keys.LButton | Keys.MButton | Keys.Space | Keys.Alt);
            //Navigate Next Error
            keyMap.AssignKey("Navigate.NextError", Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift | Keys.Alt);
            //Navigate Prev Error
            keyMap.AssignKey("Navigate.PrevError", Keys.LButton | Keys.MButton | Keys.Space | Keys.Shift | Keys.Alt);
            //Goto Page
            keyMap.AssignKey("Navigate.GotoPage", Keys.G | Keys.Control); //Batch Goto Page

            #endregion
        }

        /// <summary>
        /// Loads command key map through CommandManager class.
        /// </summary>
        public virtual void LoadCommandKeys()
        {
        }
    }
}
