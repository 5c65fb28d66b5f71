using System;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Obnevio.I18n
{
	/// <summary>
	/// The exception that is thrown when an error occurred in an
	/// ICU function or while copying to or from the string properties
	/// of an ICU object.
	/// </summary>
	[Serializable]	// Should allow inter-AppDomain transmission.
	public partial class InternationalizationException : Exception
	{
		private ErrorCode m_code;

		/// <summary>
		/// Initializes a new instance of the <see cref="InternationalizationException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		public InternationalizationException(string message, Exception innerException)
            : base(message, innerException)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="InternationalizationException"/> class with a specified error message.
		/// </summary>
		public InternationalizationException(string message)
            : base(message)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="InternationalizationException"/> class.
		/// </summary>
		public InternationalizationException()
		{}
        
		/// <summary>
		/// Gets the error code for this exception.
		/// Use this property for future compatibility instead of specific 
		/// error properties. 
		/// </summary>
        public ErrorCode Code
        {
            get { return m_code; }
        }
	}

	/// <summary>
	/// The exception that is thrown when a formatting parse error occurs.
	/// </summary>
	[Serializable]
	public class FormattingParseException : InternationalizationException
	{
		/// <summary>
		/// Wraps an ICU error code from parsing; only used from inside the library.
		/// </summary>
		internal FormattingParseException(UErrorCode ec)
			: base(ec)
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="FormattingParseException"/> class with a specified error message
        /// and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        public FormattingParseException(string message, Exception innerException)            
            : base(message, innerException)
        {}        

        /// <summary>
        /// Initializes a new instance of the <see cref="FormattingParseException"/> class with a specified error message.
        /// </summary>
        public FormattingParseException(string message)            
            : base(message)
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="FormattingParseException"/> class.
        /// </summary>
        public FormattingParseException()
        {}
        
        /// <summary>
        /// ICU booleans come back as a single byte, hence the U1 marshalling.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsParseError(UErrorCode ec)
        {
            // Subtracting the base and comparing as unsigned tests a range in one step: codes
            // below the base wrap to a large value and fail. For example, the base plus 0x13
            // passes and the base plus 0x14 fails, so the range covers 20 codes.
            return (uint)(ec - 0x10100) <= 0x13;
        }
	}
}
