using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Contains a collection of information about the user area, including its name, identifier, description, volume, and so on.
	/// </summary>
	/// <remarks>
	///	<para>
	///	Instances of <see cref="IUserAreaInfo"/> contain information about the <see cref="UserArea"/>, including its user area id, name, and description. A single instance is scoped to an
	/// individual session. Even if the server notifies
	/// this <see cref="UserArea"/> that information about the <see cref="UserArea"/> has changed, a new <see cref="IUserAreaInfo"/> object will be created 
	/// and this object will not change.
	/// </para>
	/// </remarks>
	public interface IUserAreaInfo : IObnevioObject
	{
		/// <summary>
		/// Populates the serialization data of this user area.
		/// </summary>
		void GetObjectData(SerializationInfo info, System.Runtime.Serialization.StreamingContext context);
		/// <summary>
		/// Gets the id of this user area.
		/// </summary>
		int Id { get;  }

		/// <summary>
		/// Gets the name of this user area.
		/// </summary>
		string Name { get; set;  }

		/// <summary>
		/// Gets the comment of this user area.
		/// </summary>
		string Comment { get; set;  }

		/// <summary>
		/// Gets the data of this user area.
		/// </summary>
		string Data { get; set;  }

		/// <summary>
		/// Add an entry to a UserArea. This function is only valid on a UserArea
		/// object created from GetUserArea() function.
		/// </summary>
		void AddEntry(int entryId);

		/// <summary>
		/// Add the entry to the UserArea.
		/// </summary>
		/// <param name="entry"></param>
		void AddEntry(IEntryInfo entry);

		/// <summary>
		/// Remove the entry from the UserArea.
		/// </summary>
		/// <param name="entryId"></param>
		void RemoveEntry(int entryId);

		/// <summary>
		/// Remove the entry from the UserArea.
		/// </summary>
		/// <param name="entry"></param>
		void RemoveEntry(IEntryInfo entry);

		/// <summary>
		/// Start enumerating entries in the UserArea.
		/// </summary>
		IUserAreaEntryListing GetEntryListing(EntryListingSettings settings);

		/// <summary>
		/// Start enumerating entries in the UserArea.
		/// </summary>
		IUserAreaEntryListing GetEntryListing(EntryListingSettings settings, int preload);

		/// <summary>
		/// Deletes the user area object. This function is only valid on a UserArea
		/// object created from GetUserArea() function.
		/// </summary>
		void Delete();

		/// <summary>
		/// Resets the custom order of entries in the UserArea. This function
		/// is only valid on a UserArea object created from GetUserArea() function.
		/// </summary>
		/// <param name="entryOrder"></param>
		void ResetPosition(List<int> entryOrder);
	}
}
