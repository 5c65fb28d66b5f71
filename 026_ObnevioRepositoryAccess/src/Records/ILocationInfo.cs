/*
 * Holds a location's contact details: an address, a fax, and two each of contacts, email addresses
 * and phone numbers. Only Id and IsComplete lack setters.
 */
namespace Obnevio.RepositoryAccess.Records
{
	//ADO.NET Repository API. Interface representing a location.
	public interface ILocationInfo : IObnevioObject
	{
		string Address { get; set; }
		string Contact1 { get; set; }
		string Contact2 { get; set; }
		string Description { get; set; }
		string Email1 { get; set; }
		string Email2 { get; set; }
		string Fax { get; set; }
		int Id { get; }
		bool IsComplete { get; }
		string Name { get; set; }
		string Phone1 { get; set; }
		string Phone2 { get; set; }

		void Delete();
	}
}
