using System;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	/// <summary>
	/// Determines which OCR engine should process this imageprocess
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class OcrProcessAttribute : Attribute
	{
		/// <summary>
		/// Defaults to int.MinValue, so a process that gives no priority loses to any that does.
		/// </summary>
		private int priority = int.MinValue;

		/// <summary>
		/// Creates a new instance of OcrProcessAttribute, which will indentify this
		/// ImageProcess as an OCR process.  Priority will be defaulted to the lowest
		/// value.
		/// </summary>
		public OcrProcessAttribute()
		{
		}

		/// <summary>
		/// Creates a new instance of OcrProcessAttribute, which will indentify this
		/// ImageProcess as an OCR process.  If there are more than one OCR process, 
		/// and Processing Block's OCR Applies To setting is set to Best OCR Only, 
		/// priority will be used to determine which OCR engine process will be preformed
		/// as the higher weighted one.
		/// </summary>
		/// <param name="priority">The weight of the OCR process.  Higher weight will always win</param>
		public OcrProcessAttribute(int priority)
		{
			this.priority = priority;
		}

		/// <summary>
		/// The priority, or wighted level to make OCR decision.
		/// </summary>
		/// <summary>
		/// Marks the process as the OCR of an engine; the engine's number is the priority when
		/// the default OCR process is chosen.
		/// </summary>
		public OcrProcessAttribute(OcrType ocrType)
			: this((int)ocrType)
		{
			this.ocrType = ocrType;
		}

		/// <summary>
		/// Marks the process as OCR that runs at the given point of the processing.
		/// </summary>
		public OcrProcessAttribute(OcrProcessOrder order)
		{
			this.order = order;
		}

		private OcrType ocrType;
		private OcrProcessOrder order;

		public int Priority
		{
			get { return this.priority; }
		}

		public OcrType OcrType
		{
			get { return this.ocrType; }
		}

		public OcrProcessOrder Order
		{
			get { return this.order; }
		}
	}

	/// <summary>The OCR engine behind an OCR process; among several, the highest is the default.</summary>
	public enum OcrType
	{
		Unknown = 0,
		Omnipage = 1
	}

	/// <summary>When an OCR process runs relative to the pixel (image clean-up) processes.</summary>
	public enum OcrProcessOrder
	{
		BeforePixelEnhancements,
		AfterPixelEnhancements
	}
}
