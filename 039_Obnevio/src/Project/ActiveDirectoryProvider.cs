/*
 * Exposes the cached directory from ActiveDirectory through the IUserProvider interface. Each
 * lookup delegates to the static ActiveDirectory methods and turns a miss into false with a null
 * out value. The only parsing of its own is in TryGetUserFromString, which accepts plain names,
 * "domain\name" and "AD\domain\name". Updates are not supported: SupportsPropertyUpdate reports
 * none and ApplyChanges does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Xml.Schema;
using System.Xml.Serialization;


using Obnevio.ComponentModel;

namespace Obnevio.Project
{
    [Serializable]
    public class ActiveDirectoryProvider : IUserProvider
    {
        /// <summary>
        /// Builds a new list on every access from the ActiveDirectory snapshot, so the first call
        /// may trigger the directory load.
        /// </summary>
        public virtual ICollection<IUser> Users
        {
            get
            {
                List<IUser> users = new List<IUser>();
                foreach (ActiveDirectoryUser user in ActiveDirectory.AllUsers)
                {
                    users.Add(user);
                }
                return users;
            }
        }

        public virtual bool TryGetUserById(Guid userId, out IUser user)
        {
            ActiveDirectoryUser activeDirectoryUser;
            if (ActiveDirectory.TryGetUserByGuid(userId, out activeDirectoryUser))
            {
                user = activeDirectoryUser;
                return true;
            }
            else
            {
                user = null;
                return false;
            }
        }

        public virtual bool TryGetUserByLogOnName(string logOnName, out IUser user)
        {
            ActiveDirectoryUser activeDirectoryUser;
            if (ActiveDirectory.TryGetUserByLogOnName(logOnName, out activeDirectoryUser))
            {
                user = activeDirectoryUser;
                return true;
            }
            else
            {
                user = null;
                return false;
            }
        }

        /// <summary>
        /// Returns at most one user, wrapped in a one-element array, because the underlying lookup
        /// stops at the first display-name match.
        /// </summary>
        public virtual bool TryGetUserByDisplayName(string displayName, out IUser[] user)
        {
            ActiveDirectoryUser activeDirectoryUser;
            if (ActiveDirectory.TryGetUserByDisplayName(displayName, out activeDirectoryUser))
            {
                user = new IUser[] { activeDirectoryUser };
                return true;
            }
            else
            {
                user = null;
                return false;
            }
        }

        public virtual bool TryGetUserByDisplayName(string displayName, out IUser user)
        {
            user = null;
            ActiveDirectoryUser activeDirectoryUser;
            if (ActiveDirectory.TryGetUserByDisplayName(displayName, out activeDirectoryUser))
            {
                user = activeDirectoryUser;
                return true;
            }
            return false;
        }

        public string Name
        {
            get
            {
                return Properties.Resources.ActiveDirectoryDisplayName;
            }
        }

        public string Prefix
        {
            get
            {
                return "AD";
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Tries display name, log-on name and GUID text, in that order, on the name with any
        /// domain parts removed. If that differs from the input, the full input is then tried as a
        /// display name and as a log-on name. Null or empty input returns false.
        /// </summary>
        public virtual bool TryGetUserFromString(string data, out IUser user)
        {
            user = null;
            if (String.IsNullOrEmpty(data))
            {
                return false;
            }

            ActiveDirectoryUser activeDirectoryUser;
            string original = data;

            //IUserProvider should only receive user name in the form of 'prefix\name', where prefix is 'AD'
            
            //trim unnecessary backslashes at the end of the string and count the number of remaining backslashes 
            //validate that this does not have more than one inner backslash
            int count = 0;
            int ind = 0;
            while(ind != -1)
            {
                ind = data.IndexOf('\\', ind + 1);
                if (ind != -1)
                {
                    count++;
                }
            }

            // More than two backslashes cannot be prefix, domain and name, so the input is
            // rejected.
            if (count > 2)
            {
                return false;
            }

            //silently drop domain/user from the name if its the fully formed
            if(count == 2)
            {
                //prefix\domain\user
                //first component must be "AD"
                //second component must match current user domain
                string[] parts = data.Split('\\'); ;

                if (parts[0] != this.Prefix || parts[1] != ActiveDirectory.UserDomainName)
                {
                    return false;
                }

                //set data to username to proceed with the rest of method
                data = parts[2];
            }
            //the name is partially formed with a domain
            else if(count == 1)
            {
                //form: domain\user

                //confirm the domain matches the current user domain. If it doesn't return 
                string[] parts = data.Split('\\');

                // A domain that differs, even only in letter case, fails the whole lookup rather
                // than falling through to the name checks.
                if (parts[0] != ActiveDirectory.UserDomainName)
                {
                    return false;
                }

                data = parts[1];
            }

            if (ActiveDirectory.TryGetUserByDisplayName(data, out activeDirectoryUser))
            {
                user = activeDirectoryUser;
                return true;
            }

            if (ActiveDirectory.TryGetUserByLogOnName(data, out activeDirectoryUser))
            {
                user = activeDirectoryUser;
                return true;
            }

            Guid guid;
            // A name that parses as a GUID is looked up by objectGUID, but only after the display
            // and log-on name lookups have failed.
            if (GuidConverter.TryParseGuid(data, out guid))
            {
                if (ActiveDirectory.TryGetUserByGuid(guid, out activeDirectoryUser))
                {
                    user = activeDirectoryUser;
                    return true;
                }
            }

            // Reached only when a domain part was removed. The full text is then tried as a
            // display or log-on name, since such a name can itself contain backslashes.
            if (original != data)
            {
                if (ActiveDirectory.TryGetUserByDisplayName(original, out activeDirectoryUser))
                {
                    user = activeDirectoryUser;
                    return true;
                }

                if (ActiveDirectory.TryGetUserByLogOnName(original, out activeDirectoryUser))
                {
                    user = activeDirectoryUser;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Drops the shared static cache, so it affects every provider instance and every
        /// ActiveDirectory caller, not only this one.
        /// </summary>
        public void Clear()
        {
            ActiveDirectory.ClearUserInfoCache();
        }

        public string QualifiedName
        {
            get
            {
                // Formats as the prefix, a backslash and the resource display name, that is "AD\"
                // followed by the localized name.
                return String.Format("{0}\\{1}", this.Prefix, this.Name);
            }
        }

        public UserPropertyChanges SupportsPropertyUpdate
        {
            get
            {
                return UserPropertyChanges.None;
            }
        }

        public void ApplyChanges(Guid userId, Dictionary<UserPropertyChanges, string> changes)
        {
            // no-op
        }
    }

}
