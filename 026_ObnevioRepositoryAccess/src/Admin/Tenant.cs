/*
 * Holds one tenant's settings as a serializable record: its ID, name, repository limit, a list of
 * feature strings and six named-user license counts (read-write, read-only and restricted, each
 * also in an LF form). Every value sits in a plain field behind a property, and only the ID setter
 * is internal. CopyFrom overwrites each field from another tenant. The Features setter turns a
 * null assignment into an empty list.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess.Admin
{
  [Serializable]
  public class Tenant
  {
    private int m_tenantID;
    private string m_tenantName;
    private int m_tenantAllowedRepositories;
    private int m_rwNamedUserLicense;
    private int m_roNamedUserLicense;
    private int m_restrictedNamedUserLicense;
    private int m_rwLFNamedUserLicense;
    private int m_roLFNamedUserLicense;
    private int m_restrictedLFNamedUserLicense;

    /// <summary>
    /// Copies field by field. m_features takes the input's list reference, so afterwards both
    /// tenants share one feature list and a change through either shows in both.
    /// </summary>
    internal void CopyFrom(Tenant input)
    {
      this.m_tenantID = input.m_tenantID;
      this.m_tenantName = input.m_tenantName;
      this.m_features = input.m_features;
      this.m_tenantAllowedRepositories = input.m_tenantAllowedRepositories;
      this.m_rwNamedUserLicense = input.m_rwNamedUserLicense;
      this.m_roNamedUserLicense = input.m_roNamedUserLicense;
      this.m_restrictedNamedUserLicense = input.m_restrictedNamedUserLicense;
      this.m_rwLFNamedUserLicense = input.m_rwLFNamedUserLicense;
      this.m_roLFNamedUserLicense = input.m_roLFNamedUserLicense;
      this.m_restrictedLFNamedUserLicense = input.m_restrictedLFNamedUserLicense;
    }

    public int TenantID
    {
      get => this.m_tenantID;
      internal set => this.m_tenantID = value;
    }

    public string TenantName
    {
      get => this.m_tenantName;
      set => this.m_tenantName = value;
    }

    public int RepositoryLimit
    {
      get => this.m_tenantAllowedRepositories;
      set => this.m_tenantAllowedRepositories = value;
    }

    /// <summary>
    /// Returns the same list instance as Features, so items added here are also seen there.
    /// </summary>
    public IList<string> TenantFeatures => this.m_features;

    public int ReadWriteNamedUserLicense
    {
      get => this.m_rwNamedUserLicense;
      set => this.m_rwNamedUserLicense = value;
    }

    public int ReadOnlyNamedUserLicense
    {
      get => this.m_roNamedUserLicense;
      set => this.m_roNamedUserLicense = value;
    }

    public int RestrictedNamedUserLicense
    {
      get => this.m_restrictedNamedUserLicense;
      set => this.m_restrictedNamedUserLicense = value;
    }

    public int ReadWriteLFNamedUserLicense
    {
      get => this.m_rwLFNamedUserLicense;
      set => this.m_rwLFNamedUserLicense = value;
    }

    public int ReadOnlyLFNamedUserLicense
    {
      get => this.m_roLFNamedUserLicense;
      set => this.m_roLFNamedUserLicense = value;
    }

    public int RestrictedLFNamedUserLicense
    {
      get => this.m_restrictedLFNamedUserLicense;
      set => this.m_restrictedLFNamedUserLicense = value;
    }

    public IList<string> Features
    {
      get => this.m_features;
      set
      {
        // A List<string> is kept as the same instance, so later changes the caller makes to it
        // show here. Any other IList is copied into a new List, and null becomes an empty list.
        this.m_features = value as List<string>;
        if (this.m_features != null)
          return;
        this.m_features = value == null ? new List<string>() : new List<string>((IEnumerable<string>) value);
      }
    }

    /// <summary>
    /// Initialised so that a new tenant exposes an empty list rather than null.
    /// </summary>
    private List<string> m_features = new List<string>();
  }
}
