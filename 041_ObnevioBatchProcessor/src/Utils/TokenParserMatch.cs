/*
 * Holds the result of locating one token in text: flags for its custom, indexed, all-index,
 * regular-expression and format parts, the start and end positions of the whole token and of each
 * part, its names, and a set of parse-error flags. HasError, HasWarning and CreateParseErrors all
 * read those error flags with bitwise tests, so several problems can be recorded on one match at
 * the same time. CreateParseErrors turns the flags into exceptions tagged with an "IsWarning"
 * entry in their Data. CompareTo only tests whether two matches agree field by field.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.BatchProcessor.Utils
{
	/// <summary>
	/// Store the token parser match
	/// </summary>
	public class TokenParserMatch : IComparable<TokenParserMatch>
	{
		#region Constructor

		public TokenParserMatch() {}

		#endregion Constructor

		#region Private Members

		//Booleans
		private bool isAllIndex = false;
		/// <summary>
		/// Starts empty; it holds the separator used when all index values are joined.
		/// </summary>
		private string isAllIndexJoinChar = string.Empty;
		/// <summary>
		/// Read as bit flags by HasError, HasWarning and CreateParseErrors; only code in the same
		/// assembly can change it, through the ParseError setter.
		/// </summary>
		private TokenParserError tokenParserError;
		private bool isCustomToken = false;
		private bool isIndexed = false;
		private bool isRegExp = false;
		private bool isFormatted = false;

		//Strings
		private string customTokenName		 = string.Empty;
		private string customTokenValue		 = string.Empty;
		/// <summary>
		/// Unlike the other strings this starts as null, which is why CompareTo uses the static
		/// string.Compare for it.
		/// </summary>
		private string indexText;
		private string regExpText			 = string.Empty;
		private string formatText			 = string.Empty;

		//Indexes
		private int startIndex = -1;
		/// <summary>
		/// Every position field starts at -1 and keeps that value until a parser assigns it.
		/// </summary>
		private int endIndex = -1;
		private int indexStartIndex = -1;
		private int indexEndIndex	= -1;
		private int regExpStartIndex = -1;
		private int regExpEndIndex	= -1;
		private int formatStartIndex = -1;
		private int formatEndIndex	= -1;

		//Tokens
		private string tokenName = string.Empty;
		private string delimitedFullTokenName = string.Empty;
		private string displayText = string.Empty;

		#endregion Private Members

		#region Properties

		public bool IsCustomToken
		{
			get{return this.isCustomToken;}
			set{this.isCustomToken = value;}
		}

		public bool IsIndexed
		{
			get{return this.isIndexed;}
			set{this.isIndexed = value;}
		}

		public bool IsAllIndex
		{
			get{return this.isAllIndex;}
			set{this.isAllIndex = value;}
		}
		/// <summary>
		/// The join char used when all index values are joined
		/// </summary>
		public string IsAllIndexJoinChar
		{
			get{return this.isAllIndexJoinChar;}
			set{this.isAllIndexJoinChar = value;}
		}
		public bool IsRegExp
		{
			get{return this.isRegExp;}
			set{this.isRegExp = value;}
		}
		public bool IsFormatted
		{
			get{return this.isFormatted;}
			set{this.isFormatted = value;}
		}

		public string CustomTokenName
		{
			get{return this.customTokenName;}
			set{this.customTokenName = value;}
		}
		public string CustomTokenValue
		{
			get{return this.customTokenValue;}
			set{this.customTokenValue = value;}
		}
		public string IndexText
		{
			get{return this.indexText;}
			set{this.indexText = value;}
		}
		public string RegExpText
		{
			get{return this.regExpText;}
			set{this.regExpText = value;}
		}
		public string FormatText
		{
			get{return this.formatText;}
			set{this.formatText = value;}
		}

		public int StartIndex
		{
			get{return this.startIndex;}
			set{this.startIndex = value;}
		}
		public int EndIndex
		{
			get{return this.endIndex;}
			set{this.endIndex = value;}
		}

		public int IndexStartIndex
		{
			get{return this.indexStartIndex;}
			set{this.indexStartIndex = value;}
		}
		public int IndexEndIndex
		{
			get{return this.indexEndIndex;}
			set{this.indexEndIndex = value;}
		}

		public int RegExpStartIndex
		{
			get{return this.regExpStartIndex;}
			set{this.regExpStartIndex = value;}
		}
		public int RegExpEndIndex
		{
			get{return this.regExpEndIndex;}
			set{this.regExpEndIndex = value;}
		}

		public int FormatStartIndex
		{
			get{return this.formatStartIndex;}
			set{this.formatStartIndex = value;}
		}
		public int FormatEndIndex
		{
			get{return this.formatEndIndex;}
			set{this.formatEndIndex = value;}
		}

		public string TokenName
		{
			get{return this.tokenName;}
			set{this.tokenName = value;}
		}
		public string DelimitedFullTokenName
		{
			get{return this.delimitedFullTokenName;}
			set{this.delimitedFullTokenName = value;}
		}
		public string DisplayText
		{
			get{return this.displayText;}
			set{this.displayText = value;}
		}

		/// <summary>
		/// Indicates whether this token match contained an error
		/// </summary>
		public bool HasError
		{
			// Only the UnclosedToken bit counts as an error, whatever other flags are set.
			get{ return ( ( this.tokenParserError & TokenParserError.UnclosedToken ) == TokenParserError.UnclosedToken ); }
		}

		/// <summary>
		/// Indicates whether this token match contained a warning
		/// </summary>
		public bool HasWarning
		{
			get
			{
				// This compares the whole value rather than testing bits, so UnclosedToken
				// combined with UnclosedIndex gives true here, and HasError is true as well;
				// UnclosedToken on its own gives false.
				return this.tokenParserError != TokenParserError.NoError
					&& this.tokenParserError != TokenParserError.UnclosedToken;
			}
		}

		/// <summary>
		/// Returns what type of error the token match had.
		/// </summary>
		public TokenParserError ParseError
		{
			get{ return this.tokenParserError; }
			// Internal so that only the parser side can record errors, while callers can still
			// read them.
			internal set{ this.tokenParserError = value; }
		}

		/// <summary>
		/// The five flags are checked in a fixed order (token, predicate, index, regex, format),
		/// and each set flag adds one exception built from a numeric code and the delimited token
		/// name; for example, UnclosedIndex together with UnclosedFormat yields two exceptions, the
		/// index one first, both marked as warnings.
		/// </summary>
		public static Exception[] CreateParseErrors( TokenParserMatch match )
		{
			List<Exception> exceptions = new List<Exception>();
			// An unclosed token is the only case tagged IsWarning false, which matches how
			// HasError treats it.
			if ( ( match.ParseError & TokenParserError.UnclosedToken ) == TokenParserError.UnclosedToken )
			{
                Exception error = ER.NewInvalidOperationException(975, match.DelimitedFullTokenName);
				error.Data.Add( "IsWarning", false );
				exceptions.Add( error );
			}

			if ( ( match.ParseError & TokenParserError.UnclosedPredicate ) == TokenParserError.UnclosedPredicate )
			{
                Exception error = ER.NewInvalidOperationException(976, match.DelimitedFullTokenName);
                error.Data.Add("IsWarning", true);
                exceptions.Add(error);
			}

			if ( ( match.ParseError & TokenParserError.UnclosedIndex ) == TokenParserError.UnclosedIndex )
			{
                Exception error = ER.NewInvalidOperationException(978, match.DelimitedFullTokenName);
				error.Data.Add( "IsWarning", true );
				exceptions.Add( error );
			}

			if ( ( match.ParseError & TokenParserError.UnclosedRegex ) == TokenParserError.UnclosedRegex )
			{
                Exception error = ER.NewInvalidOperationException(979, match.DelimitedFullTokenName);
				error.Data.Add( "IsWarning", true );
				exceptions.Add( error );
			}

			if ( ( match.ParseError & TokenParserError.UnclosedFormat ) == TokenParserError.UnclosedFormat )
			{
                Exception error = ER.NewInvalidOperationException(977, match.DelimitedFullTokenName);
				error.Data.Add( "IsWarning", true );
				exceptions.Add( error );
			}

			// Reached when none of the five known flags are set, so the returned array is never
			// empty, and this generic exception is tagged as an error, not a warning.
			if ( exceptions.Count == 0 )
			{
                Exception error = ER.NewInvalidOperationException();
				error.Data.Add( "IsWarning", false );
				exceptions.Add( error );
			}
			
			return exceptions.ToArray();
		}

		#endregion Properties

		#region Public Overridden

		public override string ToString()
		{
			// Reproduces the token as delimited in the text, so logging a match shows the token
			// itself.
			return DelimitedFullTokenName;
		}

		#endregion Public Overridden

		#region IComparable<TokenParserMatch> Members

		public int CompareTo(TokenParserMatch match)
		{
            // Every field except ParseError must match, so two matches that differ only in their
            // error flags still return 0. IndexText and FormatText go through string.Compare,
            // which treats two nulls as equal, while the other strings call CompareTo on this
            // instance's value.
            if ((this.CustomTokenName.CompareTo(match.CustomTokenName) == 0) &&
                (this.CustomTokenValue.CompareTo(match.CustomTokenValue) == 0) &&
                (this.DelimitedFullTokenName.CompareTo(match.DelimitedFullTokenName) == 0) &&
                (this.DisplayText.CompareTo(match.DisplayText) == 0) &&
                (this.EndIndex.CompareTo(match.EndIndex) == 0) &&
                (this.IndexEndIndex.CompareTo(match.IndexEndIndex) == 0) &&
                (this.IndexStartIndex.CompareTo(match.IndexStartIndex) == 0) &&
                (string.Compare(this.IndexText, match.IndexText) == 0) &&
                (this.IsCustomToken.CompareTo(match.IsCustomToken) == 0) &&
                (this.IsIndexed.CompareTo(match.IsIndexed) == 0) &&
                (this.IsRegExp.CompareTo(match.IsRegExp) == 0) &&
                (this.RegExpEndIndex.CompareTo(match.RegExpEndIndex) == 0) &&
                (this.RegExpStartIndex.CompareTo(match.RegExpStartIndex) == 0) &&
                (this.RegExpText.CompareTo(match.RegExpText) == 0) &&
                (this.StartIndex.CompareTo(match.StartIndex) == 0) &&
                (this.TokenName.CompareTo(match.TokenName) == 0) &&
                (this.IsAllIndex.CompareTo(match.IsAllIndex) == 0) &&
                (this.IsAllIndexJoinChar.CompareTo(match.IsAllIndexJoinChar) == 0) &&
                (string.Compare(this.FormatText, match.FormatText) == 0) &&
                (this.IsFormatted.CompareTo(match.IsFormatted) == 0) &&
                (this.FormatStartIndex.CompareTo(match.FormatStartIndex) == 0) &&
                (this.FormatEndIndex.CompareTo(match.FormatEndIndex) == 0))
            {
                return 0;
            }

            // Any single difference gives -1 and a positive value is never returned, so the result
            // answers "same or not" and does not give a sort order.
            return -1;
		}

		#endregion
	}
}
