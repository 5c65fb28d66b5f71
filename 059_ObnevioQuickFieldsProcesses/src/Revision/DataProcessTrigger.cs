namespace Obnevio.QuickFields.Processes.Revision
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Xml;
	using Obnevio.BatchProcessor.ComponentModel;
	using Obnevio.Serialization;

	/// <summary>
	/// A trigger is stored as an element named after its runtime type. Renaming a derived class
	/// therefore changes the element name, and XML saved under the old name is no longer read.
	/// </summary>
	[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute( "Microsoft.Design", "CA1041:ProvideObsoleteAttributeMessage" )]
	public class DataProcessTrigger
	{
		private List<FieldProperties> fields = new List<FieldProperties>();
		private Keys acceleratorKey;
		private bool whenSent;
		private bool whenViewed;
		/// <summary>
		/// Processing is on by default, and ReadXml falls back to true when the WhenProcessed
		/// attribute is absent. A new trigger and one read from XML without the attribute therefore
		/// agree.
		/// </summary>
		private bool whenProcessed = true;

		///<summary>
		/// Fields associated with this trigger.
		///</summary>
		public List<FieldProperties> Fields
		{
			get
			{
				return this.fields;
			}
			set
			{
				// The list is taken as given. A null list makes WriteXml throw when it enumerates
				// the fields.
				this.fields = value;
			}
		}

		///<summary>
		/// The accelerator key.
		///</summary>
		public Keys AcceleratorKey
		{
			get
			{
				return this.acceleratorKey;
			}
			set
			{
				this.acceleratorKey = value;
			}
		}

		///<summary>
		/// Specifies that the agent should run the process when the document is sent to QuickFields, or the View button is clicked.
		///</summary>
		public virtual bool WhenSent
		{
			get
			{
				return this.whenSent;
			}
			set
			{
				this.whenSent = value;
			}
		}

		///<summary>
		/// Specifies that the agent should run the process when the document is viewed in QuickFields.
		///</summary>
		public virtual bool WhenViewed
		{
			get
			{
				return this.whenViewed;
			}
			set
			{
				this.whenViewed = value;
			}
		}

		///<summary>
		/// Specifies that the agent should run the process when the document is processed by QuickFields.
		///</summary>
		public virtual bool WhenProcessed
		{
			get
			{
				return this.whenProcessed;
			}
			set
			{
				this.whenProcessed = value;
			}
		}

		///<summary>
		/// Clones the DataProcessTrigger.
		///</summary>
		///<returns>
		///A new DataProcessTrigger that is a copy of this instance.
		///</returns>
		public virtual DataProcessTrigger Clone()
		{
			// Creates an instance of the runtime type. OnCloned copies the members, so a derived class adds
			// its own state there.
			DataProcessTrigger copy = (DataProcessTrigger)Activator.CreateInstance( this.GetType(), true );
			this.OnCloned( copy );
			return copy;
		}

		/// <summary>
		/// Write XML from a DataProcessTrigger.
		/// </summary>
		/// <param name="writer">The XmlWriter to write the xml.</param>
		/// <param name="provider">The IServiceProvider to pass onto the fields.</param>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute( "Microsoft.Design", "CA1062:Validate arguments of public methods" )]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute( "Microsoft.Design", "CA2208:InstantiateArgumentExceptionsCorrectly" )]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute( "Microsoft.Security", "CA2102:CatchNonClsCompliantExceptionsInGeneralHandlers" )]
		public void WriteXml( XmlWriter writer, IServiceProvider provider )
		{
			writer.WriteStartElement( GetType().Name );

			// These attribute names are the ones ReadXml looks up. A rename must change both
			// sides.
			XmlUtility.WriteAttributeString( writer, "WhenViewed", whenViewed );
			XmlUtility.WriteAttributeString( writer, "WhenSent", whenSent );
			XmlUtility.WriteAttributeString( writer, "WhenProcessed", whenProcessed );
			// The key is stored by enum name. Keys is a flags enum, so Keys.Control | Keys.F5 is
			// written as "F5, Control".
			writer.WriteAttributeString( "Key", acceleratorKey.ToString() );

			// Fields is written even when the list is empty, as <Fields />, and it always comes
			// before derived content.
			writer.WriteStartElement( "Fields" );
			foreach ( FieldProperties field in this.fields )
			{
				field.WriteXml( writer, provider );
			}
			writer.WriteEndElement();

			// Derived content follows Fields. ReadXml reads in the same order, so the two must
			// stay in step.
			OnWriteXmlProperties( writer, provider );

			writer.WriteEndElement();
		}

		/// <summary>
		/// Read XML for a DataProcessTrigger.
		/// </summary>
		/// <param name="reader">The XmlReader to read the xml from.</param>
		/// <param name="version">The version of the xml storage being read.</param>
		/// <param name="provider">The IServiceProvider to pass onto the fields being read.</param>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute( "Microsoft.Design", "CA1062:Validate arguments of public methods" )]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes" )]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute( "Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters" )]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute( "Microsoft.Design", "CA2204:Literals should be spelled correctly" )]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute( "Microsoft.Security", "CA2102:CatchNonClsCompliantExceptionsInGeneralHandlers" )]
		public void ReadXml( XmlReader reader, Version version, IServiceProvider provider )
		{
			string elementName = this.GetType().Name;
			if ( reader.Name == elementName )
			{
				// The attributes must be read while the reader is still on the start tag. After
				// the Read below they can no longer be reached.
				this.whenViewed = XmlUtility.GetAttributeAsBoolean( reader, "WhenViewed", false );
				this.whenSent = XmlUtility.GetAttributeAsBoolean( reader, "WhenSent", false );
				this.whenProcessed = XmlUtility.GetAttributeAsBoolean( reader, "WhenProcessed", true );
				this.acceleratorKey = XmlUtility.GetAttributeAsEnum<Keys>( reader, "Key", Keys.None );

				// There is no empty-element check here. WriteXml always writes a Fields child, so
				// the trigger element it produces always has content and an end tag.
				reader.Read();

				if ( reader.Name == "Fields" )
				{
					if ( reader.IsEmptyElement )
					{
						reader.Read();
					}
					else
					{
						reader.Read();

						// A non-empty Fields element is taken to hold at least one field. The loop
						// ends only on a node named Fields, so each FieldProperties.ReadXml must
						// move the reader past its own element.
						do
						{
							FieldProperties field = new FieldProperties();
							field.ReadXml( reader, version, provider );
							// Read fields are appended to the current list rather than replacing
							// it, so reading into a trigger that already holds fields keeps the
							// old ones too.
							this.fields.Add( field );
						} while ( reader.Name != "Fields" );

						reader.ReadEndElement();
					}
				}

				// Derived content is read after Fields, in the order WriteXml wrote it.
				OnReadXmlProperties( reader, version, provider );

				// Consumes the trigger's end tag. OnReadXmlProperties must leave the reader on it.
				reader.ReadEndElement();
			}
		}

		///<summary>
		/// In a derived class, takes custom members when cloning.
		///</summary>
		///<param name="copy">The new instance of DataProcessTrigger being created.</param>
		protected virtual void OnCloned( DataProcessTrigger copy )
		{
			copy.acceleratorKey = this.acceleratorKey;
			copy.whenViewed = this.whenViewed;
			copy.whenSent = this.whenSent;
			copy.whenViewed = this.whenViewed;
			copy.whenProcessed = this.whenProcessed;
			// Copies references only. The clone gets its own list, but it holds the same
			// FieldProperties objects. Editing a field therefore shows in both triggers, while
			// adding or removing a field affects only one.
			copy.fields.AddRange( this.fields );
		}

		///<summary>
		/// In a derived class, writes custom properties into XML.
		///</summary>
		///<param name="writer">The XmlWriter used to write XML.</param>
		///<param name="provider">The IServiceProvider to pass onto the fields.</param>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute( "Microsoft.Design", "CA1062:Validate arguments of public methods" )]
		protected virtual void OnWriteXmlProperties( XmlWriter writer, IServiceProvider provider ) { }

		///<summary>
		/// In a derived class, reads custom properties from XML.
		///</summary>
		///<param name="reader">The XmlReader used to read XML.</param>
		///<param name="version">The version of the xml storage being read.</param>
		///<param name="provider">The IServiceProvider to pass onto the fields being read.</param>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute( "Microsoft.Design", "CA1062:Validate arguments of public methods" )]
		protected virtual void OnReadXmlProperties( XmlReader reader, Version version, IServiceProvider provider ) { }
	}
}
