using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Obnevio.Configuration;
using Obnevio.Project.Data;
using Obnevio.Project.Data.Design;
using Xunit;

namespace Obnevio.Project.Data.Runtime.Tests
{
    public class RuntimeAdapterTests
    {
        private const string User = "obnevio";
        private const string Password = "obnevio";
        private static bool started;

        /// <summary>
        /// Starts the local databases (scripts/databases) and (re)creates the table lookup_people on the data source.
        /// </summary>
        private static void FillPeople(string dsn)
        {
            // The database script runs once per process. The ODBC fill below runs every time.
            if (!started)
            {
                string dir = Path.GetDirectoryName(typeof(RuntimeAdapterTests).Assembly.Location);
                while (!File.Exists(Path.Combine(dir, "scripts", "databases")))
                {
                    dir = Path.GetDirectoryName(dir);
                }
                using (Process process = Process.Start(new ProcessStartInfo("bash", Path.Combine(dir, "scripts", "databases")) { UseShellExecute = false }))
                {
                    process.WaitForExit();
                    Assert.Equal(0, process.ExitCode);
                }
                started = true;
            }
            using (OdbcConnection connection = new OdbcConnection(string.Format("DSN={0};UID={1};PWD={2}", dsn, User, Password)))
            {
                connection.Open();
                // This table has only name and city. Each call resets it to the same three rows.
                foreach (string sql in new[]
                {
                    "DROP TABLE IF EXISTS lookup_people",
                    "CREATE TABLE lookup_people (name VARCHAR(40), city VARCHAR(40))",
                    "INSERT INTO lookup_people VALUES ('Ada', 'Berlin'), ('Ben', 'Berlin'), ('Cem', 'Paris')",
                })
                {
                    using (OdbcCommand command = new OdbcCommand(sql, connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        private static SourceInformation Source(Type adapterType, string host, string database)
        {
            SourceInformation source = new SourceInformation();
            source.DsnSource = DataSourceType.Direct;
            // A Direct source names its adapter by assembly-qualified type name.
            source.AdapterType = new TypeConfigurationFile { TypeName = adapterType.AssemblyQualifiedName };
            source.HostName = host;
            source.DatabaseName = database;
            source.UserName = User;
            source.Password = Password;
            return source;
        }

        private static List<string> LookupBerlin(Adapter adapter)
        {
            Criteria criteria = new Criteria();
            criteria.Table = new Table("lookup_people");
            criteria.Add(new Criterion(new Column("city"), "Berlin"));
            adapter.InitializeCommand(criteria, new List<string> { "name" });
            return adapter.ExecuteAllResults().Select(r => r[0]).OrderBy(n => n).ToList();
        }

        [Fact]
        public void MySqlAdapterLooksUpThroughMySqlData()
        {
            FillPeople("ObnevioMariaDB");
            using (Adapter adapter = new Adapter(Source(typeof(MySql), "localhost", "obnevio_test")))
            {
                // The adapter puts host and database first in the connection string.
                Assert.StartsWith("Server=localhost;Database=obnevio_test;", adapter.ConnectionString);
                adapter.DiscoverDatabaseTables();
                Assert.Contains("lookup_people", adapter.TableNames.Select(t => t.Name));
                Assert.Equal(new[] { "Ada", "Ben" }, LookupBerlin(adapter));
                // MySql uses named markers numbered from 0.
                Assert.Equal("SELECT name FROM lookup_people WHERE city = @param0", adapter.QueryString);
            }
        }

        [Fact]
        public void ProviderInstallCheckFindsMySqlData()
        {
            DataSourceTypeInstallDesigner check = new DataSourceTypeInstallDesigner();
            Assert.True(check.CheckIfInstalled(typeof(MySql)));
        }

        [Fact]
        public void MySqlAdapterReportsAWrongPassword()
        {
            SourceInformation source = Source(typeof(MySql), "localhost", "obnevio_test");
            source.Password = "wrong";
            using (Adapter adapter = new Adapter(source))
            {
                Exception error = null;
                Assert.False(adapter.TryConnect(ref error));
                // The provider's own exception comes back unwrapped, unlike the ODBC adapter.
                Assert.IsType<global::MySql.Data.MySqlClient.MySqlException>(error);
            }
        }

        [Fact]
        public void InformixAdapterListsTablesFromTheServerCatalog()
        {
            FillPeople("ObnevioMariaDB");
            using (Adapter adapter = new Adapter(Source(typeof(Informix), "localhost", "obnevio_test")))
            {
                adapter.DiscoverDatabaseTables();
                // Only the user table is listed, not catalog tables.
                Assert.Equal(new[] { "lookup_people" }, adapter.TableNames.Select(t => t.Name));
                Assert.Equal(new[] { "Ada", "Ben" }, LookupBerlin(adapter));
            }
        }

        [Fact]
        public void PervasiveAdapterQuotesNamesAndBindsByPosition()
        {
            FillPeople("ObnevioPostgreSQL");
            using (Adapter adapter = new Adapter(Source(typeof(Pervasive), "localhost", "obnevio_test")))
            {
                Assert.Equal(new[] { "Ada", "Ben" }, LookupBerlin(adapter));
                // Pervasive double-quotes every identifier and uses positional ? markers.
                Assert.Equal("SELECT \"name\" FROM \"lookup_people\" WHERE \"city\" = ?", adapter.QueryString);
            }
        }

        [Fact]
        public void OracleOdpAdapterBindsItsColonMarkersByPosition()
        {
            FillPeople("ObnevioPostgreSQL");
            // Host is empty and the database name is the data source name.
            using (Adapter adapter = new Adapter(Source(typeof(OracleODP), string.Empty, "ObnevioPostgreSQL")))
            {
                adapter.DiscoverDatabaseTables();
                Assert.Contains("lookup_people", adapter.TableNames.Select(t => t.Name));
                // The pg_class system catalog is not listed.
                Assert.DoesNotContain("pg_class", adapter.TableNames.Select(t => t.Name));
                Assert.Equal(new[] { "Ada", "Ben" }, LookupBerlin(adapter));
                // The :param0 markers are named but bound by position.
                Assert.Equal("SELECT name FROM lookup_people WHERE city = :param0", adapter.QueryString);
            }
        }
    }
}
