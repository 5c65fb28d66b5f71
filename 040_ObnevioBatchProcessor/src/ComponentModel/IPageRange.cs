/*
 * Lets an item expose its page range as a settable string.
 */
namespace Obnevio.BatchProcessor.ComponentModel;

public interface IPageRange
{
    string PageRange { get; set; }
}
