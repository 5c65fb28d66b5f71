/*
 * Declares a forward reader over stamps, with Read, Reset and Close.
 */
namespace Obnevio.RepositoryAccess;

public interface IStampInfoReader
{
    void Close();

    bool IsClosed { get; }

    void Reset();

    bool Read();
}
