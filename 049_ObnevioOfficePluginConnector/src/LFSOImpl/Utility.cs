/*
 * Reads and writes per-user profile values by key. It looks first at the trustee attributes of the
 * session's user, then at those of the Everyone SID, then at the registry through RegistryUtil.
 * Attribute names are a bracketed category prefix plus the value name, such as "[SETTINGS]" +
 * name. Attributes are fetched once per session into a static cache keyed by session Guid, and
 * entries idle for over 12 hours are dropped on the next lookup. Writers save to the user's
 * attributes and swallow failures; GetProfileOfficePlugin asks the registry before the attributes.
 */
using Obnevio.RepositoryAccess;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Principal;

namespace Obnevio.OfficePlugin.Connector.LFSOImpl
{
  static class Utility
  {
    /// <summary>
    /// S-1-1-0 is the well-known SID of the Everyone group; its attributes are consulted when the
    /// user's own attributes lack a name.
    /// </summary>
    static readonly SecurityIdentifier EVERYONESID = new SecurityIdentifier("S-1-1-0");

    static readonly string PrefixOCR = "[OCR]";
    static readonly string PrefixSigning = "[Signing]";
    static readonly string PrefixOptions = "[OPTIONS]";
    static readonly string PrefixSettings = "[SETTINGS]";
    static readonly string PrefixOfficePlugin = "[OFFICEPLUGIN]";
    static readonly string PrefixHiddenDialogs = "[HiddenDialogs]";

    /// <summary>
    /// Per-session cache state, keyed by session Guid and shared by all callers in the process.
    /// </summary>
    static readonly Dictionary<Guid, TrusteeAttributeLoadStatus> LoadStatusPerSession = new Dictionary<Guid, TrusteeAttributeLoadStatus>();
    /// <summary>
    /// Loaded and EveryOneLoaded record which of the two attribute sets has already been merged
    /// into AttributesCache. ActiveTime is the UTC time of the last lookup and drives eviction.
    /// </summary>
    class TrusteeAttributeLoadStatus
    {
      public bool Loaded { get; set; }
      public bool EveryOneLoaded { get; set; }
      public DateTime ActiveTime { get; set; }
      public TrusteeAttributeLoadStatus()
      {
        // Keys compare ignoring case, so a lookup of "[OFFICEPLUGIN]x" finds "[OfficePlugin]x" as
        // written by SetProfile.
        AttributesCache = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
      }
      public Dictionary<string, string> AttributesCache { get; set; }
    }

    /// <summary>
    /// Returns the cached attribute prefix+valueName, or "" when the session is null or neither set
    /// has it. The Everyone set is fetched only on a miss in the user set. Merging never
    /// overwrites, so a user value wins over an Everyone value of the same name.
    /// </summary>
    static private string GetProfileUserAttribute(ISession session, string prefix, string valueName)
    {
      if (session == null)
        return "";

      // Eviction runs first, so a stale entry for this very session is dropped and reloaded below.
      ClearInactiveAttributes();

      string attributeName = string.Format("{0}{1}", prefix, valueName);

      // Also creates the session's cache entry and refreshes its ActiveTime, so the indexer
      // lookups after it cannot miss the key.
      LoadAttributes(session.UserIdentity, session);

      if (LoadStatusPerSession[session.Guid].AttributesCache.ContainsKey(attributeName))
        return LoadStatusPerSession[session.Guid].AttributesCache[attributeName];

      LoadAttributes(EVERYONESID, session);

      if (LoadStatusPerSession[session.Guid].AttributesCache.ContainsKey(attributeName))
        return LoadStatusPerSession[session.Guid].AttributesCache[attributeName];

      return "";
    }

    /// <summary>
    /// Removes sessions whose last lookup is more than 12 hours old. Keys are gathered first
    /// because removing from a Dictionary while enumerating it throws.
    /// </summary>
    private static void ClearInactiveAttributes()
    {
      List<Guid> inactiveSessions = new List<Guid>();

      DateTime thresholdTime = DateTime.UtcNow.AddHours(-12);

      foreach (var loadStatus in LoadStatusPerSession)
      {
        if (loadStatus.Value.ActiveTime < thresholdTime)
          inactiveSessions.Add(loadStatus.Key);
      }

      foreach (var sessionId in inactiveSessions)
      {
        LoadStatusPerSession.Remove(sessionId);
      }
    }

