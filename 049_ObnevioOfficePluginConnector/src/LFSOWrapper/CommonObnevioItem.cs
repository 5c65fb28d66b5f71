using System;
using System.Linq;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// toolkits common model for base entry information
    /// </summary>
    public class CommonObnevioItem
    {
        /// <summary>
        /// Represents an unknown id.
        /// </summary>
        protected const int UnknownId = -1;

        /// <summary>
        ///Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public String Name
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        public int Id
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the repository.
        /// </summary>
        /// <value>The repository.</value>
        public string Repository
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <value>The user.</value>
        public string User
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the time stamp.
        /// </summary>
        /// <value>The time stamp.</value>
        public DateTime TimeStamp
        {
            get;
            private set;
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="CommonObnevioItem"/> class from being created.
        /// </summary>
        protected CommonObnevioItem()
        {
            // Default construction marks the id unknown (-1) and leaves Name, Repository and User
            // null.
            Id = CommonObnevioItem.UnknownId;
            // The timestamp is taken in UTC at construction and cannot be changed afterwards,
            // because its setter is private.
            TimeStamp = DateTime.UtcNow;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonObnevioItem"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="id">The id.</param>
        /// <param name="repository">The repository.</param>
        /// <param name="user">The user.</param>
        protected CommonObnevioItem(String name, int id, String repository, String user)
        {
            Name = name;
            Id = id;
            Repository = repository;
            User = user;
            // Every constructor stamps the creation time the same way.
            TimeStamp = DateTime.UtcNow;
        }
    }
}
