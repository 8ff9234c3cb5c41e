/*
 * Holds a deployed column's name and SQL type text: nvarchar gets its length appended, and numeric
 * its precision and scale.
 */
namespace RenveRex.Service.Customization
{
    internal class DeployedColumn
    {
        public string Name { get; set; }
        public string DataType { get; set; }

        public DeployedColumn(string name, string dataType, string charMaxLen, string numPrecision, string numScale)
        {
            this.Name = name;

            // The match is exact and case-sensitive: for example, nvarchar with "50" gives
            // nvarchar(50), and numeric with 18 and 2 gives numeric(18,2); NVARCHAR or any other
            // type is kept as given.
            if (dataType == "nvarchar")
                this.DataType = $"{dataType}({charMaxLen})";
            else if (dataType == "numeric")
                this.DataType = $"{dataType}({numPrecision},{numScale})";
            else
                this.DataType = dataType;
        }
    }
}
