/*
 * Describes one substitution token: the names it answers to, grouped by locale, plus where its
 * value comes from and whether it uses percent or dollar syntax. Names are kept in a
 * case-insensitive map from locale name to name list, with "" as the locale-neutral entry.
 * OPTokenSubstituter calls DoesLocaleMatch to find the canonical locale key, then GetNames to
 * compare the parsed token against that key's names.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.OfficePlugin.Connector.Token;

[Serializable]
public sealed class OPTokenDefinition : ICloneable
{
/// <summary>
/// An empty locale matches only when neutral names exist. Otherwise the first non-empty key that
/// prefixes the locale wins, e.g. "zh-Hans-CN" matches key "zh-Hans", and "zh-Hans" comes back as
/// canonicalName.
/// </summary>
internal bool DoesLocaleMatch(string localeName, out string canonicalName)
{
canonicalName = "";
if (localeName.Length == 0)
{
return names.ContainsKey(localeName);
}
foreach (string key in names.Keys)
{
if (key.Length != 0 && localeName.StartsWith(key, StringComparison.OrdinalIgnoreCase))
{
canonicalName = key;
return true;
}
}
return false;
}

public static string[] GetSupportedObjectTypes()
{
return supportedObjectTypes;
}

private Dictionary<string, List<string>> names = new Dictionary<string, List<string>>(8, StringComparer.OrdinalIgnoreCase);

private static readonly string[] supportedObjectTypes = new string[2]
{
	"PARENT",
	"ENTRY"
};

public void AddName(string name)
{
AddName(name, "");
}

/// <summary>
/// A null locale is stored as the neutral "" entry. Adding the same name twice under one locale
/// keeps a single copy.
/// </summary>
public void AddName(string name, string localeName)
{
if (string.IsNullOrEmpty(name))
{
throw new ArgumentException("The name argument cannot be null or empty.", "name");
}
if (localeName == null)
{
localeName = "";
}
if (!names.TryGetValue(localeName, out var value))
{
names.Add(localeName, value = new List<string>(1));
value.Add(name);
}
else if (!value.Contains(name))
{
value.Add(name);
}
}

public void ClearNames()
{
names.Clear();
}

public void ClearNames(string localeName)
{
names.Remove(localeName ?? "");
}

public IEnumerator<string> Locales => (IEnumerator<string>)names.Keys.GetEnumerator();

public string[] GetNames(string localeName)
{
if (names.TryGetValue(localeName ?? "", out var value))
{
return value.ToArray();
}
return new string[0];
}

public OPTokenFormat Format { get; set; }

public OPTokenSource SourceLocation { get; set; }

public object SourceValue { get; set; }

public string ObjectType { get; set; }

public GetTokenValue CustomCallback { get; set; }

/// <summary>
/// MemberwiseClone shares SourceValue and the callback with the original. The name lists are
/// copied, so names added to the clone do not touch the original.
/// </summary>
public object Clone()
{
OPTokenDefinition clone = (OPTokenDefinition)MemberwiseClone();
clone.names = new Dictionary<string, List<string>>(names.Count);
foreach (KeyValuePair<string, List<string>> name in names)
{
clone.names.Add(name.Key, new List<string>(name.Value));
}
return clone;
}

public delegate object GetTokenValue(string tokenName, string argument);
}
