using System;
using System.Globalization;
using System.Text;
using System.Security.Principal;

using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess {
  /// <summary>
  /// This class holds the parameters used by the EntryLockListing class.
  /// </summary>
  [Serializable]
  public class EntryLockListingSettings {
    /// <summary>
    /// Filters the EntryLockListing to show locks owned by the specified Sid.
    /// </summary>
    public LFIdentityReference LFIdentityReference { get; set; }

    /// <summary>
    /// Filters the EntryLockListing to show locks owned by the specified Sid.
    /// </summary>    
    public IdentityReference IdentityReference {
      get {
        return LFIdentityReference.ConvertToIdentityReference();
      }
      set {
        LFIdentityReference = LFIdentityReference.ConvertToLFIdentityReference(value);
      }
    }    

    /// <summary>
    /// The <see cref="Obnevio.RepositoryAccess.PersistentLockColumn"/> to use to sort the <see cref="Obnevio.RepositoryAccess.EntryLockListing"/>.
    /// </summary>    
    public PersistentLockColumn SortColumn { get; set; }

    /// <summary>
    /// The <see cref="Obnevio.RepositoryAccess.SortDirection"/> to use to sort the <see cref="Obnevio.RepositoryAccess.EntryLockListing"/>.
    /// </summary>  
    public SortDirection SortDirection { get; set; }

    /// <summary>
    /// If non-zero, filters the listing to show locks owned by sessions created by LFIdentityReference.
    /// </summary>    
    public int SessionId { get; set; }

    /// <summary>
    /// If true, filters the listing to show persistent locks only.
    /// </summary>    
    public bool PersistentLocksOnly {
      get {
        return plockOnly;
      }
      set {
        plockOnly = value;
      }
    }
    private bool plockOnly = true;

    internal string ToParam() {
      StringBuilder paramBuilder = new StringBuilder();
      if (LFIdentityReference != null) {
        paramBuilder.Append("sid=");
        // The filter must be a SID string, so any other identity reference is translated to one
        // first.
        paramBuilder.Append(LFIdentityReference is LFSecurityIdentifier ? LFIdentityReference.Value : LFIdentityReference.Translate(typeof(LFSecurityIdentifier)).Value);
      }
      // Sorting is sent only for columns whose value is above zero; any column not named in the
      // switch is sorted by tocid.
      if (SortColumn > 0) {
        if (paramBuilder.Length != 0) {
          paramBuilder.Append("&");
        }
        paramBuilder.Append("sort=");
        paramBuilder.Append(SortByColumnString(SortColumn));
        paramBuilder.Append("&order=");
        // Any direction other than Ascending is sent as desc.
        paramBuilder.Append(SortDirection == SortDirection.Ascending ? "asc" : "desc");
      }
      if (SessionId > 0) {
        // Each filter after the first is joined with "&". For example, a SID, Path in ascending
        // order and session 7 give "sid=S&sort=path&order=asc&sessid=7".
        if (paramBuilder.Length != 0) {
          paramBuilder.Append("&");
        }
        paramBuilder.Append("sessid=");
        paramBuilder.Append(SessionId.ToString(CultureInfo.InvariantCulture));
      }
      return paramBuilder.ToString();
    }

    private static string SortByColumnString(PersistentLockColumn col) {
      string sortBy;
      switch (col) {
        case PersistentLockColumn.Comment:
          sortBy = "comment";
          break;
        case PersistentLockColumn.EntryName:
          sortBy = "name";
          break;
        case PersistentLockColumn.Path:
          sortBy = "path";
          break;
        case PersistentLockColumn.CreationTime:
          sortBy = "created";
          break;
        case PersistentLockColumn.Sid:
          sortBy = "owner";
          break;
        case PersistentLockColumn.LockExtent:
          sortBy = "extent";
          break;
        default:
          sortBy = "tocid";
          break;
      }
      return sortBy;
    }
  }  // class EntryLockListingSettings
}
