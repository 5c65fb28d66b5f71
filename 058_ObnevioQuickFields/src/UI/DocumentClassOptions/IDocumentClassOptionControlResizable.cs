/*
 * Adds begin and end notifications around a resize to a document class option control.
 */
namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    public interface IDocumentClassOptionControlResizable : IDocumentClassOptionControl
    {
        void OnResizeBegin();
        void OnResizeEnd();
    }

}
