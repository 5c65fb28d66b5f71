/*
 * Holds one search hit shown in context: its hit type, page and offset, context text, up to two
 * highlight ranges, hit counts, field name and optional start times. Setters are internal, so code
 * outside this assembly can only read a hit.
 */
using System;
using Obnevio.RepositoryAccess;

namespace Obnevio.RepositoryAccess
{
	[Serializable]
	public sealed class ContextHit
	{
		public HitType HitType { get; internal set; }

		/// <summary>
		/// Covers exactly three hit types: Note, Callout and TextBox. Any other type, including any
		/// added to HitType later, reports false.
		/// </summary>
		public bool IsAnnotationHit => HitType == HitType.Note || HitType == HitType.Callout
                                       || HitType == HitType.TextBox;

        public int AnnotationId { get; internal set; }

		public int PageNumber { get; internal set; }

		//Character Offset in String
		public int PageOffset { get; internal set; }

		public string Context { get; internal set; }


		public int Highlight1Offset { get; internal set; }

		//Length of String
		public int Highlight1Length { get; internal set; }

		
		public int Highlight2Offset { get; internal set; }

		
		public int Highlight2Length { get; internal set; }

		// Number of pixels wide String 
		public int HitWidth { get; internal set; }

		public int EdocHitCount { get; internal set; }

		public int FieldHitCount { get; internal set; }

		public string FieldName { get; internal set; }

        //In seconds 
        public double? ContextStartTimeInSeconds { get; internal set; }

        //In seconds 
        public double? HitStartTimeInSeconds { get; internal set; }
    }
}
