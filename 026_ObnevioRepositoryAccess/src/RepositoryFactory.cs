using System;
using System.Collections.Generic;
using System.IO;
using Obnevio.RepositoryAccess.DialogEngine;
using System.Linq;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A factory class that encapsulates all static repository classes pertaining to structural methods.
    /// </summary>
    public class RepositoryFactory : IRepositoryFactory
    {
        /// <summary>
        /// Gets a collection of time zones of all territories.
        /// </summary>
        /// <returns>Time zones are ordered first by rule of the time zone, then
        /// alphabetically.</returns>
        /// <exception cref="InvalidOperationException">time zone service not available</exception>
        public IReadOnlyCollection<string> GetAllTimeZones(ISession session)
        {
            // This calls the server's time-zone service, which throws InvalidOperationException
            // when that service is unavailable.
            return Repository.GetAllTimeZones(session);
        }

        /// <summary>
        /// Gets a collection of time zones of a given territory.
        /// </summary>
        /// <param name="territoryCode">Specifies an ISO 3166 two letter territory code.</param>
        /// <returns>Time zones are ordered first by rule of the time zone, then
        /// alphabetically.</returns>
        /// <exception cref="InvalidOperationException">time zone service not available</exception>
        public IReadOnlyCollection<string> GetTimeZonesInTerritory(string territoryCode, ISession session)
        {
            // The territory code is an ISO 3166 two-letter code.
            return Repository.GetTimeZonesInTerritory(territoryCode, session);
        }

        /// <summary>
        /// Gets a collection of time zones of the session locale's territory.
        /// </summary>        
        /// <returns>Time zones are ordered first by rule of the time zone, then
        /// alphabetically.</returns>
        /// <exception cref="InvalidOperationException">time zone service not available</exception>
        public IReadOnlyCollection<string> GetTimeZonesOfSessionLocale(ISession session)
        {
            // The territory is taken from the session's locale.
            return Repository.GetTimeZonesOfSessionLocale(session);
        }

        /// <summary>
        /// Gets a collection of time zones with a given raw offset from
        /// Greenwich Mean Time. The raw offset doesn't include daylight savings time.
        /// </summary>
        /// <param name="rawOffset">Specifies the offset for which to get time zones.</param>
        /// <returns>Time zones are ordered first by rule of the time zone, then
        /// alphabetically.</returns>
        /// <exception cref="InvalidOperationException">time zone service not available</exception>
        public IReadOnlyCollection<string> GetTimeZonesWithOffset(int rawOffset, ISession session)
        {
            // The raw offset excludes daylight saving time.
            return Repository.GetTimeZonesWithOffset(rawOffset, session);
        }

        /// <summary>
        /// Gets an IStopwordConfiguration object that specifies a repository's stopword list
        /// for the repository's set language.
        /// </summary>
        /// <returns>
        /// An IStopwordConfiguration object.
        /// </returns>
        public IStopwordConfiguration GetStopwordConfiguration(ISession session)
        {
            // The list uses the repository's configured language.
            return Repository.GetStopwordConfiguration(session);
        }

        /// <summary>
        /// Gets an IStopwordConfiguration object that specifies a repository's stopword list for
        /// a given language.
        /// </summary>
        /// <param name="language">
        /// Specifies a language to get a stopword list for. This must be an ISO tag.
        /// </param>
        /// <returns>
        /// An IStopwordConfiguration object.
        /// </returns>
        public IStopwordConfiguration GetStopwordConfiguration(string language, ISession session)
        {
            // The language must be given as an ISO tag.
            return Repository.GetStopwordConfiguration(language, session);
        }

        /// <summary>
        ///   Gets an XML catalog containing metadata about everyPhysical entry 
        ///   included in this repository.
        /// </summary>
        /// <returns>
        ///   An ICatalog object representing each Physical entry in the
        ///   repository.
        /// </returns>
        public Catalog GetCatalog(ISession session)
        {
            // The catalog covers every physical entry, so it can be large.
            return Repository.GetCatalog(session);
        }

        /// <summary>
        ///   Gets the object representing the index configuration.
        /// </summary>
        /// <returns>
        ///  The object representing the index configuration.
        /// </returns>
        public IIndexConfiguration GetIndexConfiguration(ISession session)
        {
            // This returns the index configuration object.
            return Repository.GetIndexConfiguration(session);
        }

        /// <summary>
        /// Gets the object representing the repository properties.
        /// </summary>
        /// <returns>
        /// The object representing the properties.
        /// </returns>
        public IRepositoryOptions GetOptions(ISession session)
        {
            // This returns the repository properties object.
            return Repository.GetOptions(session);
        }

        /// <summary>
        /// Terminates a session specified by the session ID, releasing any locks and
        /// resources related to the session.
        /// </summary>
        /// <param name="sessionId">
        ///   The ID of the session to terminate.
        /// </param>
        /// <returns>
        ///   True if the session was terminated successfully; false if client 
        ///   agent for the specified session ID was no longer running.
        /// </returns>
        public bool TerminateSession(int sessionId, ISession session)
        {
            // A false result means the agent for that session was no longer running, not that the
            // call failed.
            return Repository.TerminateSession(sessionId, session);
        }


        /// <summary>
        ///   Enumerates all ongoing repository operations for all sessions.
        /// </summary>
        /// <returns>
        ///   An ILongOperationReader  used to enumerate all repository operations for all sessions.
        /// </returns>
        public ILongOperationReader EnumLongOperations(ISession session)
        {
            // This lists long operations across all sessions.
            return Repository.EnumLongOperations(session);
        }

        /// <summary>
        ///   Enumerates all ongoing repository operations for the given session ID.
        /// </summary>
        /// <param name="sessionID">
        ///   The ID of the session that owns the long operations that will be enumerated.
        /// </param>
        /// <returns>
        ///   An ILongOperationReader  used to enumerate all repository operations associated with the given session ID.
        /// </returns>
        public ILongOperationReader EnumLongOperations(int sessionID, ISession session)
        {
            // Only the given session's operations are enumerated.
            return Repository.EnumLongOperations(sessionID, session);
        }

        /// <summary>
        /// Enumerates all resident sessions.
        /// </summary>
        /// <returns>
        /// A SessionInfoReader sessions held by the repository.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// Agent lost in session validation (CR_BAD_AGENT)
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Session validation failure (CR_SESSION_FAILURE)
        /// </exception>
        public SessionInfoReader EnumSessions(ISession session)
        {
            // Failures to validate the agent or the session are raised as
            // InvalidOperationException.
            return Repository.EnumSessions(session);
        }

        /// <summary>
        ///   Returns an enumerator to iterate through the collection of sessions,
        ///   and only return the data fields that are specified.
        /// </summary>
        /// <param name="fields">
        ///   Enumerator of SessionInfoField defining what fields to return in response.
        /// </param>
        /// <returns>
        ///   An enumerator of the sessions.
        /// </returns>
        public SessionInfoReader EnumSessions(SessionInfoFields fields, ISession session)
        {
            // Only the requested fields are filled in for each session.
            return Repository.EnumSessions(fields, session);
        }

        /// <summary>
        ///   Grants a Windows user or group Log On access to the repository.
        /// </summary>
        /// <param name="ident">
        ///   The identity reference to grant Log On access.
        /// </param>
        public void GrantLogOnAccess(MileVia.Security.Principal.LFIdentityReference ident, ISession session)
        {
            // This targets a Windows user or group.
            Repository.GrantLogOnAccess(ident, session);
        }

        /// <summary>
        /// Grants a Obnevio account Log On access to the repository.
        /// </summary>
        /// <param name="acctRef">
        ///   The account reference to grant Log On access.
        /// </param>
        public void GrantLogOnAccess(IAccountReference acctRef, ISession session)
        {
            // The cast needs the concrete AccountReference type; any other IAccountReference
            // throws InvalidCastException.
            Repository.GrantLogOnAccess((AccountReference)acctRef, session);
        }

        /// <summary>
        ///   Grants a collection of Windows users or groups Log On access to the repository.
        /// </summary>
        /// <param name="idents">
        ///   The collection of identity references to grant Log On access.
        /// </param>
        public void GrantLogOnAccess(IEnumerable<MileVia.Security.Principal.LFIdentityReference> idents, ISession session)
        {
            // Grants access to several identities in a single call.
            Repository.GrantLogOnAccess(idents, session);
        }

        /// <summary>
        ///   Grants a collection of Windows users or groups Log On access to the repository.
        /// </summary>
        /// <param name="sids">
        ///   The collection of security identifiers to grant Log On access.
        /// </param>
        public void GrantLogOnAccess(IEnumerable<MileVia.Security.Principal.LFSecurityIdentifier> sids, ISession session)
        {
            // The SID form of the batch grant.
            Repository.GrantLogOnAccess(sids, session);
        }

        /// <summary>
        ///   Grants a collection of Obnevio accounts Log On access to the repository.
        /// </summary>
        /// <param name="acctRefs">
        ///   The collection of account reference to grant Log On access.
        /// </param>
        public void GrantLogOnAccess(IEnumerable<IAccountReference> acctRefs, ISession session)
        {
            // The casts are deferred by Select and run as the static API enumerates, so a bad
            // element fails partway through.
            Repository.GrantLogOnAccess(acctRefs.Select(ar => (AccountReference)ar), session);
        }

        /// <summary>
        ///   Denies a Windows user or group Log On access to the repository.
        /// </summary>
        /// <param name="ident">
        ///   The identity reference to deny Log On access.
        /// </param>
        public void DenyLogOnAccess(MileVia.Security.Principal.LFIdentityReference ident, ISession session)
        {
            // Denying Log On access is separate from revoking a grant.
            Repository.DenyLogOnAccess(ident, session);
        }

        /// <summary>
        ///   Denies a Obnevio account Log On access to the repository.
        /// </summary>
        /// <param name="acctRef">
        ///   The account reference to deny Log On access.
        /// </param>
        public void DenyLogOnAccess(IAccountReference acctRef, ISession session)
        {
            // The concrete AccountReference type is needed.
            Repository.DenyLogOnAccess((AccountReference)acctRef, session);
        }

        /// <summary>
        ///   Denies a collection of Windows users or groups Log On access to the repository.
        /// </summary>
        /// <param name="idents">
        ///   The collection of identity references to deny Log On access.
        /// </param>
        public void DenyLogOnAccess(IEnumerable<MileVia.Security.Principal.LFIdentityReference> idents, ISession session)
        {
            // Denies several identities in a single call.
            Repository.DenyLogOnAccess(idents, session);
        }

        /// <summary>
        ///   Denies a collection of Windows users or groups Log On access to the repository.
        /// </summary>
        /// <param name="sids">
        ///   The collection of security identifiers to deny Log On access.
        /// </param>
        public void DenyLogOnAccess(IEnumerable<MileVia.Security.Principal.LFSecurityIdentifier> sids, ISession session)
        {
            // The SID form of the batch deny.
            Repository.DenyLogOnAccess(sids, session);
        }

        /// <summary>
        ///   Denies a collection of Obnevio accounts Log On access to the repository.
        /// </summary>
        /// <param name="acctRefs">
        ///   The collection of account references to deny Log On access.
        /// </param>
        public void DenyLogOnAccess(IEnumerable<IAccountReference> acctRefs, ISession session)
        {
            // The casts are deferred until enumeration, as in the batch grant.
            Repository.DenyLogOnAccess(acctRefs.Select(ar => (AccountReference)ar), session);
        }

        /// <summary>
        ///   Revokes Log On access from a Obnevio account from the repository.
        /// </summary>
        /// <param name="acctRef">
        ///   The account reference to revoke Log On access.
        /// </param>
        public void RevokeLogOnAccess(IAccountReference acctRef, ISession session)
        {
            // Revoking removes the entry for the account rather than adding a denial.
            Repository.RevokeLogOnAccess((AccountReference)acctRef, session);
        }

        /// <summary>
        ///   Revokes a Windows user or group from Log On access from the repository.
        /// </summary>
        /// <param name="ident">
        ///   The identity reference to revoke Log On access.
        /// </param>
        public void RevokeLogOnAccess(MileVia.Security.Principal.LFIdentityReference ident, ISession session)
        {
            // This is the identity form of revoke.
            Repository.RevokeLogOnAccess(ident, session);
        }


        /// <summary>
        ///   Revokes a collection of Windows users or groups Log On access from the repository.
        /// </summary>
        /// <param name="idents">
        ///   The collection of identity references to revoke Log On access.
        /// </param>
        public void RevokeLogOnAccess(IEnumerable<MileVia.Security.Principal.LFIdentityReference> idents, ISession session)
        {
            // Revokes several identities in a single call.
            Repository.RevokeLogOnAccess(idents, session);
        }


        /// <summary>
        ///   Revokes a collection of Windows users or groups Log On access from the repository.
        /// </summary>
        /// <param name="sids">
        ///   The collection of security identifiers to revoke Log On access.
        /// </param>
        public void RevokeLogOnAccess(IEnumerable<MileVia.Security.Principal.LFSecurityIdentifier> sids, ISession session)
        {
            // The SID form of the batch revoke.
            Repository.RevokeLogOnAccess(sids, session);
        }


        /// <summary>
        ///   Revokes a collection of Obnevio accounts Log On access from the repository.
        /// </summary>
        /// <param name="accountRefs">
        ///   The collection of account references to revoke Log On access.
        /// </param>
        public void RevokeLogOnAccess(IEnumerable<IAccountReference> accountRefs, ISession session)
        {
            // The casts are deferred until enumeration, as in the batch grant.
            Repository.RevokeLogOnAccess(accountRefs.Select(ar => (AccountReference)ar), session);
        }

        /// <summary>
        ///   Gets a collection of drive letters accessible by Obnevio Rio.
        /// </summary>
        /// <param name="types">
        ///   Specifies the types of drive letters being requested.
        /// </param>
        /// <returns>
        ///   A collection where the keys are the drive letters and the values are 
        ///   the drive types.
        /// </returns>
        public IReadOnlyCollection<KeyValuePair<string, DriveType>> GetDriveLetters(DriveType types, ISession session)
        {
            // Keys are drive letters and values are drive types, filtered by the types argument.
            return Repository.GetDriveLetters(types, session);
        }

        /// <summary>
        ///   Gets a collection of directory names from the directory path specified by the parent folder path.
        /// </summary>
        /// <param name="parentPath">
        ///   Specifies the directory whose directory names to get.
        /// </param>
        /// <returns>
        ///   A collection of directory names.
        /// </returns>
        public IReadOnlyCollection<string> GetDirectoryNames(string parentPath, ISession session)
        {
            // These directory names are read from the server's file system, not from the
            // repository.
            return Repository.GetDirectoryNames(parentPath, session);
        }

        /// <summary>
        ///   Gets a collection of file extensions from the resident file types.
        /// </summary>
        /// <returns>
        ///   A collection of search extensions.
        /// </returns>
        public IReadOnlyCollection<string> GetAllExtensions(ISession session)
        {
            // The extensions come from the resident file types.
            return Repository.GetAllExtensions(session);
        }

        /// <summary>
        ///   Gets all the indexable file types.
        /// </summary>
        /// <returns>
        ///   A collection of FileType.
        /// </returns>
        public IReadOnlyCollection<FileType> GetAllIndexableFileTypes(ISession session)
        {
            // Only file types that can be indexed are returned.
            return Repository.GetAllIndexableFileTypes(session);
        }
    }
}
