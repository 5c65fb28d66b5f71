/*
 * Pairs a FieldProperties with a string value and round-trips both through XML as an OutputField
 * element. The field's own XML is written first and a Value child follows it; ReadXml relies on
 * that order, deciding whether a field was stored by whether the first child is Value.
 */
namespace Obnevio.QuickFields.Processes.Revision
{
	[Obnevio.ComponentModel.MemberwiseSerializable()]
	public class DataOutputField
	{
		private Obnevio.BatchProcessor.ComponentModel.FieldProperties field;
		private string value;

		public DataOutputField()
		{ }

		public DataOutputField( DataOutputField copy )
		{
			this.field = copy.field;
			this.value = copy.value;
		}

		public DataOutputField( Obnevio.BatchProcessor.ComponentModel.FieldProperties field, string value )
		{
			this.field = field;
			this.value = value;
		}

		public Obnevio.BatchProcessor.ComponentModel.FieldProperties Field
		{
			get
			{
				return this.field;
			}
			set
			{
				this.field = value;
			}
		}

		public string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute( "Microsoft.Design", "CA1062:Validate arguments of public methods" )]
		public void WriteXml( global::System.Xml.XmlWriter writer, global::System.IServiceProvider provider )
		{
			writer.WriteStartElement( "OutputField" );

			// With no field, only Value is written; reading that back leaves the existing field
			// unchanged.
			if ( this.field != null )
			{
				field.WriteXml( writer, provider );
			}

			// A null value is written as an empty Value element and reads back as an empty string,
			// not null.
			writer.WriteElementString( "Value", this.value );

			writer.WriteEndElement();
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute( "Microsoft.Design", "CA1062:Validate arguments of public methods" )]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute( "Microsoft.Design", "CA2204:Literals should be spelled correctly" )]
		public void ReadXml( global::System.Xml.XmlReader reader, global::System.Version version, global::System.IServiceProvider provider )
		{
			if ( reader.Name == "OutputField" )
			{
				reader.Read();

				// Any first child other than Value is taken as the field's XML, so
				// FieldProperties.ReadXml has to leave the reader on Value, because the next line
				// reads whatever element it is on.
				if ( reader.Name != "Value" )
				{
					this.field = new Obnevio.BatchProcessor.ComponentModel.FieldProperties();
					field.ReadXml( reader, version, provider );
				}

				this.value = reader.ReadElementString();

				reader.ReadEndElement();
			}
		}
	}
}
