using System;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Represents the type of Instructions to display next to the property once it is channged.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class InstructionsAttribute : Attribute
    {
        /// <summary>
        /// A shared instance with empty primary and secondary instructions.
        /// </summary>
        private static readonly InstructionsAttribute defaultInstruction = new InstructionsAttribute();

        private string instructions;
        private string secondaryInstructions;

        /// <summary>
        /// Initializes a new instance of the <see cref="InstructionsAttribute"/> class.
        /// </summary>
        public InstructionsAttribute() : this(string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstructionsAttribute"/> class.
        /// </summary>
        /// <param name="instructions">The primary instructions.</param>
        public InstructionsAttribute(string instructions) : this(instructions, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstructionsAttribute"/> class.
        /// </summary>
        /// <param name="instructions">The primary instructions.</param>
        /// <param name="secondaryInstructions">The secondary instructions.</param>
        public InstructionsAttribute(string instructions, string secondaryInstructions)
        {
            // The values are set through protected setters so that subclasses can change them or
            // override the virtual getters.
            this.InstructionsValue = instructions;
            this.SecondaryInstructionsValue = secondaryInstructions;
        }

        /// <summary>
        /// Represents the default instruction, an empty string.
        /// </summary>
        public static InstructionsAttribute Default
        {
            get { return defaultInstruction; }
        }

        /// <summary>
        /// Gets the note displayed next to a node when the node is selected.
        /// </summary>
        /// <value>The note.</value>
        public virtual string Instructions
        {
            get { return this.InstructionsValue; }
        }

        public virtual string SecondaryInstructions
        {
            get { return this.SecondaryInstructionsValue; }
        }

        /// <summary>
        /// Gets or sets the string stored as the note.
        /// </summary>
        /// <value>The note value.</value>
        protected string InstructionsValue
        {
            get { return this.instructions; }
            set { this.instructions = value; }
        }

        protected string SecondaryInstructionsValue
        {
            get { return this.secondaryInstructions; }
            set { this.secondaryInstructions = value; }
        }

        /// <summary>
        /// Determines if this instance equals the specified <see cref="object"/>.
        /// </summary>
        /// <param name="obj">The <see cref="object"/> to compare this instance with.</param>
        /// <returns>true if the specified <see cref="object"/> is equal to this instance; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // Equality compares only Instructions. Two attributes that differ only in
            // SecondaryInstructions compare equal.
            if (obj == this)
            {
                return true;
            }

            var other = obj as InstructionsAttribute;
            return (other != null && other.Instructions == this.Instructions);
        }

        /// <summary>
        /// <see cref="GetHashCode"/>
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses only Instructions, which keeps it consistent with Equals.
            return this.Instructions.GetHashCode();
        }
    } //InstructionsAttribute Class
}
