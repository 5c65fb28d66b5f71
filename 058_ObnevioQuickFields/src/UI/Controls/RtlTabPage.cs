using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// A tab page that takes part in the right-to-left conversion of the forms it sits on.
    /// </summary>
    public class RtlTabPage : TabPage, ICustomRtl
    {
        public RtlTabPage()
        {
        }

        public RtlTabPage(string text) : base(text)
        {
        }
    }
}
