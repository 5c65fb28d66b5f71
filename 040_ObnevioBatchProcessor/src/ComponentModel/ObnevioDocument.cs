/*
 * Adds no members, so it behaves exactly as Document does.
 */
namespace Obnevio.BatchProcessor.ComponentModel
{
    public class ObnevioDocument : Document
    {
    }
}
