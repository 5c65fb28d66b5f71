using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Superclass of all annotations that highlight a part of the text.
	/// </summary>
	[Serializable]
	public abstract class TextAnnotation : AnnotationBase, ISerializable
	{
		// repository data
		internal Obnevio.RepositoryAccess.Common.LfColor color_;
		private IList<Obnevio.RepositoryAccess.Common.LfRectangle> rects = new List<Obnevio.RepositoryAccess.Common.LfRectangle>();
		private int textStart;

		private int textEnd;
		internal TextDirection direction_;

		/// <summary>
		/// Gets or sets the color of the text highlight.
		/// </summary>
		/// <exception cref="ObnevioException">The system color or a color with the Transparent flag set.</exception>
		public virtual Common.LfColor Color
		{
			get { return color_; }
			set
			{
				if (value.BaseColor != color_)
				{
					color_ = value.BaseColor;
					SetModified();
				}
			}
		}

		/// <summary>
		/// Gets or sets the start position of the annotation in the text.
		/// </summary>
		public int TextStart
		{
			get { return textStart; }
			set
			{
				// It is valid to have the TextStart be -1.
				// Value of -1 means the annotation is NOT linked.
				if (value < -1)
				{
					throw new ArgumentOutOfRangeException("value");
				}

				if (value != textStart)
				{
					textStart = value;

					// Keeps TextStart <= TextEnd by pushing the end forward; setting start to 50
					// with end 20 makes both 50.
					if (value > TextEnd)
						textEnd = value;

					SetModified();
				}
			}
		}

		/// <summary>
		/// Gets or sets the end position of the annotation in the text.
		/// </summary>
		public int TextEnd
		{
			get { return textEnd; }
			set
			{
				// It is valid to have the TextEnd be -1.
				// Value of -1 means the annotation is NOT linked.
				if (value < -1)
				{
					throw new ArgumentOutOfRangeException("value");
				}

				if (value != textEnd)
				{
					textEnd = value;

					// Keeps TextStart <= TextEnd by pulling the start back; setting end to 5 with
					// start 20 makes both 5.
					if (value < TextStart)
						textStart = value;

					SetModified();
				}
			}
		}

		/// <summary>
		/// Gets or sets the vertices of the annotation on the image.
		/// </summary>
		public IList<Obnevio.RepositoryAccess.Common.LfRectangle> ImageRectangles
		{
			get
			{
				// Callers get a read-only view or a copy, so edits must go through the setter to
				// be marked modified.
				var asList = rects as List<Common.LfRectangle>;
				if (asList != null)
					return asList.AsReadOnly();
				else
					return new List<Common.LfRectangle>(rects);
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");
				if (rects != value)
				{
					// The incoming list is copied so later changes by the caller do not reach this
					// annotation.
					rects = new List<Common.LfRectangle>(value);
					SetModified();
				}
			}
		}

		/// <summary>
		/// Gets whether the annotation has coordinates
		/// </summary>
		public bool IsLinked
		{
			// Linked needs at least one image rectangle and a positive sum of start and end, so
			// the range 0..0 and the -1 values count as unlinked.
			get { return (textEnd + textStart > 0) && rects.Count > 0; }
		}

		#region construction

		/// <summary>
		/// Creates a new TextAnnotation with null keys.
		/// </summary>
		internal TextAnnotation()
		{
		}

		/// <summary>
		/// Creates a new TextAnnotation with the specified keys.
		/// </summary>
		/// <param name="entryId">Document ID</param>
		/// <param name="pageId">Page ID</param>
		/// <param name="session">Session to a repository</param>
		internal TextAnnotation(int entryId, long pageId, ISession session) : base(entryId, pageId, session) { }
		#endregion

		#region ISerializable Members

		/// <summary>
		/// For serialization.
		/// </summary>
		protected TextAnnotation(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			color_ = (Common.LfColor)info.GetValue("Color", typeof(Common.LfColor));
			textStart = (int)info.GetValue("TextStart", typeof(int));
			textEnd = (int)info.GetValue("TextEnd", typeof(int));
			rects = (List<Common.LfRectangle>)info.GetValue("Rects", typeof(List<Common.LfRectangle>));
			direction_ = (TextDirection)info.GetValue("Direction", typeof(TextDirection));
		}

		/// <summary>
		/// For serialization.
		/// </summary>
		[System.Security.SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Color", color_);
			info.AddValue("TextStart", textStart);
			info.AddValue("TextEnd", textEnd);
			info.AddValue("Rects", rects);
			info.AddValue("Direction", direction_);
		}

		#endregion

		/// <summary>
		/// Refreshes all properties of this object.
		/// </summary>
		/// <param name="keepChanges">If true, keeps all unsaved changes to TextAnnotation; otherwise, unsaved changes are discarded.</param>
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

			if (!keepChanges)
			{
				// discard changes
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
		/// Copies all data from TextAnnotation object to this object.
		/// </summary>
		/// <param name="src">Reference to an TextAnnotation</param>
		/// <exception cref="ArgumentNullException"><paramref name="src"/> is null.</exception>
		/// <exception cref="InvalidCastException">The types of src is not compatible with this instance.</exception>
		protected internal override void CopyFrom(AnnotationBase src)
		{
			if (src is TextAnnotation)
			{
				TextAnnotation tsSrc = (TextAnnotation)src;
				if (!IsModified)
				{
					// don't kill my changes
					color_ = tsSrc.color_;
					textStart = tsSrc.textStart;
					textEnd = tsSrc.textEnd;
					// The list is shared with the source object, not copied.
					rects = tsSrc.rects;
					direction_ = tsSrc.direction_;
				}
			}
			base.CopyFrom(src);

		}

		/// <summary>
		/// Links the highlighted text in the OCR layer to match the coordinates on the image.
		/// </summary>
		/// <param name="info">Text linking information</param>
		/// <exception cref="ArgumentNullException">info is null</exception>
		public void LinkTextToImage(TextLinker info)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			if (info == null)
				throw new ArgumentNullException("info");

			ImageRectangles = info.GetRectanglesInRange(textStart, textEnd < 0 ? textEnd : textEnd + 1);
		}

		/// <summary>
		/// Links the highlighted image on the page to match the character positions in the OCR layering. Ignores character positions that are greater than
		/// the length of the OCR text
		/// </summary>
		/// <param name="info">Text linking information</param>
		/// <exception cref="ArgumentNullException">info is null</exception>
		public void LinkImageToText(TextLinker info)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			if (info == null)
				throw new ArgumentNullException("info");

			if ((rects == null) || (rects.Count == 0))
			{
				return;
			}

			IList<TextRange> tr = info.GetTextRanges((IEnumerable<Common.LfRectangle>)rects);

			if (tr.Count == 0)
			{
				return;
			}

			// The loop takes the smallest start and the largest end, so ranges 5-9 and 20-30 give
			// 5-30, gaps included.
			int textStart = int.MaxValue;
			int textEnd = -1;

			foreach (TextRange t in tr)
			{
				if (t.StartPosition < textStart)
					textStart = t.StartPosition;
				if (t.EndPosition > textEnd)
					textEnd = t.EndPosition;
			}

			// Start is set before end, so the setters' ordering rules may move one bound while the
			// other is applied.
			TextStart = textStart;
			TextEnd = textEnd;

		}

		internal override void WriteAttributes(System.Xml.XmlWriter writer, LFVersion lfVer)
		{
			base.WriteAttributes(writer, lfVer);
			writer.WriteAttributeString("color", ProtocolUtil.BgrStringFromColor(color_));
			writer.WriteAttributeString("startpos", TextStart.ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteAttributeString("endpos", TextEnd.ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteAttributeString("direction", ((int)direction_).ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		internal override void WriteElements(System.Xml.XmlWriter writer, LFVersion lfVer)
		{
			base.WriteElements(writer, lfVer);

			writer.WriteStartElement("rects", ProtocolStrings.xmlNs_cr);
			for (int i = 0; i < ImageRectangles.Count; i++)
			{
				writer.WriteStartElement("r", ProtocolStrings.xmlNs_cr);
				writer.WriteAttributeString("x1", ImageRectangles[i].Left.ToString(System.Globalization.CultureInfo.InvariantCulture));
				writer.WriteAttributeString("y1", ImageRectangles[i].Top.ToString(System.Globalization.CultureInfo.InvariantCulture));
				writer.WriteAttributeString("x2", ImageRectangles[i].Right.ToString(System.Globalization.CultureInfo.InvariantCulture));
				writer.WriteAttributeString("y2", ImageRectangles[i].Bottom.ToString(System.Globalization.CultureInfo.InvariantCulture));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		internal override void FromXml(System.Xml.XmlReader reader)
		{
			MethodTracer methodTracer = MethodTracer.GetMethodTracer();
			methodTracer.TraceMethod();
			// Rectangles are cleared first so a reread does not append to the earlier list.
			rects.Clear();
			if (reader.MoveToFirstAttribute())
			{
				do
				{
					FromAttribute(reader);

					if (reader.LocalName == "color")
					{
						this.color_ = Obnevio.RepositoryAccess.Common.LfColor.FromBgr(Convert.ToInt32(reader.Value,16));
					}
					else if (reader.LocalName == "startpos")
					{
						this.textStart = System.Xml.XmlConvert.ToInt32(reader.Value);
					}
					else if (reader.LocalName == "endpos")
					{
						this.textEnd = System.Xml.XmlConvert.ToInt32(reader.Value);
					}
					else if (reader.LocalName == "direction")
					{
						this.direction_ = (TextDirection)System.Xml.XmlConvert.ToInt32(reader.Value);
					}
				} while (reader.MoveToNextAttribute());
			}

			while (reader.Read())
			{
				if ((reader.NodeType == XmlNodeType.Element) &&
					 (reader.NamespaceURI == ProtocolStrings.xmlNs_cr) &&
					(reader.LocalName == "rects"))
				{
					// An empty rects element means no rectangles; the method returns without
					// reading further.
					if (reader.IsEmptyElement)
						return;

					while (reader.Read())
					{
						if ((reader.NodeType == XmlNodeType.EndElement) &&
							(reader.NamespaceURI == ProtocolStrings.xmlNs_cr) &&
							(reader.LocalName == "rects"))
						{
							// reached end of rectangles
							break;
						}
						if (reader.LocalName == "r" &&
							 (reader.NamespaceURI == ProtocolStrings.xmlNs_cr))
						{
							int x1 = System.Xml.XmlConvert.ToInt32(reader.GetAttribute("x1"));
							int y1 = System.Xml.XmlConvert.ToInt32(reader.GetAttribute("y1"));
							int x2 = System.Xml.XmlConvert.ToInt32(reader.GetAttribute("x2"));
							int y2 = System.Xml.XmlConvert.ToInt32(reader.GetAttribute("y2"));
							// Corners are converted to width and height, with Math.Abs so reversed
							// corners still give a positive size.
							rects.Add(new Common.LfRectangle(x1,
								y1,
								Math.Abs(x2 - x1),
								Math.Abs(y2 - y1)));

						}
					}

					// Only the first rects element is read.
					break;
				}
			}
		}

	}
}
