using System;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Displays the standard command support for a specific BPItem
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple=true)]
    public class StandardCommandSupportAttribute : Attribute
    {
        private bool supportsCut;
        private bool supportsCopy;
        private bool supportsPaste;
        private bool supportsRename;
        private bool supportsDelete;
        private bool supportsEnable;

        public StandardCommandSupportAttribute()
        {
        }

        /// <summary>
        /// Indicates whether the item will support Copy
        /// </summary>
        public bool SupportCopy
        {
            get { return supportsCopy; }
            set { supportsCopy = value; }
        }

        /// <summary>
        /// Indicates whether the item will support Cut
        /// </summary>
        public bool SupportCut
        {
            get { return supportsCut; }
            set { supportsCut = value; }
        }

        /// <summary>
        /// Indicates whether the item will support Paste
        /// </summary>
        public bool SupportPaste
        {
            get { return supportsPaste; }
            set { supportsPaste = value; }
        }

        /// <summary>
        /// Indicates whether the item will support Rename
        /// </summary>
        public bool SupportRename
        {
            get { return supportsRename; }
            set { supportsRename = value; }
        }

        /// <summary>
        /// Indicates whether the item will support Delete
        /// </summary>
        public bool SupportDelete
        {
            get { return supportsDelete; }
            set { supportsDelete = value; }
        }

        /// <summary>
        /// Indicates whether the item will support Enable/Disable
        /// </summary>
        public bool SupportsEnable
        {
            get { return supportsEnable; }
            set { supportsEnable = value; }
        }

        /// <summary>
        /// Returns the standard commands for the item
        /// </summary>
        public BPStandardCommands StandardCommandsSupported
        {
            get
            {
                BPStandardCommands cmds = BPStandardCommands.None;
                if (supportsCopy)
                    cmds |= BPStandardCommands.Copy;
                if (supportsCut)
                    cmds |= BPStandardCommands.Cut;
                if (supportsDelete)
                    cmds |= BPStandardCommands.Delete;
                if (supportsRename)
                    cmds |= BPStandardCommands.Rename;
                if (supportsPaste)
                    cmds |= BPStandardCommands.Paste;
                if (supportsEnable)
                    cmds |= BPStandardCommands.Enable;
                return cmds;
            }
        }
    }
}
