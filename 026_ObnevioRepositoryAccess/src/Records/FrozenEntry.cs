using System;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess.Records
{
    /// <summary>
    /// The FrozenEntry struct.
    /// </summary>
	[Serializable]
    public struct FrozenEntry : IEquatable<FrozenEntry>
    {
        /// <summary>
        /// A struct, so a copy taken from the list does not change the stored entry.
        /// </summary>
        private int entryId;
        private DateTime frozenDate;
        private LFSecurityIdentifier freezerSid;

        /// <summary>
        /// Constructor to create a new <code> FrozenEntry </code> object.
        /// </summary>
        /// <param name="entryId">Specify an entry id.</param>
        public FrozenEntry(int entryId)
            : this(entryId, DateTime.MinValue, new LFSecurityIdentifier("S-1-0-0"))
        {
        }

        /// <summary>
        /// Internal constructor to create a new <code> FrozenEntry </code> object with the specified parameters.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="frozenOn">The date when the entry was frozen on.</param>
        /// <param name="freezer"> The SID of the user that froze the entry.</param>
        internal FrozenEntry(int entryId, DateTime frozenOn, LFSecurityIdentifier freezer)
        {
            this.entryId = entryId;
            this.frozenDate = frozenOn;
            this.freezerSid = freezer;
        }

        /// <summary>
        /// Gets the security indentifier (SID) of the user that froze this entry.
        /// </summary>
        public LFSecurityIdentifier FreezerSid
        {
            get
            {
                // default(FrozenEntry) has a null SID, so it is filled in lazily; on a struct copy
                // this change does not reach the original.
                if (this.freezerSid == null)
                {
                    this.freezerSid = new LFSecurityIdentifier("S-1-0-0");
                }


                return this.freezerSid;
            }
            internal set
            {
                if (value != this.freezerSid)
                {
                    this.freezerSid = value;
                }
            }
        }

        /// <summary>
        /// Gets the frozen date of the entry. 
        /// </summary>
        public DateTime FrozenDate
        {
            get
            {
                return this.frozenDate;
            }
            internal set
            {
                if (value != this.frozenDate)
                {
                    this.frozenDate = value;
                }
            }
        }

        /// <summary>
        /// Gets the entry id of the frozen entry. 
        /// </summary>
        public int EntryId
        {
            get
            {
                return this.entryId;
            }
            set
            {
                if (value != this.entryId)
                {
                    this.entryId = value;
                }
            }
        }

        //NOTE:  Equals and == operator have been overwritten to compare two FrozenEntries by value.  
        //However, the Equals(FrozenEntry others) function will make a copy of the FrozenEntry being 
        //passed in as a paramater.  Because of this, the GetHashCode must be set to return the hash code 
        //of the value rather than the address for this to work correctly with C# dictionaries.

        //Also, values in a Dictionary may contain duplicates, but keys must not contain duplicates.  Therefore, you may
        // have problems adding entries with the same id but different freezer or freeze date.  For this special case,
        // you may need to create another wrapper class around IDictionary to check for duplicates.
        #region Equals/Operators


        public static bool operator ==(FrozenEntry fentry1, FrozenEntry fentry2)
        {
            // The SID comparison uses LFSecurityIdentifier's == operator, which may compare
            // references if that type does not overload it.
            return ((fentry1.EntryId == fentry2.EntryId) &&
                (fentry1.FrozenDate == fentry2.FrozenDate) &&
                (fentry1.FreezerSid == fentry2.FreezerSid));
        }

        public static bool operator !=(FrozenEntry fentry1, FrozenEntry fentry2)
        {
            return ((fentry1.EntryId != fentry2.EntryId) ||
                (fentry1.FrozenDate != fentry2.FrozenDate) ||
                (fentry1.FreezerSid != fentry2.FreezerSid));

        }

        public override int GetHashCode()
        {
            // The SID is shifted by 12 bits and the date by 8, so for example EntryId 5 is XORed
            // with hashes that have had their low bits moved up; entries equal under == get equal
            // hashes.
            return this.EntryId ^ (this.FrozenDate.GetHashCode() << 8) ^ (this.FreezerSid.GetHashCode() << 12);
        }

        public bool Equals(FrozenEntry other)
        {
            return (this == other);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is FrozenEntry))
            {
                return false;
            }

            return (this == ((FrozenEntry)obj));
        }


        #endregion Equals/Operators

        /// <summary>
        /// Syntactic sugar.
        /// </summary>
        /// <returns>Returns the string of a FrozenEntry object in the form:
        ///   "(Entry ID, Freezer SID, Freeze Date)".
        /// </returns>
        public override string ToString()
        {
            string returnString = string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0}, {1}, {2})", this.EntryId, this.FreezerSid, this.FrozenDate);

            return returnString;
        }
    }
}
