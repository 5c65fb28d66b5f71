using System;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// The EditPanelExtenderAttribute is used to inform the design service how to load the 
    /// EditPanel to run at design time for a given control.
    /// </summary>
    public class EditPanelExtenderAttribute : Attribute
    {
        /// <summary>
        /// Carries no data, so only its presence on a control matters.
        /// </summary>
        public EditPanelExtenderAttribute()
        {
        }
    }
}
