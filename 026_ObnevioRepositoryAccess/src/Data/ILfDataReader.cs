/*
 * Extends IDataReader with repository reads: blobs as Stream, clobs as TextReader, blob metadata,
 * entry paths, context-hit listings and provider-specific values.
 */
using System;
using System.Data;
using System.IO;

using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Data;


namespace Obnevio.RepositoryAccess.Data
{
	//ADO.NET Repository API. ADO.NET result reader interface.
	public interface ILfDataReader : IDataReader
	{
		bool HasRows {get;}
		LongOperation Status{get;}

		/// <summary>
		/// Blob, blob-info, clob and context-hit reads each pair a column-ordinal form with an id
		/// form: a Guid for blobs and clobs, and a string for context hits.
		/// </summary>
		Stream GetBlob(int ordinal);
		Stream GetBlobById(Guid blobId);
		string GetBlobExtension(int ordinal);
		BlobInfo GetBlobInfo(int ordinal);
		BlobInfo GetBlobInfoById(Guid blobId);
		string GetBlobMimeType(int ordinal);
		string GetBlobType( int ordinal );
		TextReader GetClob(int ordinal);
		TextReader GetClobById(Guid clobId);
		ContextHitListing GetContextHits(int ordinal, int preload);
		ContextHitListing GetContextHitsById(string id, int preload);
		string GetEntryPath(int ordinal);
		Type GetProviderSpecificFieldType(int ordinal);
		object GetProviderSpecificValue(int ordinal);
		int GetProviderSpecificValues(object[] values);
	}
}
