using System;

using Obnevio.Project;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.UI;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.Project.Script;
using Obnevio.Project.Script.UI;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Represents the navigation toolbar of the page viewer.
    /// </summary>
    [Sortable(60)]
    class QFNavigationToolbar : DisplayLowerToolbar
    {
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public QFNavigationToolbar()
            : base(true)
        {

        }

        /// <summary>
        /// Adds extension buttons to the toolbar.
        /// </summary>
        /// <param name="provider">Provider that can be used to find services for the toolbar.</param>
        protected virtual void AddExtensionButtons(IServiceProvider provider)
        {
        }
    }
}
