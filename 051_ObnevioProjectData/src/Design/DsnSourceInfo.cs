/*
 * Snapshots one ODBC data source's registry key into plain properties. String values default to
 * empty when absent, while the "as string" casts turn a value of another registry type into null.
 * Numeric and binary values are read inside try blocks, so a value of the wrong type leaves its
 * property at the default instead of aborting construction. The Engines subkey is read into a
 * DataSourceInfoEngines list; keys opened here are closed here, and the passed key is left for the
 * caller to close.
 */
using System;
using Microsoft.Win32;


namespace Obnevio.Project.Data.Design
{
    public sealed class DsnSourceInfo
    {

        internal DsnSourceInfo(RegistryKey key)
        {
            string[] subkeys = key.Name.Split('\\');
            // The DSN name is the last path segment, e.g. ...\ODBC.INI\Sales gives Sales.
            this.Name = subkeys[subkeys.Length - 1];

            DBQ = key.GetValue("DBQ", string.Empty) as string;
            DefaultDir = key.GetValue("DefaultDir", string.Empty) as string;
            Driver = key.GetValue("Driver", string.Empty) as string;
            try
            {
                // A DWORD value unboxes to int; any other stored type throws and DriverId stays 0.
                DriverId = (int)key.GetValue("DriverId", 0);
            }
            catch { }
            FIL = key.GetValue("FIL", string.Empty) as string;
            try
            {
                byte[] isReadOnly = (byte[])key.GetValue("ReadOnly");
                // Only a first byte of 1 counts as read-only; a missing value gives null and so
                // false.
                this.IsReadOnly = isReadOnly != null && isReadOnly.Length > 0 && isReadOnly[0] == 1;
            }
            catch { }
            try
            {
                // Any nonzero DWORD means true; a missing value gives the default 0 and so false.
                SafeTransactions = ((int)key.GetValue("SafeTransactions", 0)) != 0;
            }
            catch { }
            UID = key.GetValue("UID", string.Empty) as string;
            Database = key.GetValue("Database", string.Empty) as string;
            Description = key.GetValue("Description", string.Empty) as string;
            LastUser = key.GetValue("LastUser", string.Empty) as string;
            Server = key.GetValue("Server", string.Empty) as string;
            Trusted_Connection = key.GetValue("Trusted_Connection", string.Empty) as string;

            RegistryKey enginesKey = key.OpenSubKey("Engines");
            // Built even when the subkey is missing, giving an empty list rather than null.
            Engines = new DataSourceInfoEngines(enginesKey);
            if (enginesKey != null)
            {
                enginesKey.Close();
            }
        }

        public string Name { get; set; }


        public string DBQ { get; set; }

        public string DefaultDir { get; set; }

        public string Driver { get; set; }


        public int DriverId { get; set; }

        public string FIL { get; set; }

        public bool IsReadOnly { get; set; }

        public bool SafeTransactions { get; set; }

        public string UID { get; set; }

        public string Database { get; set; }

        public string Server { get; set; }

        public string Description { get; set; }

        public string LastUser { get; set; }

        public string Trusted_Connection { get; set; }

        public DataSourceInfoEngines Engines { get; set; }

    }
}
