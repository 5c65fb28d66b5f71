using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Obnevio.HttpClient;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Static helper class for working with entries.
    /// </summary>
    /// <remarks>
    /// <para>Entries that are identified by paths are identified
    /// using rooted paths (i.e., paths that specify the full
    /// path to the entry starting from the top-most folder in
    /// the repository.)</para>
    /// <para>Unless otherwise specified, operations that modify an entry in
    /// the repository to acquire a lock on the entry.  Therefore, operations
    /// such as modifying metadata, renaming, moving, copying, and deleting
    /// the entry can only be performed by the session that originally edited
    /// the entry.</para>
    /// </remarks>
    public static class Entry
    {
        /// <summary>
        /// Returns an object representing information about an existing entry.
        /// </summary>
        /// <param name="entryId">The entry ID of an existing entry in the repository.</param>
        /// <param name="session">The session through which entry will be retrieved.</param>
        /// <returns>An object representing information about an existing entry.</returns>
        /// <exception cref="ObjectNotFoundException">The entry could not found on server.</exception>
        /// <exception cref="ServerException">An internal error occurs on the server.</exception>
        /// <exception cref="ServerConnectionException">A connection to the repository could not be established.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The value of <paramref name="entryId"/> is zero or negative.</exception>
        /// <exception cref="ArgumentNullException">At least 1 required function argument is a null reference.</exception>
        public static EntryInfo GetEntryInfo(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetFromServer(GetUri(entryId), -1, true, session);
        }

        /// <summary>
        /// Returns an object representing information about an existing entry.
        /// </summary>
        /// <param name="path">The path that identifies the entry from a top-level folder.</param>
        /// <param name="session">The session through which entry will be retrieved.</param>
        /// <returns>An object representing information about an existing entry.</returns>
        /// <exception cref="ObjectNotFoundException">The entry could not found on server.</exception>
        /// <exception cref="ServerException">An internal error occurs on the server.</exception>
        /// <exception cref="ServerConnectionException">A connection to the repository could not be established.</exception>
        /// <exception cref="ArgumentException">At least 1 required function argument is an invalid value.</exception>
        /// <exception cref="ArgumentNullException">At least 1 required function argument is a null reference.</exception>
        public static EntryInfo GetEntryInfo(string path, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetFromServer(GetUri(path), -1, true, session);
        }

        /// <summary>
        /// Returns an object representing information about an existing entry.
        /// </summary>
        /// <param name="entryUuid">The entry UUID of an existing entry in the repository.</param>
        /// <param name="session">The session through which entry will be retrieved.</param>
        /// <returns>An object representing information about an existing entry.</returns>
        /// <exception cref="ObjectNotFoundException">The entry could not found on server.</exception>
        /// <exception cref="ServerException">An internal error occurs on the server.</exception>
        /// <exception cref="ServerConnectionException">A connection to the repository could not be established.</exception>
        /// <exception cref="ArgumentException">At least 1 required function argument is an invalid value.</exception>
        /// <exception cref="ArgumentNullException">At least 1 required function argument is a null reference.</exception>
        public static EntryInfo GetEntryInfo(Guid entryUuid, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryUuid == Guid.Empty)
            {
                throw new ArgumentException(Properties.Resources.EIC_NOT_IDENTIFIED, "entryUuid");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetFromServer(GetUri(entryUuid), -1, true, session);
        }

        /// <summary>
        /// Returns an object representing information about a child entry.
        /// </summary>
        /// <param name="parentFolder">An object representing information about the parent folder.</param>
        /// <param name="childName">The name of the entry that is a child of <paramref name="parentFolder"/>.</param>
        /// <param name="session">The session through which entry will be retrieved.</param>
        /// <returns>An object representing information about the entry.</returns>
        /// <exception cref="ObjectNotFoundException">The entry could not found on server.</exception>
        /// <exception cref="ServerException">An internal error occurs on the server.</exception>
        /// <exception cref="ServerConnectionException">A connection to the repository could not be established.</exception>
        /// <exception cref="MalformedDataException">The parent folder object specified in <paramref name="parentFolder"/> is of an incorrect type or excessive data was retrieved from server.</exception>
        /// <exception cref="ArgumentException">At least 1 required function argument is an invalid value.</exception>
        /// <exception cref="ArgumentNullException">At least 1 required function argument is a null reference.</exception>
        public static EntryInfo GetEntryInfo(FolderInfo parentFolder, string childName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (parentFolder == null)
            {
                throw new ArgumentNullException("parentFolder");
            }
            if (string.IsNullOrEmpty(childName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "childName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetFromServer(GetUri(EntryPath.Make(parentFolder.Path, childName)), -1, true, session);
        }

        /// <summary>
        /// Tries to retrieve entry information, preferring not to throw an ObjectNotFoundException is the specified entry could not be found.
        /// </summary>
        /// <param name="entryId">The entry ID of an existing entry in the repository.</param>
        /// <param name="session">The session through which entry will be retrieved.</param>
        /// <returns>An object representing information about an existing entry, in <paramref name="entryId"/>, or null if the specified entry could not be found.</returns>
        /// <exception cref="ServerException">An internal error occurs on the server.</exception>
        /// <exception cref="ServerConnectionException">A connection to the repository could not be established.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The value of <paramref name="entryId"/> is zero or negative.</exception>
        /// <exception cref="ArgumentNullException">At least 1 required function argument is a null reference.</exception>
        public static EntryInfo TryGetEntryInfo(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetFromServer(GetUri(entryId), -1, false, session);
        }

        /// <summary>
        /// Tries to retrieve entry information, preferring not to throw an ObjectNotFoundException is the specified entry could not be found.
        /// </summary>
        /// <param name="path">The path that identifies the entry from a top-level folder.</param>
        /// <param name="session">The session through which entry will be retrieved.</param>
        /// <returns>An object representing information about an existing entry, in <paramref name="path"/>, or null if the specified entry could not be found.</returns>
        /// <exception cref="ServerException">An internal error occurs on the server.</exception>
        /// <exception cref="ServerConnectionException">A connection to the repository could not be established.</exception>
        /// <exception cref="ArgumentException">At least 1 required function argument is an invalid value.</exception>
        /// <exception cref="ArgumentNullException">At least 1 required function argument is a null reference.</exception>
        public static EntryInfo TryGetEntryInfo(string path, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetFromServer(GetUri(path), -1, false, session);
        }

        /// <summary>
        /// Tries to retrieve entry information, preferring not to throw an ObjectNotFoundException is the specified entry could not be found.
        /// </summary>
        /// <param name="entryUuid">The entry UUID of an existing entry in the repository.</param>
        /// <param name="session">The session through which entry will be retrieved.</param>
        /// <returns>An object representing information about an existing entry, in <paramref name="entryUuid"/>, or null if the specified entry could not be found.</returns>
        /// <exception cref="ServerException">An internal error occurs on the server.</exception>
        /// <exception cref="ServerConnectionException">A connection to the repository could not be established.</exception>
        /// <exception cref="ArgumentException">At least 1 required function argument is an invalid value.</exception>
        /// <exception cref="ArgumentNullException">At least 1 required function argument is a null reference.</exception>
        public static EntryInfo TryGetEntryInfo(Guid entryUuid, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryUuid == Guid.Empty)
            {
                throw new ArgumentException(Properties.Resources.EIC_NOT_IDENTIFIED, "entryUuid");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetFromServer(GetUri(entryUuid), -1, false, session);
        }

        /// <summary>
        /// Tries to retrieve entry information, preferring not to throw an ObjectNotFoundException is the specified entry could not be found.
        /// </summary>
        /// <param name="parentFolder">An object representing information about the parent folder.</param>
        /// <param name="childName">The name of the entry that is a child of <paramref name="parentFolder"/>.</param>
        /// <param name="session">The session through which entry will be retrieved.</param>
        /// <returns>An object representing information about the entry, or null if the specified entry could not be found.</returns>
        /// <exception cref="ServerException">An internal error occurs on the server.</exception>
        /// <exception cref="ServerConnectionException">A connection to the repository could not be established.</exception>
        /// <exception cref="MalformedDataException">The parent folder object specified in <paramref name="parentFolder"/> is of an incorrect type or excessive data was retrieved from server.</exception>
        /// <exception cref="ArgumentException">At least 1 required function argument is an invalid value.</exception>
        /// <exception cref="ArgumentNullException">At least 1 required function argument is a null reference.</exception>
        public static EntryInfo TryGetEntryInfo(FolderInfo parentFolder, string childName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (parentFolder == null)
            {
                throw new ArgumentNullException("parentFolder");
            }
            if (string.IsNullOrEmpty(childName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "childName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetFromServer(GetUri(EntryPath.Make(parentFolder.Path, childName)), -1, false, session);
        }

        /// <summary>
        /// Retrieves auto-alias target entry information that exists in the repository for a shortcut.
        /// </summary>
        /// <param name="shortcutId">The entry ID that identifies a shortcut in the repository.</param>
        /// <param name="session">The session through which entry will be retrieved.</param>
        /// <returns>An object representing information about the shortcut target entry that exists in the repository.</returns>
        /// <exception cref="ObjectNotFoundException">The entry could not found on server.</exception>
        /// <exception cref="ServerException">An internal error occurs on the server.</exception>
        /// <exception cref="ServerConnectionException">A connection to the repository could not be established.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The value of <paramref name="shortcutId"/> is zero or negative.</exception>
        /// <exception cref="ArgumentNullException">At least 1 required function argument is a null reference.</exception>
        /// <remarks>
        /// <para>If <paramref name="shortcutId"/> identifies an entry that is not a shortcut, the object returned
        /// can be cast to one of the following types, depending on the value of the <see cref="EntryInfo.EntryType"/>
        /// property:</para>
        /// <list type="bullet">
        ///     <item><description><see cref="FolderInfo"/> for EntryType.Folder.</description></item>
        ///     <item><description><see cref="AudioFileInfo"/> for EntryType.AudioFile.</description></item>
        ///     <item><description><see cref="ImageFileInfo"/> for EntryType.ImageFile.</description></item>
        ///     <item><description><see cref="MSDocInfo"/> for EntryType.MSDoc.</description></item>
        ///     <item><description><see cref="DocInfo"/> for EntryType.Document.</description></item>
        ///     <item><description><see cref="ShortcutInfo"/> for EntryType.Shortcut.</description></item>
        /// </list>
        /// </remarks>
        public static EntryInfo GetShortcutTarget(int shortcutId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (shortcutId < 1)
            {
                throw new ArgumentOutOfRangeException("shortcutId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetFromServer(GetUri(shortcutId), 1, true, session);
        }

        /// <summary>
        /// Retrieves auto-alias target entry information that exists in the repository for a shortcut.
        /// </summary>
        /// <param name="shortcutPath">The path that identifies a shortcut from a top-level folder.</param>
        /// <param name="session">The session through which entry will be retrieved.</param>
        /// <returns>An object representing information about the shortcut target entry that exists in the repository.</returns>
        /// <exception cref="ObjectNotFoundException">The entry could not found on server.</exception>
        /// <exception cref="ServerException">An internal error occurs on the server.</exception>
        /// <exception cref="ServerConnectionException">A connection to the repository could not be established.</exception>
        /// <exception cref="ArgumentException">At least 1 required function argument is an invalid value.</exception>
        /// <exception cref="ArgumentNullException">At least 1 required function argument is a null reference.</exception>
        /// <remarks>
        /// <para>If <paramref name="shortcutPath"/> identifies an entry that is not a shortcut, the object returned
        /// can be cast to one of the following types, depending on the value of the <see cref="EntryInfo.EntryType"/>
        /// property:</para>
        /// <list type="bullet">
        ///     <item><description><see cref="FolderInfo"/> for EntryType.Folder.</description></item>
        ///     <item><description><see cref="AudioFileInfo"/> for EntryType.AudioFile.</description></item>
        ///     <item><description><see cref="ImageFileInfo"/> for EntryType.ImageFile.</description></item>
        ///     <item><description><see cref="MSDocInfo"/> for EntryType.MSDoc.</description></item>
        ///     <item><description><see cref="DocInfo"/> for EntryType.Document.</description></item>
        ///     <item><description><see cref="ShortcutInfo"/> for EntryType.Shortcut.</description></item>
        /// </list>
        /// </remarks>
        public static EntryInfo GetShortcutTarget(string shortcutPath, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (shortcutPath == null)
            {
                throw new ArgumentNullException("shortcutPath");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetFromServer(GetUri(shortcutPath), 1, true, session);
        }

        /// <summary>
        /// Retrieves auto-alias target entry information that exists in the repository for a shortcut.
        /// </summary>
        /// <param name="shortcutUuid">The entry UUID of a shortcut in the repository.</param>
        /// <param name="session">The session through which entry will be retrieved.</param>
        /// <returns>An object representing information about the shortcut target entry that exists in the repository.</returns>
        /// <exception cref="ObjectNotFoundException">The entry could not found on server.</exception>
        /// <exception cref="ServerException">An internal error occurs on the server.</exception>
        /// <exception cref="ServerConnectionException">A connection to the repository could not be established.</exception>
        /// <exception cref="ArgumentException">At least 1 required function argument is an invalid value.</exception>
        /// <exception cref="ArgumentNullException">At least 1 required function argument is a null reference.</exception>
        /// <remarks>
        /// <para>If <paramref name="shortcutUuid"/> identifies an entry that is not a shortcut, the object returned
        /// can be cast to one of the following types, depending on the value of the <see cref="EntryInfo.EntryType"/>
        /// property:</para>
        /// <list type="bullet">
        ///     <item><description><see cref="FolderInfo"/> for EntryType.Folder.</description></item>
        ///     <item><description><see cref="AudioFileInfo"/> for EntryType.AudioFile.</description></item>
        ///     <item><description><see cref="ImageFileInfo"/> for EntryType.ImageFile.</description></item>
        ///     <item><description><see cref="MSDocInfo"/> for EntryType.MSDoc.</description></item>
        ///     <item><description><see cref="DocInfo"/> for EntryType.Document.</description></item>
        ///     <item><description><see cref="ShortcutInfo"/> for EntryType.Shortcut.</description></item>
        /// </list>
        /// </remarks>
        public static EntryInfo GetShortcutTarget(Guid shortcutUuid, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (shortcutUuid == Guid.Empty)
            {
                throw new ArgumentException(Properties.Resources.EIC_NOT_IDENTIFIED, "shortcutUuid");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetFromServer(GetUri(shortcutUuid), 1, true, session);
        }

        /// <summary>
        /// Retrieves auto-alias target entry information that exists in the repository for a shortcut.
        /// </summary>
        /// <param name="parentFolder">An object representing information about the parent folder.</param>
        /// <param name="shortcutName">The name of the shortcut that is a child of <paramref name="parentFolder"/>.</param>
        /// <param name="session">The session through which entry will be retrieved.</param>
        /// <returns>An object representing information about the shortcut target entry that exists in the repository.</returns>
        /// <exception cref="ObjectNotFoundException">The entry could not found on server.</exception>
        /// <exception cref="ServerException">An internal error occurs on the server.</exception>
        /// <exception cref="ServerConnectionException">A connection to the repository could not be established.</exception>
        /// <exception cref="ArgumentException">At least 1 required function argument is an invalid value.</exception>
        /// <exception cref="ArgumentNullException">At least 1 required function argument is a null reference.</exception>
        /// <remarks>
        /// <para>If <paramref name="shortcutName"/> identifies an entry that is not a shortcut, the object returned
        /// can be cast to one of the following types, depending on the value of the <see cref="EntryInfo.EntryType"/>
        /// property:</para>
        /// <list type="bullet">
        ///     <item><description><see cref="FolderInfo"/> for EntryType.Folder.</description></item>
        ///     <item><description><see cref="AudioFileInfo"/> for EntryType.AudioFile.</description></item>
        ///     <item><description><see cref="ImageFileInfo"/> for EntryType.ImageFile.</description></item>
        ///     <item><description><see cref="MSDocInfo"/> for EntryType.MSDoc.</description></item>
        ///     <item><description><see cref="DocInfo"/> for EntryType.Document.</description></item>
        ///     <item><description><see cref="ShortcutInfo"/> for EntryType.Shortcut.</description></item>
        /// </list>
        /// </remarks>
        public static EntryInfo GetShortcutTarget(FolderInfo parentFolder, string shortcutName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (parentFolder == null)
            {
                throw new ArgumentNullException("parentFolder");
            }
            if (string.IsNullOrEmpty(shortcutName))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "shortcutName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetFromServer(GetUri(EntryPath.Make(parentFolder.Path, shortcutName)), 1, true, session);
        }

        /// <summary>
        /// Retrieves the value of the specified entry field from the repository.
        /// </summary>
        /// <param name="entryId">The entry ID that identifies an existing entry in the repository.</param>
        /// <param name="fieldName">The field whose value will be retrieved.</param>
        /// <param name="session">The session through which entry will be retrieved.</param>
        /// <returns>
        /// <para>An object representing the value of an entry field.</para>
        /// <para>The type of the object can be one of the types listed as constant definitions in the FieldType class:</para>
        ///  <list type="bullet">
        ///   <item><description><see cref="T:string"/> for FieldType.Alpha.</description></item>
        ///   <item><description><see cref="T:long"/> for FieldType.Long.</description></item>
        ///   <item><description><see cref="T:double"/> for FieldType.Double.</description></item>
        ///   <item><description><see cref="T:System.DateTime"/> for FieldType.DateTime.</description></item>
        /// </list>
        /// <para><b>NOTE: </b> The exact type of object returned for a particular field is guaranteed to
        /// remain the same for a particular field for a particular repository.  If
        /// the version of RepositoryAccess in the application is not the same as the version
        /// of RepositoryAccess used by the Client class whose GetFieldValue method generate
        /// the object returned, then the caller must scan the available FieldInfos for the
        /// specified entry and the field value's FieldDefID (which will be constant) in order
        /// to determine which definition corresponds to the field value returned.
        /// For example, calls to the FieldInfo.GetEnumDefFromDefID function with the FieldValue
        /// as the parameter will determine if the object returned by GetFieldValue should be
        /// treated as an enumerated value.
        /// </para></returns>
        /// <exception cref="ObjectNotFoundException">The entry could not found on server.</exception>
        /// <exception cref="ServerException">An internal error occurs on the server.</exception>
        /// <exception cref="ServerConnectionException">A connection to the repository could not be established.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The value of <paramref name="entryId"/> is zero or negative.</exception>
        /// <exception cref="ArgumentException">At least 1 required function argument is an invalid value.</exception>
        /// <exception cref="ArgumentNullException">At least 1 required function argument is a null reference.</exception>
        /// <exception cref="ObnevioRepositoryException">The entry field could not found on server.</exception>
        public static object GetFieldValue(int entryId, string fieldName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (string.IsNullOrEmpty(fieldName))
            {
                throw new System.ArgumentException("Field name argument cannot be null or empty.", "fieldName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // All field values are fetched and the named one is picked out locally. A missing
            // field raises repository error 9180, not ObjectNotFoundException.
            FieldValueCollection newFields = GetFieldValueFromServer(GetUri(entryId), session);
            object value;
            if (newFields.TryGetValue(fieldName, out value))
            {
                return value;
            }
            throw new ObnevioRepositoryException(9180);
        }

        /// <summary>
        /// Retrieves the value of the specified entry field from the repository.
        /// </summary>
        /// <param name="path">The path that identifies the entry from a top-level folder.</param>
        /// <param name="fieldName">The field whose value will be retrieved.</param>
        /// <param name="session">The session through which entry will be retrieved.</param>
        /// <returns>
        /// <para>An object representing the value of an entry field.</para>
        /// <para>The type of the object can be one of the types listed as constant definitions in the FieldType class:</para>
        ///  <list type="bullet">
        ///   <item><description><see cref="T:string"/> for FieldType.Alpha.</description></item>
        ///   <item><description><see cref="T:long"/> for FieldType.Long.</description></item>
        ///   <item><description><see cref="T:double"/> for FieldType.Double.</description></item>
        ///   <item><description><see cref="T:System.DateTime"/> for FieldType.DateTime.</description></item>
        /// </list>
        /// <para><b>NOTE: </b> The exact type of object returned for a particular field is guaranteed to
        /// remain the same for a particular field for a particular repository.  If
        /// the version of RepositoryAccess in the application is not the same as the version
        /// of RepositoryAccess used by the Client class whose GetFieldValue method generate
        /// the object returned, then the caller must scan the available FieldInfos for the
        /// specified entry and the field value's FieldDefID (which will be constant) in order
        /// to determine which definition corresponds to the field value returned.
        /// For example, calls to the FieldInfo.GetEnumDefFromDefID function with the FieldValue
        /// as the parameter will determine if the object returned by GetFieldValue should be
        /// treated as an enumerated value.
        /// </para></returns>
        /// <exception cref="ObjectNotFoundException">The entry could not found on server.</exception>
        /// <exception cref="ServerException">An internal error occurs on the server.</exception>
        /// <exception cref="ServerConnectionException">A connection to the repository could not be established.</exception>
        /// <exception cref="ArgumentException">At least 1 required function argument is an invalid value.</exception>
        /// <exception cref="ArgumentNullException">At least 1 required function argument is a null reference.</exception>
        /// <exception cref="ObnevioRepositoryException">The entry field could not found on server.</exception>
        public static object GetFieldValue(string path, string fieldName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // This overload requires a rooted path starting with a backslash. The path overload of
            // GetFieldValues accepts any non-null path.
            if (path == null || !path.StartsWith("\\", StringComparison.Ordinal))
            {
                throw new ArgumentException("Entry path is invalid.", "path");
            }
            if (string.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException("Field name cannot be null or empty.", "fieldName");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            FieldValueCollection newFields = GetFieldValueFromServer(GetUri(path), session);
            object value;
            if (newFields.TryGetValue(fieldName, out value))
            {
                return value;
            }
            throw new ObnevioRepositoryException(9180);
        }

        /// <summary>
        /// Retrieves the values of all fields for the specified entry.
        /// </summary>
        /// <param name="entryId">The entry ID that identifies an existing entry in the repository.</param>
        /// <param name="session">The session through which entry will be retrieved.</param>
        /// <returns>An object representing the values of all fields of an existing entry.</returns>
        /// <exception cref="ObjectNotFoundException">The entry could not found on server.</exception>
        /// <exception cref="ServerException">An internal error occurs on the server.</exception>
        /// <exception cref="ServerConnectionException">A connection to the repository could not be established.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The value of <paramref name="entryId"/> is zero or negative.</exception>
        /// <exception cref="ArgumentNullException">At least 1 required function argument is a null reference.</exception>
        public static FieldValueCollection GetFieldValues(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetFieldValueFromServer(GetUri(entryId), session);
        }

        /// <summary>
        /// Retrieves the values of all fields for the specified entry.
        /// </summary>
        /// <param name="path">The path that identifies the entry from a top-level folder.</param>
        /// <param name="session">The session through which entry will be retrieved.</param>
        /// <returns>An object representing the values of all fields of an existing entry.</returns>
        /// <exception cref="ObjectNotFoundException">The entry could not found on server.</exception>
        /// <exception cref="ServerException">An internal error occurs on the server.</exception>
        /// <exception cref="ServerConnectionException">A connection to the repository could not be established.</exception>
        /// <exception cref="ArgumentNullException">At least 1 required function argument is a null reference.</exception>
        public static FieldValueCollection GetFieldValues(string path, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetFieldValueFromServer(GetUri(path), session);
        }

        /// <summary>
        /// Permanently removes an entry from the repository.
        /// </summary>
        /// <remarks>
        /// In the event of an exception, the entry may or may not be deleted. Because deletion is a
        /// non-recoverable exception, extra checks should be made to prevent deletion of entries in
        /// a read-only fashion. The entry must be in a locked state prior to entering this method.
        /// </remarks>
        /// <param name="entryId">The entry ID that identifies an existing entry in the repository.</param>
        /// <param name="session">The session through which entry will be deleted.</param>
        /// <exception cref="ObjectNotFoundException">The entry could not found on server.</exception>
        /// <exception cref="ServerException">An internal error occurs on the server.</exception>
        /// <exception cref="ServerConnectionException">A connection to the repository could not be established.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The value of <paramref name="entryId"/> is zero or negative.</exception>
        /// <exception cref="ArgumentNullException">At least 1 required function argument is a null reference.</exception>
        public static void Delete(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The session's lock for this ID is presented if there is one. Otherwise
            // DeleteFromServer tries to claim the lock the entry reports.
            DeleteFromServer(GetUri(entryId), SessionHelper.GetLockForId(session, entryId), true, false, EntryNameOption.None, session);
        }

        /// <summary>
        /// Permanently removes an entry from the repository with options for performing the operation asynchronously.
        /// </summary>
        /// <param name="entryId">The entry ID that identifies an existing entry in the repository.</param>
        /// <param name="session">The session through which entry will be deleted.</param>
        /// <returns>
        /// Returns a LongOperation object that monitors the completion of the operation; if the
        /// operation completes synchronously, returns null.
        /// </returns>
        /// <exception cref="ObjectNotFoundException">The entry could not found on server.</exception>
        /// <exception cref="ServerException">An internal error occurs on the server.</exception>
        /// <exception cref="ServerConnectionException">A connection to the repository could not be established.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The value of <paramref name="entryId"/> is zero or negative.</exception>
        /// <exception cref="ArgumentNullException">At least 1 required function argument is a null reference.</exception>
        /// <remarks>
        /// In the event of an exception, the entry may or may not be deleted. Because deletion is a
        /// non-recoverable exception, extra checks should be made to prevent deletion of entries in
        /// a read-only fashion. The entry must be in a locked state prior to entering this method.
        /// </remarks>
        public static LongOperation DeleteAsync(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return DeleteFromServer(GetUri(entryId), SessionHelper.GetLockForId(session, entryId), true, true, EntryNameOption.None, session);
        }

        /// <summary>
        /// Permanently removes the entry at the specified path from the repository.
        /// </summary>
        public static void Delete(string path, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            DeleteFromServer(GetUri(path), SessionHelper.GetLockForPath(session, path), true, false, EntryNameOption.None, session);
        }

        /// <summary>
        /// Permanently removes the entry at the specified path as a long operation.
        /// </summary>
        public static LongOperation DeleteAsync(string path, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return DeleteFromServer(GetUri(path), SessionHelper.GetLockForPath(session, path), true, true, EntryNameOption.None, session);
        }

        /// <summary>
        /// Permanently removes an entry from the repository using the given options.
        /// </summary>
        public static void Delete(int entryId, EntryNameOption options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            DeleteFromServer(GetUri(entryId), SessionHelper.GetLockForId(session, entryId), true, false, options, session);
        }

        /// <summary>
        /// Permanently removes an entry as a long operation using the given options.
        /// </summary>
        public static LongOperation DeleteAsync(int entryId, EntryNameOption options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return DeleteFromServer(GetUri(entryId), SessionHelper.GetLockForId(session, entryId), true, true, options, session);
        }

        /// <summary>
        /// Permanently removes the entry at the specified path using the given options.
        /// </summary>
        public static void Delete(string path, EntryNameOption options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            DeleteFromServer(GetUri(path), SessionHelper.GetLockForPath(session, path), true, false, options, session);
        }

        /// <summary>
        /// Permanently removes the entry at the specified path as a long operation using the given options.
        /// </summary>
        public static LongOperation DeleteAsync(string path, EntryNameOption options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return DeleteFromServer(GetUri(path), SessionHelper.GetLockForPath(session, path), true, true, options, session);
        }

        /// <summary>
        /// Copies an entry to a new path.
        /// </summary>
        /// <returns>The entry ID of the copy.</returns>
        public static int Copy(string existingPath, string newPath, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return Copy(existingPath, newPath, EntryNameOption.None, session);
        }

        /// <summary>
        /// Copies an entry to a new path using the given options.
        /// </summary>
        /// <returns>The entry ID of the copy.</returns>
        public static int Copy(string existingPath, string newPath, EntryNameOption flag, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return Copy(existingPath, newPath, "", flag, session);
        }

        /// <summary>
        /// Copies an entry to a new path and volume using the given options.
        /// </summary>
        /// <returns>The entry ID of the copy.</returns>
        public static int Copy(string existingPath, string newPath, string targetVol, EntryNameOption flag, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (existingPath == null)
            {
                throw new ArgumentNullException("existingPath");
            }
            if (newPath == null)
            {
                throw new ArgumentNullException("newPath");
            }
            // Only the last path component is validated client-side, using the same rules as
            // IsValidEntryName.
            if (!IsValidEntryName(EntryPath.GetEntryName(newPath)))
            {
                throw new ArgumentException("Entry name is invalid.", "newPath");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The copy's ID is 0 if the server omits X-LF-ID.
            int newId = 0;
            SendCopyRequest(GetUri(existingPath), GetUri(newPath), targetVol, flag, out newId, false, session);
            return newId;
        }

        /// <summary>
        /// Copies an entry to a new path and volume, returning the path actually used.
        /// </summary>
        /// <returns>The entry ID of the copy.</returns>
        public static int Copy(string existingPath, string newPath, string targetVol, EntryNameOption flags, out string realPath, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (existingPath == null)
            {
                throw new ArgumentNullException("existingPath");
            }
            if (newPath == null)
            {
                throw new ArgumentNullException("newPath");
            }
            if (!IsValidEntryName(EntryPath.GetEntryName(newPath)))
            {
                throw new ArgumentException("Entry name is invalid.", "newPath");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            int newId;
            SendCopyRequest(GetUri(existingPath), GetUri(newPath), targetVol, flags, out newId, false, newPath, out realPath, session);
            return newId;
        }

        /// <summary>
        /// Copies an entry to a new path as a long operation.
        /// </summary>
        public static LongOperation CopyAsync(string existingPath, string newPath, out int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return CopyAsync(existingPath, newPath, EntryNameOption.None, out entryId, session);
        }

        /// <summary>
        /// Copies an entry to a new path as a long operation using the given options.
        /// </summary>
        public static LongOperation CopyAsync(string existingPath, string newPath, EntryNameOption flag, out int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return CopyAsync(existingPath, newPath, "", flag, out entryId, session);
        }

        /// <summary>
        /// Copies an entry to a new path and volume as a long operation using the given options.
        /// </summary>
        public static LongOperation CopyAsync(string existingPath, string newPath, string targetVol, EntryNameOption flag, out int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (existingPath == null)
            {
                throw new ArgumentNullException("existingPath");
            }
            if (newPath == null)
            {
                throw new ArgumentNullException("newPath");
            }
            if (!IsValidEntryName(EntryPath.GetEntryName(newPath)))
            {
                throw new ArgumentException("Entry name is invalid.", "newPath");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return SendCopyRequest(GetUri(existingPath), GetUri(newPath), targetVol, flag, out entryId, true, session);
        }

        /// <summary>
        /// Copies an entry to a new path and volume as a long operation, returning the path actually used.
        /// </summary>
        public static LongOperation CopyAsync(string existingPath, string newPath, string targetVol, EntryNameOption flags, out string realPath, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (existingPath == null)
            {
                throw new ArgumentNullException("existingPath");
            }
            if (newPath == null)
            {
                throw new ArgumentNullException("newPath");
            }
            if (!IsValidEntryName(EntryPath.GetEntryName(newPath)))
            {
                throw new ArgumentException("Entry name is invalid.", "newPath");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            int newId;
            return SendCopyRequest(GetUri(existingPath), GetUri(newPath), targetVol, flags, out newId, true, newPath, out realPath, session);
        }

        /// <summary>
        /// Moves an entry to a new path.
        /// </summary>
        /// <returns>The path of the entry after the move.</returns>
        public static string Move(int existingEntryId, string newPath, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return Move(existingEntryId, newPath, EntryNameOption.None, session);
        }

        /// <summary>
        /// Moves an entry to a new path using the given options.
        /// </summary>
        /// <returns>The path of the entry after the move.</returns>
        public static string Move(int existingEntryId, string newPath, EntryNameOption flag, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (existingEntryId < 1)
            {
                throw new ArgumentOutOfRangeException("existingEntryId");
            }
            if (string.IsNullOrEmpty(newPath))
            {
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "newPath");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The entry is read first to get its current lock and path. Session locks are claimed
            // for both source and target.
            return SendMoveRequest(existingEntryId, newPath, true, flag, session);
        }

        /// <summary>
        /// Migrates an entry to another volume.
        /// </summary>
        public static void Migrate(int entryId, string destVol, EntryDepth depth, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (string.IsNullOrEmpty(destVol))
            {
                throw new ArgumentException("The destination volume cannot be empty.", "destVol");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            SendMigrateRequest(GetUri(entryId), destVol, SessionHelper.GetLockForId(session, entryId), depth, false, session);
        }

        /// <summary>
        /// Migrates the entry at the specified path to another volume.
        /// </summary>
        public static void Migrate(string entryPath, string destVol, EntryDepth depth, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryPath == null)
            {
                throw new ArgumentNullException("entryPath");
            }
            if (string.IsNullOrEmpty(destVol))
            {
                throw new ArgumentException("The destination volume cannot be empty.", "destVol");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            SendMigrateRequest(GetUri(entryPath), destVol, SessionHelper.GetLockForPath(session, entryPath), depth, false, session);
        }

        /// <summary>
        /// Migrates an entry to another volume as a long operation.
        /// </summary>
        public static LongOperation MigrateAsync(int entryId, string destVol, EntryDepth depth, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (string.IsNullOrEmpty(destVol))
            {
                throw new ArgumentException("The destination volume cannot be empty.", "destVol");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return SendMigrateRequest(GetUri(entryId), destVol, SessionHelper.GetLockForId(session, entryId), depth, true, session);
        }

        /// <summary>
        /// Migrates the entry at the specified path to another volume as a long operation.
        /// </summary>
        public static LongOperation MigrateAsync(string entryPath, string destVol, EntryDepth depth, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryPath == null)
            {
                throw new ArgumentNullException("entryPath");
            }
            if (string.IsNullOrEmpty(destVol))
            {
                throw new ArgumentException("The destination volume cannot be empty.", "destVol");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return SendMigrateRequest(GetUri(entryPath), destVol, SessionHelper.GetLockForPath(session, entryPath), depth, true, session);
        }

        /// <summary>
        /// Retrieves the tags assigned to an entry.
        /// </summary>
        public static EntryTagCollection GetAssignedTags(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                // Out-of-range IDs here throw a plain ArgumentException, not
                // ArgumentOutOfRangeException as elsewhere.
                throw new ArgumentException("New object cannot support this operation!");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetAssignTagByEntry(GetUri(entryId), session);
        }

        /// <summary>
        /// Retrieves the tags assigned to the entry at the specified path.
        /// </summary>
        public static EntryTagCollection GetAssignedTags(string path, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetAssignTagByEntry(GetUri(path), session);
        }

        /// <summary>
        /// Releases a lock held on an entry.
        /// </summary>
        public static void Unlock(int entryId, string lockToken, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (string.IsNullOrEmpty(lockToken))
            {
                throw new ArgumentNullException("lockToken");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            using (HttpRequest request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/entry/" + entryId.ToString(CultureInfo.InvariantCulture))))
            {
                request.Method = "UNLOCK";
                IDictionary<string, object> headers = request.Headers;
                // The Depth of 0 limits the unlock to this entry only.
                headers.Add("Lock-Token", ProtocolUtil.GetLockTokenHeader(lockToken));
                headers.Add("Depth", "0");
                headers.Add("Timeout", "Infinite");
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // An UNLOCK counts as successful on 204, and also when the server returns
                    // error code 9240 with any status. Any other outcome is decoded and thrown.
                    if ((int)response.StatusCode != 204 && ProtocolUtil.DecodeErrorCode(response.GetResponseHeader("X-LF-ErrorCode")) != 9240u)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves the security settings of an entry.
        /// </summary>
        public static EntrySecurity GetAccessControl(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            EntrySecurity security = new EntrySecurity();
            // The ID/version overload with version 0 resolves to the same entry URL as
            // GetUri(entryId).
            ObnevioObjectSecurity.GetSecurityFromServer(security, GetUri(entryId, 0), LFRightsSections.Common, session);
            return security;
        }

        /// <summary>
        /// Retrieves the security settings of the entry at the specified path.
        /// </summary>
        public static EntrySecurity GetAccessControl(string entryPath, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryPath == null || !entryPath.StartsWith("\\", StringComparison.Ordinal))
            {
                throw new ArgumentException("Entry name is invalid.", "entryPath");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            EntrySecurity security = new EntrySecurity();
            ObnevioObjectSecurity.GetSecurityFromServer(security, GetUri(entryPath), LFRightsSections.Common, session);
            return security;
        }

        /// <summary>
        /// Retrieves the current user's effective rights on an entry.
        /// </summary>
        public static EntryRights GetEffectiveRights(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            EntrySecurity security = new EntrySecurity();
            ObnevioObjectSecurity.GetSecurityFromServer(security, GetUri(entryId), LFRightsSections.CurrentUserRights, session);
            return security.EffectiveRights;
        }

        /// <summary>
        /// Retrieves the current user's effective rights on the entry at the specified path.
        /// </summary>
        public static EntryRights GetEffectiveRights(string entryPath, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryPath == null || !entryPath.StartsWith("\\", StringComparison.Ordinal))
            {
                throw new ArgumentException("Entry name is invalid.", "entryPath");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            EntrySecurity security = new EntrySecurity();
            ObnevioObjectSecurity.GetSecurityFromServer(security, GetUri(entryPath), LFRightsSections.CurrentUserRights, session);
            return security.EffectiveRights;
        }

        /// <summary>
        /// Retrieves the effective rights of the given identity on an entry.
        /// </summary>
        public static EntryRights GetEffectiveRights(int entryId, LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The identity is converted to a security identifier first. The account-based overload
            // then makes the server request.
            LFSecurityIdentifier sid = (LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier));
            return GetEffectiveRights(entryId, new AccountReference(sid, session), session);
        }

        /// <summary>
        /// Retrieves the effective rights of the given account on an entry.
        /// </summary>
        public static EntryRights GetEffectiveRights(int entryId, AccountReference lfAcct, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (lfAcct == null)
            {
                throw new ArgumentNullException("lfAcct");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return (EntryRights)ObnevioObjectSecurity.GetOtherTrusteeRights(new EntrySecurity(), GetUri(entryId, 0), lfAcct, false, session);
        }

        /// <summary>
        /// Retrieves the effective rights of several accounts on several entries.
        /// </summary>
        public static Dictionary<int, Dictionary<AccountReference, int>> BatchGetEffectiveRights(IEnumerable<int> entryIds, IEnumerable<AccountReference> lfAccts, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryIds == null)
            {
                throw new ArgumentNullException("entryIds");
            }
            // An empty sequence is reported as ArgumentNullException, the same as null.
            if (entryIds.Count() == 0)
            {
                throw new ArgumentNullException("entryIds");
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
            // A single ID is sent to that entry's own URL. Several IDs go to the bare collection
            // URL. entryIds is enumerated several times, so it must give the same sequence each
            // time.
            return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(new EntrySecurity(), entryIds.Count() == 1 ? GetUri(entryIds.First(), 0) : GetUri(), entryIds, lfAccts, false, session);
        }

        /// <summary>
        /// Retrieves the effective rights of several security identifiers on several entries.
        /// </summary>
        public static Dictionary<int, Dictionary<LFSecurityIdentifier, int>> BatchGetEffectiveRights(IEnumerable<int> entryIds, IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryIds == null)
            {
                throw new ArgumentNullException("entryIds");
            }
            if (entryIds.Count() == 0)
            {
                throw new ArgumentNullException("entryIds");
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
            return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(new EntrySecurity(), entryIds.Count() == 1 ? GetUri(entryIds.First(), 0) : GetUri(), entryIds, sids, false, session);
        }

        /// <summary>
        /// Retrieves detailed effective access of several accounts on several entries.
        /// </summary>
        public static Dictionary<int, Dictionary<AccountReference, DetailedEffectiveAccess>> BatchGetEffectiveRightsEx(IEnumerable<int> entryIds, IEnumerable<AccountReference> lfAccts, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryIds == null)
            {
                throw new ArgumentNullException("entryIds");
            }
            if (entryIds.Count() == 0)
            {
                throw new ArgumentNullException("entryIds");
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
            return ObnevioObjectSecurity.BatchGetOtherTrusteeRightsEx(new EntrySecurity(), entryIds.Count() == 1 ? GetUri(entryIds.First(), 0) : GetUri(), entryIds, lfAccts, false, session);
        }

        /// <summary>
        /// Retrieves detailed effective access of several security identifiers on several entries.
        /// </summary>
        public static Dictionary<int, Dictionary<LFSecurityIdentifier, DetailedEffectiveAccess>> BatchGetEffectiveRightsEx(IEnumerable<int> entryIds, IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryIds == null)
            {
                throw new ArgumentNullException("entryIds");
            }
            if (entryIds.Count() == 0)
            {
                throw new ArgumentNullException("entryIds");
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
            return ObnevioObjectSecurity.BatchGetOtherTrusteeRightsEx(new EntrySecurity(), entryIds.Count() == 1 ? GetUri(entryIds.First(), 0) : GetUri(), entryIds, sids, false, session);
        }

        /// <summary>
        /// Retrieves detailed effective access of the given identity on the entry at the specified path.
        /// </summary>
        public static DetailedEffectiveAccess GetEffectiveRightsEx(string entryPath, LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryPath == null)
            {
                throw new ArgumentNullException("entryPath");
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
            return GetEffectiveRightsEx(entryPath, new AccountReference(sid, session), session);
        }

        /// <summary>
        /// Retrieves detailed effective access of the given account on the entry at the specified path.
        /// </summary>
        public static DetailedEffectiveAccess GetEffectiveRightsEx(string entryPath, AccountReference lfAcct, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryPath == null)
            {
                throw new ArgumentNullException("entryPath");
            }
            if (lfAcct == null)
            {
                throw new ArgumentNullException("lfAcct");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return ObnevioObjectSecurity.GetOtherTrusteeRightsEx(new EntrySecurity(), GetUri(entryPath), lfAcct, false, session);
        }

        /// <summary>
        /// Retrieves the effective rights of the given identity on the entry at the specified path.
        /// </summary>
        public static EntryRights GetEffectiveRights(string entryPath, LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryPath == null)
            {
                throw new ArgumentNullException("entryPath");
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
            return GetEffectiveRights(entryPath, new AccountReference(sid, session), session);
        }

        /// <summary>
        /// Retrieves the effective rights of the given account on the entry at the specified path.
        /// </summary>
        public static EntryRights GetEffectiveRights(string entryPath, AccountReference lfAcct, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryPath == null)
            {
                throw new ArgumentNullException("entryPath");
            }
            if (lfAcct == null)
            {
                throw new ArgumentNullException("lfAcct");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return (EntryRights)ObnevioObjectSecurity.GetOtherTrusteeRights(new EntrySecurity(), GetUri(entryPath), lfAcct, false, session);
        }

        /// <summary>
        /// Retrieves the rights of the given account on an entry as shown in its access control list.
        /// </summary>
        public static EntryRights GetAclDisplayRights(int entryId, AccountReference lfAcct, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (lfAcct == null)
            {
                throw new ArgumentNullException("lfAcct");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return (EntryRights)ObnevioObjectSecurity.GetOtherTrusteeRights(new EntrySecurity(), GetUri(entryId, 0), lfAcct, true, session);
        }

        /// <summary>
        /// Retrieves the access control list rights of several accounts on several entries.
        /// </summary>
        public static Dictionary<int, Dictionary<AccountReference, int>> BatchGetAclDisplayRights(IEnumerable<int> entryIds, IEnumerable<AccountReference> lfAccts, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryIds == null)
            {
                throw new ArgumentNullException("entryIds");
            }
            if (entryIds.Count() == 0)
            {
                throw new ArgumentNullException("entryIds");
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
            return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(new EntrySecurity(), entryIds.Count() == 1 ? GetUri(entryIds.First(), 0) : GetUri(), entryIds, lfAccts, true, session);
        }

        /// <summary>
        /// Retrieves the access control list rights of several security identifiers on several entries.
        /// </summary>
        public static Dictionary<int, Dictionary<LFSecurityIdentifier, int>> BatchGetAclDisplayRights(IEnumerable<int> entryIds, IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryIds == null)
            {
                throw new ArgumentNullException("entryIds");
            }
            if (entryIds.Count() == 0)
            {
                throw new ArgumentNullException("entryIds");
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
            return ObnevioObjectSecurity.BatchGetOtherTrusteeRights(new EntrySecurity(), entryIds.Count() == 1 ? GetUri(entryIds.First(), 0) : GetUri(), entryIds, sids, true, session);
        }

        /// <summary>
        /// Retrieves the rights of the given identity on an entry as shown in its access control list.
        /// </summary>
        public static EntryRights GetAclDisplayRights(int entryId, LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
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
            return GetAclDisplayRights(entryId, new AccountReference(sid, session), session);
        }

        /// <summary>
        /// Retrieves the rights of the given account on the entry at the specified path as shown in its access control list.
        /// </summary>
        public static EntryRights GetAclDisplayRights(string entryPath, AccountReference lfAcct, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryPath == null)
            {
                throw new ArgumentNullException("entryPath");
            }
            if (lfAcct == null)
            {
                throw new ArgumentNullException("lfAcct");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return (EntryRights)ObnevioObjectSecurity.GetOtherTrusteeRights(new EntrySecurity(), GetUri(entryPath), lfAcct, true, session);
        }

        /// <summary>
        /// Retrieves the rights of the given identity on the entry at the specified path as shown in its access control list.
        /// </summary>
        public static EntryRights GetAclDisplayRights(string entryPath, LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryPath == null || !entryPath.StartsWith("\\", StringComparison.Ordinal))
            {
                throw new ArgumentException("Entry path is invalid.", "entryPath");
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
            return GetAclDisplayRights(entryPath, new AccountReference(sid, session), session);
        }

        /// <summary>
        /// Retrieves the geographic data of an entry, or null if it has none.
        /// </summary>
        public static EntryGeography GetGeographyData(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetGeographyData(GetUri(entryId), session);
        }

        /// <summary>
        /// Retrieves the geographic data of the entry at the specified path, or null if it has none.
        /// </summary>
        public static EntryGeography GetGeographyData(string entryPath, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryPath == null || !entryPath.StartsWith("\\", StringComparison.Ordinal))
            {
                throw new ArgumentException("Entry path is invalid.", "entryPath");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return GetGeographyData(GetUri(entryPath), session);
        }

        /// <summary>
        /// Sets or removes the geographic data of an entry.
        /// </summary>
        public static void SetGeographyData(int entryId, EntryGeography data, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            MultiStatusException error;
            if (data != null)
            {
                // The geography update is sent without a lock token.
                error = SetGeographyData(GetUri(entryId), null, data.GeoObject, data.Text, session);
            }
            else
            {
                error = SetGeographyData(GetUri(entryId), null, null, null, session);
            }
            if (error != null)
            {
                // Per-property failures from the server are thrown here, so the caller sees them
                // as an exception.
                throw error;
            }
        }

        /// <summary>
        /// Sets or removes the geographic data of the entry at the specified path.
        /// </summary>
        public static void SetGeographyData(string entryPath, EntryGeography data, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryPath == null || !entryPath.StartsWith("\\", StringComparison.Ordinal))
            {
                throw new ArgumentException("Entry path is invalid.", "entryPath");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            MultiStatusException error;
            if (data != null)
            {
                error = SetGeographyData(GetUri(entryPath), null, data.GeoObject, data.Text, session);
            }
            else
            {
                error = SetGeographyData(GetUri(entryPath), null, null, null, session);
            }
            if (error != null)
            {
                throw error;
            }
        }

        /// <summary>
        /// Requests an access token for editing a document version in an online office application.
        /// </summary>
        public static string GetWopiAccessToken(int entryId, int version, long ttl, ISession session, out int realEntryId)
        {
            // The out value is assigned before any validation so that it is defined on every exit
            // path, including thrown arguments.
            realEntryId = 0;
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            // Version 0 is allowed here, while negative versions and negative ttl values are
            // rejected.
            if (version < 0)
            {
                throw new ArgumentOutOfRangeException("version");
            }
            if (ttl < 0L)
            {
                throw new ArgumentOutOfRangeException("ttl");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            HttpUrl url = new HttpUrl("/+LF/wopi/getaccesstoken");
            url.InsertQuery("tocid=" + entryId.ToString(CultureInfo.InvariantCulture));
            url.InsertQuery("version=" + version.ToString(CultureInfo.InvariantCulture));
            url.InsertQuery("ttl=" + ttl.ToString(CultureInfo.InvariantCulture));
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "POST";
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if ((int)response.StatusCode != 200)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    // A 200 response with an empty body is rejected, because the token is the body
                    // itself.
                    if (response.ContentLength == 0L)
                    {
                        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                    }
                    string idHeader;
                    // The server may report a different entry ID than the one requested. When the
                    // header is absent, the requested ID is assumed.
                    if (response.Headers.TryGetValue("X-LF-ID", out idHeader))
                    {
                        realEntryId = int.Parse(idHeader, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        realEntryId = entryId;
                    }
                    // The token is read as ASCII text, and the whole body is returned as-is.
                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.ASCII))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }

        internal static MultiStatusException SaveToServer(EntryInfo info, HttpUrl url, string locktoken, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "PROPPATCH";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                IDictionary<string, object> headers = request.Headers;
                // Tells the server whether to keep existing field values not mentioned in the
                // body. Values are "T" or "F".
                headers.Add("X-LF-KeepOldValues", info.KeepOldFieldValues ? "T" : "F");
                if (!string.IsNullOrEmpty(locktoken))
                {
                    headers.Add("If", ProtocolUtil.GetUntaggedIfToken(locktoken));
                }
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream(ContentStreamOptions.None));
                info.WritePropertiesToXml(writer);
                writer.Close();
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if ((int)response.StatusCode != 207)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    // A 207 with an empty body counts as malformed. Otherwise the per-property
                    // errors are returned to the caller rather than thrown.
                    if (response.ContentLength == 0L)
                    {
                        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                    }
                    return ProtocolUtil.DecodeMultiStatusError(response);
                }
            }
        }

        internal static LongOperation DeleteFromServer(HttpUrl url, EntryLock lck, bool tryClaimPlock, bool useLongOperation, EntryNameOption options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return DeleteFromServer(url, lck == null ? null : lck.LockToken, tryClaimPlock, useLongOperation, options, session);
        }

        internal static LongOperation DeleteFromServer(HttpUrl url, string lockToken, bool tryClaimPlock, bool useLongOperation, EntryNameOption options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            Guid operationId = Guid.Empty;
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "DELETE";
                IDictionary<string, object> headers = request.Headers;
                // Lock precedence: an explicit token is used first. Failing that, and only when
                // tryClaimPlock is set, the entry is read and any lock token it reports is
                // claimed. That read costs an extra round trip and throws if the entry is missing.
                if (!string.IsNullOrEmpty(lockToken))
                {
                    headers.Add("If", ProtocolUtil.GetUntaggedIfToken(lockToken));
                }
                else if (tryClaimPlock)
                {
                    EntryInfo info = GetFromServer(url, -1, true, session);
                    if (!string.IsNullOrEmpty(info.LockToken))
                    {
                        headers.Add("If", ProtocolUtil.GetUntaggedIfToken(info.LockToken));
                    }
                }
                if (useLongOperation)
                {
                    headers.Add("X-LF-LongOperation", "T");
                }
                if ((options & EntryNameOption.ForcePurge) != 0)
                {
                    headers.Add("X-LF-Force-Purge", "T");
                }
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // A 207 goes through per-resource error checking. Any other status except 204
                    // is decoded as a failure.
                    if ((int)response.StatusCode == 207)
                    {
                        ProtocolUtil.CheckMultiStatusError(response);
                    }
                    else if ((int)response.StatusCode != 204)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    // The operation ID header is optional. Without it, a long operation is still
                    // created, but with Guid.Empty.
                    string operationHeader = response.GetResponseHeader("X-LF-OperationID");
                    if (operationHeader != null)
                    {
                        operationId = new Guid(operationHeader);
                    }
                }
            }
            // Synchronous callers always get null, even if the server returned an operation ID.
            if (useLongOperation)
            {
                return new LongOperation(operationId, session);
            }
            return null;
        }

        internal static LongOperation SendCopyRequest(HttpUrl url, HttpUrl newPath, string targetVol, EntryNameOption flag, out int id, bool useLongOperation, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            string realPath;
            return SendCopyRequest(url, newPath, targetVol, flag, out id, useLongOperation, null, out realPath, session);
        }

        internal static LongOperation SendCopyRequest(HttpUrl url, HttpUrl newPath, string targetVol, EntryNameOption flag, out int id, bool useLongOperation, string path, out string realPath, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            id = 0;
            Guid operationId = Guid.Empty;
            EntryInfo existingTarget = null;
            // With Overwrite, the existing destination is fetched without throwing on 404, so that
            // a lock held on it can be presented in the If header. A missing target leaves
            // existingTarget null.
            if ((flag & EntryNameOption.Overwrite) != 0)
            {
                existingTarget = GetFromServer(newPath, -1, false, session);
            }
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "COPY";
                IDictionary<string, object> headers = request.Headers;
                headers.Add("Destination", newPath.ToUrlString().OriginalString);
                headers.Add("Overwrite", (flag & EntryNameOption.Overwrite) != 0 ? "T" : "F");
                headers.Add("X-LF-Autorename", (flag & EntryNameOption.AutoRename) != 0 ? "T" : "F");
                if ((flag & EntryNameOption.EnableTokenSubstitution) != 0)
                {
                    headers.Add("X-LF-Substitute-Tokens", "T");
                }
                if (!string.IsNullOrEmpty(targetVol))
                {
                    headers.Add("X-LF-Volume", Uri.EscapeDataString(targetVol));
                }
                // Both copy options travel in a single header as a comma-separated list. With both
                // flags set the value is "IncludeACLs, FoldersOnly".
                if ((flag & (EntryNameOption.IncludeAcls | EntryNameOption.FoldersOnly)) != 0)
                {
                    string copyOptions = "";
                    if ((flag & EntryNameOption.IncludeAcls) != 0)
                    {
                        copyOptions += "IncludeACLs";
                    }
                    if ((flag & EntryNameOption.FoldersOnly) != 0)
                    {
                        if (copyOptions.Length > 0)
                        {
                            copyOptions += ", ";
                        }
                        copyOptions += "FoldersOnly";
                    }
                    headers.Add("X-LF-CopyEntryOptions", copyOptions);
                }
                if (useLongOperation)
                {
                    headers.Add("X-LF-LongOperation", "T");
                }
                // Only the destination's lock is claimed here; no source lock token is sent with
                // COPY.
                if (existingTarget != null && !string.IsNullOrEmpty(existingTarget.LockToken))
                {
                    string ifHeader = "</+LF/entry/" + existingTarget.Id.ToString(CultureInfo.InvariantCulture) + "> " + ProtocolUtil.GetUntaggedIfToken(existingTarget.LockToken);
                    headers.Add("If", ifHeader);
                }
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // For COPY, any 207 is treated as failure. The status of the first
                    // DAV:response becomes the thrown error, and a 207 with no response element is
                    // malformed.
                    if ((int)response.StatusCode == 207)
                    {
                        if (response.ContentLength == 0L)
                        {
                            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                        }
                        XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                        if (reader.ReadToFollowing("response", "DAV:"))
                        {
                            if (!reader.ReadToDescendant("status", "DAV:"))
                            {
                                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                            }
                            throw ProtocolUtil.DecodeError(ProtocolUtil.DecodeStatus(reader.ReadString()));
                        }
                        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                    }
                    // 200, 201 and 204 are all accepted as success.
                    if ((int)response.StatusCode != 201 && (int)response.StatusCode != 204 && (int)response.StatusCode != 200)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    // If X-LF-ID is absent, id stays 0, so callers can see 0 as the returned copy
                    // ID.
                    string idHeader = response.GetResponseHeader("X-LF-ID");
                    if (idHeader != null)
                    {
                        id = int.Parse(idHeader, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    }
                    string operationHeader = response.GetResponseHeader("X-LF-OperationID");
                    if (operationHeader != null)
                    {
                        operationId = new Guid(operationHeader);
                    }
                    string realName = response.GetResponseHeader("X-LF-Realname");
                    // If X-LF-Realname is absent or empty, realPath falls back to the caller's
                    // path argument, which is null in the overload without realPath.
                    realPath = string.IsNullOrEmpty(realName) ? path : EntryPath.ConvertFromUrl(realName);
                }
            }
            if (useLongOperation)
            {
                return new LongOperation(operationId, session);
            }
            return null;
        }

        internal static string SendMoveRequest(int entryId, string destPath, bool claimSessionLocks, EntryNameOption flag, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return SendMoveRequest(GetEntryInfo(entryId, session), destPath, claimSessionLocks, flag, session);
        }

        internal static string SendMoveRequest(EntryInfo entry, string destPath, bool claimSessionLocks, EntryNameOption flag, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            string resultPath = destPath;
            EntryInfo existingTarget = null;
            // With Overwrite, the destination is looked up first so that its lock token can be
            // claimed. An absent destination is expected and is swallowed here, leaving
            // existingTarget null.
            if ((flag & EntryNameOption.Overwrite) != 0)
            {
                try
                {
                    existingTarget = GetEntryInfo(destPath, session);
                }
                catch (ObjectNotFoundException)
                {
                }
            }
            using (HttpRequest request = SessionHelper.CreateRequest(session, entry.GetUri()))
            {
                request.Method = "MOVE";
                IDictionary<string, object> headers = request.Headers;
                headers.Add("Destination", GetUri(destPath).ToUrlString().OriginalString);
                headers.Add("Overwrite", (flag & EntryNameOption.Overwrite) != 0 ? "T" : "F");
                headers.Add("X-LF-Autorename", (flag & EntryNameOption.AutoRename) != 0 ? "T" : "F");
                if ((flag & EntryNameOption.EnableTokenSubstitution) != 0)
                {
                    headers.Add("X-LF-Substitute-Tokens", "T");
                }
                string ifHeader = "";
                if (!string.IsNullOrEmpty(entry.LockToken))
                {
                    ifHeader = "</+LF/entry/" + entry.Id.ToString(CultureInfo.InvariantCulture) + "> " + ProtocolUtil.GetUntaggedIfToken(entry.LockToken);
                }
                else if (claimSessionLocks)
                {
                    EntryLock sourceLock = SessionHelper.GetLockForId(session, entry.Id);
                    // Only when the entry info carries no lock token does the session's own lock
                    // for the source stand in; an entry token always wins over a session lock.
                    if (sourceLock != null)
                    {
                        ifHeader = "</+LF/entry/" + entry.Id.ToString(CultureInfo.InvariantCulture) + "> " + ProtocolUtil.GetUntaggedIfToken(sourceLock.LockToken);
                    }
                }
                // Tagged-list If header: each clause is "</+LF/entry/{id}> (token)", so source and
                // target clauses are concatenated without a separator. For example, source 12 and
                // target 40 give "</+LF/entry/12> ...</+LF/entry/40> ...".
                if (existingTarget != null && !string.IsNullOrEmpty(existingTarget.LockToken))
                {
                    ifHeader = ifHeader + "</+LF/entry/" + existingTarget.Id.ToString(CultureInfo.InvariantCulture) + "> " + ProtocolUtil.GetUntaggedIfToken(existingTarget.LockToken);
                }
                else if (claimSessionLocks && existingTarget != null)
                {
                    EntryLock targetLock = SessionHelper.GetLockForId(session, existingTarget.Id);
                    if (targetLock != null)
                    {
                        ifHeader = ifHeader + "</+LF/entry/" + existingTarget.Id.ToString(CultureInfo.InvariantCulture) + "> " + ProtocolUtil.GetUntaggedIfToken(targetLock.LockToken);
                    }
                }
                // The If header is always added, even when it is an empty string because neither
                // source nor target contributed a token.
                headers.Add("If", ifHeader);
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // 201 and 204 both mean success. The final path comes from X-LF-Realname when
                    // present, because auto-rename or token substitution can change the name the
                    // server actually used.
                    if ((int)response.StatusCode == 201 || (int)response.StatusCode == 204)
                    {
                        string realName = response.GetResponseHeader("X-LF-Realname");
                        if (realName != null)
                        {
                            resultPath = EntryPath.ConvertFromUrl(realName);
                        }
                        else if ((flag & EntryNameOption.EnableTokenSubstitution) == EntryNameOption.EnableTokenSubstitution || (flag & EntryNameOption.AutoRename) == EntryNameOption.AutoRename)
                        {
                            entry.Refresh(false);
                            resultPath = entry.Path;
                        }
                        return resultPath;
                    }
                    // A 207 is checked for per-resource errors. If none is raised, the requested
                    // destPath is returned, not a server-reported name.
                    if ((int)response.StatusCode == 207)
                    {
                        ProtocolUtil.CheckMultiStatusError(response);
                    }
                    else
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    return resultPath;
                }
            }
        }

        internal static LongOperation SendMigrateRequest(HttpUrl url, string volumeName, EntryLock lck, EntryDepth depth, bool longOperation, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            string lockToken = null;
            // When the session holds no lock for the entry, the entry is read and whatever lock
            // token it reports is used. This adds a round trip, and the read throws if the entry
            // is missing.
            if (lck == null)
            {
                EntryInfo info = GetFromServer(url, -1, true, session);
                if (!string.IsNullOrEmpty(info.LockToken))
                {
                    lockToken = info.LockToken;
                }
            }
            else
            {
                lockToken = lck.LockToken;
            }
            return SendMigrateRequest(url, volumeName, lockToken, depth, longOperation, session);
        }

        internal static LongOperation SendMigrateRequest(HttpUrl url, string volumeName, string lockToken, EntryDepth depth, bool longOperation, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "XMIGRATE";
                IDictionary<string, object> headers = request.Headers;
                if (!string.IsNullOrEmpty(lockToken))
                {
                    headers.Add("If", ProtocolUtil.GetUntaggedIfToken(lockToken));
                }
                headers.Add("Depth", EntryDepthToString(depth));
                headers.Add("X-LF-Volume", Uri.EscapeDataString(volumeName));
                headers.Add("X-LF-LongOperation", longOperation ? "T" : "F");
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // A 207 is first scanned for migrate-specific errors. If none is found, it
                    // still falls through to the non-200 check below, where DecodeError may
                    // produce an error to throw.
                    if ((int)response.StatusCode == 207)
                    {
                        Exception migrateError = ProtocolUtil.DecodeMultiStatusVolumeMigrateError(response);
                        if (migrateError != null)
                        {
                            throw migrateError;
                        }
                    }
                    if ((int)response.StatusCode != 200)
                    {
                        Exception error = ProtocolUtil.DecodeError(response);
                        // DecodeError may return null here. In that case a non-200 status is not
                        // thrown, and execution continues to the operation ID check.
                        if (error != null)
                        {
                            throw error;
                        }
                    }
                    // Returns null when the server sends no operation ID, even if longOperation
                    // was requested.
                    if (response.Headers.ContainsKey("X-LF-OperationID"))
                    {
                        return new LongOperation(new Guid(response.Headers["X-LF-OperationID"]), session);
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// The property types are passed through unchanged in X-LF-PropTypes. Only a 200 is
        /// accepted.
        /// </summary>
        internal static void SendIndexRequest(HttpUrl url, string propTypes, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "POST";
                IDictionary<string, object> headers = request.Headers;
                headers.Add("X-LF-PropTypes", propTypes);
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if ((int)response.StatusCode != 200)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        internal static EntryInfo GetFromServer(HttpUrl url, int type, bool throwOn404, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            EntryInfo info = null;
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "XREPORT";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                IDictionary<string, object> headers = request.Headers;
                headers.Add("X-LF-Protocol", "report=3,2,1;lst=6,5,4,3,2,1");
                // Type selects the report shape. A value of 1 asks the server to resolve a
                // shortcut to its target. A value of 0 sends Depth 0. Any other value, such as -1,
                // sends neither and reads the entry itself.
                bool resolveShortcut = false;
                if (type != 0)
                {
                    resolveShortcut = type == 1;
                }
                else
                {
                    headers.Add("Depth", "0");
                }
                // The request body must be fully written and closed before SendRequest, or the
                // report body would be incomplete.
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream(ContentStreamOptions.None));
                EntryInfo.PrepareReportXml(writer, resolveShortcut);
                writer.Close();
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // A 404 yields null only for the Try variants. Every other caller gets the
                    // decoded error.
                    if (!throwOn404 && (int)response.StatusCode == 404)
                    {
                        return null;
                    }
                    if ((int)response.StatusCode != 200)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    if (response.ContentLength == 0L)
                    {
                        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                    }
                    List<ColumnValue[]> values;
                    using (EntryListReader listReader = new EntryListReader(response.GetResponseStream()))
                    {
                        if (!listReader.Parse())
                        {
                            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                        }
                        values = listReader.GetValues();
                    }
                    // Only the first row of the report is used; any additional rows are ignored.
                    EntryInfo.FromReportValues(values[0], ref info, session);
                }
            }
            return info;
        }

        internal static void MakeDocFolderWithLock(EntryInfo info, EntryNameOption options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The lock object is created for its side effect on the entry. Its reference is not
            // kept. The lock is taken before the save and refresh that follow.
            new EntryLock(info, default(TimeSpan?), LockExtent.All, options);
            if (info.IsModified)
            {
                info.Save();
            }
            info.Refresh(false);
        }

        internal static int MakeDocFolder(string path, string volumeName, EntryType entryType, string lockToken, EntryNameOption options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, GetUri(path)))
            {
                // Only documents (PUT) and folders (MKCOL) can be created here; any other type
                // throws.
                if (entryType == EntryType.Document)
                {
                    request.Method = "PUT";
                }
                else if (entryType == EntryType.Folder)
                {
                    request.Method = "MKCOL";
                }
                else
                {
                    throw new NotSupportedException("entryType");
                }
                IDictionary<string, object> headers = request.Headers;
                if (!string.IsNullOrEmpty(lockToken))
                {
                    headers.Add("If", ProtocolUtil.GetUntaggedIfToken(lockToken));
                }
                headers.Add("X-LF-Autorename", (options & EntryNameOption.AutoRename) != 0 ? "T" : "F");
                // Token substitution is on unless explicitly disabled, so "F" is sent only when
                // the option flag is absent.
                if ((options & EntryNameOption.EnableTokenSubstitution) == 0)
                {
                    headers.Add("X-LF-Substitute-Tokens", "F");
                }
                if (entryType == EntryType.Folder)
                {
                    headers.Add("X-LF-CreateEntry", "folder");
                }
                else
                {
                    headers.Add("X-LF-CreateEntry", "document");
                }
                headers.Add("X-LF-HeaderOnly", "T");
                if (!string.IsNullOrEmpty(volumeName))
                {
                    headers.Add("X-LF-Volume", Uri.EscapeDataString(volumeName));
                }
                // Creation never replaces an existing entry at the path.
                headers.Add("Overwrite", "F");
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if ((int)response.StatusCode != 201 && (int)response.StatusCode != 200)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    // A success status without an X-LF-ID header is treated as malformed, because
                    // the new ID is the result.
                    string idHeader = response.GetResponseHeader("X-LF-ID");
                    if (!string.IsNullOrEmpty(idHeader))
                    {
                        return int.Parse(idHeader, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    }
                    throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                }
            }
        }

        internal static int DoMakeRecordSeries(string path, EntryInfo info, EntryNameOption options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            HttpUrl url = new HttpUrl(new EntryPath(path));
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "XLFMKSERIES";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                IDictionary<string, object> headers = request.Headers;
                if ((options & EntryNameOption.EnableTokenSubstitution) == 0)
                {
                    headers.Add("X-LF-Substitute-Tokens", "F");
                }
                if ((options & EntryNameOption.AutoRename) == EntryNameOption.AutoRename)
                {
                    headers.Add("X-LF-AutoRename", "T");
                }
                if (!string.IsNullOrEmpty(info.VolumeName))
                {
                    headers.Add("X-LF-Volume", Uri.EscapeDataString(info.VolumeName));
                }
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream(ContentStreamOptions.None));
                writer.WriteStartElement("LF", "newseries", "http://repository.example/namespaces/cr/");
                writer.WriteAttributeString("xmlns", "LF", null, "http://repository.example/namespaces/cr/");
                writer.WriteAttributeString("code", info.code_);
                writer.Close();
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if ((int)response.StatusCode != 204 && (int)response.StatusCode != 201)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    // The new ID is written into info. The return value is always 0, and a missing
                    // header leaves info.Id unchanged.
                    string idHeader = response.GetResponseHeader("X-LF-ID");
                    if (idHeader != null)
                    {
                        info.Id = int.Parse(idHeader, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    }
                    return 0;
                }
            }
        }

        internal static void MakeRecordSeries(string path, EntryInfo info, EntryNameOption options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Auto-rename is refused for record series, even though the request would carry an
            // AutoRename header if it got this far.
            if ((options & EntryNameOption.AutoRename) != 0)
            {
                throw new NotSupportedException("A record series cannot be created with auto rename option.");
            }
            DoMakeRecordSeries(path, info, options, session);
        }

        internal static void MakeShortcut(string path, EntryInfo info, EntryNameOption options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            ShortcutInfo shortcut = (ShortcutInfo)info;
            using (HttpRequest request = SessionHelper.CreateRequest(session, new HttpUrl(new EntryPath(path))))
            {
                request.Method = "XMKLINK";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                IDictionary<string, object> headers = request.Headers;
                headers.Add("X-LF-Autorename", (options & EntryNameOption.AutoRename) != 0 ? "T" : "F");
                if ((options & EntryNameOption.EnableTokenSubstitution) == 0)
                {
                    headers.Add("X-LF-Substitute-Tokens", "F");
                }
                headers.Add("X-LF-Target", "/+LF/entry/" + shortcut.TargetId.ToString(CultureInfo.InvariantCulture));
                // An existing shortcut is replaced; a new one must not overwrite anything at its
                // path.
                headers.Add("Overwrite", shortcut.IsNew ? "F" : "T");
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if ((int)response.StatusCode != 201)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    string idHeader = response.GetResponseHeader("X-LF-ID");
                    if (idHeader != null)
                    {
                        shortcut.Id = int.Parse(idHeader, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    }
                    string uuidHeader = response.GetResponseHeader("X-LF-UUID");
                    if (uuidHeader != null && !string.IsNullOrEmpty(uuidHeader))
                    {
                        shortcut.Uuid = new Guid(uuidHeader);
                    }
                    // If the server renamed the shortcut, its real path is taken from the reply.
                    // Otherwise the requested path is kept.
                    string realName = response.GetResponseHeader("X-LF-Realname");
                    if (realName != null)
                    {
                        shortcut.Path = EntryPath.ConvertFromUrl(realName);
                        return;
                    }
                    shortcut.Path = path;
                }
            }
        }

        internal static FieldValueCollection GetFieldValueFromServer(HttpUrl url, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "PROPFIND";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                IDictionary<string, object> headers = request.Headers;
                headers.Add("Depth", "0");
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream(ContentStreamOptions.None));
                writer.WriteStartElement("D", "propfind", "DAV:");
                writer.WriteAttributeString("xmlns", "LF", null, "http://repository.example/namespaces/cr/");
                writer.WriteElementString("LF", "lfprops", "http://repository.example/namespaces/cr/", null);
                writer.WriteStartElement("D", "prop", "DAV:");
                writer.WriteElementString("LF", "pset", "http://repository.example/namespaces/cr/", null);
                writer.WriteElementString("LF", "psetex", "http://repository.example/namespaces/cr/", null);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.Close();
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if ((int)response.StatusCode != 207)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    // Field values come from the combined pset and psetex properties. Only a 207
                    // is accepted.
                    return FieldValueCollection.CreateFromXml(XmlUtil.GetStdReader(response.GetResponseStream()));
                }
            }
        }

        internal static bool UnassignTagByEntry(HttpUrl url, string lockToken, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "DELETE";
                IDictionary<string, object> headers = request.Headers;
                if (!string.IsNullOrEmpty(lockToken))
                {
                    headers.Add("If", ProtocolUtil.GetUntaggedIfToken(lockToken));
                }
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if ((int)response.StatusCode != 200)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
            return true;
        }

        internal static void AssignTagByEntry(HttpUrl url, string comment, string lockToken, EntryTag et, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "PUT";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                IDictionary<string, object> headers = request.Headers;
                if (!string.IsNullOrEmpty(lockToken))
                {
                    headers.Add("If", ProtocolUtil.GetUntaggedIfToken(lockToken));
                }
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream(ContentStreamOptions.None));
                EntryTag.ToXml(writer, et);
                writer.Close();
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if ((int)response.StatusCode != 200)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        internal static EntryTagCollection GetAssignTagByEntry(HttpUrl url, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Adding tagid=all to the query makes the GET return every tag assigned to the entry.
            url.InsertQuery("tagid", "all");
            IList<EntryTag> tags = new List<EntryTag>();
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if ((int)response.StatusCode != 200)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    // An empty body yields an empty collection. A non-empty body without a tags
                    // element is malformed.
                    if (!reader.EOF)
                    {
                        bool atTags = reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "http://repository.example/namespaces/cr/" && reader.LocalName == "tags";
                        if (!atTags && !reader.ReadToFollowing("tags", "http://repository.example/namespaces/cr/"))
                        {
                            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                        }
                        while (!reader.EOF)
                        {
                            EntryTag tag = new EntryTag();
                            // Parsing stops at the first element that is not a tag.
                            if (!EntryTag.FromXml(reader, tag))
                            {
                                break;
                            }
                            tags.Add(tag);
                        }
                    }
                    reader.Close();
                }
            }
            return new EntryTagCollection(tags.Cast<IEntryTag>().ToList());
        }

        internal static EntryGeography GetGeographyData(HttpUrl url, ISession session)
        {
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "PROPFIND";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                IDictionary<string, object> headers = request.Headers;
                headers.Add("Depth", "0");
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream(ContentStreamOptions.None));
                writer.WriteStartElement("D", "propfind", "DAV:");
                writer.WriteAttributeString("xmlns", "LF", null, "http://repository.example/namespaces/cr/");
                writer.WriteStartElement("D", "prop", "DAV:");
                writer.WriteElementString("LF", "geography", "http://repository.example/namespaces/cr/", null);
                writer.WriteElementString("LF", "geotext", "http://repository.example/namespaces/cr/", null);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.Close();
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if ((int)response.StatusCode != 207)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    if (!reader.ReadToFollowing("response", "DAV:"))
                    {
                        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                    }
                    EntryGeography geography = new EntryGeography();
                    // Element names are matched by local name only. Only lferrorcode also checks
                    // the namespace, and a nonzero code there is thrown.
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.LocalName == "geography")
                            {
                                string encoded = reader.ReadString();
                                geography.GeoObject = Convert.FromBase64String(encoded);
                            }
                            else if (reader.LocalName == "geotext")
                            {
                                geography.Text = reader.ReadString();
                            }
                            else if (reader.LocalName == "lferrorcode" && reader.NamespaceURI == "http://repository.example/namespaces/cr/")
                            {
                                uint errorCode = ProtocolUtil.DecodeErrorCode(reader.ReadString());
                                if (errorCode != 0u)
                                {
                                    throw ProtocolUtil.DecodeError((int)response.StatusCode, errorCode);
                                }
                            }
                        }
                    }
                    // An entry with no geography blob yields null, even when geotext was returned.
                    if (geography.GeoObject != null)
                    {
                        return geography;
                    }
                }
            }
            return null;
        }

        internal static MultiStatusException SetGeographyData(HttpUrl url, string lockToken, byte[] data, string text, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "PROPPATCH";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                IDictionary<string, object> headers = request.Headers;
                if (!string.IsNullOrEmpty(lockToken))
                {
                    headers.Add("If", ProtocolUtil.GetUntaggedIfToken(lockToken));
                }
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream(ContentStreamOptions.None));
                writer.WriteStartElement("D", "propertyupdate", "DAV:");
                writer.WriteAttributeString("xmlns", "LF", null, "http://repository.example/namespaces/cr/");
                writer.WriteAttributeString("xmlns", "F", null, "http://repository.example/namespaces/cr/fields/");
                // A null or empty blob removes the geography property. Setting text without a blob
                // is rejected before anything is sent.
                if (data == null || data.Length == 0)
                {
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        throw new ArgumentException("Geography text cannot be set when no geography data is present.", "text");
                    }
                    writer.WriteStartElement("remove", "DAV:");
                    writer.WriteStartElement("prop", "DAV:");
                    writer.WriteElementString("geography", "http://repository.example/namespaces/cr/", null);
                }
                else
                {
                    writer.WriteStartElement("set", "DAV:");
                    writer.WriteStartElement("prop", "DAV:");
                    // The blob is sent as a single-line Base64 string. Geotext is sent only when
                    // it is non-null, so null leaves it untouched, while an empty string is sent
                    // as empty.
                    writer.WriteElementString("geography", "http://repository.example/namespaces/cr/", Convert.ToBase64String(data, Base64FormattingOptions.None));
                    if (text != null)
                    {
                        writer.WriteElementString("geotext", "http://repository.example/namespaces/cr/", text);
                    }
                }
                // Three closes, for the set/remove element, prop, and propertyupdate, in either
                // branch.
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.Close();
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if ((int)response.StatusCode != 207)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    if (response.ContentLength == 0L)
                    {
                        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                    }
                    // Property-level failures are returned, not thrown. The public setters throw
                    // them themselves.
                    return ProtocolUtil.DecodeMultiStatusError(response);
                }
            }
        }

        internal static bool IsValidEntryName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            if (name == "." || name == "..")
            {
                return false;
            }
            // A trailing whitespace character makes a name invalid, as does any control character
            // or backslash anywhere in the name. For example, "Report " and "a\b" are both
            // rejected.
            if (char.IsWhiteSpace(name[name.Length - 1]))
            {
                return false;
            }
            if (name.Any(c => char.IsControl(c) || c == '\\'))
            {
                return false;
            }
            return true;
        }

        internal static string PreprocessEntryName(string name)
        {
            // Only trailing spaces are removed, not tabs or other whitespace.
            return name.TrimEnd(new char[] { ' ' });
        }

        internal static string EntryDepthToString(EntryDepth depth)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            string result;
            switch (depth)
            {
                case EntryDepth.Zero:
                    result = "0";
                    break;
                case EntryDepth.One:
                    result = "1";
                    break;
                case EntryDepth.Infinite:
                    result = "infinite";
                    break;
                default:
                    throw new ArgumentException("Invalid EntryDepth value.");
            }
            return result;
        }

        internal static HttpUrl GetUri(string path, int entryId, int version)
        {
            // An entry ID greater than 0 takes precedence over the path. The path is used only
            // when the ID is 0 or negative.
            if (entryId > 0)
            {
                return GetUri(entryId, version);
            }
            return GetUri(path);
        }

        internal static HttpUrl GetUri(string path)
        {
            return new HttpUrl(new EntryPath(path));
        }

        internal static HttpUrl GetUri(Guid entryUuid)
        {
            HttpUrl url = new HttpUrl("/+LF/entry");
            url.AddPathComponent(entryUuid);
            return url;
        }

        internal static HttpUrl GetUri(int entryId)
        {
            HttpUrl url = new HttpUrl("/+LF/entry");
            url.AddPathComponent(entryId);
            return url;
        }

        internal static HttpUrl GetUri(int entryId, int version)
        {
            HttpUrl url;
            // A version of 0 or below addresses the current entry. A version of 1 or more
            // addresses that version, for example "/+LF/version/12/3".
            if (version <= 0)
            {
                url = new HttpUrl("/+LF/entry");
                url.AddPathComponent(entryId);
            }
            else
            {
                url = new HttpUrl("/+LF/version");
                url.AddPathComponent(entryId);
                url.AddPathComponent(version);
            }
            return url;
        }

        /// <summary>
        /// The bare entry collection URL is used for batch requests that cover more than one entry.
        /// </summary>
        internal static HttpUrl GetUri()
        {
            return new HttpUrl("/+LF/entry");
        }
    }
}
