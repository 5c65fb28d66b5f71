/*
 * Gives the batch processor's ProcessProfilesDisplay an internal QuickFields name and adds no
 * members.
 */
namespace Obnevio.QuickFields.UI
{
    internal class QFProcessProfilesDisplay : Obnevio.BatchProcessor.UI.ProcessProfilesDisplay
    {
    }
}
