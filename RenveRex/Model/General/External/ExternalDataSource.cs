namespace RenveRex.Model.General.External
{
    /// <summary>
    /// A SQL database outside the ERP whose tables are staged into the warehouse; its tables go
    /// to the stage schema (SchemaMode: one schema for all, else schema_tableSchema).
    /// </summary>
    public class ExternalDataSource : DatabaseDataSource
    {
        public int ExternalDataSourceId { get; set; }
        public string FriendlyName { get; set; } = string.Empty;
        public string ServerType { get; set; } = "SQL Server";
        public string Schema { get; set; } = string.Empty;
        public bool SchemaMode { get; set; }
        public string StagingSchemaName { get; set; } = string.Empty;
        public string MetadataSchema { get; set; } = "metadata";
        public int DatamartId { get; set; }
    }

    public class ExternalDataSourceTable
    {
        public int ExternalDataSourceId { get; set; }
        public string Schema { get; set; }
        public string TableName { get; set; }
        public bool IsChecked { get; set; }
    }

    public class ExternalDataSourceColumn
    {
        public string ColumnName { get; set; }
        public string ColumnType { get; set; }
        public bool IsChecked { get; set; }
    }

    /// <summary>
    /// One column of an external table as written to the warehouse metadata.
    /// </summary>
    public class ExternalDataSourceMetaTable
    {
        public int ExternalDataSourceID { get; set; }
        public string FriendlyName { get; set; }
        public string ServerType { get; set; }
        public string Server { get; set; }
        public string Database { get; set; }
        public string Schema { get; set; }
        public string TableSchema { get; set; }
        public string TableName { get; set; }
        public string FieldName { get; set; }
        public string FieldType { get; set; }
        public int FieldLen { get; set; }
        public int NumericPrecision { get; set; }
        public int NumericScale { get; set; }
    }
}
