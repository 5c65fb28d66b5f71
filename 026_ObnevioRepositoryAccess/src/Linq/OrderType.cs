/*
 * Internal sort direction; Ascending is zero, so it is the default value.
 */
namespace Obnevio.RepositoryAccess.Linq
{
	enum OrderType
	{
		Ascending	= 0,
		Descending	= 1
	}
}
