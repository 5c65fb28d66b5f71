/*
 * Adds Quick Fields behavior to the batch processor's item designer. Static helpers redisplay the
 * current sample image or page with a refresh flag set, and a rename override marks sessions as no
 * longer using their default name.
 */
namespace Obnevio.QuickFields
{
	using Obnevio.BatchProcessor;
	using Obnevio.BatchProcessor.ComponentModel.Design;
	using System.Windows.Forms;
	using Obnevio.QuickFields.ComponentModel;
	using Obnevio.UI;
	using System.ComponentModel.Design;
	using Obnevio.UI.Viewer;

	public class QFItemDesigner : Obnevio.BatchProcessor.BPItemDesigner
	{
		public static BPViewerOptions CreateItemViewerOptions(ISessionItem item)
		{
			return BPViewerOptions.CreateItemOptions(item);
		}

		/// <summary>
		/// Does nothing unless there is a current designer with a sample image; builds options for
		/// that image and shows it again with RefreshDisplay set.
		/// </summary>
		public static void RefreshCurrentSampleImage()
		{
			if (BPManager.Instance.CurrentItemDesigner != null && BPManager.Instance.CurrentItemDesigner.CurrentSampleImage != null)
			{
				BPViewerOptions options = (BPViewerOptions)QFItemDesigner.CreateItemViewerOptions(BPManager.Instance.CurrentItemDesigner.CurrentSampleImage);
				options.ImageOptions.RefreshDisplay = true;
				BPManager.Instance.CurrentItemDesigner.ViewSampleImage(BPManager.Instance.CurrentItemDesigner.CurrentSampleImage, options);
			}
		}

		/// <summary>
		/// Needs both a current page and an item viewer before showing the page again with
		/// RefreshDisplay set.
		/// </summary>
		public static void RefreshCurrentPage()
		{
			if (BPManager.Instance.CurrentPage != null && BPManager.Instance.ItemViewer != null)
			{
				BPViewerOptions options = (BPViewerOptions)QFItemDesigner.CreateItemViewerOptions(BPManager.Instance.CurrentPage);
				options.ImageOptions.RefreshDisplay = true;
				BPManager.Instance.ItemViewer.ViewItem(BPManager.Instance.CurrentPage, options);
			}
		}

		/// <summary>
		/// For sessions, the default-name flag is cleared before the base rename runs.
		/// </summary>
		protected override void OnRenameTreeNode(string newName)
		{
			if (this.Item is QFSession)
			{
				((QFSession)this.Item).UsingDefaultName = false;
			}
			base.OnRenameTreeNode(newName);
		}
	}
}
