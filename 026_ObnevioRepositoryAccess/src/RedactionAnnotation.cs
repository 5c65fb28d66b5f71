using System;
using System.Runtime.Serialization;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Represents a redaction mark in the image.
	/// </summary>
	[Serializable]
	public class RedactionAnnotation : TextAnnotation, ISerializable
	{

		/// <summary>
		/// Gets or sets the Color of this annotation
		/// </summary>
		public override Common.LfColor Color
		{
			// Only pure black or pure white change the annotation; any other color is ignored, so
			// a redaction is always either a blackout or a whiteout. There is no getter override,
			// so reads go to the base color.
			set
			{
				if (value == Common.LfColor.BLACK)
				{
					IsWhiteout = false;
				}
				else if (value == Common.LfColor.WHITE)
				{
					IsWhiteout = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether this annotation's color is white (ie. is a whiteout)
		/// </summary>
		public bool IsWhiteout
		{
			// Any non-zero RGB value counts as a whiteout, not only exact white.
			get { return color_.ToRgb() != 0; }
			set
			{
				int color = color_.ToRgb();
				// Returns early when the requested state already matches, so SetModified is not
				// called for a no-op assignment.
				if ((value && color != 0) || (!value && color == 0))
					return;

				color_ = value ? Common.LfColor.WHITE : Common.LfColor.BLACK;
				SetModified();
			}
		}

		/// <overloads>Initializes a RedactionAnnotation.</overloads>
		/// <summary>
		/// Creates a new RedactionAnnotation with null keys.
		/// </summary>
		public RedactionAnnotation()
		{
			// Redactions start as blackouts; the base class leaves the color unset.
			this.AnnotationType = AnnotationType.Redaction;
			color_ = Obnevio.RepositoryAccess.Common.LfColor.BLACK;
		}

		/// <summary>
		/// Creates a new RedactionAnnotation with the specified keys.
		/// </summary>
		/// <param name="entryId">Document ID</param>
		/// <param name="pageId">Page ID</param>
		/// <param name="session">Session to a repository</param>
		public RedactionAnnotation(int entryId, long pageId, ISession session)
			: base(entryId, pageId, session)
		{
			this.AnnotationType = AnnotationType.Redaction;
			color_ = Obnevio.RepositoryAccess.Common.LfColor.BLACK;
		}

		#region ISerializable Members

		/// <summary>
		/// For serialization.
		/// </summary>
		protected RedactionAnnotation(SerializationInfo info, StreamingContext context)
			: base(info, context) { }

		/// <summary>
		/// For serialization.
		/// </summary>
		[System.Security.SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Redaction adds no fields of its own; all state is written by TextAnnotation.
			base.GetObjectData(info, context);
		}

		#endregion


	}
}
