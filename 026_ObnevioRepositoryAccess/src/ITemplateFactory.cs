/*
 * Declares template operations, each taking the ISession to run against as its last argument.
 * Templates are addressed by id or by name, and accounts by AccountReference,
 * LFSecurityIdentifier, SecurityIdentifier or LFIdentityReference. Rights for one account come
 * back as TemplateRights, while batch forms return int values in dictionaries. Members with
 * Default in their name take no template.
 */
using MileVia.Security.Principal;
using System.Collections.Generic;
using System.Security.Principal;

namespace Obnevio.RepositoryAccess;

public interface ITemplateFactory
{
    /// <summary>
    /// The outer key is a template id from templateIds and the inner key is an account from
    /// lfAccts, each holding an int rights value. The next two overloads differ only in the
    /// identifier type used for the accounts and the inner keys.
    /// </summary>
    Dictionary<int, Dictionary<AccountReference, int>> BatchGetAclDisplayRights(IEnumerable<int> templateIds, IEnumerable<AccountReference> lfAccts, ISession session);

    Dictionary<int, Dictionary<LFSecurityIdentifier, int>> BatchGetAclDisplayRights(IEnumerable<int> templateIds, IEnumerable<LFSecurityIdentifier> sids, ISession session);

    Dictionary<int, Dictionary<SecurityIdentifier, int>> BatchGetAclDisplayRights(IEnumerable<int> templateIds, IEnumerable<SecurityIdentifier> sids, ISession session);

    /// <summary>
    /// Same two-level shape as BatchGetAclDisplayRights, holding effective rights instead of ACL
    /// display rights.
    /// </summary>
    Dictionary<int, Dictionary<AccountReference, int>> BatchGetEffectiveRights(IEnumerable<int> templateIds, IEnumerable<AccountReference> lfAccts, ISession session);

    Dictionary<int, Dictionary<LFSecurityIdentifier, int>> BatchGetEffectiveRights(IEnumerable<int> templateIds, IEnumerable<LFSecurityIdentifier> sids, ISession session);

    Dictionary<int, Dictionary<SecurityIdentifier, int>> BatchGetEffectiveRights(IEnumerable<int> templateIds, IEnumerable<SecurityIdentifier> sids, ISession session);

    /// <summary>
    /// Creates a new template given the specified template infomation.
    /// </summary>
    ITemplateInfo Create(ITemplateInfo info, bool autoRename, ISession session);

    void Delete(int templateId, ISession session);

    void Delete(string templateName, ISession session);

    /// <summary>
    /// The overload below takes only the session, without the preloadFields flag that this one and
    /// GetInfo accept.
    /// </summary>
    ITemplateInfoReader EnumAll(bool preloadFields, ISession session);

    ITemplateInfoReader EnumAll(ISession session);

    /// <summary>
    /// With no template id, these return a single dictionary keyed by account rather than the two
    /// levels of BatchGetAclDisplayRights.
    /// </summary>
    Dictionary<AccountReference, int> BatchGetDefaultAclDisplayRights(IEnumerable<AccountReference> lfAccts, ISession session);

    Dictionary<LFSecurityIdentifier, int> BatchGetDefaultAclDisplayRights(IEnumerable<LFSecurityIdentifier> sids, ISession session);

    Dictionary<SecurityIdentifier, int> BatchGetDefaultAclDisplayRights(IEnumerable<SecurityIdentifier> sids, ISession session);

    /// <summary>
    /// Default access control is a TemplateSecurity read here and written by
    /// SetDefaultAccessControl, without any template id.
    /// </summary>
    TemplateSecurity GetDefaultAccessControl(ISession session);

    TemplateRights GetDefaultAclDisplayRights(AccountReference lfAcct, ISession session);

    TemplateRights GetDefaultAclDisplayRights(LFIdentityReference ident, ISession session);

    /// <summary>
    /// Takes neither an account nor a template, only the session.
    /// </summary>
    TemplateRights GetDefaultEffectiveRights(ISession session);

    TemplateSecurity GetAccessControl(int templateId, ISession session);

    TemplateSecurity GetAccessControl(string templateName, ISession session);

    /// <summary>
    /// Extended properties are read without a template id, either all at once or for the listed
    /// propertyNames, whereas GetProperties works on one template.
    /// </summary>
    List<PropResponse> GetExtendedProperties(ISession session);

    List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session);

    ITemplateInfo GetInfo(int templateId, ISession session);

    ITemplateInfo GetInfo(int templateId, bool preloadFields, ISession session);

    Dictionary<string, string> GetProperties(int templateId, ISession session);

    Dictionary<string, string> GetProperties(int templateId, IList<string> propertyNames, ISession session);

    TemplateRights GetAclDisplayRights(string templateName, AccountReference lfAcct, ISession session);

    TemplateRights GetAclDisplayRights(string templateName, LFIdentityReference ident, ISession session);

    TemplateRights GetEffectiveRights(string templateName, ISession session);

    TemplateRights GetEffectiveRights(string templateName, AccountReference lfAcct, ISession session);

    TemplateRights GetEffectiveRights(string templateName, LFIdentityReference ident, ISession session);

    ITemplateInfo GetInfo(string templateName, ISession session);

    ITemplateInfo GetInfo(string templateName, bool preloadFields, ISession session);

    TemplateRights GetAclDisplayRights(int templateId, AccountReference lfAcct, ISession session);

    TemplateRights GetAclDisplayRights(int templateId, LFIdentityReference ident, ISession session);

    TemplateRights GetEffectiveRights(int templateId, ISession session);

    TemplateRights GetEffectiveRights(int templateId, AccountReference lfAcct, ISession session);

    TemplateRights GetEffectiveRights(int templateId, LFIdentityReference ident, ISession session);

    void SetAccessControl(int templateId, TemplateSecurity templateSecurity, ISession session);

    void SetAccessControl(string templateName, TemplateSecurity templateSecurity, ISession session);

    void SetDefaultAccessControl(TemplateSecurity templateSecurity, ISession session);

    /// <summary>
    /// Takes the entries to set in toSet and the names to remove in toRemove together in one call,
    /// and is addressed only by template id.
    /// </summary>
    void SetProperties(int templateId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session);

    /// <summary>
    /// Updates the specified LFTemplateInfo of a field control (template).
    /// </summary>
    /// <param name="templateId">The system-generated field template ID number.</param>
    /// <param name="info">The TemplateInformation instance.</param>
    void Update(int templateId, ITemplateInfo info, ISession session);
}
