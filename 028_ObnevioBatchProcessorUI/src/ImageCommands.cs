using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Obnevio.BatchProcessor.Viewers;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Creates the commands of the image shown in the item viewer (Image.Rotate90/180/270) and
    /// registers them with the command manager; Dispose removes them.
    /// </summary>
    public class ImageCommands : IDisposable
    {
        private readonly List<Command> commands = new List<Command>();
        private readonly bool rtl;
        private readonly bool allowRotation;

        /// <param name="rightToLeft">Whether the form is laid out right to left.</param>
        /// <param name="allowRotation">Whether the rotate commands are created.</param>
        public ImageCommands(RightToLeft rightToLeft, bool allowRotation)
        {
            this.rtl = (rightToLeft == RightToLeft.Yes);
            this.allowRotation = allowRotation;
        }

        /// <summary>
        /// Creates and registers the image commands.
        /// </summary>
        public virtual void Create()
        {
            if (allowRotation)
            {
                CreateRotateCommand("Image.Rotate90", Resources.Command_ImageRotate90, Resources.Command_ImageRotate90Desc);
                CreateRotateCommand("Image.Rotate180", Resources.Command_ImageRotate180, Resources.Command_ImageRotate180Desc);
                CreateRotateCommand("Image.Rotate270", Resources.Command_ImageRotate270, Resources.Command_ImageRotate270Desc);
            }
        }

        protected virtual void CreateRotateCommand(string id, string displayName, string description)
        {
            Command cmd = new Command();
            cmd.ID = id;
            cmd.DisplayName = displayName;
            cmd.Text = displayName;
            cmd.Description = description;
            cmd.Clicked += RotateClicked;
            cmd.Update += (sender, args) => args.Enabled = CanRotateCurrentImage(args);
            AddCommand(cmd);
        }

        protected void AddCommand(Command command)
        {
            commands.Add(command);
            BaseProject.CommandManager.Add(command);
        }

        /// <summary>
        /// The image viewer panel of the item viewer, or null.
        /// </summary>
        protected static IImageViewerEx CurrentImageViewer
        {
            get { return (BPManager.Instance.ItemViewer == null) ? null : BPManager.Instance.ItemViewer.GetPanelService<IImageViewerEx>(); }
        }

        /// <summary>
        /// An image can be rotated when the viewer shows an image file that exists and may be written.
        /// </summary>
        protected virtual bool CanRotateCurrentImage(CommandUpdateArgs e)
        {
            IImageViewerEx viewer = CurrentImageViewer;
            return allowRotation && viewer != null && !String.IsNullOrEmpty(viewer.ImageFile)
                && File.Exists(viewer.ImageFile) && (File.GetAttributes(viewer.ImageFile) & FileAttributes.ReadOnly) == 0;
        }

        /// <summary>
        /// Rotates the image file shown in the viewer by the command's angle, then shows it again
        /// and updates the current page's thumbnail.
        /// </summary>
        protected virtual void RotateClicked(object sender, CommandClickedArgs args)
        {
            try
            {
                IImageViewerEx viewer = CurrentImageViewer;
                if (viewer == null || String.IsNullOrEmpty(viewer.ImageFile))
                    return;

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

                ImageViewer imageViewer = viewer as ImageViewer;
                if (imageViewer != null)
                {
                    imageViewer.ImageControl.RotateImage(rotation);
                }
                else
                {
                    using (ImageControl rotator = new ImageControl())
                    {
                        rotator.Filename = viewer.ImageFile;
                        rotator.RotateImage(rotation);
                        rotator.Filename = null;
                    }
                    ImageViewerDisplayOptions options = new ImageViewerDisplayOptions(viewer);
                    options.RefreshDisplay = true;
                    viewer.ViewImage(viewer.ImageFile, options);
                }

                if (BPManager.Instance.CurrentPage != null && BPManager.Instance.ThumbnailViewer != null)
                {
                    BPManager.Instance.ThumbnailViewer.UpdatePage(BPManager.Instance.CurrentPage);
                }
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            foreach (Command cmd in commands)
            {
                if (BaseProject.CommandManager.Contains(cmd))
                {
                    BaseProject.CommandManager.Remove(cmd);
                }
            }
        }
    }
}
