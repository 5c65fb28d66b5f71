/*
 * Names character classes, with two alias pairs for the whitespace members.
 */
namespace Obnevio.ComponentModel
{
	public enum CharType
	{
		Whitespace = 0,
		Digit= 1,
		Letter = 2,
		LetterOrDigit = 3,
		Punctuation = 4,
		Control = 5,
		Symbol = 6,
		NotWhitespace = 7,
		WhiteSpace = Whitespace,
		NonWhiteSpace = NotWhitespace
	}
}
