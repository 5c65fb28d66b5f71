using System.Drawing;
using Interop.BPINTERFACES10Lib;
using Obnevio.Project;
using Obnevio.Project.Design;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Base designer for processes whose items carry zones on a sample image; it keeps full-page
    /// zones sized to the current image and routes copy and paste to the zone commands while the
    /// image viewer has focus.
    /// </summary>
    public class RegionProcessDesignerBase : ProcessDesigner
    {
        /// <summary>
        /// Zones in full-page units are recomputed against the new image, and the annotation
        /// manager is refreshed once, only if at least one zone changed.
        /// </summary>
        protected override void OnSetCurrentSampleImage()
        {
            IZoneItem zoneItem = Item as IZoneItem;
            if (zoneItem != null)
            {
                bool changeMade = false;
                foreach (Zone zone in zoneItem.Zones)
                {
                    // if the unit has changed to the entire page before the
                    // region is updated by the designer, we need to update the
                    // region so that it matches the entire page
                    if (zone.UnitType == Interop.BPINTERFACES10Lib.ZoneExUnitEnum.bpZoneExUnitPercent)
                    {
                        zone.UpdateAbsoluteRectangle();
                        changeMade = true;
                    }
                }
                if (changeMade)
                    BPManager.Instance.AnnotationManager.Update(zoneItem.Zones);
            }
        }

        /// <summary>
        /// Clamps a rectangle to the image bounds; a zero image dimension skips clamping on that
        /// axis. Example: on a 1000x800 image, X=900 Width=300 becomes Width=100, and X=1200
        /// becomes X=1000 Width=0.
        /// </summary>
        public Rectangle ValidateRegion(RectangleWithUnit rect)
        {
            Rectangle validatedRectangle = rect.Rectangle;
            if (CurrentSampleImage != null)
            {
                Size imageSize;
                // Full-page units are measured against a fixed 10000x10000 extent instead of the
                // image's pixel size.
                if (rect.Unit == Interop.BPINTERFACES10Lib.ZoneExUnitEnum.bpZoneExUnitPercent)
                    imageSize = new Size(10000, 10000);
                else
                    imageSize = CurrentSampleImage.Size;
                // Origin checks run before the far-edge checks so that the far-edge widths are
                // computed from an already clamped origin.
                if (validatedRectangle.Left > imageSize.Width && imageSize.Width > 0)
                {
                    validatedRectangle.X = imageSize.Width;
                    validatedRectangle.Width = 0;
                }
                if (validatedRectangle.Top > imageSize.Height && imageSize.Height > 0)
                {
                    validatedRectangle.Y = imageSize.Height;
                    validatedRectangle.Height = 0;
                }
                // Width is recomputed from the left edge, so the right edge lands exactly on the
                // image width.
                if (validatedRectangle.Right > imageSize.Width && imageSize.Width > 0)
                    validatedRectangle.Width = (imageSize.Width - validatedRectangle.Left);
                if (validatedRectangle.Bottom > imageSize.Height && imageSize.Height > 0)
                    validatedRectangle.Height = (imageSize.Height - validatedRectangle.Top);
            }
            return validatedRectangle;
        }

        /// <summary>
        /// While the image viewer has focus, an enabled Edit.CopyZone command makes copy available;
        /// otherwise the base rule decides.
        /// </summary>
        public override bool CanCopy()
        {
            // if the image viewer is currently viewing this modifier's image, and the image viewer has the focus
            // then we want to call CopyZone instead since there is a zone selected in the image viewer
            IImageViewerEx imageViewer = BPManager.Instance.ItemViewer.GetPanelService<IImageViewerEx>();
            if (imageViewer != null && imageViewer.ContainsFocus)
            {
                // check CopyZone, if it's available, we can copy                 
                Command copyZone = BPManager.CommandManager["Edit.CopyZone"];
                // The command state is refreshed first so that Enabled reflects the current zone
                // selection.
                copyZone.RequestUpdate(this, null, CommandSource.Unknown);
                if (copyZone.Enabled)
                    return true;
                else
                    return base.CanCopy();
            }
            return base.CanCopy();
        }

        /// <summary>
        /// Copies the selected zone through Edit.CopyZone when the viewer has focus and the command
        /// is enabled, and otherwise copies the item itself.
        /// </summary>
        protected override void OnCopyItem()
        {
            // if the image viewer is currently viewing this modifier's image, and the image viewer has the focus
            // then we want to call CopyZone instead since there is a zone selected in the image viewer
            IImageViewerEx imageViewer = BPManager.Instance.ItemViewer.GetPanelService<IImageViewerEx>();
            if (imageViewer != null && imageViewer.ContainsFocus)
            {
                // if copy zone is available, we can copy
                Command copyZone = BPManager.CommandManager["Edit.CopyZone"];
                copyZone.RequestUpdate(this, null, CommandSource.Unknown);
                if (copyZone.Enabled)
                    copyZone.Click(this, Item, CommandSource.Unknown);
                else
                    base.OnCopyItem();
            }
            else
                base.OnCopyItem();
        }

        /// <summary>
        /// Mirrors CanCopy for paste, using Edit.PasteZone.
        /// </summary>
        protected override bool CanPasteItem(SessionItemType sessionItemType, ISessionItem clipboardItem)
        {
            // if the image viewer is currently viewing this modifier's image, and the image viewer has the focus
            // then we want to call PasteZone instead since we are pasting a zone in the image viewer
            IImageViewerEx imageViewer = BPManager.Instance.ItemViewer.GetPanelService<IImageViewerEx>();
            if (imageViewer != null && imageViewer.ContainsFocus)
            {
                // if paste zone is available, we can paste                 
                Command pasteZone = BPManager.CommandManager["Edit.PasteZone"];
                pasteZone.RequestUpdate(this, null, CommandSource.Unknown);
                if (pasteZone.Enabled)
                    return true;
                else
                    return base.CanPasteItem(sessionItemType, clipboardItem);
            }
            return base.CanPasteItem(sessionItemType, clipboardItem);
        }

        /// <summary>
        /// Pastes through Edit.PasteZone when the viewer has focus and the command is enabled, and
        /// otherwise falls back to the item paste.
        /// </summary>
        protected override void OnPasteItem()
        {
            // if the image viewer is currently viewing this modifier's image, and the image viewer has the focus
            // then we want to call PasteZone instead since we are pasting a zone in the image viewer
            IImageViewerEx imageViewer = BPManager.Instance.ItemViewer.GetPanelService<IImageViewerEx>();
            if (imageViewer != null && imageViewer.ContainsFocus)
            {
                // if paste zone is available, we can paste                 
                Command pasteZone = BPManager.CommandManager["Edit.PasteZone"];
                pasteZone.RequestUpdate(this, null, CommandSource.Unknown);
                if (pasteZone.Enabled)
                    pasteZone.Click(this, Item, CommandSource.Unknown);
                else
                    base.OnPasteItem(); 
            }
            else
                base.OnPasteItem();
        }
    }
}
