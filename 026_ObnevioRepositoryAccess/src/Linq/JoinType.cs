/*
 * Internal join kinds; with no explicit values, Cross is 0 and Inner is 1.
 */
namespace Obnevio.RepositoryAccess.Linq
{
	enum JoinType
	{
		Cross,
		Inner
	}
}
