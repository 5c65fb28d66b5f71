using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

using Obnevio.RepositoryAccess.Common;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.WebClient;
using Obnevio.Util;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// This static class contains functions that create and modify field definitions and field security.
    /// It also contains functions that enumerate field definitions.
    /// </summary>
    public static class Field
    {
        #region FieldInfo

        /// <summary>
        /// Creates a new field definition in the repository for the given session.
        /// </summary>
        /// <param name="info">The details of the new field definition.</param>
        /// <param name="properties">A list of name, value pairs representing arbitrary additional properties for this new field definition.</param>
        /// <param name="autoRename">A value that determines whether the server will automatically modify a provided name in order to create this field definition or will force an error condition upon a name conflict.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="DuplicateObjectException">Thrown if the autoRename parameter is false and the new field definition has a name that is already in use.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the action.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        /// <returns>A new FieldInfo object representing the new field definition.</returns>
        public static FieldInfo Create(FieldInfo info, IDictionary<string, string> properties, bool autoRename, ISession session)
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
            // The save runs on a copy, so the caller's info keeps its original name and stays
            // unsaved. The returned object carries the final name and the server-assigned Id.
            FieldInfo localCopy = null;
            if (properties == null)
            {
                localCopy = new FieldInfo(info);
            }
            else
            {
                // The wrapper type carries the extra properties so the same Save call sends them
                // with the new definition. A null dictionary falls back to a plain copy, and no
                // properties are sent.
                localCopy = new FieldInfoCreateWrapper(info, properties);
            }
            // The copy must be bound to the session before Save, because Save works through the
            // object's own session rather than through a parameter.
            localCopy.mySession = session;
            if (autoRename)
            {
                // When autoRename is true, the name is changed on the client and the save is sent
                // again. The server is not asked to rename.
                bool loop = true;
                int attempts = 0;
                while (loop)
                {
                    try
                    {
                        localCopy.Save();
                        loop = false;
                    }
                    catch (DuplicateObjectException)
                    {
                        // Only a name clash is retried; any other exception leaves the loop and
                        // reaches the caller. Each candidate is built from the caller's original
                        // name, not the last candidate, so the second attempt is derived from
                        // info.Name with 2, not from the candidate made with 1. The loop has no
                        // attempt limit and ends only when Save succeeds or throws something other
                        // than DuplicateObjectException.
                        localCopy.Name = LFUtil.GetCandidateName(info.Name, ++attempts, 63);
                    }
                }
            }
            else
            {
                localCopy.Save();
            }
            return localCopy;
        }

        /// <summary>
        /// Creates a new field definition in the repository for the given session.
        /// </summary>
        /// <param name="info">The details of the new field definition.</param>
        /// <param name="autoRename">A value that determines whether the server will automatically modify a provided name in order to create this field definition or will force an error condition upon a name conflict.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="DuplicateObjectException">Thrown if the autoRename parameter is false and the new field definition has a name that is already in use.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the action.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        /// <returns>A new FieldInfo object representing the new field definition.</returns>
        public static FieldInfo Create(FieldInfo info, bool autoRename, ISession session)
        {
            return Create(info, null, autoRename, session);
        }

        ///<Summary>
        /// Updates an existing field definition in the repository for the given session.
        /// </Summary>
        /// <param name="fieldId">The ID of the field to update.</param>
        /// <param name="info">The details for this field definition.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if any arguments are out of range.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if the
        ///    information parameter is null.</exception>
        /// <exception cref="DuplicateObjectException">Thrown if the name
        ///    specified in the field definition conflicts with the name of
        ///    another existing repository object.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown 
        ///    if the caller has insufficient rights to complete the action.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs
        ///    during the Web request to retrieve data or check property 
        ///    compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an 
        ///    internal server error occurs.</exception>
        public static void Update(int fieldId, FieldInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (fieldId < 1)
            {
                throw new ArgumentOutOfRangeException("fieldId");
            }
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The URL carries fieldId, so the definition is replaced at that Id whatever Id info
            // holds. create is false, so the server must find an existing field and answer 200.
            SaveToServer(info, GetUri(fieldId), false, session);
        }

        /// <summary>
        /// Deletes a field definition from the repository for the given session.
        /// </summary>
        /// <param name="fieldId">The ID of the field definition to delete.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if the fieldId parameter is less than 1.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the action.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static void Delete(int fieldId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (fieldId < 1)
            {
                throw new ArgumentOutOfRangeException("fieldId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            DeleteFromServer(GetUri(fieldId), session);
        }

        /// <summary>
        /// Deletes a field definition from the repository for the given session.
        /// </summary>
        /// <param name="fieldName">The name of the field definition to delete.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if the fieldName parameter is null.</exception>
        /// <exception cref="System.ArgumentException">Thrown if the fieldName parameter resolves to an empty string.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the action.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static void Delete(string fieldName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "fieldName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            DeleteFromServer(GetUri(fieldName), session);
        }

        ///<Summary>
        /// Retrieves a field definition from the repository for the given session.
        ///</Summary>
        /// <param name="fieldId">The ID of the field.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if the
        ///     fieldId parameter is less than 1.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown 
        ///     if the caller has insufficient rights to perform the action.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs
        ///     during the Web request to retrieve data or check property 
        ///     compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if
        ///     an internal server error occurs.</exception>
        public static FieldInfo GetInfo(int fieldId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (fieldId < 1)
            {
                throw new ArgumentOutOfRangeException("fieldId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            FieldInfo info = new FieldInfo(fieldId, session);
            // Construction only records the Id and the session. Refresh performs the actual
            // request and fills the object, and it throws if the field cannot be read.
            info.Refresh(false);
            return info;
        }

        ///<Summary>
        /// Retrieves a field definition from the repository for the given session.
        ///</Summary>
        /// <param name="fieldName">The name of the field.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="System.ArgumentException">Thrown if a required parameter is an empty string.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the action.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.EntryNotFoundException">Thrown if no field exists with the specified name.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static FieldInfo GetInfo(string fieldName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "fieldName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            FieldInfo info = new FieldInfo(fieldName, session);
            // Same as the Id overload: the object is empty until Refresh fills it from the server.
            info.Refresh(false);
            return info;
        }

        #endregion FieldInfo

        #region FieldSecurity

        ///<Summary>
        /// Retrieves the security descriptor of a field definition from the repository for the given session.
        ///</Summary>
        /// <param name="fieldId">The ID of the field.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if the
        ///    fieldId parameter is less than 1.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown 
        ///    if the caller has insufficient rights to peform the action.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs
        ///    during the Web request to retrieve data or check property 
        ///    compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if
        ///    an internal server error occurs.</exception>
        public static FieldSecurity GetAccessControl(int fieldId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (fieldId < 1)
            {
                throw new ArgumentOutOfRangeException("fieldId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            FieldSecurity security = new FieldSecurity();
            // Common asks for the field's full descriptor. Effective-rights calls ask for the
            // CurrentUserRights section instead.
            ObnevioObjectSecurity.GetSecurityFromServer(security, GetUri(fieldId), LFRightsSections.Common, session);
            return security;
        }

        ///<Summary>
        /// Retrieves the security descriptor of a field definition from the repository for the given session.
        ///</Summary>
        /// <param name="fieldName">The name of the field.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="System.ArgumentException">Thrown if a required parameter is an empty string.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.EntryNotFoundException">Thrown if no field exists with the specified name.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the action.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static FieldSecurity GetAccessControl(string fieldName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "fieldName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            FieldSecurity security = new FieldSecurity();
            ObnevioObjectSecurity.GetSecurityFromServer(security, GetUri(fieldName), LFRightsSections.Common, session);
            return security;
        }

        ///<Summary>
        /// Sets the security descriptor of a field definition in the repository for the given session.
        ///</Summary>
        /// <param name="fieldId">The ID of the field.</param>
        /// <param name="fieldSecurity">The new security descriptor for the field.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if the
        ///    fieldId parameter is less than 1.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if a required
        ///    parameter is omitted.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown 
        ///    if the caller has insufficient rights to perform the action.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.InvalidOperationException">Thrown 
        ///    if the caller attempts to elevate his own permissions.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs
        ///    during the Web request to retrieve data or check property 
        ///    compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if
        ///    an internal server error occurs.</exception>
        public static void SetAccessControl(int fieldId, FieldSecurity fieldSecurity, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (fieldId < 1)
            {
                throw new ArgumentOutOfRangeException("fieldId");
            }
            if (fieldSecurity == null)
            {
                throw new ArgumentNullException("fieldSecurity");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            ObnevioObjectSecurity.SaveSecurityToServer(fieldSecurity, GetUri(fieldId), session);
        }

        ///<Summary>
        /// Sets the security descriptor of a field definition in the repository for the given session.
        ///</Summary>
        /// <param name="fieldName">The name of the field.</param>
        /// <param name="fieldSecurity">The new security descriptor for the field.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="System.ArgumentException">Thrown if a required parameter is an empty string.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the action.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.EntryNotFoundException">Thrown if no field exists with the specified name.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.InvalidOperationException">Thrown if the caller attempts to elevate his own permissions.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static void SetAccessControl(string fieldName, FieldSecurity fieldSecurity, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "fieldName");
            }
            if (fieldSecurity == null)
            {
                throw new ArgumentNullException("fieldSecurity");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            ObnevioObjectSecurity.SaveSecurityToServer(fieldSecurity, GetUri(fieldName), session);
        }

        ///<Summary>
        /// Retrieves the effective rights for the current user accessing a field definition.
        ///</Summary>
        /// <param name="fieldId">The ID of the field.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if the fieldId parameter is less than 1.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to perform the action.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static FieldRights GetEffectiveRights(int fieldId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (fieldId < 1)
            {
                throw new ArgumentOutOfRangeException("fieldId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            FieldSecurity security = new FieldSecurity();
            // Only the CurrentUserRights section is fetched, so just EffectiveRights on the
            // returned object is meaningful.
            ObnevioObjectSecurity.GetSecurityFromServer(security, GetUri(fieldId), LFRightsSections.CurrentUserRights, session);
            return security.EffectiveRights;
        }

        ///<Summary>
        /// Retrieves the effective rights for the current user accessing a field definition.
        ///</Summary>
        /// <param name="fieldName">The name of the field.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="System.ArgumentException">Thrown if a required parameter is an empty string.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the action.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.EntryNotFoundException">Thrown if no field exists with the specified name.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static FieldRights GetEffectiveRights(string fieldName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "fieldName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            FieldSecurity security = new FieldSecurity();
            ObnevioObjectSecurity.GetSecurityFromServer(security, GetUri(fieldName), LFRightsSections.CurrentUserRights, session);
            return security.EffectiveRights;
        }

        ///<Summary>
        /// Retrieves the composite effective rights on the specified field that should be displayed to the specified account/trustee.
        ///</Summary>
        /// <param name="fieldId">The ID of the field.</param>
        /// <param name="lfAcct">The account whose rights are in question.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static FieldRights GetAclDisplayRights(int fieldId, AccountReference lfAcct, ISession session)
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
            // The true flag selects the rights as they should be shown in an ACL display. The
            // GetEffectiveRights overloads pass false for the same call. The returned integer is
            // cast straight to FieldRights.
            return (FieldRights)ObnevioObjectSecurity.GetOtherTrusteeRights(new FieldSecurity(), GetUri(fieldId), lfAcct, true, session);
        }

        ///<Summary>
        /// Retrieves the composite effective rights on the specified fields that should be displayed to the specified account/trustee.
        ///</Summary>
        /// <param name="fieldIds">Collection of zero or more field Ids.</param>
        /// <param name="lfAccts">Collection of one or more accounts/trustees whose rights are in question.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if any Ids passed are less than 1.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.EntryNotFoundException">Thrown if at least one of the specified Ids cannot be found.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static Dictionary<int, Dictionary<AccountReference, int>> BatchGetAclDisplayRights(IEnumerable<int> fieldIds, IEnumerable<AccountReference> lfAccts, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (fieldIds == null)
            {
                throw new ArgumentNullException("fieldIds");
            }
            if (fieldIds.Count() == 0)
            {
                throw new ArgumentNullException("fieldIds");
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
            // With exactly one Id, the request goes to that field's own URL. With several, it goes
            // to the service root and the ids travel in the request body. Count() is evaluated
            // more than once, so a lazy sequence is enumerated several times.
            return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(new FieldSecurity(), (fieldIds.Count() == 1) ? GetUri(fieldIds.First()) : GetUri(), fieldIds, lfAccts, true, session);
        }

        ///<Summary>
        /// Retrieves the composite effective rights on the specified fields that should be displayed to the specified account/trustee.
        ///</Summary>
        /// <param name="fieldIds">Collection of zero or more field Ids.</param>
        /// <param name="sids">Collection of one or more security identifiers representing accounts/trustees whose rights are in question.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if any Ids passed are less than 1.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.EntryNotFoundException">Thrown if at least one of the specified Ids cannot be found.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static Dictionary<int, Dictionary<LFSecurityIdentifier, int>> BatchGetAclDisplayRights(IEnumerable<int> fieldIds, IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (fieldIds == null)
            {
                throw new ArgumentNullException("fieldIds");
            }
            if (fieldIds.Count() == 0)
            {
                throw new ArgumentNullException("fieldIds");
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
            // Same single-versus-many URL choice as the account overload. Here trustees are given
            // as SIDs, and the inner dictionaries are keyed by SID.
            return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(new FieldSecurity(), (fieldIds.Count() == 1) ? GetUri(fieldIds.First()) : GetUri(), fieldIds, sids, true, session);
        }

        ///<Summary>
        /// Retrieves the composite effective rights on the specified field that should be displayed to the specified account/trustee.
        ///</Summary>
        /// <param name="fieldId">The ID of the field.</param>
        /// <param name="ident">The account whose rights are in question.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if the fieldId parameter is less than 1.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static FieldRights GetAclDisplayRights(int fieldId, LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (fieldId < 1)
            {
                throw new ArgumentOutOfRangeException("fieldId");
            }
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // An identity reference is translated to a SID first, so any name form that Translate
            // accepts works. The work is then done by the AccountReference overload.
            LFSecurityIdentifier sid = (LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier));
            return GetAclDisplayRights(fieldId, new AccountReference(sid, session), session);
        }

        ///<Summary>
        /// Retrieves the composite effective rights on the specified field that should be displayed to the specified account/trustee.
        ///</Summary>
        /// <param name="fieldName">The name of the field.</param>
        /// <param name="lfAcct">The account whose rights are in question.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="System.ArgumentException">Thrown if a required parameter is an empty string.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.EntryNotFoundException">Thrown if no field exists with the specified name.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static FieldRights GetAclDisplayRights(string fieldName, AccountReference lfAcct, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "fieldName");
            }
            if (lfAcct == null)
            {
                throw new ArgumentNullException("lfAcct");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return (FieldRights)ObnevioObjectSecurity.GetOtherTrusteeRights(new FieldSecurity(), GetUri(fieldName), lfAcct, true, session);
        }

        ///<Summary>
        /// Retrieves the composite effective rights on the specified field that should be displayed to the specified account/trustee.
        ///</Summary>
        /// <param name="fieldName">The name of the field.</param>
        /// <param name="ident">The account whose rights are in question.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="System.ArgumentException">Thrown if a required parameter is an empty string.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.EntryNotFoundException">Thrown if no field exists with the specified name.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static FieldRights GetAclDisplayRights(string fieldName, LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "fieldName");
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
            // Translate to a SID, then use the name-based AccountReference overload, which
            // re-checks the arguments.
            return GetAclDisplayRights(fieldName, new AccountReference(sid, session), session);
        }

        ///<Summary>
        /// Retrieves the composite effective rights on the specified field for the specified account/trustee.
        ///</Summary>
        /// <param name="fieldId">The ID of the field.</param>
        /// <param name="lfAcct">The account whose rights are in question.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if the fieldId parameter is less than 1.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static FieldRights GetEffectiveRights(int fieldId, AccountReference lfAcct, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (fieldId < 1)
            {
                throw new ArgumentOutOfRangeException("fieldId");
            }
            if (lfAcct == null)
            {
                throw new ArgumentNullException("lfAcct");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // false selects composite effective rights for another trustee. The display-rights
            // overloads pass true.
            return (FieldRights)ObnevioObjectSecurity.GetOtherTrusteeRights(new FieldSecurity(), GetUri(fieldId), lfAcct, false, session);
        }

        ///<Summary>
        /// Retrieves the composite effective rights on the specified fields for the specified account/trustee.
        ///</Summary>
        /// <param name="fieldIds">Collection of zero or more field Ids.</param>
        /// <param name="lfAccts">Collection of one or more accounts/trustees whose rights are in question.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if any Ids passed are less than 1.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.EntryNotFoundException">Thrown if at least one of the specified Ids cannot be found.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static Dictionary<int, Dictionary<AccountReference, int>> BatchGetEffectiveRights(IEnumerable<int> fieldIds, IEnumerable<AccountReference> lfAccts, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (fieldIds == null)
            {
                throw new ArgumentNullException("fieldIds");
            }
            if (fieldIds.Count() == 0)
            {
                throw new ArgumentNullException("fieldIds");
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
            // Same URL choice as BatchGetAclDisplayRights. The false flag asks for plain effective
            // rights rather than the rights shown in an ACL display.
            return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(new FieldSecurity(), (fieldIds.Count() == 1) ? GetUri(fieldIds.First()) : GetUri(), fieldIds, lfAccts, false, session);
        }

        ///<Summary>
        /// Retrieves the composite effective rights on the specified fields for the specified account/trustee.
        ///</Summary>
        /// <param name="fieldIds">Collection of zero or more field Ids.</param>
        /// <param name="sids">Collection of one or more security identifiers representing accounts/trustees whose rights are in question.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if any Ids passed are less than 1.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.EntryNotFoundException">Thrown if at least one of the specified Ids cannot be found.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static Dictionary<int, Dictionary<LFSecurityIdentifier, int>> BatchGetEffectiveRights(IEnumerable<int> fieldIds, IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (fieldIds == null)
            {
                throw new ArgumentNullException("fieldIds");
            }
            if (fieldIds.Count() == 0)
            {
                throw new ArgumentNullException("fieldIds");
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
            // Same as the account overload above, keyed by SID; false selects effective rather
            // than display rights.
            return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(new FieldSecurity(), (fieldIds.Count() == 1) ? GetUri(fieldIds.First()) : GetUri(), fieldIds, sids, false, session);
        }

        ///<Summary>
        /// Retrieves the composite effective rights on the specified field for the specified account/trustee.
        ///</Summary>
        /// <param name="fieldId">The ID of the field.</param>
        /// <param name="ident">The account whose rights are in question.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if the fieldId parameter is less than 1.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static FieldRights GetEffectiveRights(int fieldId, LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (fieldId < 1)
            {
                throw new ArgumentOutOfRangeException("fieldId");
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
            // Translate to a SID, then use the Id-based AccountReference overload.
            return GetEffectiveRights(fieldId, new AccountReference(sid, session), session);
        }

        ///<Summary>
        /// Retrieves the composite effective rights on the specified field for the specified account/trustee.
        ///</Summary>
        /// <param name="fieldName">The name of the field.</param>
        /// <param name="lfAcct">The account whose rights are in question.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="System.ArgumentException">Thrown if a required parameter is an empty string.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.EntryNotFoundException">Thrown if no field exists with the specified name.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static FieldRights GetEffectiveRights(string fieldName, AccountReference lfAcct, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "fieldName");
            }
            if (lfAcct == null)
            {
                throw new ArgumentNullException("lfAcct");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return (FieldRights)ObnevioObjectSecurity.GetOtherTrusteeRights(new FieldSecurity(), GetUri(fieldName), lfAcct, false, session);
        }

        ///<Summary>
        /// Retrieves the composite effective rights on the specified field for the specified account/trustee.
        ///</Summary>
        /// <param name="fieldName">The name of the field.</param>
        /// <param name="ident">The account whose rights are in question.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="System.ArgumentException">Thrown if a required parameter is an empty string.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.EntryNotFoundException">Thrown if no field exists with the specified name.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static FieldRights GetEffectiveRights(string fieldName, LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "fieldName");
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
            // Translate to a SID, then use the name-based AccountReference overload.
            return GetEffectiveRights(fieldName, new AccountReference(sid, session), session);
        }

        ///<Summary>
        /// Retrieves the security descriptor of the default field security
        /// descriptor from the repository for the given session.
        ///</Summary>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required
        ///    parameter is omitted.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown 
        ///    if the caller has insufficient rights to perform the action.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs
        ///    during the Web request to retrieve data or check property 
        ///    compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if
        ///    an internal server error occurs.</exception>
        public static FieldSecurity GetDefaultAccessControl(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            FieldSecurity security = new FieldSecurity();
            // The default descriptor is read with the Access section, not Common as for an
            // individual field.
            ObnevioObjectSecurity.GetSecurityFromServer(security, GetUri(0), LFRightsSections.Access, session);
            return security;
        }

        ///<Summary>
        /// Sets the security descriptor of the default field security
        /// descriptor in the repository for the given session.
        ///</Summary>
        /// <param name="fieldSecurity">The new security descriptor for the 
        ///    default field security descriptor.</param>
        /// <param name="session">The session for which the method should be 
        ///    executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required
        ///    parameter is omitted.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown 
        ///    if the caller has insufficient rights to perform the action.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.InvalidOperationException">Thrown 
        ///    if the caller attempts to elevate his own permissions.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs
        ///    during the Web request to retrieve data or check property 
        ///    compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if
        ///    an internal server error occurs.</exception>
        public static void SetDefaultAccessControl(FieldSecurity fieldSecurity, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (fieldSecurity == null)
            {
                throw new ArgumentNullException("fieldSecurity");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Id 0 sends the descriptor to the default field security descriptor, not to a field.
            ObnevioObjectSecurity.SaveSecurityToServer(fieldSecurity, GetUri(0), session);
        }

        ///<Summary>
        /// Retrieves the effective rights for the current user accessing the default
        /// field definition security descriptor.
        ///</Summary>
        /// <param name="session">The session for which the method should be 
        ///    executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required
        ///    parameter is omitted.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown 
        ///    if the caller has insufficient rights to perform the action.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs
        ///    during the Web request to retrieve data or check property 
        ///    compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if
        ///    an internal server error occurs.</exception>
        public static FieldRights GetDefaultEffectiveRights(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            FieldSecurity security = new FieldSecurity();
            // The current user's rights on the default descriptor come from the CurrentUserRights
            // section.
            ObnevioObjectSecurity.GetSecurityFromServer(security, GetUri(0), LFRightsSections.CurrentUserRights, session);
            return security.EffectiveRights;
        }

        ///<Summary>
        /// Retrieves the composite effective rights on the default field security descriptor that should be displayed to the specified account/trustee.
        ///</Summary>
        /// <param name="lfAcct">The account whose rights are in question.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static FieldRights GetDefaultAclDisplayRights(AccountReference lfAcct, ISession session)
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
            return (FieldRights)ObnevioObjectSecurity.GetOtherTrusteeRights(new FieldSecurity(), GetUri(0), lfAcct, true, session);
        }

        ///<Summary>
        /// Retrieves the composite effective rights on the default field security descriptor that should be displayed to the specified collection of accounts/trustees.
        ///</Summary>
        /// <param name="lfAccts">Collection of one or more accounts/trustees whose rights are in question.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static Dictionary<AccountReference, int> BatchGetDefaultAclDisplayRights(IEnumerable<AccountReference> lfAccts, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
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
            FieldSecurity fieldSecurity = new FieldSecurity();
            // The default descriptor is requested as a batch of one, using the reserved Id 0.
            List<int> fieldIds = new List<int>();
            fieldIds.Add(0);
            Dictionary<int, Dictionary<AccountReference, int>> rightsResults = ObnevioObjectSecurity.BatchGetOtherTrusteeRights(fieldSecurity, GetUri(0), fieldIds, lfAccts, true, session);
            // A missing result, or any number of entries other than one, gives null instead of an
            // exception, so callers must check for null.
            if (rightsResults == null)
            {
                return null;
            }
            if (rightsResults.Count != 1)
            {
                return null;
            }
            // The single entry is keyed by the reserved Id 0, matching the list sent.
            return rightsResults[0];
        }

        ///<Summary>
        /// Retrieves the composite effective rights on the default field security descriptor that should be displayed to the specified collection of accounts/trustees.
        ///</Summary>
        /// <param name="sids">Collection of one or more security identifiers representing accounts/trustees whose rights are in question.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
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
            FieldSecurity fieldSecurity = new FieldSecurity();
            List<int> fieldIds = new List<int>();
            // Same reserved-Id batch of one as the account overload, keyed by SID.
            fieldIds.Add(0);
            Dictionary<int, Dictionary<LFSecurityIdentifier, int>> rightsResults = ObnevioObjectSecurity.BatchGetOtherTrusteeRights(fieldSecurity, GetUri(0), fieldIds, sids, true, session);
            // As above, null is returned unless exactly one entry comes back.
            if (rightsResults == null)
            {
                return null;
            }
            if (rightsResults.Count != 1)
            {
                return null;
            }
            return rightsResults[0];
        }

        ///<Summary>
        /// Retrieves the composite effective rights on the default field security descriptor that should be displayed to the specified account/trustee.
        ///</Summary>
        /// <param name="ident">The account whose rights are in question.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static FieldRights GetDefaultAclDisplayRights(LFIdentityReference ident, ISession session)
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
            // Translate to a SID, then use the AccountReference overload on the default
            // descriptor.
            LFSecurityIdentifier sid = (LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier));
            return GetDefaultAclDisplayRights(new AccountReference(sid, session), session);
        }

        #endregion FieldSecurity

        /// <summary>
        /// This method returns an enumeration of field definitions in the repository for the given session. 
        /// </summary>
        /// <param name="session">The session for which the method should be 
        ///    executed.</param>
        /// <remarks>Deleted fields will not be returned in the enumerator.</remarks>
        /// <exception cref="System.ArgumentNullException">Thrown if any
        ///    required parameters are null.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown 
        ///    if the caller has insufficient rights to complete the action.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs
        ///    during the Web request to retrieve data or check property 
        ///    compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an 
        ///    internal server error occurs.</exception>
        public static FieldInfoReader EnumAll(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return Enumerate(FieldCollectionType.All, session);
        }

        /// <summary>
        /// This method returns an enumeration of name-value pairs for the properties of a field.
        /// </summary>
        /// <param name="type">A FieldCollectionType enumerated value that determines which field are in the enumeration. A value of All indicates all fields, a value of Assigned indicates assigned field, and a value of Unassigned indicates unassigned fields. A field is assigned if there is at least one document or folder in the repository that has a property of this type.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if any
        ///    required parameters are null.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown 
        ///    if the caller has insufficient rights to complete the action.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs
        ///    during the Web request to retrieve data or check property 
        ///    compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an 
        ///    internal server error occurs.</exception>
        public static FieldInfoReader Enumerate(FieldCollectionType type, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // create assigned, unassigned, or all URL
            HttpUrl uri = new HttpUrl("/+LF/prop");
            // FieldCollectionType.All adds no query, and the root URL alone lists every field.
            if (type == FieldCollectionType.Assigned)
            {
                uri.InsertQuery("type", "assigned");
            }
            else if (type == FieldCollectionType.Unassigned)
            {
                uri.InsertQuery("type", "unassigned");
            }
            // Only the URL is built here; the reader makes its requests as it is read.
            return new FieldInfoReader(uri, type, session);
        }

        ///<Summary>
        /// Retrieves a collection of templates that reference a field.  Restricted field information is not provided.
        /// Deleted templates will not be included.
        ///</Summary>
        /// <param name="fieldId">The ID of the field.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if the fieldId parameter is less than 1.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if any required parameters are null.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the action.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.EntryNotFoundException">Thrown if no field exists with the given ID.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static ICollection<TemplateInfo> GetContainingTemplates(int fieldId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (fieldId < 1)
            {
                throw new ArgumentOutOfRangeException("fieldId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetContainingTemplatesFromServer(GetLevel2Uri(fieldId), session);
        }

        ///<Summary>
        /// Retrieves a collection of templates that reference a field.  Restricted field information is not provided.
        /// Deleted templates will not be included.
        ///</Summary>
        /// <param name="fieldName">The name of the field.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if any required parameters are null.</exception>
        /// <exception cref="System.ArgumentException">Thrown if the fieldName parameter resolves to an empty string.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the action.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.EntryNotFoundException">Thrown if no field exists with the given name.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static ICollection<TemplateInfo> GetContainingTemplates(string fieldName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "fieldName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetContainingTemplatesFromServer(GetLevel2Uri(fieldName), session);
        }

        /// <summary>
        /// Merges one or more existing source fields into a new target field.
        /// </summary>
        /// <param name="sourceFields">Collection of more more source fields. The fields cannot belong to a folder or document EntryId object.</param>
        /// <param name="newFieldName">The name of the new target name.</param>
        /// <param name="onConflict">Specifies how the server should respond to a conflict, i.e. a document with a duplicate occurrence of fields.</param>
        /// <param name="options">Bitfield of options for the merge operation.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if fewer that two fields are specified.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if any required parameters are null.</exception>
        /// <exception cref="System.ArgumentException">Thrown if the newFieldName parameter resolves to an empty string.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the action.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static int MergeFields(IEnumerable<FieldInfo> sourceFields, string newFieldName, FieldMergeResolutionStrategy onConflict, FieldMergeOptions options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sourceFields == null)
            {
                throw new ArgumentNullException("sourceFields");
            }
            if (String.IsNullOrEmpty(newFieldName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "newFieldName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Collecting into a list enumerates sourceFields exactly once, so lazy sequences are
            // not evaluated twice.
            List<string> ids = new List<string>();
            foreach (FieldInfo info in sourceFields)
            {
                // Fields that were never saved are skipped, so only existing definitions take part
                // in the merge. Sources are identified to the server by Name, not by Id. If
                // skipping leaves fewer than two, the private overload throws ArgumentException.
                if (!info.IsNew)
                {
                    ids.Add(info.Name);
                }
            }
            return MergeFields(ids, newFieldName, onConflict, options, session);
        }

        /// <summary>
        /// Merges one or more existing source fields into a new target field.
        /// </summary>
        /// <param name="sourceFields">Collection of more more source fields.</param>
        /// <param name="newFieldName">The name of the new target Name.</param>
        /// <param name="onConflict">Specifies how the server should respond to a conflict, i.e. a document with a duplicate occurrence of fields.</param>
        /// <param name="options">Bitfield of options for the merge operation.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if fewer that two fields are specified.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if any required parameters are null.</exception>
        /// <exception cref="System.ArgumentException">Thrown if the newFieldName parameter resolves to an empty string or if the values in the source fields are empty strings.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the action.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static int MergeFields(IEnumerable<string> sourceFields, string newFieldName, FieldMergeResolutionStrategy onConflict, FieldMergeOptions options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sourceFields == null)
            {
                throw new ArgumentNullException("sourceFields");
            }
            if (String.IsNullOrEmpty(newFieldName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "newFieldName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            List<string> ids = new List<string>();
            foreach (string id in sourceFields)
            {
                // A null or empty source name stops the whole call before any request is sent.
                // Names listed earlier have not been sent either.
                if (String.IsNullOrEmpty(id))
                {
                    throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "sourceFields");
                }
                ids.Add(id);
            }
            return MergeFields(ids, newFieldName, onConflict, options, session);
        }

        /// <summary>
        /// This method gets the values of properties (properties are attributes for variable exchange between the caller and the server).
        /// </summary>
        /// <param name="fieldId">The ID of the field being retrieved.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if the fieldId parameter is less than 1.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.EntryNotFoundException">Thrown if no field definition exists with the specified ID.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static Dictionary<string, string> GetProperties(int fieldId, ISession session)
        {
            if (fieldId < 1)
            {
                throw new ArgumentOutOfRangeException("fieldId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // A null name list asks for every property of the field.
            return RepositoryObjectProperty.SendD0PropfindRequest(GetUri(fieldId), null, session);
        }

        /// <summary>
        /// This method gets the values of a list of properties (properties are attributes for variable exchange between the caller and the server).
        /// </summary>
        /// <param name="fieldId">The ID of the field being retrieved.</param>
        /// <param name="propertyNames">The list of property names.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if the fieldId parameter is less than 1.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="System.ArgumentException">Thrown if a required data parameter is invalid.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.EntryNotFoundException">Thrown if no field definition exists with the specified ID.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static Dictionary<string, string> GetProperties(int fieldId, IList<string> propertyNames, ISession session)
        {
            if (fieldId < 1)
            {
                throw new ArgumentOutOfRangeException("fieldId");
            }
            if (propertyNames == null)
            {
                throw new ArgumentNullException("propertyNames");
            }
            if (propertyNames.Count == 0)
            {
                throw new ArgumentException("The list of property names cannot be empty.", "propertyNames");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The list must be non-empty because the call above already uses null to mean every
            // property.
            return RepositoryObjectProperty.SendD0PropfindRequest(GetUri(fieldId), propertyNames, session);
        }

        /// <summary>
        /// This method sets the values and/or removes values of properties (properties are 
        ///    attributes for variable exchange between the caller and the server).
        /// </summary>
        /// <param name="fieldId">The ID of the field being modified.</param>
        /// <param name="toSet">A dictionary of name, value pairs containing
        ///    the properties to set and the corresponding values for the
        ///    properties.</param>
        /// <param name="toRemove">A list of property names to remove.</param>
        /// <param name="session">The session for which the method should be executed.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if the fieldId parameter is less than 1.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.EntryNotFoundException">Thrown if no field definition exists with the specified ID.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static void SetProperties(int fieldId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session)
        {
            if (fieldId < 1)
            {
                throw new ArgumentOutOfRangeException("fieldId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // When there is nothing to set and nothing to remove, no request is sent at all, so
            // the field's existence is not checked in that case.
            if ((toSet == null || toSet.Count == 0) && (toRemove == null || toRemove.Count == 0))
            {
                return; // nothing to do
            }
            RepositoryObjectProperty.SendProppatchRequest(GetUri(fieldId), toSet, toRemove, session);
        }

        /// <summary>
        ///	This method returns a list of all extended property names  
        ///	and corresponding values of a field definition for the current session.
        /// </summary>
        /// <param name="session">The session for which the method should be executed.</param>;
        /// <returns>
        ///		A list of extended property names and corresponding values of a field definition.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.EntryNotFoundException">Thrown if no field definition exists with the specified ID.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web 
        ///    request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
        public static List<PropResponse> GetExtendedProperties(ISession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // These calls go to the service root, not to a single field.
            return RepositoryObjectProperty.SendPropfindRequest(GetUri(), null, session);
        }

        /// <summary>
        ///	This method returns a list of extended property names and  
        ///	corresponding values for the specified field definition for the current session.
        /// </summary>
        /// <param name="session">The session for which the method should be executed.</param>;
        /// <returns>
        ///		A list of extended property names and corresponding values for the specified field definition.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">Thrown if a required parameter is omitted.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.AccessDeniedException">Thrown if the caller has insufficient rights to complete the operation.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.EntryNotFoundException">Thrown if no field definition exists with the specified ID.</exception>
        /// <exception cref="System.Net.WebException">Thrown if an error occurs during the Web 
        ///    request to retrieve data or check property compliance.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ServerException">Thrown if an internal server error occurs.</exception>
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
            // The names are PropValue items; an empty list is refused because null is already the
            // all-properties request.
            return RepositoryObjectProperty.SendPropfindRequest(GetUri(), propertyNames, session);
        }

        /// <summary>
        /// Converts a FieldType enumerated value to a protocol string type.
        /// </summary>
        /// <param name="type">The field type.</param>
        /// <returns>Type converted to a protocol-friendly string, or null if the type is not recognized.</returns>
        public static string TypeToString(FieldType type)
        {
            // These single-letter codes must stay the exact inverse of ParseType. A code changed
            // in only one place breaks reading the fields back.
            switch (type)
            {
                case FieldType.String:
                    return "S";
                case FieldType.List:
                    return "L";
                case FieldType.Blob:
                    return "B";
                case FieldType.Date:
                    return "D";
                case FieldType.DateTime:
                    return "A";
                case FieldType.Time:
                    return "T";
                case FieldType.Number:
                    return "N";
                case FieldType.ShortInteger:
                    return "H";
                case FieldType.LongInteger:
                    return "I";
            }
            // Unmapped enum values give null, not an exception, so callers must check the result.
            return null;
        }

        /// <summary>
        /// Converts a protocol string type to a FieldType enumerated value.
        /// </summary>
        /// <param name="str">A field type string as returned from the protocol.</param>
        /// <returns>A FieldType enumeration.</returns>
        /// <exception cref="Obnevio.RepositoryAccess.MalformedDataException">
        /// Thrown if the string is not a valid type.
        /// </exception>
        internal static FieldType ParseType(string str)
        {
            // Matching is exact and case-sensitive, so a lower-case code or an extra space is
            // rejected.
            switch (str)
            {
                case "S":
                    return FieldType.String;
                case "L":
                    return FieldType.List;
                case "B":
                    return FieldType.Blob;
                case "D":
                    return FieldType.Date;
                case "A":
                    return FieldType.DateTime;
                case "T":
                    return FieldType.Time;
                case "N":
                    return FieldType.Number;
                case "H":
                    return FieldType.ShortInteger;
                case "I":
                    return FieldType.LongInteger;
                default:
                    // An unknown code is reported as malformed server data, not as an argument
                    // error.
                    throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }
        }

        /// <summary>
        /// Converts a value from any supported type to a string for transmission over the protocol.
        /// </summary>
        /// <param name="value">The data to convert.</param>
        /// <returns>The converted data, escaped for use in XML, or an empty string if the type is not recognized.</returns>
        public static string ValueToString(object value)
        {
            if (value == null)
            {
                return "";
            }
            // Types are matched exactly, so an unlisted type such as float, byte, ulong, bool or a
            // boxed enum falls through to an empty string. That empty string looks the same as the
            // result for null.
            Type t = value.GetType();
            if (t == typeof(string))
            {
                // Only strings are escaped for XML. The other branches produce only digits,
                // letters, separators or base64 characters, which need no escaping.
                return XmlUtil.EscapeXML((string)value);
            }
            if (t == typeof(DateTime))
            {
                // "r" gives the RFC 1123 pattern in the invariant culture. It formats the value as
                // given and does not convert it to UTC, even though the text ends in GMT.
                return ((DateTime)value).ToString("r", CultureInfo.InvariantCulture);
            }
            if (t == typeof(TimeOfDay))
            {
                TimeOfDay time = (TimeOfDay)value;
                // Milliseconds are shown only when non-zero. For example, 9:05:07 gives
                // "09:05:07", and 9:05:07 with 250 ms gives "09:05:07.250".
                if (time.Millisecond == 0)
                {
                    return String.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", time.Hour, time.Minute, time.Second);
                }
                else
                {
                    return String.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}.{3:000}", time.Hour, time.Minute, time.Second, time.Millisecond);
                }
            }
            if (t == typeof(double))
            {
                // "g" with the invariant culture always uses '.' as the decimal separator,
                // whatever the thread culture is. For example, 1.5 gives "1.5".
                return ((double)value).ToString("g", CultureInfo.InvariantCulture);
            }
            if (t == typeof(decimal))
            {
                return ((decimal)value).ToString("g", CultureInfo.InvariantCulture);
            }
            if (t == typeof(long))
            {
                return ((long)value).ToString("g", CultureInfo.InvariantCulture);
            }
            if (t == typeof(uint))
            {
                return ((uint)value).ToString("g", CultureInfo.InvariantCulture);
            }
            if (t == typeof(int))
            {
                return ((int)value).ToString("g", CultureInfo.InvariantCulture);
            }
            if (t == typeof(ushort))
            {
                return ((ushort)value).ToString("g", CultureInfo.InvariantCulture);
            }
            if (t == typeof(short))
            {
                return ((short)value).ToString("g", CultureInfo.InvariantCulture);
            }
            if (t == typeof(byte[]))
            {
                // Binary data is sent as base64, so a 3-byte array becomes 4 characters.
                return Convert.ToBase64String((byte[])value);
            }
            return "";
        }

        private static int MergeFields(List<string> sourceFields, string newFieldName, FieldMergeResolutionStrategy onConflict, FieldMergeOptions options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (String.IsNullOrEmpty(newFieldName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "newFieldName");
            }
            // This is the only check that at least two sources are given. The public overloads
            // pass their lists through unchanged, so a list left short after filtering fails here.
            if (sourceFields.Count < 2)
            {
                throw new ArgumentException("Two or more fields must be specified to complete a merge.", "sourceFields");
            }
            int resultId = 0;
            // The merge request is addressed to the target field's name, not to any source field.
            // The sources travel only in the XML body.
            using (HttpRequest request = SessionHelper.CreateRequest(session, GetUri(newFieldName)))
            {
                request.Method = "XLFPROPMERGE";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                // The AutoRename option is sent as a header, separately from the body. T or F is
                // chosen by testing one bit of the options bitfield.
                request.Headers.Add("X-LF-Autorename", ((options & FieldMergeOptions.AutoRename) != 0) ? "T" : "F");
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                writer.WriteStartElement("D", "propmerge", "DAV:");
                writer.WriteAttributeString("xmlns", "LF", null, "http://repository.example/namespaces/cr/");
                // Each strategy is sent as a numeric code. Any value not listed, including an
                // out-of-range cast, is sent as the Fail code "2".
                switch (onConflict)
                {
                    case FieldMergeResolutionStrategy.MakeMultivalue:
                        writer.WriteElementString("onpropmergeconflict", "0");
                        break;
                    case FieldMergeResolutionStrategy.UseFirstField:
                        writer.WriteElementString("onpropmergeconflict", "1");
                        break;
                    case FieldMergeResolutionStrategy.Fail:
                    default:
                        writer.WriteElementString("onpropmergeconflict", "2");
                        break;
                }
                // RemoveFromTemplates is another bit of the same options bitfield, sent as T or F
                // in the body.
                writer.WriteElementString("removefrompsets", ((options & FieldMergeOptions.RemoveFromTemplates) != 0) ? "T" : "F");
                writer.WriteStartElement("properties");
                // Each source is written as a prop element whose name attribute holds the string
                // as given. XmlWriter escapes the attribute value, so names containing XML special
                // characters are sent intact.
                foreach (string id in sourceFields)
                {
                    writer.WriteStartElement("prop");
                    writer.WriteAttributeString("name", id);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
                // Closing the writer ends the document and flushes it into the request stream; the
                // request must not be sent before this.
                writer.Close();
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // Only 204 No Content counts as a successful merge. Even 200 is turned into an
                    // exception.
                    if (response.StatusCode != HttpStatusCode.NoContent)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    // The merged field's Id comes back in the X-LF-ID header. Without that header
                    // the method returns 0, and callers cannot tell that result from a real Id
                    // because valid Ids start at 1.
                    string sid = response.GetResponseHeader("X-LF-ID");
                    if (sid != null)
                    {
                        resultId = Int32.Parse(sid, CultureInfo.InvariantCulture);
                    }
                }
            }
            return resultId;
        }

        internal static void GetFromServer(FieldInfo info, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                // An expunged definition can only be read if the request carries the
                // X-LF-DeletedObject header. Without it, such a field is not returned.
                if (info.IsExpunged)
                {
                    request.Headers.Add("X-LF-DeletedObject", "T");
                }
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    // If the response has no prop element in the repository namespace, info is
                    // left as it was and no error is raised.
                    if (reader.ReadToFollowing("prop", "http://repository.example/namespaces/cr/"))
                    {
                        info.FromXml(reader);
                    }
                    reader.Close();
                }
            }
        }

        internal static void GetListValuesFromServer(FieldInfo info, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "GET";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // A 404 here means the field has no list values. It is not an error, and info
                    // keeps whatever list values it already had.
                    if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        return;
                    }
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    info.ListValuesFromXml(reader);
                    reader.Close();
                }
            }
        }

        internal static void SaveToServer(FieldInfo info, HttpUrl uri, bool create, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "PUT";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                // Overwrite is F on create, so the server refuses to replace an existing
                // definition with the same name; the create path in Create relies on that refusal
                // to detect name clashes. It is T on update, so the existing definition is
                // replaced.
                request.Headers.Add("Overwrite", create ? "F" : "T");
                // The body must be fully written and the writer closed before the request is sent;
                // closing flushes the XML into the request stream.
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                info.ToXml(writer, create);
                writer.Close();

                // if we're changing a field type to string, it may require a metadata upgrade that can take a long time
                // so bump the timeout
                if (info.IsPropertyModified(FieldInfo.FieldProperties.Type))
                {
                    if (info.FieldType == FieldType.String)
                    {
                        request.ReadWriteTimeout = TimeSpan.FromMinutes(15);
                    }
                }

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // The success status depends on the mode: 201 Created for a create and 200 OK
                    // for an update. Any other status, including the other mode's success code, is
                    // decoded into an exception.
                    if (response.StatusCode != (create ? HttpStatusCode.Created : HttpStatusCode.OK))
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    if (create)
                    {
                        // The new Id is read from the X-LF-ID header only on create. If the header
                        // is absent, info.Id keeps its previous value. A non-numeric header makes
                        // Int32.Parse throw FormatException after the server has already created
                        // the field.
                        string id = response.GetResponseHeader("X-LF-ID");
                        if (id != null)
                        {
                            info.Id = Int32.Parse(id, CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
        }

        internal static void DeleteFromServer(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "DELETE";
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // DELETE accepts both 200 and 204 as success. Any other status, including 404
                    // for a missing field, becomes an exception.
                    if (response.StatusCode != HttpStatusCode.OK && response.StatusCode !=
                       HttpStatusCode.NoContent)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        internal static List<TemplateInfo> GetContainingTemplatesFromServer(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            List<TemplateInfo> templates = new List<TemplateInfo>();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    // Each pset element's text is taken as a template name and wrapped in a
                    // TemplateInfo. A response with no pset elements gives an empty list, not
                    // null.
                    while (reader.ReadToFollowing("pset", "http://repository.example/namespaces/cr/"))
                    {
                        templates.Add(new TemplateInfo(reader.ReadString(), session));
                    }
                }
            }
            return templates;
        }

        /// <summary>
        /// Creates an HttpUrl object for service functionality rooted on a field definition id or the default security descriptor.
        /// </summary>
        /// <param name="fieldId">The ID of a field definition or zero for the default security descriptor</param>
        /// <returns>An HttpUrl object</returns>
        internal static HttpUrl GetUri(int fieldId)
        {
            HttpUrl uri = new HttpUrl("/+LF/prop");
            // Id 0 is reserved for the default field security descriptor and is sent as
            // id=default. Callers reach it only through the *Default* methods. Negative ids are
            // not checked here and go out unchanged.
            if (fieldId == 0)
            {
                uri.InsertQuery("id", "default");
            }
            else
            {
                // A field addressed by Id uses an id query on the service root. The name overloads
                // put the name in the path instead, so the two forms reach the same resource
                // differently.
                uri.InsertQuery("id", fieldId);
            }
            return uri;
        }

        /// <summary>
        /// Creates an HttpUrl object for service functionality rooted on a field definition name.
        /// </summary>
        /// <param name="fieldName">The Name of a field definition to append before creating an HttpUrl object.</param>
        /// <returns>An HttpUrl object</returns>
        internal static HttpUrl GetUri(string fieldName)
        {
            HttpUrl uri = new HttpUrl("/+LF/prop");
            // The name becomes a path segment. How it is escaped for the URL is left to
            // HttpUrl.AddPathComponent.
            uri.AddPathComponent(fieldName);
            return uri;
        }

        /// <summary>
        /// Creates an HttpUrl object for request so that the property information is on the LFPROP 
        /// service root path.
        /// </summary>
        internal static HttpUrl GetUri()
        {
            // The bare root, without id or name, addresses the collection of all fields. It is
            // used for enumeration, for batch rights on several ids, and for extended properties.
            return new HttpUrl("/+LF/prop");
        }

        internal static HttpUrl GetLevel2Uri(int fieldId)
        {
            HttpUrl uri = new HttpUrl("/+LF/prop");
            uri.InsertQuery("id", fieldId);
            // The l query selects a detail level of the response. GetContainingTemplates uses
            // level 2, which returns pset elements.
            uri.InsertQuery("l", "2");
            return uri;
        }

        internal static HttpUrl GetLevel2Uri(string fieldName)
        {
            HttpUrl uri = new HttpUrl("/+LF/prop");
            uri.AddPathComponent(fieldName);
            uri.InsertQuery("l", "2");
            return uri;
        }

        internal static HttpUrl GetLevel3Uri(int fieldId)
        {
            HttpUrl uri = new HttpUrl("/+LF/prop");
            uri.InsertQuery("id", fieldId);
            uri.InsertQuery("l", "3");
            return uri;
        }

        internal static HttpUrl GetLevel3Uri(string fieldName)
        {
            HttpUrl uri = new HttpUrl("/+LF/prop");
            uri.AddPathComponent(fieldName);
            uri.InsertQuery("l", "3");
            return uri;
        }

        internal static HttpUrl GetLevel5Uri(int fieldId)
        {
            HttpUrl uri = new HttpUrl("/+LF/prop");
            uri.InsertQuery("id", fieldId);
            uri.InsertQuery("l", "5");
            return uri;
        }

        internal static HttpUrl GetLevel5Uri(string fieldName)
        {
            HttpUrl uri = new HttpUrl("/+LF/prop");
            uri.AddPathComponent(fieldName);
            uri.InsertQuery("l", "5");
            return uri;
        }
    }
}
