using System;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Represents a stream of <see cref="LfRectangle"/>s.
	/// </summary>
	public interface IWordLocationsReader : IDisposable
	{
		/// <summary>
		/// Gets whether or not this reader has reached the end of its stream.
		/// </summary>
		/// <value> <see langword="True"/> if this reader has reached the end of its stream; otherwise, <see langword="false"/>.</value>
		bool EndOfStream {get;}

		/// <summary>
		/// Gets the number of word locations in this stream.
		/// </summary>
		/// <value> The number of word locations in this stream.</value>
		int WordLocationCount {get;}
		/// <summary>
		/// Gets the current reading location in this stream.
		/// </summary>
		/// <value>The current reading location in this stream.</value>
		int Position {get;}
		/// <overloads>
		/// Overloads through which you can read the next <see cref="LfRectangle"/> or array of <see cref="LfRectangle"/>s from a stream.
		/// </overloads>
		/// <summary>
		/// Reads the next <see cref="LfRectangle"/> from a stream.
		/// </summary>
		LfRectangle Read();

		/// <summary>
		/// Reads in bulk from the stream.
		/// </summary>
		/// <param name="buffer"> Buffer into which data is read from the <see cref="LfRectangle"/> stream.</param>
		/// <param name="index">Offset in <paramref name="buffer"/> at which to write data read from this stream.</param>
		/// <param name="count">Number of <see cref="LfRectangle"/>s to read from this stream.</param>
		/// <returns>Actual number of <see cref="LfRectangle"/> read from this stream, with a minimum value of zero.</returns>
		int Read(LfRectangle[] buffer, int index, int count);

		/// <summary>
		/// Closes this reader and releases all allocated resources.
		/// </summary>
		void Close();
	}
}
