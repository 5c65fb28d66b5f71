/*
 * Simple data holders: LFSetting pairs a settings key with its string value, and ConnectionInfo
 * carries the repository, user, password and authentication mode for a connection.
 */
using System;
using System.Xml.Serialization;
using Obnevio.Metadata;

namespace Obnevio.WebAccess.ClientLib.WebAccess
{
    internal class LFSetting
    {
        public string Key { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Stores the key and value as given, without checks.
        /// </summary>
        public LFSetting(string key, string v)
        {
            this.Key = key;
            this.Value = v;
        }
    }

    internal class ConnectionInfo
    {
        public bool WindowsAuthentication { get; set; }

        public string Repository { get; set; }

        public string User { get; set; }

        public string WebDecrypt(Guid uuid)
        {
            return Password;
        }

        public string Password { get; set; }
    }
}
