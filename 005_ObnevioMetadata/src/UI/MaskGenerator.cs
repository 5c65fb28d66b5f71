using System;
using System.Collections.Generic;

namespace Obnevio.Metadata.UI
{
	/// <summary>
	/// Basic class for mask parsing.
	/// </summary>
	public class MaskGenerator
	{
		#region Construction
		/// <summary>
		/// Constructor of the class
		/// </summary>
		public MaskGenerator()
		{
      m_Mask = new List<int>();

			//create the array of sub strings and their corresponding character classes
			if ( stringsToCheck == null )
			{
				// The table is static, so the first instance fills it and later instances reuse
				// it. Index order sets match priority.
				stringsToCheck = new StringChecks[32];	//obviously this is wrong if additional character classes are added

				stringsToCheck[0].SubString		= "[[:alnum:]]";
				// Class codes start above 65535, so they never collide with plain character codes
				// in the mask.
				stringsToCheck[0].nCharClass	= 65537;

				stringsToCheck[1].SubString		= "[[:alpha:]]";
				stringsToCheck[1].nCharClass	= 65538;

				stringsToCheck[2].SubString		= "[[:blank:]]";
				stringsToCheck[2].nCharClass	= 65539;

				stringsToCheck[3].SubString		= "[[:cntrl:]]";
				stringsToCheck[3].nCharClass	= 65540;

				stringsToCheck[4].SubString		= "[[:digit:]]";
				stringsToCheck[4].nCharClass	= 65541;

        stringsToCheck[5].SubString		= "\\d";
        stringsToCheck[5].nCharClass	= 65541;

				stringsToCheck[6].SubString		= "[[:graph:]]";
        stringsToCheck[6].nCharClass = 65542;		

				stringsToCheck[7].SubString		= "[[:lower:]]";
				stringsToCheck[7].nCharClass	= 65543;

        stringsToCheck[8].SubString = "\\l";
        stringsToCheck[8].nCharClass = 65543;
				
				stringsToCheck[9].SubString		= "[[:print:]]";
				stringsToCheck[9].nCharClass	= 65544;

				stringsToCheck[10].SubString		= "[[:punct:]]";
				stringsToCheck[10].nCharClass	= 65545;

				stringsToCheck[11].SubString		= "[[:space:]]";
        stringsToCheck[11].nCharClass = 65546;

        stringsToCheck[12].SubString = "\\s";
        stringsToCheck[12].nCharClass = 65546;
				
				stringsToCheck[13].SubString		= "[[:upper:]]";
				stringsToCheck[13].nCharClass	= 65547;

        stringsToCheck[14].SubString = "\\u";
        stringsToCheck[14].nCharClass = 65547;
				
				stringsToCheck[15].SubString		= "[[:xdigit:]]";
				stringsToCheck[15].nCharClass	= 65548;

        stringsToCheck[16].SubString		= "[[:word:]]";
				stringsToCheck[16].nCharClass	= 65549;
				
				stringsToCheck[17].SubString		= "\\w";
				stringsToCheck[17].nCharClass	= 65549;
				
				stringsToCheck[18].SubString		= "\\.";
				// Escaped metacharacters map to their literal character code, the same as an
				// ordinary character.
				stringsToCheck[18].nCharClass	= '.';
				
				stringsToCheck[19].SubString		= "\\|";
				stringsToCheck[19].nCharClass	= '|';
				
				stringsToCheck[20].SubString		= "\\*";
				stringsToCheck[20].nCharClass	= '*';
				
				stringsToCheck[21].SubString		= "\\?";
				stringsToCheck[21].nCharClass	= '?';
				
				stringsToCheck[22].SubString		= "\\+";
				stringsToCheck[22].nCharClass	= '+';
				
				stringsToCheck[23].SubString		= "\\(";
				stringsToCheck[23].nCharClass	= '(';
				
				stringsToCheck[24].SubString		= "\\)";
				stringsToCheck[24].nCharClass	= ')';
				
				stringsToCheck[25].SubString		= "\\{";
				stringsToCheck[25].nCharClass	= '{';
				
				stringsToCheck[26].SubString		= "\\}";
				stringsToCheck[26].nCharClass	= '}';
				
				stringsToCheck[27].SubString		= "\\[";
				stringsToCheck[27].nCharClass	= '[';
				
				stringsToCheck[28].SubString		= "\\]";
				stringsToCheck[28].nCharClass	= ']';
				
				stringsToCheck[29].SubString		= "\\^";
				stringsToCheck[29].nCharClass	= '^';
				
				stringsToCheck[30].SubString		= "\\$";
				stringsToCheck[30].nCharClass	= '$';
				
				stringsToCheck[31].SubString		= "\\\\";
				stringsToCheck[31].nCharClass	= '\\';
			}
		}
		#endregion
		
