/*
 * Extension helpers that edit a Tabular model in place. They rebuild the model's provider data
 * source from an instance's warehouse settings and copy or clone columns, hierarchies, measures
 * and partitions between tables while keeping locked columns. They also generate SQL or M
 * partition sources over the [fact] and [dim] schemas, rebuild perspectives, role permissions and
 * culture translations, and find tables by annotation or by a '|'-separated Description. A table's
 * kind is read either from its CustType annotation or from Description segment 0, whose segment 1
 * holds the named object id. Query partitions bind to the model's first data source, so
 * RebuildDataSources should run before them, and M partitions read server and database names from
 * model annotations.
 */
using RenveRex.Model.Enums;
using RenveRex.Utility;
using RenveRex.AccessToken;
using RenveRex.Model.General.Instance;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using RenveRex.Module.Classes.Base;
using RenveRex.Model.Modules.Base;
using RenveRex.Model.Modules.Script;
using RenveRex.Utility.Resource;
using Microsoft.AnalysisServices.Tabular;
using System.Xml.Serialization;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    using Model = Microsoft.AnalysisServices.Tabular.Model;

    /// <summary>
    /// Static extension class with no fields: every method works only on the Tabular objects and
    /// settings passed to it, so its effects live entirely in those objects.
    /// </summary>
    public static class TabularUtils
    {
        /// <summary>
        /// Finds every table whose DimensionName annotation is exactly "Date" and sets its day
        /// columns' sources from dateConfig. Returns null when model is null, otherwise the
        /// matching tables, which may be none.
        /// </summary>
        public static IEnumerable<Table> ConfigDateTables(this Model model, DateConfig dateConfig)
        {
            IEnumerable<Table> lst = null;
            if (model != null)
            {
                // The result is a deferred LINQ query over model.Tables, so the loop below runs it
                // once and a caller that enumerates the returned value runs it again against the
                // tables as they are then.
                lst = GetAllRelatedModelTables(model, BI4AnnotationType.DimensionName, "Date");
                if (lst != null)
                {
                    foreach (var item in lst)
                    {
                        item.ConfigDateTable(dateConfig);
                    }
                }
            }

            return lst;
        }

        /// <summary>
        /// Swaps the source columns of the data columns named "Day" and "Day2". With the US format,
        /// Day reads DescMMDDYYYY and Day2 reads DescDDMMYYYY; otherwise the two are reversed. A
        /// table lacking either column just skips it, but dateConfig itself must not be null.
        /// </summary>
        internal static void ConfigDateTable(this Table table, DateConfig dateConfig)
        {
            // Only data columns are matched, so a calculated column named "Day" or "Day2" is left
            // untouched and treated as missing.
            var dateDayCine = table.Columns.FirstOrDefault(x => x.Type == ColumnType.Data && x.Name == "Day") as DataColumn;
            var dateDayIncrIndex = table.Columns.FirstOrDefault(x => x.Type == ColumnType.Data && x.Name == "Day2") as DataColumn;
            if (dateConfig.UseUSDateFormat)
            {
                if (dateDayCine != null)
                    dateDayCine.SourceColumn = "DescMMDDYYYY";
                if (dateDayIncrIndex != null)
                    dateDayIncrIndex.SourceColumn = "DescDDMMYYYY";
            }
            else
            {
                if (dateDayCine != null)
                    dateDayCine.SourceColumn = "DescDDMMYYYY";
                if (dateDayIncrIndex != null)
                    dateDayIncrIndex.SourceColumn = "DescMMDDYYYY";
            }
        }

        /// <summary>
        /// Replaces all of the model's data sources with one provider data source built from the
        /// instance's warehouse settings. Clearing first leaves exactly one source, which the query
        /// partition builders here pick up through DataSources.FirstOrDefault().
        /// instance.WarehouseDataSource must not be null.
        /// </summary>
        public static void RebuildDataSources(this Model model, RalreTo instance)
        {
            var oldInstanceDs = instance.WarehouseDataSource;

            model.DataSources.Clear();
            var ds = new ProviderDataSource
            {
                Name = $"{oldInstanceDs.ServerInstanceName}_{oldInstanceDs.DatabaseName}"
            };

            RebuildProviderDataSource(ds, instance);
            model.DataSources.Add(ds);
        }

        /// <summary>
        /// Rewrites an existing provider data source in place: a connection string from SqlUtils
        /// for the warehouse server, database and server version, a name, a single CustType
        /// annotation, and the impersonation settings. The same source object keeps its identity,
        /// so partitions already bound to it see the new settings.
        /// </summary>
        public static void RebuildProviderDataSource(this ProviderDataSource providerDs, RalreTo instance)
        {
            var oldInstanceDs = instance.WarehouseDataSource;

            var conString = SqlUtils.GetAnalysisConnectionString(oldInstanceDs.ServerInstanceName, oldInstanceDs.DatabaseName, oldInstanceDs.ServerVersion);
            providerDs.ConnectionString = conString;
            // Service-account impersonation is the default; only a TabularSettings mode of
            // ImpersonateAccount replaces it further down.
            providerDs.ImpersonationMode = ImpersonationMode.ImpersonateServiceAccount;
            // The name joins server instance and database with an underscore, e.g. server "SRV01"
            // and database "Dwh" give "SRV01_Dwh", the same value RebuildDataSources assigns
            // before calling this.
            providerDs.Name = $"{oldInstanceDs.ServerInstanceName}_{oldInstanceDs.DatabaseName}";

            // Clearing first means the source ends with exactly one annotation, the CustType
            // marker, whatever it carried before.
            providerDs.Annotations.Clear();
            var anno = new Annotation
            {
                Name = BI4AnnotationType.CustType.EnumDesc(),
                Value = CustObjType.LanvoTorSource.EnumDesc()
            };
            providerDs.Annotations.Add(anno);

            // Account is set only when a user name is given, and Password only when both a user
            // name and a password are given. With ImpersonateAccount but no user name, the mode
            // changes while any Account and Password already on the source stay as they were.
            if (instance.TabularSettings != null && instance.TabularSettings.ImpersonationMode == ImpersonationMode.ImpersonateAccount)
            {
                providerDs.ImpersonationMode = instance.TabularSettings.ImpersonationMode;
                if (!string.IsNullOrEmpty(instance.TabularSettings.ImpersonationUserName))
                {
                    providerDs.Account = instance.TabularSettings.ImpersonationUserName;
                    if (!string.IsNullOrEmpty(instance.TabularSettings.ImpersonationPassword))
                        providerDs.Password = instance.TabularSettings.ImpersonationPassword;
                }
            }
        }

        /// <summary>
        /// Adds an extension model's tables the model does not hold yet, and its relationships
        /// between columns the model then holds.
        /// </summary>
        public static void AppendModel(this Model model, Model extModel)
        {
            // ToList takes a snapshot before model.Tables changes. Tables are matched by name
            // only, so an existing table keeps its own definition, and each added table is a clone
            // rather than extModel's own object.
            foreach (Table table in extModel.Tables.Where(t => !model.Tables.Contains(t.Name)).ToList())
                model.Tables.Add(table.Clone());
            // Only single-column relationships are considered, and only those whose name is not
            // already used in the model; the snapshot keeps the query stable while relationships
            // are added.
            foreach (SingleColumnRelationship relationship in extModel.Relationships.OfType<SingleColumnRelationship>().Where(r => !model.Relationships.Contains(r.Name)).ToList())
            {
                // Both ends are resolved again by table and column name inside the target model,
                // and the null-conditional turns a missing table into a null column instead of an
                // exception.
                Column fromColumn = model.Tables.Find(relationship.FromTable.Name)?.Columns.Find(relationship.FromColumn.Name);
                Column toColumn = model.Tables.Find(relationship.ToTable.Name)?.Columns.Find(relationship.ToColumn.Name);
                // A relationship is skipped rather than failing when either end is absent, e.g.
                // when a same-named table was already present in the model but lacks the column.
                if (fromColumn == null || toColumn == null)
                    continue;
                // The clone's endpoints are replaced with the columns just found, so the added
                // relationship points at this model's columns rather than extModel's.
                SingleColumnRelationship copy = relationship.Clone();
                copy.FromColumn = fromColumn;
                copy.ToColumn = toColumn;
                model.Relationships.Add(copy);
            }
        }

        /// <summary>
        /// Keeps tables that have an annotation whose name is the description of bI4AnnotationType
        /// and whose value equals name exactly (case-sensitive). The result is a deferred query
        /// that is never null but may be empty.
        /// </summary>
        public static IEnumerable<Table> GetAllRelatedModelTables(this Model model, BI4AnnotationType bI4AnnotationType, string name)
        {
            var annoDesc = bI4AnnotationType.EnumDesc();

            var tables = model.Tables.Where(x => x.Annotations != null &&
                                                 x.Annotations.Any(y => y.Name == annoDesc && y.Value == name));
            return tables;
        }

        /// <summary>
        /// Adds the table only when no table of that name exists. A duplicate name is ignored
        /// silently and the existing table stays as it is.
        /// </summary>
        public static void AddTable(this Model model, Table table)
        {
            if (model.Tables.Contains(table.Name) == false)
                model.Tables.Add(table);
        }

        /// <summary>
        /// Rebuilds a dimension table's columns and hierarchies from sourceTable while keeping its
        /// locked columns: relationship target columns plus key or FrameworkLocked columns. Locked
        /// columns stay as the same objects, so relationships and other references to them survive,
        /// and they only take over the source column's metadata.
        /// </summary>
        public static void CopyToTableDim(this Table sourceTable, Table destinationTable, Model model)
        {
            // Collected before anything is removed, because this list decides which columns the
            // removal loop keeps.
            var lockedColumns = destinationTable.GetAllDimensionTableLockedColumns(model);

            destinationTable.IsHidden = sourceTable.IsHidden;

            // Walking backward keeps the remaining indices valid while columns are removed; a
            // column survives when a locked column has its name.
            for (int i = destinationTable.Columns.Count - 1; i >= 0; i--)
            {
                var col = destinationTable.Columns[i];

                if (lockedColumns != null && lockedColumns.Any(x => x.Name == col.Name))
                    continue;
                
                destinationTable.Columns.Remove(col);
            }

            foreach (var column in sourceTable.Columns)
            {
                // A source column whose name is locked updates the kept destination column in
                // place instead of adding a clone that would reuse an existing name.
                if (lockedColumns != null && lockedColumns.Any(x => x.Name == column.Name))
                {
                    var lockedColumn = destinationTable.Columns.FirstOrDefault(x => x.Name == column.Name);
                    // When the name is locked but the destination has no such column, the source
                    // column is neither copied nor added.
                    if (lockedColumn != null)
                    {
                        lockedColumn.IsKey = column.IsKey;
                        lockedColumn.Description = column.Description;
                        lockedColumn.DataType = column.DataType;
                        // Type-specific properties are copied by casting the source column to the
                        // destination column's kind, so a locked column and its source counterpart
                        // are expected to be of the same kind.
                        if (lockedColumn is DataColumn)
                            (lockedColumn as DataColumn).SourceColumn = (column as DataColumn).SourceColumn;
                        else if(lockedColumn is CalculatedTableColumn)
                        {
                            (lockedColumn as CalculatedTableColumn).SourceColumn = (column as CalculatedTableColumn).SourceColumn;
                            (lockedColumn as CalculatedTableColumn).IsNameInferred = (column as CalculatedTableColumn).IsNameInferred;
                            (lockedColumn as CalculatedTableColumn).IsDataTypeInferred = (column as CalculatedTableColumn).IsDataTypeInferred;
                        }
                        // Annotations merge by name: existing ones take the source value, new ones
                        // are added as clones, and annotations found only on the destination are
                        // kept.
                        foreach (var anno in column.Annotations)
                        {
                            var lockedColumnAnno = lockedColumn.Annotations.FirstOrDefault(x => x.Name == anno.Name);
                            if (lockedColumnAnno != null)
                                lockedColumnAnno.Value = anno.Value;
                            else
                                lockedColumn.Annotations.Add(anno.Clone());
                        }
                    }
                }
                else
                {
                    // Unlocked source columns are added as clones. For calculated table columns,
                    // DataType and IsDataTypeInferred are assigned explicitly on the clone from
                    // the source column.
                    var cloneCol = column.Clone();
                    if (column is CalculatedTableColumn)
                        {
                        cloneCol.DataType = column.DataType;
                        (cloneCol as CalculatedTableColumn).IsDataTypeInferred = (column as CalculatedTableColumn).IsDataTypeInferred;
                    }
                    destinationTable.Columns.Add(cloneCol);
                }
            }

            var objhierarchy = CustObjType.BI4Hierarchy.EnumDesc();
            // Only hierarchies whose Description equals the BI4Hierarchy description are removed,
            // so hierarchies not marked that way survive the rebuild; walking backward keeps
            // ElementAt indices valid.
            for (int i = destinationTable.Hierarchies.Count - 1; i >=0; i--)
            {
                var hier = destinationTable.Hierarchies.ElementAt(i);
                if (hier.Description == objhierarchy)
                    destinationTable.Hierarchies.Remove(hier);
            }

            foreach (var hierarchy in sourceTable.Hierarchies)
            {
                // A source hierarchy is added only when no destination hierarchy has its name, so
                // a hierarchy that survived the removal above is not replaced by the source
                // version.
                if (!destinationTable.Hierarchies.Any(x => x.Name == hierarchy.Name)) 
                {
                    var cloneHier = hierarchy.Clone();
                    destinationTable.Hierarchies.Add(cloneHier);

                    // Each level of the clone is pointed at the destination column that has the
                    // same name as the source level's column. A level whose column is absent from
                    // the destination is removed, e.g. a level on column "Region" when "Region"
                    // was neither cloned nor kept. Walking backward keeps indices valid during
                    // removal.
                    for (int i = cloneHier.Levels.Count-1; i >= 0; i--)
                    {
                        var newLevel = cloneHier.Levels.ElementAt(i);
                        var newLevelColumnName = hierarchy.Levels.FirstOrDefault(x => x.Name == newLevel.Name)?.Column?.Name;
                        var col = destinationTable.Columns.FirstOrDefault(x => x.Name == newLevelColumnName);
                        if (col != null)
                            newLevel.Column = col;
                        else
                            cloneHier.Levels.Remove(newLevel);
                    }
                }
            }
        }

        /// <summary>
        /// Makes destinationTable a full copy of sourceTable. Name, description and visibility are
        /// copied, then annotations, columns, calculation group, measures, hierarchies and
        /// partitions are emptied and refilled with clones from the source.
        /// </summary>
        public static void CloneToTableDimCalcGroup(this Table sourceTable, Table destinationTable, bool isPbiXmla = false)
        {
            var model = destinationTable.Model;
            destinationTable.Name = sourceTable.Name;
            destinationTable.Description = sourceTable.Description;
            destinationTable.IsHidden = sourceTable.IsHidden;

            // Every collection is emptied before any cloning, so nothing from the destination's
            // earlier definition mixes with the copied objects.
            destinationTable.Partitions.Clear();
            destinationTable.Hierarchies.Clear();
            destinationTable.Measures.Clear();
            // Calculation items are cleared only when the destination has a calculation group. The
            // group object itself is replaced below only when the source has one, so a destination
            // group without a source counterpart remains, but empty.
            if (destinationTable.CalculationGroup != null)
                destinationTable.CalculationGroup.CalculationItems.Clear();
            destinationTable.Columns.Clear();
            destinationTable.Annotations.Clear();

            foreach (var tableAnno in sourceTable.Annotations)
            {
                var clonetableAnno = tableAnno.Clone();
                destinationTable.Annotations.Add(clonetableAnno);
            }

            foreach (var column in sourceTable.Columns)
            {
                var cloneCol = column.Clone();
                if (column is CalculatedTableColumn)
                {
                    cloneCol.DataType = column.DataType;
                    (cloneCol as CalculatedTableColumn).IsDataTypeInferred = (column as CalculatedTableColumn).IsDataTypeInferred;
                }
                destinationTable.Columns.Add(cloneCol);
            }

            if (sourceTable.CalculationGroup != null)
            {
                // A new CalculationGroup carries over only Precedence from the source; its
                // calculation items are then cloned one by one into it.
                destinationTable.CalculationGroup = new CalculationGroup { Precedence = sourceTable.CalculationGroup.Precedence };

                foreach (var calculateItem in sourceTable.CalculationGroup.CalculationItems)
                {
                    var cloneCalcItem = calculateItem.Clone();
                    destinationTable.CalculationGroup.CalculationItems.Add(cloneCalcItem);
                }
            }

            foreach (var mesaure in sourceTable.Measures)
            {
                var cloneMeasure = mesaure.Clone();
                destinationTable.Measures.Add(cloneMeasure);
            }

            foreach (var hierarchy in sourceTable.Hierarchies)
            {
                var cloneHier = hierarchy.Clone();
                destinationTable.Hierarchies.Add(cloneHier);
            }

            // Partitions are cloned with their sources as they are, so the destination reads the
            // same data sources and queries as the source table.
            foreach (var partition in sourceTable.Partitions)
            {
                var clonePartition = partition.Clone();
                destinationTable.Partitions.Add(clonePartition);
            }
        }

        /// <summary>
        /// Strips generated content from a fact table. It removes every column not named in
        /// lockedColumns, every measure whose CustType annotation is one of the four BI4 measure
        /// types, and every partition described as a BI4 query or M partition. A null lockedColumns
        /// removes all columns.
        /// </summary>
        public static void RemoveWizardObjectsFact(this Table table, IEnumerable<Column> lockedColumns)
        {
            for (int i = table.Columns.Count - 1; i >= 0; i--)
            {
                var col = table.Columns[i];

                if (lockedColumns != null && lockedColumns.Any(x => x.Name == col.Name))
                    continue;
                
                table.Columns.Remove(col);
            }

            // Compared with the measure's CustType annotation value; a measure without that
            // annotation gives null and is kept.
            var custMeasuresStringTouppered = new string[]{
                CustObjType.BI4BaseMeasure.EnumDesc(),
                CustObjType.BI4CustomMeasure.EnumDesc(),
                CustObjType.BI4DaxMeasure.EnumDesc(),
                CustObjType.BI4ExtendedMeasure.EnumDesc()};

            // Walks backward so that removing the measure at index i leaves the indices still to
            // visit unchanged.
            for (int i = table.Measures.Count-1; i >= 0; i--)
            {
                var mes = table.Measures.ElementAt(i);
                var meascusttype = mes.GetMeasureCustTypeDesc();
                if (custMeasuresStringTouppered.Contains(meascusttype))
                    table.Measures.Remove(mes);
            }

            var bi4QueryPart = CustObjType.BI4QueryPartition.EnumDesc();
            var bi4MPart = CustObjType.BI4MPartition.EnumDesc();
            // toRemove is deferred and runs again on each Count and ElementAt call. Removing from
            // the end means index i still names the same match after later matches are gone.
            var toRemove = table.Partitions.Where(x => x.Description == bi4QueryPart || x.Description == bi4MPart);
            for (int i = toRemove.Count() - 1; i >= 0; i--)
                table.Partitions.Remove(toRemove.ElementAt(i));
        }

        /// <summary>
        /// Copies visibility, description, data type and source column onto an existing data column
        /// and merges annotations by name. The destination's name, key flag and other properties
        /// stay as they were.
        /// </summary>
        internal static void CloneTo(this DataColumn dataColumn, DataColumn destinationDataColumn)
        {
            destinationDataColumn.IsHidden = dataColumn.IsHidden;
            destinationDataColumn.Description = dataColumn.Description;
            destinationDataColumn.DataType = dataColumn.DataType;
            destinationDataColumn.SourceColumn = dataColumn.SourceColumn;

            foreach (var anno in dataColumn.Annotations)
            {
                var destAnno = destinationDataColumn.Annotations.FirstOrDefault(x => x.Name == anno.Name);
                if (destAnno != null)
                    destAnno.Value = anno.Value;
                else
                    destinationDataColumn.Annotations.Add(anno.Clone());
            }
        }

        /// <summary>
        /// Copies expression, display folder, description and visibility, then merges annotations
        /// by name as the column version does. Properties not listed here, such as FormatString,
        /// keep the destination's value.
        /// </summary>
        internal static void CloneTo(this Measure measure, Measure destinationMeasure)
        {
            destinationMeasure.Expression = measure.Expression;
            destinationMeasure.DisplayFolder = measure.DisplayFolder;
            destinationMeasure.Description = measure.Description;
            destinationMeasure.IsHidden = measure.IsHidden;

            foreach (var anno in measure.Annotations)
            {
                var destAnno = destinationMeasure.Annotations.FirstOrDefault(x => x.Name == anno.Name);
                if (destAnno != null)
                    destAnno.Value = anno.Value;
                else
                    destinationMeasure.Annotations.Add(anno.Clone());
            }
        }

        /// <summary>
        /// Replaces a fact or dimension table's generated partition with one that reads the
        /// matching warehouse view, [fact].[id] or [dim].[id]. The source is an M expression when
        /// isPbiXmla is set and a SQL query otherwise.
        /// </summary>
        internal static void RebuildPartitions(this Table table, Model model, bool isPbiXmla)
        {
            var namedObjectId = string.Empty;
            var schemaName = string.Empty;
            var fullName = string.Empty;

            // Description is '|'-separated: segment 0 is a CustObjType description and, for
            // dimensions, segment 1 is the named object id. A null Description throws here.
            var tableInfo = table.Description.Split('|');

            // Any type not listed in the two branches leaves namedObjectId, schemaName and
            // fullName empty.
            var type = EnumHelper.GetEnumFromDescription<CustObjType>(tableInfo[0]);
            if (type == CustObjType.BI4Fact)
            {
                namedObjectId = table.Name.FactNamedObjectId();
                schemaName = "fact";
                fullName = $"[fact].[{namedObjectId}]";
            }
            else if (type == CustObjType.BI4CubeDimFromField ||
                     type == CustObjType.BI4CubeDimFromMultipleTables ||
                     type == CustObjType.BI4CubeDimFromOptionField ||
                     type == CustObjType.BI4CubeDimFromTable ||
                     type == CustObjType.BI4CubeDimCustom ||
                     type == CustObjType.FrameworkDimDate ||
                     type == CustObjType.FrameworkDimCompany ||
                     type == CustObjType.FrameworkDimInstance ||
                     type == CustObjType.BI4CubeDimFromTableUnusedOnFacts
                    )
            {
                // A dimension uses segment 1 when present, else the table name; e.g. a Description
                // of "<dim type>|Customer" gives namedObjectId "Customer" and fullName
                // [dim].[Customer].
                namedObjectId = tableInfo.Length > 1 ? tableInfo[1] : table.Name;
                schemaName = "dim";
                fullName = $"[dim].[{namedObjectId}]";
            }

            if (table != null && table.Partitions != null)
            {
                var bi4QueryPart = CustObjType.BI4QueryPartition.EnumDesc();
                var bi4MPart = CustObjType.BI4MPartition.EnumDesc();
                var toRemove = table.Partitions.Where(x => x.Description == bi4QueryPart || x.Description == bi4MPart);
                for (int i = toRemove.Count() - 1; i >= 0; i--)
                    table.Partitions.Remove(toRemove.ElementAt(i));

                // A new partition is added only when none is named namedObjectId, so a remaining
                // partition with that name, one not described as a BI4 query or M partition, keeps
                // its place and no generated one is added.
                if (table.Partitions.Any(x => x.Name == namedObjectId) == false)
                {
                    var p = new Partition
                    {
                        Name = namedObjectId
                    };

                    // The M branch builds a Sql.Database call from the model's DwhServerName and
                    // DwhDbName annotations; a missing annotation interpolates as an empty string
                    // inside the quotes.
                    if (isPbiXmla)
                    {
                        var serverNameAnnot = BI4AnnotationType.DwhServerName.EnumDesc();
                        var serverName = table.Model.Annotations?.FirstOrDefault(x => x.Name == serverNameAnnot)?.Value;
                        var dbNameAnnot = BI4AnnotationType.DwhDbName.EnumDesc();
                        var dbName = table.Model.Annotations?.FirstOrDefault(x => x.Name == dbNameAnnot)?.Value;

                        // For schema "dim" and id "Customer" the step is named dim_Customer and
                        // navigates Source{[Schema="dim", Item="Customer"]}[Data]; the doubled
                        // braces below emit literal braces.
                        var expr = $"{schemaName}_{namedObjectId}";

                        var m = "let" + Environment.NewLine +
                                $"  Source = Sql.Database(\"{serverName}\", \"{dbName}\")," + Environment.NewLine +
                                $"  {expr} = Source{{[Schema=\"{schemaName}\", Item=\"{namedObjectId}\"]}}[Data]" + Environment.NewLine +
                                "in" + Environment.NewLine +
                                $"  {expr}";

                        p.Source = new MPartitionSource
                        {
                            Expression = m
                        };

                        p.Description = CustObjType.BI4MPartition.EnumDesc();

                        p.Annotations.Add(new Annotation
                        {
                            Name = BI4AnnotationType.CustType.EnumDesc(),
                            Value = CustObjType.BI4MPartition.EnumDesc()
                        });
                    }
                    else
                    {
                        // Lists every data column's SourceColumn qualified by fullName, e.g. "
                        // SELECT [fact].[Sales].[Qty],[fact].[Sales].[Amt] FROM [fact].[Sales]".
                        // Calculated columns are left out, and TrimEnd drops the trailing comma.
                        var selectStatm = " SELECT ";
                        foreach (var col in table.Columns)
                        {
                            if (col is DataColumn)
                                selectStatm += $"{fullName}.[{(col as DataColumn).SourceColumn}],";
                        }

                        selectStatm = selectStatm.TrimEnd(',') + $" FROM {fullName}";
                        // The query binds to the first data source of the model argument, so that
                        // model should already hold the rebuilt provider source.
                        p.Source = new QueryPartitionSource
                        {
                            DataSource = model.DataSources.FirstOrDefault(),
                            Query = selectStatm
                        };

                        // The Description is what the removal step at the top of this method and
                        // RemoveWizardObjectsFact match on; the CustType annotation records the
                        // same partition type.
                        p.Description = CustObjType.BI4QueryPartition.EnumDesc();

                        p.Annotations.Add(new Annotation
                        {
                            Name = BI4AnnotationType.CustType.EnumDesc(),
                            Value = CustObjType.BI4QueryPartition.EnumDesc()
                        });
                    }

                    table.Partitions.Add(p);
                }
            }
        }

        /// <summary>
        /// Same column rebuild as the overload below, except that a column counts as locked when it
        /// is a key or described as FrameworkLocked. Locked destination columns are kept, and a
        /// source column also flagged that way updates them in place.
        /// </summary>
        public static void CopyColumnsToTable(this Table sourceTable, Table destinationTable)
        {
            var lockedDesc = CustObjType.FrameworkLocked.EnumDesc();
            for (int i = destinationTable.Columns.Count - 1; i >= 0; i--)
            {
                var col = destinationTable.Columns[i];

                if (col.IsKey || col.Description == lockedDesc)
                    continue;
                
                destinationTable.Columns.Remove(col);
            }

            foreach (var c in sourceTable.Columns)
            {
                // The source column's own key or locked flag picks the branch. The matching
                // destination column must be a DataColumn; otherwise the cast gives null and the
                // source column is not copied.
                if (c.IsKey || c.Description == lockedDesc)
                {
                    var d = destinationTable.Columns.FirstOrDefault(x => x.Name == c.Name) as DataColumn;
                    if (d != null)
                    {
                        d.Description = c.Description;
                        d.DataType = c.DataType;
                        d.SourceColumn = (c as DataColumn).SourceColumn;

                        foreach (var anno in c.Annotations)
                        {
                            var destAnno = d.Annotations.FirstOrDefault(x => x.Name == anno.Name);
                            if (destAnno != null)
                                destAnno.Value = anno.Value;
                            else
                                d.Annotations.Add(anno.Clone());
                        }
                    }
                }
                else
                {
                    // Source columns that are neither key nor FrameworkLocked are added as clones.
                    destinationTable.Columns.Add(c.Clone());
                }
            }
        }

        /// <summary>
        /// Locked columns are those whose names appear in lockedColumns. A null list locks nothing,
        /// so every destination column is removed and every source column is cloned in.
        /// </summary>
        public static void CopyColumnsToTable(this Table sourceTable, Table destinationTable, IEnumerable<Column> lockedColumns)
        {
            for (int i = destinationTable.Columns.Count - 1; i >= 0; i--)
            {
                var col = destinationTable.Columns[i];

                if (lockedColumns != null && lockedColumns.Any(x => x.Name == col.Name))
                    continue;
                
                destinationTable.Columns.Remove(col);
            }

            foreach (var c in sourceTable.Columns)
            {
                if (lockedColumns != null && lockedColumns.Any(x => x.Name == c.Name))
                {
                    // A source column named in lockedColumns only updates the kept destination
                    // data column of that name, copying description, data type, source column and
                    // merged annotations.
                    var d = destinationTable.Columns.FirstOrDefault(x => x.Name == c.Name) as DataColumn;
                    if (d != null)
                    {
                        d.Description = c.Description;
                        d.DataType = c.DataType;
                        d.SourceColumn = (c as DataColumn).SourceColumn;

                        foreach (var anno in c.Annotations)
                        {
                            var destAnno = d.Annotations.FirstOrDefault(x => x.Name == anno.Name);
                            if (destAnno != null)
                                destAnno.Value = anno.Value;
                            else
                                d.Annotations.Add(anno.Clone());
                        }
                    }
                }
                else
                {
                    destinationTable.Columns.Add(c.Clone());
                }
            }
        }

        /// <summary>
        /// Replaces all hierarchies with clones of the source's. Unlike CopyToTableDim, no level is
        /// pointed at a destination column here.
        /// </summary>
        public static void CopyHierarchiesToTable(this Table sourceTable, Table destinationTable)
        {
            destinationTable.Hierarchies.Clear();
            foreach(var h in sourceTable.Hierarchies)
            {
                destinationTable.Hierarchies.Add(h.Clone());
            }
        }

        /// <summary>
        /// Finds or creates the perspective named cubeObject.BI4Name and refills it with one
        /// CustType annotation and, for each measure group, its table plus every table at the
        /// to-end of a relationship from it. Each table is included whole (IncludeAll) and is added
        /// at most once by name.
        /// </summary>
        public static void RebuildPerspective(this TabularCubeObject cubeObject, Model model)
        {
            var p = model.Perspectives.FirstOrDefault(x => x.Name == cubeObject.BI4Name);
            if (p == null)
            {
                p = new Perspective { Name = cubeObject.BI4Name };
                model.Perspectives.Add(p);
            }
            else
            {
                // An existing perspective loses all its tables and annotations first, so the
                // result reflects only the current measure groups.
                p.PerspectiveTables.Clear();
                p.Annotations.Clear();
            }

            p.Annotations.Add(new Annotation
            {
                Name = BI4AnnotationType.CustType.EnumDesc(),
                Value = CustObjType.BI4Perspective.EnumDesc()
            });

            foreach (var mgObj in cubeObject.MeasureGroupObjects)
            {
                if (p.PerspectiveTables.Any(x => x.Name == mgObj.Table.Name) == false)
                {
                    // The lookup by name only decides whether to add; the PerspectiveTable is then
                    // given mgObj.Table itself.
                    var table = model.Tables.FirstOrDefault(x => x.Name == mgObj.Table.Name);

                    if (table != null)
                    {
                        var perspTableMg = new PerspectiveTable
                        {
                            Table = mgObj.Table,
                            IncludeAll = true,
                        };

                        perspTableMg.Annotations.Add(new Annotation
                        {
                            Name = BI4AnnotationType.CustType.EnumDesc(),
                            Value = CustObjType.BI4PerspectiveTable.EnumDesc()
                        });

                        p.PerspectiveTables.Add(perspTableMg);
                    }
                }

                //do Add Dimensions for the related cubeDimensions
                var tables = model.Relationships.Where(x => x.FromTable.Name == mgObj.Table.Name)?.Select(x => x.ToTable);
                // Related tables come from relationships whose from-table has the measure group's
                // table name. A dimension shared by several measure groups is added once because
                // of the name check below.
                if (tables != null && tables.Any())
                {
                    foreach (var dimTable in tables)
                    {
                        if (p.PerspectiveTables.Any(x => x.Name == dimTable.Name) == false)
                        {
                            var perspTable = new PerspectiveTable
                            {
                                Table = dimTable,
                                IncludeAll = true,
                            };

                            perspTable.Annotations.Add(new Annotation()
                            {
                                Name = BI4AnnotationType.CustType.EnumDesc(),
                                Value = CustObjType.BI4PerspectiveTable.EnumDesc()
                            });

                            p.PerspectiveTables.Add(perspTable);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies caption translations from the dimension object's base, custom and calculated
        /// attributes to the destination columns of the same names, then to the hierarchies and
        /// their levels. A column that is not found gives null, which RebuildTranslations ignores.
        /// </summary>
        public static void CopyTranslationsCultureObjectTranslations(this TabularDimensionObject sourceDim, Table destinationTable)
        {
            foreach (var dimAtt in sourceDim.BaseAttributes)
            {
                var column = destinationTable.Columns.FirstOrDefault(x => x.Name == dimAtt.Column.Name);
                RebuildTranslations(column, dimAtt);
            }

            foreach (var dimAtt in sourceDim.CustomAttributes)
            {
                var column = destinationTable.Columns.FirstOrDefault(x => x.Name == dimAtt.Column.Name);
                RebuildTranslations(column, dimAtt);
            }

            foreach (var dimAtt in sourceDim.CalculatedAttributes)
            {
                var column = destinationTable.Columns.FirstOrDefault(x => x.Name == dimAtt.Column.Name);
                RebuildTranslations(column, dimAtt);
            }

            foreach (var hierarchyObj in sourceDim.Hierarchies)
            {
                var hierarchy = destinationTable.Hierarchies.FirstOrDefault(x => x.Name == hierarchyObj.Hierarchy.Name);

                RebuildTranslations(hierarchy, hierarchyObj);

                foreach (var levelObj in hierarchyObj.HierarchyLevels)
                {
                    var level = hierarchy.Levels.FirstOrDefault(x => x.Name == levelObj.Level.Name);
                    RebuildTranslations(level, levelObj);
                }
            }
        }

        /// <summary>
        /// Adds a caption translation for modelColumn in each model culture named by a translation
        /// key, but only when that culture has no caption translation for the column yet. Unlike
        /// RebuildTranslations, existing captions are never overwritten.
        /// </summary>
        public static void CopyTranslations(this CustomizationMetadataObject custMetadataObject, Column modelColumn)
        {
            foreach (var translation in custMetadataObject.Translations)
            {
                // An unknown culture key makes GetCultureInfo throw, which ends the loop. A key
                // such as "en-us" becomes the canonical name "en-US", which is then matched
                // exactly against the model's culture names.
                var cInfo = System.Globalization.CultureInfo.GetCultureInfo(translation.Key);
                if (cInfo != null)
                {
                    var translatedValue = custMetadataObject.GenerateAnalyticalTranslationValue(translation.Value);

                    var culture = modelColumn.Table.Model.Cultures.FirstOrDefault(x => x.Name == cInfo.Name);
                    if (culture != null && culture.ObjectTranslations.Any(x => x.Object == modelColumn && x.Property == TranslatedProperty.Caption) == false)
                        culture.ObjectTranslations.Add(new ObjectTranslation { Object = modelColumn, Property = TranslatedProperty.Caption, Value = translatedValue });
                }
            }
        }

        /// <summary>
        /// Removes, from every culture of the table's model, translations of the table and of its
        /// columns, measures and hierarchies (direct children) and of levels (grandchildren through
        /// a hierarchy). Any exception is rethrown as a WizardException built from the original's
        /// message and inner exception.
        /// </summary>
        internal static void RemoveTranslations(this Table table)
        {
            try
            {
                if (table != null && table.Model != null)
                {
                    foreach (var cult in table.Model.Cultures)
                    {
                        var toRemove = cult.ObjectTranslations.Where(x => (x.Object.ObjectType == ObjectType.Table && x.Object == table) ||
                                                                          (x.Object.ObjectType == ObjectType.Column && x.Object.Parent != null && x.Object.Parent == table) ||
                                                                          (x.Object.ObjectType == ObjectType.Measure && x.Object.Parent != null && x.Object.Parent == table) ||
                                                                          (x.Object.ObjectType == ObjectType.Hierarchy && x.Object.Parent != null && x.Object.Parent == table) ||
                                                                          (x.Object.ObjectType == ObjectType.Level && x.Object.Parent != null && x.Object.Parent.Parent != null && x.Object.Parent.Parent == table));

                        // The Where query runs again on each Count and ElementAt call; removing
                        // from the end keeps the lower indices pointing at the same matches.
                        for (int i = toRemove.Count() - 1; i >= 0; i--)
                        {
                            var toRem = toRemove.ElementAt(i);
                            cult.ObjectTranslations.Remove(toRem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new WizardException(string.Empty, ex.Message, ex.InnerException, "TabularUtils.RemoveTranslations");
            }
        }

        /// <summary>
        /// Drops, culture by culture, translations whose target object has been removed from the
        /// model (IsRemoved). Copying the matches into a list first keeps ObjectTranslations from
        /// being enumerated while it changes; the list is reused and cleared per culture.
        /// </summary>
        public static void RemoveTranslationsOfRemovedObjectsOnModel(this Model model)
        {
            List<ObjectTranslation> toRemove = new List<ObjectTranslation>();
            foreach (var cult in model.Cultures)
            {
                toRemove.Clear();
                toRemove.AddRange(cult.ObjectTranslations.Where(x => x.Object.IsRemoved));

                for (int i = toRemove.Count - 1; i >= 0; i--)
                    cult.ObjectTranslations.Remove(toRemove[i]);
            }
        }

        /// <summary>
        /// Sets the caption translation of metadataObject in each model culture that matches a
        /// translation key, adding it when missing and overwriting it otherwise; the text comes
        /// from GenerateAnalyticalTranslationValue. Nothing happens for a null object, an object
        /// not in a model, or null Translations, and cultures the model lacks are skipped.
        /// </summary>
        public static void RebuildTranslations(this MetadataObject metadataObject, CustomizationNamedMetadataObject custObject)
        {
            try
            {
                if (metadataObject != null && metadataObject.Model != null && custObject.Translations != null)
                {
                    foreach (var translation in custObject.Translations)
                    {
                        var cInfo = System.Globalization.CultureInfo.GetCultureInfo(translation.Key);
                        if (cInfo != null)
                        {
                            var translatedValue = custObject.GenerateAnalyticalTranslationValue(translation.Value);
                            var culture = metadataObject.Model.Cultures.FirstOrDefault(x => x.Name == cInfo.Name);
                            if (culture != null)
                            {
                                var objTranslation = culture.ObjectTranslations.FirstOrDefault(x => x.Object == metadataObject && x.Property == TranslatedProperty.Caption);
                                if (objTranslation == null)
                                    culture.ObjectTranslations.Add(new ObjectTranslation { Object = metadataObject, Property = TranslatedProperty.Caption, Value = translatedValue });
                                else
                                    objTranslation.Value = translatedValue;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new WizardException(string.Empty, ex.Message, ex.InnerException, "TabularUtils.BuildTranslations");
            }
        }

        /// <summary>
        /// Same caption handling for a measure's translations. When the measure has display folder
        /// objects and an analytical metadata object, it then sets metadataObject's DisplayFolder
        /// translation from each folder object. Folder objects are applied in order, so when two
        /// carry the same culture the later value wins.
        /// </summary>
        public static void RebuildTranslations(this MetadataObject metadataObject, MeasureObjectBase measureObj)
        {
            try
            {
                if (metadataObject != null && metadataObject.Model != null && measureObj.Translations != null)
                {
                    foreach (var translation in measureObj.Translations)
                    {
                        var cInfo = System.Globalization.CultureInfo.GetCultureInfo(translation.Key);
                        if (cInfo != null)
                        {
                            var translatedValue = measureObj.GenerateAnalyticalTranslationValue(translation.Value);
                            var culture = metadataObject.Model.Cultures.FirstOrDefault(x => x.Name == cInfo.Name);
                            if (culture != null)
                            {
                                var objTranslation = culture.ObjectTranslations.FirstOrDefault(x => x.Object == metadataObject && x.Property == TranslatedProperty.Caption);
                                if (objTranslation == null)
                                    culture.ObjectTranslations.Add(new ObjectTranslation { Object = metadataObject, Property = TranslatedProperty.Caption, Value = translatedValue });
                                else
                                    objTranslation.Value = translatedValue;
                            }
                        }
                    }
                }

                //FOLDERS TRANSLATIONS
                if (measureObj.MeasureDisplayFolderObjects.DisplayFolderObjects.Any() && measureObj.AnalyticalMetadataObject != null)
                {
                    foreach (var displayFolderGroupObj in measureObj.MeasureDisplayFolderObjects.DisplayFolderObjects)
                    {
                        foreach (var translation in displayFolderGroupObj.Translations)
                        {
                            var cInfo = System.Globalization.CultureInfo.GetCultureInfo(translation.Key);
                            if (cInfo != null)
                            {
                                var translatedValue = displayFolderGroupObj.GenerateAnalyticalTranslationValue(translation.Value);
                                var culture = metadataObject.Model.Cultures.FirstOrDefault(x => x.Name == cInfo.Name);
                                if (culture != null)
                                {
                                    var objTranslation = culture.ObjectTranslations.FirstOrDefault(x => x.Object == metadataObject && x.Property == TranslatedProperty.DisplayFolder);
                                    if (objTranslation == null)
                                        culture.ObjectTranslations.Add(new ObjectTranslation { Object = metadataObject, Property = TranslatedProperty.DisplayFolder, Value = translatedValue });
                                    else
                                        objTranslation.Value = translatedValue;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new WizardException(string.Empty, ex.Message, ex.InnerException, "TabularUtils.BuildTranslations");
            }
        }

        /// <summary>
        /// Points a role's table and column permissions at the objects of the same names in model,
        /// and removes any permission whose table or column is missing there. Both loops run
        /// backward so removals keep the remaining indices valid.
        /// </summary>
        public static void RebuildModelRoleReferences(this ModelRole modelRole, Model model)
        {
            if (modelRole.TablePermissions.Any())
            {
                for (int i = modelRole.TablePermissions.Count - 1; i >= 0; i--)
                {
                    var tablePermission = modelRole.TablePermissions.ElementAt(i);
                    var t = model.Tables.FirstOrDefault(x => x.Name == tablePermission.Table.Name);
                    if (t == null)
                        modelRole.TablePermissions.Remove(tablePermission);
                    else
                    {
                        tablePermission.Table = t;
                        for (int j = tablePermission.ColumnPermissions.Count - 1; j >= 0; j--)
                        {
                            var columnPermission = tablePermission.ColumnPermissions.ElementAt(j);
                            var c = t.Columns.FirstOrDefault(x => x.Name == columnPermission.Column.Name);
                            if (c == null)
                                tablePermission.ColumnPermissions.Remove(columnPermission);
                            else
                                columnPermission.Column = c;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns without adding a partition for a BI4CubeDimFromOtherColumn table unless its
        /// DimensionName annotation is "Date"; every other table gets a SQL query partition.
        /// </summary>
        public static void GenerateTabularPartition(this Table table, string dateField, DateTime? startDate, DateTime? endDate)
        {
            var type = GetCustType(table);
            if (type == CustObjType.BI4CubeDimFromOtherColumn && table.GetDimensionName() != "Date")
                return;

            GenerateTabularPartitionWithQueryPartitionSource(table, dateField, startDate, endDate);
        }

        /// <summary>
        /// Adds a SQL query partition named "[start_]id[_end]", with the dates in yyyyMMdd form,
        /// that selects every data column having a source column from [fact] or [dim].[id], where
        /// id is the table name without white space. With dates given, rows are filtered on
        /// dateField within the inclusive bounds, e.g. only an end date E on table "Sales" gives
        /// name "Sales_E" and "WHERE [dateField] &lt;= E".
        /// </summary>
        public static void GenerateTabularPartitionWithQueryPartitionSource(this Table table, string dateField, DateTime? startDate, DateTime? endDate)
        {
            var type = GetCustType(table);
            var startDateStr = startDate.HasValue ? startDate.Value.ToString("yyyyMMdd") : string.Empty;
            var endDateStr = endDate.HasValue ? endDate.Value.ToString("yyyyMMdd") : string.Empty;

            var partitionName = string.Empty;
            if (!string.IsNullOrEmpty(startDateStr))
                partitionName += $"{startDateStr}_";
            partitionName += $"{GenerateNamedObjectId(table)}";
            if (!string.IsNullOrEmpty(endDateStr))
                partitionName += $"_{endDateStr}";

            if (table != null && table.Model != null)
            {
                var p = new Partition
                {
                    Name = partitionName,
                    Description = CustObjType.BI4QueryPartition.EnumDesc()
                };

                // Any type other than BI4Fact, including Standard when the CustType annotation is
                // missing, reads from the dim schema.
                var tableSchemaName = type == CustObjType.BI4Fact ? "fact" : "dim";
                var fullName = $"[{tableSchemaName}].[{GenerateNamedObjectId(table)}]";

                var selectStatm = string.Empty;
                foreach (var col in table.Columns)
                {
                    if ((col is DataColumn) && !string.IsNullOrEmpty((col as DataColumn).SourceColumn))
                    {
                        selectStatm += $"{fullName}.[{(col as DataColumn).SourceColumn}],";
                    }
                }

                // When no data column has a source column, the partition is still added, but
                // without a Source.
                if (!string.IsNullOrEmpty(selectStatm))
                {
                    var t = $"SELECT {selectStatm.TrimEnd(',')} FROM {fullName}";

                    // Each bound is written as an unquoted yyyyMMdd number compared with the date
                    // column. Both bounds are inclusive, and with only one date only that side is
                    // tested.
                    if (startDate.HasValue || endDate.HasValue)
                    {
                        // Closing brackets in dateField are doubled so the name stays inside its [
                        // ] delimiters; a null dateField produces [].
                        var quotedDateField = dateField?.Replace("]", "]]");
                        t += " WHERE ";
                        if (startDate.HasValue)
                            t += $"{startDateStr} <= [{quotedDateField}]";
                        if (endDate.HasValue)
                        {
                            if (startDate.HasValue)
                                t += " AND ";

                            t += $"[{quotedDateField}] <= {endDateStr}";
                        }
                    }

                    var query = t;

                    // Binds to the model's first data source, the one RebuildDataSources leaves in
                    // place.
                    p.Source = new QueryPartitionSource
                    {
                        DataSource = table.Model.DataSources.FirstOrDefault(),
                        Query = query
                    };
                }

                table.Partitions.Add(p);
            }
        }

        /// <summary>
        /// M-expression counterpart of GenerateTabularPartitionWithQueryPartitionSource, using the
        /// same partition name and schema rules. The partition reads the view through Sql.Database
        /// with the model's DwhServerName and DwhDbName annotations, and date bounds become a
        /// Table.SelectRows step named FilteredRows.
        /// </summary>
        public static void GeneratePbiPartition(this Table table, string dateField, DateTime? startDate, DateTime? endDate)
        {
            var type = GetCustType(table);
            var startDateStr = startDate.HasValue ? startDate.Value.ToString("yyyyMMdd") : string.Empty;
            var endDateStr = endDate.HasValue ? endDate.Value.ToString("yyyyMMdd") : string.Empty;

            var partitionName = string.Empty;
            if (!string.IsNullOrEmpty(startDateStr))
                partitionName += $"{startDateStr}_";
            partitionName += $"{GenerateNamedObjectId(table)}";
            if (!string.IsNullOrEmpty(endDateStr))
                partitionName += $"_{endDateStr}";

            if (table != null && table.Model != null)
            {
                var p = new Partition
                {
                    Name = partitionName,
                    Description = CustObjType.BI4MPartition.EnumDesc()
                };

                var tableSchemaName = type == CustObjType.BI4Fact ? "fact" : "dim";
                var fullName = $"[{tableSchemaName}].[{GenerateNamedObjectId(table)}]";

                // The column list is built only to check that at least one data column has a
                // source column; the M expression itself selects the whole view and lists no
                // columns.
                var selectStatm = string.Empty;
                foreach (var col in table.Columns)
                {
                    if ((col is DataColumn) && !string.IsNullOrEmpty((col as DataColumn).SourceColumn))
                    {
                        selectStatm += $"{fullName}.[{(col as DataColumn).SourceColumn}],";
                    }
                }

                if (!string.IsNullOrEmpty(selectStatm))
                {
                    var serverNameAnnot = BI4AnnotationType.DwhServerName.EnumDesc();
                    var serverName = table.Model.Annotations?.FirstOrDefault(x => x.Name == serverNameAnnot)?.Value;
                    var dbNameAnnot = BI4AnnotationType.DwhDbName.EnumDesc();
                    var dbName = table.Model.Annotations?.FirstOrDefault(x => x.Name == dbNameAnnot)?.Value;

                    // The step name uses M's #"..." quoting, e.g. #"fact_Sales" for a fact table
                    // named Sales.
                    var expr = $"#\"{tableSchemaName}_{GenerateNamedObjectId(table)}\"";

                    var step = string.Empty;

                    if (startDate.HasValue || endDate.HasValue)
                    {
                        // The filter uses M's lowercase "and" and the same inclusive, unquoted
                        // yyyyMMdd bounds as the SQL version.
                        step = $"  #\"FilteredRows\" = Table.SelectRows({expr}, each ";

                        if (startDate.HasValue)
                            step += $"{startDateStr} <= [{dateField}]";
                        if (endDate.HasValue)
                        {
                            if (startDate.HasValue)
                                step += " and ";

                            step += $"[{dateField}] <= {endDateStr}";
                        }

                        step += ")";
                    }

                    // A comma follows the navigation step only when a FilteredRows step comes
                    // after it, because M separates let steps with commas; the in clause returns
                    // whichever step comes last.
                    var m = "let" + Environment.NewLine +
                            $"  Source = Sql.Database(\"{serverName}\", \"{dbName}\")," + Environment.NewLine +
                            $"  {expr} = Source{{[Schema=\"{tableSchemaName}\", Item=\"{GenerateNamedObjectId(table)}\"]}}[Data]" + (string.IsNullOrEmpty(step) ? string.Empty : ",") + Environment.NewLine;

                    if (string.IsNullOrEmpty(step))
                    {
                        m += "in" + Environment.NewLine +
                             $"  {expr}";
                    }
                    else
                    {
                        m += step + Environment.NewLine +
                             "in" + Environment.NewLine +
                             "  #\"FilteredRows\"";
                    }

                    p.Source = new MPartitionSource
                    {
                        Expression = m
                    };
                }

                table.Partitions.Add(p);
            }
        }

        /// <summary>
        /// The id used in partition names and warehouse view names is the object's Name passed
        /// through RemoveWhiteSpaces.
        /// </summary>
        public static string GenerateNamedObjectId(this NamedMetadataObject namedObject)
        {
            return namedObject.Name.RemoveWhiteSpaces();
        }
        /// <summary>
        /// Dimension and fact names go through the same LettersOnly call with the same arguments,
        /// so they yield the same id for equal input.
        /// </summary>
        public static string DimensionNamedObjectId(this string dimName)
        {
            return dimName.LettersOnly(true, true, false);
        }

        public static string FactNamedObjectId(this string factName)
        {
            return factName.LettersOnly(true, true, false);
        }

        /// <summary>
        /// Reads the CustType annotation and maps its value back to a CustObjType through the enum
        /// descriptions; Standard when the table has no such annotation.
        /// </summary>
        public static CustObjType GetCustType(this Table table)
        {
            var type = CustObjType.Standard;
            var annotationObj = table.Annotations.FirstOrDefault(x => x.Name == BI4AnnotationType.CustType.EnumDesc());
            if (annotationObj != null)
                type = annotationObj.Value.ToEnumFromDescription<CustObjType>();

            return type;
        }

        /// <summary>
        /// Returns the measure's raw CustType annotation value, or null when it has none;
        /// RemoveWizardObjectsFact compares this string with the BI4 measure type descriptions.
        /// </summary>
        public static string GetMeasureCustTypeDesc(this Measure measure)
        {
            return measure.Annotations.FirstOrDefault(x=>x.Name.Equals(BI4AnnotationType.CustType.EnumDesc()))?.Value;
        }

        /// <summary>
        /// Upserts by the annotation type's description: updates the value when an annotation of
        /// that name exists, otherwise adds one, so the collection never gains a second annotation
        /// with that name through this method.
        /// </summary>
        public static void SetAnnotation(this TableAnnotationCollection annotations, BI4AnnotationType annotationType, string value)
        {
            var key = annotationType.EnumDesc();
            var annot = annotations.FirstOrDefault(x => x.Name.Equals(key));
            if (annot != null)
            {
                annot.Value = value;
            }
            else
            {
                annotations.Add(new Annotation() { Name = key, Value = value });
            }
        }
        
        /// <summary>
        /// False when annotations is null or has no annotation of that name; otherwise an exact,
        /// case-sensitive comparison of the value.
        /// </summary>
        public static bool HasAnnotationWithValue(this TableAnnotationCollection annotations, BI4AnnotationType annotationType, string value)
        {
            var key = annotationType.EnumDesc();
            var annot = annotations?.FirstOrDefault(x => x.Name == key);
            if (annot == null)
                return false;
            return annot.Value == value;
        }
        
        public static string GetFactAppArea(this Table table)
        {
            var appArea = string.Empty;
            // The fact's application area annotation (its cube's name without "Analysis" and
            // whitespace); an empty string when it is absent.
            var annotationObj = table.Annotations.FirstOrDefault(x => x.Name == BI4AnnotationType.ApplicationArea.EnumDesc());
            if (annotationObj != null)
                appArea = annotationObj.Value;

            return appArea;
        }

        /// <summary>
        /// DimensionName annotation value, or an empty string when absent; GenerateTabularPartition
        /// compares it with "Date".
        /// </summary>
        public static string GetDimensionName(this Table table)
        {
            var name = string.Empty;
            var annotationObj = table.Annotations.FirstOrDefault(x => x.Name == BI4AnnotationType.DimensionName.EnumDesc());
            if (annotationObj != null)
                name = annotationObj.Value;

            return name;
        }

        /// <summary>
        /// Replaces the destination's BI4 query partitions with clones of the source's. Partitions
        /// with any other description, including BI4 M partitions, are neither removed from the
        /// destination nor copied from the source, and nothing happens when the destination's
        /// Partitions is null.
        /// </summary>
        public static void CopyQueryPartitionsToTable(this Table sourceTable, Table destinationTable)
        {
            if (destinationTable.Partitions != null)
            {
                var queryPartDesc = CustObjType.BI4QueryPartition.EnumDesc();
                var toRemove = destinationTable.Partitions.Where(x => x.Description == queryPartDesc);
                for (int i = toRemove.Count() - 1; i >= 0; i--)
                    destinationTable.Partitions.Remove(toRemove.ElementAt(i));

                var toAdd = sourceTable.Partitions.Where(x => x.Description == queryPartDesc);
                foreach (var p in toAdd)
                {
                    destinationTable.Partitions.Add(p.Clone());
                }
            }
        }

        /// <summary>
        /// Finds model tables whose Description segment 1 equals the dimension object's named id,
        /// skipping those whose segment 0 is BI4CubeDimFromTableUnusedOnFacts. A null tabularDim
        /// gives null, and a table with a null or single-segment Description never matches.
        /// </summary>
        public static IEnumerable<Table> GetAllRelatedModelTables(this Model model, TabularDimensionObject tabularDim)
        {
            if (tabularDim == null)
            {
                return null;
            }

            var dimObjId = tabularDim.GenerateNamedObjectId();

            var tables = model.Tables.Where(x =>
            {
                var descAttrInfo = x.Description?.Split('|');
                if (descAttrInfo == null)
                    return false;

                if (descAttrInfo.Length > 1 && descAttrInfo[1] == dimObjId && descAttrInfo[0] != CustObjType.BI4CubeDimFromTableUnusedOnFacts.EnumDesc())
                {
                    return true;
                }
                return false;
            });

            return tables;
        }

        /// <summary>
        /// Collects the columns a dimension table must keep: the to-columns of single-column
        /// relationships that end at this table, then its key and FrameworkLocked columns. Each
        /// column appears once because Contains compares object references.
        /// </summary>
        public static IEnumerable<Column> GetAllDimensionTableLockedColumns(this Table table, Model model)
        {
            List<Column> allCols = new List<Column>();

            //GET THROUND OF THIS OBJECT RELATIONSHIP
            foreach (SingleColumnRelationship rel in model.Relationships.Where(x => x.Type == RelationshipType.SingleColumn && x.ToTable == table))
            {
                if (allCols.Contains(rel.ToColumn) == false)
                    allCols.Add(rel.ToColumn);
            }

            var lockedDesc = CustObjType.FrameworkLocked.EnumDesc();
            //GET THROUND OF THIS OBJECT COLUMNS
            foreach (Column c in table.Columns.Where(x => x.IsKey || x.Description == lockedDesc))
            {
                if (allCols.Contains(c) == false)
                    allCols.Add(c);
            }
            return allCols;
        }

        /// <summary>
        /// For a fact table the relationship side is the from-column, except columns described as
        /// measure-group columns of the global or company dimension. Those columns can still be
        /// locked by being a key or FrameworkLocked; table.Model must not be null.
        /// </summary>
        public static IEnumerable<Column> GetAllFactTableLockedColumns(this Table table)
        {
            List<Column> allCols = new List<Column>();
            
            //GET THROUND OF THIS OBJECT RELATIONSHIP
            string[] notLockedColsDesc = new string[] { CustObjType.BI4MeasGroupColumnOfGlobalDimension.EnumDesc(),
                                                        CustObjType.BI4MeasGroupColumnOfCompanyDimension.EnumDesc() };

            foreach (SingleColumnRelationship rel in table.Model.Relationships.Where(x => x.Type == RelationshipType.SingleColumn && x.FromTable == table))
            {
                if (notLockedColsDesc.Contains(rel.FromColumn.Description) == false)
                {
                    if (allCols.Contains(rel.FromColumn) == false)
                        allCols.Add(rel.FromColumn);
                }
            }

            //GET THROUND OF THIS OBJECT COLUMNS
            var lockedDesc = CustObjType.FrameworkLocked.EnumDesc();
            foreach (Column c in table.Columns.Where(x =>(x.IsKey || x.Description == lockedDesc)))
            {
                if (allCols.Contains(c) == false)
                    allCols.Add(c);
            }
            return allCols;
        }

        /// <summary>
        /// Narrows GetAllRelatedModelTables to the table named like cubeDim.Table; null when
        /// cubeDim.DimensionObject is null or no table matches.
        /// </summary>
        internal static Table GetExistingCubeDimTable(this Model model, CubeDimensionBase cubeDim)
        {
            var tables = model.GetAllRelatedModelTables(cubeDim.DimensionObject);
            if (tables != null)
                return tables.FirstOrDefault(x => x.Name == cubeDim.Table.Name);
            return null;
        }

        /// <summary>
        /// Looks only at framework date and company dimension tables, recognized by a Description
        /// starting with their type description. It returns the one whose segment 1 is the
        /// dimension object's id and whose name is cubeDim.BI4Name.
        /// </summary>
        internal static Table GetExistingFramworkCubeDimTable(this Model model, CubeDimensionBase cubeDim)
        {
            var dateDesc = CustObjType.FrameworkDimDate.EnumDesc();
            var companyDesc = CustObjType.FrameworkDimCompany.EnumDesc();
            var tables = model.Tables.Where(x => x.Description != null &&
                                                (x.Description.StartsWith(dateDesc) || x.Description.StartsWith(companyDesc)));
            if (tables != null)
                return tables.FirstOrDefault(x => x.Description.Split('|').Length > 1 &&
                                                  x.Description.Split('|')[1] == cubeDim.DimensionObject.GenerateNamedObjectId() &&
                                                  x.Name == cubeDim.BI4Name);
            return null;
        }

        /// <summary>
        /// Removes the cube dimension's table, by name, only when the model has a table of that
        /// name and no relationship in the model ends at it.
        /// </summary>
        internal static void RemoveCubeDimensionObjectLeaveDimension(this Model model, CubeDimensionBase cubeDim)
        {
            if (model.Tables.Any(x => x.Name == cubeDim.Table.Name) && model.IsCubeDimTableReferencedinAnyRelationship(cubeDim) == false)
                model.Tables.Remove(cubeDim.Table.Name);
        }
        /// <summary>
        /// A date dimension gets the same relationship check. Otherwise the model's table of that
        /// name is removed when it and cubeDim.Table carry the same CalcTableSourceTable annotation
        /// value, and relationships are not consulted on that path.
        /// </summary>
        internal static void RemoveCubeDimensionObjectLeaveDimension(this Model model, CubeDimensionFromOtherColumn cubeDim)
        {
            var foundTable = model.Tables.FirstOrDefault(x => x.Name == cubeDim.Table.Name);
            if (cubeDim.IsDateDimension())
            {
                if (foundTable != null && model.IsCubeDimTableReferencedinAnyRelationship(cubeDim) == false)
                    model.Tables.Remove(cubeDim.Table.Name);
            }
            else
            {
                //remove or not Dimension table
                var cubeType = cubeDim.Table.Annotations.FirstOrDefault(x => x.Name == BI4AnnotationType.CalcTableSourceTable.EnumDesc());
                if (cubeType != null && foundTable != null)
                {
                    var foundTableType = foundTable.Annotations.FirstOrDefault(x => x.Name == BI4AnnotationType.CalcTableSourceTable.EnumDesc());
                    if (foundTableType != null && cubeType.Value == foundTableType.Value)
                        model.Tables.Remove(cubeDim.Table.Name);
                }
            }
        }

        /// <summary>
        /// True when any relationship's to-table has the cube dimension's table name; relationships
        /// that only start from that table do not count.
        /// </summary>
        internal static bool IsCubeDimTableReferencedinAnyRelationship(this Model model, CubeDimensionBase cubeDimension)
        {
            foreach (var rel in model.Relationships)
            {
                if (rel.ToTable.Name == cubeDimension.Table.Name)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A fact table matches on a Description exactly equal to the BI4Fact description together
        /// with the table name; a Description with extra '|' segments does not match.
        /// </summary>
        public static Table GetExistingFactTable(this Model model, TabularMeasureGroupObject mgObject)
        {
            var factDesc = CustObjType.BI4Fact.EnumDesc();
            return model.Tables.FirstOrDefault(x => x.Description == factDesc && x.Name == mgObject.Table.Name);
        }

        /// <summary>
        /// Loads an XML resource, deserializes it as ObjectsXml and returns the Script of its last
        /// object, which must be a ScriptObject; returns an empty string when deserialization gives
        /// null.
        /// </summary>
        public static string GetFrameworkDimScriptFromXml(string relativeFilePath, Type type, string moduleNamespace)
        {
            var xmlStr = new BI4ResourceLoader().LoadXmlStringResource(relativeFilePath, type, moduleNamespace);
            var objXml = StringXmlSerializer.DeserializeFromString<ObjectsXml>(xmlStr);
            if (objXml != null)
            {
                var scriptObj = objXml.Objects.Last() as ScriptObject;
                return scriptObj.Script;
            }
            return string.Empty;
        }
    }
}
