namespace Obnevio.BatchProcessor.Runtime
{
	/// <summary>
	/// Defines how an item is added to a container.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The struct is used as the <see cref="T:Obnevio.BatchProcessor.Runtime.IContainer"/> interface's <b>AddItemOptions</b> parameter.
	/// </para>
	/// </remarks>
	public struct AddItemOptions
	{
		/// <summary>
		/// Append the item to the end of the container's Items collection.
		/// </summary>
		public const int AddAtEnd = -1;
		
		/// <summary>
		/// The container doesn't care where the item is added.
		/// </summary>
		public const int DontCare = -1;

        /// <summary>
        /// AddAtEnd and DontCare share the value -1, so a container receiving -1 cannot tell them
        /// apart. UnknownIndex uses int.MinValue so it never collides with -1 or with any
        /// non-negative index. A default struct has SuggestedIndex 0, meaning the start.
        /// </summary>
        public const int UnknownIndex = int.MinValue;
	
		/// <summary>
		/// Suggested index for the added item.
		/// </summary>
		public int SuggestedIndex;
		
		/// <summary>
		/// Containers can select the added item after it is added.
		/// </summary>
		/// <remarks>
		/// <para>
		/// <b>True</b> if the <see cref="T:Obnevio.BatchProcessor.Runtime.IContainer"/> selects the added item; otherwise, <b>false</b>.
		/// </para>
		/// </remarks>
		public bool SelectAfterAdd;

		/// <summary>
		/// Marks the container as changed, so the session is saved with the added item.
		/// </summary>
		public bool FlagForSave;
	}
}
