using System;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Represents a stream of <see cref="PageTextWord"/>s.
	/// </summary>
	public interface IWordsReader : IDisposable
	{
		/// <summary>
		/// Gets whether or not this reader has reached the end of its stream.
		/// </summary>
		/// <value> <see langword="True"/> if this reader has reached the end of its stream; otherwise, <see langword="false"/>.</value>
		bool EndOfStream{ get; }
		/// <summary>
		/// Gets the current reading position in this stream.
		/// </summary>
		/// <value>The current reading position in this stream. An integer of zero or greater, or -1 to indicate that the
		/// stream has been closed.</value>
		int Position { get;}

		/// <overloads>
		/// Overloads through which you can read the next <see cref="PageTextWord"/> or array of <see cref="PageTextWord"/>s from a stream.
		/// </overloads>
		
		/// <summary>
		/// Reads the next <see cref="PageTextWord"/> and moves to the following <see cref="PageTextWord"/> in this stream, or returns <see langword="False"/> if at the end of this stream.
		/// </summary>
		/// <remarks>If this function returns <see langword="False"/> and sets <paramref name="pageWord"/> to <see langword="Nothing"/> in Visual Basic, then you are at the end of the reader's stream. </remarks>
		bool Read(out PageTextWord pageWord);
		/// <summary>
		/// Reads the next <see cref="PageTextWord"/>.
		/// </summary>
		/// <returns>the next <see cref="PageTextWord"/>.</returns>
		PageTextWord Read();

		/// <summary>
		/// Reads a range of <see cref="PageTextWord"/> from a stream.
		/// </summary>
		/// <param name="words"> Buffer into which data is read from the  <see cref="PageTextWord"/> stream.</param>
		/// <param name="index">Offset in <paramref name="words"/> at which to write data read from this stream.</param>
		/// <param name="count">Number of <see cref="PageTextWord"/>s to read from this stream.</param>
		/// <param name="textStart">Start of text in <see cref="TextXmlTypes.Markup"/> text.</param>
		/// <param name="textEnd">End of text in <see cref="TextXmlTypes.Markup"/> text.</param>
		/// <returns>Actual number of <see cref="PageTextWord"/>s read from this stream, with a minimum value of zero.</returns>
		int Read(PageTextWord[] words, int index, int count, out int textStart, out int textEnd);

		/// <summary>
		/// Closes this reader and releases all allocated resources.
		/// </summary>
		void Close();
	}
}
