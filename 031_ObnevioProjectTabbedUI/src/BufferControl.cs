using System.Windows.Forms;

namespace Obnevio.Project.TabbedUI
{
    /// <summary>
    /// A UserControl used as a base control.
    /// </summary>
    public class BufferControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BufferControl"/> class.
        /// </summary>
        public BufferControl()
            : base()
        {
        }
    }
}
