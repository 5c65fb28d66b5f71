/*
 * Internal list of aggregate kinds, Count through Average, numbered 0 to 4.
 */
namespace Obnevio.RepositoryAccess.Linq
{
	enum AggregateType
	{
		Count		= 0,
		Min			= 1,
		Max			= 2,
		Sum			= 3,
		Average		= 4
	}
}
