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

private List<OPTokenDefinition> tokens;

private static readonly OPSystemProperty[] TokenProperties = new OPSystemProperty[3]
{
	OPSystemProperty.Date,
	OPSystemProperty.Time,
	OPSystemProperty.DateTime
};

/// <summary>
/// Column j of every TokenNames row belongs to TokenLanguages[j], and row i belongs to
/// TokenProperties[i]. All three must keep the same order and lengths.
/// </summary>
private static readonly string[] TokenLanguages = new string[11] { "", "zh-Hans", "zh-Hant", "pt", "it", "fr", "es", "ar", "vi", "tr", "de" };

private static readonly string[][] TokenNames = new string[][]
{
	new string[11] { "date", "日期", "日期", "data", "data", "date", "fecha", "التاريخ", "ngày", "tarih", "datum" },
	new string[11] { "time", "时间", "時間", "hora", "tempo", "heure", "hora", "الوقت", "giờ", "saat", "uhrzeit" },
	new string[11] { "datetime", "日期时间", "日期時間", "datahora", "datatempo", "dateheure", "fechahora", "تاريخ التاريخ_والوقت", "ngày_giờ", "tarihsaat", "datum_uhrzeit" }
};

/// <summary>
/// All three properties return the current UTC time. Only a format given in the token makes a date
/// token differ from a time token.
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
/// The definition list is copied but the definitions are not, so both substituters share the same
/// definition objects.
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
/// "%%" collapses to "%" (or stays "%%" when WillEscapeOutput is set). "%(name)" and
/// "%(name;format)" are replaced, and unknown names are copied through verbatim. Each replaced text
/// is reported with the index of its '%'. Example: "a%(date)" reports ("%(date)", 1).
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
replacedTokens = new List<KeyValuePair<string, int>>();
StringBuilder stringBuilder = new StringBuilder();
StringBuilder stringBuilder2 = new StringBuilder();
StringBuilder stringBuilder3 = new StringBuilder();
bool flag = false;
bool flag2 = false;
bool flag3 = false;
char c = '\0';
int num = 0;
StringBuilder stringBuilder4 = new StringBuilder(input.Length);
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
stringBuilder4.Append(input[i]);
}
break;
case ParseState.Percent:
if (input[i] == '%')
{
if (!WillEscapeOutput)
{
flag3 = true;
stringBuilder4.Append('%');
}
else
{
stringBuilder4.Append("%%");
}
parseState = ParseState.Normal;
}
else if (input[i] == '(')
{
// num marks the opening '%', so an unmatched or unfinished token can be copied back verbatim from
// there.
num = i - 1;
stringBuilder.Length = 0;
stringBuilder2.Length = 0;
stringBuilder3.Length = 0;
flag = false;
parseState = ParseState.TokenName;
}
else
{
stringBuilder4.Append('%');
stringBuilder4.Append(input[i]);
parseState = ParseState.Normal;
}
break;
case ParseState.TokenName:
if (input[i] == ':')
{
parseState = ParseState.PropertyNameBegin;
}
else if (input[i] == ';' && !flag)
{
parseState = ParseState.FormatBegin;
}
else if ((input[i] == '$' && flag) || (input[i] == ')' && !flag))
{
if (stringBuilder2.Length != 0 || stringBuilder3.Length != 0)
{
throw new NotSupportedException();
}
if (ReplaceToken(locale, flag, stringBuilder.ToString(), stringBuilder2.ToString(), stringBuilder3.ToString(), stringBuilder4))
{
flag3 = true;
replacedTokens.Add(new KeyValuePair<string, int>(input.Substring(num, i - num + 1), num));
}
else
{
stringBuilder4.Append(input, num, i - num + 1);
}
parseState = ParseState.Normal;
stringBuilder.Length = 0;
}
else if (input[i] == '%')
{
// A '%' inside a name abandons that token. The text so far is kept literally and the new '%'
// starts over, so "%(a%(date)" gives "%(a" followed by the date.
stringBuilder4.Append(input, num, i - num);
parseState = ParseState.Percent;
stringBuilder.Length = 0;
}
else
{
stringBuilder.Append(input[i]);
}
break;
case ParseState.FormatBegin:
if (stringBuilder3.Length != 0 || flag)
{
throw new NotSupportedException();
}
// ")" right after ";" leaves the format empty, so the locale's default format is used.
if (input[i] == ')')
{
if (ReplaceToken(locale, flag, stringBuilder.ToString(), stringBuilder2.ToString(), stringBuilder3.ToString(), stringBuilder4))
{
flag3 = true;
replacedTokens.Add(new KeyValuePair<string, int>(input.Substring(num, i - num + 1), num));
}
else
{
stringBuilder4.Append(input, num, i - num + 1);
}
parseState = ParseState.Normal;
stringBuilder.Length = 0;
}
else
{
stringBuilder3.Append(input[i]);
parseState = ParseState.Format;
}
break;
case ParseState.Format:
if (flag || (flag2 && c == '\0'))
{
throw new NotSupportedException();
}
if (flag2 && input[i] == c)
{
parseState = ParseState.FormatQuote;
}
else if (input[i] == ')')
{
if (ReplaceToken(locale, flag, stringBuilder.ToString(), stringBuilder2.ToString(), stringBuilder3.ToString(), stringBuilder4))
{
flag3 = true;
replacedTokens.Add(new KeyValuePair<string, int>(input.Substring(num, i - num + 1), num));
}
else
{
stringBuilder4.Append(input, num, i - num + 1);
}
parseState = ParseState.Normal;
stringBuilder.Length = 0;
}
else
{
stringBuilder3.Append(input[i]);
}
break;
case ParseState.FormatQuote:
if (flag || !flag2 || c == '\0')
{
throw new NotSupportedException();
}
if (input[i] == c)
{
stringBuilder3.Append(c);
parseState = ParseState.Format;
}
else if (input[i] == ')')
{
if (ReplaceToken(locale, flag, stringBuilder.ToString(), stringBuilder2.ToString(), stringBuilder3.ToString(), stringBuilder4))
{
flag3 = true;
replacedTokens.Add(new KeyValuePair<string, int>(input.Substring(num, i - num + 1), num));
}
else
{
stringBuilder4.Append(input, num, i - num + 1);
}
parseState = ParseState.Normal;
stringBuilder.Length = 0;
}
else
{
stringBuilder4.Append(input, num, i - num + 1);
parseState = ParseState.Normal;
}
break;
}
}
// When nothing was replaced or collapsed, the original input instance is returned and the built
// output is dropped.
if (!flag3)
{
return input;
}
// A trailing lone '%' is kept. An unterminated token is copied from its opening '%' to the end.
if (parseState == ParseState.Percent)
{
stringBuilder4.Append('%');
}
else if (parseState != ParseState.Normal)
{
if (num == 0)
{
throw new NotSupportedException();
}
stringBuilder4.Append(input, num, input.Length - num);
}
return stringBuilder4.ToString();
}

