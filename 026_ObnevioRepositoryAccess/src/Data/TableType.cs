namespace Obnevio.RepositoryAccess.Data
{
	/// <summary>
	/// Values start at 0, so default(TableType) is BuiltIn.
	/// </summary>
	public enum TableType
	{
		BuiltIn			= 0,
		External		= 1,
		BindVariables	= 2,
		// Other names of the built-in query tables, as older code names them.
		Default			= BuiltIn,
		Query			= BuiltIn
	}
}
