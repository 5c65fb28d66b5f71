/*
 * Event data carrying a name before and after a change, set only in the constructor and exposed
 * through read-only properties.
 */
using System;

namespace Obnevio.UI
{
    public class NameChangedEventArgs : EventArgs
    {
        string oldName;
        string newName;

        public NameChangedEventArgs(string oldName, string newName)
        {
            this.oldName = oldName;
            this.newName = newName;
        }

        public string OldName
        {
            get { return this.oldName; }
        }
        public string NewName
        {
            get { return this.newName; }
        }
    }
}
