/*
 * Contract for a volume file that exposes its tar entries and has processing and cleanup steps.
 */
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.DocumentServices
{
    internal interface IVolumeFile
    {
        FileTarEntry[] GetTarEntries();
        void Process();
        void Cleanup();
    }
}
