using System;
using System.Diagnostics;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Use this attribute to associate each property with a particular metadata page.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class EditPanelMetadataPageAttribute : Attribute
    {
        private ObnevioMetadataPage page;

        public ObnevioMetadataPage Page
        {
            [DebuggerStepThrough]
            get { return this.page; }
        }

        [DebuggerStepThrough]
        public EditPanelMetadataPageAttribute(ObnevioMetadataPage page)
        {
            this.page = page;
        }
    }
}
