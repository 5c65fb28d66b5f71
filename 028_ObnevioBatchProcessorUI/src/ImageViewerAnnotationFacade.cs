using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Interop.BPINTERFACES10Lib;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Shows annotations over the page of an <see cref="ImageControl"/>: a bitmap annotation as its
    /// image, any other boxed annotation as its outline. The annotations live only in the viewer.
    /// </summary>
    public class ImageViewerAnnotationFacade
    {
        private ImageControl control;
        private readonly List<Annotation> annotations = new List<Annotation>();

        /// <summary>
        /// Unhooks the previous control so it stops drawing these annotations. Passing null
        /// detaches without attaching.
        /// </summary>
        public void InitializeControl(ImageControl control)
        {
            if (this.control != null)
                this.control.Paint -= HandleControl_Paint;
            this.control = control;
            if (control != null)
                control.Paint += HandleControl_Paint;
        }

        /// <summary>
        /// Shows the annotation, or shows it again after it changed.
        /// </summary>
        public void SynchronizeAnnotation(Annotation annotation)
        {
            // An annotation already in the list is not added again; the call only repaints.
            if (!annotations.Contains(annotation))
                annotations.Add(annotation);
            if (control != null)
                control.Invalidate();
        }

        public void RemoveAllAnnotations()
        {
            annotations.Clear();
            if (control != null)
                control.Invalidate();
        }

        private void HandleControl_Paint(object sender, PaintEventArgs e)
        {
            foreach (Annotation annotation in annotations)
            {
                TextboxAnnotation box = annotation as TextboxAnnotation;
                // Only annotations that are TextboxAnnotation have a box to draw. Others are
                // skipped, as are hidden ones.
                if (box == null || !annotation.IsVisible)
                    continue;
                Rectangle r = box.Rectangle;
                // Zoom is a percentage and integer division truncates. For example, r.X 200 at
                // zoom 50 gives 100, plus the scroll offset, which is negative when scrolled.
                Rectangle target = new Rectangle(control.AutoScrollPosition.X + r.X * control.Zoom / 100,
                    control.AutoScrollPosition.Y + r.Y * control.Zoom / 100, r.Width * control.Zoom / 100, r.Height * control.Zoom / 100);
                BitmapAnnotation bitmap = annotation as BitmapAnnotation;
                Image image = bitmap == null ? null : GetImage(bitmap);
                if (image == null)
                {
                    e.Graphics.DrawRectangle(Pens.Blue, target);
                    continue;
                }
                // GetImage builds a new bitmap on every paint, and it is disposed here.
                using (image)
                {
                    // The target box is not swapped for 90 or 270 degrees, so the rotated image is
                    // scaled into the box as given.
                    if (bitmap.Rotation == BPRotation.BPRotate90)
                        image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    else if (bitmap.Rotation == BPRotation.BPRotate180)
                        image.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    else if (bitmap.Rotation == BPRotation.BPRotate270)
                        image.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    e.Graphics.DrawImage(image, target);
                }
            }
        }

        /// <summary>
        /// The annotation's data is a bitmap without its 14-byte file header; the header is put back
        /// in front to read it.
        /// </summary>
        private static Image GetImage(BitmapAnnotation annotation)
        {
            byte[] data = annotation.Data;
            // Fields are read up to offset 36. A header shorter than 40 bytes cannot supply them,
            // so it is treated as no image.
            if (data == null || data.Length < 40)
                return null;
            int headerSize = BitConverter.ToInt32(data, 0);
            int bitCount = BitConverter.ToInt16(data, 14);
            int compression = BitConverter.ToInt32(data, 16);
            int colorsUsed = BitConverter.ToInt32(data, 32);
            // With colorsUsed 0, an 8-bit image has 256 entries of 4 bytes, 1024 bytes in all.
            // Above 8 bits there is no palette.
            int paletteSize = (colorsUsed != 0 ? colorsUsed : (bitCount <= 8 ? 1 << bitCount : 0)) * 4;
            // Compression 3 with a 40-byte header puts three 4-byte colour masks after the header.
            int masksSize = (compression == 3 && headerSize == 40) ? 12 : 0;
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write((byte)'B');
                writer.Write((byte)'M');
                writer.Write(14 + data.Length);
                writer.Write(0);
                // Offset to the pixels. For an 8-bit image with a 40-byte header this is 14 + 40 +
                // 0 + 1024 = 1078.
                writer.Write(14 + headerSize + masksSize + paletteSize);
                writer.Write(data);
                writer.Flush();
                stream.Position = 0;
                try
                {
                    // GDI+ needs the stream of an image read from a stream to stay open. Copying
                    // into a new Bitmap lets the stream be disposed on return.
                    using (Image read = Image.FromStream(stream))
                        return new Bitmap(read);
                }
                catch (ArgumentException)
                {
                    // Data GDI+ cannot read yields null, and the annotation is then drawn as its
                    // outline.
                    return null;
                }
            }
        }
    }
}
