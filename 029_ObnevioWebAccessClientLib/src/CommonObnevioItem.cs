using System;

namespace Obnevio.WebAccess.ClientLib
{
    /// <summary>
    /// Stores a metadata item id and name.
    /// </summary>
    public class CommonObnevioItem
    {
        /// <summary>
        /// Id value for an item whose database id is not known.
        /// </summary>
        protected const int UnknownId = -1;

        #region Properties

        /// <summary>
        /// Unique name of this item.
        /// </summary>
        public String Name { get; protected set; }

        /// <summary>
        /// Unique database id of this item.
        /// </summary>
        public int Id { get; protected set; }

        /// <summary>
        /// The repository identifier.
        /// </summary>
        public String Repository { get; protected set; }

        /// <summary>
        /// User who retrieved this item.
        /// </summary>
        public String User { get; protected set; }

        /// <summary>
        /// The TimeStamp of when the object was created in memory.
        /// </summary>
        public DateTime TimeStamp { get; private set; }

        #endregion Properties

        /// <summary>
        /// Leaves Name, Repository and User null; Id starts as UnknownId.
        /// </summary>
        protected CommonObnevioItem()
        {
            Id = UnknownId;
            // TimeStamp records when this object was built, in UTC, not when the item was stored.
            TimeStamp = DateTime.UtcNow;
        }

        protected CommonObnevioItem(string name, int id, string repository, string user)
        {
            Name = name;
            Id = id;
            Repository = repository;
            User = user;
            TimeStamp = DateTime.UtcNow;
        }
    }
}
