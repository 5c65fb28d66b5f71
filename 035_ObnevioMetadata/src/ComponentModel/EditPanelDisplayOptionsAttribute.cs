/*
 * Attribute that carries panel display options; assigning BorderStyle also sets UseBorderStyle, so
 * readers can tell an explicitly chosen border from the default value.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Obnevio.Metadata.ComponentModel
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property)]
    public class EditPanelDisplayOptionsAttribute : Attribute
    {
        private BorderStyle borderStyle;

        public bool UseBorderStyle { get; private set; }

        public bool Scrollable { get; set; }

        public BorderStyle BorderStyle
        {
            [DebuggerStepThrough]
            get { return borderStyle; }
            [DebuggerStepThrough]
            set
            {
                borderStyle = value;
                // Only this setter can turn the flag on, and nothing turns it off again.
                UseBorderStyle = true;
            }
        }
    }
}
