/*
 * Holds the settings for a Microsoft SQL Server connection and the table, product and document
 * mapping lists, with labels shown in the current UI language. The text settings start as empty
 * strings and IntegratedSecurity starts true. Password depends on IntegratedSecurity, so the order
 * in which the two are set matters. The three mapping collections are get-only and created with
 * each connector, so callers fill them in place rather than replace them.
 */
using Alnotor.Connectivity.MSSQL;
using Alnotor.Warehouse.Design;
using MultiLang;

namespace Alnotor.Connectivity.SqlServer
{
    /// <summary>
    /// Connector for Microsoft SQL Server
    /// </summary>
    [ml_DisplayTypeName("BNKulw-40", "Microsoft SQL Server")]
    [ConnectorCheckingForm("Alnotor.Warehouse.Design.SqlServerConnectorCheckingForm, Alnotor.ZalvaVik.Design")]
    [ConnectorInvokeParams("Alnotor.Warehouse.Design.SqlServerAllParamsForm, Alnotor.ZalvaVik.Design")]
    public class SqlServerConnector : ConnectorTypical
    {
        // field name 
        private string dataSource = "";
        /// <summary>
        /// Server name
        /// </summary>
        [ml_Description("BNKuqg-46", "Server name.")]
        public string DataSource
        {
            get { return dataSource; }
            // No check is made, so a null or empty server name is kept as given.
            set {  dataSource = value; }
        }

        // field name 
        private bool integratedSecurity = true;
        /// <summary>
        /// Windows authentication
        /// </summary>
        [ml_Description("BNKuqg-47", "Windows authentication.")]
        public bool IntegratedSecurity
        {
            get { return integratedSecurity; }
            set { integratedSecurity = value; }
        }

        // field name 
        private string userId = "";
        /// <summary>
        /// Username
        /// </summary>
        [ml_Description("BNKuqg-48", "Username.")]
        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        // field name 
        private string password = "";
        /// <summary>
        /// Password
        /// </summary>
        [ml_Description("BNKuqg-49", "Password.")]
        public string Password
        {
            get
            {
                // While IntegratedSecurity is true the stored password is hidden, not erased. A
                // password stored earlier while it was false shows again once it is switched back
                // to false.
                if (IntegratedSecurity) { return ""; }
                else                    { return password; }
            }
            set
            {
                // A value assigned while IntegratedSecurity is true is discarded, so
                // IntegratedSecurity must be set false first. For example, on a new connector,
                // Password = "x" then IntegratedSecurity = false leaves Password as "".
                if (!IntegratedSecurity) { password = value; }
            }
        }

        // field name 
        private string initialCatalog = "";
        /// <summary>
        /// Catalog
        /// </summary>
        [ml_Description("BNKuqQ-41", "Catalog.")]
        public string InitialCatalog
        {
            get { return initialCatalog; }
            set { initialCatalog = value; }
        }

        /// <summary>
        /// matching of tables
        /// </summary>
        [ml_DisplayName("BNKuqg-43", "References"), ml_Category("BNKuqg-42", "Matching tables")]
        public SQLMappingCollection MappingTables { get; } = new SQLMappingCollection();

        /// <summary>
        /// matching of nomenclature
        /// </summary>
        [ml_DisplayName("BNKuqg-44", "Nomenclature"), ml_Category("BNKuqg-42", "Matching tables")]
        public ProductMappingCollection ProductMapping { get; } = new ProductMappingCollection();

        /// <summary>
        /// matching of documents
        /// </summary>
        [ml_DisplayName("BNKuqg-45", "Documents"), ml_Category("BNKuqg-42", "Matching tables")]
        public DocumentMappingCollection DocumentMapping { get; } = new DocumentMappingCollection();

        /// <summary>
        /// create a connector for Microsoft SQL Server
        /// </summary>
        public SqlServerConnector()
        {

        }
    }
}
