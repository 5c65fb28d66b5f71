using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using MileVia.Security.Principal;


using Obnevio.RepositoryAccess;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Provides methods to manage volumes in a repository.
    /// </summary>
    /// <remarks>
    /// <p>A volume can be viewed as an inventory of objects. All objects (including folders, entries, and pages)
    /// residing in a Obnevio repository are members of a volume. A user within a specific volume can
    /// browse, search, and retrieve content of the objects based on the user's assigned properties and ACL.
    /// Volumes also maintain object catalog and full-text indexes for supporting rapid browsing, searching, and retrieving.</p>
    /// <p>Each repository can have multiple volumes with each having volume-specific limitations and
    /// characteristics, such as allowing write-access or forcing images to write to a specific file storage location.</p>
    /// </remarks>
    /// <example>
    /// The following example illustrates the use of the Volume methods.
    /// 
    /// <code source = "..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="All" language="c#" />
    /// </example>
    public static class Volume
    {
        /// <summary>
        /// Creates a new volume using the data in the volume info object supplied.
        /// </summary>
        /// <param name="info">The volume info object holding the data to use when creating the volume.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>An up to date copy of the passed in <see cref="VolumeInfo"/> object, which can be used to assert successful creation of the volume</returns>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="info"/> and <paramref name="session"/> cannot be null.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume could not be created in the repository.</exception>
        /// <exception cref="ConstraintViolationException">The volume info object lacks sufficient data to create the volume.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to create the volume.</exception>
        /// <example> The following example illustrates creating a default volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Create Volume" language="c#" />
        /// </example>
        public static VolumeInfo Create(VolumeInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The save works on a copy, so the caller's VolumeInfo is never modified. Only the
            // returned object holds the session and any ID the server assigns.
            VolumeInfo newInfo = new VolumeInfo(info);
            // The session has to be attached before Save, because the copy is what talks to the
            // server.
            newInfo.mySession = session;
            newInfo.Save();
            return newInfo;
        }

        /// <summary>
        /// Loads volume information from the passed in <see cref="VolumeInfo"/> object and applies the 
        /// changes to the volume with the specified volume ID.
        /// </summary>
        /// <param name="volumeId">The ID of the volume to update.</param>
        /// <param name="info">The data to set the volume to.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to modify properties of the volume.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume could not be updated in the repository.</exception>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="info"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The parameter <paramref name="volumeId"/> must be greater than 0.</exception>
        /// <exception cref="ConstraintViolationException">The data contains invalid characters or the length is too long.</exception>
        /// <example> The following example illustrates updating a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Update Volume" language="c#" />
        /// </example>
        public static void Update(int volumeId, VolumeInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Both false arguments mean a modify, not a create, and a synchronous save. The
            // LongOperation result is therefore always null and is ignored.
            SaveToServer(info, GetUri(volumeId), false, false, session);
        }

        /// <summary>
        /// Loads volume information from the passed in <see cref="VolumeInfo"/> object and applies the 
        /// changes to the volume with the specified volume name.
        /// </summary>
        /// <param name="volumeName">The name of the volume to update.</param>
        /// <param name="info">The data to set the volume to.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to modify properties of the volume.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume could not be updated in the repository.</exception>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="info"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">The parameter <paramref name="volumeName"/> cannot be null or empty.</exception>
        /// <exception cref="ConstraintViolationException">The data contains invalid characters or the length is too long.</exception>
        /// <example> The following example illustrates updating a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Update Volume" language="c#" />
        /// </example>
        public static void Update(string volumeName, VolumeInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(volumeName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "volumeName");
            }
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // This is the same modify-only, synchronous save as the ID overload, addressed by name
            // instead of ID.
            SaveToServer(info, GetUri(volumeName), false, false, session);
        }

        /// <summary>
        /// Unattaches the volume with the specified volume ID from the repository, while leaving the volume intact.
        /// </summary>
        /// <param name="volumeId">The ID of the volume to unattach from the repository.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to unattach the volume.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume could not be deleted from the repository.</exception>
        /// <example> The following example illustrates deleting a volume from the repository while leaving the volume intact.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Delete Volume Deprecated" language="c#" />
        /// </example>
        /// <remarks>
        /// This method is deprecated, please use the other overload of this method.
        /// </remarks>
        public static void Delete(int volumeId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The deprecated overloads always pass None and no asynchronous flag. Data files are
            // therefore never deleted, and no LongOperation is produced.
            DeleteFromServer(GetUri(volumeId), VolumeDeleteOptions.None, false, session);
        }

        /// <summary>
        /// Unattaches the volume with the specified volume name from the repository, while leaving the volume intact.
        /// </summary>
        /// <param name="volumeName">The name of the volume to unattach from the repository.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to unattach the volume.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="volumeName"/> cannot be <see langword="null"/> or empty.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume could not be deleted from the repository.</exception>
        /// <example> The following example illustrates deleting a volume from the repository while leaving the volume intact.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Delete Volume Deprecated" language="c#" />
        /// </example>
        /// <remarks>
        /// This method is deprecated, please use the other overload of this method.
        /// </remarks>
        public static void Delete(string volumeName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(volumeName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "volumeName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Like the ID overload, this sends DeleteFiles as "F" and runs synchronously, and the
            // null result is dropped.
            DeleteFromServer(GetUri(volumeName), VolumeDeleteOptions.None, false, session);
        }

        /// <summary>
        /// Unattaches the volume with the specified volume ID from the repository.
        /// </summary>
        /// <param name="volumeId">The ID of the volume to unattach from the repository.</param>
        /// <param name="options">Options for unattaching the volume from the repository.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="LongOperation"/> which tracks the deletion of the volume.
        /// If the options do not include the BackgroundDelete option, this method returns null.</returns>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to delete the volume.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume could not be deleted from the repository.</exception>
        /// <example> The following example illustrates deleting a volume from the repository while leaving the volume intact.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Delete Volume For Version 9 onwards" language="c#" />
        /// </example>
        public static LongOperation Delete(int volumeId, VolumeDeleteOptions options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Background deletion is signalled to the server only through the long-operation
            // header, so the async flag is derived from the BackgroundDelete bit. Without that bit
            // the method returns null.
            bool async = (options & VolumeDeleteOptions.BackgroundDelete) != 0;
            return DeleteFromServer(GetUri(volumeId), options, async, session);
        }

        /// <summary>
        /// Unattaches the volume with the specified volume name from the repository.
        /// </summary>
        /// <param name="volumeName">The name of the volume to unattach from the repository.</param>
        /// <param name="options">Options for unattaching the volume from the repository.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="LongOperation"/> which tracks the deletion of the volume.
        /// If the options do not include the BackgroundDelete option, this method returns null.</returns>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to delete the volume.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="volumeName"/> cannot be <see langword="null"/> or empty.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume could not be deleted from the repository.</exception>
        /// <example> The following example illustrates deleting a volume from the repository while leaving the volume intact.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Delete Volume For Version 9 onwards" language="c#" />
        /// </example>
        public static LongOperation Delete(string volumeName, VolumeDeleteOptions options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(volumeName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "volumeName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Same derivation as the ID overload. Only BackgroundDelete makes the call
            // asynchronous and lets it return a LongOperation.
            bool async = (options & VolumeDeleteOptions.BackgroundDelete) != 0;
            return DeleteFromServer(GetUri(volumeName), options, async, session);
        }

        /// <summary>
        /// Retrieves a new instance of <see cref="VolumeInfo"/> for the volume with the specified ID.
        /// </summary>
        /// <param name="volumeId">The ID of the volume whose information is to be gotten.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeInfo"/> object with all the information of the volume.</returns>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to view the volume.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume with the specified ID does not exist in the repository.</exception>
        /// <example> The following example illustrates getting information about a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Volume Info" language="c#" />
        /// </example>
        public static VolumeInfo GetInfo(int volumeId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            VolumeInfo info = new VolumeInfo(volumeId, session);
            // The VolumeInfo starts holding only the ID and session. Refresh then loads the rest
            // from the server, and a missing volume surfaces as an exception here rather than as
            // an empty object.
            info.Refresh(false);
            return info;
        }

        /// <summary>
        /// Retrieves a new instance of <see cref="VolumeInfo"/> for the volume with the specified name.
        /// </summary>
        /// <param name="volumeName">The name of the volume whose information is to be gotten.</param>
        /// <param name="session">An authenticated session with a repository.</param> 
        /// <returns>A <see cref="VolumeInfo"/> object with all the information of the volume.</returns>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to view the volume.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="volumeName"/> cannot be <see langword="null"/> or empty.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume with the specified name does not exist in the repository.</exception>
        /// <example> The following example illustrates getting information about a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Volume Info" language="c#" />
        /// </example>
        public static VolumeInfo GetInfo(string volumeName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(volumeName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "volumeName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            VolumeInfo info = new VolumeInfo(volumeName, session);
            // Refresh loads the volume by name, so an unknown name fails here.
            info.Refresh(false);
            return info;
        }

        /// <summary>
        /// Gets the access control list on the volume with the specified volume ID.
        /// </summary>
        /// <param name="volumeId">The ID of the volume.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeSecurity"/> instance containing the access control list on the volume.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the appropriate permission to get the ACL.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume with the specified ID does not exist in the repository.</exception>
        /// <example> The following example illustrates getting the ACL on a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Volume Acl By Id" language="c#" />
        /// </example>
        public static VolumeSecurity GetAccessControl(int volumeId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            VolumeSecurity security = new VolumeSecurity();
            // Specific volumes read the Common rights section, whereas the default-volume ACL
            // below reads the Access section.
            ObnevioObjectSecurity.GetSecurityFromServer(security, GetUri(volumeId), LFRightsSections.Common, session);
            return security;
        }

        /// <summary>
        /// Gets the access control list on the volume with the specified name.
        /// </summary>
        /// <param name="volumeName">The name of the volume.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeSecurity"/> instance containing the access control list on the volume.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="volumeName"/> cannot be <see langword="null"/> or empty.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the appropriate permission to get the ACL.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume with the specified name does not exist in the repository.</exception>
        /// <example> The following example illustrates getting the ACL on a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Volume Acl By Name" language="c#" />
        /// </example>
        public static VolumeSecurity GetAccessControl(string volumeName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(volumeName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "volumeName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            VolumeSecurity security = new VolumeSecurity();
            ObnevioObjectSecurity.GetSecurityFromServer(security, GetUri(volumeName), LFRightsSections.Common, session);
            return security;
        }

        /// <summary>
        /// Gets the default volume access control list.
        /// </summary>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeSecurity"/> instance holding the default volume access control list.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the necessary rights to read the default volume security.</exception>
        /// <example> The following example illustrates getting the default ACL of a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Default Volume Access Control" language="c#" />
        /// </example>
        public static VolumeSecurity GetDefaultAccessControl(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            VolumeSecurity security = new VolumeSecurity();
            // GetUri(0) addresses the default volume, and the Access section is what holds its
            // default ACL.
            ObnevioObjectSecurity.GetSecurityFromServer(security, GetUri(0), LFRightsSections.Access, session);
            return security;
        }

        /// <summary>
        /// Sets the default volume ACL to the parameter specified.
        /// </summary>
        /// <param name="volSecurity">The <see cref="VolumeSecurity"/> instance the new default is based on.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <exception cref="ArgumentNullException">The parameter <paramref name="volSecurity"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to set the default ACL.</exception>
        /// <exception cref="ObnevioRepositoryException">The new default ACL could not be set.</exception>
        /// <example> The following example illustrates setting the default ACL on a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Set Default Volume Access Control" language="c#" />
        /// </example>
        public static void SetDefaultAccessControl(VolumeSecurity volSecurity, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volSecurity == null)
            {
                throw new ArgumentNullException("volSecurity");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Writing to GetUri(0) replaces the default ACL that new volumes start from, not the
            // ACL of any single volume.
            ObnevioObjectSecurity.SaveSecurityToServer(volSecurity, GetUri(0), session);
        }

        /// <summary>
        /// Gets the default rights of the current session on the default volume.
        /// </summary>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeRights"/> enumeration indicating the current default rights of the user of 
        /// the current session on the default volume.</returns>
        /// <exception cref="ArgumentNullException">The parameter <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to get the current default rights.</exception>
        /// <example> The following example illustrates getting the current default rights on the default volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Default Volume Rights" language="c#" />
        /// </example>
        public static VolumeRights GetDefaultEffectiveRights(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            VolumeSecurity security = new VolumeSecurity();
            // Only the current user's rights section is requested, so just EffectiveRights is
            // meaningful on the returned object.
            ObnevioObjectSecurity.GetSecurityFromServer(security, GetUri(0), LFRightsSections.CurrentUserRights, session);
            return security.EffectiveRights;
        }

        /// <summary>
        /// Gets the default rights of the specified principal on the default volume.
        /// </summary>
        /// <param name="lfAcct">The principal for which to get default viewable rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeRights"/> flag indicating the current default rights on the default volume.</returns>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="session"/> and <paramref name="lfAcct"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the current default rights of a user on the default volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Default Volume Acl Display Rights By AccountRef" language="c#" />
        /// </example>
        public static VolumeRights GetDefaultAclDisplayRights(AccountReference lfAcct, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (lfAcct == null)
            {
                throw new ArgumentNullException("lfAcct");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The true argument asks for the rights shown in the ACL viewer, evaluated against the
            // default volume.
            return (VolumeRights)ObnevioObjectSecurity.GetOtherTrusteeRights(new VolumeSecurity(), GetUri(0), lfAcct, true, session);
        }

        /// <summary>
        /// Gets the default rights of the specified principal on the default volume.
        /// </summary>
        /// <param name="lfAccts">Collection of users for which to get current default rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="Dictionary{AccountReference, Int32}"/> indicating the list of current default rights on the default volume for the collection of users.</returns>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="session"/> and <paramref name="lfAccts"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">The parameter <paramref name="lfAccts"/> cannot be empty.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the current default rights for a collection of users on the default volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Batch Get Default Volume Acl Display Rights By AccountRefs" language="c#" />
        /// </example>
        public static Dictionary<AccountReference, int> BatchGetDefaultAclDisplayRights(IEnumerable<AccountReference> lfAccts, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (lfAccts == null)
            {
                throw new ArgumentNullException("lfAccts");
            }
            // The emptiness check enumerates the sequence once here, and the batch call enumerates
            // it again. A sequence that can only be read once would arrive empty at the server
            // call.
            if (lfAccts.Count() == 0)
            {
                throw new ArgumentNullException("lfAccts");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            VolumeSecurity volSecurity = new VolumeSecurity();
            // The batch call expects a list of volume IDs, and the default volume is represented
            // by the single ID 0. That matches GetUri(0) and is the key looked up in the result
            // below.
            List<int> volIds = new List<int>();
            volIds.Add(0);
            Dictionary<int, Dictionary<AccountReference, int>> outerResult = ObnevioObjectSecurity.BatchGetOtherTrusteeRights(volSecurity,
                GetUri(0), volIds, lfAccts, true, session);
            // This returns null rather than throwing when the server gives no result or a result
            // that does not hold exactly one volume entry. Callers must be ready for a null
            // dictionary.
            if (outerResult == null)
            {
                return null;
            }
            if (outerResult.Count != 1)
            {
                return null;
            }
            else
            {
                // The single entry is read by key 0, the same ID that was placed in volIds above.
                // If that ID changes, this lookup has to change with it.
                return outerResult[0];
            }
        }

        /// <summary>
        /// Gets the default rights of the specified principal on the default volume.
        /// </summary>
        /// <param name="sids">Collection of users identified by their Security Identifiers for which to get current default rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="Dictionary{LFSecurityIdentifier, Int32}"/> indicating the list of current default rights on the default volume for the collection of users.</returns>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="session"/> and <paramref name="sids"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">The parameter <paramref name="sids"/> cannot be empty.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the current default rights for a collection of users on the default volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Batch Get Default Volume Acl Display Rights By LFIdentityRefs" language="c#" />
        /// </example>
        public static Dictionary<LFSecurityIdentifier, int> BatchGetDefaultAclDisplayRights(IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sids == null)
            {
                throw new ArgumentNullException("sids");
            }
            if (sids.Count() == 0)
            {
                throw new ArgumentNullException("sids");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            VolumeSecurity volSecurity = new VolumeSecurity();
            // The default volume is requested as volume ID 0, and that same key is read from the
            // result below.
            List<int> volIds = new List<int>();
            volIds.Add(0);
            Dictionary<int, Dictionary<LFSecurityIdentifier, int>> outerResult = ObnevioObjectSecurity.BatchGetOtherTrusteeRights(volSecurity, GetUri(0),
                volIds, sids, true, session);
            // A null result, or any result count other than one, gives null to the caller instead
            // of an exception.
            if (outerResult == null)
            {
                return null;
            }
            if (outerResult.Count != 1)
            {
                return null;
            }
            else
            {
                // This reads the entry under key 0, matching the single ID sent in volIds.
                return outerResult[0];
            }
        }

        /// <summary>
        /// Gets the default rights of the specified principal on the default volume.
        /// </summary>
        /// <param name="sids">Collection of users identified by their Security Identifiers for which to get current default rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="Dictionary{SecurityIdentifier, Int32}"/> indicating the list of current default rights on the default volume for the collection of users.</returns>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="session"/> and <paramref name="sids"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">The parameter <paramref name="sids"/> cannot be empty.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the current default rights for a collection of users on the default volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Batch Get Default Volume Acl Display Rights By SecurityIdentifiers" language="c#" />
        /// </example>
        public static Dictionary<SecurityIdentifier, int> BatchGetDefaultAclDisplayRights(IEnumerable<SecurityIdentifier> sids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sids == null)
            {
                throw new ArgumentNullException("sids");
            }
            if (sids.Count() == 0)
            {
                throw new ArgumentNullException("sids");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            VolumeSecurity volSecurity = new VolumeSecurity();
            // The default volume is requested as volume ID 0, and that same key is read from the
            // result below.
            List<int> volIds = new List<int>();
            volIds.Add(0);
            Dictionary<int, Dictionary<SecurityIdentifier, int>> outerResult = ObnevioObjectSecurity.BatchGetOtherTrusteeRights(volSecurity, GetUri(0),
                volIds, sids, true, session);
            // A null result, or any result count other than one, gives null to the caller instead
            // of an exception.
            if (outerResult == null)
            {
                return null;
            }
            if (outerResult.Count != 1)
            {
                return null;
            }
            else
            {
                // This reads the entry under key 0, matching the single ID sent in volIds.
                return outerResult[0];
            }
        }

        /// <summary>
        /// Gets the default rights of the specified principal on the default volume.
        /// </summary>
        /// <param name="ident">The <c>LFIdentityReference</c> specifying the principal for which to get default viewable rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeRights"/> flag indicating the current default rights on the default volume.</returns>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="session"/> and <paramref name="ident"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the current default rights of a user on the default volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Default Volume Acl Display Rights By LFIdentityReference" language="c#" />
        /// </example>
        public static VolumeRights GetDefaultAclDisplayRights(LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The identity is translated to a security identifier and wrapped in an
            // AccountReference, then checked by the account overload. Translation happens before
            // any server call.
            return GetDefaultAclDisplayRights(new AccountReference((LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier)), session), session);
        }

        /// <summary>
        /// Gets the default rights of the specified principal on the default volume.
        /// </summary>
        /// <param name="ident">The <c>IdentityReference</c> specifying the principal for which to get default viewable rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeRights"/> flag indicating the current default rights on the default volume.</returns>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="session"/> and <paramref name="ident"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the current default rights of a user on the default volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Default Volume Acl Display Rights By IdentityReference" language="c#" />
        /// </example>
        public static VolumeRights GetDefaultAclDisplayRights(IdentityReference ident, ISession session)
        {
            // There are no checks here. A null ident goes to the conversion first, and the
            // LFIdentityReference overload then performs the null checks.
            return GetDefaultAclDisplayRights(LFIdentityReference.ConvertToLFIdentityReference(ident), session);
        }

        /// <summary>
        /// Sets the access control list on the volume with the specified volume ID to be the security contained in the specified access permissions security object.
        /// </summary>
        /// <param name="volumeId">The ID of the volume whose access control list is to be modified.</param>
        /// <param name="volumeSecurity">The new access control list for the volume.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <exception cref="ArgumentException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="volumeSecurity"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the appropriate rights to set the ACL.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume with the specified volume ID could not be found, or the new ACL could not be set.</exception>
        /// <example> The following example illustrates setting the ACL on a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Set Volume Access Control By Id" language="c#" />
        /// </example>
        public static void SetAccessControl(int volumeId, VolumeSecurity volumeSecurity, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }
            if (volumeSecurity == null)
            {
                throw new ArgumentNullException("volumeSecurity");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            ObnevioObjectSecurity.SaveSecurityToServer(volumeSecurity, GetUri(volumeId), session);
        }

        /// <summary>
        /// Sets the access control list on the volume with the specified volume name to be the security contained in the specified access permissions security object.
        /// </summary>
        /// <param name="volumeName">The name of the volume whose access control list is to be modified.</param>
        /// <param name="volumeSecurity">The new access control list for the volume.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <exception cref="ArgumentException"><paramref name="volumeName"/> cannot be <see langword="null"/> or empty.</exception>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="volumeSecurity"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the appropriate rights to set the ACL.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume with the specified volume name could not be found, or the new ACL could not be set.</exception>
        /// <example> The following example illustrates setting the ACL on a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Set Volume Access Control By Name" language="c#" />
        /// </example>
        public static void SetAccessControl(string volumeName, VolumeSecurity volumeSecurity, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(volumeName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "volumeName");
            }
            if (volumeSecurity == null)
            {
                throw new ArgumentNullException("volumeSecurity");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            ObnevioObjectSecurity.SaveSecurityToServer(volumeSecurity, GetUri(volumeName), session);
        }

        /// <summary>
        /// Gets the rights of the current session on the volume with the specified volume ID.
        /// </summary>
        /// <param name="volumeId">The ID of the volume whose access is to be checked.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeRights"/> enumeration indicating the rights of the user of the current session on the specified volume.</returns>
        /// <exception cref="ArgumentNullException">The parameter <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to get the rights of the current session.</exception>
        /// <example> The following example illustrates getting the rights of a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Volume Effective Rights By Id" language="c#" />
        /// </example>
        public static VolumeRights GetEffectiveRights(int volumeId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            VolumeSecurity security = new VolumeSecurity();
            ObnevioObjectSecurity.GetSecurityFromServer(security, GetUri(volumeId), LFRightsSections.CurrentUserRights, session);
            return security.EffectiveRights;
        }

        /// <summary>
        /// Gets the rights of the current session on the volume with the specified volume name.
        /// </summary>
        /// <param name="volumeName">The name of the volume whose access is to be checked.</param>
        /// <param name="session">An authenticated session with a repository.</param> 
        /// <returns>A <see cref="VolumeRights"/> enumeration indicating the rights of the user of the current session on the specified volume.</returns>
        /// <exception cref="ArgumentNullException">The parameter <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="volumeName"/> cannot be <see langword="null"/> or empty.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to get the rights of the current session.</exception>
        /// <example> The following example illustrates getting the rights of a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Volume Effective Rights By Name" language="c#" />
        /// </example>
        public static VolumeRights GetEffectiveRights(string volumeName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(volumeName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "volumeName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            VolumeSecurity security = new VolumeSecurity();
            ObnevioObjectSecurity.GetSecurityFromServer(security, GetUri(volumeName), LFRightsSections.CurrentUserRights, session);
            return security.EffectiveRights;
        }

        /// <summary>
        /// Gets the <see cref="VolumeRights"/> of the principal specified by the <see cref="AccountReference"/> on the volume with the specified ID.
        /// </summary>
        /// <param name="volumeId">The ID of the volume whose rights are to check.</param>
        /// <param name="lfAcct">The account reference specifying the principal for which to get the current effective rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeRights"/> enumeration indicating the current effective rights for the principal specified by <paramref name="lfAcct"/> on the volume with the specified ID</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="lfAcct"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the rights of a user on a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Volume Effective Rights By Id And AccountRef" language="c#" />
        /// </example>
        public static VolumeRights GetEffectiveRights(int volumeId, AccountReference lfAcct, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }
            if (lfAcct == null)
            {
                throw new ArgumentNullException("lfAcct");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The false argument requests effective rights. The ACL display overloads pass true to
            // the same call.
            return (VolumeRights)ObnevioObjectSecurity.GetOtherTrusteeRights(new VolumeSecurity(), GetUri(volumeId), lfAcct, false, session);
        }

        /// <summary>
        /// Gets the <see cref="VolumeRights"/> of the principal specified by the <see cref="AccountReference"/> on the volume with the specified ID.
        /// </summary>
        /// <param name="volumeIds">The IDs of the volumes whose rights are to check.</param>
        /// <param name="lfAccts">The collection of account references specifying the principals for which to get the current effective rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A list of <see cref="Dictionary{Int32, Dictionary}"/> enumeration indicating the current effective rights for the volumes identified by <paramref name="volumeIds"/> and the
        /// principal collection <paramref name="lfAccts"/></returns>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="volumeIds"/>, <paramref name="lfAccts"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">The parameters <paramref name="volumeIds"/> and <paramref name="lfAccts"/> cannot be empty.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the rights of a user on a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Batch Get Volume Effective Rights By Ids And AccountRefs" language="c#" />
        /// </example>
        public static Dictionary<int, Dictionary<AccountReference, int>> BatchGetEffectiveRights(IEnumerable<int> volumeIds,
            IEnumerable<AccountReference> lfAccts, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeIds == null)
            {
                throw new ArgumentNullException("volumeIds");
            }
            if (volumeIds.Count() == 0)
            {
                throw new ArgumentNullException("volumeIds");
            }
            if (lfAccts == null)
            {
                throw new ArgumentNullException("lfAccts");
            }
            if (lfAccts.Count() == 0)
            {
                throw new ArgumentNullException("lfAccts");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // With exactly one volume ID, the request targets that volume's own URL. With several,
            // it targets the collection URL. In both cases the full ID list is still passed along,
            // so the result stays keyed by volume ID. For example, {7} uses /+LF/vol?id=7, and {7,
            // 9} uses /+LF/vol.
            return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(new VolumeSecurity(), (volumeIds.Count() == 1) ? GetUri(volumeIds.First()) : GetUri(),
                volumeIds, lfAccts, false, session);
        }

        /// <summary>
        /// Gets the <see cref="VolumeRights"/> of the principal specified by the <see cref="AccountReference"/> on the volume with the specified ID.
        /// </summary>
        /// <param name="volumeIds">The IDs of the volumes whose rights are to check.</param>
        /// <param name="sids">The collection of Security Identifiers specifying the principals for which to get the current effective rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="Dictionary{Int32, Dictionary}"/> enumeration indicating the current effective rights for the volumes identified by <paramref name="volumeIds"/> and the
        /// principal collection <paramref name="sids"/></returns>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="volumeIds"/>, <paramref name="sids"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">The parameters <paramref name="volumeIds"/> and <paramref name="sids"/> cannot be empty.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the rights of a user on a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Batch Get Volume Effective Rights By Ids And LFIdentityRefs" language="c#" />
        /// </example>
        public static Dictionary<int, Dictionary<LFSecurityIdentifier, int>> BatchGetEffectiveRights(IEnumerable<int> volumeIds, 
            IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeIds == null)
            {
                throw new ArgumentNullException("volumeIds");
            }
            if (volumeIds.Count() == 0)
            {
                throw new ArgumentNullException("volumeIds");
            }
            if (sids == null)
            {
                throw new ArgumentNullException("sids");
            }
            if (sids.Count() == 0)
            {
                throw new ArgumentNullException("sids");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Same addressing rule as the account-reference overload. A single ID goes to that
            // volume's URL, several go to the collection URL, and the last argument (false)
            // selects effective rights rather than ACL display rights.
            return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(new VolumeSecurity(), (volumeIds.Count() == 1) ? GetUri(volumeIds.First()) : GetUri(),
                volumeIds, sids, false, session);
        }

        /// <summary>
        /// Gets the <see cref="VolumeRights"/> of the principal specified by the <see cref="AccountReference"/> on the volume with the specified ID.
        /// </summary>
        /// <param name="volumeIds">The IDs of the volumes whose rights are to check.</param>
        /// <param name="sids">The collection of Security Identifiers specifying the principals for which to get the current effective rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="Dictionary{Int32, Dictionary}"/> enumeration indicating the current effective rights for the volumes identified by <paramref name="volumeIds"/> and the
        /// principal collection <paramref name="sids"/></returns>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="volumeIds"/>, <paramref name="sids"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">The parameters <paramref name="volumeIds"/> and <paramref name="sids"/> cannot be empty.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the rights of a user on a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Batch Get Volume Effective Rights By Ids And SecurityIdentifiers" language="c#" />
        /// </example>
        public static Dictionary<int, Dictionary<SecurityIdentifier, int>> BatchGetEffectiveRights(IEnumerable<int> volumeIds,
            IEnumerable<SecurityIdentifier> sids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeIds == null)
            {
                throw new ArgumentNullException("volumeIds");
            }
            if (volumeIds.Count() == 0)
            {
                throw new ArgumentNullException("volumeIds");
            }
            if (sids == null)
            {
                throw new ArgumentNullException("sids");
            }
            if (sids.Count() == 0)
            {
                throw new ArgumentNullException("sids");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Same single-versus-many addressing as the other batch overloads. Here false selects
            // effective rights.
            return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(new VolumeSecurity(), (volumeIds.Count() == 1) ? GetUri(volumeIds.First()) : GetUri(),
                volumeIds, sids, false, session);
        }

        /// <summary>
        /// Gets the <see cref="VolumeRights"/> of the principal specified by the passed in <c>LFIdentityReference</c> on the volume with the specified ID.
        /// </summary>
        /// <param name="volumeId">The ID of the volume whose effective rights are to be checked.</param>
        /// <param name="ident">The <c>LFIdentityReference</c> specifying the principal for which to get the current effective rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeRights"/> enumeration indicating the current effective rights for the principal specified by <paramref name="ident"/> on the volume with the specified ID</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="ident"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the rights of a user on a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Volume Effective Rights By Id And LFIdentityRef" language="c#" />
        /// </example>
        public static VolumeRights GetEffectiveRights(int volumeId, LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The identity is translated to a security identifier first, so identity types the
            // translation cannot handle fail before any request is sent.
            LFSecurityIdentifier sid = (LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier));
            return GetEffectiveRights(volumeId, new AccountReference(sid, session), session);
        }

        /// <summary>
        /// Gets the <see cref="VolumeRights"/> of the principal specified by the passed in <c>AccountReference</c> on the volume with the specified name.
        /// </summary>
        /// <param name="volumeName">The name of the volume whose effective rights are to be checked.</param>
        /// <param name="lfAcct">The account reference specifying the principal for which to get the current effective rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeRights"/> enumeration indicating the current effective rights for the principal 
        /// specified by <paramref name="lfAcct"/> on the volume with the specified name.</returns>
        /// <exception cref="ArgumentException"><paramref name="volumeName"/> cannot be <see langword="null"/> or empty.</exception>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="lfAcct"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the rights of a user on a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Volume Effective Rights By Name And AccountRef" language="c#" />
        /// </example>
        public static VolumeRights GetEffectiveRights(string volumeName, AccountReference lfAcct, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(volumeName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "volumeName");
            }
            if (lfAcct == null)
            {
                throw new ArgumentNullException("lfAcct");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The false argument selects effective rights for the named volume.
            return (VolumeRights)ObnevioObjectSecurity.GetOtherTrusteeRights(new VolumeSecurity(), GetUri(volumeName), lfAcct, false, session);
        }

        /// <summary>
        /// Gets the <see cref="VolumeRights"/> of the principal specified by the passed in <c>LFIdentityReference</c> on the volume with the specified name.
        /// </summary>
        /// <param name="volumeName">The name of the volume whose effective rights are to be checked.</param>
        /// <param name="ident">The <c>LFIdentityReference</c> specifying the principal for which to get the current effective rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeRights"/> enumeration indicating the current effective rights for the principal 
        /// specified by <paramref name="ident"/> on the volume with the specified name.</returns>
        /// <exception cref="ArgumentException"><paramref name="volumeName"/> cannot be <see langword="null"/> or empty.</exception>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="ident"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the rights of a user on a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Volume Effective Rights By Name And LFIdentityRef" language="c#" />
        /// </example>
        public static VolumeRights GetEffectiveRights(string volumeName, LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(volumeName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "volumeName");
            }
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            LFSecurityIdentifier sid = (LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier));
            return GetEffectiveRights(volumeName, new AccountReference(sid, session), session);
        }

        /// <summary>
        /// Gets the <see cref="VolumeRights"/> of the principal specified by the passed in <c>AccountReference</c> that will be displayed in the ACL viewer for the volume with the specified ID.
        /// </summary>
        /// <param name="volumeId">The ID of the volume whose rights are to check.</param>
        /// <param name="lfAcct">The account reference specifying the principal for which to get the rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeRights"/> enumeration indicating the rights for the principal 
        /// specified by <paramref name="lfAcct"/> that will be displayed on the volume with the specified ID.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="lfAcct"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the ACL display rights of a user for a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Volume Acl Display Rights By Id And AccountReference" language="c#" />
        /// </example>
        public static VolumeRights GetAclDisplayRights(int volumeId, AccountReference lfAcct, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }
            if (lfAcct == null)
            {
                throw new ArgumentNullException("lfAcct");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The true argument selects the rights shown in the ACL viewer.
            return (VolumeRights)ObnevioObjectSecurity.GetOtherTrusteeRights(new VolumeSecurity(), GetUri(volumeId), lfAcct, true, session);
        }

        /// <summary>
        /// Gets the <see cref="VolumeRights"/> of the collection of principals specified by the passed in <c>AccountReference</c> that will be displayed in the ACL viewer for a collection of volumes.
        /// </summary>
        /// <param name="volumeIds">The collection of IDs of the volumes whose rights are to check.</param>
        /// <param name="lfAccts">The collection of account references specifying the principals for which to get the rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="Dictionary{Int32, Dictionary}"/> enumeration indicating the rights for each principal specified by collection <paramref name="lfAccts"/> that will be displayed 
        /// on each volume specified in the list <paramref name="volumeIds"/></returns>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="volumeIds"/>, <paramref name="lfAccts"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">The parameters <paramref name="volumeIds"/> and <paramref name="lfAccts"/> cannot be empty.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the ACL display rights of multiple users on multiple volumes.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Batch Get Volume Acl Display Rights By Ids And AccountReferences" language="c#" />
        /// </example>
        public static Dictionary<int, Dictionary<AccountReference, int>> BatchGetAclDisplayRights(IEnumerable<int> volumeIds,
            IEnumerable<AccountReference> lfAccts, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeIds == null)
            {
                throw new ArgumentNullException("volumeIds");
            }
            if (volumeIds.Count() == 0)
            {
                throw new ArgumentNullException("volumeIds");
            }
            if (lfAccts == null)
            {
                throw new ArgumentNullException("lfAccts");
            }
            if (lfAccts.Count() == 0)
            {
                throw new ArgumentNullException("lfAccts");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Same single-versus-many addressing as BatchGetEffectiveRights. Here true selects the
            // rights shown in the ACL viewer instead of effective rights.
            return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(new VolumeSecurity(), (volumeIds.Count() == 1) ? GetUri(volumeIds.First()) : GetUri(),
                volumeIds, lfAccts, true, session);
        }

        /// <summary>
        /// Gets the <see cref="VolumeRights"/> of the collection of principals specified by the passed in <c>LFSecurityIdentifier</c> that will be displayed in the ACL viewer for a collection of volumes.
        /// </summary>
        /// <param name="volumeIds">The collection of IDs of the volumes whose rights are to check.</param>
        /// <param name="sids">The collection of security identifiers specifying the principals for which to get the rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="Dictionary{Int32, Dictionary}"/> enumeration indicating the rights for each principal specified by collection <paramref name="sids"/> that will be displayed 
        /// on each volume specified in the list <paramref name="volumeIds"/></returns>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="volumeIds"/>, <paramref name="sids"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">The parameters <paramref name="volumeIds"/> and <paramref name="sids"/> cannot be empty.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the ACL display rights of multiple users on multiple volumes.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Batch Get Volume Acl Display Rights By Ids And LFIdentityReferences" language="c#" />
        /// </example>
        public static Dictionary<int, Dictionary<LFSecurityIdentifier, int>> BatchGetAclDisplayRights(IEnumerable<int> volumeIds, 
            IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeIds == null)
            {
                throw new ArgumentNullException("volumeIds");
            }
            if (volumeIds.Count() == 0)
            {
                throw new ArgumentNullException("volumeIds");
            }
            if (sids == null)
            {
                throw new ArgumentNullException("sids");
            }
            if (sids.Count() == 0)
            {
                throw new ArgumentNullException("sids");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The true flag asks for ACL display rights. One ID targets the volume URL, several
            // target the collection URL.
            return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(new VolumeSecurity(), (volumeIds.Count() == 1) ? GetUri(volumeIds.First()) : GetUri(),
                volumeIds, sids, true, session);
        }

        /// <summary>
        /// Gets the <see cref="VolumeRights"/> of the collection of principals specified by the passed in <c>SecurityIdentifier</c> that will be displayed in the ACL viewer for a collection of volumes.
        /// </summary>
        /// <param name="volumeIds">The collection of IDs of the volumes whose rights are to check.</param>
        /// <param name="sids">The collection of security identifiers specifying the principals for which to get the rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="Dictionary{Int32, Dictionary}"/> enumeration indicating the rights for each principal specified by collection <paramref name="sids"/> that will be displayed 
        /// on each volume specified in the list <paramref name="volumeIds"/></returns>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="volumeIds"/>, <paramref name="sids"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">The parameters <paramref name="volumeIds"/> and <paramref name="sids"/> cannot be empty.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the ACL display rights of multiple users on multiple volumes.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Batch Get Volume Acl Display Rights By Ids And SecurityIdentifiers" language="c#" />
        /// </example>
        public static Dictionary<int, Dictionary<SecurityIdentifier, int>> BatchGetAclDisplayRights(IEnumerable<int> volumeIds,
            IEnumerable<SecurityIdentifier> sids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeIds == null)
            {
                throw new ArgumentNullException("volumeIds");
            }
            if (volumeIds.Count() == 0)
            {
                throw new ArgumentNullException("volumeIds");
            }
            if (sids == null)
            {
                throw new ArgumentNullException("sids");
            }
            if (sids.Count() == 0)
            {
                throw new ArgumentNullException("sids");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The true flag asks for ACL display rights. One ID targets the volume URL, several
            // target the collection URL.
            return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(new VolumeSecurity(), (volumeIds.Count() == 1) ? GetUri(volumeIds.First()) : GetUri(),
                volumeIds, sids, true, session);
        }

        /// <summary>
        /// Gets the rights of the principal specified by the passed in <c>LFIdentityReference</c>, which will be displayed in the ACL viewer for the volume with the specified ID.
        /// </summary>
        /// <param name="volumeId">The ID of the volume whose ACL display rights are to check.</param>
        /// <param name="ident">The <c>LFIdentityReference</c> specifying the principal for which to get the rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeRights"/> enumeration indicating the rights for the principal 
        /// specified by <paramref name="ident"/> that will be displayed on the current session on the volume with the specified ID.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="ident"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the ACL display rights of a user for a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Volume Acl Display Rights By Id And LFIdentityReference" language="c#" />
        /// </example>
        public static VolumeRights GetAclDisplayRights(int volumeId, LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            LFSecurityIdentifier sid = (LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier));
            return GetAclDisplayRights(volumeId, new AccountReference(sid, session), session);
        }

        /// <summary>
        /// Gets the rights of the principal specified by the passed in <c>IdentityReference</c>, which will be displayed in the ACL viewer for the volume with the specified ID.
        /// </summary>
        /// <param name="volumeId">The ID of the volume whose ACL display rights are to check.</param>
        /// <param name="ident">The <c>IdentityReference</c> specifying the principal for which to get the rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeRights"/> enumeration indicating the rights for the principal 
        /// specified by <paramref name="ident"/> that will be displayed on the current session on the volume with the specified ID.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="ident"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the ACL display rights of a user for a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Volume Acl Display Rights By Id And IdentityReference" language="c#" />
        /// </example>
        public static VolumeRights GetAclDisplayRights(int volumeId, IdentityReference ident, ISession session)
        {
            // The IdentityReference is converted, and argument checking is left to the
            // LFIdentityReference overload.
            return GetAclDisplayRights(volumeId, LFIdentityReference.ConvertToLFIdentityReference(ident), session);
        }

        /// <summary>
        /// Gets the rights of the principal specified by the passed in <c>AccountReference</c>, which will be displayed in the ACL viewer for the volume with the specified name.
        /// </summary>
        /// <param name="volumeName">The name of the volume whose ACL display rights are to check.</param>
        /// <param name="lfAcct">The account reference specifying the principal for which to get the rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeRights"/> enumeration indicating the rights for the principal 
        /// specified by <paramref name="lfAcct"/> that will be displayed on the current session on the volume with the specified name.</returns>
        /// <exception cref="ArgumentException"><paramref name="volumeName"/> cannot be <see langword="null"/> or empty.</exception>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="lfAcct"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the ACL display rights of a user for a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Volume Acl Display Rights By Name And AccountReference" language="c#" />
        /// </example>
        public static VolumeRights GetAclDisplayRights(string volumeName, AccountReference lfAcct, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(volumeName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "volumeName");
            }
            if (lfAcct == null)
            {
                throw new ArgumentNullException("lfAcct");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The true argument selects ACL display rights for the named volume.
            return (VolumeRights)ObnevioObjectSecurity.GetOtherTrusteeRights(new VolumeSecurity(), GetUri(volumeName), lfAcct, true, session);
        }

        /// <summary>
        /// Gets the rights of the principal specified by the passed in <c>LFIdentityReference</c>, which will be displayed in the ACL viewer for the volume with the specified name.
        /// </summary>
        /// <param name="volumeName">The name of the volume whose ACL display rights are to check.</param>
        /// <param name="ident">The <c>LFIdentityReference</c> specifying the principal for which to get the rights.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeRights"/> enumeration indicating the rights for the principal 
        /// specified by <paramref name="ident"/> that will be displayed on the current session on the volume with the specified name.</returns>
        /// <exception cref="ArgumentException"><paramref name="volumeName"/> cannot be <see langword="null"/> or empty.</exception>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="ident"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session does not have appropriate permission to compute the rights.</exception>
        /// <example> The following example illustrates getting the ACL display rights of a user for a volume.
        /// <code source="..\LFRepositoryAccess4.Examples\Repository\Volume.cs" region="Get Volume Acl Display Rights By Name And LFIdentityReference" language="c#" />
        /// </example>
        public static VolumeRights GetAclDisplayRights(string volumeName, LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(volumeName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "volumeName");
            }
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            LFSecurityIdentifier sid = (LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier));
            return GetAclDisplayRights(volumeName, new AccountReference(sid, session), session);
        }

        /// <summary>
        /// Gets a structure holding statistics about the volume with the specified ID.
        /// </summary>
        /// <param name="volumeId">The ID of the volume whose statistics is to be found.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeStatistics"/> instance containing desired information.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the necessary rights to read the statistics.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume with the specified ID does not exist in the repository.</exception>
        public static VolumeStatistics GetVolumeStatistics(int volumeId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            HttpUrl url = GetUri(volumeId);
            // All four statistics overloads add the same l=2 query. Keep them in step so the ID
            // and name forms return the same data.
            url.InsertQuery("l", 2);
            VolumeStatistics stats = new VolumeStatistics(session);
            GetFromServer(stats, url, session);
            return stats;
        }

        /// <summary>
        /// Gets a structure holding statistics about the volume with the specified ID.
        /// </summary>
        /// <param name="volumeId">The ID of the volume whose statistics is to be found.</param>
        /// <param name="flags">Flags to indicate if folder statistics; object statistics; both or none should be used to populate the statistics object</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A structure containing desired information.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ArgumentNullException">The parameter <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the necessary rights to read the statistics.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume with the specified ID does not exist in the repository.</exception>
        public static VolumeStatistics GetVolumeStatistics(int volumeId, VolumeStatistics.Flags flags, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            HttpUrl url = GetUri(volumeId);
            url.InsertQuery("l", 2);
            // Flags equal to 0 are omitted, so that request matches the one sent by the overload
            // without flags.
            if (flags != 0)
            {
                url.InsertQuery("flags", (int)flags);
            }
            VolumeStatistics stats = new VolumeStatistics(session);
            GetFromServer(stats, url, session);
            return stats;
        }

        /// <summary>
        /// Gets a structure holding statistics about the volume with the specified name.
        /// </summary>
        /// <param name="volumeName">The name of the volume whose statistics is to be found.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A structure containing desired information.</returns>
        /// <exception cref="ArgumentException"><paramref name="volumeName"/> cannot be <see langword="null"/> or empty.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the necessary rights to read the statistics.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume with the specified name does not exist in the repository.</exception>
        public static VolumeStatistics GetVolumeStatistics(string volumeName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(volumeName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "volumeName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            HttpUrl url = GetUri(volumeName);
            url.InsertQuery("l", 2);
            VolumeStatistics stats = new VolumeStatistics(session);
            GetFromServer(stats, url, session);
            return stats;
        }

        /// <summary>
        /// Gets a structure holding statistics about the volume with the specified name.
        /// </summary>
        /// <param name="volumeName">The name of the volume whose statistics is to be found.</param>
        /// <param name="flags">Flags to indicate if folder statistics; object statistics; both or none should be used to populate the statistics object</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A structure containing desired information.</returns>
        /// <exception cref="ArgumentException"><paramref name="volumeName"/> cannot be <see langword="null"/> or empty.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the necessary rights to read the statistics.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume with the specified name does not exist in the repository.</exception>
        public static VolumeStatistics GetVolumeStatistics(string volumeName, VolumeStatistics.Flags flags, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(volumeName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "volumeName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            HttpUrl url = GetUri(volumeName);
            url.InsertQuery("l", 2);
            // Zero flags are left out, which makes this call identical to the name overload
            // without flags.
            if (flags != 0)
            {
                url.InsertQuery("flags", (int)flags);
            }
            VolumeStatistics stats = new VolumeStatistics(session);
            GetFromServer(stats, url, session);
            return stats;
        }

        /// <summary>
        /// Exports a repository volume with the specified ID.
        /// </summary>
        /// <param name="volumeId">The ID of the volume to export.</param>
        /// <param name="settings">The settings to be used during export.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>An instance of <see cref="LongOperation"/> that can track the progress of the long operation.</returns>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="settings"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the necessary rights to export a volume.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume with the specified ID does not exist in the repository.</exception>
        public static LongOperation Export(int volumeId, VolumeExportSettings settings, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The server must answer with 202 and an operation body. The returned LongOperation
            // only tracks the export, which has not necessarily finished when this returns.
            return new LongOperation(SendExportRequest(settings, GetUri(volumeId), session), session);
        }

        /// <summary>
        /// Exports a repository volume with the specified name.
        /// </summary>
        /// <param name="volumeName">The name of the volume to export.</param>
        /// <param name="settings">The settings to be used during export.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>An instance of <see cref="LongOperation"/> that can track the progress of the long operation.</returns>
        /// <exception cref="ArgumentNullException">The parameter <paramref name="settings"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">The parameter <paramref name="volumeName"/> cannot be <see langword="null"/> or empty.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the necessary rights to export a volume.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume with the specified name does not exist in the repository.</exception>
        public static LongOperation Export(string volumeName, VolumeExportSettings settings, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(volumeName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "volumeName");
            }
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return new LongOperation(SendExportRequest(settings, GetUri(volumeName), session), session);
        }

        /// <summary>
        /// Attaches an exported volume to the repository with the specified name.
        /// </summary>
        /// <param name="newVolumeName">The name of the attached volume.</param>
        /// <param name="settings">The settings to be used during attach.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>An instance of <see cref="LongOperation"/> that can track the progress of the long operation.</returns>
        /// <exception cref="ArgumentNullException">The parameter <paramref name="settings"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">The parameter <paramref name="newVolumeName"/> cannot be <see langword="null"/> or empty.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the necessary rights to attach a volume.</exception>
        /// <exception cref="ObnevioRepositoryException">A volume with the specified name already exists in the repository.</exception>
        public static LongOperation Attach(string newVolumeName, VolumeAttachSettings settings, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(newVolumeName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "newVolumeName");
            }
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The new volume's name is used as the target URL path. The returned LongOperation
            // tracks the attach after the server accepts it.
            return new LongOperation(SendAttachRequest(settings, GetUri(newVolumeName), session), session);
        }

        /// <summary>
        /// Initiates rollover for the repository volume with the specified ID.
        /// </summary>
        /// <param name="volumeId">The ID of the volume to perform a volume rollover.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <exception cref="ArgumentNullException">The parameter <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the necessary rights to rollover a volume.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume with the specified ID does not exist in the repository.</exception>
        public static void Rollover(int volumeId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            SendRolloverRequest(GetUri(volumeId), session);
        }

        /// <summary>
        /// Initiates rollover for the repository volume with the specified name.
        /// </summary>
        /// <param name="volumeName">The name of the volume to perform a volume rollover.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <exception cref="ArgumentNullException">The parameter <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">The parameter <paramref name="volumeName"/> cannot be <see langword="null"/> or empty.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the necessary rights to rollover a volume.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume with the specified name does not exist in the repository.</exception>
        public static void Rollover(string volumeName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(volumeName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "volumeName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            SendRolloverRequest(GetUri(volumeName), session);
        }

        /// <summary>
        /// Retrieves a list of logical volumes for the specified session.
        /// </summary>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeInfoReader"/> that can be used to iterate through a list of logical volumes.</returns>
        /// <exception cref="ArgumentNullException">The parameter <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the necessary permission to list the volumes.</exception>
        public static VolumeInfoReader EnumAll(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return EnumAll(VolumeReaderOptions.None, session);
        }

        /// <summary>
        /// Retrieves a list of logical volumes for the specified session.
        /// </summary>
        /// <param name="options">Options for the volume reader.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeInfoReader"/> that can be used to iterate through a list of logical volumes.</returns>
        /// <exception cref="ArgumentNullException">The parameter <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the necessary permission to list the volumes.</exception>
        public static VolumeInfoReader EnumAll(VolumeReaderOptions options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return EnumAll(options, VolumeReaderProperties.None, session);
        }

        /// <summary>
        /// Retrieves a list of logical volumes for the specified session.
        /// </summary>
        /// <param name="options">Options for the volume reader.</param>
        /// <param name="properties">Extra properties for the volume reader.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeInfoReader"/> that can be used to iterate through a list of logical volumes.</returns>
        /// <exception cref="ArgumentNullException">The parameter <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the necessary permission to list the volumes.</exception>
        public static VolumeInfoReader EnumAll(VolumeReaderOptions options,
            VolumeReaderProperties properties, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // This builds its own collection URL instead of calling GetUri(). It also does no
            // session check, so a null session reaches the VolumeInfoReader constructor when this
            // overload is called directly.
            HttpUrl url = new HttpUrl("/+LF/vol");
            // The type query is always sent, even for VolumeReaderOptions.None, which goes out as
            // its integer value.
            url.InsertQuery("type", (int)options);
            if (properties != 0)
            {
                // Bit 1 is always OR-ed into the mask whenever any extra property is asked for.
                // For example, properties 6 is sent as propertymask=7, and 1 stays 1. When
                // properties is 0, the mask parameter is left out entirely.
                url.InsertQuery("propertymask", (int)properties | 1);
            }
            return new VolumeInfoReader(url, session);
        }

        /// <summary>
        /// Retrieves a list of physical volumes that form a logical volume for the specified session.
        /// </summary>
        /// <param name="logicalVolumeId">The ID of the logical volume to query.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A <see cref="VolumeInfoReader"/> that can be used to iterate through a list of physical volumes.</returns>
        /// <exception cref="ArgumentNullException">The parameter <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The parameter <paramref name="logicalVolumeId"/> is out of range.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the necessary permission to list the volumes.</exception>
        public static VolumeInfoReader EnumPhysicalVolumes(int logicalVolumeId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (logicalVolumeId < 1)
            {
                throw new ArgumentOutOfRangeException("logicalVolumeId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The logical volume ID is sent as sourceid so that the reader lists the physical
            // volumes behind it.
            return new VolumeInfoReader(GetUriSourceId(logicalVolumeId), session);
        }

        /// <summary>
        /// Validates a password to see if it can be used to attach a volume.
        /// </summary>
        /// <param name="volumePath">The path to the exported volume to validate.</param>
        /// <param name="password">The password being validated.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns><see langword="true"/> if the password is correct, otherwise <see langword="false"/>.</returns>
        /// <exception cref="ArgumentException">The parameter <paramref name="volumePath"/> cannot be <see langword="null"/> or empty.</exception>
        /// <exception cref="ArgumentNullException">The parameter <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        public static bool ValidateExportedVolumePassword(string volumePath, string password, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(volumePath))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_VOLUME_EXPORT_PATH, "volumePath");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            try
            {
                using (Obnevio.HttpClient.HttpRequest request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/volxmlquery")))
                {
                    request.ContentType = "application/xml; charset=\"utf-8\"";
                    XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                    writer.WriteStartElement("LF", "volume", "http://obnevio.com/namespaces/cr/");
                    writer.WriteElementString("attachpath", "http://obnevio.com/namespaces/cr/", volumePath);
                    // A null password is sent as an empty string, so the passwd element is always
                    // present in the request.
                    writer.WriteElementString("passwd", "http://obnevio.com/namespaces/cr/", password ?? ""); //The server will fail if the element is not there
                    writer.WriteEndElement();
                    writer.Close();
                    using (Obnevio.HttpClient.HttpResponse response = SessionHelper.SendRequest(session, request))
                    {
                        // Any status other than 200 is turned into an exception, so the catch
                        // block below decides which server errors mean "wrong password".
                        if (response.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(response);
                        }

                        // A 200 answer means the path and the password were accepted.
                        return true;
                    }
                }
            }
            catch (ObnevioRepositoryException e)
            {
                // A wrong password and a missing volume both yield false instead of an exception.
                // A caller therefore cannot tell those two cases apart from the return value.
                if (e.ErrorCode == (int)ObnevioErrorCode.INVALID_PASSWORD ||
                    e.ErrorCode == (int)ObnevioErrorCode.VOLUME_NOT_EXIST)
                {
                    return false;
                }
                else
                {
                    // Any other repository error is rethrown unchanged. Exceptions of other types,
                    // such as transport or XML errors, are not caught here at all.
                    throw;
                }
            }
        }

        /// <summary>
        /// Validates the path of an exported volume and reports whether the volume is encrypted.
        /// </summary>
        /// <param name="volumePath">The path to the exported volume to validate.</param>
        /// <param name="isEncrypted">If the volume is valid, this is set to indicate if the volume is encrypted and requires a password to attach.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns><see langword="false"/> if the file path does not exist or the volume was exported using an old volume format.</returns>
        /// <exception cref="ArgumentException">The parameter <paramref name="volumePath"/> cannot be <see langword="null"/> or empty.</exception>
        /// <exception cref="ArgumentNullException">The parameter <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        public static bool ValidateExportedVolumePath(string volumePath, out bool isEncrypted, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(volumePath))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_VOLUME_EXPORT_PATH, "volumePath");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            try
            {
                using (Obnevio.HttpClient.HttpRequest request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/volxmlquery")))
                {
                    request.ContentType = "application/xml; charset=\"utf-8\"";
                    XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                    writer.WriteStartElement("LF", "volume", "http://obnevio.com/namespaces/cr/");
                    writer.WriteElementString("attachpath", "http://obnevio.com/namespaces/cr/", volumePath);
                    // The path check always sends an empty password. Whether the server accepts it
                    // is what reveals whether the exported volume is encrypted.
                    writer.WriteElementString("passwd", "http://obnevio.com/namespaces/cr/", ""); //The server will fail if the element is not there
                    writer.WriteEndElement();
                    writer.Close();
                    using (Obnevio.HttpClient.HttpResponse response = SessionHelper.SendRequest(session, request))
                    {
                        if (response.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(response);
                        }

                        // A 200 answer to an empty password means the volume opens without a
                        // password, so it is reported as valid and not encrypted.
                        isEncrypted = false;
                        return true;
                    }
                }
            }
            catch (ObnevioRepositoryException e)
            {
                // A password failure on an empty password is read as "valid but encrypted".
                // VOLUME_NOT_EXIST yields false, as it does in ValidateExportedVolumePassword.
                if (e.ErrorCode == (int)ObnevioErrorCode.INVALID_PASSWORD)
                {
                    isEncrypted = true;
                    return true;
                }
                else if (e.ErrorCode == (int)ObnevioErrorCode.UNSUPPORTED_VOLUME_VERSION ||
                    e.ErrorCode == (int)ObnevioErrorCode.VOLUME_NOT_EXIST)
                {
                    isEncrypted = false;
                    return false;
                }
                else
                {
                    // Other repository errors propagate. Because the exception leaves the method,
                    // the out parameter needs no value on that path.
                    throw;
                }
            }
        }

        /// <summary>
        /// Indexes or reindexes the specified volume.
        /// </summary>
        /// <param name="volumeId">The volume ID of the volume to index.</param>
        /// <param name="indexOpt">The index option to apply to the volume indexing process.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        public static void Index(int volumeId, IndexOption indexOpt, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // None is rejected because this call exists to start indexing. Attach, by contrast,
            // accepts None.
            if (indexOpt == IndexOption.None)
            {
                throw new ArgumentException("indexOpt");
            }

            // Indexing uses its own endpoint, with the volume ID as a query value, rather than the
            // volume URL used elsewhere in this class.
            HttpUrl indexUri = new HttpUrl("/+LF/index");
            indexUri.AddPathComponent("vol");
            indexUri.InsertQuery("id", volumeId);
            // Only IndexAll sends indexall=1. Reindex, and any other value besides None, sends 0.
            indexUri.InsertQuery("indexall", (indexOpt == IndexOption.IndexAll) ? "1" : "0");
            SendIndexRequest(indexUri, session);
        }

        /// <summary>
        /// Relock an unlocked volume.
        /// </summary>
        /// <param name="volumeId">The ID of the volume to relock.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <exception cref="ArgumentNullException">The parameter <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the necessary rights to relock a volume.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume with the specified ID does not exist in the repository.</exception>
        public static void Relock(int volumeId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            RelockVolume(GetUri(volumeId), session);
        }

        /// <summary>
        /// Unlock a locked volume.
        /// </summary>
        /// <param name="volumeId">The ID of the volume to unlock.</param>
        /// <param name="password">The password to unlock the volume.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <exception cref="ArgumentNullException">The parameter <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the necessary rights to unlock a volume.</exception>
        /// <exception cref="ObnevioRepositoryException">The volume with the specified ID does not exist in the repository.</exception>
        public static void Unlock(int volumeId, string password, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }
            // A null password is rejected, but an empty one is allowed and is sent as an empty
            // attribute.
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            UnlockVolume(GetUri(volumeId), password, session);
        }



        /// <summary>
        /// Gets a specified set of properties by issuing a WebDAV PROPFIND Depths=0.
        /// </summary>
        /// <param name="volumeId">The volume for which to get the properties.</param>
        /// <param name="session">The session to use.</param>
        /// <returns>The requested properties.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> cannot be <see langword="null"/>.</exception>
        public static System.Collections.Generic.Dictionary<string, string> GetProperties(int volumeId, ISession session)
        {
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // Null is passed instead of a name list, whereas the other overload requires a
            // non-empty list.
            return RepositoryObjectProperty.SendD0PropfindRequest(
                Volume.GetUri(volumeId),
                null,
                session
                );
        }

        /// <summary>
        /// Gets a specified set of properties by issuing a WebDAV PROPFIND Depths=0.
        /// </summary>
        /// <param name="volumeId">The volume for which to get the properties.</param>
        /// <param name="propertyNames">The properties to get.</param>
        /// <param name="session">The session to use.</param>
        /// <returns>The requested properties.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ArgumentException">The list of property names cannot be empty.</exception>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="propertyNames"/> and <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        public static System.Collections.Generic.Dictionary<string, string> GetProperties(int volumeId,
            IList<string> propertyNames, ISession session)
        {
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }

            if (propertyNames == null)
            {
                throw new ArgumentNullException("propertyNames");
            }

            // An empty name list is rejected here rather than forwarded, so it never reaches the
            // PROPFIND request.
            if (propertyNames.Count == 0)
            {
                throw new ArgumentException("The list of property names cannot be empty.", "propertyNames");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            return RepositoryObjectProperty.SendD0PropfindRequest(Volume.GetUri(volumeId),
                propertyNames, session);
        }

        /// <summary>
        /// Sets a combination of properties for a specified volume by issuing a WebDAV PROPPATCH which only affects the immediate resource
        /// if the <c>toSet</c> collection is empty, only the <c>toRemove</c> collection will be affected. If both are empty, no operation is performed. If a key exists in both <c>toSet</c> and <c>toRemove</c>, the key will be set to the new value in <c>toSet</c>.
        /// </summary>
        /// <param name="volumeId">The ID of the volume for which to set the properties.</param>
        /// <param name="toSet">The dictionary of key-value pairs to set on the specified object.</param>
        /// <param name="toRemove">A list of property names to remove on the specified object.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="volumeId"/> is out of range.</exception>
        /// <exception cref="ArgumentNullException">The parameter <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        public static void SetProperties(int volumeId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session)
        {
            if (volumeId < 1)
            {
                throw new ArgumentOutOfRangeException("volumeId");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // Either collection may be null. When both are null or empty, nothing is sent and the
            // method returns without contacting the server.
            if ((toSet == null || toSet.Count == 0) && (toRemove == null || toRemove.Count == 0))
            {
                return;
            }
            else
            {
                RepositoryObjectProperty.SendProppatchRequest(Volume.GetUri(volumeId), toSet, toRemove, session);
            }
        }

        /// <summary>
        /// Gets a combination of extended properties.
        /// </summary>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A list of extended properties.</returns>
        /// <exception cref="ArgumentNullException">The parameter <paramref name="session"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the necessary rights to read the properties.</exception>
        public static List<PropResponse> GetExtendedProperties(ISession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // Extended properties are read from the collection URL with no volume ID, so they are
            // not tied to any one volume.
            return RepositoryObjectProperty.SendPropfindRequest(Volume.GetUri(), null, session);
        }

        /// <summary>
        /// Gets a combination of extended properties.
        /// </summary>
        /// <param name="propertyNames">The properties to get.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <returns>A list of extended properties.</returns>
        /// <exception cref="ArgumentException">The list of property names cannot be empty.</exception>
        /// <exception cref="ArgumentNullException">The parameters <paramref name="session"/> and <paramref name="propertyNames"/> cannot be <see langword="null"/>.</exception>
        /// <exception cref="ObnevioAccessDeniedException">The session lacks the necessary rights to read the properties.</exception>
        public static List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (propertyNames == null)
            {
                throw new ArgumentNullException("propertyNames");
            }

            if (propertyNames.Count == 0)
            {
                throw new ArgumentException("The list of property names cannot be empty.", "propertyNames");
            }

            // An empty list is rejected above. This overload checks the session before the list,
            // unlike GetProperties.
            return RepositoryObjectProperty.SendPropfindRequest(Volume.GetUri(), propertyNames, session);
        }

        #region internal methods
        internal static void GetFromServer(VolumeInfo info, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (Obnevio.HttpClient.HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                using (Obnevio.HttpClient.HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    // The response must contain a volume element in the repository namespace. If
                    // it does not, the call fails with MalformedDataException instead of leaving
                    // the info partly filled.
                    if (!reader.ReadToFollowing("volume", "http://obnevio.com/namespaces/cr/"))
                    {
                        throw new Obnevio.RepositoryAccess.MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                    }
                    info.FromXml(reader);
                    reader.Close();
                }
            }
        }

        internal static void GetFromServer(VolumeStatistics stats, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (Obnevio.HttpClient.HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                using (Obnevio.HttpClient.HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    // Unlike the VolumeInfo overload, this does not first look for a specific
                    // element. Locating the data is left to VolumeStatistics.FromXml.
                    stats.FromXml(reader);
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Creates or modifies the volume on the server from the values in the volume info.
        /// </summary>
        /// <param name="info">The object information to be saved.</param>
        /// <param name="uri">The uri to be used in the saving process.</param>
        /// <param name="create">Indicates creation or modification.</param>
        /// <param name="asyn">Indicates if the save should run as a long operation.</param>
        /// <param name="session">An authenticated session with a repository.</param>
        /// <exception cref="ObnevioRepositoryException">The object could not be saved in the repository.</exception>
        /// <exception cref="ConstraintViolationException">When violations occur during saving.</exception>
        /// <returns>A <see cref="LongOperation"/> tracking the save when <paramref name="asyn"/> is set and the server returns an operation ID; otherwise <see langword="null"/>.</returns>
        internal static LongOperation SaveToServer(VolumeInfo info, HttpUrl uri, bool create, bool asyn, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Validation runs before any request is built, so data that fails IsValid never
            // reaches the server. The create flag is passed because creation and update are
            // checked against different rules.
            if (!info.IsValid(create))
            {
                throw new ConstraintViolationException();
            }
            using (Obnevio.HttpClient.HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "PUT";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                // The Overwrite header tells the server whether an existing resource may be
                // replaced. It is "F" when creating and "T" when updating, so the same PUT serves
                // both paths.
                request.Headers.Add("Overwrite", create ? "F" : "T");
                // The long-operation header is added only when asynchronous saving is requested.
                // Without it, the server is not asked to return an operation ID.
                if (asyn)
                {
                    request.Headers.Add("X-LF-LongOperation", "T");
                }

                // The whole XML body is written and the writer is closed before SendRequest. The
                // XmlWriter buffers output, and closing it flushes that output into the request
                // stream, so sending before the close could send a truncated body.
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                info.ToXml(writer, create);
                writer.Close();
                using (Obnevio.HttpClient.HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // Cache the id if the object was created
                    if (create && response.StatusCode == System.Net.HttpStatusCode.Created)
                    {
                        // If the 201 response has no X-LF-ID header, the ID is not updated. The
                        // caller's copy then keeps whatever ID it had before.
                        string id = response.GetResponseHeader("X-LF-ID");
                        if (id != null)
                        {
                            // The header value is parsed with the invariant culture, so the
                            // client's locale cannot change how the digits are read. A value that
                            // is not an integer throws FormatException after the server has
                            // already created the volume.
                            info.Id = int.Parse(id, NumberStyles.Integer, CultureInfo.InvariantCulture);
                        }
                    }
                    else if (response.StatusCode != System.Net.HttpStatusCode.NoContent && response.StatusCode != System.Net.HttpStatusCode.OK) // Asynchronous update will return OK
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    // A LongOperation comes back only when asynchronous saving was requested and
                    // the server sent an operation ID. In every other case the method falls
                    // through to return null.
                    if (asyn)
                    {
                        string guidStr = response.GetResponseHeader("X-LF-OperationID");
                        if (guidStr != null)
                        {
                            // new Guid throws FormatException if the header is not a valid GUID,
                            // and by then the save has already happened on the server.
                            return new LongOperation(new Guid(guidStr), session);
                        }
                    }
                }
            }
            // Update calls this with create and asyn both false, so for updates the return value
            // is always null and is discarded.
            return null;
        }

        internal static LongOperation DeleteFromServer(HttpUrl uri, VolumeDeleteOptions options, bool async, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (Obnevio.HttpClient.HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "DELETE";
                // This header is always sent, with "T" or "F" taken from the DeleteFiles bit. It
                // is independent of whether the delete runs in the background.
                request.Headers.Add("X-LF-DeleteFiles", (options & VolumeDeleteOptions.DeleteFiles) != 0 ? "T" : "F");
                if (async)
                {
                    request.Headers.Add("X-LF-LongOperation", "T");
                }

                using (Obnevio.HttpClient.HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // Both 204 and 200 are treated as success, and any other status is decoded
                    // into a repository exception before an operation ID is read.
                    if (response.StatusCode != System.Net.HttpStatusCode.NoContent && response.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    // A LongOperation is returned only when asynchronous deletion was requested
                    // and the server sent an operation ID. Otherwise the result is null.
                    if (async)
                    {
                        string guidStr = response.GetResponseHeader("X-LF-OperationID");
                        if (guidStr != null)
                        {
                            return new LongOperation(new Guid(guidStr), session);
                        }
                    }
                }
            }
            return null;
        }

        internal static Guid SendExportRequest(VolumeExportSettings settings, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Only a null export path is rejected here. An empty path is passed on to the server
            // unchanged.
            if (settings.Path == null)
            {
                throw new ArgumentException(Obnevio.RepositoryAccess.Properties.Resources.EIC_INVALID_VOLUME_EXPORT_PATH, "settings");
            }
            using (Obnevio.HttpClient.HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "XVOLEXPORT";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                writer.WriteStartElement("LF", "exportvol", "http://obnevio.com/namespaces/cr/");
                // This declares the DAV: prefix "D" on the root element. No element written below
                // uses that prefix.
                writer.WriteAttributeString("xmlns", "D", null, "DAV:");
                writer.WriteElementString("exportpath", "http://obnevio.com/namespaces/cr/", settings.Path);
                writer.WriteElementString("copyfiles", "http://obnevio.com/namespaces/cr/", settings.CopyFiles ? "T" : "F");
                writer.WriteElementString("includelinks", "http://obnevio.com/namespaces/cr/", settings.IncludeShortcuts ? "T" : "F");
                writer.WriteElementString("compressfiles", "http://obnevio.com/namespaces/cr/", settings.CompressFiles ? "T" : "F");
                writer.WriteElementString("encryptfiles", "http://obnevio.com/namespaces/cr/", settings.EncryptFiles ? "T" : "F");
                // The password element is written only when encryption is on and a password is
                // set. An encrypted export with a null password therefore sends no passwd element
                // at all.
                if (settings.EncryptFiles && settings.Password != null)
                {
                    writer.WriteElementString("passwd", "http://obnevio.com/namespaces/cr/", settings.Password);
                }
                // The format version is sent as its integer value through XmlConvert, so the
                // number never depends on the client's culture.
                writer.WriteElementString("exportversion", "http://obnevio.com/namespaces/cr/", XmlConvert.ToString((int)settings.VolumeFormatVersion));
                writer.WriteEndElement();
                writer.Close();

                using (Obnevio.HttpClient.HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // Export is accepted only with 202, meaning the server has started a long
                    // operation. Any other status, 200 included, is treated as an error.
                    if (response.StatusCode != System.Net.HttpStatusCode.Accepted)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    // A zero-length body cannot carry the operation info, so it is reported as
                    // malformed data rather than parsed. A response of unknown length
                    // (ContentLength -1) still goes on to parsing.
                    if (response.ContentLength == 0)
                    {
                        throw new Obnevio.RepositoryAccess.MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                    }
                    LongOperationInfo opInfo = new LongOperationInfo(XmlUtil.GetStdReader(response.GetResponseStream()));
                    // CheckStatus runs before the ID is returned, so an operation the server
                    // already reports as failed surfaces here. Without it, the caller would get a
                    // GUID for a failed job.
                    opInfo.CheckStatus();
                    return opInfo.Id;
                }
            }
        }

        internal static Guid SendAttachRequest(VolumeAttachSettings settings, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Only a null external path is rejected here. An empty one is sent to the server as
            // is.
            if (settings.ExternalPath == null)
            {
                throw new ArgumentException(Obnevio.RepositoryAccess.Properties.Resources.EIC_INVALID_VOLUME_EXPORT_PATH, "settings");
            }
            // If any content type (image, text or e-document) is stored on the fixed path, that
            // path must be given.
            if ((settings.IsImageFixed || settings.IsTextFixed || settings.IsEDocFixed))
            {
                if (string.IsNullOrEmpty(settings.FixedPath))
                {
                    throw new ArgumentException(Properties.Resources.EIC_VOLUME_NO_PATH, "settings");
                }
            }
            // If any content type is not fixed, that content goes to the removable path, so the
            // removable path must be given. With all three fixed, no removable path is needed.
            // With none fixed, no fixed path is needed.
            if (!settings.IsImageFixed || !settings.IsTextFixed || !settings.IsEDocFixed)
            {
                if (string.IsNullOrEmpty(settings.RemovablePath))
                {
                    throw new ArgumentException(Properties.Resources.EIC_VOLUME_NO_PATH, "settings");
                }
            }

            string ondocconflict;
            // These one-letter codes are the values the server expects for document conflicts. An
            // unrecognised strategy is sent as "S", the same as Skip.
            switch (settings.OnDocumentConflict)
            {
                case DocumentConflictStrategy.Fail:
                    ondocconflict = "F";
                    break;
                case DocumentConflictStrategy.Overwrite:
                    ondocconflict = "O";
                    break;
                case DocumentConflictStrategy.MakeUnique:
                    ondocconflict = "U";
                    break;
                case DocumentConflictStrategy.Skip:
                    ondocconflict = "S";
                    break;
                default:
                    ondocconflict = "S";
                    break;
            }

            string onfoldconflict;
            // An unrecognised folder strategy is sent as "U", the same as MakeUnique.
            switch (settings.OnFolderConflict)
            {
                case FolderConflictStrategy.Merge:
                    onfoldconflict = "M";
                    break;
                case FolderConflictStrategy.MakeUnique:
                    onfoldconflict = "U";
                    break;
                default:
                    onfoldconflict = "U";
                    break;
            }

            string indexoptions;
            // Attach encodes indexing as "0", "1" or "2", which differs from Index, where the
            // indexall query is only "1" or "0". An unrecognised option becomes "0", the same as
            // None.
            switch (settings.IndexOption)
            {
                case IndexOption.None:
                    indexoptions = "0";
                    break;
                case IndexOption.Reindex:
                    indexoptions = "1";
                    break;
                case IndexOption.IndexAll:
                    indexoptions = "2";
                    break;
                default:
                    indexoptions = "0";
                    break;
            }


            using (var request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "XVOLATTACH";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());

                writer.WriteStartElement("LF", "volume", "http://obnevio.com/namespaces/cr/");
                writer.WriteElementString("attachpath", "http://obnevio.com/namespaces/cr/", settings.ExternalPath);
                // The import path is converted to the protocol's path form before sending. It is
                // omitted when null, and the server then decides where to place the content.
                if (settings.ImportPath != null)
                {
                    writer.WriteElementString("importpath", "http://obnevio.com/namespaces/cr/", ProtocolUtil.ToProtocolPath(settings.ImportPath));
                }
                // The fixed and removable paths are written only when non-empty, matching the
                // checks above that decide which of them is required.
                if (!string.IsNullOrEmpty(settings.FixedPath))
                {
                    writer.WriteElementString("fpath", "http://obnevio.com/namespaces/cr/", settings.FixedPath);
                }
                if (!string.IsNullOrEmpty(settings.RemovablePath))
                {
                    writer.WriteElementString("rpath", "http://obnevio.com/namespaces/cr/", settings.RemovablePath);
                }
                writer.WriteElementString("matchpsetname", "http://obnevio.com/namespaces/cr/", settings.TemplateNamesMustMatch ? "T" : "F");
                writer.WriteElementString("includeallmetadata", "http://obnevio.com/namespaces/cr/", settings.IncludeAllMetaData ? "T" : "F");

                // These settings are combined into one flag value and sent as an integer. For
                // example, image-fixed plus read-only sends ImageFixed | ReadOnly as a single
                // number.
                VolumeFlags volflags = VolumeFlags.None;
                if (settings.IsImageFixed)
                {
                    volflags |= VolumeFlags.ImageFixed;
                }
                if (settings.IsTextFixed)
                {
                    volflags |= VolumeFlags.TextFixed;
                }
                if (settings.IsEDocFixed)
                {
                    volflags |= VolumeFlags.EDocFixed;
                }
                if (settings.IsReadOnly)
                {
                    volflags |= VolumeFlags.ReadOnly;
                }
                if (settings.IsWriteOnce)
                {
                    volflags |= VolumeFlags.WriteOnce;
                }
                writer.WriteElementString("volflags", "http://obnevio.com/namespaces/cr/", XmlConvert.ToString((int)volflags));
                // XmlConvert writes the maximum size culture-independently, so the client's locale
                // cannot change the digits.
                writer.WriteElementString("maxsize", "http://obnevio.com/namespaces/cr/", XmlConvert.ToString(settings.MaximumSize));
                // A null password is sent as an empty string, so the passwd element is always
                // present.
                writer.WriteElementString("passwd", "http://obnevio.com/namespaces/cr/", settings.Password ?? ""); //The server will fail if the element is not there

                writer.WriteElementString("ondocconflict", "http://obnevio.com/namespaces/cr/", ondocconflict);
                writer.WriteElementString("onfoldconflict", "http://obnevio.com/namespaces/cr/", onfoldconflict);
                writer.WriteElementString("indexoptions", "http://obnevio.com/namespaces/cr/", indexoptions);

                TemplateMappingCollection tpMappingCollection = settings.TemplateMappings;
                // The map elements are written only when there is at least one mapping. An empty
                // collection adds nothing to the request. Reading Count requires both collections
                // to be non-null.
                if (tpMappingCollection.Count > 0)
                {
                    writer.WriteStartElement("propsetmap", "http://obnevio.com/namespaces/cr/");
                    foreach (TemplateMapping tpMapping in tpMappingCollection)
                    {
                        writer.WriteStartElement("mapping", "http://obnevio.com/namespaces/cr/");
                        // Template mapping attributes are written in the repository namespace.
                        // Field mapping attributes below are written without a namespace, and the
                        // two forms must stay as the server reads them.
                        writer.WriteAttributeString("xmlname", "http://obnevio.com/namespaces/cr/", tpMapping.ExternalName);
                        writer.WriteAttributeString("realname", "http://obnevio.com/namespaces/cr/", tpMapping.NewName);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }

                FieldMappingCollection fldMappingCollection = settings.FieldMappings;
                if (fldMappingCollection.Count > 0)
                {
                    writer.WriteStartElement("propmap", "http://obnevio.com/namespaces/cr/");
                    foreach (FieldMapping fldMapping in fldMappingCollection)
                    {
                        writer.WriteStartElement("mapping", "http://obnevio.com/namespaces/cr/");
                        writer.WriteAttributeString("xmlpset", fldMapping.ExternalTemplateName);
                        writer.WriteAttributeString("xmlname", fldMapping.ExternalFieldName);
                        writer.WriteAttributeString("realname", fldMapping.NewFieldName);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.Close();
                using (var response = SessionHelper.SendRequest(session, request))
                {
                    // Like export, attach is accepted only with 202 and a non-empty operation
                    // body. The operation status is checked before the ID is returned.
                    if (response.StatusCode != System.Net.HttpStatusCode.Accepted)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    if (response.ContentLength == 0)
                    {
                        throw new Obnevio.RepositoryAccess.MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                    }
                    LongOperationInfo opInfo = new LongOperationInfo(XmlUtil.GetStdReader(response.GetResponseStream()));
                    opInfo.CheckStatus();
                    return opInfo.Id;
                }
            }
        }

        internal static void SendRolloverRequest(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (Obnevio.HttpClient.HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                // Rollover is a custom method with no body, and only 200 counts as success.
                request.Method = "XVOLROLLOVER";
                using (Obnevio.HttpClient.HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        internal static void SendIndexRequest(HttpUrl uriPath, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (Obnevio.HttpClient.HttpRequest request = SessionHelper.CreateRequest(session, uriPath))
            {
                request.Method = "POST";
                using (Obnevio.HttpClient.HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        internal static void RelockVolume(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (Obnevio.HttpClient.HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "POST";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                writer.WriteStartElement("LF", "volume", "http://obnevio.com/namespaces/cr/");
                // Relock and Unlock share one POST to the volume URL and are told apart only by
                // the action attribute.
                writer.WriteAttributeString("action", "Relock");
                writer.WriteEndElement();
                writer.Close();
                using (Obnevio.HttpClient.HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        internal static void UnlockVolume(HttpUrl uri, string password, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (Obnevio.HttpClient.HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "POST";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                writer.WriteStartElement("LF", "volume", "http://obnevio.com/namespaces/cr/");
                writer.WriteAttributeString("action", "Unlock");
                // The password goes in an attribute of the request body, not in a header or the
                // URL.
                writer.WriteAttributeString("passwd", password);
                writer.WriteEndElement();
                writer.Close();
                using (Obnevio.HttpClient.HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }


        /// <summary>
        /// This is the base URL for the whole volume collection. It carries no ID, and the batch
        /// rights calls and the extended property calls use it directly.
        /// </summary>
        internal static HttpUrl GetUri()
        {
            return new HttpUrl("/+LF/vol");
        }

        /// <summary>
        /// Volume ID 0 is never accepted by the public methods, which reject anything below 1. Only
        /// the default-volume calls pass 0 here, and they get the query value "default" instead of
        /// a number. For example, 0 gives /+LF/vol?id=default and 5 gives /+LF/vol?id=5.
        /// </summary>
        internal static HttpUrl GetUri(int volumeId)
        {
            HttpUrl url = GetUri();
            // Keep the 0 check ahead of the numeric branch. Otherwise the default-volume ACL and
            // rights calls would send id=0 instead of id=default.
            if (volumeId == 0)
            {
                url.InsertQuery("id", "default");
            }
            else
            {
                url.InsertQuery("id", volumeId);
            }
            return url;
        }

        /// <summary>
        /// A volume addressed by name goes into the path rather than the query, so name-based and
        /// ID-based calls reach the same resource by different URL shapes. Every caller has already
        /// rejected a null or empty name.
        /// </summary>
        internal static HttpUrl GetUri(string volumeName)
        {
            HttpUrl url = GetUri();
            url.AddPathComponent(volumeName);
            return url;
        }

        /// <summary>
        /// This URL lists the physical volumes behind a logical volume. The logical volume ID goes
        /// in as sourceid, not id.
        /// </summary>
        internal static HttpUrl GetUriSourceId(int logicalVolId)
        {
            HttpUrl url = GetUri();
            url.InsertQuery("sourceid", logicalVolId);
            return url;
        }
        #endregion
    }
}
