/*
 * Code access permission that grants access flags per server and repository pair, or grants
 * everything when unrestricted. Grants live in an ordered list in which '*' acts as a wildcard.
 * Lookups return the first entry that covers the requested pair, so AddRepository and
 * SetRepository insert a new entry ahead of any wildcard entry covering it. Copy, Intersect, Union
 * and IsSubsetOf build the permission algebra on those lookups, and ToXml and FromXml round-trip
 * the list with access written as hex.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Permissions;
using System.Globalization;

namespace Obnevio.RepositoryAccess.Common
{
    [Serializable]
    public sealed class ObnevioClientPermission : CodeAccessPermission, IUnrestrictedPermission
    {
        /// <summary>
        /// One grant: a server, a repository, and the access flags allowed for that pair.
        /// </summary>
        class RepositoryPermission
        {
            string server;
            string repository;
            ObnevioRepositoryAccess access;

            public string Repository
            {
                get
                {
                    return this.repository;
                }
                set
                {
                    this.repository = value;
                }
            }

            public string Server
            {
                get
                {
                    return this.server;
                }
                set
                {
                    this.server = value;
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

            /// <summary>
            /// A server of '*' covers every pair whatever the repository. Otherwise the server must
            /// match exactly and the repository must be '*' or equal. Only this entry's fields act
            /// as wildcards, so an entry ('s', 'r') does not cover a request for ('s', '*').
            /// </summary>
            public bool IsSupersetOf(string server, string repository)
            {
                if (this.Server == "*")
                {
                    return true;
                }
                return ((this.Server == server) && ((this.Repository == "*") || (this.Repository == repository)));
            }
        }

        /// <summary>
        /// Kept in order so that more specific entries sit before the wildcard entries covering
        /// them; ignored while unrestricted is true.
        /// </summary>
        List<RepositoryPermission> repositories;
        bool unrestricted;

        public ObnevioClientPermission() : this(PermissionState.None)
        {
        }

        public ObnevioClientPermission(PermissionState state)
        {
            this.repositories = new List<RepositoryPermission>();
            this.unrestricted = state == PermissionState.Unrestricted;
        }

        /// <summary>
        /// An existing entry with the exact pair has the new flags OR-ed in; otherwise a new entry
        /// is inserted. Example: with only ('s', '*') in the list, adding ('s', 'r') stops at index
        /// 0 because the wildcard covers it and inserts there, giving [('s', 'r'), ('s', '*')].
        /// Lookups for 'r' then find the specific entry first.
        /// </summary>
        public void AddRepository(ObnevioRepositoryAccess access, string serverName, string repName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            int index = 0;
            while (index < this.repositories.Count)
            {
                if ((this.repositories[index].Server == serverName) && (this.repositories[index].Repository == repName))
                {
                    this.repositories[index].Access |= access;
                    return;
                }
                if (this.repositories[index].IsSupersetOf(serverName, repName))
                {
                    break;
                }
                index++;
            }
            RepositoryPermission item = new RepositoryPermission();
            item.Server = serverName;
            item.Repository = repName;
            item.Access = access;
            this.repositories.Insert(index, item);
        }

        /// <summary>
        /// Places entries the same way as AddRepository, but an exact match has its flags replaced
        /// rather than combined.
        /// </summary>
        public void SetRepository(ObnevioRepositoryAccess access, string serverName, string repName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            int index = 0;
            while (index < this.repositories.Count)
            {
                if ((this.repositories[index].Server == serverName) && (this.repositories[index].Repository == repName))
                {
                    this.repositories[index].Access = access;
                    return;
                }
                if (this.repositories[index].IsSupersetOf(serverName, repName))
                {
                    break;
                }
                index++;
            }
            RepositoryPermission item = new RepositoryPermission();
            item.Server = serverName;
            item.Repository = repName;
            item.Access = access;
            this.repositories.Insert(index, item);
        }

        public override IPermission Copy()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            ObnevioClientPermission permission = new ObnevioClientPermission();
            // This is an assignment inside the condition. The entry list is copied only when the
            // permission is not unrestricted. The entry objects themselves are cloned for the
            // copy, not shared.
            if (!(permission.unrestricted = this.unrestricted))
            {
                foreach (RepositoryPermission entry in this.repositories)
                {
                    RepositoryPermission clone = new RepositoryPermission();
                    clone.Server = entry.Server;
                    clone.Repository = entry.Repository;
                    clone.Access = entry.Access;
                    permission.repositories.Add(clone);
                }
            }
            return permission;
        }

        public override IPermission Intersect(IPermission target)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (target == null)
            {
                return null;
            }
            ObnevioClientPermission permission = target as ObnevioClientPermission;
            if (permission == null)
            {
                throw new ArgumentException("The target argument is not a ObnevioClientPermission instance.");
            }
            ObnevioClientPermission permission2 = new ObnevioClientPermission();
            if (this.unrestricted && permission.unrestricted)
            {
                permission2.unrestricted = true;
                return permission2;
            }
            if (this.unrestricted)
            {
                return permission.Copy();
            }
            if (permission.unrestricted)
            {
                return this.Copy();
            }
            // Each side's entries are checked against the other side's covering entry, in both
            // directions, and only the common flags are kept. Example: this holds ('s', '*') with
            // access 3 and the target holds ('s', 'r') with access 1. The first pass finds nothing
            // in the target covering ('s', '*'). The second pass finds access 3 for ('s', 'r'),
            // and the result is ('s', 'r') with access 1.
            ObnevioClientPermission[] permissionArray = new ObnevioClientPermission[] { this, permission };
            ObnevioClientPermission[] permissionArray2 = new ObnevioClientPermission[] { permission, this };
            for (int i = 0; i < permissionArray.Length; i++)
            {
                ObnevioClientPermission permission3 = permissionArray[i];
                ObnevioClientPermission permission4 = permissionArray2[i];
                for (int j = 0; j < permission3.repositories.Count; j++)
                {
                    RepositoryPermission permission5 = permission3.repositories[j];
                    ObnevioRepositoryAccess existing = permission5.Access & permission4.GetRepositoryAccess(permission5.Server, permission5.Repository);
                    if (existing != ObnevioRepositoryAccess.None)
                    {
                        bool found = false;
                        // A pair already produced by an earlier step is narrowed further with AND
                        // rather than added a second time.
                        for (int k = 0; k < permission2.repositories.Count; k++)
                        {
                            if ((permission2.repositories[k].Server == permission5.Server) && (permission2.repositories[k].Repository == permission5.Repository))
                            {
                                permission2.repositories[k].Access &= existing;
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            permission2.AddRepository(existing, permission5.Server, permission5.Repository);
                        }
                    }
                }
            }
            return permission2;
        }

        public override IPermission Union(IPermission other)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // A null argument returns this same instance, not a copy.
            if (other == null)
            {
                return this;
            }
            ObnevioClientPermission permission = other as ObnevioClientPermission;
            if (permission == null)
            {
                throw new ArgumentException("The other argument is not a ObnevioClientPermission instance.");
            }
            ObnevioClientPermission permission2 = new ObnevioClientPermission();
            if (this.unrestricted || permission.unrestricted)
            {
                permission2.unrestricted = true;
                return permission2;
            }
            ObnevioClientPermission[] permissionArray = new ObnevioClientPermission[] { this, permission };
            ObnevioClientPermission[] permissionArray2 = new ObnevioClientPermission[] { permission, this };
            for (int i = 0; i < permissionArray.Length; i++)
            {
                ObnevioClientPermission permission3 = permissionArray[i];
                ObnevioClientPermission permission4 = permissionArray2[i];
                for (int j = 0; j < permission3.repositories.Count; j++)
                {
                    RepositoryPermission permission5 = permission3.repositories[j];
                    RepositoryPermission permission6 = permission4.GetRepositoryPermission(permission5.Server, permission5.Repository);
                    // An entry is kept unless the other side's covering entry already includes all
                    // of its flags. The covering entry is added as well, and AddRepository ORs the
                    // flags of repeated pairs. Example: this holds ('s', 'r') with access 1 and
                    // the other holds ('s', '*') with access 2; the result is [('s', 'r') 1, ('s',
                    // '*') 2].
                    if ((permission6 == null) || ((permission6.Access & permission5.Access) != permission5.Access))
                    {
                        permission2.AddRepository(permission5.Access, permission5.Server, permission5.Repository);
                    }
                    if (permission6 != null)
                    {
                        permission2.AddRepository(permission6.Access, permission6.Server, permission6.Repository);
                    }
                }
            }
            return permission2;
        }

        public override bool IsSubsetOf(IPermission target)
        {
            // With a null target, only a restricted permission whose entries all grant None counts
            // as a subset, so an empty list gives true.
            if (target == null)
            {
                if (this.unrestricted)
                {
                    return false;
                }
                for (int k = 0; k < this.repositories.Count; k++)
                {
                    if (this.repositories[k].Access != ObnevioRepositoryAccess.None)
                    {
                        return false;
                    }
                }
                return true;
            }
            ObnevioClientPermission permission = target as ObnevioClientPermission;
            if (permission == null)
            {
                throw new ArgumentException("The target argument is not a ObnevioClientPermission instance.");
            }
            if (permission.unrestricted)
            {
                return true;
            }
            if (this.unrestricted)
            {
                return false;
            }
            // Every flag of each entry must be present in the target's covering entry. A pair with
            // no covering entry counts as None, so any granted flag on it fails.
            for (int i = 0; i < this.repositories.Count; i++)
            {
                ObnevioRepositoryAccess repositoryAccess = permission.GetRepositoryAccess(this.repositories[i].Server, this.repositories[i].Repository);
                if ((this.repositories[i].Access & repositoryAccess) != this.repositories[i].Access)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The Unrestricted attribute is parsed with bool.Parse, so any text other than true or
        /// false throws, and when it is true the entry list is not read. Each child's Access is
        /// parsed as hex to match ToXml. SetRepository lets a later child with the same pair
        /// replace an earlier one.
        /// </summary>
        public override void FromXml(SecurityElement elem)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            string str = elem.Attribute("Unrestricted");
            if (str != null)
            {
                this.unrestricted = bool.Parse(str);
                if (this.unrestricted)
                {
                    return;
                }
            }
            foreach (SecurityElement element in elem.SearchForChildByTag("Repositories").Children)
            {
                string serverName = element.Attribute("Server");
                string repName = element.Attribute("Repository");
                ObnevioRepositoryAccess access = (ObnevioRepositoryAccess) int.Parse(element.Attribute("Access"), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                this.SetRepository(access, serverName, repName);
            }
        }

        public override SecurityElement ToXml()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            SecurityElement element = new SecurityElement("IPermission");
            string str = typeof(ObnevioClientPermission).AssemblyQualifiedName;
            element.AddAttribute("class", str);
            element.AddAttribute("version", "1.0");
            if (this.unrestricted)
            {
                element.AddAttribute("Unrestricted", true.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                SecurityElement element2 = new SecurityElement("Repositories");
                element.AddChild(element2);
                foreach (RepositoryPermission permission in this.repositories)
                {
                    SecurityElement child = new SecurityElement("Repository");
                    child.AddAttribute("Server", permission.Server);
                    child.AddAttribute("Repository", permission.Repository);
                    // Enum.ToString("x") writes the underlying value as hex digits without a
                    // prefix, which is the form FromXml parses back.
                    child.AddAttribute("Access", ((Enum)permission.Access).ToString("x"));
                    element2.AddChild(child);
                }
            }
            return element;
        }

        public bool IsUnrestricted()
        {
            return this.unrestricted;
        }

        /// <summary>
        /// Returns the first entry covering the pair, so list order decides which of several
        /// matching entries applies.
        /// </summary>
        RepositoryPermission GetRepositoryPermission(string serverName, string repName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            for (int i = 0; i < this.repositories.Count; i++)
            {
                if (this.repositories[i].IsSupersetOf(serverName, repName))
                {
                    return this.repositories[i];
                }
            }
            return null;
        }

        /// <summary>
        /// A missing covering entry maps to None, so unknown pairs behave as not granted.
        /// </summary>
        ObnevioRepositoryAccess GetRepositoryAccess(string serverName, string repName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            RepositoryPermission repositoryPermission = this.GetRepositoryPermission(serverName, repName);
            if (repositoryPermission != null)
            {
                return repositoryPermission.Access;
            }
            return ObnevioRepositoryAccess.None;
        }
    }
}
