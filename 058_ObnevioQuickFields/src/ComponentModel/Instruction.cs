/*
 * A plain data holder pairing a command id with a description text and an image; the constructor
 * sets all three, and each can also be changed through its property.
 */
using System.Drawing;

namespace Obnevio.QuickFields.ComponentModel
{
    public class Instruction
    {
        private string commandId;
        private string instruction;
        private Image image;

        public Instruction(string commandId, string instruction, Image image)
        {
            this.commandId = commandId;
            this.instruction = instruction;
            this.image = image;
        }

        public string CommandId
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return commandId; }
            [System.Diagnostics.DebuggerStepThrough]
            set { commandId = value; }
        }

        /// <summary>
        /// Description reads and writes the field named instruction, which is the second
        /// constructor argument.
        /// </summary>
        public string Description
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return instruction; }
            [System.Diagnostics.DebuggerStepThrough]
            set { instruction = value; }
        }

        public Image Image
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return image; }
            [System.Diagnostics.DebuggerStepThrough]
            set { image = value; }
        }
    }
}
