using System;
using System.Runtime.Serialization;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Represents a mark to be drawn on the image.
	/// </summary>
	[Serializable]
	public class StrikeoutAnnotation : TextAnnotation, ISerializable
	{
		/// <summary>
		/// Gets or sets the direction (N, NE, E, SE...) of this annotation.
		/// </summary>
		public TextDirection Direction
		{
			// Direction lives in the shared TextAnnotation field so it is serialized and copied
			// with the base data.
			get { return direction_; }
			set
			{
				if (value != direction_)
				{
					direction_ = value;
					SetModified();
				}
			}
		}

		#region Construction

		/// <overloads>Initializes a StrikeoutAnnotation.</overloads>
		/// <summary>
		/// Creates a new StrikeoutAnnotation with null keys.
		/// </summary>
		public StrikeoutAnnotation()
		{
			// Strikeouts default to black; the base class leaves the color unset.
			this.AnnotationType = AnnotationType.Strikeout;
			color_ = Obnevio.RepositoryAccess.Common.LfColor.BLACK;
		}

		/// <summary>
		/// Creates a new StrikeoutAnnotation with the specified keys.
		/// </summary>
		/// <param name="entryId">Document ID</param>
		/// <param name="pageId">Page ID</param>
		/// <param name="session">Session object for a repository</param>
		public StrikeoutAnnotation(int entryId, long pageId, ISession session)
			: base(entryId, pageId, session)
		{
			this.AnnotationType = AnnotationType.Strikeout;
			color_ = Obnevio.RepositoryAccess.Common.LfColor.BLACK;
		}
		#endregion

		#region ISerializable Members

		/// <summary>
		/// For serialization.
		/// </summary>
		protected StrikeoutAnnotation(SerializationInfo info, StreamingContext context)
			: base(info, context) { }

		/// <summary>
		/// For serialization.
		/// </summary>
		[System.Security.SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Strikeout adds no fields of its own; all state is written by TextAnnotation.
			base.GetObjectData(info, context);
		}

		#endregion


	}
}