    /// <summary>
    /// Merges the attributes of sid, selected by filter, into the session's cache once per set.
    /// Later calls only refresh ActiveTime.
    /// </summary>
    private static void LoadAttributes(SecurityIdentifier sid, ISession session, string filter = "[")
    {
      // SecurityIdentifier's == compares SID values, so any instance for S-1-1-0 counts as
      // Everyone.
      bool isEveryone = sid == EVERYONESID;

      if (!LoadStatusPerSession.ContainsKey(session.Guid))
      {
        LoadStatusPerSession[session.Guid] = new TrusteeAttributeLoadStatus();
      }

      var statusData = LoadStatusPerSession[session.Guid];
      statusData.ActiveTime = DateTime.UtcNow;

      bool bLoaded = false;

      if (isEveryone)
      {
        bLoaded = statusData.EveryOneLoaded;
      }
      else
      {
        bLoaded = statusData.Loaded;
      }

      if (bLoaded)
        return;

      foreach (var attribute in Trustee.GetAttributes(sid, filter, session))
      {
        // Keys already present are kept, so whichever set loads first keeps its value for a shared
        // name.
        if (!statusData.AttributesCache.ContainsKey(attribute.Key))
          statusData.AttributesCache[attribute.Key] = attribute.Value;
      }
      if (isEveryone)
      {
        statusData.EveryOneLoaded = true;
      }
      else
      {
        statusData.Loaded = true;
      }
    }

    /// <summary>
    /// Writes one attribute of the session's user to the repository and saves it. Any exception is
    /// swallowed, so a failed write is silent. The session cache is not updated, so reads for a
    /// session whose attributes are already loaded keep returning the old value until its entry is
    /// evicted.
    /// </summary>
    private static void SetProfileUserAttribute(ISession database, string valueName, string value)
    {
      if (database == null)
        return;

      try
      {
        var attributes = Trustee.GetAttributes(database.UserIdentity, database);
        attributes[valueName] = value;
        attributes.Save();
      }
      catch
      {
      }
    }

    /// <summary>
    /// An empty attribute value counts as missing and falls through to the registry.
    /// </summary>
    static public string GetProfileOCR(ISession database, string valueName)
    {
      string m_value = GetProfileUserAttribute(database, PrefixOCR, valueName);
      if (!string.IsNullOrEmpty(m_value))
        return m_value;

      return RegistryUtil.GetProfileSigningValue(valueName);
    }

    /// <summary>
    /// Any value starting with 't' or 'y' in any case, such as "True" or "yes", is true. Other
    /// non-empty values, "1" included, are false, and an empty value gives defaultVal.
    /// </summary>
    static public bool GetProfileSigningYesNo(ISession database, string valueName, bool defaultVal)
    {
      string ret = GetProfileSigning(database, valueName);
      if (string.IsNullOrEmpty(ret))
        return defaultVal;
      return ret.StartsWith("t", StringComparison.InvariantCultureIgnoreCase) || ret.StartsWith("y", StringComparison.InvariantCultureIgnoreCase);
    }

    static public string GetProfileSigning(ISession database, string valueName)
    {
      string m_value = GetProfileUserAttribute(database, PrefixSigning, valueName);
      if (!string.IsNullOrEmpty(m_value))
        return m_value;

      return RegistryUtil.GetProfileSigningValue(valueName);
    }

    static public string GetProfileOption(ISession database, string valueName)
    {
      string m_value = GetProfileUserAttribute(database, PrefixOptions, valueName);
      if (!string.IsNullOrEmpty(m_value))
        return m_value;

      return RegistryUtil.GetProfileOptionsValue(valueName);
    }

