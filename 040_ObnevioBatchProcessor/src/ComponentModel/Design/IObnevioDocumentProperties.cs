/*
 * Exposes a document's fields and tags read-only, and its volume read-write.
 */
namespace Obnevio.BatchProcessor.ComponentModel.Design;

public interface IObnevioDocumentProperties
{
    BPFields Fields { get; }
    Tags Tags { get; }
    VolumeProperties Volume { get; set; }
}
