/*
 * Picks an incremental-load date column for a merged table. It uses the first entry in the table's
 * DateColumnCandidates that exists in the source table structure and whose merged column is both
 * selected and referenced by the given data source. The chosen setting is written back to the
 * table, and a clustered index on that column may be added. Returns whether a column was chosen.
 */
using RenveRex.Model;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System;
using System.Linq;

namespace RenveRex.Service
{
    public class ServiceHelper
    {
        internal static bool SyncIncremental(Model.Modules.TablesColumns.TableStructure axTable, MergedTable mTable, string dsID)
        {
            // The change is built on a clone, so mTable.Incremental stays untouched unless a
            // candidate qualifies.
            Incremental newIncremental = (Incremental)mTable.Incremental.Clone();

            var incSet = false;

            var incrementalCandidates = mTable.Incremental.DateColumnCandidates;
           
            foreach (var colCand in incrementalCandidates)
            {
                // Source names are compared after ToUpperTrim but candidates as stored, so a
                // candidate matches only if it is already upper-case and trimmed.
                var col = axTable.Columns.FirstOrDefault(x => x.ColumnNameSql.ToUpperTrim() == colCand);

                if (col == null)
                    continue;

                bool colExists = mTable.MergedColumns.Any(x => x.ColumnNameSQL.ToUpperTrim() == col.ColumnNameSql.ToUpperTrim() && x.IsSelected == true);
                bool dsColSelected = mTable.MergedColumns.Any(x => x.ColumnNameSQL.ToUpperTrim() == col.ColumnNameSql.ToUpperTrim()
                 && x.DataSourceReferences.Any(dsref => dsref.DataSourceID == dsID.ToString()));

                if (colExists && dsColSelected)
                {

                    incSet = true;
                    newIncremental.DateColumn = colCand;

                    // Candidates containing "CREATED" double IncrementalDays: "7" becomes "14",
                    // and a non-numeric value becomes "0".
                    if (colCand.Contains("CREATED"))
                    {
                        int val = 0;

                        int.TryParse(newIncremental.IncrementalDays, out val);

                        newIncremental.IncrementalDays = (val * 2).ToString();
                    }

                    mTable.Incremental = newIncremental;

                    // Example: stage table SALES with column MODIFIEDDATE gives index
                    // IX_SALES_MODIFIEDDATE_clustered on [MODIFIEDDATE].
                    TableIndex tableIndex = new TableIndex { IndexName = "IX_" + mTable.TableNameStage + "_" + newIncremental.DateColumn + "_clustered" };

                    tableIndex.ClusteredIndex = true;
                    tableIndex.IndexColumn = "[" + newIncremental.DateColumn + "]";

                    // Added only when CreateClusteredIndexOnDatetimeColumn is "TRUE" and the stage
                    // has no clustered index yet; otherwise the built index is discarded.
                    if (newIncremental.CreateClusteredIndexOnDatetimeColumn.ToUpperTrim() == "TRUE" && !mTable.StageIndex.Any(i => i.ClusteredIndex))
                    {
                        mTable.StageIndex.Add(tableIndex);
                    }

                    // The first qualifying candidate wins; later candidates are never checked.
                    break;

                }

            }

            // False when no candidate qualified, and the table's settings are then left as they
            // were.
            return incSet;

        }
    }
}
