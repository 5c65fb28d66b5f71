using System;
using System.IO;
using System.Xml;
using ObnevioImaging;
using System.Diagnostics;

namespace Obnevio.DocumentServices
{
	/// <summary>
	/// A class wrapper for source documents of type XML.  Since XML files should never be
	/// volumized, this volume file simply returns one tar file entry containing the XML document
	/// as the source for the file.
	/// </summary>
	internal class XmlFileItem : IVolumeFile
	{
		public String FileName;
		public XmlDocument Source;

		public FileTarEntry[] GetTarEntries()
		{
			FileTarEntry[] ret = new FileTarEntry[1];
			// The initial 128 KB capacity is only a starting size; the stream grows for larger
			// documents. The stream is handed to the tar entry and not disposed here.
			MemoryStream dataStream = new MemoryStream(1024 * 128);
			// CloseOutput false keeps the memory stream open after saving, and CheckCharacters
			// false lets characters through unvalidated, so the document is written as it stands.
			XmlWriter xmlWriter = XmlWriter.Create(dataStream, new XmlWriterSettings()
			{
				CheckCharacters = false,
				CloseOutput = false,
				Indent = false,
				NewLineOnAttributes = false,
			});
			this.Source.Save(xmlWriter);
			// Rewinds so the tar entry reads the document from its first byte rather than from the
			// end of what was written.
			dataStream.Seek(0, SeekOrigin.Begin);
			ret[0] = new FileTarEntry(FileName, dataStream);
			return ret;
		}

		public void Process()
		{
		}

		public void Cleanup()
		{
		}
	}
}
