using System;
using System.Collections.Generic;
using Obnevio.RepositoryAccess.DialogEngine;
using System.Linq;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// The Obnevio repository's static interface to tag operations.
	/// </summary>
	public class TagFactory : ITagFactory
    {
        /// <summary>
        /// Create a tag with the specified options.
        /// </summary>
        /// <param name="info">
        /// The TagInfo which represents the tag to create.
        /// </param>
        /// <param name="autoRename">
        /// Whether or not the tag should be autorenamed in case a tag with
        /// the same name already exists.
        /// </param>
        /// <returns>
        /// A TagInfo representing the created tag.
        /// </returns>
        public ITagInfo Create(ITagInfo info, bool autoRename, ISession session)
        {
            // The cast needs the concrete TagInfo type.
            return Tag.Create((TagInfo)info, autoRename, session);
        }
		                               
        /// <summary>
        /// Deletes the tag with the specified ID.
        /// </summary>
        /// <param name="tagId">
        /// The ID of the tag to delete.
        /// </param>
        /// <exception cref="ArgumentException">
        ///	Invalid tag ID (CR_BAD_TAG_ID)
        ///	</exception>
        /// <exception cref="MalformedDataException">
        /// Bad response from Repository (CR_BAD_RESPONSE)
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Invalid tag ID (CR_BAD_TAG_ID)
        /// </exception>
        public void Delete(int tagId, ISession session)
        {
            // An invalid ID throws ArgumentException.
            Tag.Delete(tagId, session);
        }

        /// <summary>
        /// Deletes the tag with the specified name.
        /// </summary>
        /// <param name="tagName">
        /// The name of the tag to delete. The name is case insensitive.
        /// </param>
        /// <exception cref="ArgumentException">
        ///	Tag name not found (CR_BAD_TAG_NAME)
        ///	</exception>
        /// <exception cref="MalformedDataException">
        /// Bad response from Repository (CR_BAD_RESPONSE)
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Tag name not found (CR_BAD_TAG_NAME)
        /// </exception>
        public void Delete(string tagName, ISession session)
        {
            // The name lookup ignores case.
            Tag.Delete(tagName, session);
        }

        /// <summary>
        /// Gets an enumerator for the tags for this repository.
        /// </summary>
        /// <returns>
        /// An ITagInfoReader interface used to enumerate the tags.
        /// </returns>
        public ITagInfoReader EnumAll(ISession session)
        {
            // Unlike EnumAuthorized, this is not filtered by the user's Read access.
            return Tag.EnumAll(session);
        }


        /// <summary>
        /// Gets an enumerator for all tags for which the requesting user has Read access.     
        /// </summary>
        /// <returns>
        /// An ITagInfoReader interface used to enumerate the tags.
        /// </returns>
        /// <remarks>
        /// This method returns all tags equal or lesser than the user's clearance level, that 
        /// also grant the user Read access via their ACLs. While the user also may be able to
        /// see the existence of tags at higher clearance levels, they will not be fully
        /// enumerated and not returned via this method.
        /// </remarks>
        public ITagInfoReader EnumAuthorized(ISession session)
        {
            // Only tags at or below the user's clearance that also grant Read access are returned.
            return Tag.EnumAuthorized(session);
        }

        /// <summary>
        ///   Gets the security access control list of a tag.
        /// </summary>
        /// <param name="tagId">
        ///   Specifies the ID of the tag whose ACL to get.
        /// </param>
        /// <returns>
        ///   A TagEntrySecurity object representing a tag's ACL.
        /// </returns>
        public TagEntrySecurity GetAccessControl(int tagId, ISession session)
        {
            // Changes to the returned ACL stay local until passed to SetAccessControl.
            return Tag.GetAccessControl(tagId, session);
        }

        /// <summary>
        ///   Gets the security access control list of a tag.
        /// </summary>
        /// <param name="tagName">
        ///   Specifies the name of the tag whose ACL to get. The case is ignored.
        /// </param>
        /// <returns>
        ///   A TagEntrySecurity object representing a tag's ACL.
        /// </returns>
        public TagEntrySecurity GetAccessControl(string tagName, ISession session)
        {
            // Case is ignored when the tag is looked up by name.
            return Tag.GetAccessControl(tagName, session);
        }


        /// <summary>
        /// Gets the values of the specified tag extended properties.
        /// </summary>
        /// <param name="propertyNames">Specifies the names of the extended properties to get.</param>
        /// <returns>A list of PropResponses representing extended properties for a template.</returns>
        /// <remarks>If the tag does not contain a specified property, the product does 
        /// not throw an exception, nor is that entry contained in the response collection.</remarks>
        public List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session)
        {
            // A property the tag does not have is left out of the result; no exception is thrown.
            return Tag.GetExtendedProperties(propertyNames, session);
        }

        /// <summary>
        /// Gets the values of all the custom-field defaults extended properties.
        /// </summary>
        /// <returns>
        /// A list of PropResponses representing the custom-field defaults extended properties.
        /// </returns>
        public List<PropResponse> GetExtendedProperties(ISession session)
        {
            // This returns all of the extended properties.
            return Tag.GetExtendedProperties(session);
        }

        /// <summary>
        /// Gets a TagInfo object in the specified Repository.
        /// </summary>
        /// <param name="tagId">
        /// The ID of the tag to get.
        /// </param>
        /// <returns>
        /// A TagInfo object in the specified Repository.
        /// </returns>
        public ITagInfo GetInfo(int tagId, ISession session)
        {
            // This returns the info object for the tag with the given ID.
            return Tag.GetInfo(tagId, session);
        }

        /// <summary>
        /// Gets a TagInfo object in the specified Repository.
        /// </summary>
        /// <param name="tagName">
        /// The name of the tag to get (case insensitive)
        /// </param>
        /// <returns>
        /// A TagInfo object in the specified Repository.
        /// </returns>
        /// <exception cref="ObnevioCOMException">
        /// Bad Tag Name
        /// </exception>
        public ITagInfo GetInfo(string tagName, ISession session)
        {
            // An unknown name throws ObnevioCOMException.
            return Tag.GetInfo(tagName, session);
        }

        /// <summary>
        ///   Gets the value of the requested property of the tag.
        /// </summary>
        /// <remarks>If the tag does not contain a specified property, the entry is not added
        ///   to the dictionary.</remarks> 
        /// <param name="tagId">
        /// Specifies the ID of the tag from which to retrieve extended properties.
        /// </param>
        /// <param name="propertyNames">Specifies the propery names to retrieve.</param>
        /// <returns>A dictionary of the specified extended properties.</returns>
        public Dictionary<string, string> GetProperties(int tagId, IList<string> propertyNames, ISession session)
        {
            // Names the tag does not have are left out of the dictionary.
            return Tag.GetProperties(tagId, propertyNames, session);
        }

        /// <summary>
        /// Gets the values of all extended properties of the tag.
        /// </summary>
        /// <param name="tagId">
        /// Specifies the ID of the tag from which to retrieve extended properties.
        /// </param>
        /// <returns>A dictionary of all extended properties of the tag.</returns>
        public Dictionary<string, string> GetProperties(int tagId, ISession session)
        {
            // All properties of the tag are returned.
            return Tag.GetProperties(tagId, session);
        }


        /// <summary>
        ///   Sets or replaces the security access control list of a tag.
        /// </summary>
        /// <param name="tagId">
        ///   Specifies the ID of the tag whose ACL to set or replace.
        /// </param>
        /// <param name="tagRights">
        ///   Specifies the new security ACL for the tag.
        /// </param>
        public void SetAccessControl(int tagId, TagEntrySecurity tagRights, ISession session)
        {
            // This replaces the tag's entire ACL.
            Tag.SetAccessControl(tagId, tagRights, session);
        }

        /// <summary>
        ///   Sets or replaces the security access control list of a tag.
        /// </summary>
        /// <param name="tagName">
        ///   Specifies the name of the tag whose ACL to set or replace.
        /// </param>
        /// <param name="tagRights">
        ///   Specifies the new security ACL for the tag.
        /// </param>
        public void SetAccessControl(string tagName, TagEntrySecurity tagRights, ISession session)
        {
            // This is the name-based form of the ID overload.
            Tag.SetAccessControl(tagName, tagRights, session);
        }


        /// <summary>
        /// Either sets the extended properties to desired values, creates the extended
        /// property if it didn't exist, adds unspecified properties, or runs the risk of changing
        /// the value for the entry if the name is already in use (case insensitive, invariant culture).
        /// </summary>
        /// <remarks>This method does not remove any entries specified for both adding and removing.</remarks>
        /// <param name="tagId">
        /// The ID of the tag whose extended properties to specify.
        /// </param>
        /// <param name="toSet">
        /// A dictionary of properties to add, and their values.
        /// </param>
        /// <param name="toRemove">Specifies the list of properties to remove.</param>
        public void SetProperties(int tagId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session)
        {
            // Property names match case-insensitively, and a name listed in both toSet and
            // toRemove is not removed.
            Tag.SetProperties(tagId, toSet, toRemove, session);
        }

        /// <summary>
        ///   Can be used to change the description, name and color of a tag.
        /// </summary>
        /// <param name="tagId">
        ///   Specifies the tag ID of the tag whose information is to be updated.
        /// </param>
        /// <param name="info">
        ///   Specifies the updated information for the tag.
        /// </param>
        public void Update(int tagId, ITagInfo info, ISession session)
        {
            // The info object must be the concrete TagInfo type.
            Tag.Update(tagId, (TagInfo)info, session);
        }

    }
}
