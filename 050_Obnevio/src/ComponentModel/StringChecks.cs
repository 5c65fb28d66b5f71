/*
 * Holds a substring and an int, copied by value as a struct.
 */
namespace Obnevio.ComponentModel
{
	internal struct StringChecks
	{
		public string SubString;
		public int nCharClass;
	}
}
