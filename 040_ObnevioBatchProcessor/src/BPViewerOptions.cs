using System.Collections.Generic;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.UI.Viewer;

namespace Obnevio.BatchProcessor
{
	/// <summary>
	/// <see cref="ViewerOptions"/> for BPViewer.
	/// </summary>
	public class BPViewerOptions : ViewerOptions
	{
        /// <summary>
        /// Created on first access to CustomOptions; HasCustomOptions reads the field directly so
        /// that checking never allocates.
        /// </summary>
        private Dictionary<string, object> customOptions;

		/// <summary>
		/// Constructs a new <see cref="BPViewerOptions"/>.
		/// </summary>
		public BPViewerOptions() : base(BPManager.Instance.ItemViewer)
		{
		}

		/// <summary>
		/// Gets or sets the display options for images.
		/// </summary>
		public ImageViewerDisplayOptions ImageOptions
		{
			get
			{
				return imageDisplayOptions;
			}
			set
			{
				imageDisplayOptions = value;
			}
		}


        /// <summary>
        /// Get the custom options.
        /// </summary>
        /// <remarks>
        /// If any of the panels require any special options those parameters can be stored in a key value pair into CustomOptions.
        /// </remarks>
        public Dictionary<string, object> CustomOptions
        {
            get
            {
                if (customOptions == null)
                {
                    customOptions = new Dictionary<string, object>();
                }
                return customOptions;
            }
        }

        /// <summary>
        /// Gets whether this option has any custom options.
        /// </summary>
        public bool HasCustomOptions
        {
            get
            {
                return customOptions != null && customOptions.Count > 0;
            }
        }

		private ImageViewerDisplayOptions imageDisplayOptions = new ImageViewerDisplayOptions();

		/// <summary>
		/// Creates a <see cref="ViewerOptions"/> class for the specified item.
		/// </summary>
		public static BPViewerOptions CreateItemOptions(ISessionItem item)
		{
			BPViewerOptions options = new BPViewerOptions();

			// The live designer is reused for the current item so its state is kept; any other
			// item gets a freshly created designer.
			if (BPManager.Instance.CurrentItem != item)
			{
				BPItemDesigner.CreateItemDesigner(item).InitializeViewerOptions(options);
			}
			else
			{
				BPManager.Instance.CurrentItemDesigner.InitializeViewerOptions(options);
			}

			IImageViewerEx image = BPManager.Instance.ItemViewer.GetPanelService<IImageViewerEx>();

			if (image != null)
			{
				// The image panel's current display options replace the default, so a new view
				// keeps the current zoom and display state.
				options.imageDisplayOptions = image.CurrentOptions;
			}

			return options;
		}
	}
}
