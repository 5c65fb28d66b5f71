using System;

namespace Obnevio.UI.Toolbox
{
    /// <summary>
    /// Carries the old and new name of a renamed element.
    /// </summary>
    public class NameChangedEventArgs : EventArgs
    {
        private string oldName;
        private string newName;

        /// <summary>
        /// Both names are stored as given. Neither is checked for null or compared with the other.
        /// </summary>
        public NameChangedEventArgs(string oldName, string newName)
        {
            this.oldName = oldName;
            this.newName = newName;
        }

        public string OldName
        {
            get { return oldName; }
        }
        public string NewName
        {
            get { return newName; }
        }
    }
}
