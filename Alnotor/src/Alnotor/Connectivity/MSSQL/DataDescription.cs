using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using Alnotor.Connectivity.MSSQL.Interfaces;
using MultiLang;

namespace Alnotor.Connectivity.MSSQL
{
    /// <summary>
    /// Property for the connection string
    /// </summary>
    public class ConnectionProperty
    {
        /// <summary>
        /// Path to the server
        /// </summary>
        [DisplayName("Data source")]
        public string DataSource { get; set; }

        /// <summary>
        /// Base name
        /// </summary>
        [DisplayName("Initial catalog")]
        public string Catalog { get; set; }
        
        /// <summary>
        /// integrated security
        /// </summary>
        [DisplayName("Integrated security")]
        public string IntegratedSecurity { get; set; }

        /// <summary>
        /// multiple active result sets
        /// </summary>
        [DisplayName("MultipleActiveResultSets")]
        public string MultipleActiveResultSets { get; set; }

        /// <summary>
        /// User name for authorization
        /// </summary>
        [DisplayName("User id")]
        public string UserId { get; set; }

        /// <summary>
        /// Password for authorization
        /// </summary>
        [DisplayName("Password")]
        public string Password { get; set; }

        /// <summary>
        /// method for getting a connection string 
        /// </summary>
        /// <returns>connection string</returns>
        public string ConnectionString()
        {
            // The builder quotes a value that holds ';', '=' or quotes, and leaves out a setting
            // that is not set (null), so the server's default applies to it.
            return new DbConnectionStringBuilder
            {
                ["data source"] = DataSource,
                ["initial catalog"] = Catalog,
                ["integrated security"] = IntegratedSecurity,
                ["MultipleActiveResultSets"] = MultipleActiveResultSets,
                ["User Id"] = UserId,
                ["Password"] = Password
            }.ConnectionString;
        }
    }

    /// <summary>
    /// list of matching tables
    /// </summary>
    public class SQLMappingCollection : List<TableMapping> { }

    /// <summary>
    /// matching table
    /// </summary>
    public class TableMapping : ITableMapping
    {
        /// <summary>
        /// table name in SMARTS 
        /// </summary>
        [ml_DisplayName("BNKikw-38", "MS table name"), ml_Category("BNKikw-37", "Table")]
        public virtual string NameMS { get; set; }
        /// <summary>
        /// table name in the external database 
        /// </summary>
        [ml_DisplayName("BNKikw-39", "Name of the external table"), ml_Category("BNKikw-37", "Table")]
        public virtual string NameExt { get; set; }

        /// <summary>
        /// List of matching fields 
        /// </summary>
        [ml_DisplayName("BNKikA-35", "Fields"), ml_Category("BNKikA-36", "Matching fields")]
        public virtual List<FieldMapping> Fields { get; } = new List<FieldMapping>();


        /// <summary>
        /// SQL query for getting a list of "data" from an external table
        /// </summary>
        [Category("SQL"), ml_DisplayName("BNKijQ-34", "SQL query")]
        public virtual string SQLTemplate { get; set; }

    }

    /// <summary>
    /// matching nomenclature
    /// </summary>
    public class ProductMapping : TableMapping, IProductMapping
    {
        /// <summary>
        /// The product mapping uses its own named queries below, so the inherited table query, MS
        /// name and external name are hidden from the property grid while still present in the
        /// object.
        /// </summary>
        [Browsable(false)]
        public override string SQLTemplate { get; set; }
        [Browsable(false)]
        public override string NameMS { get; set; }
        [Browsable(false)]
        public override string NameExt { get; set; }
        
        /// <summary>
        /// query by ID
        /// </summary>
        [Category("SQL"), ml_DisplayName("BNKigQ-32", "Request by Product ID"),
         Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [ml_Description("BNKigQ-33", "Product search by id. The constant @ProdID is used for the search parameter")]
        public string SQLByProductId { get; set; }
        /// <summary> 
        /// query by identity 
        /// </summary>
        [Category("SQL"), ml_DisplayName("BNKifA-31", "Request for the WK of the goods"),
         Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [ml_Description("BNKifA-30", "Product search by SHK. The constant @prodBarcode is used for the search parameter")]
        public string SQLByProductIdentity { get; set; }
        /// <summary>
       /// query by name
       /// </summary>
        [Category("SQL"), ml_DisplayName("BNKieg-29", "Product request by name"),
         Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [ml_Description("BNKieg-28", "Product search by name. The constant @prodName is used for the search parameter")]
        public string SQLByProductName { get; set; }

        /// <summary>
        /// query by packaging id
        /// </summary>
        [Category("SQL"), ml_DisplayName("BNKieQ-27", "Packing Request"),
         Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [ml_Description("BNKieQ-26", "Package search by id. The constant @packId is used for the search parameter")]
        public string SQLByPackId { get; set; }
        /// <summary>
        /// query by nomenclature and packing identifiers
        /// </summary>
        [Category("SQL"),
         Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor)), ml_DisplayName("BNKieA-25", "Request by Product ID and Package ID ")]
        public string SQLByProductAndPackId { get; set; }
        /// <summary> 
        /// query for the list of products (for getting a list of possible units of measurement)
        /// </summary>
        [Category("SQL"),
         Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor)), ml_DisplayName("BNKidQ-24", "Requesting a list of products")]
        public string SQLGetProductList { get; set; }

    }

    /// <summary>
    /// List of matching nomenclature
    /// </summary>
    public class ProductMappingCollection : List<ProductMapping> { }

