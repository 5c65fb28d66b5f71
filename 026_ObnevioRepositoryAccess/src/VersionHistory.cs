using System.Collections;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess
{
  /// <summary>
  /// Represents a list of DocumentVersion objects, used to retrieve the version history
  /// of a document.
  /// </summary>
  public sealed class VersionHistory : ObnevioObjectReader<IDocumentVersion>, IVersionHistory
  {
    /// <summary>
    /// Count of versions
    /// </summary>
    public int Count
    {
        get { return versions_.Count; }
    }
    /// <summary>
    /// Gets the DocumentVersion with the specified index.
    /// </summary>
    public DocumentVersion this[int index]
    {
      get { return versions_[index]; }
    }

    private IList<DocumentVersion> versions_;

    internal VersionHistory(IList<DocumentVersion> versions)
    {
      // The list is held by reference, not copied, so changes made by the caller show through
      // Count and the indexer.
      versions_ = versions;
    }

    /// <summary>
    /// -1 places the cursor before the first item, so the first Read moves to index 0.
    /// </summary>
    private int iterIndex = -1;

    /// <inheritdoc />
    public override bool IsClosed
    {
        get { return false; }
    }

    /// <inheritdoc />
    public override void Close() { }

    /// <inheritdoc />
    public override bool Read()
    {
      // Once the cursor reaches the last item, Read keeps returning false until Reset is called;
      // an empty list returns false at once.
      if (iterIndex < versions_.Count - 1)
      {
        iterIndex++;
        current = versions_[iterIndex];
        return true;
      }
      return false;
    }

    /// <inheritdoc />
    public override void Reset()
    {
      // Reset only moves the cursor back; current keeps the last item read until the next Read.
      iterIndex = -1;
    }
  }
}
