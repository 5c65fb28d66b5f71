using System;
using System.Collections.Generic;

namespace Obnevio.BatchProcessor
{
    /// <summary>A repository connection that is open: the repository and the user.</summary>
    public class ConnectionStatusData
    {
        public ConnectionStatusData(string repository, string user)
        {
            Repository = repository;
            User = user;
        }

        public string Repository { get; private set; }
        public string User { get; private set; }
    }

    /// <summary>
    /// Keeps track of the repository connections the session has open, for the status bar. The code
    /// that opens and closes connections (the connection factories) reports them here.
    /// </summary>
    public static class ConnectionManager
    {
        static readonly List<ConnectionStatusData> connections = new List<ConnectionStatusData>();

        /// <summary>
        /// Checks that the connection information names what a connection needs: a profile with
        /// a server and a repository, and a user unless Windows, cloud or directory sign-in is used.
        /// </summary>
        /// <exception cref="ArgumentNullException">Something the connection needs is missing.</exception>
        public static void Validate(ComponentModel.ConnectionInfo info)
        {
            if (info == null || info.Profile == null)
                throw new ArgumentNullException("info");
            if (String.IsNullOrEmpty(info.Profile.Server))
                throw new ArgumentNullException("Server");
            if (String.IsNullOrEmpty(info.Profile.Repository))
                throw new ArgumentNullException("Repository");
            if (String.IsNullOrEmpty(info.User) && !info.WindowsAuthentication && !info.IsCloud && !info.UseLFDS)
                throw new ArgumentNullException("User");
        }

        public static void ConnectionOpened(string repository, string user)
        {
            lock (connections)
            {
                if (!connections.Exists(c => SameConnection(c, repository, user)))
                    connections.Add(new ConnectionStatusData(repository, user));
            }
        }

        public static void ConnectionClosed(string repository, string user)
        {
            lock (connections)
                connections.RemoveAll(c => SameConnection(c, repository, user));
        }

        /// <summary>
        /// Disconnects all repositories: the connections kept are dropped, and each opens again
        /// (and is reported again) when it is next used.
        /// </summary>
        public static void Restart()
        {
            lock (connections)
                connections.Clear();
        }

        /// <summary>Drops all the connections kept, as the program ends.</summary>
        public static void ShutDown()
        {
            Restart();
        }

        /// <summary>Returns the connections open now.</summary>
        public static List<ConnectionStatusData> RetrieveConnectionStatus()
        {
            lock (connections)
                return new List<ConnectionStatusData>(connections);
        }

        /// <summary>The field factory of the current repository version: it checks a value against the field's input mask.</summary>
        public static ComponentModel.IFieldFactory CreateDefaultVersionFieldFactory()
        {
            return new MaskFieldFactory();
        }

        class MaskFieldFactory : ComponentModel.IFieldFactory
        {
            public bool ValidateMaskedField(ComponentModel.FieldProperties field, string value)
            {
                return String.IsNullOrEmpty(field.Regex) || System.Text.RegularExpressions.Regex.IsMatch(value ?? String.Empty, "^(?:" + field.Regex + ")$");
            }
        }

        static bool SameConnection(ConnectionStatusData data, string repository, string user)
        {
            return String.Equals(data.Repository, repository, StringComparison.OrdinalIgnoreCase) &&
                String.Equals(data.User, user, StringComparison.OrdinalIgnoreCase);
        }
    }
}
