/*
 * Turns a caller-defined request object into whatever data the service loads for it.
 */
namespace Obnevio.BatchProcessor.ComponentModel.Design;

public interface IItemDelayLoadService
{
    object GetDelayLoadedData( object requestData );
}
