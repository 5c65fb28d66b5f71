using Obnevio.RepositoryAccess.Properties;
using System;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Represents the response to a request about its Catalog
	/// </summary>
	public sealed class CatalogConnectionInfo
	{
		internal CatalogConnectionInfo(XmlReader reader)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			//
			// Starts at the top of our message, not the root.
			//
			if (!reader.ReadToFollowing("catalog-conn-status-info", "http://obnevio.com/namespaces/cr/"))
			{
				throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
			}
			// Reads every element up to the end of the stream, not only the children of
			// catalog-conn-status-info.
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element && !(reader.NamespaceURI != "http://obnevio.com/namespaces/cr/"))
				{
					// The text is read before the switch. LocalName is still the element's name,
					// because ReadString stops on its end tag.
					var reader_string = reader.ReadString();

					switch (reader.LocalName)
					{
						case "catalog-conn-status":
							// The number is cast to the enum without a range check, so unknown
							// codes pass through as they are.
							State = (CatalogConnectionState)XmlConvert.ToInt32(reader_string);
							break;
						case "catalog-id":
							// An empty id is skipped and leaves Guid.Empty. The continue only ends
							// this loop pass.
							if (string.IsNullOrEmpty(reader_string))
								continue;
							CatalogId = XmlConvert.ToGuid(reader_string);
							break;
						case "catalog-name":
							CatalogName = reader_string;
							break;
						case "catalog-repo-uuid":
							if (string.IsNullOrEmpty(reader_string))
								continue;
							RepositoryUuid = XmlConvert.ToGuid(reader_string);
							break;
						case "catalog-lfs-serv-name":
							LFSName = reader_string;
							break;
						case "catalog-lfs-port":
							if (string.IsNullOrEmpty(reader_string))
								continue;
							LFSPort = XmlConvert.ToInt32(reader_string);
							break;
						//----------------------------------------------------------------------------
						// Error information provided if catalog connection failed. These
						// are LFS error codes, not HTTP errors.
						//----------------------------------------------------------------------------
						case "catalog-lfs-err-code":
							if (string.IsNullOrEmpty(reader_string))
								continue;
							// The error code is parsed through Int32Converter, which also accepts
							// hexadecimal forms such as "0x1F" = 31, and is then passed through
							// XmlConvert as a decimal string.
							LFSReturnError = XmlConvert.ToInt32(new System.ComponentModel.Int32Converter().ConvertFromString(reader_string).ToString());
							break;
						case "catalog-lfs-err-msg":
							LFSReturnMessage = reader_string;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Repository name that the FTS Catalog is attached to.
		/// </summary>
		public string LFSName { get; private set; }

		/// <summary>
		/// LFS port this catalog is attached to.
		/// </summary>
		public int LFSPort { get; private set; }

		/// <summary>
		/// Repository UUID that the FTS Catalog is attached to.
		/// </summary>
		public Guid RepositoryUuid { get; private set; }

		/// <summary>
		/// Catalog UUID that the FTS Catalog uses.
		/// </summary>
		public Guid CatalogId { get; private set; }

		/// <summary>
		/// Catalog name that the FTS Catalog is using.
		/// </summary>
		public string CatalogName { get; private set; }

		/// <summary>
		/// <see cref="CatalogConnectionState"/>
		/// </summary>
		public CatalogConnectionState State { get; private set; }

		/// <summary>
		/// LF Repository error code associated with this FTS connection.
		/// </summary>
		public int LFSReturnError { get; private set; }

		/// <summary>
		/// LF Repository message associated with this FTS connection.
		/// </summary>
		public string LFSReturnMessage { get; private set; }
	}
}
