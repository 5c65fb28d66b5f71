using System;

using Obnevio.Project;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.UI;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.Project.Script;
using Obnevio.Project.Script.UI;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Represents the toolbar located at the top of the page viewer.
    /// </summary>
    [Sortable(70)]
    class QuickFieldsUpperToolbar : DisplayUpperToolbar
    {
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public QuickFieldsUpperToolbar()
            : base()
        {

        }

        /// <summary>
        /// Constructs the toolbar according to state in BPManager.
        /// </summary>
        protected override void ConstructToolbar()
        {
            // The base items are built first, so the master-form items are appended after them.
            base.ConstructToolbar();
            AddMasterFormItems();
        }

        /// <summary>
        /// Method called when the application initializes.
        /// </summary>
        /// <param name="provider">Provider that can be used to find services for the upper toolbar.</param>
        protected override void OnInitialize(IServiceProvider provider)
        {
            base.OnInitialize(provider);
            AddExtensionButtons(provider);
        }
        
        /// <summary>
        /// Adds extension buttons when the application initializes.
        /// </summary>
        /// <param name="provider">Provider that can be used to find services for the upper toolbar.</param>
        protected virtual void AddExtensionButtons(IServiceProvider provider)
        {
        }
        
        /// <summary>
        /// Adds tools for the master form.
        /// </summary>
        protected virtual void AddMasterFormItems()
        {
            // The separator is named, which lets other code find the sample images section by that
            // name.
            Items.AddSeparator("SampleImagesSeparator");
            Items.Add(toolbarButton.CreateToolbarItem());
            Items.AddSeparator();

            // The flip and rotate commands are added hidden, so they are registered on the toolbar
            // without being shown.
            int itemPosition = Items.Add("View.FlipPanels");
            Items[itemPosition].Visible = false;

            itemPosition = Items.Add("View.RotatePanels");
            Items[itemPosition].Visible = false;
        }

        /// <summary>
        /// Contains the sample images on/off toolbar button.
        /// </summary>
        SampleImagesToolbarButton toolbarButton = new SampleImagesToolbarButton();
    }
}
