using System;
using System.Collections.Generic;

namespace Obnevio.QuickFields.Processes.ComponentModel
{
	/// <summary>
	/// Maintains info on a token to create.
	/// </summary>
	public partial class CreateTokenInformation : System.ICloneable
	{
		/// <summary>
		/// If true, then token value(s) will be appended to values of token, with newlines instead of a comma.  If true,
		/// then <see cref="AppendToExistingTokenValues"/> should ALSO be true.
		/// </summary>
		public bool AppendNewLineToExistingTokenValues { get; set; }

		/// <summary>
		/// Clones the contents.
		/// </summary>
		public object Clone()
		{
			// MemberwiseClone shares the TokenValue array with the source, so the array is copied
			// here; without that, editing the clone's values in a dialog would also change the
			// original record.
			CreateTokenInformation copy = this.MemberwiseClone() as CreateTokenInformation;
			copy.TokenValue = CopyOfTokenValue();
			return copy;
		}

		/// <summary>
		/// Compares the two CreateTokenInformation and returns if they're equal
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Any non-CreateTokenInformation argument, null included, falls through to false.
			if (obj is CreateTokenInformation)
			{
				CreateTokenInformation info = (CreateTokenInformation)obj;
				// Every public property takes part, and TokenValue is compared element by element.
				// Two instances with equal but separate arrays are therefore equal, which is what
				// lets an unchanged edit be detected.
				if (Equals(TokenName, info.TokenName)
						&& Equals(AppendToExistingTokenValues, info.AppendToExistingTokenValues)
						&& Equals(IsMultivalued, info.IsMultivalued)
						&& Equals(IsExistingToken, info.IsExistingToken)
						&& Equals(AppendNewLineToExistingTokenValues, info.AppendNewLineToExistingTokenValues)
						&& Compare(TokenValue, info.TokenValue))
				{
					return true;
				}
			}

			return false;
		}



		/// <summary>
		/// Returns null for a null array rather than an empty one, so Compare still tells the two
		/// apart after a clone.
		/// </summary>
		private string[] CopyOfTokenValue()
		{
			if (TokenValue == null)
			{
				return null;
			}
			else
			{
				string[] copy = new string[TokenValue.Length];
				TokenValue.CopyTo(copy, 0);
				return copy;
			}
		}

		/// <summary>
		/// A null array matches only null; an empty array matches only another empty array. Order
		/// matters: {"a","b"} is not equal to {"b","a"}.
		/// </summary>
		private bool Compare(string[] x, string[] y)
		{
			if (ReferenceEquals(x, y))
			{
				return true;
			}
			else if (x == null || y == null)  // One of them is null - the other is not.
			{
				return false;
			}
			else if (x.Length == y.Length)
			{
				for (int i = 0; i < x.Length; i++)
				{
					if (!Equals(x[i], y[i]))
					{
						return false;
					}
				}
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
