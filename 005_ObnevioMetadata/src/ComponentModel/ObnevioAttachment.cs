using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using Obnevio.Metadata.Properties;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// This class defines the structure for one message attachment.
    /// It is used to pass and receive message attachment info 
    /// between the Metadata component and Email Import system.
    /// </summary>
    public sealed class ObnevioAttachment
    {
        public string Name { get; private set;}
        public string Extension { get; private set; }
        public bool CanBeDeleted { get; private set;}
        public bool CanBeSeparated { get; private set;}

        /// <summary>
        /// Starts true and can only become false when the attachment can be deleted.
        /// </summary>
        private bool leaveInMsg = true;
        public bool LeaveInMsg
        {
            get
            {
                return leaveInMsg;
            }
            set
            {
                // CanBeDeleted must be set before this setter runs, which is why the constructor
                // assigns it first.
                if (this.CanBeDeleted)
                {
                    leaveInMsg = value;
                }
                else
                {
                    // In case the value of canBeDelete changed.
                    leaveInMsg = true;
                }
            }
        }


        /// <summary>
        /// Starts true, although the setter forces false whenever the attachment cannot be
        /// separated.
        /// </summary>
        private bool separatedFile = true;
        public bool SeparatedFile
        {
            get
            {
                return separatedFile;
            }
            set
            {
                if (CanBeSeparated)
                {
                    separatedFile = value;
                }
                else
                {
                    // In case the value of canBeSeparated changed.
                    this.separatedFile = false;
                }
            }
        }

        /// <summary>
        /// Create an instance of ObnevioAttachment
        /// </summary>
        /// <param name="attName">The name of attachment.</param>
        /// <param name="canBeDeleted">The boolean value indicates whether the attachment can be removed from the message.</param>
        /// <param name="canBeSeparated">The boolean value indicate whether the attachment can be a separately imported record.</param>
        /// <param name="leaveInMsg">The boolean value defines whether the attachment is to be extracted from the message.</param>
        /// <param name="separate">The boolean value defines whether the attachment is an individually imported record.</param>
        public ObnevioAttachment(string attName, bool canBeDeleted, bool canBeSeparated, bool leaveInMsg, bool separate)
        {
            this.Name = attName;
            // Characters not allowed in paths are stripped first, so Path.GetExtension does not
            // throw on them. A null name gives a null extension.
            this.Extension = Path.GetExtension(RemoveInvalidChars(attName));
            this.CanBeDeleted = canBeDeleted;
            this.CanBeSeparated = canBeSeparated;
            // These assignments go through the guarded setters, so the flags they depend on must
            // already be set.
            this.LeaveInMsg = leaveInMsg;
            this.SeparatedFile = separate;
        }

        /// <summary>
        /// Builds an alternation of escaped invalid path characters and deletes every match from
        /// the name.
        /// </summary>
        private string RemoveInvalidChars(string name)
        {
            if (name == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();
            char[] invalidChars = Path.GetInvalidPathChars();
            foreach (char c in invalidChars)
            {
                sb.Append(Regex.Escape(c.ToString()) + "|");
            }
            // Remove the last '|'
            sb.Remove(sb.Length - 1, 1);
            string result = Regex.Replace(name, sb.ToString(), "");
            return result;
        }
    }
}
