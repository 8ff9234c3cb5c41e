namespace RenveRex.Model.CustomizationModuleRepository.SourceStructures
{
    /// <summary>
    /// The join of a fact to the help table of a global dimension: the table, schema and alias it is
    /// joined under, with the conditions of a fact-dimension relation.
    /// </summary>
    public class GlobalDimRelation : FactDimRelation
    {
        public string RelationSchema { get; set; } = "help";

        public string RelationTable { get; set; }

        public string RelationAlias { get; set; }

        public double DimensionNo { get; set; }

        public GlobalDimRelation() { }

        /// <summary>
        /// The alias is the table name followed by the dimension number, e.g. "DimensionSetEntry1".
        /// </summary>
        public GlobalDimRelation(string tableName, double dimNo)
        {
            this.RelationTable = tableName;
            this.DimensionNo = dimNo;
            this.RelationAlias = tableName + dimNo.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
