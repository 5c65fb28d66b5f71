namespace Obnevio.QuickFields.Processes.Revision
{
	[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute( "Microsoft.Design", "CA1041:ProvideObsoleteAttributeMessage" )]
	public class DataProcessAction
	{
		///<summary>
		/// Clones the DataProcessAction.
		///</summary>
		///<returns>
		///A new DataProcessAction that is a copy of this instance.
		///</returns>
		public virtual DataProcessAction Clone()
		{
			// Always returns the base type. A derived class that does not override this gets a
			// plain DataProcessAction back.
			return new DataProcessAction();
		}

		/// <summary>
		/// Write XML from a DataProcessAction.
		/// </summary>
		/// <param name="writer">The XmlWriter to write the xml.</param>
		/// <param name="provider">The IServiceProvider to pass onto the fields.</param>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute( "Microsoft.Design", "CA1062:Validate arguments of public methods" )]
		public void WriteXml( global::System.Xml.XmlWriter writer, global::System.IServiceProvider provider )
		{
			// The element name is the unqualified runtime type name, so renaming a derived class
			// changes what is written and what ReadXml accepts.
			writer.WriteStartElement( this.GetType().Name );

			// XmlWriter only accepts attributes before any child content, so the attribute hook
			// must run first.
			this.OnWriteXmlAttributes( writer, provider );
			this.OnWriteXmlProperties( writer, provider );

			writer.WriteEndElement();
		}

		/// <summary>
		/// Read XML for a DataProcessAction.
		/// </summary>
		/// <param name="reader">The XmlReader to read the xml from.</param>
		/// <param name="version">The version of the xml storage being read.</param>
		/// <param name="provider">The IServiceProvider to pass onto the fields being read.</param>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute( "Microsoft.Design", "CA1062:Validate arguments of public methods" )]
		public void ReadXml( global::System.Xml.XmlReader reader, global::System.Version version, global::System.IServiceProvider provider )
		{
			string elementName = this.GetType().Name;
			// The reader must sit on a start tag named after this runtime type. Otherwise nothing
			// is read and the position is left unchanged.
			if ( reader.Name == elementName )
			{
				// Attributes are read while the reader is still on the start tag. After the
				// following Read they can no longer be reached.
				this.OnReadXmlAttributes( reader, version, provider );

				// An empty element has no end tag, so ReadEndElement would throw. A single Read
				// steps past it instead. This happens whenever the write hooks produce no child
				// content.
				if ( reader.IsEmptyElement )
				{
					reader.Read();
					return;
				}

				reader.Read();

				// OnReadXmlProperties must leave the reader on this action's end tag for
				// ReadEndElement.
				this.OnReadXmlProperties( reader, version, provider );

				reader.ReadEndElement();
			}
		}

		///<summary>
		/// In a derived class, writes custom properties into XML.
		///</summary>
		///<param name="writer">The XmlWriter used to write XML.</param>
		///<param name="provider">The IServiceProvider to pass onto the fields.</param>
		protected virtual void OnWriteXmlProperties( global::System.Xml.XmlWriter writer, global::System.IServiceProvider provider ) { }

		///<summary>
		/// In a derived class, reads custom properties from XML.
		///</summary>
		///<param name="reader">The XmlReader used to read XML.</param>
		///<param name="version">The version of the xml storage being read.</param>
		///<param name="provider">The IServiceProvider to pass onto the fields being read.</param>
		protected virtual void OnReadXmlProperties( global::System.Xml.XmlReader reader, global::System.Version version, global::System.IServiceProvider provider ) { }

		///<summary>
		/// In a derived class, writes custom attributes into XML.
		///</summary>
		///<param name="writer">The XmlWriter used to write XML.</param>
		///<param name="provider">The IServiceProvider to pass onto the fields.</param>
		protected virtual void OnWriteXmlAttributes( global::System.Xml.XmlWriter writer, global::System.IServiceProvider provider ) { }

		///<summary>
		/// In a derived class, reads custom attributes from XML.
		///</summary>
		///<param name="reader">The XmlReader used to read XML.</param>
		///<param name="version">The version of the xml storage being read.</param>
		///<param name="provider">The IServiceProvider to pass onto the fields being read.</param>
		protected virtual void OnReadXmlAttributes( global::System.Xml.XmlReader reader, global::System.Version version, global::System.IServiceProvider provider ) { }
	}
}
