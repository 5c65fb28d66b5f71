using System.Collections.Generic;
using System.Linq;
using Obnevio.RepositoryAccess;
using System.IO;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Provides functionality for managing Templates in the repository.
    /// </summary>
    public class TemplateFactory : ITemplateFactory
    {
        /// <summary>
        /// Creates a new template in the repository using the template information specified.
        /// </summary>
        /// <param name="info">The ITemplateInfo containing the template properties.</param>
        /// <param name="autoRename">When true, auto-rename the newly created template if the passed-in TemplateName conflicts with existing template names.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITemplateInfo Create(ITemplateInfo info, bool autoRename, ISession session)
        {
            // The cast requires the concrete TemplateInfo type. Any other ITemplateInfo
            // implementation throws InvalidCastException here, before anything reaches the
            // repository. A null info passes the cast unchanged as null.
            return Template.Create((TemplateInfo) info, autoRename, session);
        }

        /// <summary>
        /// Updates an existing template in the repository using the passed in template information.
        /// </summary>
        /// <param name="templateId">The Id of the template to update.</param>
        /// <param name="info">The ITemplateInfo containing the new template properties.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        public void Update(int templateId, ITemplateInfo info, ISession session)
        {
            // Same cast rule as Create. Only a TemplateInfo instance, or null, gets past this
            // line. Other ITemplateInfo implementations fail with InvalidCastException before the
            // update is attempted.
            Template.Update(templateId, (TemplateInfo) info, session);
        }

        /// <summary>
        /// Deletes a template from the repository.
        /// </summary>
        /// <param name="templateId">The Id of the template to delete.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        public void Delete(int templateId, ISession session)
        {
            // The Id and name overloads of Delete are separate entry points. This one forwards the
            // integer Id as given, without checking its range here.
            Template.Delete(templateId, session);
        }

        /// <summary>
        /// Deletes a template from the repository.
        /// </summary>
        /// <param name="templateName">The name of the template to delete.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        public void Delete(string templateName, ISession session)
        {
            // The name is passed through untouched. Any trimming, case handling or null checks are
            // left to Template.Delete.
            Template.Delete(templateName, session);
        }

        /// <summary>
        /// Gets information about an existing template and returns it as an object that represents the template information.
        /// </summary>
        /// <param name="templateId">The Id of the template for which to retrieve information.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITemplateInfo GetInfo(int templateId, ISession session)
        {
            // With no preloadFields argument, the choice of whether fields are loaded is left to
            // the two-argument Template.GetInfo overload.
            return Template.GetInfo(templateId, session);
        }

        /// <summary>
        /// Gets information about an existing template and returns it as an object that represents the template information.
        /// </summary>
        /// <param name="templateId">The Id of the template for which to retrieve information.</param>
        /// <param name="preloadFields">Load template fields into memory.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITemplateInfo GetInfo(int templateId, bool preloadFields, ISession session)
        {
            // preloadFields is forwarded as given. Keep the flag in the same position if the
            // signature changes, because the overloads differ only by this bool.
            return Template.GetInfo(templateId, preloadFields, session);
        }

        /// <summary>
        /// Gets information about an existing template and returns it as an object that represents the template information.
        /// </summary>
        /// <param name="templateName">The name of the template for which to retrieve information.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITemplateInfo GetInfo(string templateName, ISession session)
        {
            // Lookup by name mirrors the Id overload above. Both forward to Template without
            // resolving the name to an Id here.
            return Template.GetInfo(templateName, session);
        }

        /// <summary>
        /// Gets information about an existing template and returns it as an object that represents the template information.
        /// </summary>
        /// <param name="templateName">The name of the template for which to retrieve information.</param>
        /// <param name="preloadFields">Load template fields into memory.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITemplateInfo GetInfo(string templateName, bool preloadFields, ISession session)
        {
            // Name-based counterpart of the preload overload. The flag and the name are passed
            // through unchanged.
            return Template.GetInfo(templateName, preloadFields, session);
        }

        /// <summary>
        /// Retrieves the explicit Access Control List for the given template.
        /// </summary>
        /// <param name="templateId">The Id of the template from which to retrieve the Access Control List.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns>A TemplateSecurity containing the Access Control List for that template.</returns>
        public TemplateSecurity GetAccessControl(int templateId, ISession session)
        {
            // Returns whatever TemplateSecurity Template builds. The summary calls it the explicit
            // list, so inherited entries are not expected here.
            return Template.GetAccessControl(templateId, session);
        }

        /// <summary>
        /// Retrieves the explicit Access Control List for the given template.
        /// </summary>
        /// <param name="templateName">The name of the template from which to retrieve the Access Control List.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns>A TemplateSecurity containing the Access Control List for that template.</returns>
        public TemplateSecurity GetAccessControl(string templateName, ISession session)
        {
            // Name-based form of GetAccessControl. It shares all behaviour with the Id form
            // through Template.
            return Template.GetAccessControl(templateName, session);
        }

        /// <summary>
        /// Modifies the given template's Access Control List.
        /// </summary>
        /// <param name="templateId">The Id of the template whose Access Control List to modify.</param>
        /// <param name="templateSecurity">The Access Control List.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        public void SetAccessControl(int templateId, TemplateSecurity templateSecurity,ISession session)
        {
            // The TemplateSecurity object is handed to Template as is. Its validation and any null
            // handling happen there, not here.
            Template.SetAccessControl(templateId, templateSecurity, session);
        }

        /// <summary>
        /// Modifies the given template's Access Control List.
        /// </summary>
        /// <param name="templateName">The name of the template whose Access Control List to modify.</param>
        /// <param name="templateSecurity">The Access Control List.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        public void SetAccessControl(string templateName, TemplateSecurity templateSecurity, ISession session)
        {
            // Name-based form of SetAccessControl. It forwards the same TemplateSecurity instance
            // the caller supplied.
            Template.SetAccessControl(templateName, templateSecurity, session);
        }

        /// <summary>
        /// Gets the session user's effective rights to a given template.
        /// </summary>
        /// <param name="templateId">The Id of the template from which to retreive effective rights.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public TemplateRights GetEffectiveRights(int templateId, ISession session)
        {
            // Rights are for the user carried by the session. To ask about another account, use
            // the overloads that take an AccountReference or an LFIdentityReference.
            return Template.GetEffectiveRights(templateId, session);
        }

        /// <summary>
        /// Gets the session user's effective rights to a given template.
        /// </summary>
        /// <param name="templateName">The name of the template from which to retreive effective rights.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public TemplateRights GetEffectiveRights(string templateName, ISession session)
        {
            // Name-based form of the session-user rights query.
            return Template.GetEffectiveRights(templateName, session);
        }

        /// <summary>
        /// Gets a Obnevio Account's explicit rights to a given template.
        /// </summary>
        /// <param name="templateId">The Id of the template whose rights the client wants to retrieve.  Use 0 for the root.</param>
        /// <param name="lfAcct">The Obnevio Account for which to retrieve the template rights.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public TemplateRights GetAclDisplayRights(int templateId, AccountReference lfAcct, ISession session)
        {
            // Per the parameter docs, templateId 0 addresses the root. The value is forwarded
            // unchanged, so that meaning is decided by Template.
            return Template.GetAclDisplayRights(templateId, lfAcct, session);
        }

        /// <summary>
        /// Retrieves the ACL display rights for a collection of LF Accounts from a collection of Templates.
        /// </summary>
        /// <param name="templateIds">Collection of Template Ids to look up ACL display rights on.</param>
        /// <param name="lfAccts">Collection of LF Accounts to find ACL display rights for.</param>
        /// <param name="session">The ISession that contains the server and user info.</param>
        /// <returns>Dictionary of Template Ids to their LF Account ACL display rights.</returns>
        public Dictionary<int, Dictionary<AccountReference, int>> BatchGetAclDisplayRights(IEnumerable<int> templateIds, IEnumerable<AccountReference> lfAccts, ISession session)
        {
            // The result maps each template Id to a per-account map of int rights, not
            // TemplateRights. Callers convert the values themselves.
            return Template.BatchGetAclDisplayRights(templateIds, lfAccts, session);
        }

        /// <summary>
        /// Retrieves the ACL display rights for a collection of LF Security Identifiers from a collection of Templates.
        /// </summary>
        /// <param name="templateIds">Collection of Template Ids to look up ACL display rights on.</param>
        /// <param name="sids">Collection of LF Security Identifiers to find ACL display rights for.</param>
        /// <param name="session">The ISession that contains the server and user info.</param>
        /// <returns>Dictionary of Template Ids to their LF Security Identifier ACL display rights.</returns>
        public Dictionary<int, Dictionary<LFSecurityIdentifier, int>> BatchGetAclDisplayRights(IEnumerable<int> templateIds, IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            // Same batch shape as the AccountReference overload, keyed by LFSecurityIdentifier
            // instead.
            return Template.BatchGetAclDisplayRights(templateIds, sids, session);
        }

        /// <summary>
        /// Retrieves the ACL display rights for a collection of System Security Principal Security Identifiers from a collection of Templates.
        /// </summary>
        /// <param name="templateIds">Collection of Template Ids to look up ACL display rights on.</param>
        /// <param name="sids">Collection of System Security Principal Security Identifiers to find ACL display rights for.</param>
        /// <param name="session">The ISession that contains the server and user info.</param>
        /// <returns>Dictionary of Template Ids to their System Security Principal Security Identifier ACL display rights.</returns>
        public Dictionary<int, Dictionary<System.Security.Principal.SecurityIdentifier, int>> BatchGetAclDisplayRights(IEnumerable<int> templateIds, IEnumerable<System.Security.Principal.SecurityIdentifier> sids, ISession session)
        {
            // This overload takes System.Security.Principal.SecurityIdentifier, the framework
            // type, rather than the LF SID type from MileVia.Security.Principal. The full
            // namespace is written out to keep the two apart.
            return Template.BatchGetAclDisplayRights(templateIds, sids, session);
        }

        /// <summary>
        /// Gets a LFIdentityReference's explicit rights to a given template.
        /// </summary>
        /// <param name="templateId">The Id of the template whose rights the client wants to retrieve.  Use 0 for the root.</param>
        /// <param name="ident">The LFIdentityReference for which to retrieve the template rights.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public TemplateRights GetAclDisplayRights(int templateId, LFIdentityReference ident, ISession session)
        {
            // Identity-reference variant of the explicit rights query. templateId 0 is documented
            // as the root.
            return Template.GetAclDisplayRights(templateId, ident, session);
        }

        /// <summary>
        /// Gets a Obnevio Account's explicit rights to a given template.
        /// </summary>
        /// <param name="templateName">The name of the template whose rights the client wants to retrieve.</param>
        /// <param name="lfAcct">The Obnevio Account for which to retrieve the template rights.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public TemplateRights GetAclDisplayRights(string templateName, AccountReference lfAcct, ISession session)
        {
            // Name-based explicit rights for an account. No root shortcut is documented for this
            // overload.
            return Template.GetAclDisplayRights(templateName, lfAcct, session);
        }

        /// <summary>
        /// Gets a LFIdentityReference's explicit rights to a given template.
        /// </summary>
        /// <param name="templateName">The name of the template whose rights the client wants to retrieve.</param>
        /// <param name="ident">The LFIdentityReference for which to retrieve the template rights.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public TemplateRights GetAclDisplayRights(string templateName, LFIdentityReference ident, ISession session)
        {
            // Name-based explicit rights for an identity reference.
            return Template.GetAclDisplayRights(templateName, ident, session);
        }

        /// <summary>
        /// Gets a Obnevio Account's, including effective groups, effective rights to a given template.
        /// </summary>
        /// <param name="templateId">The Id of the template whose rights the client wants to retrieve.  Use 0 for the root.</param>
        /// <param name="lfAcct">The Obnevio Account for which to retrieve the template rights.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public TemplateRights GetEffectiveRights(int templateId, AccountReference lfAcct, ISession session)
        {
            return Template.GetEffectiveRights(templateId, lfAcct, session);
        }

        /// <summary>
        /// Retrieves the Effective Rights for a collection of LF Accounts from a collection of Templates.
        /// </summary>
        /// <param name="templateIds">Collection of Template Ids to look up Effective Rights on.</param>
        /// <param name="lfAccts">Collection of LF Accounts to find Effective Rights for.</param>
        /// <param name="session">The ISession that contains the server and user info.</param>
        /// <returns>Dictionary of Template Ids to their LF Account Effective Rights.</returns>
        public Dictionary<int, Dictionary<AccountReference, int>> BatchGetEffectiveRights(IEnumerable<int> templateIds, IEnumerable<AccountReference> lfAccts, ISession session)
        {
            // The result maps template Id to account to int rights. Each inner map follows the
            // shape of the AccountReference overload.
            return Template.BatchGetEffectiveRights(templateIds, lfAccts, session);
        }

        /// <summary>
        /// Retrieves the Effective Rights for a collection of LF Security Identifiers from a collection of Templates.
        /// </summary>
        /// <param name="templateIds">Collection of Template Ids to look up Effective Rights on.</param>
        /// <param name="sids">Collection of LF Security Identifiers to find Effective Rights for.</param>
        /// <param name="session">The ISession that contains the server and user info.</param>
        /// <returns>Dictionary of Template Ids to their LF Security Identifier Effective Rights.</returns>
        public Dictionary<int, Dictionary<LFSecurityIdentifier, int>> BatchGetEffectiveRights(IEnumerable<int> templateIds, IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            // Effective-rights batch keyed by LFSecurityIdentifier. Same outer shape as the other
            // batch overloads.
            return Template.BatchGetEffectiveRights(templateIds, sids, session);
        }

        /// <summary>
        /// Retrieves the Effective Rights for a collection of System Security Principal Security Identifiers from a collection of Templates.
        /// </summary>
        /// <param name="templateIds">Collection of Template Ids to look up Effective Rights on.</param>
        /// <param name="sids">Collection of System Security Principal Security Identifiers to find Effective Rights for.</param>
        /// <param name="session">The ISession that contains the server and user info.</param>
        /// <returns>Dictionary of Template Ids to their System Security Principal Security Identifier Effective Rights.</returns>
        public Dictionary<int, Dictionary<System.Security.Principal.SecurityIdentifier, int>> BatchGetEffectiveRights(IEnumerable<int> templateIds, IEnumerable<System.Security.Principal.SecurityIdentifier> sids, ISession session)
        {
            // Uses the framework SecurityIdentifier type, which is why the fully qualified name is
            // written out.
            return Template.BatchGetEffectiveRights(templateIds, sids, session);
        }

        /// <summary>
        /// Gets a LFIdentityReference's, including effective groups, effective rights to a given template.
        /// </summary>
        /// <param name="templateId">The Id of the template whose rights the client wants to retrieve.  Use 0 for the root.</param>
        /// <param name="ident">The LFIdentityReference for which to retrieve the template rights.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public TemplateRights GetEffectiveRights(int templateId, LFIdentityReference ident, ISession session)
        {
            // Per the summary, the rights include those that come through the identity's effective
            // groups.
            return Template.GetEffectiveRights(templateId, ident, session);
        }

        /// <summary>
        /// Gets a Obnevio Account's, including effective groups, effective rights to a given template.
        /// </summary>
        /// <param name="templateName">The name of the template whose rights the client wants to retrieve.</param>
        /// <param name="lfAcct">The Obnevio Account for which to retrieve the template rights.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public TemplateRights GetEffectiveRights(string templateName, AccountReference lfAcct, ISession session)
        {
            // Name-based effective rights for an account, forwarded to
            // Template.GetEffectiveRights.
            return Template.GetEffectiveRights(templateName, lfAcct, session);
        }

        /// <summary>
        /// Gets a LFIdentityReference's, including effective groups, effective rights to a given template.
        /// </summary>
        /// <param name="templateName">The name of the template whose rights the client wants to retrieve.</param>
        /// <param name="ident">The LFIdentityReference for which to retrieve the template rights.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public TemplateRights GetEffectiveRights(string templateName, LFIdentityReference ident, ISession session)
        {
            // Name-based effective rights for an identity reference, including effective groups.
            return Template.GetEffectiveRights(templateName, ident, session);
        }

        /// <summary>
        /// Retrieves the explicit default Access Control List for templates.
        /// </summary>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns>A TemplateSecurity containing the default Access Control List for templates.</returns>
        public TemplateSecurity GetDefaultAccessControl(ISession session)
        {
            // These are the template-level defaults, not the list of any single template, so no Id
            // or name is taken.
            return Template.GetDefaultAccessControl(session);
        }

        /// <summary>
        /// Modifies the explicit default Access Control List for templates.
        /// </summary>
        /// <param name="templateSecurity">The Access Control List.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        public void SetDefaultAccessControl(TemplateSecurity templateSecurity, ISession session)
        {
            // Replaces the default list with the supplied TemplateSecurity, which is forwarded
            // unchanged.
            Template.SetDefaultAccessControl(templateSecurity, session);
        }

        /// <summary>
        /// Gets the session user's effective rights to templates root.
        /// </summary>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public TemplateRights GetDefaultEffectiveRights(ISession session)
        {
            // Root-level counterpart of GetEffectiveRights, for the session user.
            return Template.GetDefaultEffectiveRights(session);
        }
        /// <summary>
        /// Gets a Obnevio Account's explicit rights to the template root.
        /// </summary>
        /// <param name="lfAcct">The Obnevio Account for which to retrieve the template rights.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public TemplateRights GetDefaultAclDisplayRights(AccountReference lfAcct, ISession session)
        {
            // Explicit rights at the template root for one account.
            return Template.GetDefaultAclDisplayRights(lfAcct, session);
        }


        /// <summary>
        /// Retrieves the ACL display rights for a collection of LF Accounts from the root template including inherited rights.
        /// </summary>
        /// <param name="lfAccts">Collection of LF Accounts to find ACL display rights for.</param>
        /// <param name="session">The ISession that contains the session information.</param>
        /// <returns>Dictionary of LF Account to their ACL display rights.</returns>
        public Dictionary<AccountReference, int> BatchGetDefaultAclDisplayRights(IEnumerable<AccountReference> lfAccts, ISession session)
        {
            // Returns a single map from account to int rights, with no template Id level, because
            // only the root is queried.
            return Template.BatchGetDefaultAclDisplayRights(lfAccts, session);
        }

        /// <summary>
        /// Retrieves the ACL display rights for a collection of LF Security Identifiers from the root template including inherited rights.
        /// </summary>
        /// <param name="sids">Collection of LF Security Identifiers to find ACL display rights for.</param>
        /// <param name="session">The ISession that contains the session information.</param>
        /// <returns>Dictionary of LF Security Identifiers to their ACL display rights.</returns>
        public Dictionary<LFSecurityIdentifier, int> BatchGetDefaultAclDisplayRights(IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            // Root-level batch keyed by LFSecurityIdentifier.
            return Template.BatchGetDefaultAclDisplayRights(sids, session);
        }

        /// <summary>
        /// Retrieves the ACL display rights for a collection of System Security Principal Security Identifiers from the root template including inherited rights.
        /// </summary>
        /// <param name="sids">Collection of System Security Principal Security Identifiers to find ACL display rights for.</param>
        /// <param name="session">The ISession that contains the session information.</param>
        /// <returns>Dictionary of System Security Principal Security Identifiers to their ACL display rights.</returns>
        public Dictionary<System.Security.Principal.SecurityIdentifier, int> BatchGetDefaultAclDisplayRights(IEnumerable<System.Security.Principal.SecurityIdentifier> sids, ISession session)
        {
            // Root-level batch keyed by the framework SecurityIdentifier.
            return Template.BatchGetDefaultAclDisplayRights(sids, session);
        }

        /// <summary>
        /// Gets an LFIdentityReference's explicit rights to the template root.
        /// </summary>
        /// <param name="ident">The LFIdentityReference for which to retrieve the template rights.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public TemplateRights GetDefaultAclDisplayRights(LFIdentityReference ident, ISession session)
        {
            // Explicit root rights for an identity reference.
            return Template.GetDefaultAclDisplayRights(ident, session);
        }

        /// <summary>
        /// Enumerates all existing templates information in the repository.
        /// </summary>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITemplateInfoReader EnumAll(ISession session)
        {
            // Returns a reader rather than a list. Callers consume it through ITemplateInfoReader.
            return Template.EnumAll(session);
        }

        /// <summary>
        /// Enumerates all existing templates information in the repository.
        /// </summary>
        /// <param name="preloadFields">Preload template fields to memory.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns></returns>
        public ITemplateInfoReader EnumAll(bool preloadFields, ISession session)
        {
            // preloadFields is forwarded to Template.EnumAll, which decides whether each
            // template's fields are loaded.
            return Template.EnumAll(preloadFields, session);
        }
        /// <summary>
        /// Gets properties from a template.
        /// If a specified property is unset, it will not be part of the returned collection.
        /// </summary>
        /// <param name="templateId">The Id of the template for which to retrieve properties.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns>A list of the properties for that template.</returns>
        public Dictionary<string, string> GetProperties(int templateId, ISession session)
        {
            // Per the summary, unset properties are left out of the dictionary, not returned with
            // empty values. Use ContainsKey or TryGetValue rather than indexing.
            return Template.GetProperties(templateId, session);
        }

        /// <summary>
        /// Gets properties from a template.
        /// If a specified property is unset, it will not be part of the returned collection.
        /// </summary>
        /// <param name="templateId">The Id of the template for which to retrieve properties</param>
        /// <param name="propertyNames">The list of properties to retrieve. Not specifying a property name retrieves all properties.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns>A list of the properties for that template.</returns>
        public Dictionary<string, string> GetProperties(int templateId, IList<string> propertyNames, ISession session)
        {
            // Per the parameter docs, an empty propertyNames list asks for all properties. It is
            // passed through unchanged.
            return Template.GetProperties(templateId, propertyNames, session);
        }

        /// <summary>
        /// Sets properties for a template.
        /// </summary>
        /// <param name="templateId">The Id of the template for which to set properties</param>
        /// <param name="toSet">The collection of key/value properties to set. If the property already exists on the element, the existing value is updated to the new value in this dictionary.</param>
        /// <param name="toRemove">The list of properties to remove from the element.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        public void SetProperties(int templateId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session)
        {
            // The toSet and toRemove collections go together in one call. Their relative order,
            // and what happens when a key appears in both, is up to Template.SetProperties.
            Template.SetProperties(templateId, toSet, toRemove, session);
        }

        /// <summary>
        /// Gets extended properties from a volume.
        /// If a specified value is unset, it will have a 0 length value.
        /// </summary>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns>A list of the extended properties for that volume.</returns>
        public List<PropResponse> GetExtendedProperties(ISession session)
        {
            // These are volume-level extended properties, so no template Id is taken. Per the
            // summary, unset values come back with zero length rather than being left out, which
            // is the opposite of GetProperties.
            return Template.GetExtendedProperties(session);
        }

        /// <summary>
        /// Gets extended properties from a volume.
        /// If a specified value is unset, it will have a 0 length value.
        /// </summary>
        /// <param name="propertyNames">The list of Extended Properties to retrieve. Not specifying a property value retrieves all properties.</param>
        /// <param name="session">The ISession that contains the server and user information.</param>
        /// <returns>A list of the extended properties for that volume.</returns>
        public List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session)
        {
            // Per the parameter docs, an empty propertyNames list retrieves all extended
            // properties.
            return Template.GetExtendedProperties(propertyNames, session);
        }
    }
}
