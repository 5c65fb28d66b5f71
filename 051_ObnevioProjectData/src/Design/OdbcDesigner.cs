using System.Windows.Forms;
using System.Data.Common;
using Obnevio.Project.Data.Design;
using Obnevio.Configuration;
using Obnevio.Collections;

namespace Obnevio.Project.Data.Design
{
    /// <summary>
    /// Holds the descriptive fields of one installed ODBC driver, all kept as plain strings.
    /// </summary>
    public struct OdbcDriverInfo
    {
        public string FileExtensions;
        public string ConnectFunctions;
        public string Name;
        public string DriverFile;
        public string DriverVersion;
    }

    /// <summary>
    /// Display names are resource keys resolved by SRDisplayName, not the literal text shown.
    /// </summary>
    public enum DSNType
    {
        [SRDisplayName("DSNType_User")]
        User,

        [SRDisplayName("DSNType_System")]
        System
    };

    /// <summary>
    /// Members have no explicit numbers, so reordering them changes their integer values.
    /// </summary>
    public enum DataSourceType
    {
        [SRDisplayName("DataSourceType_None")]
        None,

        [SRDisplayName("DataSourceType_Dsn")]
        Dsn,

        [SRDisplayName("DataSourceType_Ole")]
        OleDb,

        [SRDisplayName("DataSourceType_Odbc")]
        Odbc,

        [SRDisplayName("DataSourceType_Direct")]
        Direct,

        // names used by the data-source UI (Obnevio.Project.Data.UI): a DSN from the source list, a manual connection string
        [SRDisplayName("DataSourceType_Dsn")]
        SourceList = Dsn,

        [SRDisplayName("DataSourceType_None")]
        Manual = None,

        // names other versions of the data-process designers give the source that is named by
        // its DSN (host) alone, where a manual connection string does not count
        [SRDisplayName("DataSourceType_Dsn")]
        DB2 = Dsn,

        [SRDisplayName("DataSourceType_Dsn")]
        file = Dsn
    };

    /// <summary>
    /// Dialog for driver-specific extra settings, kept in a PropertyBag; Initialize is called
    /// before ShowDialog.
    /// </summary>
    public interface IOtherOptionsDialog
    {
        PropertyBag OtherOptions { get; set; }

        void Initialize(DataSourceDesigner designer, TypeConfigurationFile adapterType);

        DialogResult ShowDialog(IWin32Window parent);
    }
}
