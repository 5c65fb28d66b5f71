/*
 * Holds fixed strings shared by the data source code: per-database queries that list stored
 * procedures, and the element and attribute names used when a data source is written to or read
 * from XML. It also wraps a lazily created ResourceManager over this assembly's resources. The
 * static GetString and GetObject methods route every lookup through that single instance, and this
 * is the path the designer and browse attributes use to translate their texts.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Reflection;

namespace Obnevio.Project.Data
{
    internal sealed class SR
    {
        #region Constants

        /// <summary>
        /// Each non-empty query returns one column of procedure names, sorted by name.
        /// </summary>
        internal const string SQLListAllStoredProcedures = "SELECT name FROM sysobjects WHERE xtype='P' AND category = 0 ORDER BY name";

        internal const string OracleListAllStoreProcedures = "SELECT PROCEDURE_NAME FROM USER_PROCEDURES ORDER BY PROCEDURE_NAME";

        internal const string MySQLListAllStoredProcedures = "SELECT name FROM mysql.proc WHERE type='PROCEDURE' ORDER BY name";

        internal const string InformixListAllStoredProcedures = "";

        internal const string PervasiveListAllStoredProcedures = "";

        #endregion

        #region DatabaseSource
        // Xml Schema Elements
        #region Criteria
        internal const string Xml_Criteria = "Criteria";
        /// <summary>
        /// Several constants here share the literal "Name" or "Value". They are told apart by the
        /// enclosing element they are written under, so changing one literal changes only that
        /// element's schema.
        /// </summary>
        internal const string Xml_Criterion = "Criterion";
        internal const string Xml_Column = "Column";
        internal const string Xml_CriterionValue = "Value";
        #endregion

        #region Custom Query
        internal const string Xml_HasCustomQuery = "HasCustomQuery";
        #endregion
        #region CreateIdentityToken Enabled
        internal const string Xml_IsCreateIdentityTokenEnabled = "IsCreateIdentityTokenEnabled";
        #endregion
        #region Timeout
        internal const string Xml_Timeout = "Timeout";
        #endregion
        #region Table Element
        internal const string Xml_Table = "Table";
        internal const string Xml_CustomQuery = "CustomQuery";
        #endregion

        #region Input Parameter
        internal const string Xml_InputParameter = "InputParameter";
        internal const string Xml_DbType = "DbType";
        internal const string Xml_NullValue = "NullValue";
        internal const string Xml_InputParameterName = "Name";
        internal const string Xml_InputParameterValue = "Value";
        internal const string Xml_IsNil = "IsNil";
        #endregion

        #region Table Column Element
        internal const string Xml_ColumnType = "Type";
        internal const string Xml_ReadOnly = "ReadOnly";
        #endregion
        #region Table Name Element
        internal const string Xml_TableName = "Name";
        internal const string Xml_HasIdentityColumn = "HasIdentityColumn";
        internal const string Xml_TableGenerated = "Generated";
        #endregion
        #region Table Columns Element
        internal const string Xml_Columns = "Columns";
        internal const string Xml_ColumnName = "Name";
        #endregion
        #region Stored Procedure Element
        internal const string Xml_StoredProcedure = "StoredProcedure";
        internal const string Xml_StoredProcedureName = "Name";
        internal const string Xml_StoredProcedureParameters = "Parameters";
        internal const string Xml_StoredProcedureParameter = "Parameter";
        internal const string Xml_StoredProcedureParameterName = "Name";
        internal const string Xml_StoredProcedureParameterValue = "Value";
        internal const string Xml_StoredProcedureParameterDataType = "DataType";
        internal const string Xml_StoredProcedureParameterParaType = "ParaType";
        #endregion
        #region Source Information Element
        internal const string Xml_SourceInformation = "SourceInformation";
        internal const string Xml_DataSourceType = "DataSourceType";
        internal const string Xml_DSNType = "DSNType";
        internal const string Xml_ApplicationName = "ApplicationName";
        internal const string Xml_ConnectionString = "ConnectionString";
        internal const string Xml_HostName = "HostName";
        /// <summary>
        /// Written without the Xml_ prefix but used in the same source information group.
        /// </summary>
        internal const string ServerInstance = "ServerInstance";
        internal const string Xml_DatabaseName = "DatabaseName";
        internal const string Xml_UserName = "UserName";
        internal const string Xml_Password = "Password";
        internal const string Xml_Authentication = "Authentication";
        internal const string Xml_Location = "Location";
        internal const string Xml_LocationType = "LocationType";
        internal const string XMl_DataProvider = "DataProvider";
        internal const string XMl_DataProviderName = "Name";
        internal const string Xml_Adapter = "Adapter";
        internal const string Xml_Authenticated = "Authenticated";
        #endregion
        #region DSN Data Source Types
        /// <summary>
        /// Compared as a literal data source type name.
        /// </summary>
        internal const string ExcelDSN = "EXCEL";
        #endregion
        #endregion // DatabaseSource

        #region Instance

        /// <summary>
        /// Resolves to Obnevio.Project.Data.Resources, the same base name the generated Resources
        /// class uses. Moving SR to another namespace changes it.
        /// </summary>
        private string resourceClass = typeof(SR).Namespace + ".Resources";

        private SR()
        {
            // The resourceClass field initializer runs before this constructor body, so the base
            // name is already set when the ResourceManager is created. GetType().Module.Assembly
            // is the assembly that contains SR.
            resources = new System.Resources.ResourceManager(resourceClass, GetType().Module.Assembly);
        }
        #endregion



        private System.Resources.ResourceManager resources;


        #region Singleton
        private static SR instance;

        /// <summary>
        /// Creates the instance on first access. The private constructor makes this the only way
        /// one is made.
        /// </summary>
        private static SR Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SR();
                }

                return instance;
            }
        }
        #endregion

        /// <summary>
        /// Exposes the shared ResourceManager for lookups beyond strings and objects, such as a
        /// specific culture.
        /// </summary>
        public static ResourceManager Resources
        {
            get
            {
                SR loader = Instance;
                return (loader == null) ? null : loader.resources;
            }
        }

        /// <summary>
        /// ResourceManager returns null when no resource has this name.
        /// </summary>
        public static object GetObject(string name)
        {
            SR loader = Instance;
            return (loader == null) ? null : loader.resources.GetObject(name);
        }

        /// <summary>
        /// A name with no entry yields null, and callers that need text must fall back themselves.
        /// A null name makes ResourceManager throw ArgumentNullException.
        /// </summary>
        public static string GetString(string name)
        {
            SR loader = Instance;
            return (loader == null) ? null : loader.resources.GetString(name);
        }
    }
}
