/*
 * Designer for one sample image. It shows the image when selected and keeps at least one sample
 * image in its list; when deleting, it moves the selection and the default to a neighbouring
 * image.
 */
using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    public class SampleImageDesigner : BPTypedItemDesigner<SampleImage>
    {
        protected override bool CanPasteItem(SessionItemType sessionItemType, ISessionItem clipboardItem)
        {
            if (sessionItemType != SessionItemType.SampleImage)
            {
                return base.CanPasteItem(sessionItemType, clipboardItem);
            }

            return clipboardItem != null;
        }
        
        protected override bool CanDeleteItem()
        {
            // The last sample image in a SampleImages list cannot be deleted.
            SampleImages parent = Item.Parent as SampleImages;
            if (parent != null)
                return parent.Count != 1;

            return base.CanDeleteItem();
        }

        protected override bool OnDeleteItem()
        {
            SampleImage sampleImage = Item;
            SampleImages parent = sampleImage.Parent as SampleImages;
            int i = parent.IndexOf(sampleImage);
            if (i != -1)
            {
                // A selected image hands the selection to the one before it, or to the list itself
                // when it is first.
                if (sampleImage.IsSelected)
                {
                    if (i == 0)
                    {
                        BPManager.SelectItem(parent);
                    }
                    else
                    {
                        BPManager.SelectItem(parent[i - 1]);
                    }
                }

                // A deleted default passes its role to the next image when it is first, else to
                // the previous one; for example, deleting a default at index 2 makes index 1 the
                // default.
                if (sampleImage.IsDefault)
                {
                    if (i == 0 && parent.Count > 1)
                        parent.DefaultSampleImage = parent[1];
                    else
                        parent.DefaultSampleImage = parent[i - 1];
                    BPManager.UpdateItem(parent.DefaultSampleImage);
                }
                parent.Remove(sampleImage);
            }
            return false;
        }

        protected override void OnAfterSelected()
        {
            base.OnAfterSelected();

            if (BPManager.Instance.ImageViewer != null && Item != null)
                BPManager.Instance.ImageViewer.CurrentImageFile = Item.ImageFile;
        }
    }
}
