using System;
using System.Linq;
using System.Xml;
using Obnevio.HttpClient;
using Newtonsoft.Json;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Contains information about the indexing configuration
	/// of a repository along with indexing status information.
	/// </summary>
	[Serializable]
	public sealed class IndexingStatusReport
	{
		/// <summary>
		/// The current system indexing status.
		/// </summary>
		public IndexingStatus Status { get; private set; }
		/// <summary>
		/// The <see cref="IDocument.ID"/> of the entry that was
		/// in the process of being indexed.
		/// </summary>
		public int CurrentlyIndexingEntry { get; private set; }
		/// <summary>
		/// The <see cref="IDocument.ID"/> of the entry that was
		/// last indexed.
		/// </summary>
		public int LastIndexedEntry { get; private set; }

		/// <summary>
		/// Integer arrays for recently indexed document counts (1 minute,
		/// 5 minutes, 15 minutes intervals).
		/// </summary>
		public int[] RecentDocumentIndexCounts { get { return new int[] { docIndexedInLastOneMin, docIndexedInLastFiveMin, docIndexedInLastFifteenMin }; } }

		/// <summary>
		/// Integer arrays for recently indexed page counts (1 minute,
		/// 5 minutes, 15 minutes intervals).
		/// </summary>
		public int[] RecentPageIndexCounts { get { return new int[] { pageIndexedInLastOneMin, pageIndexedInLastFiveMin, pageIndexedInLastFifteenMin }; } }

		/// <summary>
		/// The number of
		/// documents that were indexed over
		/// the last minute.
		/// </summary>
		private int docIndexedInLastOneMin;
		/// <summary>
		/// The number of pages from documents that were
		/// over the last minute.
		/// </summary>
		private int pageIndexedInLastOneMin;
		/// <summary>
		/// The number of
		/// documents that were indexed
		/// over the last 5 minutes.
		/// </summary>
		private int docIndexedInLastFiveMin;
		/// <summary>
		/// The number of pages
		/// from documents that were indexed
		/// over the last 5 minutes.
		/// </summary>
		private int pageIndexedInLastFiveMin;
		/// <summary>
		/// The number of documents
		/// that were indexed over the last
		/// 15 minutes.
		/// </summary>
		private int docIndexedInLastFifteenMin;
		/// <summary>
		/// The number of
		/// pages from documents
		/// that were indexed over
		/// the last 15 minutes.
		/// </summary>
		private int pageIndexedInLastFifteenMin;

		/// <summary>
		/// Whether the indexing engine is currently in the process of
		/// merging an index.
		/// </summary>
		public bool IsMergingIndex { get; private set; }
		/// <summary>
		/// Whether the indexing engine is currently in the process of
		/// optimizing an index.
		/// </summary>
		public bool IsOptimizingIndex { get; private set; }
		/// <summary>
		/// The current progress of index optimization (0 represents
		/// no progress; 100 represents completion).
		/// </summary>
		public int OptimizationProgress { get; private set; }
		/// <summary>
		/// The reason for the index optimization that's occurring.
		/// </summary>
		public string OptimizationPurpose { get; private set; }
		/// <summary>
		/// Whether or not there are still tasks in the index queue.
		/// </summary>
		public bool IsQueueEmpty { get; private set; }

		/// <summary>
		/// Purpose starts empty rather than null, so it stays empty when the server omits it.
		/// </summary>
		internal IndexingStatusReport()
		{
			OptimizationPurpose = "";
		}

		internal void Refresh(ISession session)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			using (HttpRequest req = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/indexstatus")))
			using (HttpResponse resp = SessionHelper.SendRequest(session, req))
			{
				if (resp.StatusCode != 200)
					throw ProtocolUtil.DecodeError(resp);
				// An empty body is refused; a body missing some elements keeps the defaults for
				// those fields.
				if (resp.ContentLength == 0)
					throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

				XmlReader reader = XmlUtil.GetStdReader(resp.GetResponseStream());
				FromXml(reader);
			}
		}

		private void FromXml(XmlReader reader)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					// Elements are matched by local name only, with no namespace check, unlike the
					// readers in IndexConfiguration.
					switch (reader.LocalName)
					{
						case "index-status":
							string status = reader.ReadString();
							// An unknown status string leaves Status as it was, which on a new
							// report is the enum's default value.
							if (status == "down")
								Status = IndexingStatus.Stopped;
							else if (status == "normal")
								Status = IndexingStatus.Idle;
							else if (status == "indexing")
								Status = IndexingStatus.Indexing;
							else if (status == "paused")
								Status = IndexingStatus.Paused;
							break;
						case "index-current-doc":
							CurrentlyIndexingEntry = XmlConvert.ToInt32(reader.ReadString());
							break;
						case "index-last-doc":
							LastIndexedEntry = XmlConvert.ToInt32(reader.ReadString());
							break;
						case "index-doc-one-min":
							docIndexedInLastOneMin = XmlConvert.ToInt32(reader.ReadString());
							break;
						case "index-page-one-min":
							pageIndexedInLastOneMin = XmlConvert.ToInt32(reader.ReadString());
							break;
						case "index-doc-five-min":
							docIndexedInLastFiveMin = XmlConvert.ToInt32(reader.ReadString());
							break;
						case "index-page-five-min":
							pageIndexedInLastFiveMin = XmlConvert.ToInt32(reader.ReadString());
							break;
						case "index-doc-fifteen-min":
							docIndexedInLastFifteenMin = XmlConvert.ToInt32(reader.ReadString());
							break;
						case "index-page-fifteen-min":
							pageIndexedInLastFifteenMin = XmlConvert.ToInt32(reader.ReadString());
							break;
						// The server's dumping element is what fills IsMergingIndex.
						case "index-dumping":
							IsMergingIndex = XmlUtil.ToBoolean(reader.ReadString());
							break;
						case "index-optimizing":
							IsOptimizingIndex = XmlUtil.ToBoolean(reader.ReadString());
							break;
						case "index-optimize-progress":
							OptimizationProgress = XmlConvert.ToInt32(reader.ReadString());
							break;
						case "index-optimize-purpose":
							OptimizationPurpose = reader.ReadString();
							break;
						case "index-is-queue-empty":
							IsQueueEmpty = XmlUtil.ToBoolean(reader.ReadString());
							break;
					}
				}
			}
		}
	}
}
