using System;
using System.Data.Common;
using System.Globalization;


namespace Obnevio.RepositoryAccess.Data
{
    /// <summary>
    /// Provides a simple way to create and manage the contents of connection strings used by the <see cref="LfConnection"/> class.
    /// </summary>
    public sealed class LfConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder
    {
        /// <summary>
        /// keywords supported. String arrays stores one canonical keyword and its aliases.
        /// </summary>
        private static readonly string[][] VALID_KEYWORDS =
        {
            new string[]{"Application Name", "Application Name"},
            new string[]{"ApplicationName", "Application Name"},
            new string[]{"Connect Timeout", "Connect Timeout"},
            new string[]{"Connection Timeout", "Connect Timeout"},
            new string[]{"ConnectTimeout", "Connect Timeout"},
            new string[]{"ConnectionTimeout", "Connect Timeout"},
            new string[]{"Data Source", "Data Source"},
            new string[]{"DataSource", "Data Source"},
            new string[]{"Server", "Data Source"},
            new string[]{"Database", "Database"},
            new string[]{"Repository", "Database"},
            new string[]{"Integrated Security", "Integrated Security"},
            new string[]{"IntegratedSecurity", "Integrated Security"},
            new string[]{"Trusted_Connection", "Integrated Security"},
            new string[]{"User ID", "User ID"},
            new string[]{"UserID", "User ID"},
            new string[]{"Password", "Password"},
            new string[]{"Pwd", "Password"},
        };

        /// <summary>
        /// Initializes an empty instance of the LfConnectionStringBuilder object.
        /// </summary>
        public LfConnectionStringBuilder()
        {
        }

        /// <summary>
        /// Initializes a new instance of the LfConnectionStringBuilder class with the specified connection string.
        /// </summary>
        /// <param name="connectionString"></param>
        public LfConnectionStringBuilder(string connectionString)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (connectionString == null)
            {
                throw new ArgumentNullException(nameof(connectionString));
            }
            // An empty string leaves the builder empty, so reading any typed property then throws
            // because its key is missing.
            if (connectionString.Length == 0)
            {
                // do not convert keywords
                return;
            }
            // The base builder does the tokenizing, and only recognized keys are then copied in
            // their canonical form.
            DbConnectionStringBuilder source = new DbConnectionStringBuilder();
            source.ConnectionString = connectionString;
            ToCanonicalKeys(source);
        }

