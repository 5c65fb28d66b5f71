using Obnevio.RepositoryAccess;
using System.Security.AccessControl;
using System.Security.Principal;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    #region Access rule and authorization rule

    /// <summary>
    /// Represents an access rule of a template object
    /// </summary>
    public sealed class TemplateAccessRule : CommonAccessRule
    {
        /// <summary>
        /// Gets the template rights allowed or denied by this rule.
        /// </summary>
        public TemplateRights TemplateRights
        {
            // The access mask holds the TemplateRights value unchanged, since each constructor
            // casts the rights to int before passing them on, so this cast recovers exactly what
            // was stored.
            get { return (TemplateRights)AccessMask; }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="TemplateAccessRule"/> class 
        /// that represents an access control rule of a template object.
        /// </summary>
        /// <param name="identity">The LfIdentityReference to which the access control rule applies.</param>
        /// <param name="templateRights">The template rights the user is allowed or denied. </param>
        /// <param name="type">One of the AccessControlType values.</param>
        public TemplateAccessRule(MileVia.Security.Principal.LFIdentityReference identity, TemplateRights templateRights, AccessControlType type)
            : base(identity, (int)templateRights, false, InheritanceFlags.None, PropagationFlags.None, type) { }

        /// <summary>
        /// Creates a new instance of the <see cref="TemplateAccessRule"/> class 
        /// that represents an access control rule of a template object.
        /// </summary>
        /// <param name="identity">An identity reference to which the access control rule applies.</param>
        /// <param name="templateRights">The template rights the user is allowed or denied. </param>
        /// <param name="type">One of the AccessControlType values.</param>
        public TemplateAccessRule(IdentityReference identity, TemplateRights templateRights, AccessControlType type)
            : base(identity, (int)templateRights, false, InheritanceFlags.None, PropagationFlags.None, type) { }

        /// <summary>
        /// Creates a new instance of the <see cref="TemplateAccessRule"/> class 
        /// that represents an access control rule of a template object.
        /// </summary>
        /// <param name="identity">An account reference to which the access control rule applies.</param>
        /// <param name="templateRights">The template rights the user is allowed or denied. </param>
        /// <param name="type">One of the AccessControlType values.</param>
        public TemplateAccessRule(AccountReference identity, TemplateRights templateRights, AccessControlType type)
            : base(identity, (int)templateRights, false, InheritanceFlags.None, PropagationFlags.None, type) { }
    }

    #endregion
}