		#region Public Methods
		/// <summary>
    /// Creates an <see cref="Int32"/> collection mask to be used on the forms library.
		/// </summary>
		/// <param name="regularExpression">The regular expression to parse</param>
		/// <param name="fieldSize">The maximum size of the field in characters</param>
		/// <returns><see langword="true"/> if the Regular Expression could be parsed successfully, <see langword="false"/> otherwise.</returns>
		public bool GenerateMask( string regularExpression, int fieldSize )
    {
      m_Mask.Clear();

      // An empty or missing pattern fails, and the mask is left empty.
      if ( string.IsNullOrEmpty( regularExpression ) )
        return false;

      int regularExpressionLength = regularExpression.Length;

      for ( int iCursor = 0; iCursor < regularExpressionLength; )
			{
        char c = regularExpression[iCursor];

				switch (c)
				{
          case '$':
          case '(':
          case ')':
          case '*':
          case '+':
          case '.':
          case '?':
          case ']':
          case '^':
          case '{':
          case '|':
          case '}':
            // Unescaped regex operators are not supported, so the whole pattern is rejected.
            return false;

          case '[':
          case '\\':
            {
              // From here on, the match is tried against each table entry in order; CheckForString
              // advances iCursor on success.
              string sub = regularExpression.Substring( iCursor );

              int iCount = 0;

              for( iCount = 0; iCount < stringsToCheck.Length ; iCount++ )
              {
                if( CheckForString( sub, ref iCursor, stringsToCheck[ iCount ].SubString, stringsToCheck[ iCount ].nCharClass ) )
                  break;
              }

              // If nothing in the table matches, a stray '[' or an unknown escape fails the whole
              // pattern.
              if( iCount == stringsToCheck.Length )
                return false;

            }
            break;

          default:
            m_Mask.Add( (int) regularExpression[ iCursor ] ); //add this character to our mask buffer
            iCursor++;	//move onto the next character
            break;
        }
      }

      //ensure the total size of the field is enforced so the user won't enter too many characters
      if( m_Mask.Count > fieldSize )
      {
        // Extra positions are cut off at fieldSize. For example, "\d{10}" with fieldSize 8 keeps 8
        // entries.
        m_Mask.RemoveRange( fieldSize, m_Mask.Count - fieldSize );
      }

      return true;
    }

    /// <summary>
    /// Gets/Sets a collection that represents a mask. Each item is either a character or CMASK.
    /// </summary>
    public ICollection<int> Mask
    {
      [System.Diagnostics.DebuggerStepThrough]
      get { return m_Mask; }

      [System.Diagnostics.DebuggerStepThrough]
      set { m_Mask = new List<int>(value); }
    }
		#endregion

		#region Private Methods
		/// <summary>
		/// Helper function, returns true if the specified substring is found in the parameter str, false otherwise
    /// locStart is incremented if we find the string and are successful at adding the character class to the mask
		/// </summary>
		/// <param name="str">parse string</param>
		/// <param name="cursor">cursor</param>
		/// <param name="ToFind">string value we are searching for</param>
		/// <param name="CharClass">character class which will be added to our mask</param>
		/// <returns></returns>
    private bool CheckForString( string str, ref int cursor, string ToFind, int CharClass )
    {
      // Compares only the prefix of length ToFind; this is culture-sensitive string comparison.
      if( string.Compare( str, 0, ToFind, 0, ToFind.Length ) == 0 )
      {
        //Figure out if the multiplier was specified
        int Multiplier = 1;

        int Cursor = ToFind.Length;

        if(  Cursor < str.Length && str[ Cursor ] == '{' )
        {
          for( int i = Cursor +1; i < str.Length && str[ i ] != char.MinValue ; i++ )
          {
            if( str[ i ] == '}' )
            {
              int temp;
              // A non-numeric or empty count gives one entry, and the braces are not consumed, so
              // parsing them next fails.
              if( int.TryParse( str.Substring( Cursor + 1, i - Cursor - 1 ), out temp ) )
              {
                Cursor = i + 1;
                Multiplier = temp;
              }
              else
                Multiplier = 1;

              break;
            }
            else if( !char.IsDigit( str[ i ] ) )
            {
              // Any non-digit before '}' stops the scan; the count stays 1 and the brace is left
              // in place.
              break;
            }
          }

        }

        // A count of 0 or less adds nothing, yet the token is still consumed.
        for( ; Multiplier > 0; Multiplier-- )
          m_Mask.Add( CharClass );

        //We are finally finished
        cursor += Cursor;
        
        return true;
      }

      //We didn't find the character class specified on the current line
      return false;
    }
    #endregion

    #region Private Variables

    /// <summary>
    /// String specifying the mask to use.
    /// </summary>
    private List<int> m_Mask;

    private static StringChecks[] stringsToCheck;

    #endregion
  }
}
