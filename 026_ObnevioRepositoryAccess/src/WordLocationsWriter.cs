using System;
using System.Text;
using System.IO;
using Newtonsoft.Json;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents an object that receives lines of
    /// <see cref="LfRectangle"/> rectangles. To add this list to
    /// <see cref="IFPage"/>, call <see cref="GetWrittenData"/> and
    /// set the return as <b>WordLocations</b> of
    /// <see cref="IFPage"/>.
    /// </summary>
    /// <seealso cref="WordLocationsReader"/>
    public class WordLocationsWriter : MarshalByRefObject, IDisposable
    {
        // note: when we want to write locations in JSON format we only want to print out the version in the first iteration (ie. first instance of a Write function).

        // internally, each LfRectangle takes up 8 bytes

        #region private fields

        private bool firstTime;

        private bool closed;

        #endregion

        #region public properties

        /// <summary>
        /// Get the stream that the locations are written into.
        /// </summary>
        public Stream BaseStream { get; private set; }

        /// <summary>
        /// Gets or sets the location data format in which any written locations are
        /// stored in the baseStream (defaults to Binary)
        /// </summary>
        public LocationDataFormat LocationFormat { get; set; }

        #endregion

        #region constructor

        /// <summary>
        /// Initializes an instance of the WordLocationsWriter object in the specified Stream and LocationDataFormat.
        /// </summary>
        /// <param name="baseStream">The stream that this WordLocationsWriter writes locations into.</param>
        /// <param name="locFormat">The location data format used to write out location data into the passed stream. 
        /// The default value is Binary.</param>
        public WordLocationsWriter(Stream baseStream, LocationDataFormat locFormat = LocationDataFormat.Binary)
        {
            // A null stream is reported before the format check; LocationDataFormat.None is
            // rejected because neither Binary nor JSON could be written.
            if (baseStream == null)
            {
                throw new ArgumentNullException("baseStream");
            }
            else if (locFormat == LocationDataFormat.None)
            {
                throw new ArgumentException("Location data format is invalid.", "Location format");
            }

            // In JSON mode this flag selects the opening text: the first rectangle writes the
            // version header and the opening bracket, and every later one writes a leading comma.
            firstTime = true;
            LocationFormat = locFormat;
            BaseStream = baseStream;
        }

        #endregion

        #region public methods
        /// <summary>
        /// Writes a range of LfRectangle from a buffer to this object.
        /// </summary>
        /// <param name="buffer">A buffer containing LfRectangle.</param>
        /// <param name="offset">
        /// The zero-based offset in <paramref name="buffer"/> where writing
        /// begins.
        /// </param>
        /// <param name="count">The number of words to write.</param>
        public void Write(LfRectangle[] buffer, int offset, int count)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            // Checking count against buffer.Length first keeps offset + count within a safe range
            // for the next check.
            if (count < 0 || count > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (offset < 0 || offset + count > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            for (int i = offset, end = offset + count; i < end; ++i)
            {
                Write(buffer[i]);
            }
        }

        /// <summary>
        /// Writes a LfRectangle to this object.
        /// </summary>
        /// <param name="rectangle">The LfRectangle to write.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="rectangle"/> contains coordinates with a value less
        /// than <b>0</b> or greater than <b>65535</b>.
        /// </exception>
        public void Write(LfRectangle rectangle)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Width and Height have no lower bound here, so a negative value passes the check and
            // wraps when it is cast to ushort.
            if (rectangle.Left < 0 || rectangle.Left > ushort.MaxValue ||
                rectangle.Top < 0 || rectangle.Top > ushort.MaxValue ||
                rectangle.Width > ushort.MaxValue || rectangle.Height > ushort.MaxValue)
            {
                throw new ArgumentOutOfRangeException("rectangle", "One or more coordinates are out of range.");
            }

            if (this.LocationFormat == LocationDataFormat.Binary)
            {
                // Four little-endian UInt16 values, 8 bytes per rectangle, in the order that
                // WordLocationsReader reads them back.
                this.BaseStream.Write(BitConverter.GetBytes((ushort)rectangle.Left), 0, sizeof(ushort));
                this.BaseStream.Write(BitConverter.GetBytes((ushort)rectangle.Top), 0, sizeof(ushort));
                this.BaseStream.Write(BitConverter.GetBytes((ushort)rectangle.Width), 0, sizeof(ushort));
                this.BaseStream.Write(BitConverter.GetBytes((ushort)rectangle.Height), 0, sizeof(ushort));
            }
            else
            {
                string rectJson = JsonConvert.SerializeObject(rectangle);
                if (firstTime)
                {
                    // The array is left open; only Close writes the closing "]}", so JSON output
                    // is not complete until Close runs.
                    rectJson = "{\"version\":\"1.0\",\"locations\":[" + rectJson;
                    firstTime = false;
                }
                else
                {
                    rectJson = "," + rectJson;
                }

                byte[] bRectJson = Encoding.UTF8.GetBytes(rectJson);
                this.BaseStream.Write(bRectJson, 0, bRectJson.Length);
            }
        }

        /// <summary>
        /// Closes this Word Locations Writer.
        /// </summary>
        public void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (closed)
            {
                return;
            }
            closed = true;
            if (this.LocationFormat == LocationDataFormat.JSON)
            {
                // When nothing was written, a complete empty document is emitted, so the JSON
                // output is always well formed after Close.
                string closing = firstTime ? "{\"version\":\"1.0\",\"locations\":[]}" : "]}";
                // Setting firstTime false means a later Write would emit a comma rather than a
                // second header.
                firstTime = false;
                byte[] endJson = Encoding.UTF8.GetBytes(closing);
                this.BaseStream.Write(endJson, 0, endJson.Length);
            }

            // The writer closes the base stream it was given, so the caller cannot read it
            // afterwards unless the stream allows that after Close.
            this.BaseStream.Close();
        }

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.Close();
        }

        #endregion IDisposable Members
    }
}