    static public bool GetProfileOptionYesNo(ISession database, string valueName, bool defaultVal)
    {
      string ret = GetProfileOption(database, valueName);
      if (string.IsNullOrEmpty(ret))
        return defaultVal;
      return ret.StartsWith("t", StringComparison.InvariantCultureIgnoreCase) || ret.StartsWith("y", StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Only an empty value yields defaultVal. A value that does not parse, such as "abc", yields 0,
    /// because TryParse sets its out argument to 0 on failure.
    /// </summary>
    static public int GetProfileOptionInt(ISession database, string valueName, int defaultVal)
    {
      string strValue = GetProfileOption(database, valueName);
      if (string.IsNullOrEmpty(strValue))
        return defaultVal;

      int val;
      int.TryParse(strValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out val);
      return val;
    }

    static public string GetProfileSetting(ISession database, string valueName)
    {
      string m_value = GetProfileUserAttribute(database, PrefixSettings, valueName);
      if (!string.IsNullOrEmpty(m_value))
        return m_value;

      // The registry subkey is the repository name plus "Settings", or plain "Settings" without a
      // session.
      string subKey = "Settings";
      if (database != null)
        subKey = database.Repository.Name + "Settings";

      return RegistryUtil.GetProfileKeyValue(subKey, valueName);
    }

    static public string GetProfileHiddenDialogs(ISession database, string valueName)
    {
      string m_value = GetProfileUserAttribute(database, PrefixHiddenDialogs, valueName);
      if (!string.IsNullOrEmpty(m_value))
        return m_value;

      return RegistryUtil.GetProfileKeyValue("HiddenDialogs", valueName);
    }

    static public bool GetProfileSettingYesNo(ISession database, string valueName)
    {
      return GetProfileSettingYesNo(database, valueName, false);
    }

    /// <summary>
    /// Unlike the option and signing readers, this one also takes "1" as true, and its letter test
    /// is a case-sensitive prefix check on T, t, Y or y.
    /// </summary>
    static public bool GetProfileSettingYesNo(ISession database, string valueName, bool defaultVal)
    {
      string ret = GetProfileSetting(database, valueName);
      if (string.IsNullOrEmpty(ret))
        return defaultVal;
      return ret.StartsWith("T") || ret.StartsWith("t") || ret.StartsWith("Y") || ret.StartsWith("y") || ret == "1";
    }

    /// <summary>
    /// There is no default here: an empty, missing or unparsable value gives 0.
    /// </summary>
    static public int GetProfileSettingInt(ISession database, string valueName)
    {
      string strValue = GetProfileSetting(database, valueName);

      int val;
      int.TryParse(strValue, System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out val);
      return val;
    }

    /// <summary>
    /// Builds the same "[category]key" name the readers use; category "OCR" and key "Lang" give
    /// "[OCR]Lang".
    /// </summary>
    static public void SetProfile(ISession database, string category, string key, string value)
    {
      SetProfileUserAttribute(database, "[" + category + "]" + key, value);
    }

    /// <summary>
    /// Requires a non-null session: the attribute write tolerates null, but the registry write
    /// reads database.Repository.Name.
    /// </summary>
    static public void SetProfileSetting(ISession database, string valueName, string value)
    {
      SetProfileUserAttribute(database, PrefixSettings + valueName, value);
      RegistryUtil.SetRepositorySettingsRegistryValue(database.Repository.Name, valueName, value);
    }

    static public void SetProfileOfficePlugin(ISession database, string key, string value)
    {
      SetProfile(database, "OfficePlugin", key, value);
    }




    /// <summary>
    /// The registry is asked first and the attributes second, the reverse of the other readers, and
    /// defaultVal is returned when both are empty.
    /// </summary>
    static public string GetProfileOfficePlugin(ISession database, string valueName, string defaultVal)
    {
      string m_value = RegistryUtil.GetOfficePluginProfileOptionsValue(valueName);
      if (!string.IsNullOrEmpty(m_value))
        return m_value;

      m_value = GetProfileUserAttribute(database, PrefixOfficePlugin, valueName);
      if (!string.IsNullOrEmpty(m_value))
        return m_value;

      return defaultVal;
    }
    /// <summary>
    /// Passes null as the default so an unset value reaches defaultVal; "1" is not taken as true
    /// here.
    /// </summary>
    static public bool GetProfileOfficePluginYesNo(ISession database, string valueName, bool defaultVal)
    {
      string ret = GetProfileOfficePlugin(database, valueName, null);
      if ( string.IsNullOrEmpty(ret) )
        return defaultVal;
      return ret.StartsWith("T") || ret.StartsWith("t") || ret.StartsWith("Y") || ret.StartsWith("y");
    }
  }
}
