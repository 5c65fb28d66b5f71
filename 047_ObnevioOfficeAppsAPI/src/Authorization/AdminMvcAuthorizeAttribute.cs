using Obnevio.OfficeAppsAPI.Strings;
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;

namespace Obnevio.OfficeAppsAPI.Authorization
{
  /// <summary>
  /// Class to handle access to the configuration page.
  /// Adds an authorization decorator for a method. When validated, the local request is allowed only if the Windows user is part of the admin group.
  /// </summary>
  public class AdminMvcAuthorizeAttribute : AuthorizeAttribute
  {
    private const string LF_WOPI_ADMIN_GROUP = "Obnevio Document Co-Authoring Host Administrators";
    private const string ADMIN_GROUP = "Administrators";

    /// <summary>
    /// Remote requests are refused before any directory lookup. The co-authoring group is checked
    /// first because it is a role check on the logon token and needs no directory queries; only if
    /// it fails is the local Administrators group checked.
    /// </summary>
    protected override bool AuthorizeCore(HttpContextBase httpContext)
    {
      if (httpContext.Request.IsLocal == false)
      {
        return false;
      }

      // The logon identity comes from the current request, not from httpContext.User; a null
      // identity denies access.
      var userName = HttpContext.Current.Request.LogonUserIdentity;
      if (userName == null)
      {
        return false;
      }

      var principal = new WindowsPrincipal(userName);

      bool isObnevioCoAuthAdmin = principal.IsInRole(LF_WOPI_ADMIN_GROUP);
      if (isObnevioCoAuthAdmin)
      {
        return true;
      }

      var isAdmin = isInAdminGroup(principal);

      return isAdmin;
    }

    /// <summary>
    /// Passes if the user is directly in the local Administrators group, or if any group that is a
    /// direct member of that group is among the user's authorization groups. Returns false when the
    /// user cannot be found.
    /// </summary>
    private static bool isInAdminGroup(WindowsPrincipal principal)
    {
      var adminGroup = GetLocalGroup(ADMIN_GROUP);
      var currentUser = GetUser(principal);
      if (currentUser != null)
      {
        if (currentUser.IsMemberOf(adminGroup))
        {
          return true;
        }

        // if the user is a domain user, then we will check for if the user is a member of a group that is a member of the local administrators group, which would also be allowed.
        HashSet<string> groups = getUsersGroupSIDs(currentUser);
        // Only group members are compared here, since user members were already covered by
        // IsMemberOf.
        var objDomainGroups = adminGroup.Members.Where(member => member is GroupPrincipal).ToList();
        foreach (Principal p in objDomainGroups)
        {
          if (groups.Contains(p.Sid.ToString()))
          {
            return true;
          }
        }
      }
      return false;
    }

    private static HashSet<string> getUsersGroupSIDs(UserPrincipal currentUser)
    {
      var userAuthorizationGroups = currentUser.GetAuthorizationGroups();
      HashSet<string> groups = new HashSet<string>();
      foreach (var p in userAuthorizationGroups)
      {
        groups.Add(p.Sid.ToString());
      }

      return groups;
    }

    /// <summary>
    /// The machine context is tried first; the domain is queried only when no local account matches
    /// the name.
    /// </summary>
    private static UserPrincipal GetUser(WindowsPrincipal principal)
    {
      // First test for a local identity
      UserPrincipal identity = UserPrincipal.FindByIdentity(new PrincipalContext(ContextType.Machine), principal.Identity.Name);
      if (identity == null)
        // not local, must be a domain user
        identity = UserPrincipal.FindByIdentity(new PrincipalContext(ContextType.Domain), principal.Identity.Name);

      return identity;
    }

    private static GroupPrincipal GetLocalGroup(string groupName)
    {
      return GroupPrincipal.FindByIdentity(new PrincipalContext(ContextType.Machine), groupName);
    }

    private static GroupPrincipal GetDomainGroup(string groupName)
    {
      return GroupPrincipal.FindByIdentity(new PrincipalContext(ContextType.Domain), groupName);
    }

    /// <summary>
    /// Remote requests throw instead of setting a result. Unauthenticated users get 401, and
    /// authenticated users who fail the group checks get 403.
    /// </summary>
    protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
    {
      if (HttpContext.Current.Request.IsLocal == false)
      {
        // If the request is remote, the show the LocalOnly error
        throw new Exception(WopiLocalizedStrings.ConfigUI_Error_LocalOnly);
      }

      if (HttpContext.Current.User == null || HttpContext.Current.User.Identity == null || !HttpContext.Current.User.Identity.IsAuthenticated)
      {
        filterContext.Result = new HttpUnauthorizedResult();
      }
      else
      {
        // show a 403 access denied Exception page
        filterContext.Result = new HttpStatusCodeResult(403);
      }
    }
  }
}
