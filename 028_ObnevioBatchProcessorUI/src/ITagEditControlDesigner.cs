using System;
using System.ComponentModel;

using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Set up for a tag edit control and chooses which tags it lists.
    /// </summary>
    public interface ITagEditControlDesigner
    {
        /// <summary>
        /// Binds the designer to the control and its context before the control is used.
        /// </summary>
        void InitializeDesigner(System.Windows.Forms.Control control, ITypeDescriptorContext context, IServiceProvider provider);

        /// <summary>
        /// Gets a value indicating whether the specified tag should be visible in the dropdown list of the tagname combo box.
        /// </summary>
        bool IsTagVisible(TagProperties tagValue);
    }
}
