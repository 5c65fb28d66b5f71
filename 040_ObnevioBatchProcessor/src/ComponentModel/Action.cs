/*
 * Action stages None, Started and Ended, plus a handler taking ActionArgs.
 */
namespace Obnevio.BatchProcessor.ComponentModel;

public enum Action
{
    None,
    Started,
    Ended
}

public delegate void ActionHandler( object sender, ActionArgs e );
