using System.ComponentModel;

namespace Obnevio.UI
{
    /// <summary>
    /// A combo box that shows an instruction text while nothing is chosen.
    /// </summary>
    public class ComboBoxWithInstructions : ComboBoxEx
    {
        [Localizable(true)]
        [DefaultValue(null)]
        public string Instructions
        {
            get { return InstructionText; }
            set { InstructionText = value; }
        }
    }
}
