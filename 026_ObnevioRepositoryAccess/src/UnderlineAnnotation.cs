using System;
using System.Security;
using System.Security.Permissions;
using System.Runtime.Serialization;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Represents an underline annotation on a particular page of a particular document.
	/// </summary>
	[Serializable]
	public class UnderlineAnnotation : TextAnnotation, System.Runtime.Serialization.ISerializable
	{
        /// <summary>
        /// Gets or sets the direction of text within an underline annotation.
        /// </summary>
		public TextDirection Direction
		{
			get { return direction_; }
			set 
			{ 
				if (value != direction_)
				{
					direction_ = value;
					// Direction is not written by GetObjectData or restored by the serialization
					// constructor in this class.
					SetModified();
				}
			}
		}

		/// <summary>
		/// Overloaded constructor. Sets the default colour to Black
		/// </summary>
		public UnderlineAnnotation()
		{
			// Underlines default to black. The color is assigned directly instead of through a
			// setter, so construction does not mark the annotation modified.
			this.AnnotationType = AnnotationType.Underline;
			color_ = LfColor.BLACK;
		}

		/// <summary>
		/// Overloaded constructor. Sets the default colour to Black
		/// </summary>
		/// <param name="entryId"></param>
		/// <param name="pageId"></param>
		/// <param name="session"></param>
		public UnderlineAnnotation(int entryId, long pageId, ISession session) : base(entryId, pageId, session)
		{
			this.AnnotationType = AnnotationType.Underline;
			color_ = LfColor.BLACK;
		}

		/// <summary>
		/// Constructs an object from serialization information.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected UnderlineAnnotation(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{}

		/// <summary>
		/// Returns the info needed to serialize this object.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// No extra state is added here; the color and other stored values come from the base
			// class.
			base.GetObjectData(info, context);
		}
	}
}
