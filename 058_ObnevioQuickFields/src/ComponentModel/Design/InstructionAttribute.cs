using System;
using System.Diagnostics;
using System.Drawing;
namespace Obnevio.QuickFields.ComponentModel.Design
{
    /// <summary>
    /// Define an attribute that annotates the export that provides the Instructions view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class InstructionAttribute : Attribute
    {
        private string instruction;
        private string instructionCommandId;

        /// <summary>
        /// Creates a new instance of the <see cref="InstructionAttribute"/> class using the
        /// specified instruction.
        /// </summary>
        /// <param name="instruction">The instruction text.</param>
        public InstructionAttribute(string instruction)
            : this(instruction, string.Empty, null)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="InstructionAttribute"/> class using the
        /// specified instruction and command identifier.
        /// </summary>
        /// <param name="instruction">The instruction text.</param>
        /// <param name="commandId">The command id to execute for the given instruction.</param>
        public InstructionAttribute(string instruction, string commandId)
            : this(instruction, commandId, null)
        {
        }

        /// <summary>
        /// A resource id of null or empty means there is no image, so Image and LargeImage return
        /// null.
        /// </summary>
        private string resourceId = string.Empty;

        /// <summary>
        ///  Creates a new instance of the <see cref="InstructionAttribute"/> class using the
        /// specified instruction, command identifier, and resource identifier.
        /// </summary>
        /// <param name="instruction">The instruction text.</param>
        /// <param name="commandId">The command id to execute for the given instruction.</param>
        /// <param name="resourceId">The resource identifier of the image</param>
        public InstructionAttribute(string instruction, string commandId, string resourceId)
        {
            this.instruction = instruction;
            this.instructionCommandId = commandId;
            this.resourceId = resourceId;
        }

        /// <summary>
        /// Gets the instruction associated with the attribute.
        /// </summary>
        public virtual string Instruction
        {
            [DebuggerStepThrough]
            get { return this.instruction; }
        }

        /// <summary>
        /// Gets the command associated with the instruction.
        /// </summary>
        public virtual string CommandId
        {
            [DebuggerStepThrough]
            get { return this.instructionCommandId; }
        }

        /// <summary>
        /// Gets the image associated with the attribute (size: 16,16).
        /// </summary>
        public Image Image
        {
            get { return this.GetImage(new Size(16, 16)); }
        }

        /// <summary>
        /// Gets the large image associated with the attribute (size: 32,32).
        /// </summary>
        public Image LargeImage
        {
            get { return this.GetImage(new Size(32, 32)); }
        }

        /// <summary>
        /// Gets the resource identifier for the object to obtain via
        /// <see cref="InstructionAttribute.GetObject">GetObject</see>.
        /// </summary>
        protected string ResourceId
        {
            get { return this.resourceId; }
        }

        /// <summary>
        /// Gets the object to convert to an image. By default, the method retrieves the
        /// object specified by the <see cref="ResourceId">resource id</see>.
        /// </summary>
        /// <returns>The object to convert to an image.</returns>
        protected virtual object GetObject()
        {
            // Derived classes can override this to supply the image object from somewhere other
            // than SR.
            return SR.GetObject(this.ResourceId);
        }

        private object GetObjectInternal()
        {
            if (string.IsNullOrEmpty(this.ResourceId))
            {
                return null;
            }

            return this.GetObject();
        }

        private Image GetImage(Size size)
        {
            object obj = this.GetObjectInternal();
            if (obj == null)
            {
                return null;
            }

            Icon icon = obj as Icon;
            if (icon != null)
            {
                // The icon is recreated at the requested size and converted to a bitmap; the
                // temporary icon is disposed, but the returned bitmap is not.
                using (Icon cached = new Icon(icon, size))
                {
                    return cached.ToBitmap();
                }
            }

            Image image = obj as Image;
            if (image != null)
            {
                // An image of the wrong size is copied into a new scaled bitmap. An image of the
                // right size is returned as the shared resource object itself.
                if (image.Size != size)
                {
                    return new Bitmap(image, size);
                }

                return image;
            }

            return null;
        }
    }
}
