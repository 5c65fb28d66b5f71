using System;
using System.Xml;
using System.Security;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Globalization;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Represents a text box annotation on a particular page of a particular document.
	/// </summary>
	[Serializable]
	public class TextBoxAnnotation : AnnotationBase, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// Gets or sets the coordinates of this annotation.
		/// </summary>
		public LfRectangle Coordinates
		{
			get { return coordinates; }
			set
			{
				if (value != coordinates)
				{
					coordinates = value;
					SetModified();
				}
			}
		}

		/// <summary>
		/// Gets or sets a particular fill color to use.
		/// </summary>
		public LfColor FillColor
		{
			get { return fillColor; }
			set 
			{
				// Transparent is kept as is, since taking its BaseColor would turn it into an
				// opaque color. Any other value is stored as its BaseColor, so a fill read back
				// never carries extra color state.
				if (value == LfColor.TRANSPARENT && value != fillColor)
				{
					fillColor = value;
				}
				else if (value != LfColor.TRANSPARENT && value.BaseColor != fillColor)
				{
					fillColor = value.BaseColor;
				}
				else
				{
					return;
				}
				// This is reached only when one of the branches above changed the stored color; an
				// unchanged value returns early without marking the annotation modified.
				SetModified();
			}
		}

		/// <summary>
		/// Gets or sets a particular border color to use.
		/// </summary>
		public LfColor BorderColor
		{
			get { return lineColor; }
			set 
			{ 
				// Do not allow transparent border
				if (value.BaseColor != lineColor)
				{
					lineColor = value.BaseColor;
					SetModified();
				}
			}
		}

		/// <summary>
		/// Gets or sets a particular border line style to use.
		/// </summary>
		public LineStyle BorderStyle
		{
			get { return lineStyle; }
			set
			{
				if (value != lineStyle)
				{
					lineStyle = value;
					SetModified();
				}
			}
		}

		/// <summary>
		/// Gets or sets a particular border thickness to use.
		/// </summary>
		public int BorderThickness
		{
			get { return lineThickness; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				if (value != lineThickness)
				{
					lineThickness = value;
					SetModified();
				}
			}
		}
		
		/// <summary>
		/// Gets or sets a particular opacity factor to use.
		/// </summary>
		public int Opacity
		{
			get { return opacity; }
			set 
			{
				// Opacity is a percentage from 0 to 100 inclusive; values outside that range are
				// rejected before anything is changed.
				if (value < 0 || value > 100)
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
		/// Gets or sets the text box text.
		/// </summary>
		/// <exception cref="ArgumentNullException">This value must not be null.</exception>
		public string Text
		{
			get { return text; }
			set 
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				if (value != text)
				{
					text = value;
					SetModified();
				}
			}
		}

		/// <summary>
		/// Gets or sets a particular font size to use.
		/// </summary>
		public int TextSize
		{
			get { return textSize; }
			set
			{
				// The text size must be between 1 and 1000 inclusive.
				if (value < 1 || value > 1000)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				if (value != textSize)
				{
					textSize = value;
					SetModified();
				}
			}
		}

        /// <summary>
        /// Gets or sets the direction of text within a text box annotation.
        /// </summary>
		public TextDirection Direction
		{
			get { return direction; }
			set
			{
				if (value != direction)
				{
					direction = value;
					SetModified();
				}
			}
		}

		/// <summary>
		/// These defaults apply to new annotations only. The serialization constructor and FromXml
		/// overwrite them, although FromXml changes only the attributes that are actually present.
		/// </summary>
		private LfColor fillColor = LfColor.YELLOW;
		private LfColor lineColor = LfColor.BLACK;
		private int lineThickness = 1;
		private int opacity = 100;
		private string text = "";
		private int textSize = 12;
		private LfRectangle coordinates;
		private LineStyle lineStyle;
		private TextDirection direction;

		/// <summary>
		/// Overloaded constructor.
		/// </summary>
		public TextBoxAnnotation()
		{
			this.AnnotationType = AnnotationType.TextBox;
		}

		/// <summary>
		/// Overloaded constructor.
		/// </summary>
		/// <param name="entryId"></param>
		/// <param name="pageId"></param>
		/// <param name="session"></param>
		public TextBoxAnnotation(int entryId, long pageId, ISession session) : base(entryId, pageId, session)
		{
            this.AnnotationType = AnnotationType.TextBox;
		}

		/// <summary>
		/// Constructs an object from serialization information.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected TextBoxAnnotation(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The keys read here must match the names written by GetObjectData; renaming either
			// side breaks reading previously serialized objects.
			coordinates = (LfRectangle) info.GetValue("Coordinates", typeof(LfRectangle));
			fillColor = (LfColor)info.GetValue("FillColor", typeof(LfColor));
			lineColor = (LfColor)info.GetValue("LineColor", typeof(LfColor));
			lineStyle = (LineStyle) info.GetValue("LineStyle", typeof(LineStyle));
			lineThickness = (int) info.GetValue("LineThickness", typeof(int));
			opacity = (int) info.GetValue("Opacity", typeof(int));
			text = (string) info.GetValue("Text", typeof(string));
			textSize = (int) info.GetValue("TextSize", typeof(int));
			direction = (TextDirection)info.GetValue("Direction", typeof(TextDirection));
		}

		/// <summary>
		/// Returns the info needed to serialize this object.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			// Add our extra pieces of state into the info
			info.AddValue("Coordinates", coordinates);
			info.AddValue("FillColor", fillColor);
			info.AddValue("LineColor", lineColor);
			info.AddValue("LineStyle", lineStyle);
			info.AddValue("LineThickness", lineThickness);
			info.AddValue("Opacity", opacity);
			info.AddValue("Text", text);
			info.AddValue("TextSize", textSize);
			info.AddValue("Direction", direction);
		}

		/// <summary>
		/// Same as the base class version except that it also updates any modified properties.
		/// </summary>
		/// <param name="keepChanges"></param>
		public override void Refresh(bool keepChanges)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			if (IsNew)
			{
				throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
			}

			if (!IsConnected)
			{
				throw new NoConnectionException();
			}

			// The base refresh runs first so that the base state, such as IsNew and the pending
			// actions, is current before the text box state is fetched.
			base.Refresh(keepChanges);

			AnnotationBase newinfo = Annotation.GetInfo(
				EntryId, 
				PageId,
				ItemId,
				Session);

			// The item fetched by ID must still be a text box; any other type is treated as a bad
			// server response instead of being copied.
			if (newinfo.AnnotationType != AnnotationType.TextBox)
			{
				throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
			}

			if (!keepChanges)
			{
				// When the local changes are discarded, the modified and delete flags are cleared
				// before CopyFrom runs. CopyFrom overwrites the fields only while IsModified is
				// false.
				isModified = WillDelete = false;
			}

			// Finally, copy the new state into this object
			CopyFrom(newinfo);

			// Pending actions are cleared only when nothing local survives the refresh.
			if (!WillDelete && !IsModified)
			{
				ClearPending();
			}
		}

		/// <summary>
		/// Copies fields and properties of the specified instance to the current instance.
		/// </summary>
		/// <param name="src">The source of the copy operation.</param>
		/// <exception cref="ArgumentNullException">The specified source is a null reference.</exception>
		/// <remarks>
		/// This method only overwrites the current instance if the current instance is not modified, i.e.
		/// if IsModified == false. When overwrite is carried out, pending actions are ignored as they might
		/// no longer apply once the state of this instance is updated.
		/// </remarks>
		protected internal override void CopyFrom(AnnotationBase src)
		{
			if (src is TextBoxAnnotation)
			{
				TextBoxAnnotation src2 = (TextBoxAnnotation)src;

				// Local edits take priority here: a modified instance keeps its own text box
				// fields, and only the base part is copied.
				if (!IsModified)
				{
					coordinates = src2.coordinates;
					fillColor = src2.fillColor;
					lineColor = src2.lineColor;
					lineStyle = src2.lineStyle;
					lineThickness = src2.lineThickness;
					opacity = src2.opacity;
					text = src2.text;
					textSize = src2.textSize;
                    direction = src2.direction;
                }
			}

			// The base copy always runs, even when src is not a TextBoxAnnotation.
			base.CopyFrom(src);
		}

		internal override void WriteAttributes(XmlWriter writer, LFVersion lfVer)
		{
			base.WriteAttributes(writer, lfVer);
			// Colors are written as BGR strings, and FromXml parses them back as hexadecimal.
			writer.WriteAttributeString("fillcolor", ProtocolUtil.BgrStringFromColor(fillColor));
			writer.WriteAttributeString("thickness", lineThickness.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("linecolor", ProtocolUtil.BgrStringFromColor(lineColor));
			writer.WriteAttributeString("linestyle", ((int) lineStyle).ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("opacity", opacity.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("textsize", textSize.ToString(CultureInfo.InvariantCulture));
			// The rectangle is written as two corner points. FromXml turns them back into width
			// and height, for example x1=10 and x2=110 give a width of 100.
			writer.WriteAttributeString("x1", coordinates.Left.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("y1", coordinates.Top.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("x2", coordinates.Right.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("y2", coordinates.Bottom.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("direction", XmlConvert.ToString((int) direction));
		}

		internal override void WriteElements(XmlWriter writer, LFVersion lfVer)
		{
			base.WriteElements(writer, lfVer);
			writer.WriteElementString("text", "http://obnevio.com/namespaces/cr/", Text);
		}

		internal override void FromXml(XmlReader reader)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			// An element with no attributes leaves every field unchanged, including the
			// coordinates.
			if (!reader.MoveToFirstAttribute())
			{
				return;
			}
			int x2 = 0, y2 = 0, x1 = 0, y1 = 0;
			do
			{
				// Every attribute is also passed to the base parser, so the base class handles the
				// attributes shared by all annotations.
				FromAttribute(reader);
				if (reader.LocalName == "opacity")
				{
					// Values read from XML bypass the range checks in the property setters and do
					// not call SetModified.
					opacity = XmlConvert.ToInt32(reader.Value);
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
				else if (reader.LocalName == "text")
				{
					text = reader.Value;
				}
				else if (reader.LocalName == "fillcolor")
				{
					// The value is parsed as base-16 text. A result of -1, written as FFFFFFFF,
					// means a transparent fill.
					int bgr = Convert.ToInt32(reader.Value, 16);
					fillColor = (bgr == -1) ? LfColor.TRANSPARENT : LfColor.FromBgr(bgr);
				}
				else if (reader.LocalName == "linecolor")
				{
					// Unlike the fill, the line color has no transparent case, which matches the
					// BorderColor setter.
					lineColor = LfColor.FromBgr(Convert.ToInt32(reader.Value, 16));
				}
				else if (reader.LocalName == "linestyle")
				{
					lineStyle = (LineStyle)XmlConvert.ToInt32(reader.Value);
				}
				else if (reader.LocalName == "thickness")
				{
					lineThickness = XmlConvert.ToInt32(reader.Value);
				}
				else if (reader.LocalName == "direction")
				{
					direction = (TextDirection)XmlConvert.ToInt32(reader.Value);
				}
				else if (reader.LocalName == "textsize")
				{
					textSize = XmlConvert.ToInt32(reader.Value);
				}
			} while (reader.MoveToNextAttribute());
			// Any corner that is missing defaults to 0, so a missing x1 or y1 makes the width
			// equal x2.
			coordinates = new LfRectangle(x1, y1, x2 - x1, y2 - y1);
		}
	}
}
