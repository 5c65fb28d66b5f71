using System;
using System.Runtime.Serialization;
using System.Xml;
using System.IO;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Represents a image that is attached to a page.
	/// </summary>
	[Serializable]
	public class StampAnnotation : AnnotationBase, ISerializable
	{

		// repository data
		private int stampId;
		private Common.LfPoint position;
		private Obnevio.RepositoryAccess.Common.LfRectangle coordinates;
		private Obnevio.RepositoryAccess.Common.LfColor color = Common.LfColor.BLACK;
		private int rotation;
		private int opacity = 100;
		private byte[] bitmapData = new byte[0];

		/// <summary>
		/// Gets or sets the ID of the stamp image
		/// </summary>
		public int StampId
		{
			get { return stampId; }
			set
			{
				if (value != stampId)
				{
					// Only positive IDs can be assigned; 0 is reserved for inline images and can
					// only come from construction or deserialization.
					if (value < 1)
						throw new ArgumentOutOfRangeException("value");
					stampId = value;
					SetModified();
				}
			}
		}
		/// <summary>
		/// Gets or sets the coordinates of the image
		/// </summary>
		public Common.LfRectangle Coordinates
		{
			get { return coordinates; }
			set
			{
				if (value != coordinates)
				{
					coordinates = value;
					// Position always tracks the rectangle's top-left corner.
					position = new Common.LfPoint(value.Left, value.Top);
					SetModified();
				}
			}
		}
		/// <summary>
		/// Gets or sets the top left position of the image.
		/// </summary>
		public Common.LfPoint Position
		{
			get { return position; }
			set
			{
				if (value != position)
				{
					// Moving the position shifts the rectangle by the same delta so its size is
					// kept; from (10,10) to (30,15), the rectangle moves by (20,5).
					coordinates.Offset(value.X - position.X, value.Y - position.Y);
					position = value;
					SetModified();
				}
			}
		}

		/// <summary>
		/// Gets or sets the color to colorize the image with.
		/// </summary>
		/// <exception cref="ObnevioException">The system color or a color with the Transparent flag set.</exception>
		public Common.LfColor Color
		{
			get { return color; }
			set
			{
				// Only the base color is stored and compared, so variants of the same base color
				// do not mark the annotation modified.
				if (value.BaseColor != color)
				{
					color = value.BaseColor;
					SetModified();
				}
			}
		}

		/// <summary>
		/// Gets or sets the rotation angle of the image.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Exception is thrown if the angle describes invalid angle less than 0 or greater and equals to 360</exception>
		public int Rotation
		{
			get { return rotation; }
			set
			{
				if (((value < 0) || (value >= 360)))
				{
					throw new ArgumentOutOfRangeException("value");
				}

				if (value != rotation)
				{
					rotation = value;
					SetModified();
				}
			}
		}

		/// <summary>
		/// Gets or sets the opacity of the image
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Exception is thrown if the opacity is less than 0 or greater than 100</exception>
		public int Opacity
		{
			get { return opacity; }
			set
			{
				if (((value < 0) || (value > 100)))
				{
					throw new ArgumentOutOfRangeException("value");
				}

				if (value != opacity)
				{
					opacity = value;
					SetModified();
				}
			}
		}

		/// <summary>
		/// Gets or sets the bits of this image.
		/// </summary>
		public byte[] Bitmap
		{
			get { return bitmapData; }
			private set
			{
				// Assigning does not call SetModified; the bitmap changes only through
				// construction, refresh or XML.
				if (value != bitmapData)
				{
					bitmapData = value;
				}
			}
		}

		#region construction

		/// <summary>
		/// Creates a new StampAnnotation with null keys.
		/// </summary>
		public StampAnnotation()
		{
			this.AnnotationType = AnnotationType.Stamp;
		}

		/// <summary>
		/// Creates a new StampAnnotation with the specified keys.
		/// </summary>
		/// <param name="entryId">Document ID</param>
		/// <param name="pageId">Page ID</param>
		/// <param name="session">Session object for a repository</param>
		public StampAnnotation(int entryId, long pageId, ISession session)
			: base(entryId, pageId, session)
		{
			this.AnnotationType = AnnotationType.Stamp;
		}

		/// <summary>
		/// Creates a new StampAnnotation from a stamp already in Obnevio.
		/// </summary>
		/// <param name="document">Document to apply the stamp to</param>
		/// <param name="pageNumber">Page number to apply the stamp to.</param>
		/// <param name="stampInfo">StampInfo object for the stamp</param>
		public StampAnnotation(DocumentInfo document, int pageNumber, StampInfo stampInfo)
			: base(document.Id, pageNumber, document.Session)
		{
			this.AnnotationType = AnnotationType.Stamp;
			stampId = stampInfo.Id;
			Bitmap = stampInfo.ImageData;
			Common.LfSize is_ = stampInfo.ImageSize;
			// The rectangle starts at the page origin with the stamp's image size; Position is
			// left at its default.
			coordinates = new Common.LfRectangle(0, 0, is_.Width, is_.Height);
		}

		/// <summary>
		/// Creates a new StampAnnotation from an image
		/// </summary>
		/// <param name="document">Document to apply the stamp to</param>
		/// <param name="pageNumber">Page number to apply the stamp to.</param>
		/// <param name="ImageData">Data of the image</param>
		/// <param name="width">Width of the image</param>
		/// <param name="height">Height of the image</param>
		public StampAnnotation(DocumentInfo document, int pageNumber, byte[] ImageData,int width, int height) :
			base(document.Id, pageNumber, document.Session)
		{
			this.AnnotationType = AnnotationType.Stamp;
			stampId = 0;
			Bitmap = ImageData;
			coordinates = new Common.LfRectangle(0, 0, width, height);
		}
		#endregion

		#region ISerializable Members

		/// <summary>
		/// For serialization.
		/// </summary>
		protected StampAnnotation(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			stampId = (int)info.GetValue("StampId", typeof(int));
			position = (Common.LfPoint)info.GetValue("Position", typeof(Common.LfPoint));
			color = (Common.LfColor)info.GetValue("Color", typeof(Common.LfColor));
			coordinates = (Common.LfRectangle)info.GetValue("Coordinates", typeof(Common.LfRectangle));
			rotation = (int)info.GetValue("Rotation", typeof(int));
			opacity = (int)info.GetValue("Opacity", typeof(int));
			bitmapData = (byte[])info.GetValue("BitmapData", typeof(byte[]));
		}

		/// <summary>
		/// For serialization.
		/// </summary>
		[System.Security.SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("StampId", stampId);
			info.AddValue("Position", position);
			info.AddValue("Color", color);
			info.AddValue("Coordinates", coordinates);
			info.AddValue("Rotation", rotation);
			info.AddValue("Opacity", opacity);
			info.AddValue("BitmapData", bitmapData);
		}
		#endregion

		/// <summary>
		/// Refreshes all properties of this object
		/// </summary>
		/// <param name="keepChanges">If true, keeps all unsaved changes to StampAnnotation; otherwise, unsaved changes are discarded.</param>
		/// <exception cref="NoConnectionException">Thrown when attempting an operation while there is no connection.</exception>
		/// <exception cref="InvalidResponseException">Thrown when the server sends an unexpected response.</exception>
		/// <exception cref="RepositoryException">Thrown when at attempt to perform an operation on the repository fails.</exception>
		/// <exception cref="ObnevioException">Thrown when an exception occurs while communicating with the server.</exception>
		public override void Refresh(bool keepChanges)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			if (this.IsNew)
			{
				throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
			}

			if (!this.IsConnected)
			{
				throw new NoConnectionException();
			}

			base.Refresh(keepChanges);

			// get new information
			AnnotationBase ai = Annotation.GetInfo(EntryId, this.PageId, ItemId, this.Session);

			// A server record of another type is treated as a bad response, not copied into this
			// object.
			if (ai.AnnotationType != AnnotationType.Stamp)
			{
				throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
			}

			if (!keepChanges)
			{ // discard changes
				// Clearing the flags before CopyFrom lets the server values overwrite local edits.
				isModified = WillDelete = false;
			}

			CopyFrom(ai);

			if (!this.WillDelete && (!this.IsModified))
			{
				// things are synched, can-clear-pending
				ClearPending();
			}
		}

		/// <summary>
		/// Copies all data from StampAnnotation object to this object.
		/// </summary>
		/// <param name="src">Reference to an StampAnnotation</param>
		/// <exception cref="ArgumentNullException"><paramref name="src"/> is null.</exception>
		/// <exception cref="InvalidCastException">The type of src is not compatible with this instance.</exception>
		protected internal override void CopyFrom(AnnotationBase src)
		{
			if (src is StampAnnotation)
			{
				StampAnnotation sSrc = (StampAnnotation)src;
				// Local edits are kept when the object is modified; the base class data is still
				// copied.
				if (!this.IsModified)
				{
					// don't kill my changes
					this.stampId = sSrc.stampId;
					this.coordinates = sSrc.coordinates;
					this.position = sSrc.position;
					this.color = sSrc.color;
					this.rotation = sSrc.rotation;
					this.opacity = sSrc.opacity;
					this.bitmapData = sSrc.bitmapData;
				}

			}
			// let base class copy its data
			base.CopyFrom(src);
		}

		internal override void WriteAttributes(System.Xml.XmlWriter writer, LFVersion lfVer)
		{
			base.WriteAttributes(writer, lfVer);
			writer.WriteAttributeString("rotation", System.Xml.XmlConvert.ToString(rotation));
			// A stamp ID of 0 means an ad hoc image, so the bitmap bytes are sent inline;
			// otherwise only the repository stamp ID is sent.
			if (stampId == 0)
			{
				writer.WriteAttributeString("bitmap", Convert.ToBase64String(bitmapData));
			} else
			{
				writer.WriteAttributeString("stampid", stampId.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}


			writer.WriteAttributeString("x", position.X.ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteAttributeString("y", position.Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteAttributeString("x1", coordinates.Left.ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteAttributeString("y1", coordinates.Top.ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteAttributeString("x2", coordinates.Right.ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteAttributeString("y2", coordinates.Bottom.ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteAttributeString("color", ProtocolUtil.BgrStringFromColor(color));
			writer.WriteAttributeString("opacity", opacity.ToString(System.Globalization.CultureInfo.InvariantCulture));

		}

		internal override void FromXml(System.Xml.XmlReader reader)
		{

			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			if (reader.MoveToFirstAttribute())
			{
				int x1 = 0;
				int y1 = 0;
				int x2 = 0;
				int y2 = 0;

				do
				{
					FromAttribute(reader);
					if (reader.LocalName == "opacity")
					{
						// XML values bypass the property setters, so range checks are skipped and
						// nothing is marked modified.
						opacity = XmlConvert.ToInt32(reader.Value);
					}
					else if (reader.LocalName == "rotation")
					{
						rotation = XmlConvert.ToInt32(reader.Value);
					}
					else if (reader.LocalName == "stampid")
					{
						stampId = XmlConvert.ToInt32(reader.Value);
					}
					else if (reader.LocalName == "x")
					{
						position.X = XmlConvert.ToInt32(reader.Value);
					}
					else if (reader.LocalName == "y")
					{
						position.Y = XmlConvert.ToInt32(reader.Value);
					}
					else if (reader.LocalName == "x1")
					{
						x1 = XmlConvert.ToInt32(reader.Value);
					}
					else if (reader.LocalName == "y1")
					{
						y1 = XmlConvert.ToInt32(reader.Value);
					}
					else if (reader.LocalName == "x2")
					{
						x2 = XmlConvert.ToInt32(reader.Value);
					}
					else if (reader.LocalName == "y2")
					{
						y2 = XmlConvert.ToInt32(reader.Value);
					}
					else if (reader.LocalName == "bitmap")
					{
						bitmapData = Convert.FromBase64String(reader.Value);
					}
					else if (reader.LocalName == "color")
					{
						// The color is read as a hexadecimal BGR value.
						this.color = Common.LfColor.FromBgr(Convert.ToInt32(reader.Value,16));
					}
				} while (reader.MoveToNextAttribute());

				// The rectangle is stored as left, top, width, height, while the XML carries
				// corners, so x1=10, x2=110 gives a width of 100.
				int w = x2 - x1;
				int h = y2 - y1;
				// A missing or inverted extent falls back to the size stored in the bitmap bytes,
				// or to 1 so the rectangle is never empty.
				if ((w < 1) || (h < 1))
				{
					// The bitmap is read as a header whose second and third 32-bit values are
					// taken as width and height; data of 40 bytes or fewer is not read this way.
					if (bitmapData.Length > 40)
					{
						BinaryReader br = new BinaryReader(new MemoryStream(bitmapData, false));
						br.ReadInt32();
						w = br.ReadInt32();
						h = br.ReadInt32();
					}
					else
					{
						if (w < 1)
							w = 1;
						if (h < 1)
							h = 1;
					}
				}
				coordinates = new Common.LfRectangle(x1, y1, w, h);
			}
		}

	}
}
