/*
 * Gathers static helpers for page images, stored files, text and annotations, and shares no state
 * beyond the constants and one compiled regex. The image helpers decode with LfiBitmapDecoder and
 * re-encode with LfiBitmapEncoder, writing any frame that IsServerCompatible rejects as TIFF. The
 * stream overloads put the caller's stream back at its original position, and the path overloads
 * open the file and hand the stream to them. Store paths are built by chaining calls:
 * GetPageStoreDirectory gives the folders, GetPageStorePath adds the file name, and
 * GetPagePartStorePath adds the extension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Media;
using Obnevio.Imaging;

using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// A static class of functions that implements commonly used utility functions.
    /// </summary>
    static class DSUtil
    {
        public const string LFPrefix = "LF";
        public const string LFNamespace = "http://obnevio.com/namespaces/cr/";
        public const string LFImportNamespace = "http://obnevio.com/namespaces/importengine";
        public const string LFImportPrefix = "LF";
        /// <summary>
        /// Used as the starting capacity of the memory stream that GetBlankTiffImage writes into;
        /// the stream can still grow past it.
        /// </summary>
        public const int BUFFER_SIZE = 0x20000;

        //Regular expression to find if the volume name contains " (15)" etc.
        static readonly Regex reSingle = new Regex(@"\s\([1-9]\d*\)");

        /// <summary>
        /// Adds or increments a trailing " (n)" counter. For "Volume (15)", the last match " (15)"
        /// ends the string, Substring(2, 5 - 3) gives "15", and the result is "Volume (16)".
        /// "Volume", "A (3) b" and "X (0)" have no match at the end, so they become "Volume (2)",
        /// "A (3) b (2)" and "X (0) (2)".
        /// </summary>
        public static string GetNameSuggestion(string oldName)
        {
            if (oldName == null)
            {
                return null;
            }
            MatchCollection matches = reSingle.Matches(oldName);
            int last = matches.Count - 1;
            // Only a match that ends exactly at the end of the string counts, so a counter in the
            // middle of the name is left alone.
            if (matches.Count > 0 && matches[last].Index + matches[last].Length == oldName.Length)
            {
                // Drops the leading space and parenthesis and the closing parenthesis to keep only
                // the digits; a number too large for int makes int.Parse throw OverflowException.
                int id = int.Parse(matches[last].Value.Substring(2, matches[last].Value.Length - 3), CultureInfo.InvariantCulture);
                id++;
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "{0} ({1})",
                    oldName.Substring(0, oldName.Length - matches[last].Length),
                    id);
            }
            else
            {
                return oldName + " (2)";
            }
        }

        /// <summary>
        /// Reads size, resolution and bit depth from the first frame only, truncating each value to
        /// int. An empty image or an IOException yields a default PageAttributes, but other
        /// exceptions, such as a bad Uri from a relative path, still propagate.
        /// </summary>
        public static PageAttributes GetImageProperty(string srcPath)
        {
            try
            {
                LfiBitmapDecoder decoder = new LfiBitmapDecoder(new Uri(srcPath), BitmapCreateOptions.None);
                
                if (decoder.Frames.Count == 0)
                {
                    return new PageAttributes();
                }
                LfiBitmapFrame frame = decoder.Frames[0];
                return new PageAttributes
                {
                    ImageHeight = (int)frame.Height,
                    ImageWidth = (int)frame.Width,
                    ImageXResolution = (int)frame.DpiX,
                    ImageYResolution = (int)frame.DpiY,
                    ImageDepth = (int)frame.Format.BitsPerPixel
                };
            }
            catch (IOException)
            {
                return new PageAttributes();
            }
        }

        public static Stream GetBlankTiffImage()
        {
            // Builds a 1-bit indexed page with a black-and-white palette, then fills the whole
            // rectangle with white so every pixel is set.
            LfiWriteableBitmap raw = new LfiWriteableBitmap(2560, 3300, 300, 300, PixelFormats.Indexed1, BitmapPalettes.BlackAndWhite);
            raw.FillRectangle(new Int32Rect(0, 0, 2560, 3300), System.Windows.Media.Colors.White);
            Stream src = new MemoryStream(DSUtil.BUFFER_SIZE);
            LfiBitmapEncoder encoder = new LfiBitmapEncoder(LfiContainerFormat.TIFF);
            encoder.Append = false;
            LfiBitmapFrame frame = new LfiBitmapFrame(raw);
            // CCITT Group 4 compression keeps the all-white bilevel page small.
            frame.Codec = LfiBitmapCodec.TiffFax4;
            encoder.Frames.Add(frame);
            encoder.Save(src);
            // Rewinding lets the caller read the TIFF from its first byte; the caller owns and
            // must dispose the returned stream.
            src.Seek(0, SeekOrigin.Begin);
            return src;
        }

        static bool IsServerCompatible(LfiBitmapDecoder decoder, int index)
        {
            if (index < 0 || index > decoder.Frames.Count)
            {
                return false;
            }
            // A TIFF frame is accepted when it uses Fax4 or PdfRaw, or the plain Tiff codec at
            // more than 1 bit per pixel, so bilevel plain TIFF is rejected. JPEG and JPEG 2000 are
            // accepted whatever the frame, and every other container is rejected.
            switch (decoder.ContainerFormat)
            {
                case LfiContainerFormat.TIFF:
                    switch (decoder.Frames[index].Codec)
                    {
                        case LfiBitmapCodec.TiffFax4:
                        case LfiBitmapCodec.PdfRaw:
                            {
                                return true;
                            }
                        case LfiBitmapCodec.Tiff:
                            {
                                return decoder.Frames[index].Format.BitsPerPixel != 1;
                            }
                        default:
                            {
                                return false;
                            }
                    }

                case LfiContainerFormat.JPEG2000:
                case LfiContainerFormat.JPEG:
                    {
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Opens the file read-only and converts every frame; the FileStream is closed once the
        /// conversion returns or throws.
        /// </summary>
        public static void ConvertToServerCompatible(string srcPath, string destPath)
        {
            using (FileStream srcStream = new FileStream(srcPath, FileMode.Open, FileAccess.Read))
            {
                ConvertToServerCompatible(srcStream, destPath);
            }
        }

        public static void ConvertToServerCompatible(Stream imageStream, string destPath)
        {
            // The position is saved before rewinding so the finally block can restore it, even
            // when decoding or saving throws.
            long insPos = imageStream.Position;
            try
            {
                imageStream.Seek(0L, SeekOrigin.Begin);
                LfiBitmapDecoder decoder = new LfiBitmapDecoder(imageStream, BitmapCreateOptions.None);
                // With no frames nothing is written, so destPath may not exist after the call.
                if (decoder.Frames.Count == 0)
                {
                    return;
                }
                LfiBitmapEncoder encoder = null;
                for (int i = 0; i < decoder.Frames.Count; i++)
                {
                    // A rejected frame is re-tagged Fax4 if it is 1 bit per pixel and Tiff
                    // otherwise, which matches what IsServerCompatible accepts inside a TIFF.
                    if (!IsServerCompatible(decoder, i))
                    {
                        if (decoder.Frames[i].Format.BitsPerPixel == 1)
                        {
                            decoder.Frames[i].Codec = LfiBitmapCodec.TiffFax4;
                        }
                        else
                        {
                            decoder.Frames[i].Codec = LfiBitmapCodec.Tiff;
                        }
                        // The encoder is created once, by the first frame. A rejected first frame
                        // makes the output TIFF; an accepted one keeps the source container, and
                        // later frames are added to that encoder unchanged.
                        if (encoder == null)
                        {
                            encoder = new LfiBitmapEncoder(LfiContainerFormat.TIFF);
                        }
                    }
                    else if (encoder == null)
                    {
                        encoder = new LfiBitmapEncoder(decoder.ContainerFormat);
                    }
                    encoder.Frames.Add(decoder.Frames[i]);
                }
                encoder.Save(destPath);
            }
            finally
            {
                imageStream.Seek(insPos, SeekOrigin.Begin);
            }
        }

        public static void ConvertToServerCompatible(string srcPath, int page, string destPath)
        {
            using (FileStream imageStream = File.OpenRead(srcPath))
            {
                ConvertToServerCompatible(imageStream, page, destPath);
            }
        }

        /// <summary>
        /// Writes one zero-based page. A negative page is rejected before the stream is touched. An
        /// image with no frames returns without writing, even for a large page, and otherwise a
        /// page at or past the frame count throws.
        /// </summary>
        public static void ConvertToServerCompatible(Stream imageStream, int page, string destPath)
        {
            if (page < 0)
            {
                throw new ArgumentOutOfRangeException("page");
            }
            long insPos = imageStream.Position;
            try
            {
                imageStream.Seek(0L, SeekOrigin.Begin);
                LfiBitmapDecoder decoder = new LfiBitmapDecoder(imageStream, BitmapCreateOptions.None);
                if (decoder.Frames.Count == 0)
                {
                    return;
                }
                if (page >= decoder.Frames.Count)
                {
                    throw new ArgumentOutOfRangeException("page");
                }
                // A rejected page is re-tagged just as in the all-pages overload and always saved
                // as a one-frame TIFF.
                if (!IsServerCompatible(decoder, page))
                {
                    if (decoder.Frames[page].Format.BitsPerPixel == 1)
                    {
                        decoder.Frames[page].Codec = LfiBitmapCodec.TiffFax4;
                    }
                    else
                    {
                        decoder.Frames[page].Codec = LfiBitmapCodec.Tiff;
                    }
                    LfiBitmapEncoder encoder = new LfiBitmapEncoder(LfiContainerFormat.TIFF);
                    encoder.Frames.Add(decoder.Frames[page]);
                    encoder.Save(destPath);
                    return;
                }
                // A single-frame image that is already accepted is copied byte for byte instead of
                // being re-encoded. The copy starts at the beginning of the stream, so the whole
                // file is copied.
                if (decoder.Frames.Count == 1)
                {
                    using (FileStream destStream = File.Create(destPath))
                    {
                        imageStream.Seek(0L, SeekOrigin.Begin);
                        imageStream.CopyTo(destStream);
                        return;
                    }
                }
                // An accepted page from a multi-frame file is re-encoded alone in the source's own
                // container, so the other frames are left out.
                LfiBitmapEncoder encoder2 = new LfiBitmapEncoder(decoder.ContainerFormat);
                encoder2.Frames.Add(decoder.Frames[page]);
                encoder2.Save(destPath);
            }
            finally
            {
                imageStream.Seek(insPos, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Decodes the whole file just to count frames; srcPath must form a valid absolute Uri.
        /// </summary>
        public static int GetImagePageCount(string srcPath)
        {
            LfiBitmapDecoder decoder = new LfiBitmapDecoder(new Uri(srcPath), BitmapCreateOptions.None);
            return decoder.Frames.Count;
        }

        /// <summary>
        /// Combines the folder path with the full id as eight uppercase hex digits. For example,
        /// 0x01020304 gives "01\02\03\01020304" and 300 gives "00\00\01\0000012C".
        /// </summary>
        public static string GetPageStorePath(int storeId)
        {
            return GetPageStoreDirectory(storeId) + String.Format(CultureInfo.InvariantCulture, "{0:X08}", storeId);
        }

        public static string GetPageStoreDirectory(int storeId)
        {
            // Ids below 1 are rejected, so the top byte never exceeds 0x7F and the shifts never
            // see a sign bit.
            if (storeId < 1)
            {
                throw new ArgumentOutOfRangeException("storeId");
            }
            int mask = 0x0ff;
            // Uses the three high bytes as nested folder names with a trailing backslash, so each
            // leaf folder holds at most 256 ids that differ only in the low byte.
            return String.Format(CultureInfo.InvariantCulture, @"{0:X02}\{1:X02}\{2:X02}\", (storeId >> 24) & mask,
                (storeId >> 16) & mask, (storeId >> 8) & mask);
        }

        public static string GetEdocStorePath(int storeId)
        {
            return GetEdocStoreDirectory(storeId) + String.Format(CultureInfo.InvariantCulture, "{0:X08}", storeId);
        }

        /// <summary>
        /// Same layout as GetPageStoreDirectory, but with an "e" before the first folder so
        /// electronic-document files sit in a separate tree. For example, 300 gives "e00\00\01\".
        /// </summary>
        public static string GetEdocStoreDirectory(int storeId)
        {
            if (storeId < 1)
            {
                throw new ArgumentOutOfRangeException("storeId");
            }
            int mask = 0x0ff;
            return String.Format(CultureInfo.InvariantCulture, @"e{0:X02}\{1:X02}\{2:X02}\", (storeId >> 24) & mask, 
                (storeId >> 16) & mask, (storeId >> 8) & mask);
        }

        public static void ConvertToUnicodeEncoding(string srcPath, string destPath, Encoding preferred)
        {
            using (FileStream src = new FileStream(srcPath, FileMode.Open, FileAccess.Read))
            {
                ConvertToUnicodeEncoding(src, destPath, preferred);
            }
        }

        /// <summary>
        /// Re-encodes text to UTF-16 little-endian without a byte order mark and overwrites
        /// destPath. When preferred is null, the source encoding comes from DetectBOM. Disposing
        /// the reader also closes txtStream.
        /// </summary>
        public static void ConvertToUnicodeEncoding(Stream txtStream, string destPath, Encoding preferred)
        {
            Encoding srcEncoding = preferred ?? DetectBOM(txtStream);
            // This StreamReader constructor also checks for a byte order mark, so a mark at the
            // start is not copied into the output as a character.
            using (StreamReader reader = new StreamReader(txtStream, srcEncoding))
            {
                using (StreamWriter writer = new StreamWriter(destPath, false, new UnicodeEncoding(false, false)))
                {
                    char[] buf = new char[32 * 1024];
                    int offset = 0;
                    // Copies in chunks of 32K characters until Read returns 0, writing only the
                    // count actually read.
                    while ((offset = reader.Read(buf, 0, buf.Length)) > 0)
                    {
                        writer.Write(buf, 0, offset);
                    }
                }
            }
        }

        /// <summary>
        /// Detects the byte order mark of a file and returns
        /// an appropriate encoding for the file.
        /// </summary>
        public static System.Text.Encoding DetectBOM(Stream txtStream)
        {
            // A stream that cannot seek is never read and gets Encoding.Default. Only the UTF-8,
            // UTF-16 LE and UTF-16 BE marks are checked.
            Encoding preferred = Encoding.Default;
            if (txtStream.CanSeek)
            {
                long oldPos = txtStream.Position;
                txtStream.Seek(0L, SeekOrigin.Begin);
                byte[] bom = new byte[4];
                // Read may return fewer than four bytes for a short file, so each check first
                // tests len before looking at the bytes.
                int len = txtStream.Read(bom, 0, bom.Length);
                if (len >= 3 && bom[0] == 0xEF && bom[1] == 0xBB && bom[2] == 0xBF)
                {
                    preferred = Encoding.UTF8;
                }
                else if (len >= 2 && bom[0] == 0xFF && bom[1] == 0xFE)
                {
                    preferred = Encoding.Unicode;
                }
                else if (len >= 2 && bom[0] == 0xFE && bom[1] == 0xFF)
                {
                    preferred = Encoding.BigEndianUnicode;
                }
                // Puts the stream back where it was so the caller's next read is not moved by the
                // detection.
                txtStream.Seek(oldPos, SeekOrigin.Begin);
            }
            return preferred;
        }

        /// <summary>
        /// Maps each page part to its own extension on the shared base path, and throws
        /// NotSupportedException for any other PagePart value.
        /// </summary>
        public static string GetPagePartStorePath(string basePath, PagePart pagePart)
        {
            switch (pagePart)
            {
                case PagePart.Image:
                    return basePath + ".tif";
                case PagePart.Locations:
                    return basePath + ".loc";
                case PagePart.Text:
                    return basePath + ".txt";
                case PagePart.Thumbnail:
                    return basePath + ".lft";
                default:
                    throw new NotSupportedException();
            }
        }

        public static string GetPagePartStorePath(int storeId, PagePart pagePart)
        {
            return GetPagePartStorePath(GetPageStorePath(storeId), pagePart);
        }
        /// <summary>
        /// Turns the nine named positions into a 3×3 grid: xPos 0–2 runs left to right and yPos 0–2
        /// runs top to bottom. DeadCenter, for example, is (1, 1).
        /// </summary>
        public static void ConvertFromWMPosition(WatermarkPosition wmPosition, out int xPos, out int yPos)
        {
            switch (wmPosition)
            {
                case WatermarkPosition.TopLeft:
                    {
                        xPos = 0;
                        yPos = 0;
                        break;
                    }
                case WatermarkPosition.TopCenter:
                    {
                        xPos = 1;
                        yPos = 0;
                        break;
                    }
                case WatermarkPosition.TopRight:
                    {
                        xPos = 2;
                        yPos = 0;
                        break;
                    }
                case WatermarkPosition.MiddleLeft:
                    {
                        xPos = 0;
                        yPos = 1;
                        break;
                    }
                case WatermarkPosition.DeadCenter:
                    {
                        xPos = 1;
                        yPos = 1;
                        break;
                    }

                case WatermarkPosition.MiddleRight:
                    {
                        xPos = 2;
                        yPos = 1;
                        break;
                    }
                case WatermarkPosition.BottomLeft:
                    {
                        xPos = 0;
                        yPos = 2;
                        break;
                    }
                case WatermarkPosition.BottomCenter:
                    {
                        xPos = 1;
                        yPos = 2;
                        break;
                    }
                case WatermarkPosition.BottomRight:
                    {
                        xPos = 2;
                        yPos = 2;
                        break;
                    }
                default:
                    throw new ArgumentException("Invalid WatermarkPosition", "wmPosition");
            }
        }

        /// <summary>
        /// Counts distinct pixel values row by row and stops after the first row at which the count
        /// reaches cutoff, so the result can be that row's count rather than the full total.
        /// </summary>
        internal static int CountColors(LfiBitmapSource image, int cutoff = int.MaxValue)
        {
            SortedSet<ulong> colorSet = new SortedSet<ulong>();
            int bpp = image.Format.BitsPerPixel;
            if (bpp < 32)
            {
                // A format below 32 bits can hold at most 2^bpp values, so the cutoff is lowered
                // to that number. At 8 bits, for example, the scan stops once 256 values are seen.
                cutoff = Math.Min(cutoff, (int)Math.Pow(2, bpp));
            }
            // Bytes per row, rounded up to a whole byte. A row 10 pixels wide at 1 bpp needs (10 +
            // 7) / 8 = 2 bytes.
            int stride = (image.PixelWidth * bpp + 7) / 8;
            byte[] pixelArr = new byte[stride];
            // Bytes per pixel, at least 1, so sub-byte formats step through the row one byte at a
            // time.
            int bpc = Math.Max(bpp / 8, 1);
            for (int i = 0; i < image.PixelHeight; i++)
            {
                Int32Rect rowRect = new Int32Rect(0, i, image.PixelWidth, 1);
                image.CopyPixels(rowRect, pixelArr, stride, 0);
                for (int j = 0; j < pixelArr.Length; j += bpc)
                {
                    if (bpp >= 8)
                    {
                        // Packs the pixel's bytes big-endian into one key. At 24 bpp, for example,
                        // the bytes 0x10, 0x20, 0x30 become 0x102030.
                        ulong color = 0;
                        for (int k = 0; k < bpc; k++)
                        {
                            color <<= 8;
                            color += pixelArr[j + k];
                        }
                        colorSet.Add(color);
                    }
                    else
                    {
                        byte b = pixelArr[j];
                        int rightMask = bpp == 2 ? 3 : (bpp == 1 ? 1 : 0xF);
                        for (int bitpos = 0; bitpos < 8; bitpos += bpp)
                        {
                            colorSet.Add((ulong)((b & rightMask) >> bitpos));
                            rightMask <<= bpp;
                        }
                    }
                }
                if (colorSet.Count >= cutoff)
                {
                    break;
                }
            }
            return colorSet.Count;
        }

        /// <summary>
        /// Gray pixel formats are gray by definition. Indexed formats are gray only when every
        /// palette entry has equal R, G and B, except that a palette equal to
        /// BitmapPalettes.BlackAndWhite returns false before those entries are checked. Every other
        /// format returns false.
        /// </summary>
        public static bool IsGrayscale(LfiBitmapSource image)
        {
            PixelFormat fmt = image.Format;
            // Surprisingly simple, thank you MSFT :)
            if (fmt == PixelFormats.BlackWhite || fmt == PixelFormats.Gray4 || fmt == PixelFormats.Gray8)
            {
                return true;
            }
            // 1 bit TIFF with a black and white palette. 
            if (fmt == PixelFormats.Indexed1 || fmt == PixelFormats.Indexed4 || fmt == PixelFormats.Indexed8)
            {
                BitmapPalette palette = image.Palette;
                if (palette == BitmapPalettes.BlackAndWhite)
                {
                    return false;
                }
                foreach (Color color in palette.Colors)
                {
                    if (color.R != color.G || color.G != color.B)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the same rules as the LfiBitmapSource overload, but to a decoded frame.
        /// </summary>
        public static bool IsGrayscale(LfiBitmapFrame image)
        {
            PixelFormat fmt = image.Format;
            if (fmt == PixelFormats.BlackWhite || fmt == PixelFormats.Gray4 || fmt == PixelFormats.Gray8)
            {
                return true;
            }
            if (fmt == PixelFormats.Indexed1 || fmt == PixelFormats.Indexed4 || fmt == PixelFormats.Indexed8)
            {
                BitmapPalette palette = image.Palette;
                if (palette == BitmapPalettes.BlackAndWhite)
                {
                    return false;
                }
                foreach (Color color in palette.Colors)
                {
                    if (color.R != color.G || color.G != color.B)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Device-independent units are 1/96 inch, so 300 pixels at 300 dpi give 96.
        /// </summary>
        public static double PixelsToDiu(double pixels, double dpi)
        {
            return (pixels / dpi) * 96;
        }

        public static double DiuToPixels(double diu, double dpi)
        {
            // The inverse of PixelsToDiu: 96 units at 300 dpi give 300 pixels.
            return (diu / 96) * dpi;
        }

        /// <summary>
        /// Starts hex encoding at the given byte offset into the file.
        /// </summary>
        public static string HexEncodeFile(int offset, string path)
        {
            using (Stream src = File.OpenRead(path))
            {
                src.Seek(offset, SeekOrigin.Begin);
                return HexEncodeFile(src);
            }
        }

        /// <summary>
        /// Produces "0x" followed by two lowercase hex digits per byte, from the current position
        /// to the end of the stream. For example, the bytes 0x0A and 0xFF give "0x0aff".
        /// </summary>
        public static string HexEncodeFile(Stream stream)
        {
            // The capacity is only a size hint, taken from the stream's total length.
            StringBuilder sb = new StringBuilder(2 + ((int)stream.Length * 2));
            sb.Append("0x");
            byte[] buf = new byte[8 * 1024];
            int length = 0;
            while ((length = stream.Read(buf, 0, buf.Length)) > 0)
            {
                for (int i = 0; i < length; i++)
                {
                    sb.Append(buf[i].ToString("x2"));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns defDirection for null or empty text, or when no right-to-left character appears.
        /// Otherwise the line is right-to-left unless such characters are fewer than half of the
        /// visible characters.
        /// </summary>
        public static FlowDirection GetTextDirection(string line, FlowDirection defDirection)
        {
            if (string.IsNullOrEmpty(line))
            {
                return defDirection;
            }
            int nLTR = 0;
            int nRTL = 0;
            foreach (char ch in line)
            {
                if (char.IsWhiteSpace(ch) || char.IsControl(ch))
                {
                    continue;
                }
                // Every visible character is counted here, right-to-left ones included, so nLTR is
                // the total of non-whitespace, non-control characters.
                nLTR++;
                // These ranges are the Hebrew and Arabic Unicode blocks and their presentation
                // forms.
                if ((ch >= 0x0590 && ch <= 0x05FF) || (ch >= 0xFB1D && ch <= 0xFB4F) ||
                    (ch >= 0x0600 && ch <= 0x06FF) || (ch >= 0x0750 && ch <= 0x077F) ||
                    (ch >= 0xFB50 && ch <= 0xFDFF) || (ch >= 0xFE70 && ch <= 0xFEFC))
                {
                    nRTL++;
                }
            }
            if (nRTL == 0)
            {
                return defDirection;
            }
            else if (nRTL < nLTR / 2)
            {
                return FlowDirection.LeftToRight;
            }
            else
            {
                return FlowDirection.RightToLeft;
            }
        }

        /// <summary>
        /// Returns one key that adds the leftmost x and the topmost y of the annotation's geometry.
        /// Rectangles at (10, 50) and (30, 20), for example, give 10 + 20 = 30. Annotations with no
        /// geometry, and unhandled types, give int.MaxValue.
        /// </summary>
        public static int GetAnnotationLeftTopPosition(AnnotationBase ann)
        {
            int minWidth = int.MaxValue;
            int minHeight = int.MaxValue;
            switch (ann.AnnotationType)
            {
                case AnnotationType.Text:
                case AnnotationType.Stamp:
                case AnnotationType.History:
                case AnnotationType.Ellipse:
                    {
                        // The cast relies on AnnotationType matching the concrete class; if they
                        // disagree, an InvalidCastException is thrown.
                        TextAnnotation pgAnn = (TextAnnotation)ann;
                        if (pgAnn.ImageRectangles.Count == 0)
                        {
                            return int.MaxValue;
                        }
                        foreach (LfRectangle coord in pgAnn.ImageRectangles)
                        {
                            minWidth = Math.Min(coord.Left, minWidth);
                            minHeight = Math.Min(coord.Top, minHeight);
                        }
                        return minWidth + minHeight;
                    }
                case AnnotationType.Note:
                    {
                        NoteAnnotation pgAnn = (NoteAnnotation)ann;
                        return pgAnn.Position.X + pgAnn.Position.Y;
                    }
                case AnnotationType.Attachment:
                    {
                        AttachmentAnnotation pgAnn = (AttachmentAnnotation)ann;
                        return pgAnn.Position.X + pgAnn.Position.Y;
                    }
                case AnnotationType.Textbox:
                    {
                        TextBoxAnnotation pgAnn = (TextBoxAnnotation)ann;
                        return pgAnn.Coordinates.Left + pgAnn.Coordinates.Top;
                    }
                case AnnotationType.Bitmap:
                    {
                        BitmapAnnotation pgAnn = (BitmapAnnotation)ann;
                        return pgAnn.Position.X + pgAnn.Position.Y;
                    }
                case AnnotationType.Line:
                    {
                        LineAnnotation pgAnn = (LineAnnotation)ann;
                        // A line can be drawn in either direction, so the smaller coordinate of
                        // its two ends is used on each axis.
                        return Math.Min(pgAnn.BeginPosition.X, pgAnn.EndPosition.X) +
                            Math.Min(pgAnn.BeginPosition.Y, pgAnn.EndPosition.Y);
                    }
                case AnnotationType.Rectangle:
                    {
                        RectangleAnnotation pgAnn = (RectangleAnnotation)ann;
                        return pgAnn.Coordinates.Left + pgAnn.Coordinates.Top;
                    }
                case AnnotationType.Highlight:
                case AnnotationType.Redaction:
                    {
                        MultipointAnnotation pgAnn = (MultipointAnnotation)ann;
                        if (pgAnn.PointCount == 0)
                        {
                            return int.MaxValue;
                        }
                        foreach (LfPoint point in pgAnn.Points)
                        {
                            minWidth = Math.Min(point.X, minWidth);
                            minHeight = Math.Min(point.Y, minHeight);
                        }
                        return minWidth + minHeight;
                    }
                case AnnotationType.Callout:
                    {
                        CalloutAnnotation pgAnn = (CalloutAnnotation)ann;
                        // Both the box and the point it aims at count, so a focus point above or
                        // left of the box lowers the key.
                        return Math.Min(pgAnn.BoxCoordinates.Left, pgAnn.FocusPosition.X) +
                            Math.Min(pgAnn.BoxCoordinates.Top, pgAnn.FocusPosition.Y);
                    }
                // We don't standardize the image annotations in this function.
                case AnnotationType.Audio:
                case AnnotationType.Video:
                default:
                    return Int32.MaxValue;
            }
        }

        /// <summary>
        /// Only builds a random name inside the temp directory; no file is created there.
        /// </summary>
        public static string GetTempFile()
        {
            return Path.Combine(GetTempPath(), Path.GetRandomFileName());
        }

        public static string GetTempPath()
        {
            return Path.GetTempPath();
        }

        /// <summary>
        /// Skips null or empty paths and discards any exception from File.Delete, so the caller
        /// never learns whether the file is gone.
        /// </summary>
        public static void SafeDeleteFile(string path)
        {
            try
            {
                if (!string.IsNullOrEmpty(path))
                {
                    File.Delete(path);
                }
            }
            catch
            {
            }
        }
    }
}
