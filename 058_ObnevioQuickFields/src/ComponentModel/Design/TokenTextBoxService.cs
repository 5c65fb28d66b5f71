/*
 * Token text box service for QuickFields. It gives no additional tokens and one custom token name
 * taken from the FieldCustomToken resource. Both lists are static, so all instances share them.
 */
using Obnevio.BatchProcessor.ComponentModel.Design;
using static Obnevio.UI.ControlWithTokens;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Obnevio.QuickFields.ComponentModel.Design;

public class TokenTextBoxService : ITokenTextboxService
{
	private static List<TokenListMenuItem> emptyArray = new List<TokenListMenuItem>();

	private static List<TokenListMenuItem> customTokenNames = new List<TokenListMenuItem>
	{
		new TokenListMenuItem(Resources.FieldCustomToken, string.Empty)
	};

	IEnumerable<TokenListMenuItem> ITokenTextboxService.AdditionalTokens => emptyArray;

	IEnumerable<TokenListMenuItem> ITokenTextboxService.CustomTokenNames => customTokenNames;
}
