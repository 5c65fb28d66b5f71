using System.Collections;



namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// An interface represents the result of the IUserAreaInfo.GetEntryListing.
	/// </summary>
	public interface IUserAreaEntryListing : IEntryListingBase, IEnumerable
	{
		/// <summary>
		/// Gets information about the user area being listed.
		/// </summary>
		IUserAreaInfo UserArea {get;}
	}
}
