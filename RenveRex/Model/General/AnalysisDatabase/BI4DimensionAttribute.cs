/*
 * Describes one dimension attribute: the source table and column it reads, plus the OLE DB type
 * and length of that column. The shared name, ID and translation data come from the base class.
 */
namespace RenveRex.Model.General.AnalysisDatabase
{
    using System.Data.OleDb;

    public class BI4DimensionAttribute : TalneLioObject
    {
        public BI4DimensionAttribute(string name, string table, string column, OleDbType type, int columnLength)
        {
            Name = name;
            // The ID is derived from the name, e.g. "Customer" gives "Customer_attributeID".
            // BI4Dimension matches Analysis Services attributes by this ID.
            ID = Name + "_attributeID";

            TableName = table;
            ColumnName = column;
            Type = type;
            ColumnLength = columnLength;
        }
        public BI4DimensionAttribute()
        {
            // The defaults describe a placeholder attribute: a wide-character column of length 256
            // with no table or column set.
            ID = "AttributeID";
            Name = "AttributeName";
            TableName = string.Empty;
            ColumnName = string.Empty;
            Type = OleDbType.WChar;
            ColumnLength = 256;
        }

        private string columnName;
        private OleDbType type;
        private string tableName;
        private int columnLength = 0;

        public string ColumnName
        {
            get
            {
                return columnName;
            }
            set
            {
                columnName = value;
            }
        }

        public OleDbType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public string TableName
        {
            get
            {
                return tableName;
            }
            set
            {
                tableName = value;
            }
        }

        public int ColumnLength
        {
            get
            {
                return columnLength;
            }
            set
            {
                columnLength = value;
            }
        }

    }
}
