using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
  /// <summary>
  /// Class for working with Obnevio template definitions.
  /// </summary>
  public static class Template
  {
    /// <summary>
    /// Create a new template and add it to the repository.
    /// </summary>
    /// <param name="info">
    /// Template information for the new template
    /// </param>
    /// <param name="autoRename">
    /// Should a default name be chosen for the template if the name
    /// in info is not available?
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// A <see cref="TemplateInfo"/> instance that represents the new template.
    /// </returns>
    /// <exception cref="DuplicateObjectException">
    /// Thrown with <paramref name="autoRename"/> is false and the name in
    /// <paramref name="info"/> is not available.
    /// </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    /// <remarks>
    /// <para>
    /// If <paramref name="autoRename"/> is true and the name in
    /// <paramref name="info"/> is not available we try
    /// to choose a valid unique name automatically.  We do this by choosing
    /// another name, the closest name we can find by appending "(n)" to the name
    /// in <paramref name="info"/> where <em>n</em> is an integer greater than zero.
    /// We keep incrementing the value of <em>n</em> until we find an integer
    /// where the complete template name is available.
    /// </para>
    /// <para>
    /// If <paramref name="autoRename"/> is false, this method throws an exception
    /// <see cref="DuplicateObjectException"/> if the name in <paramref name="info"/>
    /// is not available for another template.
    /// </para>
    /// </remarks>
    public static TemplateInfo Create(
      TemplateInfo info,
      bool autoRename,
      ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (info == null)
        throw new ArgumentNullException("info");
      if (session == null)
        throw new ArgumentNullException("session");

      // The caller's info is copied so a failed or renamed save never alters it; only the copy
      // gets the session, the new name and the server-assigned id.
      TemplateInfo createdInfo = new TemplateInfo(info);
      // Attach new template to the session and save
      createdInfo.mySession = session;
      // With autoRename, a DuplicateObjectException from Save is swallowed and the name retried;
      // without it, the exception reaches the caller unchanged.
      if (autoRename)
      {
        // loop until we reach an unused template name
        bool retry = true;
        // The counter starts at zero and is pre-incremented before each rename, so the first
        // candidate uses 1, then 2, and so on.
        int i = 0;
        // The loop ends only when Save succeeds; any exception other than DuplicateObjectException
        // leaves the loop and propagates, and there is no upper bound on attempts.
        while (retry)
        {
          try
          {
            createdInfo.Save();
            retry = false;
          }
          catch (DuplicateObjectException)
          {
            // rename and try again.
            createdInfo.Name = LFUtil.GetCandidateName(info.Name, ++i, 63);
            continue;
          }
        }
      }
      else
      {
        createdInfo.Save();
      }
      return createdInfo;
    }

    /// <summary>
    /// Update the information in a template on the server.
    /// </summary>
    /// <param name="templateId">
    /// The template id.
    /// </param>
    /// <param name="info">
    /// Template information that will be used to update the info on the server.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static void Update(int templateId, TemplateInfo info, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Ids below 1 are rejected here because 0 would be turned into the "default" address by
      // GetUri(int) and act on the default template instead of a real one.
      if (templateId < 1)
        throw new ArgumentOutOfRangeException("templateId");
      if (info == null)
        throw new ArgumentNullException("info");
      if (session == null)
        throw new ArgumentNullException("session");

      // Update passes create as false, so the request overwrites the template found by id and
      // expects 200 rather than 201.
      SaveToServer(info, GetUri(templateId), false, session);
    }

    /// <summary>
    /// Delete a template by id.
    /// </summary>
    /// <param name="templateId">
    /// The template id.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified id cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static void Delete(int templateId, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (templateId < 1)
        throw new ArgumentOutOfRangeException("templateId");
      if (session == null)
        throw new ArgumentNullException("session");

      DeleteFromServer(GetUri(templateId), session);
    }

    /// <summary>
    /// Delete a template by name.
    /// </summary>
    /// <param name="templateName">
    /// The template name.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified name cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static void Delete(string templateName, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Null and empty names are rejected together; an empty name would make GetUri(string)
      // address the template collection rather than one template.
      if (String.IsNullOrEmpty(templateName))
        throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "templateName");
      if (session == null)
        throw new ArgumentNullException("session");

      DeleteFromServer(GetUri(templateName), session);
    }

    /// <summary>
    /// Get information about a template identified by its id.
    /// </summary>
    /// <param name="templateId">
    /// The template id.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// Information that describes the template.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified id cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>   
    public static TemplateInfo GetInfo(int templateId, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      return GetInfo(templateId, true, session);
    }

    /// <summary>
    /// Get information about a template identified by its id.
    /// </summary>
    /// <param name="templateId">
    /// The template id.
    /// </param>
    /// <param name="preloadFields">
    /// Should the returned template info come preloaded with all its field definitions?
    /// If false, field definitions must be refreshed with a call to
    /// <see cref="TemplateInfo.Refresh"/>.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// Information that describes the template.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified id cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static TemplateInfo GetInfo(
      int templateId,
      bool preloadFields,
      ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (templateId < 1)
        throw new ArgumentOutOfRangeException("templateId");
      if (session == null)
        throw new ArgumentNullException("session");

      // The info starts with only an id and session; nothing is read from the server until
      // Refresh.
      TemplateInfo info = new TemplateInfo(templateId, session);
      // preloadFields decides whether field definitions arrive now or need a later Refresh.
      info.Refresh(false, preloadFields);

      return info;
    }

    /// <summary>
    /// Get information about a template identified by its name.
    /// </summary>
    /// <param name="templateName">
    /// The template name.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// Information that describes the template.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified name cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static TemplateInfo GetInfo(string templateName, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      return GetInfo(templateName, true, session);
    }

    /// <summary>
    /// Get information about a template identified by its name.
    /// </summary>
    /// <param name="templateName">
    /// The template name.
    /// </param>
    /// <param name="preloadFields">
    /// Should the returned template info come preloaded with all its field definitions?
    /// If false, field definitions must be refreshed with a call to
    /// <see cref="TemplateInfo.Refresh"/>.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// Information that describes the template.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified name cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static TemplateInfo GetInfo(string templateName, bool preloadFields, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (String.IsNullOrEmpty(templateName))
        throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "templateName");
      if (session == null)
        throw new ArgumentNullException("session");

      // Same as the id lookup, but the template is found through its name in the URI path.
      TemplateInfo info = new TemplateInfo(templateName, session);
      info.Refresh(false, preloadFields);

      return info;
    }

    // ------------- //
    // ACL functions //
    // ------------- //

    /// <summary>
    /// Get the access control information for a template identified by its id.
    /// </summary>
    /// <param name="templateId">
    /// The template id.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// Access control information for the template.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified id cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    /// <remarks>
    /// <para>
    /// The returned object can be examined to determine the repository account
    /// permissions, who can access the template.
    /// </para>
    /// <para>
    /// The current user must at least be able to get view access to the item in
    /// order to read access control information.
    /// </para>
    /// </remarks>
    public static TemplateSecurity GetAccessControl(int templateId, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (templateId < 1)
        throw new ArgumentOutOfRangeException("templateId");
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity acl = new TemplateSecurity();
      // The Common section is requested, which carries the ACL entries shown to callers.
      ObnevioObjectSecurity.GetSecurityFromServer(acl,
          GetUri(templateId), LFRightsSections.Common, session);

      return acl;
    }

    /// <summary>
    /// Get the access control information for a template identified by its name.
    /// </summary>
    /// <param name="templateName">
    /// The template name.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// Access control information for the template.  The information is
    /// updated in place.  Currently, use the <see cref="SetAccessControl(string,TemplateSecurity,ISession)"/>)
    /// method to actually update the security information on the server.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified name cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    /// <remarks>
    /// <para>
    /// The returned object can be examined to determine the repository account
    /// permissions, who can access the template.
    /// </para>
    /// <para>
    /// The current user must at least be able to get view access to the item in
    /// order to read access control information.
    /// </para>
    /// </remarks>
    public static TemplateSecurity GetAccessControl(string templateName, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (String.IsNullOrEmpty(templateName))
        throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "templateName");
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity acl = new TemplateSecurity();
      ObnevioObjectSecurity.GetSecurityFromServer(acl,
          GetUri(templateName), LFRightsSections.Common, session);

      return acl;
    }

    /// <summary>
    /// Set the access control information for a template identified by
    /// its id.
    /// </summary>
    /// <param name="templateId">
    /// The template id.
    /// </param>
    /// <param name="templateSecurity">
    /// Security information that will replace the current access control for the template.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    /// <remarks>
    /// <para>
    /// The current user must at least be able to see the item in order to set
    /// access control information.  Additional permissions may be
    /// required to make some changes.  For example, editing the ACL is required
    /// to add, modify, and remove ACL entries.  Taking ownership is required to
    /// modify the owner.
    /// </para>
    /// </remarks>
    public static void SetAccessControl(
        int templateId,
        TemplateSecurity templateSecurity,
        ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (templateId < 1)
        throw new ArgumentOutOfRangeException("templateId");
      if (templateSecurity == null)
        throw new ArgumentNullException("templateSecurity");
      if (session == null)
        throw new ArgumentNullException("session");

      ObnevioObjectSecurity.SaveSecurityToServer(templateSecurity, GetUri(templateId), session);
    }

    /// <summary>
    /// Set the access control information for a template identified by
    /// its name.
    /// </summary>
    /// <param name="templateName">
    /// The template name.
    /// </param>
    /// <param name="templateSecurity">
    /// Security information that will replace the current access control for the template.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    /// <remarks>
    /// <para>
    /// The current user must at least be able to see the item in order to set
    /// access control information.  Additional permissions may be
    /// required to make some changes.  For example, editing the ACL is required
    /// to add, modify, and remove ACL entries.  Taking ownership is required to
    /// modify the owner.
    /// </para>
    /// </remarks>
    public static void SetAccessControl(string templateName, TemplateSecurity templateSecurity, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (String.IsNullOrEmpty(templateName))
        throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "templateName");
      if (templateSecurity == null)
        throw new ArgumentNullException("templateSecurity");
      if (session == null)
        throw new ArgumentNullException("session");

      ObnevioObjectSecurity.SaveSecurityToServer(templateSecurity, GetUri(templateName), session);
    }

    /// <summary>
    /// Get the effective rights to a template identified by its id for the
    /// current user.
    /// </summary>
    /// <param name="templateId">
    /// The template id.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The current user's effective rights to the template.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified id cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static TemplateRights GetEffectiveRights(int templateId, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (templateId < 1)
        throw new ArgumentOutOfRangeException("templateId");
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity acl = new TemplateSecurity();
      // Only the CurrentUserRights section is fetched, so the returned object is useful just for
      // EffectiveRights.
      ObnevioObjectSecurity.GetSecurityFromServer(acl,
          GetUri(templateId), LFRightsSections.CurrentUserRights, session);

      return acl.EffectiveRights;
    }

    /// <summary>
    /// Get the effective rights to a template identified by its name for the
    /// current user.
    /// </summary>
    /// <param name="templateName">
    /// The template name.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The current user's effective rights to the template.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified name cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static TemplateRights GetEffectiveRights(
      string templateName,
      ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (String.IsNullOrEmpty(templateName))
        throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "templateName");
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity acl = new TemplateSecurity();
      ObnevioObjectSecurity.GetSecurityFromServer(acl,
          GetUri(templateName), LFRightsSections.CurrentUserRights, session);

      return acl.EffectiveRights;
    }

    /// <summary>
    /// Get the ACL display rights to a template identified by its id for
    /// another user or group.
    /// </summary>
    /// <param name="templateId">
    /// The template id.
    /// </param>
    /// <param name="lfAcct">
    /// The user or group account whose effective rights are sought.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The account's acl display rights to the template.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified id cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static TemplateRights GetAclDisplayRights(
        int templateId,
        AccountReference lfAcct,
        ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (templateId < 1)
        throw new ArgumentOutOfRangeException("templateId");
      if (lfAcct == null)
        throw new ArgumentNullException("lfAcct");
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity security = new TemplateSecurity();
      // true asks for ACL display rights, which ignore group memberships; the effective-rights
      // variants pass false.
      return (TemplateRights)ObnevioObjectSecurity.GetOtherTrusteeRights(
                security, GetUri(templateId), lfAcct, true, session);
    }

    /// <summary>
    /// Get the ACL display rights to multiple templates identified by their ids for
    /// multiple users and groups by their names or domain sids.
    /// </summary>
    /// <param name="templateIds">
    /// Collection of template ids
    /// </param>
    /// <param name="lfAccts">
    /// The user or group accounts whose effective rights are sought.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The accounts' ACL display rights to the templates.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified id cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static Dictionary<int, Dictionary<AccountReference, int>> BatchGetAclDisplayRights(
        IEnumerable<int> templateIds,
        IEnumerable<AccountReference> lfAccts,
        ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (templateIds == null)
        throw new ArgumentNullException("templateIds");
      // An empty sequence is rejected with ArgumentNullException, the same type used for null, so
      // callers cannot tell the two apart by type. Count() may enumerate the sequence, and it is
      // enumerated again below.
      if (templateIds.Count() == 0)
        throw new ArgumentNullException("templateIds");
      if (lfAccts == null)
        throw new ArgumentNullException("lfAccts");
      if (lfAccts.Count() == 0)
        throw new ArgumentNullException("lfAccts");
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity security = new TemplateSecurity();
      // A single id is addressed directly by its URI; more ids go to the collection URI with the
      // id list sent alongside.
      return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(
                security,
                templateIds.Count() == 1 ?
                  GetUri(templateIds.First()) :
                  GetUri(),
                templateIds,
                lfAccts,
                true,
                session);
    }

    /// <summary>
    /// Get the ACL display rights to multiple templates identified by their ids for
    /// multiple users and groups by their domain sids.
    /// </summary>
    /// <param name="templateIds">
    /// Collection of template ids
    /// </param>
    /// <param name="sids">
    /// The user or group account sids whose effective rights are sought.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The accounts' ACL display rights to the templates.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified id cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static Dictionary<int, Dictionary<MileVia.Security.Principal.LFSecurityIdentifier, int>> BatchGetAclDisplayRights(
        IEnumerable<int> templateIds,
        IEnumerable<MileVia.Security.Principal.LFSecurityIdentifier> sids,
        ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (templateIds == null)
        throw new ArgumentNullException("templateIds");
      if (templateIds.Count() == 0)
        throw new ArgumentNullException("templateIds");
      if (sids == null)
        throw new ArgumentNullException("sids");
      if (sids.Count() == 0)
        throw new ArgumentNullException("sids");
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity security = new TemplateSecurity();
      return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(
                security,
                templateIds.Count() == 1 ?
                  GetUri(templateIds.First()) :
                  GetUri(),
                templateIds,
                sids,
                true,
                session);
    }

    /// <summary>
    /// Get the ACL display rights to multiple templates identified by their ids for
    /// multiple users and groups by their domain sids.
    /// </summary>
    /// <param name="templateIds">
    /// Collection of template ids
    /// </param>
    /// <param name="sids">
    /// The user or group account sids whose effective rights are sought.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The accounts' ACL display rights to the templates.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified id cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static Dictionary<int, Dictionary<System.Security.Principal.SecurityIdentifier, int>> BatchGetAclDisplayRights(
        IEnumerable<int> templateIds,
        IEnumerable<System.Security.Principal.SecurityIdentifier> sids,
        ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (templateIds == null)
        throw new ArgumentNullException("templateIds");
      if (templateIds.Count() == 0)
        throw new ArgumentNullException("templateIds");
      if (sids == null)
        throw new ArgumentNullException("sids");
      if (sids.Count() == 0)
        throw new ArgumentNullException("sids");
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity security = new TemplateSecurity();
      return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(
                security,
                templateIds.Count() == 1 ?
                  GetUri(templateIds.First()) :
                  GetUri(),
                templateIds,
                sids,
                true,
                session);
    }

    /// <summary>
    /// Get the ACL display rights to a template identified by its id for
    /// another user or group.
    /// </summary>
    /// <param name="templateId">
    /// The template id.
    /// </param>
    /// <param name="ident">
    /// The user or group whose effective rights are sought.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The account's ACL display rights to the template.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified id cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static TemplateRights GetAclDisplayRights(
        int templateId,
        MileVia.Security.Principal.LFIdentityReference ident,
        ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (templateId < 1)
        throw new ArgumentOutOfRangeException("templateId");
      if (ident == null)
        throw new ArgumentNullException("ident");
      if (session == null)
        throw new ArgumentNullException("session");

      // The identity is translated to an LF security identifier so the lookup can reuse the
      // AccountReference overload; a failed translation throws from Translate.
      MileVia.Security.Principal.LFSecurityIdentifier sid =
        (MileVia.Security.Principal.LFSecurityIdentifier)ident.Translate(typeof(MileVia.Security.Principal.LFSecurityIdentifier));
      return GetAclDisplayRights(templateId, new AccountReference(sid, session), session);
    }

    /// <summary>
    /// Get the ACL display rights to a template identified by its name for
    /// another user or group.
    /// </summary>
    /// <param name="templateName">
    /// The template name.
    /// </param>
    /// <param name="lfAcct">
    /// The other user or group whose display rights are sought.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The account's ACL display rights to the template.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified name cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static TemplateRights GetAclDisplayRights(
        string templateName,
        AccountReference lfAcct,
        ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (String.IsNullOrEmpty(templateName))
        throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "templateName");
      if (lfAcct == null)
        throw new ArgumentNullException("lfAcct");
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity security = new TemplateSecurity();
      return (TemplateRights)ObnevioObjectSecurity.GetOtherTrusteeRights(
                security, GetUri(templateName), lfAcct, true, session);
    }

    /// <summary>
    /// Get the ACL display rights to a template identified by its name for
    /// another user or group.
    /// </summary>
    /// <param name="templateName">
    /// The template name.
    /// </param>
    /// <param name="ident">
    /// The user or group whose effective rights are sought.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The account's ACL display rights to the template.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified name cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static TemplateRights GetAclDisplayRights(
        string templateName,
        MileVia.Security.Principal.LFIdentityReference ident,
        ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (String.IsNullOrEmpty(templateName))
        throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "templateName");
      if (ident == null)
        throw new ArgumentNullException("ident");
      if (session == null)
        throw new ArgumentNullException("session");

      MileVia.Security.Principal.LFSecurityIdentifier sid =
        (MileVia.Security.Principal.LFSecurityIdentifier)ident.Translate(typeof(MileVia.Security.Principal.LFSecurityIdentifier));
      return GetAclDisplayRights(templateName, new AccountReference(sid, session), session);
    }

    /// <summary>
    /// Get the effective rights to a template identified by its id for
    /// another user or group.
    /// </summary>
    /// <param name="templateId">
    /// The template id.
    /// </param>
    /// <param name="lfAcct">
    /// The other user or group whose effective rights are sought.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The account's effective rights to the template.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified id cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    /// <remarks>
    /// Note that group memberships of the lfAcct will affect its effective rights
    /// to the template.  To avoid this rights aggregation problem, use
    /// <see cref="GetAclDisplayRights(int,AccountReference,ISession)"/>.
    /// </remarks>
    public static TemplateRights GetEffectiveRights(
        int templateId,
        AccountReference lfAcct,
        ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (templateId < 1)
        throw new ArgumentOutOfRangeException("templateId");
      if (lfAcct == null)
        throw new ArgumentNullException("lfAcct");
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity security = new TemplateSecurity();
      // false requests effective rights, which include rights gained through group membership,
      // unlike display rights.
      return (TemplateRights)ObnevioObjectSecurity.GetOtherTrusteeRights(
                security, GetUri(templateId), lfAcct, false, session);
    }

    /// <summary>
    /// Get the effective rights to multiple templates identified by their ids for
    /// multiple users and groups by their names or domain sids.
    /// </summary>
    /// <param name="templateIds">
    /// Collection of template ids
    /// </param>
    /// <param name="lfAccts">
    /// The user or group accounts whose effective rights are sought.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The accounts' effective rights to the templates.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified id cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    /// <remarks>
    /// Note that group memberships of the lfAcct will affect its effective rights
    /// to the templates.  To avoid this rights aggregation problem, use
    /// <see cref="BatchGetAclDisplayRights(IEnumerable{int},IEnumerable{AccountReference},ISession)"/>.
    /// </remarks>
    public static Dictionary<int, Dictionary<AccountReference, int>> BatchGetEffectiveRights(
        IEnumerable<int> templateIds,
        IEnumerable<AccountReference> lfAccts,
        ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (templateIds == null)
        throw new ArgumentNullException("templateIds");
      if (templateIds.Count() == 0)
        throw new ArgumentNullException("templateIds");
      if (lfAccts == null)
        throw new ArgumentNullException("lfAccts");
      if (lfAccts.Count() == 0)
        throw new ArgumentNullException("lfAccts");
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity security = new TemplateSecurity();
      return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(
                security,
                templateIds.Count() == 1 ?
                  GetUri(templateIds.First()) :
                  GetUri(),
                templateIds,
                lfAccts,
                false,
                session);
    }

    /// <summary>
    /// Get the effective rights to multiple templates identified by their ids for
    /// multiple users and groups by their domain sids.
    /// </summary>
    /// <param name="templateIds">
    /// Collection of template ids
    /// </param>
    /// <param name="sids">
    /// The user or group account sids whose effective rights are sought.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The accounts' effective rights to the templates.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified id cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    /// <remarks>
    /// Note that group memberships of the sids will affect their effective rights
    /// to the templates.  To avoid this rights aggregation problem, use
    /// <see cref="BatchGetAclDisplayRights(IEnumerable{int},IEnumerable{MileVia.Security.Principal.LFSecurityIdentifier},ISession)"/>.
    /// </remarks>
    public static Dictionary<int, Dictionary<MileVia.Security.Principal.LFSecurityIdentifier, int>> BatchGetEffectiveRights(
        IEnumerable<int> templateIds,
        IEnumerable<MileVia.Security.Principal.LFSecurityIdentifier> sids,
        ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (templateIds == null)
        throw new ArgumentNullException("templateIds");
      if (templateIds.Count() == 0)
        throw new ArgumentNullException("templateIds");
      if (sids == null)
        throw new ArgumentNullException("sids");
      if (sids.Count() == 0)
        throw new ArgumentNullException("sids");
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity security = new TemplateSecurity();
      return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(
                security,
                templateIds.Count() == 1 ?
                  GetUri(templateIds.First()) :
                  GetUri(),
                templateIds,
                sids,
                false,
                session);
    }

    /// <summary>
    /// Get the effective rights to multiple templates identified by their ids for
    /// multiple users and groups by their domain sids.
    /// </summary>
    /// <param name="templateIds">
    /// Collection of template ids
    /// </param>
    /// <param name="sids">
    /// The user or group account sids whose effective rights are sought.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The accounts' effective rights to the templates.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified id cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    /// <remarks>
    /// Note that group memberships of the sids will affect their effective rights
    /// to the templates.  To avoid this rights aggregation problem, use
    /// <see cref="BatchGetAclDisplayRights(IEnumerable{int},IEnumerable{System.Security.Principal.SecurityIdentifier},ISession)"/>.
    /// </remarks>
    public static Dictionary<int, Dictionary<System.Security.Principal.SecurityIdentifier, int>> BatchGetEffectiveRights(
        IEnumerable<int> templateIds,
        IEnumerable<System.Security.Principal.SecurityIdentifier> sids,
        ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (templateIds == null)
        throw new ArgumentNullException("templateIds");
      if (templateIds.Count() == 0)
        throw new ArgumentNullException("templateIds");
      if (sids == null)
        throw new ArgumentNullException("sids");
      if (sids.Count() == 0)
        throw new ArgumentNullException("sids");
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity security = new TemplateSecurity();
      return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(security,
                templateIds.Count() == 1 ?
                  GetUri(templateIds.First()) :
                  GetUri(),
                templateIds,
                sids,
                false,
                session);
    }

    /// <summary>
    /// Get the effective rights to a template identified by its id for
    /// another user or group.
    /// </summary>
    /// <param name="templateId">
    /// The template id.
    /// </param>
    /// <param name="ident">
    /// The user or group whose effective rights are sought.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The account's effective rights to the template.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified id cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    /// <remarks>
    /// Note that group memberships of the ident will affect its effective rights
    /// to the template.  To avoid this rights aggregation problem, use
    /// <see cref="GetAclDisplayRights(int,MileVia.Security.Principal.LFIdentityReference,ISession)"/>.
    /// </remarks>
    public static TemplateRights GetEffectiveRights(
        int templateId,
        MileVia.Security.Principal.LFIdentityReference ident,
        ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (templateId < 1)
        throw new ArgumentOutOfRangeException("templateId");
      if (ident == null)
        throw new ArgumentNullException("ident");
      if (session == null)
        throw new ArgumentNullException("session");

      MileVia.Security.Principal.LFSecurityIdentifier sid =
        (MileVia.Security.Principal.LFSecurityIdentifier)ident.Translate(typeof(MileVia.Security.Principal.LFSecurityIdentifier));
      return GetEffectiveRights(templateId, new AccountReference(sid, session), session);
    }

    /// <summary>
    /// Get the effective rights to a template identified by its name for
    /// another user or group.
    /// </summary>
    /// <param name="templateName">
    /// The template name.
    /// </param>
    /// <param name="lfAcct">
    /// The other user or group whose effective rights are sought.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The account's effective rights to the template.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified name cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    /// <remarks>
    /// Note that group memberships of the lfAcct will affect its effective rights
    /// to the template.  To avoid this rights aggregation problem, use
    /// <see cref="GetAclDisplayRights(string,AccountReference,ISession)"/>.
    /// </remarks>
    public static TemplateRights GetEffectiveRights(
        string templateName,
        AccountReference lfAcct,
        ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (String.IsNullOrEmpty(templateName))
        throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "templateName");
      if (lfAcct == null)
        throw new ArgumentNullException("lfAcct");
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity security = new TemplateSecurity();
      return (TemplateRights)ObnevioObjectSecurity.GetOtherTrusteeRights(
                security, GetUri(templateName), lfAcct, false, session);
    }

    /// <summary>
    /// Get the effective rights to a template identified by its name for
    /// another user or group.
    /// </summary>
    /// <param name="templateName">
    /// The template name.
    /// </param>
    /// <param name="ident">
    /// The user or group whose effective rights are sought.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The account's effective rights to the template.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified name cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    /// <remarks>
    /// Note that group memberships of the ident will affect its effective rights
    /// to the template.  To avoid this rights aggregation problem, use
    /// <see cref="GetAclDisplayRights(string,MileVia.Security.Principal.LFIdentityReference,ISession)"/>.
    /// </remarks>
    public static TemplateRights GetEffectiveRights(
        string templateName,
        MileVia.Security.Principal.LFIdentityReference ident,
        ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (String.IsNullOrEmpty(templateName))
        throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "templateName");
      if (ident == null)
        throw new ArgumentNullException("ident");
      if (session == null)
        throw new ArgumentNullException("session");

      MileVia.Security.Principal.LFSecurityIdentifier sid =
        (MileVia.Security.Principal.LFSecurityIdentifier)ident.Translate(typeof(MileVia.Security.Principal.LFSecurityIdentifier));
      return GetEffectiveRights(templateName, new AccountReference(sid, session), session);
    }

    /// <summary>
    /// Gets the template's default security settings.
    /// </summary>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// A <see cref="TemplateSecurity"/> object that represents the template's
    /// default security settings.
    /// </returns>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static TemplateSecurity GetDefaultAccessControl(ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity acl = new TemplateSecurity();
      // GetUri(0) addresses the default template; the Access section is requested for it.
      ObnevioObjectSecurity.GetSecurityFromServer(acl,
          GetUri(0), LFRightsSections.Access, session);

      return acl;
    }

    /// <summary>
    /// Sets the template's default security settings.
    /// </summary>
    /// <param name="templateSecurity">
    /// The default security.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static void SetDefaultAccessControl(
        TemplateSecurity templateSecurity,
        ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (templateSecurity == null)
        throw new ArgumentNullException("templateSecurity");
      if (session == null)
        throw new ArgumentNullException("session");

      // Saves to the "default" address, so the settings replace the default template security
      // rather than any real template's.
      ObnevioObjectSecurity.SaveSecurityToServer(templateSecurity, GetUri(0), session);
    }

    /// <summary>
    /// Gets the template's default effective rights for the current user.
    /// </summary>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The current user's effective rights to the default template.
    /// </returns>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static TemplateRights GetDefaultEffectiveRights(ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity acl = new TemplateSecurity();
      ObnevioObjectSecurity.GetSecurityFromServer(acl,
          GetUri(0), LFRightsSections.CurrentUserRights, session);

      return acl.EffectiveRights;
    }

    /// <summary>
    /// Gets the template's acl display rights for another user or group.
    /// </summary>
    /// <param name="lfAcct">
    /// The other user or group whose display rights are sought.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The account's ACL display rights to the default template.
    /// </returns>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static TemplateRights GetDefaultAclDisplayRights(AccountReference lfAcct, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (lfAcct == null)
        throw new ArgumentNullException("lfAcct");
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity security = new TemplateSecurity();
      return (TemplateRights)ObnevioObjectSecurity.GetOtherTrusteeRights(security,
          GetUri(0), lfAcct, true, session);
    }

    /// <summary>
    /// Gets the template's acl display rights for multiple users and groups by their names
    /// or domain sids.
    /// </summary>
    /// <param name="lfAccts">
    /// The collection of user and group accounts whose display rights are sought.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The accounts' ACL display rights to the default template.
    /// </returns>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static Dictionary<AccountReference, int> BatchGetDefaultAclDisplayRights(IEnumerable<AccountReference> lfAccts, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (lfAccts == null)
        throw new ArgumentNullException("lfAccts");
      if (lfAccts.Count() == 0)
        throw new ArgumentNullException("lfAccts");
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity security = new TemplateSecurity();
      // The default template is requested as a batch of one with id 0, so the result map is
      // expected to hold exactly one entry keyed by 0.
      List<int> revisionIds = new List<int>();
      revisionIds.Add(0);
      Dictionary<int, Dictionary<AccountReference, int>> results = ObnevioObjectSecurity.BatchGetOtherTrusteeRights(security,
          GetUri(0), revisionIds, lfAccts, true, session);
      // A null result or any count other than one returns null instead of throwing, so callers
      // must check for null.
      if (results == null)
        return null;
      if (results.Count != 1)
        return null;
      // Key 0 matches the one id sent; this would throw KeyNotFoundException if the single entry
      // came back under another key.
      return results[0];
    }

    /// <summary>
    /// Gets the template's acl display rights for multiple users and groups by their domain sids.
    /// </summary>
    /// <param name="sids">
    /// The collection of user and group accounts whose display rights are sought.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The account's ACL display rights to the default template.
    /// </returns>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static Dictionary<MileVia.Security.Principal.LFSecurityIdentifier, int> BatchGetDefaultAclDisplayRights(IEnumerable<MileVia.Security.Principal.LFSecurityIdentifier> sids, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (sids == null)
        throw new ArgumentNullException("sids");
      if (sids.Count() == 0)
        throw new ArgumentNullException("sids");
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity security = new TemplateSecurity();
      List<int> revisionIds = new List<int>();
      revisionIds.Add(0);
      Dictionary<int, Dictionary<MileVia.Security.Principal.LFSecurityIdentifier, int>> results = ObnevioObjectSecurity.BatchGetOtherTrusteeRights(security,
          GetUri(0), revisionIds, sids, true, session);
      if (results == null)
        return null;
      if (results.Count != 1)
        return null;
      return results[0];
    }

    /// <summary>
    /// Gets the template's acl display rights for multiple users and groups by their domain sids.
    /// </summary>
    /// <param name="sids">
    /// The collection of user and group accounts whose display rights are sought.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The account's ACL display rights to the default template.
    /// </returns>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static Dictionary<System.Security.Principal.SecurityIdentifier, int> BatchGetDefaultAclDisplayRights(IEnumerable<System.Security.Principal.SecurityIdentifier> sids, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (sids == null)
        throw new ArgumentNullException("sids");
      if (sids.Count() == 0)
        throw new ArgumentNullException("sids");
      if (session == null)
        throw new ArgumentNullException("session");

      TemplateSecurity security = new TemplateSecurity();
      List<int> revisionIds = new List<int>();
      revisionIds.Add(0);
      Dictionary<int, Dictionary<System.Security.Principal.SecurityIdentifier, int>> results = ObnevioObjectSecurity.BatchGetOtherTrusteeRights(security,
          GetUri(0), revisionIds, sids, true, session);
      if (results == null)
        return null;
      if (results.Count != 1)
        return null;
      return results[0];
    }

    /// <summary>
    /// Gets the template's acl display rights for another user or group.
    /// </summary>
    /// <param name="ident">
    /// The other identity, user or group, whose display rights are sought.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The account's ACL display rights to the default template.
    /// </returns>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static TemplateRights GetDefaultAclDisplayRights(
            MileVia.Security.Principal.LFIdentityReference ident, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (ident == null)
        throw new ArgumentNullException("ident");
      if (session == null)
        throw new ArgumentNullException("session");

      return GetDefaultAclDisplayRights(
          new AccountReference(
            (MileVia.Security.Principal.LFSecurityIdentifier)ident.Translate(typeof(MileVia.Security.Principal.LFSecurityIdentifier)),
            session),
          session);
    }

    // ------------------- //
    // Functions for Enums //
    // ------------------- //

    // Enum functions

    /// <summary>
    /// Create a template information reader to enumerate all templates
    /// in the repository.
    /// </summary>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The <see cref="TemplateInfoReader"/> instance that can be used to read
    /// all templates in the repository.
    /// </returns>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static TemplateInfoReader EnumAll(ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (session == null)
        throw new ArgumentNullException("session");

      return new TemplateInfoReader(GetUri(), session);
    }

    /// <summary>
    /// Create a template information reader to enumerate all templates
    /// in the repository.
    /// </summary>
    /// <param name="preloadFields">
    /// Should template information come preloaded with all field
    /// definitions?  If false, field definitions must be refreshed using
    /// <see cref="TemplateInfo.Refresh"/> to get field definitions.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The <see cref="TemplateInfoReader"/> instance that can be used to read
    /// all templates in the repository.
    /// </returns>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static TemplateInfoReader EnumAll(bool preloadFields, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (session == null)
        throw new ArgumentNullException("session");

      HttpUrl uri = GetUri();
      // preloadprops is sent as 1 or 0; the parameterless overload omits it and leaves the choice
      // to the server.
      uri.InsertQuery("preloadprops", preloadFields ? 1 : 0);
      return new TemplateInfoReader(uri, session);
    }

    /// <summary>
    /// Get the properties of a template, identified by its id.
    /// </summary>
    /// <param name="templateId">
    /// The template id.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The properties of the template, represented as a <see cref="Dictionary{TKey, TValue}" />
    /// of the property names, which are case-insensitive, and property values.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified id cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static Dictionary<string, string> GetProperties(int templateId, ISession session)
    {
      if (templateId < 1)
        throw new ArgumentOutOfRangeException("templateId");
      if (session == null)
        throw new ArgumentNullException("session");

      // A null property list asks for all properties of the template.
      return RepositoryObjectProperty.SendD0PropfindRequest(GetUri(templateId), null, session);
    }

    /// <summary>
    /// Get a template's properties, identified by its id, filtered by a list of property names.
    /// </summary>
    /// <param name="templateId">
    /// The template id.
    /// </param>
    /// <param name="propertyNames">
    /// The names of the properties to retrieve
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The properties of the template, represented as a <see cref="Dictionary{TKey, TValue}" />
    /// of the property names, which are case-insensitive, and property values.
    /// </returns>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified id cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static Dictionary<string, string> GetProperties(int templateId, IList<string> propertyNames, ISession session)
    {
      if (templateId < 1)
        throw new ArgumentOutOfRangeException("templateId");
      if (propertyNames == null)
        throw new ArgumentNullException("propertyNames");
      // An empty list is rejected so it is never sent as a request that could be read as asking
      // for everything.
      if (propertyNames.Count == 0)
        throw new ArgumentException("The list of property names cannot be empty.", "propertyNames");
      if (session == null)
        throw new ArgumentNullException("session");

      return RepositoryObjectProperty.SendD0PropfindRequest(GetUri(templateId), propertyNames, session);
    }

    /// <summary>
    /// Sets the properties of a template, identified by its id.
    /// </summary>
    /// <param name="templateId">
    /// The template id.
    /// </param>
    /// <param name="toSet">
    /// The list of <see cref="KeyValuePair{TKey, TValue}"/> to set as properties for the template. 
    /// </param>
    /// <param name="toRemove">
    /// The list of property names to remove from the template.
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <exception cref="IResourceNotFoundException">
    /// Thrown when a template with the specified id cannot be found.
    ///  </exception>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    /// <remarks>
    /// The properties specified in this call will overwrite any existing properties that have the same property
    /// names. The properties specified in <paramref name="toRemove"/> will be removed if they exist.
    /// No changes will be made if both <paramref name="toSet"/> and <paramref name="toRemove"/> are
    /// <c>null</c> or empty.
    /// </remarks>
    public static void SetProperties(int templateId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session)
    {
      if (templateId < 1)
        throw new ArgumentOutOfRangeException("templateId");
      if (session == null)
        throw new ArgumentNullException("session");
      // Nothing to set and nothing to remove means no request is sent, so a missing template is
      // not reported in that case.
      if ((toSet == null || toSet.Count == 0) && (toRemove == null || toRemove.Count == 0))
        return;

      RepositoryObjectProperty.SendProppatchRequest(GetUri(templateId), toSet, toRemove, session);
    }

    /// <summary>
    /// Get the extended properties of the templates in the repository.
    /// </summary>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The extended properties, represented as a <see cref="List{PropResponse}"/>, of the templates.
    /// </returns>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static List<PropResponse> GetExtendedProperties(ISession session)
    {
      if (session == null)
        throw new ArgumentNullException("session");
      // The collection URI is used, so the result holds one response per template rather than
      // properties of a single one.
      return RepositoryObjectProperty.SendPropfindRequest(GetUri(), null, session);
    }

    /// <summary>
    /// Get the extended properties of the templates in the repository,
    /// filtered by a list of property names.
    /// </summary>
    /// <param name="propertyNames">
    /// The names of the properties to retrieve
    /// </param>
    /// <param name="session">
    /// The session for accessing the repository.
    /// </param>
    /// <returns>
    /// The extended properties, represented as a <see cref="List{PropResponse}"/>, of the templates.
    /// </returns>
    /// <exception cref="ObnevioException">
    /// The <see cref="ObnevioException.ErrorCode"/> property indicates the error.
    /// </exception>
    public static List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session)
    {
      if (session == null)
        throw new ArgumentNullException("session");
      if (propertyNames == null)
        throw new ArgumentNullException("propertyNames");
      if (propertyNames.Count == 0)
        throw new ArgumentException("The list of property names cannot be empty.", "propertyNames");
      return RepositoryObjectProperty.SendPropfindRequest(GetUri(), propertyNames, session);
    }

    // ------------------------ //
    // Utility Methods for this //
    // ------------------------ //

    // Convert from XML to a TemplateInfo instance
    internal static void GetFromServer(
      TemplateInfo info,
      HttpUrl uri,
      ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      using (HttpClient.HttpRequest request = SessionHelper.CreateRequest(session, uri))
      {
        using (HttpClient.HttpResponse response = SessionHelper.SendRequest(session, request))
        {
          // Only 200 is accepted; every other status becomes an exception before the body is
          // parsed.
          if (response.StatusCode != System.Net.HttpStatusCode.OK)
            throw ProtocolUtil.DecodeError(response);

          XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
          // The info is filled only when a pset element in this namespace is found; if it is
          // absent the info is left untouched and no error is raised.
          if (reader.ReadToFollowing("pset", "http://obnevio.com/namespaces/cr/"))
            info.FromXml(reader);
          // The reader is closed explicitly because it is not in a using block; an exception
          // thrown from FromXml skips this line.
          reader.Close();
        }
      }
    }

    // Write the description of this template to the server
    internal static void SaveToServer(
        TemplateInfo info,
        HttpUrl uri,
        bool create,
        ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      using (HttpClient.HttpRequest request = SessionHelper.CreateRequest(session, uri))
      {
        request.Method = "PUT";
        request.ContentType = "application/xml; charset=\"utf-8\"";
        // The Overwrite header carries "F" when creating, so an existing name fails instead of
        // being replaced, and "T" when updating an existing template.
        request.Headers.Add("Overwrite", create ? "F" : "T");

        // The body must be fully written and the writer closed before SendRequest, otherwise
        // buffered XML would not reach the request stream.
        XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
        // The server version from the session is passed so the XML matches what that server
        // accepts; create also goes to ToXml so it can write creation-only content.
        info.ToXml(writer, SessionHelper.GetLFVersion(session), create);
        writer.Close();

        using (HttpClient.HttpResponse response = SessionHelper.SendRequest(session, request))
        {
          // Creation must answer 201 Created and update 200 OK; any other status, including a 200
          // on create, is decoded into an exception.
          if (response.StatusCode != (create ? System.Net.HttpStatusCode.Created : System.Net.HttpStatusCode.OK))
            throw ProtocolUtil.DecodeError(response);

          if (create)
          {
            // The new id comes back in the X-LF-ID header; if the header is absent the info keeps
            // its old Id, and a non-integer value makes Int32.Parse throw after the template
            // already exists on the server.
            string id = response.GetResponseHeader("X-LF-ID");
            if (id != null)
              info.Id = Int32.Parse(id, NumberStyles.Integer, CultureInfo.InvariantCulture);
          }
        }
      }
    }

    // Delete the item described by uri
    internal static void DeleteFromServer(HttpUrl uri, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      using (HttpClient.HttpRequest request = SessionHelper.CreateRequest(session, uri))
      {
        request.Method = "DELETE";

        using (HttpClient.HttpResponse response = SessionHelper.SendRequest(session, request))
        {
          // Both 200 and 204 count as a successful delete; anything else, such as a not-found, is
          // turned into an exception.
          if (response.StatusCode != System.Net.HttpStatusCode.OK &&
              response.StatusCode != System.Net.HttpStatusCode.NoContent)
            throw ProtocolUtil.DecodeError(response);
        }
      }
    }

    // Uri helper functions

    // Returns the uri of all templates.
    internal static HttpUrl GetUri()
    {
      // Without an id or name this addresses the whole template collection; enumeration, extended
      // properties and multi-id batch rights calls use it.
      return new HttpUrl("/+LF/pset");
    }

    // Returns the uri to a template identified by id.
    internal static HttpUrl GetUri(int psetId)
    {
      // Id 0 is mapped to the literal "default", which is how the default-security methods below
      // address the default template; any other id is written in invariant culture so a user
      // locale cannot change the digits.
      HttpUrl uri = new HttpUrl("/+LF/pset");
      uri.InsertQuery("id",
        psetId == 0 ? "default" : psetId.ToString(CultureInfo.InvariantCulture));

      return uri;
    }

    // Returns the uri to a template identified by name.
    internal static HttpUrl GetUri(string psetName)
    {
      HttpUrl uri = new HttpUrl("/+LF/pset");
      // Names go into the path rather than the query, so id and name lookups hit different forms
      // of the same "/+LF/pset" address.
      uri.AddPathComponent(psetName);

      return uri;
    }

  }
}
