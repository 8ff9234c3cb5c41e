/*
 * Maps a customization table onto an Analysis Services Tabular `Table` and regenerates that
 * table's single partition from the table's data columns. `Rebuild` builds a SQL `SELECT`
 * partition over the source columns. `RebuildPbiXmla` builds an M expression that reads the same
 * schema and table through `Sql.Database`, using server and database names taken from model
 * annotations. Both paths finish by making sure the table has at least one column. The schema is
 * `fact` for `BI4Fact` objects and `dim` for everything else.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class TableObject : CustomizationNamedMetadataObject
    {
        /// <summary>
        /// Backs `Visible` only while no `Table` is attached. It is written on every set, so it
        /// keeps the last value the caller gave.
        /// </summary>
        private bool _visible = true;

        [JsonConstructor]
        public TableObject() : base()
        {
            CreateDefaultAnalyticalObject("Table");
        }

        public TableObject(CustObjType customizationType) : base(customizationType)
        {

        }

        public TableObject(CustObjType customizationType, List<int> availableLanguages) : base(customizationType, availableLanguages)
        {

        }

        public TableObject(Table table) : base(table)
        {

        }

        public bool Visible
        {
            // With a table attached, visibility is read straight from `IsHidden`, so changes made
            // directly on the table show through here.
            get => Table != null ? !Table.IsHidden : _visible;
            set
            {
                _visible = value;
                if (Table != null)
                    Table.IsHidden = !value;
            }
        }

        /// <summary>
        /// Null whenever the analytical object is missing or is not a `Table`; every method below
        /// checks for that.
        /// </summary>
        [JsonIgnore]
        public Table Table => AnalyticalMetadataObject as Table;


        /// <summary>
        /// Partitions are rebuilt before the dummy-column check. A placeholder column added here
        /// has no `SourceColumn`, so it never appears in the partition query.
        /// </summary>
        public override void Rebuild()
        {
            base.Rebuild();

            RebuildPartitions();
            CheckIfDummyColumnNeeded();
        }

        /// <summary>
        /// Same sequence as `Rebuild`, but the partition gets an M expression instead of a SQL
        /// query.
        /// </summary>
        public override void RebuildPbiXmla()
        {
            base.RebuildPbiXmla();

            RebuildPartitionsPbiXmla();
            CheckIfDummyColumnNeeded();
        }

        public override void OnAnalyticalComponentRemovedFromParentCollection()
        {
            // Swaps in a copy made by `Clone` before the base handling runs, so this object keeps
            // a table instance after the original leaves the model.
            if (Table != null)
                AnalyticalMetadataObject = Table.Clone();

            base.OnAnalyticalComponentRemovedFromParentCollection();
        }

        /// <summary>
        /// Adds a hidden string column named `BI4EmptyColumn` only when the table has no columns at
        /// all. A table with one or more columns is left unchanged.
        /// </summary>
        protected internal void CheckIfDummyColumnNeeded(Table table = null)
        {
            if (table == null)
                table = Table;

            if (table != null && !table.Columns.Any())
            {
                table.Columns.Add(new DataColumn
                {
                    IsHidden = true,
                    DataType = DataType.String,
                    Name = "BI4EmptyColumn"
                });
            }
        }

        public virtual void RebuildPartitions(Table table = null)
        {
            if (table == null)
                table = Table;

            // Partitions are regenerated only for a table attached to a model, because the query
            // source is taken from the model's data sources.
            if (table != null && table.Model != null)
            {
                table.Partitions.Clear();
                GeneratePartitionWithQueryPartitionSource(table);
            }
        }

        protected internal virtual void GeneratePartitionWithQueryPartitionSource(Table table)
        {
            if (table != null && table.Model != null)
            {
                Partition partition = new Partition { Name = GenerateNamedObjectId(), Description = CustObjType.BI4QueryPartition.EnumDesc() };

                string tableSourceName = GetDwhFullTableName();
                string columns = string.Empty;

                // Example with schema `dim`, table name `Customer`, and source columns `Id` and
                // `Name`: columns becomes `[dim].[Customer].[Id],[dim].[Customer].[Name],`, and
                // the query becomes `SELECT [dim].[Customer].[Id],[dim].[Customer].[Name] FROM
                // [dim].[Customer]`.
                foreach (var column in table.Columns)
                {
                    if (column is DataColumn && !string.IsNullOrEmpty((column as DataColumn).SourceColumn))
                        columns += $"{tableSourceName}.[{(column as DataColumn).SourceColumn}],";
                }

                if (!string.IsNullOrEmpty(columns))
                {
                    //Query
                    string query = $@"SELECT {columns.TrimEnd(',')} FROM {tableSourceName}";

                    var mPartitionSource = new QueryPartitionSource
                    {
                        DataSource = table.Model.DataSources.FirstOrDefault(),
                        Query = query
                    };

                    partition.Source = mPartitionSource;
                }

                // The partition is added even when no column has a source column; in that case it
                // has no `Source`.
                table.Partitions.Add(partition);
            }
        }

        public virtual void RebuildPartitionsPbiXmla(Table table = null)
        {
            if (table == null)
                table = Table;

            // Only the table is checked here, while the generator also requires a model. A table
            // without a model therefore has its partitions cleared and gets none back.
            if (table != null)
            {
                table.Partitions.Clear();
                GeneratePartitionWithMPartitionSource(table);
            }
        }

        protected internal virtual void GeneratePartitionWithMPartitionSource(Table table)
        {
            if (table != null && table.Model != null)
            {
                Partition partition = new Partition { Name = GenerateNamedObjectId(), Description = EnumHelper.GetEnumDescription(CustObjType.BI4MPartition) };

                string tableSourceName = GetDwhFullTableName();
                string columns = string.Empty;

                foreach (var column in table.Columns)
                {
                    if (column is DataColumn && !string.IsNullOrEmpty((column as DataColumn).SourceColumn))
                        columns += $"{tableSourceName}.[{(column as DataColumn).SourceColumn}],";
                }

                if (!string.IsNullOrEmpty(columns))
                {
                    //Query
                    string serverNameAnnot = EnumHelper.GetEnumDescription(BI4AnnotationType.DwhServerName);
                    // If an annotation is missing, the value is null and is interpolated as an
                    // empty string in the expression.
                    string server = table.Model.Annotations?.FirstOrDefault(x => x.Name == serverNameAnnot)?.Value;
                    string dbNameAnnot = EnumHelper.GetEnumDescription(BI4AnnotationType.DwhDbName);
                    string db = table.Model.Annotations?.FirstOrDefault(x => x.Name == dbNameAnnot)?.Value;

                    // Example with schema `dim` and table `Customer`: `let Source =
                    // Sql.Database("srv", "db"), #"dim_Customer" = Source{[Schema="dim",
                    // Item="Customer"]}[Data] in #"dim_Customer"`.
                    string source = $"#\"{GetSchema()}_{GetDwhTableName()}\"";
                    string expression = "let" + Environment.NewLine +
                        $"  Source = Sql.Database(\"{server}\", \"{db}\")," + Environment.NewLine +
                        $"  {source} = Source{{[Schema=\"{GetSchema()}\", Item=\"{GetDwhTableName()}\"]}}[Data]" + Environment.NewLine +
                        "in" + Environment.NewLine +
                        $"  {source}";

                    var mPartitionSource = new MPartitionSource
                    {
                        Expression = expression
                    };

                    partition.Source = mPartitionSource;
                }

                table.Partitions.Add(partition);
            }
        }

        /// <summary>
        /// Produces `[schema].[name]`, for example `[fact].[Sales]` for a `BI4Fact` object.
        /// </summary>
        protected internal virtual string GetDwhFullTableName()
        {
            return $"[{GetSchema()}].[{GetDwhTableName()}]";
        }

        /// <summary>
        /// By default the warehouse table name equals the partition name, since both come from
        /// `GenerateNamedObjectId`.
        /// </summary>
        protected internal virtual string GetDwhTableName()
        {
            return GenerateNamedObjectId();
        }

        private string GetSchema()
        {
            return CustomizationType == CustObjType.BI4Fact ? "fact" : "dim";
        }
    }
}
