using System.Collections.Generic;
using Alnotor.Warehouse.Design;
namespace Alnotor.Connectivity.MSSQL.Interfaces
{
    /// <summary>
    /// matching field
    /// </summary>
    public interface IFieldMapping
    {
        /// <summary>
        /// Name of the field on the mobile side, paired with ExternalName in the external database.
        /// </summary>
        string AlnotorName { get; set; }
        string ExternalName { get; set; }
    }

    /// <summary>
    /// matching table
    /// </summary>
    public interface ITableMapping
    {
        /// <summary>
        /// NameMS names the table on the mobile side and NameExt the table in the external
        /// database; subclasses may hide either from the grid but both remain part of this
        /// contract.
        /// </summary>
        string NameMS { get; set; }
        string NameExt { get; set; }

        /// <summary>
        /// Query that reads the mapped table's rows from the external database.
        /// </summary>
        string SQLTemplate { get; set; }

        /// <summary>
        /// Read-only reference; callers add or remove fields on the returned list rather than
        /// replacing it.
        /// </summary>
        List<FieldMapping> Fields { get; }
    }

    /// <summary>
    /// matching nomenclature
    /// </summary>
    public interface IProductMapping
    {
        /// <summary>
        /// query by ID
        /// </summary>
        string SQLByProductId { get; set; }
        /// <summary> 
        /// query by identity 
        /// </summary>
        string SQLByProductIdentity { get; set; }
        /// <summary>
        /// query by name
        /// </summary>
        string SQLByProductName { get; set; }
        /// <summary>
        /// query by packaging id
        /// </summary>
        string SQLByPackId { get; set; }
        /// <summary>
        /// query by nomenclature and packing identifiers
        /// </summary>
        string SQLByProductAndPackId { get; set; }
        /// <summary> 
        /// query for the list of products (for getting a list of possible units of measurement)
        /// </summary>
        string SQLGetProductList { get; set; }
    }

    /// <summary>
    /// documents
    /// </summary>
    public interface IDocumentMapping
    {

        /// <summary>
        /// SQL query for saving a document (creation of a new one)
        /// </summary>
        string SQLFinishDocInsert { get; set; }
        /// <summary>
        /// SQL query to search for a document by id
        /// </summary>
        string SQLSearchByIdDoc { get; set; }
        /// <summary>
        /// SQL query to search for a document by barcode
        /// </summary>
        string SQLSearchByBarcodeDoc { get; set; }
        /// <summary>
        /// Planning table part
        /// </summary>
        List<DocumentItemMapping> DeclaredItems { get; }
        /// <summary>
        /// Fact table part
        /// </summary>
        List<DocumentItemMapping> CurrentItems { get; }

        /// <summary>
        /// Additional tables of a document, each with its own read and save queries.
        /// </summary>
        List<ExtTableMapping> ExtTableMapping { get; }
        /// <summary>
        /// SQL query for saving the "Fact" tabular part (new document)
        /// </summary>
        string SQLFinishCurrentItemInsert { get; set; }
        /// <summary>
        /// SQL query for saving the "Fact" tabular part (documented)
        /// </summary>
        string SQLFinishCurrentItemUpdate { get; set; }
        /// <summary>
        /// SQL query for saving the "Plan" tabular part (new document)
        /// </summary>
        string SQLFinishDeclaredItemInsert { get; set; }
        /// <summary>
        /// SQL query for saving the "Plan" tabular part (documented)
        /// </summary>
        string SQLFinishDeclaredItemUpdate { get; set; }
    }

    /// <summary>
    /// Not implemented by DocumentItemMapping as shown, so no class here is known to supply
    /// SQLFinishDoc.
    /// </summary>
    public interface IDocumentItemMapping
    {
        /// <summary>
        /// SQL query for document processing
        /// </summary>
        string SQLFinishDoc { get; set; }

    }
}