        /// <summary>
        /// Gets or sets the connection string associated with the LfConnectionStringBuilder.
        /// </summary>
        public new string ConnectionString
        {
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                // This setter hides the base setter, so input assigned here is canonicalized.
                // Through a DbConnectionStringBuilder reference the base setter runs instead.
                DbConnectionStringBuilder source = new DbConnectionStringBuilder();
                source.ConnectionString = value;
                ToCanonicalKeys(source);
            }
            get
            {
                return base.ConnectionString;
            }
        }

        /// <summary>
        /// Determines whether the LfConnectionStringBuilder contains a specific key.
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public override bool ContainsKey(string keyword)
        {
            if (keyword == null)
            {
                throw new ArgumentNullException(nameof(keyword));
            }
            if ((keyword = GetCanonical(keyword)) == null)
            {
                throw new ArgumentException("Unrecognized keyword.");
            }
            return base.ContainsKey(keyword);
        }

        /// <summary>
        /// Remove the entry with the specified key.
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns>true if the key existed and was removed, false if the key didn't exist.</returns>
        public override bool Remove(string keyword)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (keyword == null)
            {
                throw new ArgumentNullException(nameof(keyword));
            }
            if ((keyword = GetCanonical(keyword)) == null)
            {
                throw new ArgumentException("Unrecognized keyword.");
            }
            return base.Remove(keyword);
        }

        /// <summary>
        /// Indicates whether the specified key exists in this LfConnectionStringBuilder instance.
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public override bool ShouldSerialize(string keyword)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return ContainsKey(keyword);
        }

        /// <summary>
        /// Retrieves a value corresponding to the supplied key from this LfConnectionStringBuilder.
        /// </summary>
        public override bool TryGetValue(string keyword, out object value)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // An unknown or null keyword returns false instead of throwing, unlike the indexer and
            // ContainsKey.
            if (keyword == null || ((keyword = GetCanonical(keyword)) == null))
            {
                value = null;
                return false;
            }
            return base.TryGetValue(keyword, out value);
        }

        /// <summary>
        /// Gets or sets the Application Name value.
        /// </summary>
        public string ApplicationName
        {
            get
            {
                return (string)this["Application Name"];
            }
            set
            {
                this["Application Name"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the Connect Timeout value.
        /// </summary>
        public int ConnectTimeout
        {
            get
            {
                // The stored value is parsed from a string, so an int stored by the setter fails
                // this cast.
                return int.Parse((string)this["Connect Timeout"], CultureInfo.InvariantCulture);
            }
            set
            {
                this["Connect Timeout"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the domain name of the repository.
        /// </summary>
        public string DataSource
        {
            get
            {
                return (string)this["Data Source"];
            }
            set
            {
                this["Data Source"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the Database name.
        /// </summary>
        public string Database
        {
            get
            {
                return (string)this["Database"];
            }
            set
            {
                this["Database"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the Integrated Security value
        /// </summary>
        public bool IntegratedSecurity
        {
            get
            {
                // As with the timeout, a value set as bool would fail the string cast here.
                // Parsing accepts only "true" or "false" in any case, not "yes" or "sspi".
                return bool.Parse((string)this["Integrated Security"]);
            }
            set
            {
                this["Integrated Security"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the User ID used to login.
        /// </summary>
        public string UserID
        {
            get
            {
                return (string)this["User ID"];
            }
            set
            {
                this["User ID"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the Password used to login.
        /// </summary>
        public string Password
        {
            get
            {
                // Password is optional and falls back to the empty string, while every other
                // getter throws when its key is absent.
                if (TryGetValue("Password", out object password))
                {
                    return (string)password;
                }
                return "";
            }
            set
            {
                this["Password"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the value associated with the specified key.
        /// </summary>
        public override object this[string keyword]
        {
            set
            {
                if (keyword == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                if ((keyword = GetCanonical(keyword)) == null)
                {
                    throw new ArgumentException("Unrecognized keyword.");
                }
                // A null value throws NullReferenceException here, before any type check runs.
                Type valType = value.GetType();
                // Typed checks keep these two keys holding only bool and int values when assigned
                // through the indexer.
                if ((keyword == "Integrated Security") && (valType != typeof(bool)))
                {
                    throw new ArgumentException("wrong type of value");
                }
                if ((keyword == "Connect Timeout") && (valType != typeof(int)))
                {
                    throw new ArgumentException("wrong type of value");
                }
                base[keyword] = value;
            }

            get
            {
                if (keyword == null)
                {
                    throw new ArgumentNullException(nameof(keyword));
                }
                if ((keyword = GetCanonical(keyword)) == null)
                {
                    throw new ArgumentException("Unrecognized keyword.");
                }
                return base[keyword];
            }
        }

        /// <summary>
        /// Convert keyword to its canonical (if the given keyword is an alias. Otherwise return the given keyword as is).
        /// </summary>
        /// <param name="alias"></param>
        /// <returns></returns>
        private static string GetCanonical(string alias)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Matching ignores case, so "server" and "SERVER" both map to "Data Source". Canonical
            // names are listed as their own aliases so they pass this lookup.
            for (int i = 0; i < VALID_KEYWORDS.Length; ++i)
            {
                if (String.Equals(alias, VALID_KEYWORDS[i][0], StringComparison.OrdinalIgnoreCase))
                {
                    return VALID_KEYWORDS[i][1];
                }
            }
            return null;
        }

        /// <summary>
        /// Convert keywords in ConnectionStringBuilder to canonical format. Unrecognized keywords are ignored.
        /// </summary>
        /// <param name="dbcsb"></param>
        private void ToCanonicalKeys(DbConnectionStringBuilder dbcsb)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Clear runs first, so parsing replaces all existing keys instead of merging with
            // them.
            Clear();
            foreach (string key in dbcsb.Keys)
            {
                string cKey = GetCanonical(key);
                if (cKey != null)
                {
                    // These two keys are parsed on entry. A bad value such as "yes" or "abc"
                    // throws FormatException while the string is being assigned.
                    if (cKey == "Integrated Security")
                    {
                        string val = (string)dbcsb[key];
                        Add(cKey, bool.Parse(val));
                    }
                    else if (cKey == "Connect Timeout")
                    {
                        string val = (string)dbcsb[key];
                        Add(cKey, int.Parse(val, CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        // When two aliases of the same key both appear, Add throws on the second.
                        Add(cKey, dbcsb[key]);
                    }
                }
            }
        }
    }
}
