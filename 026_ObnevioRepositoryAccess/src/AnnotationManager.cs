using System.Collections.Generic;

namespace Obnevio.RepositoryAccess;

public class AnnotationManager : IAnnotationManager
{
  /// <summary>
  /// Gets information about an annotation, specified by EntryId, PageNumber, and
  /// ItemId.
  /// </summary>
  /// <param name="entryId">The ID of the entry the annotation is on.</param>
  /// <param name="pageNumber">The 1-based page number of the page the annotation is on.</param>
  /// <param name="itemId">The ID of the annotation within the entry.</param>
  /// <param name="session">The session used to communicate with the server.</param>
  /// <returns>The annotation, or null if the provided IDs do not specify a valid annotation.</returns>
  public AnnotationBase GetInfo(int entryId, int pageNumber, int itemId, ISession session)
  {
    // Each overload passes its arguments straight through to Annotation. Validation and server
    // calls happen there.
    return Annotation.GetInfo(entryId, pageNumber, itemId, session);
  }

  /// <summary>
  /// Gets information about an annotation, specified by EntryId, PageId, and
  /// ItemId.
  /// </summary>
  /// <param name="entryId">The ID of the entry the annotation is on.</param>
  /// <param name="pageId">The ID of the page the annotation is on.</param>
  /// <param name="itemId">The ID of the annotation within the entry.</param>
  /// <param name="session">The session used to communicate with the server.</param>
  /// <returns>The annotation, or null if the provided IDs do not specify a valid annotation.</returns>
  public AnnotationBase GetInfo(int entryId, long pageId, int itemId, ISession session)
  {
    // The long pageId overload is chosen over the int page-number overload purely by argument
    // type. For example, passing 5 addresses page number 5, while passing 5L addresses page ID 5.
    return Annotation.GetInfo(entryId, pageId, itemId, session);
  }

  /// <summary>
  /// Gets all the annotations present from a given page.
  /// </summary>
  /// <param name="entryId">The ID of the entry that should have annotations returned.</param>
  /// <param name="pageNumber">The 1-based page number of the given page.</param>
  /// <param name="session">The session used to communicate with the server.</param>
  /// <returns>An ICollection of all the annotations on the page.</returns>
  public ICollection<AnnotationBase> GetForPage(int entryId, int pageNumber, ISession session)
  {
    // The page number is 1-based, matching AnnotationBase.PageNumber, not the 0-based value the
    // server sends in XML.
    return Annotation.GetForPage(entryId, pageNumber, session);
  }

  /// <summary>
  /// Gets all the annotations present from a given page.
  /// </summary>
  /// <param name="entryId">The ID of the entry that should have annotations returned.</param>
  /// <param name="pageId">The ID of the given page.</param>
  /// <param name="session">The session used to communicate with the server.</param>
  /// <returns>An ICollection of all the annotations on the page.</returns>
  public ICollection<AnnotationBase> GetForPage(int entryId, long pageId, ISession session)
  {
    return Annotation.GetForPage(entryId, pageId, session);
  }

  /// <summary>
  /// Gets all the annotations present from a given page of a specified version of a document edition.
  /// </summary>
  /// <param name="entryId">The ID of the entry that should have annotations returned.</param>
  /// <param name="version">The version of the document edition.</param>
  /// <param name="pageId">The ID of the given page.</param>
  /// <param name="pageNumber">The page number of the given page.</param>
  /// <param name="session">The session used to communicate with the server.</param>
  /// <returns>An ICollection of all the annotations on the page.</returns>
  public ICollection<AnnotationBase> GetForPage(int entryId, int version, long pageId, int pageNumber, ISession session)
  {
    // Both a page ID and a page number are passed through, so a caller reading an older version
    // can identify the page either way.
    return Annotation.GetForPage(entryId, version, pageId, pageNumber, session);
  }

  /// <summary>
  /// Gets all the annotations present from a given document.
  /// </summary>
  /// <param name="entryId">The ID of the entry that should have annotations returned.</param>
  /// <param name="session">The session used to communicate with the server.</param>
  /// <returns>An ICollection of all the annotations on the page.</returns>
  public ICollection<AnnotationBase> GetForDocument(int entryId, ISession session)
  {
    // Returns the annotations of every page of the entry in one collection.
    return Annotation.GetForDocument(entryId, session);
  }

  /// <summary>
  /// Deletes an Annotation.
  /// </summary>
  /// <param name="entryId">The ID of the entry that the annotation is on.</param>
  /// <param name="pageNumber">The 1-based page number of the page the annotation is on.</param>
  /// <param name="itemId">The ID of the annotation within the entry.</param>
  /// <param name="session">The session used to communicate with the server.</param>
  /// <remarks>If you already have an annotation object, you can also use the annotation's
  /// Save() method after setting the annotation's WillDelete property to true.</remarks>
  public void Delete(int entryId, int pageNumber, int itemId, ISession session)
  {
    // This deletes by identifiers without loading an annotation object first, unlike
    // AnnotationBase.Delete, which waits for Save.
    Annotation.Delete(entryId, pageNumber, itemId, session);
  }

  /// <summary>
  /// Gets a collection of all <see cref="AnnotationReason" />'s
  /// </summary>
  public ICollection<AnnotationReason> GetAnnotationReasons(ISession session)
  {
    // The reason ids returned here are the values accepted by AnnotationBase.ReasonId.
    return Annotation.GetAnnotationReasons(session);
  }

  /// <summary>
  /// Inserts, updates or deletes the given <paramref name="commands"/>.
  /// </summary>
  /// <param name="commands">The collection of <see cref="AnnotationReasonCommand" /> to be processed.</param>
  /// <param name="results">The collection of  <see cref="AnnotationReasonCommandResult"/> containing results of the commands.</param>
  public void UpdateAnnotationReasons(IList<AnnotationReasonCommand> commands, IList<AnnotationReasonCommandResult> results, ISession session)
  {
    // The caller supplies the results list, and one AnnotationReasonCommandResult is expected per
    // processed command. An ErrorCode of zero marks success.
    Annotation.UpdateAnnotationReasons(commands, results, session);
  }

}
