/*
 * Overrides image rotation. Rotation is refused while the designer shows a sample image marked as
 * tested. When the thumbnail viewer has focus and the command did not come from a menu, each
 * selected page's image file is rotated directly through one reusable ImageControl, and the viewer
 * and current page are refreshed. Every other case falls back to the base rotation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.UI;
using Obnevio.UI;
using Obnevio.Project;
using Obnevio.Project.Design;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Specialized image commands handler for Quick Fields
    /// </summary>
    public class QFImageCommands : ImageCommands
	{
        /// <summary>
        /// Created on the first thumbnail rotation and reused afterwards; it holds a page's file
        /// name only while that page is being rotated.
        /// </summary>
        ImageControl thumbnailRotator;

		/// <summary>
		/// <para>Constructor.</para>
		/// </summary>
		/// <param name="rtl">Set true if form uses Arabic or Hebrew locale.</param>
        public QFImageCommands (RightToLeft rtl) : 
			base (rtl, true)
		{
		}

		/// <summary>
		/// Returns false when the current designer's sample image is a SampleImage marked as
		/// tested; a null designer, a null image or another image type defers to the base check.
		/// </summary>
		protected override bool CanRotateCurrentImage (CommandUpdateArgs e)
		{
			BPItemDesigner designer = BPManager.Instance.CurrentItemDesigner;
			if (designer != null)
			{
				if (designer.CurrentSampleImage != null)
				{
					Obnevio.BatchProcessor.ComponentModel.SampleImage sample = designer.CurrentSampleImage as Obnevio.BatchProcessor.ComponentModel.SampleImage;
					if (sample != null)
					{
						if (sample.IsTestedSample)
						{
							return false;
						}
					}
				}
			}

			return base.CanRotateCurrentImage (e);
		}

        protected override void RotateClicked (object sender, CommandClickedArgs args)
        {
            if (BPManager.Instance.ThumbnailViewer != null &&
                ((IBackendItem)BPManager.Instance.ThumbnailViewer).Control.Focused &&
                args.EventContext.Source != CommandSource.Menu)
            {
                try
                {
                    // Lazy creation keeps one control alive between clicks instead of building one
                    // per rotation.
                    if (thumbnailRotator == null)
                    {
                        thumbnailRotator = new ImageControl ();
                    }

                    // An ID other than the three below leaves rotation at None, and that value is
                    // passed to RotateImage unchanged.
                    ImageRotation rotation = ImageRotation.None;

                    switch (args.Command.ID)
                    {
                        case "Image.Rotate90":
                            rotation = ImageRotation.Rotate90;
                            break;

                        case "Image.Rotate180":
                            rotation = ImageRotation.Rotate180;
                            break;

                        case "Image.Rotate270":
                            rotation = ImageRotation.Rotate270;
                            break;
                    }

                    bool refresh_current_page = false;

                    // The selection is copied into a new list so the loop walks a snapshot;
                    // changes to SelectedPages during the loop do not change which pages are
                    // rotated.
                    foreach (Obnevio.BatchProcessor.ComponentModel.Page page in new List<Obnevio.BatchProcessor.ComponentModel.Page> (BPManager.Instance.SelectedPages))
                    {
                        thumbnailRotator.Filename = page.ImageFile;

                        thumbnailRotator.RotateImage (rotation);
                        // Clearing the file name detaches the control from this page before the
                        // next page is loaded.
                        thumbnailRotator.Filename = null;
                        // The |= keeps the flag set once any rotated page is the current page, so
                        // the designer refreshes that page only once, after the loop.
                        refresh_current_page |= (page == BPManager.Instance.CurrentPage);

                        if (BPManager.Instance.ThumbnailViewer != null)
                        {
                            BPManager.Instance.ThumbnailViewer.UpdatePage (page);
                        }
                    }

                    if (refresh_current_page)
                    {
                        QFItemDesigner.RefreshCurrentPage ();
                    }
                }
                catch (Exception ex)
                {
                    // An exception stops the loop: pages rotated earlier stay rotated, later pages
                    // are left untouched, and the error is shown to the user.
                    BaseProject.ShowErrorMessage (ex);
                }
            }
            else
            {
                base.RotateClicked (sender, args);
            }
        }
	}
}
