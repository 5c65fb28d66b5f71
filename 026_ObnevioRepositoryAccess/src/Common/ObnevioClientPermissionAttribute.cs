/*
 * Attribute form of ObnevioClientPermission. Its properties collect a server, a repository, access
 * flags and an unrestricted flag, and CreatePermission turns them into a permission object holding
 * at most one entry.
 */
using System;
using System.Security;
using System.Security.Permissions;


namespace Obnevio.RepositoryAccess.Common
{
    /// <summary>
    /// Declarative form of ObnevioClientPermission. It describes at most one server and repository
    /// pair per attribute, and AllowMultiple lets several be stacked.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
    [Serializable]
    public sealed class ObnevioClientPermissionAttribute : CodeAccessSecurityAttribute
    {
        private string serverName;
        private string repositoryName;
        private ObnevioRepositoryAccess access;
        private bool unrestricted;

        public string Server
        {
            get 
            { 
                return this.serverName; 
            }
            set 
            { 
                this.serverName = value; 
            }
        }

        public string Repository
        {
            get 
            { 
                return this.repositoryName;
            }
            set 
            {
                this.repositoryName = value;
            }
        }

        public ObnevioRepositoryAccess Access
        {
            get 
            { 
                return this.access; 
            }
            set 
            {
                this.access = value;
            }
        }

        public bool IsUnrestricted
        {
            get
            {
                return this.unrestricted;
            }
            set
            {
                this.unrestricted = value;
            }
        }

        public ObnevioClientPermissionAttribute(SecurityAction action)
            : base(action)
        {
        }

        public override IPermission CreatePermission()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Both this class's IsUnrestricted and the base Unrestricted property produce an
            // unrestricted permission, so setting either one is enough.
            if (this.unrestricted || this.Unrestricted)
            {
                return new ObnevioClientPermission(PermissionState.Unrestricted);
            }
            ObnevioClientPermission permission = new ObnevioClientPermission(PermissionState.None);
            // Without a Server the permission grants nothing. A missing Repository becomes '*', so
            // setting only Server = "s" covers every repository on s.
            if (this.serverName != null)
            {
                permission.SetRepository(this.access, this.serverName, (this.repositoryName == null) ? "*" : this.repositoryName);
            }
            return permission;
        }
    }
}
