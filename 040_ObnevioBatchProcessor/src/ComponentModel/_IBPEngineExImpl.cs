using SelsaTo;

namespace Obnevio.BatchProcessor.ComponentModel
{
  /// <summary>
  /// Implementation of the GARLATOR docuemnt event handler
  /// </summary>
  internal class _IBPEngineExImpl : _IBPEngineExEvents
  {
    /// <summary>
    /// GARLATOR action event
    /// </summary>
    public event ActionHandler OnAction;

    /// <summary>
    /// GARLATOR create event
    /// </summary>
    public event CreateHandler OnCreate;

    /// <summary>
    /// GARLATOR message event
    /// </summary>
    public event MessageHandler OnMessage;

    /// <summary>
    /// This method raises the GARLATOR action events
    /// </summary>
    /// <param name="action">The type of action</param>
    private void EngineAction(Action action)
    {
      if (OnAction != null)
        OnAction(this, new ActionArgs(action));
    }

    /// <summary>
    /// This method raises the GARLATOR message events
    /// </summary>
    /// <param name="msg">The type of message</param>
    /// <param name="text">The message</param>
    /// <param name="info">Additional information</param>
    private void EngineMessage(Message msg, string text, int info)
    {
      if (OnMessage != null)
        OnMessage(this, new MessageArgs(msg, text, info));
    }

    /// <summary>
    /// This method raises the GARLATOR create events
    /// </summary>
    /// <param name="create">The item to be created [document, page]</param>
    /// <param name="item">The item to be created</param>
    private void EngineItemCreated(Create create, object item)
    {
      if ( (OnCreate != null) && (create == Create.Document) )
        OnCreate(this, new ItemCreateArgs((IBPDocumentEx)item));
      
      if ( (OnCreate != null) && (create == Create.Page) )
        OnCreate(this, new ItemCreateArgs((IBPPageEx)item));
    }

    /// <summary>
    /// The engine has started the batch
    /// </summary>
    public void EngineStarted()
    {
      EngineAction(Action.Started);
    }

    /// <summary>
    /// The engine has stopped the batch
    /// </summary>
    public void EngineStopped()
    {
      EngineAction(Action.Ended);
    }

    /// <summary>
    /// An error has occurred
    /// </summary>
    /// <param name="error">The error message</param>
    /// <param name="errornumber">The number of the error</param>
    public void Error(string error, int errornumber)
    {
      EngineMessage(Message.Error, error, errornumber);
    }

    /// <summary>
    /// A warning has been raised
    /// </summary>
    /// <param name="warning">The warning message</param>
    public void Warning(string warning)
    {
      EngineMessage(Message.Warning, warning, 0);
    }

    /// <summary>
    /// Information has been raised
    /// </summary>
    /// <param name="info">The information</param>
    public void Info(string info)
    {
      if (info.StartsWith(@"help://"))
      {
        // help
        EngineMessage(Message.Help, info.Remove(0, 7), 0);
      }
      else
      {
        // generic message
        EngineMessage(Message.Info, info, 0);
      }
    }

    /// <summary>
    /// A page has been created
    /// </summary>
    /// <param name="page">The page created</param>
    public void PageCreated(IBPPageEx page)
    {
      EngineItemCreated(Create.Page, page);
    }

    /// <summary>
    /// A document has been created
    /// </summary>
    /// <param name="document">The document created</param>
    public void DocumentCreated(IBPDocumentEx document)
    {
      EngineItemCreated(Create.Document, document);
    }
  }
}
