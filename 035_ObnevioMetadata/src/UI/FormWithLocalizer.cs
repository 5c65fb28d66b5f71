using System.Windows.Forms;

namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// Automatically handling the RightToLeft Properties.
    /// </summary>
    public class FormWithLocalizer: Form
    {
        /// <summary>
        /// Constructs the BaseForm, automatically set the layout according to RTL property of languages.
        /// </summary>
        public FormWithLocalizer()
        {
            // The current culture is read once, at construction. Changing the culture later does
            // not re-mirror an existing form.
            if(System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft)
            {
                RightToLeft = RightToLeft.Yes;
                // RightToLeftLayout mirrors the form only together with RightToLeft.Yes, so both
                // are set.
                RightToLeftLayout = true;
            }
        }
    }
}
