/*
 * Marks a method with the authorization roles it requires; it may be applied repeatedly and is
 * inherited by overriding methods.
 */
using System;

namespace Obnevio.DistributedProcessing.Common.Security
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
    public class RequiredRoleAttribute : Attribute
    {
        public AuthorizationRole[] Roles { get; set; }

        public RequiredRoleAttribute(params AuthorizationRole[] roles)
        {
            this.Roles = roles;
        }
    }
}
