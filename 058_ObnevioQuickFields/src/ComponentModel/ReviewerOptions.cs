using Obnevio.QuickFields.UI.DocumentClassOptions;
using Obnevio.Serialization;
using Obnevio.QuickFields.Connection;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// Selects users and groups to review the session.
    /// </summary>
    public class ReviewerOptions : Obnevio.Serialization.ILfSerializable
    {
        /// <summary>
        /// A user and a group are both keyed by Id alone, so a user and a group with the same id
        /// replace each other.
        /// </summary>
        private List<User> reviewers = new List<User>();

        /// <summary>
        /// Gets or sets a value indicating whether [require all].
        /// </summary>
        public bool RequireAll
        {
            get;
            set;
        }

        internal IEnumerable<User> GetReviewers()
        {
            return reviewers;
        }

        /// <summary>
        /// Adds the reviewer.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="isGroup">if set to <c>true</c> [is group].</param>
        public void AddReviewer(string userName, int userId, bool isGroup)
        {
            // Users can only be added once
            if (reviewers.Any(r => r.Id == userId))
            {
                // A repeated id replaces the old entry and moves it to the end of the list,
                // keeping the new name and group flag.
                reviewers.RemoveAll(r => r.Id == userId);
            }
            reviewers.Add(new User(userName, userId, isGroup));
        }

        /// <summary>
        /// Removes the reviewer.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <returns></returns>
        public bool RemoveReviewer(int userId)
        {
            return reviewers.RemoveAll(r => r.Id == userId) > 0;
        }

        /// <summary>
        /// Reads the XML.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="version">The version.</param>
        /// <param name="provider">The provider.</param>
        public void ReadXml(System.Xml.XmlReader reader, System.Version version, IServiceProvider provider)
        {
            if (reader.Name == "ReviewerOptions")
            {
                this.RequireAll = XmlUtility.GetAttributeAsBoolean(reader, "RequireAll");
                // The reader steps to the Reviewers element; an empty Reviewers element skips the
                // reviewer loop.
                reader.Read();

                if (!reader.IsEmptyElement)
                {
                    // From here the reader expects each Reviewer to hold an Id attribute, an
                    // optional IsGroup attribute and a Name child, matching WriteXml.
                    reader.Read();
                    do
                    {
                        int id = XmlUtility.GetAttributeAsInt32(reader, "Id");
                        // Data without IsGroup reads as a user.
                        bool isGroup = XmlUtility.GetAttributeAsBoolean(reader, "IsGroup", false);
                        reader.Read();
                        // This reads the Name text and leaves the reader after Name, ready for the
                        // next sibling search.
                        string name = reader.ReadElementString();

                        this.AddReviewer(name, id, isGroup);
                    }
                    while (reader.ReadToNextSibling("Reviewer"));
                    // Closes Reviewers; the ReadEndElement that follows closes ReviewerOptions.
                    reader.ReadEndElement();
                }
                else
                {
                    reader.Read();
                }
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Writes the XML.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="provider">The provider.</param>
        public void WriteXml(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("ReviewerOptions");
            // Invariant culture writes "True"/"False", which the reader parses back regardless of
            // locale.
            writer.WriteAttributeString("RequireAll", this.RequireAll.ToString(CultureInfo.InvariantCulture));
            writer.WriteStartElement("Reviewers");

            foreach (User reviewer in reviewers)
            {
                writer.WriteStartElement("Reviewer");
                writer.WriteAttributeString("Id", reviewer.Id.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("IsGroup", reviewer.IsGroup.ToString(CultureInfo.InvariantCulture));
                writer.WriteElementString("Name", reviewer.Name);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
