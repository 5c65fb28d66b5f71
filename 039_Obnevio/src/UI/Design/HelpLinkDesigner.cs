using System.Collections;
using System.Windows.Forms.Design;

namespace Obnevio.UI.Design
{
    /// <summary>
    /// Designer of the help link: it sizes itself to its text and image, so only its location
    /// is set in the designer.
    /// </summary>
    public class HelpLinkDesigner : ControlDesigner
    {
        public override SelectionRules SelectionRules
        {
            get { return SelectionRules.Moveable | SelectionRules.Visible; }
        }

        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            properties.Remove("AutoSize");
        }
    }
}
