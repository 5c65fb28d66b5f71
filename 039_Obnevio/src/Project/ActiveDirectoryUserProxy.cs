/*
 * Refers to a directory entry by distinguished name and keeps its display text. It resolves back
 * to the full ActiveDirectoryUser only when GetReal is called. Both constructors read the
 * ActiveDirectory cache, so creating a proxy may trigger the directory load.
 */
using System;
using System.Collections.Generic;

using Obnevio.ComponentModel;

namespace Obnevio.Project
{
    /// <summary>
    /// Lightweight stand-in for an Active Directory user, identified by its distinguished name.
    /// </summary>
    public class ActiveDirectoryUserProxy : IProxy
    {
        private string distinguishedName;
        private string displayName;

        /// <summary>
        /// Points at the first entry of AllUsers in dictionary order. An empty cache makes the list
        /// indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public ActiveDirectoryUserProxy()
        {
            List<ActiveDirectoryUser> users = new List<ActiveDirectoryUser>(ActiveDirectory.AllUsers);
            this.distinguishedName = users[0].DistinguishedName;
            this.displayName = users[0].ToString();
        }

        /// <summary>
        /// Expects the name to be cached; otherwise user is null and the ToString call on it throws
        /// NullReferenceException.
        /// </summary>
        public ActiveDirectoryUserProxy(string distinguishedName)
        {
            this.distinguishedName = distinguishedName;
            ActiveDirectoryUser user;
            ActiveDirectory.TryGetUserByDistinguishedName(distinguishedName, out user);
            this.displayName = user.ToString();
        }

        public bool Equals(ActiveDirectoryUserProxy obj)
        {
            return this.distinguishedName.Equals(obj.distinguishedName);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                throw ER.NewArgumentNullException("obj");
            }

            ActiveDirectoryUserProxy proxy = obj as ActiveDirectoryUserProxy;
            if (proxy != null)
            {
                return this.Equals(proxy);
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return this.distinguishedName.GetHashCode();
        }

        public override string ToString()
        {
            if (this.distinguishedName != null)
            {
                return this.displayName;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Orders by display text, culture-sensitively and case-sensitively. If either side's text
        /// is null, the two compare as equal.
        /// </summary>
        public static int CompareByToString(ActiveDirectoryUserProxy left, ActiveDirectoryUserProxy right)
        {
            if (left == null)
            {
                throw ER.NewArgumentNullException("left");
            }
            if (right == null)
            {
                throw ER.NewArgumentNullException("right");
            }

            if (left.ToString() != null && right.ToString() != null)
            {
                return left.ToString().CompareTo(right.ToString());
            }

            return 0;
        }

        /// <summary>
        /// Looks the name up again on each call, so it returns the current cached entry, or null if
        /// the name is no longer cached.
        /// </summary>
        public IProxied GetReal()
        {
            ActiveDirectoryUser user;
            ActiveDirectory.TryGetUserByDistinguishedName(this.distinguishedName, out user);
            return user;
        }
    }
}
