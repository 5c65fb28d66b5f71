using System;
using System.IO;

using Obnevio.RepositoryAccess.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents an object that returns lines of <see cref="LfRectangle"/> as
    /// with <see cref="Read()"/>.
    /// </summary>
    /// <seealso cref="WordLocationsWriter"/>
    [Serializable]
    public class WordLocationsReader : MarshalByRefObject, IWordLocationsReader, IDisposable
    {
        // internally, each LfRectangle takes up 8 bytes

        #region Private Fields (3)

        private int pos;
        /// <summary>
        /// After Close, or when JSON input has no "locations" key, this is null; EndOfStream and
        /// WordLocationCount treat null as empty.
        /// </summary>
        private LfRectangle[] locations;
        
        #endregion Private Fields

        #region Public Properties (4)

        /// <summary>
        /// Gets whether the end of the stream has been reached.
        /// </summary>
        public bool EndOfStream
        {
            get { return locations == null || pos == locations.Length; }
        }

        /// <summary>
        /// Gets the number of lines of word locations in this object.
        /// </summary>
        public int WordLocationCount
        {
            get
            {
                if (locations == null)
                {
                    return 0;
                }
                return locations.Length;
            }
        }

        /// <summary>
        /// Gets or sets the zero-based index of the next lines of
        /// <see cref="LfRectangle"/> to read from this object.
        /// </summary>
        /// <remarks>
        /// <para>This object may not always return lines of
        /// <see cref="LfRectangle"/> rectangles sequentially. Specifically, if
        /// <see cref="Read(LfRectangle[], int, int)"/> requests more lines
        /// than are available, it will return only the available lines. To
        /// determine how many lines of locations are in this object, call
        /// <see cref="WordLocationCount"/>.</para>
        /// </remarks>
        public int Position
        {
            get
            {
                return pos;
            }
            set
            {
                // Equal to WordLocationCount is allowed and means end of stream, matching the
                // EndOfStream test.
                if (value < 0 || value > this.WordLocationCount)
                {
                    throw new ArgumentOutOfRangeException("value",
                        "An invalid value for Position was specified.");
                }
                pos = value;
            }
        }

        #endregion Public Properties

        #region Public Methods (4)

        /// <summary>
        /// Reads the next line of <see cref="LfRectangle"/> from the
        /// underlying stream.
        /// </summary>
        /// <returns>
        /// The next available line of <see cref="LfRectangle"/> from the
        /// underlying stream.
        /// </returns>
        /// <exception cref="EndOfStreamException">
        /// The end of the stream has been reached.
        /// </exception>
        public LfRectangle Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (EndOfStream)
            {
                throw new EndOfStreamException();
            }
            return locations[pos++];
        }

        /// <summary>
        /// Reads a sequence of WordLocations from the stream and advances the
        /// position within this object by the number of lines read.
        /// </summary>
        /// <remarks>
        /// If the number of requested lines is more than the number of remaining lines
        /// in this object, this object only returns the available lines.
        /// </remarks>
        /// <param name="buffer">
        /// This buffer must have length at least
        /// <paramref name="index"/> + <paramref name="count"/>.
        /// </param>
        /// <param name="index">
        /// The zero-based index in <paramref name="buffer"/> at which to begin
        /// reading lines of locations.
        /// </param>
        /// <param name="count">
        /// The maximum number of lines to read.
        /// </param>
        /// <returns>
        /// The number of lines read, which may be less than
        /// <paramref name="count"/>.
        /// </returns>
        public int Read(LfRectangle[] buffer, int index, int count)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            // index must be strictly inside the buffer and count must be at least 1, so an empty
            // buffer or a zero count is rejected rather than returning 0.
            if (index < 0 || index >= buffer.Length)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (count <= 0 || count + index > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            // how many locations are we going to copy?
            int available = Math.Min(count, locations.Length - pos);

            // copy locations from our array to the caller's
            Array.Copy(locations, pos, buffer, index, available);

            // update our position to the next free location
            pos += available;

            // let the caller know how many we copied
            return available;
        }

        /// <summary>
        /// Resets this object.
        /// </summary>
        public void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Close only drops the array, so Read throws EndOfStreamException afterwards instead
            // of ObjectDisposedException.
            pos = 0;
            locations = null;
        }

        // there is no finalizer; we do not own any resources that are not
        // managed

        #endregion Public Methods

        #region Constructors (3)

        /// <param name="input">The stream to read from.</param>
        public WordLocationsReader(Stream input)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            LoadFromStream(input);
        }

        /// <param name="input">The stream to read from.</param>
        public WordLocationsReader(ObnevioReadStream input)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            // Only this overload uses the stream's own format; the Stream and byte[] overloads
            // always read binary data.
            LoadFromStream(input, input.LocationDataFormat);
        }

        /// <param name="data">
        /// The serialized locations to read from.
        /// </param>
        public WordLocationsReader(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            // Byte arrays are always read as binary, never as JSON.
            LoadFromStream(new MemoryStream(data, false));
        }

        /// <param name="data">The serialized locations to read from.</param>
        /// <param name="index">
        /// A zero-based byte offset in data at which to begin use.
        /// </param>
        /// <param name="count">The maximum number of bytes to use.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="data"/> is a <b>null</b> reference.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> or <paramref name="count"/>
        /// do not represent a valid range in <paramref name="data"/>.
        /// </exception>
        public WordLocationsReader(byte[] data, int index, int count)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            // MemoryStream throws here when index and count fall outside data.
            LoadFromStream(new MemoryStream(data, index, count, false));
        }

        #endregion Constructors

        #region Private Methods (2)

        private void LoadFromStream(Stream input, LocationDataFormat locFormat = LocationDataFormat.Binary)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (locFormat == LocationDataFormat.JSON)
            {
                using (StreamReader sr = new StreamReader(input))
                {
                    // The whole stream is parsed at once; a document without a "locations" key
                    // leaves locations null rather than empty.
                    JObject allLocs = JObject.Parse(sr.ReadToEnd().Trim());
                    if (allLocs["locations"] != null)
                    {
                        JToken currLocs = allLocs.SelectToken("locations");
                        locations = currLocs.ToObject<LfRectangle[]>();
                    }
                }
            }
            else
            {
                // Each record is four UInt16 values, 8 bytes; trailing bytes that are not a full
                // record are ignored, so a length of 20 gives 2 rectangles. The stream must
                // support Length.
                locations = new LfRectangle[input.Length / 8];
                using (BinaryReader reader = new BinaryReader(input))
                {
                    for (int i = 0; i < locations.Length; i++)
                    {
                        // BinaryReader reads little-endian values, which matches BitConverter
                        // output from the writer on little-endian hosts.
                        locations[i].X = reader.ReadUInt16();
                        locations[i].Y = reader.ReadUInt16();
                        locations[i].Width = reader.ReadUInt16();
                        locations[i].Height = reader.ReadUInt16();
                    }
                }

                /*
                * here we're un-adjusting the rectangles that we made overlap when the WordLocationsWriter wrote them out. we do it here once in
                * order to make sure we don't slow things down for the caller
                * */
                for (int iFirst = 0; iFirst < locations.Length; iFirst++)
                {
                    // Pairwise comparison is O(n²) in the number of rectangles; only pairs for
                    // which LfRectangle's == operator holds are changed.
                    for (int iSecond = iFirst + 1; iSecond < locations.Length; iSecond++)
                    {
                        if (locations[iFirst] == locations[iSecond])
                        {
                            int widthFirst = locations[iFirst].Width;
                            int widthSecond = locations[iSecond].Width;
                            // Half of the overlap is taken from each side; for example, a first
                            // Right of 110 and a second Left of 100 give an overlapAmount of 5.
                            // The second X is moved by that amount even when its width could not
                            // be reduced.
                            int overlapAmount = (locations[iFirst].Right - locations[iSecond].Left) / 2;
                            // Each width is reduced only when the result would stay non-negative;
                            // otherwise that rectangle keeps its width.
                            if (widthFirst - overlapAmount >= 0)
                            {
                                widthFirst -= overlapAmount;
                            }
                            if (widthSecond - overlapAmount >= 0)
                            {
                                widthSecond -= overlapAmount;
                            }
                            locations[iFirst].Width = widthFirst;
                            locations[iSecond].X += overlapAmount;
                            locations[iSecond].Width = widthSecond;
                        }
                    }
                }
            }
        }

        #endregion Private Methods

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.Close();
        }

        #endregion IDisposable Members
    }
}
