using System;
using MileVia.Data.Serialization;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Contains a collection of information about the user area entry, including its name, identifier, description, volume, and so on.
	/// </summary>
	/// <remarks>
	///	<para>
	///	Instances of <see cref="IUserAreaEntryInfo"/> contain information about the <see cref="UserAreaEntry"/>, including its entry id, the user area containing the entry, and so on.
	/// A single instance is scoped to an individual session. Even if the server notifies this <see cref="UserAreaEntry"/> that information about the <see cref="UserAreaEntry"/> has changed, a new <see cref="IUserAreaEntryInfo"/> object will be created and this object will not change.
    /// </para>
    /// </remarks>
    public interface IUserAreaEntryInfo : IObnevioObject
	{
		/// <summary>
		/// Gets or sets the position of this item within the user area.
        /// </summary>
		int Position { get; set;  }

		/// <summary>
		/// Gets the last time that this entry was modified.
		/// </summary>
		DateTime LastModificationTime { get;  }

		/// <summary>
		/// Gets or sets the comment of this entry.
		/// </summary>
		String Comment { get; set;  }
		
		/// <summary>
		/// Gets or sets the data of this entry.
		/// </summary>
		String Data { get; set;  }
		
		/// <summary>
		/// Gets the id of this entry.
		/// </summary>
		int EntryId { get;  }
		
		/// <summary>
		/// Gets the id of this entry's user area.
		/// </summary>
		int UserAreaId { get;  }

		/// <summary>
		/// Gets the name of this entry's user area.
		/// </summary>
		String UserAreaName { get;  }

		/// <summary>
		/// Save the entry information.
		/// </summary>
		void Save(bool overwrite, bool addtotop);

		/// <summary>
		/// Move the entry after the input entry.
		/// </summary>
		void MoveAfterEntry(int DstEntryId);

		/// <summary>
		/// Move the entry to the top.
		/// </summary>
		void MoveToTop();

		/// <summary>
		/// Move the entry to the bottom.
		/// </summary>
		void MoveToBottom();
    }
}
