using System.Collections;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Represents the version history of a <see cref="Document"/>, a readable collection of its
	/// <see cref="DocumentVersion"/>s.
	/// </summary>
	public interface IVersionHistory : IObnevioObjectReader<IDocumentVersion>, IEnumerable
	{
		/// <summary>
		/// Gets the count of versions in the reader.
		/// </summary>
		/// <value>The count of versions in the reader.</value>
		int Count { get; }

		/// <summary>
		/// Gets the version at the specified index.
		/// </summary>
		/// <param name="index">The index of the version to return.</param>
		/// <returns>The version at the specified index.</returns>
		DocumentVersion this [int index] { get; }
	}
}