public object Clone()
{
return new OPTokenSubstituter(this);
}

/// <summary>
/// Each system token is registered twice: a PercentSign definition and a DollarSign clone with the
/// same names. SourceValue is read once here, so these tokens yield the UTC time of this call, not
/// of each substitution.
/// </summary>
public void RegisterSystemTokens()
{
for (int i = 0; i < TokenNames.Length; i++)
{
OPTokenDefinition oPTokenDefinition = new OPTokenDefinition
{
Format = OPTokenFormat.PercentSign,
SourceLocation = OPTokenSource.SystemProperty,
SourceValue = GetSystemProperty(TokenProperties[i])
};
for (int j = 0; j < TokenLanguages.Length; j++)
{
oPTokenDefinition.AddName(TokenNames[i][j], TokenLanguages[j]);
}
tokens.Add(oPTokenDefinition);
OPTokenDefinition oPTokenDefinition2 = (OPTokenDefinition)oPTokenDefinition.Clone();
oPTokenDefinition2.Format = OPTokenFormat.DollarSign;
tokens.Add(oPTokenDefinition2);
}
}

/// <summary>
/// The first registered definition that matches wins. For each one, the locale name is tried, then
/// TokenSpelling, then the "" names.
/// </summary>
private bool ReplaceToken(ILfLocale locale, bool isLegacy, string token, string propName, string format, StringBuilder output)
{
OPTokenDefinition oPTokenDefinition = null;
for (int i = 0; i < tokens.Count; i++)
{
bool flag = false;
if (!string.IsNullOrEmpty(locale.LocaleName))
{
flag = FindToken(tokens[i], token, isLegacy, locale.LocaleName);
}
if (!flag && !string.IsNullOrEmpty(locale.TokenSpelling))
{
flag = FindToken(tokens[i], token, isLegacy, locale.TokenSpelling);
}
if (!flag)
{
flag = FindToken(tokens[i], token, isLegacy, "");
}
if (flag)
{
oPTokenDefinition = tokens[i];
break;
}
}
if (oPTokenDefinition == null)
{
return false;
}
object obj;
// The callback is used only when SourceLocation is Delegate and a callback is set; otherwise the
// fixed SourceValue is used.
if (oPTokenDefinition.SourceLocation == OPTokenSource.Delegate && oPTokenDefinition.CustomCallback != null)
{
obj = oPTokenDefinition.CustomCallback(token, propName);
}
else
{
obj = oPTokenDefinition.SourceValue;
}
string text;
obj ??= string.Empty;
Type type = obj.GetType();
// Numbers without a format use StorageLong and DateTime uses ShortDateTime; every other type uses
// ToString and ignores the format.
if (type == typeof(int) || type == typeof(uint) || type == typeof(short) || type == typeof(ushort) || type == typeof(float) || type == typeof(double) || type == typeof(long) || type == typeof(ulong) || type == typeof(decimal))
{
text = FormatInt(locale, format, obj);
}
else if (type == typeof(string) || type == typeof(char) || type == typeof(Guid))
{
text = obj.ToString();
}
else if (type == typeof(DateTime))
{
text = FormatDateTime(locale, format, (DateTime)obj);
}
else
{
text = obj.ToString();
}
if (WillEscapeOutput)
{
// Doubling '%' and '$' makes a later substitution pass read inserted values as literal text, not
// as tokens.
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
bool flag = false;
string[] names = tokenDef.GetNames(canonicalName);
foreach (string b in names)
{
if (string.Compare(b, token, StringComparison.OrdinalIgnoreCase) == 0)
{
flag = true;
break;
}
}
// A DollarSign definition matches only legacy syntax, and any other format only percent syntax.
if (flag && (tokenDef.Format == OPTokenFormat.DollarSign) == isLegacy)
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
return locale.Format(value, LocaleFormat.StorageLong);
}
return locale.FormatCustom(value, format);
}

private static string FormatDate(ILfLocale locale, string format, DateTime date)
{
if (format.Length == 0)
{
return locale.Format(date, LocaleFormat.ShortDate);
}
return locale.FormatCustom(date, format);
}

private static string FormatDateTime(ILfLocale locale, string format, DateTime dateTime)
{
if (format.Length == 0)
{
return locale.Format(dateTime, LocaleFormat.ShortDateTime);
}
return locale.FormatCustom(dateTime, format);
}
}
