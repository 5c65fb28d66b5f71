namespace Obnevio.RepositoryAccess.Records
{
	//ADO.NET Interface representing a collection of transfers.
	public interface ITransferCollection : System.Collections.Generic.IList<TransferInfo>, System.Collections.Generic.IReadOnlyList<TransferInfo>
	{
		/// <summary>
		/// Deriving from both IList&lt;T&gt; and IReadOnlyList&lt;T&gt; makes Count and the indexer
		/// ambiguous on a variable of this type; cast to one base first.
		/// </summary>
		void CopyTo(int index, TransferInfo[] array, int arrayIndex, int count);
		void CopyTo(TransferInfo[] array);
	}
}
