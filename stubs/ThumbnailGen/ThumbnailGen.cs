// Stand-in for ThumbnailGen.exe, the native helper that ThumbnailsDisplay (Obnevio.BatchProcessor.UI) starts to make a page
// thumbnail: ThumbnailGen "<image>" "<out.bmp>" <width> <height> 0. It scales the image to fit the
// size, keeping its proportions, centres it on white and writes a BMP; exit code 0 on success.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;

static class ThumbnailGen
{
    static int Main(string[] args)
    {
        if (args.Length < 4)
            return -1;
        try
        {
            int width = int.Parse(args[2], CultureInfo.InvariantCulture);
            int height = int.Parse(args[3], CultureInfo.InvariantCulture);
            using (Image image = Image.FromFile(args[0]))
            using (Bitmap thumbnail = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(thumbnail))
            {
                double scale = Math.Min((double)width / image.Width, (double)height / image.Height);
                int w = Math.Max(1, (int)(image.Width * scale)), h = Math.Max(1, (int)(image.Height * scale));
                g.Clear(Color.White);
                g.DrawImage(image, (width - w) / 2, (height - h) / 2, w, h);
                thumbnail.Save(args[1], ImageFormat.Bmp);
            }
            return 0;
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e.Message);
            return -2;
        }
    }
}
