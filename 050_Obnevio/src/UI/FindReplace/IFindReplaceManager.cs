/*
 * Declares the five find and replace request callbacks, and a manager exposing the find control,
 * the results control and a scope-typed engine.
 */
namespace Obnevio.UI.FindReplace
{
    public interface IFindReplaceRequestHandler
    {
        void OnFindNext();
        void OnFindAll();
        void OnBookmarkAll();
        void OnReplace();
        void OnReplaceAll();
    }
    public interface IFindReplaceManager<T> : IFindReplaceRequestHandler
    {
        FindReplaceControl FindControl { get; }

        FindResultsControl ResultsControl { get; }

        IFindReplaceEngine<T> Engine { get; }
    }
}