    /// <summary>
    /// matching field
    /// </summary>
    public class FieldMapping : IFieldMapping
    {
        /// <summary>
        /// field name in SMARTS 
        /// </summary>
        [ml_DisplayName("BNKiZw-22", "MS field")]
        public string AlnotorName { get; set; }
        /// <summary>
        /// field name in the external database 
        /// </summary>
        [ml_DisplayName("BNKiaQ-23", "External field")]
        public string ExternalName { get; set; }
    }
    /// <summary>
    /// accounting documents 
    /// </summary>
    public class DocumentItemMapping : TableMapping
    {
        /// <summary>
        /// Document item parts are located through the owning document's queries, so their table
        /// names are hidden and only fields and the query remain editable.
        /// </summary>
        [Browsable(false)]
        public override string NameMS { get; set; }
        [Browsable(false)]
        public override string NameExt { get; set; }
    }

    /// <summary>
    /// header table mapping
    /// </summary>
    public class ExtTableMapping : TableMapping
    {
        /// <summary>
        /// Redeclared only to move the table query into the SQL category with its own label;
        /// storage is a separate auto-property from the base one.
        /// </summary>
        [Category("SQL"), ml_DisplayName("BNKiYw-21", "Table Query")]
        public override string SQLTemplate { get; set; }

        /// <summary>
        /// Query run to save this additional table, kept next to its read query.
        /// </summary>
        [Category("SQL"), ml_DisplayName("BNKiYg-20", "Saving the table")]
        public string SQLFinish { get; set; }

        /// <summary>
        /// Additional tables are identified by NameMS; the external name is hidden from the grid.
        /// </summary>
        [Browsable(false)]
        public override string NameExt { get; set; }
    }

    /// <summary>
    /// documents
    /// </summary>
    public class DocumentMapping : TableMapping, IDocumentMapping
    {
        /// <summary>
        /// fields for the document header
        /// </summary>
        [ml_Category("BNKiLg-1", "Hat"), ml_DisplayName("BNKiLg-2", "Requesting a list of documents")]
        public override string SQLTemplate { get; set; }

        /// <summary>
        /// SQL query to search for a document by id
        /// </summary>
        [ml_Category("BNKiLg-1", "Hat"), ml_DisplayName("BNKiMw-3", "Document search by id"),
            ml_Description("BNKiMw-4", "SQL query for document search by id. The constant @docId is used for the search parameters")]
        public string SQLSearchByIdDoc { get; set; }

        /// <summary>
        /// SQL query to search for a document by barcode
        /// </summary>
        [ml_Category("BNKiLg-1", "Hat"), ml_DisplayName("BNKiNw-6", "Search for a document by SHK"),
            ml_Description("BNKiNg-5", "SQL query for document search by SHK. The @barcode constant is used for the search parameters")]
        public string SQLSearchByBarcodeDoc { get; set; }


        /// <summary>
        /// Documents show no external table name in the grid; NameMS stays visible.
        /// </summary>
        [Browsable(false)]
        public override string NameExt { get; set; }

        /// <summary>
        /// SQL query for saving a document (creation of a new one)
        /// </summary>
        [ml_Category("BNKiRw-13", "New document"), ml_DisplayName("BNKiRw-14", "Saving a document (Insert)"),
         Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string SQLFinishDocInsert { get; set; }

        /// <summary>
        /// SQL query for saving the "Fact" tabular part (new document)
        /// </summary>
        [ml_Category("BNKiRw-13", "New document"), ml_DisplayName("BNKiRw-15", "Saving the \"Fact\" tabular part"),
         Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string SQLFinishCurrentItemInsert { get; set; }

        /// <summary>
        /// SQL query for saving the "Plan" tabular part (new document)
        /// </summary>
        [ml_Category("BNKiRw-13", "New document"), ml_DisplayName("BNKiRw-16", "Saving the \"Plan\" tabular part"),
         Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string SQLFinishDeclaredItemInsert { get; set; }

        /// <summary>
        /// SQL query for saving the document (updated)
        /// </summary>
        [ml_Category("BNKiRw-17", "Updating the document"), ml_DisplayName("BNKiRw-18", "Saving a document"),
         Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string SQLFinishDocUpdate { get; set; }

        /// <summary>
        /// SQL query for saving the "Fact" tabular part (documented)
        /// </summary>
        [ml_Category("BNKiRw-17", "Updating the document"), ml_DisplayName("BNKiRw-15", "Saving the \"Fact\" tabular part"),
         Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string SQLFinishCurrentItemUpdate { get; set; }

        /// <summary>
        /// SQL query for saving the "Plan" tabular part (documented)
        /// </summary>
        [ml_Category("BNKiRw-17", "Updating the document"), ml_DisplayName("BNKiRw-16", "Saving the \"Plan\" tabular part"),
         Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string SQLFinishDeclaredItemUpdate { get; set; }
        /// <summary>
        /// Planning table part
        /// </summary>
        [ml_Category("BNKiRg-7", "Table part"), ml_DisplayName("BNKiRw-8", "Plan")]
        public List<DocumentItemMapping> DeclaredItems { get; } = new List<DocumentItemMapping>();

        /// <summary>
        /// Fact table part
        /// </summary>
        [ml_Category("BNKiRg-7", "Table part"), ml_DisplayName("BNKiRw-9", "Fact")]
        public List<DocumentItemMapping> CurrentItems { get; } = new List<DocumentItemMapping>();

        /// <summary>
        /// additional tables
        /// </summary>
        [ml_Category("BNKiRw-10", "Additional tables"), ml_DisplayName("BNKiRw-11", "Tables"), ml_Description("BNKiRw-12", "SQL queries for additional tables"),
         Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public List<ExtTableMapping> ExtTableMapping { get; } = new List<ExtTableMapping>();
    }

    /// <summary>
    /// Holds the document mappings shown under the connector's "Documents" entry.
    /// </summary>
    public class DocumentMappingCollection : List<DocumentMapping> { }

}
