/*
 * Replaces %(name) and %(name;format) tokens in a string with values from registered
 * OPTokenDefinitions, formatted through an ILfLocale. SubstituteTokens walks the input once as a
 * ParseState machine: it copies plain text, collapses "%%", and hands each complete token to
 * ReplaceToken. ReplaceToken picks the first registered definition whose name matches under the
 * locale name, the token spelling or the neutral locale. Unresolved or unfinished tokens are
 * copied back verbatim.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Obnevio.RepositoryAccess;

namespace Obnevio.OfficePlugin.Connector.Token;

public sealed class OPTokenSubstituter : ICloneable
{
private enum ParseState
{
Normal,
Percent,
TokenName,
PropertyNameBegin,
PropertyName,
PropertyNameQuote,
FormatBegin,
Format,
FormatQuote
}

/// <summary>
/// Registration order matters: ReplaceToken stops at the first definition that matches.
/// </summary>
private List<OPTokenDefinition> tokens;

/// <summary>
/// TokenProperties is parallel to the rows of TokenNames, and TokenLanguages indexes their columns.
/// For example, row 1 column 10 registers "uhrzeit" under "de" for Time, and column 0 holds the
/// neutral names.
/// </summary>
private static readonly OPSystemProperty[] TokenProperties = new OPSystemProperty[3]
{
	OPSystemProperty.Date,
	OPSystemProperty.Time,
	OPSystemProperty.DateTime
};

private static readonly string[] TokenLanguages = new string[11] { "", "zh-Hans", "zh-Hant", "pt", "it", "fr", "es", "ar", "vi", "tr", "de" };

private static readonly string[][] TokenNames = new string[][]
{
	new string[11] { "date", "日期", "日期", "data", "data", "date", "fecha", "التاريخ", "ngày", "tarih", "datum" },
	new string[11] { "time", "时间", "時間", "hora", "tempo", "heure", "hora", "الوقت", "giờ", "saat", "uhrzeit" },
	new string[11] { "datetime", "日期时间", "日期時間", "datahora", "datatempo", "dateheure", "fechahora", "تاريخ التاريخ_والوقت", "ngày_giờ", "tarihsaat", "datum_uhrzeit" }
};

/// <summary>
/// All three properties yield the current UTC time. ReplaceToken formats any DateTime as
/// ShortDateTime unless the token supplies its own format.
/// </summary>
public object GetSystemProperty(OPSystemProperty systemProperty)
{
return systemProperty switch
{
OPSystemProperty.Date => DateTime.UtcNow, 
OPSystemProperty.Time => DateTime.UtcNow, 
OPSystemProperty.DateTime => DateTime.UtcNow, 
_ => throw new NotSupportedException("systemProperty"), 
};
}

public bool WillEscapeOutput { get; set; }

public OPTokenSubstituter()
{
tokens = new List<OPTokenDefinition>();
}

/// <summary>
/// Copies the list, but the definition objects in it are shared with the source rather than cloned.
/// </summary>
public OPTokenSubstituter(OPTokenSubstituter source)
{
if (source == null)
{
throw new ArgumentNullException("source");
}
WillEscapeOutput = source.WillEscapeOutput;
tokens = new List<OPTokenDefinition>(source.tokens);
}

/// <summary>
/// The temporary OfflineLocale is disposed when this method returns, after substitution has
/// finished.
/// </summary>
public string SubstituteTokens(string input)
{
using OfflineLocale locale = new OfflineLocale();
IList<KeyValuePair<string, int>> replacedTokens;
return SubstituteTokens(input, null, locale, out replacedTokens);
}

public string SubstituteTokens(string input, ILfLocale locale)
{
IList<KeyValuePair<string, int>> replacedTokens;
return SubstituteTokens(input, null, locale, out replacedTokens);
}

public string SubstituteTokens(string input, IOPTokenSubstitutionContext context, ILfLocale locale)
{
IList<KeyValuePair<string, int>> replacedTokens;
return SubstituteTokens(input, context, locale, out replacedTokens);
}

public void RegisterToken(OPTokenDefinition tokenDef)
{
if (tokenDef == null)
{
throw new ArgumentNullException("tokenDef");
}
tokens.Add(tokenDef);
}

public void RegisterTokens(IEnumerable<OPTokenDefinition> tokenDefs)
{
if (tokenDefs == null)
{
throw new ArgumentNullException("tokenDefs");
}
foreach (OPTokenDefinition tokenDef in tokenDefs)
{
if (tokenDef != null)
{
tokens.Add(tokenDef);
}
}
}

/// <summary>
/// Example: "Total %(date) done". Normal copies "Total ", and '%' moves to Percent. '(' records
/// tokenStart at the '%', and TokenName collects "date". ')' calls ReplaceToken, which appends the
/// formatted value and records ("%(date)", 6).
/// </summary>
public string SubstituteTokens(string input, IOPTokenSubstitutionContext context, ILfLocale locale, out IList<KeyValuePair<string, int>> replacedTokens)
{
if (input == null)
{
throw new ArgumentNullException("input");
}
if (locale == null)
{
throw new ArgumentNullException("locale");
}
// Each entry pairs a replaced token's original text with its start index in input.
replacedTokens = new List<KeyValuePair<string, int>>();
StringBuilder tokenName = new StringBuilder();
StringBuilder propertyName = new StringBuilder();
StringBuilder format = new StringBuilder();
bool isLegacy = false;
bool useQuotes = false;
bool changed = false;
char quoteChar = '\0';
int tokenStart = 0;
StringBuilder output = new StringBuilder(input.Length);
ParseState parseState = ParseState.Normal;
for (int i = 0; i < input.Length; i++)
{
switch (parseState)
{
case ParseState.Normal:
if (input[i] == '%')
{
parseState = ParseState.Percent;
}
else
{
output.Append(input[i]);
}
break;
case ParseState.Percent:
if (input[i] == '%')
{
if (!WillEscapeOutput)
{
// Without escaping, "%%" becomes a single '%', and that counts as a change. With escaping, it
// stays doubled and the input is not marked changed.
changed = true;
output.Append('%');
}
else
{
output.Append("%%");
}
parseState = ParseState.Normal;
}
else if (input[i] == '(')
{
// tokenStart marks the opening '%', so an unmatched or unfinished token can be copied back verbatim from
// there.
tokenStart = i - 1;
tokenName.Length = 0;
propertyName.Length = 0;
format.Length = 0;
isLegacy = false;
parseState = ParseState.TokenName;
}
else
{
// A '%' followed by anything other than '%' or '(' is kept as literal text.
output.Append('%');
output.Append(input[i]);
parseState = ParseState.Normal;
}
break;
case ParseState.TokenName:
if (input[i] == ':')
{
parseState = ParseState.PropertyNameBegin;
}
else if (input[i] == ';' && !isLegacy)
{
parseState = ParseState.FormatBegin;
}
else if ((input[i] == '$' && isLegacy) || (input[i] == ')' && !isLegacy))
{
if (propertyName.Length != 0 || format.Length != 0)
{
throw new NotSupportedException();
}
// If no definition matches, the whole token from its '%' through the ')' is copied back unchanged.
if (ReplaceToken(locale, isLegacy, tokenName.ToString(), propertyName.ToString(), format.ToString(), output))
{
changed = true;
replacedTokens.Add(new KeyValuePair<string, int>(input.Substring(tokenStart, i - tokenStart + 1), tokenStart));
}
else
{
output.Append(input, tokenStart, i - tokenStart + 1);
}
parseState = ParseState.Normal;
tokenName.Length = 0;
}
else if (input[i] == '%')
{
// A '%' inside a name abandons the token: "%(ab%" copies "%(ab" and restarts parsing at the new
// '%'.
output.Append(input, tokenStart, i - tokenStart);
parseState = ParseState.Percent;
tokenName.Length = 0;
}
else
{
tokenName.Append(input[i]);
}
break;
case ParseState.FormatBegin:
if (format.Length != 0 || isLegacy)
{
throw new NotSupportedException();
}
// A ')' right after ';' means an empty format, so the locale default is used.
if (input[i] == ')')
{
if (ReplaceToken(locale, isLegacy, tokenName.ToString(), propertyName.ToString(), format.ToString(), output))
{
changed = true;
replacedTokens.Add(new KeyValuePair<string, int>(input.Substring(tokenStart, i - tokenStart + 1), tokenStart));
}
else
{
output.Append(input, tokenStart, i - tokenStart + 1);
}
parseState = ParseState.Normal;
tokenName.Length = 0;
}
else
{
format.Append(input[i]);
parseState = ParseState.Format;
}
break;
case ParseState.Format:
if (isLegacy || (useQuotes && quoteChar == '\0'))
{
throw new NotSupportedException();
}
// Closing ')' ends the format. Every other character, including ';' and ':', becomes part of the
// format text passed to FormatCustom.
if (useQuotes && input[i] == quoteChar)
{
parseState = ParseState.FormatQuote;
}
else if (input[i] == ')')
{
if (ReplaceToken(locale, isLegacy, tokenName.ToString(), propertyName.ToString(), format.ToString(), output))
{
changed = true;
replacedTokens.Add(new KeyValuePair<string, int>(input.Substring(tokenStart, i - tokenStart + 1), tokenStart));
}
else
{
output.Append(input, tokenStart, i - tokenStart + 1);
}
parseState = ParseState.Normal;
tokenName.Length = 0;
}
else
{
format.Append(input[i]);
}
break;
case ParseState.FormatQuote:
if (isLegacy || !useQuotes || quoteChar == '\0')
{
throw new NotSupportedException();
}
// A doubled quote character inside a quoted format stands for one literal quote.
if (input[i] == quoteChar)
{
format.Append(quoteChar);
parseState = ParseState.Format;
}
else if (input[i] == ')')
{
if (ReplaceToken(locale, isLegacy, tokenName.ToString(), propertyName.ToString(), format.ToString(), output))
{
changed = true;
replacedTokens.Add(new KeyValuePair<string, int>(input.Substring(tokenStart, i - tokenStart + 1), tokenStart));
}
else
{
output.Append(input, tokenStart, i - tokenStart + 1);
}
parseState = ParseState.Normal;
tokenName.Length = 0;
}
else
{
output.Append(input, tokenStart, i - tokenStart + 1);
parseState = ParseState.Normal;
}
break;
}
}
// Returning the original string skips the trailing fix-ups below. That is harmless, because no
// change also means the output equals the input.
if (!changed)
{
return input;
}
if (parseState == ParseState.Percent)
{
// A lone '%' at the very end is kept.
output.Append('%');
}
else if (parseState != ParseState.Normal)
{
if (tokenStart == 0)
{
throw new NotSupportedException();
}
// An unfinished token at the end of input is copied through as written.
output.Append(input, tokenStart, input.Length - tokenStart);
}
return output.ToString();
}

public object Clone()
{
return new OPTokenSubstituter(this);
}

/// <summary>
/// Adds a percent-syntax and a dollar-syntax definition for each system property, because FindToken
/// requires the definition's format to match the syntax. SourceValue is captured when this runs, so
/// the time is fixed at registration, not at substitution.
/// </summary>
public void RegisterSystemTokens()
{
for (int i = 0; i < TokenNames.Length; i++)
{
OPTokenDefinition definition = new OPTokenDefinition
{
Format = OPTokenFormat.PercentSign,
SourceLocation = OPTokenSource.SystemProperty,
SourceValue = GetSystemProperty(TokenProperties[i])
};
for (int j = 0; j < TokenLanguages.Length; j++)
{
definition.AddName(TokenNames[i][j], TokenLanguages[j]);
}
tokens.Add(definition);
OPTokenDefinition dollarDefinition = (OPTokenDefinition)definition.Clone();
dollarDefinition.Format = OPTokenFormat.DollarSign;
tokens.Add(dollarDefinition);
}
}

/// <summary>
/// For each definition in order, tries the locale name, then the locale's token spelling, then the
/// neutral locale. A definition with a callback and Delegate source supplies its value on demand;
/// otherwise SourceValue is used.
/// </summary>
private bool ReplaceToken(ILfLocale locale, bool isLegacy, string token, string propName, string format, StringBuilder output)
{
OPTokenDefinition definition = null;
for (int i = 0; i < tokens.Count; i++)
{
bool found = false;
if (!string.IsNullOrEmpty(locale.LocaleName))
{
found = FindToken(tokens[i], token, isLegacy, locale.LocaleName);
}
if (!found && !string.IsNullOrEmpty(locale.TokenSpelling))
{
found = FindToken(tokens[i], token, isLegacy, locale.TokenSpelling);
}
if (!found)
{
found = FindToken(tokens[i], token, isLegacy, "");
}
if (found)
{
definition = tokens[i];
break;
}
}
if (definition == null)
{
return false;
}
object value;
if (definition.SourceLocation == OPTokenSource.Delegate && definition.CustomCallback != null)
{
value = definition.CustomCallback(token, propName);
}
else
{
value = definition.SourceValue;
}
string text;
// A null value becomes an empty string, so the token is still considered replaced.
value ??= string.Empty;
Type type = value.GetType();
// Numeric types go through FormatInt, which uses StorageLong by default or the token's custom
// format.
if (type == typeof(int) || type == typeof(uint) || type == typeof(short) || type == typeof(ushort) || type == typeof(float) || type == typeof(double) || type == typeof(long) || type == typeof(ulong) || type == typeof(decimal))
{
text = FormatInt(locale, format, value);
}
else if (type == typeof(string) || type == typeof(char) || type == typeof(Guid))
{
text = value.ToString();
}
else if (type == typeof(DateTime))
{
text = FormatDateTime(locale, format, (DateTime)value);
}
else
{
text = value.ToString();
}
if (WillEscapeOutput)
{
// Doubling '%' and '$' in the inserted text keeps a later substitution pass from reading it as a
// new token.
output.Append(text.Replace("%", "%%").Replace("$", "$$"));
}
else
{
output.Append(text);
}
return true;
}

private static bool FindToken(OPTokenDefinition tokenDef, string token, bool isLegacy, string localeName)
{
if (tokenDef.DoesLocaleMatch(localeName, out var canonicalName))
{
bool nameMatches = false;
string[] names = tokenDef.GetNames(canonicalName);
foreach (string name in names)
{
if (string.Compare(name, token, StringComparison.OrdinalIgnoreCase) == 0)
{
nameMatches = true;
break;
}
}
// Both the name must match (case-insensitively) and the syntax must agree: dollar-format
// definitions answer only legacy tokens.
if (nameMatches && (tokenDef.Format == OPTokenFormat.DollarSign) == isLegacy)
{
return true;
}
}
return false;
}

private static string FormatInt(ILfLocale locale, string format, object value)
{
if (format.Length == 0)
{
// With no format given, the value is rendered in StorageLong form; otherwise the token's format
// text goes to FormatCustom.
return locale.Format(value, LocaleFormat.StorageLong);
}
return locale.FormatCustom(value, format);
}

private static string FormatDate(ILfLocale locale, string format, DateTime date)
{
if (format.Length == 0)
{
// Short date form when no format is given.
return locale.Format(date, LocaleFormat.ShortDate);
}
return locale.FormatCustom(date, format);
}

private static string FormatDateTime(ILfLocale locale, string format, DateTime dateTime)
{
if (format.Length == 0)
{
// Short date-and-time form when no format is given.
return locale.Format(dateTime, LocaleFormat.ShortDateTime);
}
return locale.FormatCustom(dateTime, format);
}
}
