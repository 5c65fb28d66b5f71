using Obnevio.RepositoryAccess;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess;

/// <summary>
/// Represents a tag factory.
/// This is a factory class for generating <see cref="ITagInfo"/> requests.  
/// </summary>
public interface ITagFactory
{
    /// <summary>
    /// Creates a new Tag using the specified LFTagInfo.
    /// </summary>
    /// <param name="info">The ITagInfo instance.</param>
    /// <param name="autoRename">If a tag with the same name already exists, the tag to be created is automatically renamed to name and if a tag with the same description already exists, the tag to be created is automatically re-described.</param>
    ITagInfo Create(ITagInfo info, bool autoRename, ISession session);

    /// <summary>
    /// Deletes a tag by ID.
    /// </summary>
    void Delete(int tagId, ISession session);

    /// <summary>
    /// Deletes a tag by name.
    /// </summary>
    void Delete(string tagName, ISession session);

    /// <summary>
    /// Enumerates every tag.
    /// </summary>
    ITagInfoReader EnumAll(ISession session);

    /// <summary>
    /// Enumerates only the tags the user is authorized for.
    /// </summary>
    ITagInfoReader EnumAuthorized(ISession session);

    /// <summary>
    /// Reads the access rights of a tag.
    /// </summary>
    TagEntrySecurity GetAccessControl(int tagId, ISession session);

    TagEntrySecurity GetAccessControl(string tagName, ISession session);

    /// <summary>
    /// Reads the named extended properties.
    /// </summary>
    List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session);

    List<PropResponse> GetExtendedProperties(ISession session);

    ITagInfo GetInfo(int tagId, ISession session);

    ITagInfo GetInfo(string tagName, ISession session);

    /// <summary>
    /// Reads the listed properties of a tag.
    /// </summary>
    Dictionary<string, string> GetProperties(int tagId, IList<string> propertyNames, ISession session);

    Dictionary<string, string> GetProperties(int tagId, ISession session);

    void SetAccessControl(int tagId, TagEntrySecurity tagRights, ISession session);

    void SetAccessControl(string tagName, TagEntrySecurity tagRights, ISession session);

    /// <summary>
    /// Sets and removes properties of a tag in one call.
    /// </summary>
    void SetProperties(int tagId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session);

    /// <summary>
    /// Overwrites the tag with the given ID with info.
    /// </summary>
    void Update(int tagId, ITagInfo info, ISession session);
}
