/*
 * Adds a page range string to a process proxy and carries it through session saving, session
 * loading and publishing.
 */
using System;
using System.Xml;

using Obnevio.ComponentModel;
using Obnevio.Base;
using Obnevio.BatchProcessor.Scanning.Logging;

namespace Obnevio.BatchProcessor.ComponentModel
{
	public abstract class PagedProcessProxy : ProcessProxy
	{
		public PagedProcessProxy(string progID): base(progID)
		{
		}

		[EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions=false)]
		public virtual string PageRange
		{
			get { return pageRange; }
			set { pageRange = value; }
		}
		private string pageRange;


		protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
		{
			base.OnReadSessionXmlProperties(reader, version, provider);
			// Reading follows the same order the write method uses: base properties first, then a
			// PageRange element. ReadElementString throws if the reader is not on that element.
			this.PageRange = reader.ReadElementString("PageRange");
		}

		protected override void OnWriteSessionXmlProperties(System.Xml.XmlWriter writer, IServiceProvider provider)
		{
			base.OnWriteSessionXmlProperties(writer, provider);
			writer.WriteElementString("PageRange", this.PageRange);
		}

		protected override void OnPublishPageRange(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement("PageRange");
			// When published, the range goes out as a Range attribute, while session XML stores it
			// as element text.
			writer.WriteAttributeString("Range", this.PageRange);
			writer.WriteEndElement();
		}

	}
}
