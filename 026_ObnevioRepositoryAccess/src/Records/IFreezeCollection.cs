namespace Obnevio.RepositoryAccess.Records
{
	//ADO.NET Repository API. Collection interface representing information about frozen entries.
	public interface IFreezeCollection : System.Collections.Generic.IReadOnlyList<IFreezeInfo>
	{
		void CopyTo(IFreezeInfo[] array);
		/// <summary>
		/// Same shape as List&lt;T&gt;.CopyTo: copies count items starting at index into array at
		/// arrayIndex.
		/// </summary>
		void CopyTo(int index, IFreezeInfo[] array, int arrayIndex, int count);
	}
}
