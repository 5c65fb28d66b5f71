/*
 * Integration tests for the data-lookup library against local MariaDB and PostgreSQL databases
 * reached through ODBC DSNs. TestDatabases runs the scripts/databases shell script and skips it on
 * later calls once it has succeeded, and FillPeople recreates a four-row lookup_people table on a
 * data source before each test that reads it. DsnSource turns a DSN name into the
 * SourceInformation that Adapter takes. The tests drive Adapter by calling InitializeCommand and
 * then ExecuteAllResults or ExecuteFirstResult, covering table and column discovery, criteria
 * joined with AND, NULL matching, custom-query parameters bound in order, and the errors for an
 * unknown DSN or a missing table. Smaller classes cover the designer attribute and the listing of
 * ODBC drivers and DSNs.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Obnevio.Project.Data;
using Obnevio.Project.Data.Design;
using Xunit;

namespace Obnevio.Project.Data.Tests
{
    /// <summary>
    /// Starts the local databases (scripts/databases) once and fills a lookup table on each.
    /// </summary>
    public static class TestDatabases
    {
        /// <summary>
        /// The one account used in every connection string and SourceInformation built here.
        /// </summary>
        public const string User = "obnevio";
        public const string Password = "obnevio";
        /// <summary>
        /// The same two DSN names also appear as InlineData on the theories below.
        /// </summary>
        public static readonly string[] Dsns = { "ObnevioMariaDB", "ObnevioPostgreSQL" };
        /// <summary>
        /// Set only after the script has exited with 0, so a failed run is tried again on the next
        /// call.
        /// </summary>
        private static bool started;

        public static void Start()
        {
            if (started)
            {
                return;
            }
            // Walks up from the test assembly's folder to the first folder that holds the file
            // scripts/databases; if no folder does, dir ends as null and Path.Combine throws.
            string dir = Path.GetDirectoryName(typeof(TestDatabases).Assembly.Location);
            while (dir != null && !File.Exists(Path.Combine(dir, "scripts", "databases")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            // Runs the script with bash directly, with no shell execute, and waits for it, so the
            // databases are up before any test connects.
            using (Process process = Process.Start(new ProcessStartInfo("bash", Path.Combine(dir, "scripts", "databases")) { UseShellExecute = false }))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
            started = true;
        }

        /// <summary>
        /// (Re)creates the table lookup_people through ODBC on the data source.
        /// </summary>
        public static void FillPeople(string dsn)
        {
            // Start comes first because the DSNs and servers exist only once the script has run.
            Start();
            // For example, with "ObnevioMariaDB" this gives
            // "DSN=ObnevioMariaDB;UID=obnevio;PWD=obnevio".
            using (OdbcConnection connection = new OdbcConnection(string.Format("DSN={0};UID={1};PWD={2}", dsn, User, Password)))
            {
                connection.Open();
                // Dropping and recreating the table means every test starts from the same four
                // rows: Ada and Ben in Berlin, Cem in Paris, Dan with a NULL city; Ada, Cem and
                // Dan in Sales.
                foreach (string sql in new[]
                {
                    "DROP TABLE IF EXISTS lookup_people",
                    "CREATE TABLE lookup_people (name VARCHAR(40), city VARCHAR(40), dept VARCHAR(40))",
                    "INSERT INTO lookup_people VALUES ('Ada', 'Berlin', 'Sales'), ('Ben', 'Berlin', 'Support'), ('Cem', 'Paris', 'Sales'), ('Dan', NULL, 'Sales')",
                })
                {
                    // Each statement runs as its own command, in order, on the one open
                    // connection.
                    using (OdbcCommand command = new OdbcCommand(sql, connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// For a DSN source the DSN name goes into HostName.
        /// </summary>
        public static SourceInformation DsnSource(string dsn)
        {
            SourceInformation source = new SourceInformation();
            source.DsnSource = DataSourceType.Dsn;
            source.DsnType = DSNType.System;
            source.HostName = dsn;
            source.UserName = User;
            source.Password = Password;
            return source;
        }
    }

    public class OdbcLookupTests
    {
        /// <summary>
        /// Builds the criteria on lookup_people, adding each criterion in the order given.
        /// </summary>
        private static Criteria PeopleCriteria(params Criterion[] criteria)
        {
            Criteria result = new Criteria();
            result.Table = new Table("lookup_people");
            foreach (Criterion criterion in criteria)
            {
                result.Add(criterion);
            }
            return result;
        }

        [Theory]
        [InlineData("ObnevioMariaDB")]
        [InlineData("ObnevioPostgreSQL")]
        public void LookupThroughDsnReturnsTheRowsMatchingTheCriteria(string dsn)
        {
            TestDatabases.FillPeople(dsn);
            using (Adapter adapter = new Adapter(TestDatabases.DsnSource(dsn)))
            {
                // Discovery must run before TableNames is read.
                adapter.DiscoverDatabaseTables();
                Assert.Contains("lookup_people", adapter.TableNames.Select(t => t.Name));
                // The user also reads the server's database sysmaster (scripts/databases): its tables are not listed.
                Assert.DoesNotContain("systabnames", adapter.TableNames.Select(t => t.Name));
                Table table = new Table("lookup_people");
                // The columns are expected in the order the CREATE TABLE statement gave them.
                adapter.DiscoverTableColumns(table);
                Assert.Equal(new[] { "name", "city", "dept" }, table.Columns.Select(c => c.Name));

                // Selects only "name" where city is "Berlin": Ada and Ben; they are sorted before
                // comparing, so the order the database returns them in does not matter.
                adapter.InitializeCommand(PeopleCriteria(new Criterion(new Column("city"), "Berlin")), new List<string> { "name" });
                List<Row> rows = adapter.ExecuteAllResults();
                Assert.Equal(new[] { "Ada", "Ben" }, rows.Select(r => r[0]).OrderBy(n => n));

                // ExecuteFirstResult gives one column-name and value pair per selected column of
                // the first row, so a single pair named "name" here.
                List<Obnevio.Collections.Pair<string, string>> first = adapter.ExecuteFirstResult();
                Assert.Single(first);
                Assert.Equal("name", first[0].First);
            }
        }

        [Theory]
        [InlineData("ObnevioMariaDB")]
        [InlineData("ObnevioPostgreSQL")]
        public void CustomQueryTakesItsInputParametersInOrder(string dsn)
        {
            TestDatabases.FillPeople(dsn);
            Criteria criteria = new Criteria();
            // With HasCustomQuery set, the query text is used as given and the ? markers are
            // filled from CustomCriteriaParameters.
            criteria.HasCustomQuery = true;
            criteria.CustomCriteriaQuery = "SELECT name FROM lookup_people WHERE dept = ? AND city = ? ORDER BY name";
            // Parameters bind by position, not by name: dept = Sales and then city = Paris leaves
            // only Cem.
            criteria.CustomCriteriaParameters.Add(new InputParameter { Name = "dept", Value = "Sales" });
            criteria.CustomCriteriaParameters.Add(new InputParameter { Name = "city", Value = "Paris" });
            using (Adapter adapter = new Adapter(TestDatabases.DsnSource(dsn)))
            {
                adapter.InitializeCommand(criteria);
                Assert.Equal(new[] { "Cem" }, adapter.ExecuteAllResults().Select(r => r[0]));
            }
        }

        [Fact]
        public void CriteriaAreJoinedWithAndAndANullValueMatchesNull()
        {
            TestDatabases.FillPeople("ObnevioMariaDB");
            using (Adapter adapter = new Adapter(TestDatabases.DsnSource("ObnevioMariaDB")))
            {
                // The two criteria are joined with AND: Sales and Berlin together match Ada only,
                // since Ben is in Support and Cem is in Paris.
                adapter.InitializeCommand(PeopleCriteria(new Criterion(new Column("dept"), "Sales"), new Criterion(new Column("city"), "Berlin")), new List<string> { "name" });
                Assert.Equal(new[] { "Ada" }, adapter.ExecuteAllResults().Select(r => r[0]));

                // A null criterion value becomes IS NULL rather than a comparison with a
                // parameter, so only Dan's row matches; the exact query text is checked below.
                adapter.InitializeCommand(PeopleCriteria(new Criterion(new Column("city"), null)), new List<string> { "name" });
                Assert.Equal(new[] { "Dan" }, adapter.ExecuteAllResults().Select(r => r[0]));
                Assert.Equal("SELECT name FROM lookup_people WHERE city IS NULL", adapter.QueryString);

                // With no column list and a city no row has, ExecuteFirstResult returns an empty
                // list rather than throwing.
                adapter.InitializeCommand(PeopleCriteria(new Criterion(new Column("city"), "Rome")));
                Assert.Empty(adapter.ExecuteFirstResult());
            }
        }

        [Fact]
        public void UnknownDsnFailsWithTheMethodMarkInTheMessage()
        {
            // Start runs even here so the ODBC setup exists and only the DSN name is unknown.
            TestDatabases.Start();
            using (Adapter adapter = new Adapter(TestDatabases.DsnSource("NoSuchDsn")))
            {
                Exception error = null;
                // TryConnect reports failure by returning false and hands the error back through
                // the ref argument: an InvalidOperationException wrapping the OdbcException.
                Assert.False(adapter.TryConnect(ref error));
                Assert.IsType<InvalidOperationException>(error);
                Assert.IsType<OdbcException>(error.InnerException);

                adapter.InitializeCommand(new Criteria { Table = new Table("lookup_people") });
                // Running a command on the adapter that could not connect throws an
                // InvalidOperationException whose message ends with "[Method]".
                InvalidOperationException thrown = Assert.Throws<InvalidOperationException>(() => adapter.ExecuteAllResults());
                Assert.EndsWith("[Method]", thrown.Message);
            }
        }

        /// <summary>One of the ODBC adapters, reaching the MariaDB data source.</summary>
        public sealed class MariaDbOdbcAdapter : Obnevio.Project.Data.Runtime.Odbc.Informix
        {
            public MariaDbOdbcAdapter()
            {
                // Replaces the connection string with one for the MariaDB DSN, using the shared
                // test account.
                ConnectionString = string.Format("DSN=ObnevioMariaDB;UID={0};PWD={1}", TestDatabases.User, TestDatabases.Password);
            }
        }

        [Fact]
        public void AMissingTableIsNotReportedAsADataTypeMismatch()
        {
            TestDatabases.Start();
            using (MariaDbOdbcAdapter adapter = new MariaDbOdbcAdapter())
            {
                adapter.InitializeCommand(new Criteria { Table = new Table("no_such_table") }, null);
                // Record.Exception captures whatever is thrown, and IsType requires exactly
                // OdbcException, not a derived or wrapping exception.
                Assert.IsType<OdbcException>(Record.Exception(() => adapter.ExecuteAllResults()));
            }
        }
    }

    public class DataSourceDesignerTests
    {
        /// <summary>
        /// An empty class that the attribute below names as its other-options dialog type.
        /// </summary>
        public class OptionsDialog
        {
        }

        /// <summary>
        /// The type name uses + for a nested class and ends with the assembly name, in the form
        /// Type.GetType resolves.
        /// </summary>
        [DataSourceDesigner(false, LocationType.Filepath, OtherOptionsDialog = "Obnevio.Project.Data.Tests.DataSourceDesignerTests+OptionsDialog, 051_ObnevioProjectData.Tests")]
        public class AdapterWithOtherOptions
        {
        }

        [Fact]
        public void AnAdapterWhoseDesignerAttributeNamesAnOtherOptionsDialogSupportsOtherOptions()
        {
            // Create reads the DataSourceDesigner attribute on the given type and so returns the
            // attribute-based designer.
            DataSourceDesigner designer = DataSourceDesigner.Create(typeof(AdapterWithOtherOptions));
            Assert.IsType<DataSourceAttributeDesigner>(designer);
            Assert.True(designer.SupportsOtherOptions);
            Assert.Equal(typeof(OptionsDialog), designer.OtherOptionsType);
        }
    }

    public class OdbcDiscoveryTests
    {
        [Fact]
        public void InstalledDriversAndSystemDataSourcesAreListed()
        {
            TestDatabases.Start();
            // Names and driver file as the ODBC driver configuration that the databases script
            // sets up lists them.
            List<OdbcDriverInfo> drivers = OdbcManager.GetInstalledOdbcDrivers();
            Assert.Contains(drivers, d => d.Name == "MariaDB Unicode" && d.DriverFile == "libmaodbc.so");
            Assert.Contains(drivers, d => d.Name == "PostgreSQL Unicode");

            Assert.Contains("ObnevioPostgreSQL", OdbcManager.GetDSNList(DSNType.System));
            DsnSourceInfo info = OdbcManager.GetSourceInfo(DSNType.System, "ObnevioMariaDB");
            // The database that the system DSN ObnevioMariaDB points at.
            Assert.Equal("obnevio_test", info.Database);
        }

        [Fact]
        public void AnAdapterWhoseOdbcDriverIsMissingGetsTheInstallMessage()
        {
            TestDatabases.Start();
            DataSourceOdbcInstallDesigner check = new DataSourceOdbcInstallDesigner();
            // No driver for the Sql adapter is installed here, so the check fails and the install
            // message is available.
            Assert.False(check.CheckIfInstalled(typeof(Obnevio.Project.Data.Runtime.Odbc.Sql)));
            Assert.Contains("not installed", check.GetInstallMessage());
        }
    }
}
