/*
 * Works out how a fact table joins to dimension help tables so that global dimensions can be
 * attached to a measure group. Rebuild clears all results, then GetJoinColumns inspects the fact
 * table's columns to pick a lower help table (ledger entry, posted document or document
 * dimensions) and an upper one (dimension set entries). If either is found, the overridable
 * AddGlobalDimsViewColumnsToFact and BuildGlobalCubeDimensions hooks run. Overrides can call
 * AddFactDimRelations for each global dimension, which records join relations and returns the
 * expressions to coalesce, and AddDwhAndInsertSelectColumnToFactGlobalDimColumns, which adds the
 * matching warehouse and select columns. The result lists are created once in the constructor and
 * are cleared, never replaced, by Reset.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AnalysisServices;
using RenveRex.Model.Enums;
using RenveRex.Utility;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public class MeasureGroupGlobalCubeDimensionsCore
    {
        #region properties
        /// <summary>
        /// Set only by GetJoinColumns and put back to None by Reset; None means no lower help table
        /// was matched.
        /// </summary>
        GlobalCubeDimsType _lowerNavType = GlobalCubeDimsType.None;

        /// <summary>
        /// The base returns null, so GetJoinColumns finds nothing unless a derived class supplies
        /// the fact table.
        /// </summary>
        public virtual StageTableObject TableToJoin => null;  // implement it in child class
        protected virtual List<InstanceGlobalDim> SelectedGlobalDims => null; // implement it in child class

        public List<ICubeDimGlobal> GlobalCubeDimensions { get; private set; }
        public List<StageTableObject> ViewHelpTables { get; private set; }

        public GlobalCubeDimsType LowerNavType => _lowerNavType;
        public List<StageColumnObject> FactColumnsForJoiningLower { get; private set; }
        public List<GlobalDimRelation> FactDimensionRelationsLower { get; private set; }
        public SourceFrameworkTable HelpTableSourceLower { get; set; }

        /// <summary>
        /// True once GetJoinColumns has found both a DimensionSetID column and the
        /// DimensionSetEntry help table.
        /// </summary>
        bool _upperNavType = false;
        public bool UpperNavType => _upperNavType;
        public List<StageColumnObject> FactColumnsForJoiningUpper { get; private set; }
        public List<GlobalDimRelation> FactDimensionRelationsUpper { get; private set; }
        public SourceFrameworkTable HelpTableSourceUpper { get; set; }

        public List<DwhColumnObject> DwhColumns { get; private set; }
        public List<ViewColumn> InsertSelectColumns { get; private set; }

        protected IMeasureGroupObject Parent { get; set; }
        #endregion

        public MeasureGroupGlobalCubeDimensionsCore(IMeasureGroupObject parent)
        {
            GlobalCubeDimensions = new List<ICubeDimGlobal>();
            ViewHelpTables = new List<StageTableObject>();
            FactColumnsForJoiningLower = new List<StageColumnObject>();
            FactColumnsForJoiningUpper = new List<StageColumnObject>();
            FactDimensionRelationsUpper = new List<GlobalDimRelation>();
            FactDimensionRelationsLower = new List<GlobalDimRelation>();
            DwhColumns = new List<DwhColumnObject>();
            InsertSelectColumns = new List<ViewColumn>();

            Parent = parent;
        }

        /// <summary>
        /// Rebuilds all results for global dimensions connected with this fact table
        /// </summary>
        internal void Rebuild(List<string> globalDimensionsFromCustom = null)
        {
            // Resetting first keeps a repeated Rebuild from appending to the previous run's
            // columns, relations and cube dimensions.
            Reset();

            // Because the base SelectedGlobalDims returns null, Rebuild on the base class only
            // clears state.
            if (SelectedGlobalDims != null && SelectedGlobalDims.Any())
            {
                GetJoinColumns();
                
                if (LowerNavType != GlobalCubeDimsType.None || UpperNavType == true) // 上下倉表其中一個存在，就是有global dim
                {
                    AddGlobalDimsViewColumnsToFact();
                    BuildGlobalCubeDimensions(globalDimensionsFromCustom);
                }
            }
        }

        /// <summary>
        /// Lists are cleared in place, so references handed out earlier also see the empty state.
        /// </summary>
        protected void Reset()
        {
            _lowerNavType = GlobalCubeDimsType.None;
            _upperNavType = false;
            FactColumnsForJoiningLower.Clear();
            FactColumnsForJoiningUpper.Clear();
            FactDimensionRelationsLower.Clear();
            FactDimensionRelationsUpper.Clear();
            HelpTableSourceLower = null;
            HelpTableSourceUpper = null;
            ViewHelpTables.Clear();
            DwhColumns.Clear();
            InsertSelectColumns.Clear();
            GlobalCubeDimensions.Clear();
        }

        protected virtual void BuildGlobalCubeDimensions(List<string> globalDimensionsFromCustom = null)
        {
            // override in each Custom/Core Measure Group
        }

        protected void GetJoinColumns()
        {
            // Both nav types keep their reset values when there is no usable fact table.
            if (TableToJoin == null || TableToJoin.SourceTable == null)
            {
                return;
            }

            StageColumnObject columnToJoin;
            // Columns are matched on their LettersOnly form. An entry-number column takes
            // priority, and when one is found the document branch below is skipped.
            columnToJoin = TableToJoin.Columns.FirstOrDefault(x => x.Name.LettersOnly(false, true) == "EntryNo");
            if (columnToJoin != null)
            {
                // If this help table is absent, HelpTableSourceLower stays null and no lower join
                // is set up.
                HelpTableSourceLower = Parent.CustomizationDataSource.FrameworkTables.FirstOrDefault(x => x.SourceType == SourceType.Framework_Help && x.Name == "LedgerEntryDimension");
                if (HelpTableSourceLower != null)
                {
                    FactColumnsForJoiningLower.Add(columnToJoin);
                    _lowerNavType = GlobalCubeDimsType.LedgerEntry;
                }
            }
            else
            {
                // The document path needs a DocumentNo or No column. For example, a table with
                // DocumentNo, LineNo and DocumentType columns ends with lower type Document, help
                // table DocumentDimension, and join columns LineNo, DocumentType and DocumentNo in
                // that order.
                var tmpCol = TableToJoin.Columns.FirstOrDefault(x => x.Name.LettersOnly(false, true) == "DocumentNo" || x.Name.LettersOnly(false, true) == "No");
                if (tmpCol != null)
                {
                    columnToJoin = TableToJoin.Columns.FirstOrDefault(x => x.Name.LettersOnly(false, true) == "LineNo");
                    if (columnToJoin != null)
                    {
                        // This assignment also sets HelpTableSourceLower back to null when
                        // PostedDocumentDimension is missing.
                        HelpTableSourceLower = Parent.CustomizationDataSource.FrameworkTables.FirstOrDefault(x => x.SourceType == SourceType.Framework_Help && x.Name == "PostedDocumentDimension");
                        if (HelpTableSourceLower != null)
                        {
                            FactColumnsForJoiningLower.Add(columnToJoin);
                            _lowerNavType = GlobalCubeDimsType.PostedDoc;
                        }
                    }

                    // Checked after LineNo, so a matching DocumentDimension table overrides the
                    // PostedDoc choice; the LineNo column that was already added stays in the join
                    // list.
                    columnToJoin = TableToJoin.Columns.FirstOrDefault(x => x.Name.LettersOnly(false, true) == "DocumentType");
                    if (columnToJoin != null)
                    {
                        var documentHelpTable = Parent.CustomizationDataSource.FrameworkTables.FirstOrDefault(x => x.SourceType == SourceType.Framework_Help && x.Name == "DocumentDimension");
                        if (documentHelpTable != null)
                        {
                            HelpTableSourceLower = documentHelpTable;
                            FactColumnsForJoiningLower.Add(columnToJoin);
                            _lowerNavType = GlobalCubeDimsType.Document;
                        }
                    }

                    // The document-number column is added last, and only when one of the two
                    // document help tables matched.
                    if (_lowerNavType == GlobalCubeDimsType.PostedDoc || LowerNavType == GlobalCubeDimsType.Document)
                        FactColumnsForJoiningLower.Add(tmpCol);
                }
            }


            // The upper join does not depend on the lower one, so a table can have both.
            columnToJoin = TableToJoin.Columns.FirstOrDefault(x => x.Name.LettersOnly(false, true) == "DimensionSetID");
            if (columnToJoin != null)
            {
                HelpTableSourceUpper = Parent.CustomizationDataSource.FrameworkTables.FirstOrDefault(x => x.SourceType == SourceType.Framework_Help && x.Name == "DimensionSetEntry");
                if (HelpTableSourceUpper != null)
                {
                    _upperNavType = true;
                    FactColumnsForJoiningUpper.Add(columnToJoin);
                }
            }

        }

        protected virtual void AddGlobalDimsViewColumnsToFact()
        {
            // override in each Custom/Core Measure Group
        }

        protected void AddDwhAndInsertSelectColumnToFactGlobalDimColumns(string colName, FactObjectCore factObject, string[] coalesceColExp)
        {
            var dwhColumnItem = new DwhColumnObject(colName, "int", false, true);
            // The warehouse column is added only when its name appears in neither the
            // global-dimension list nor the regular column list, but the select column below is
            // appended on every call.
            if (!factObject.DwhGlobalDimColumns.Any(x => x.ColumnName == colName) && !factObject.DwhColumns.Any(x => x.ColumnName == colName))
                factObject.DwhGlobalDimColumns.Add(dwhColumnItem);
            // add select column for views
            factObject.DwhGlobalDimInsertSelectColumns.Add(new ViewColumn(colName, coalesceColExp));
        }

        protected string[] AddFactDimRelations(double globalDimNo, ICubeDimGlobal globalCubeDimObject)
        {
            // Slot 0 holds the upper expression and slot 1 the lower one; a slot stays null when
            // that join is absent. For example, globalDimNo 2 with both joins and
            // LedgerEntryDimension as the lower table gives DimensionSetEntry2.DimensionValueID
            // and LedgerEntryDimension2.DimensionValueID.
            string[] coalesceColExp = new string[2] { null, null };

            if (UpperNavType)
            {
                // Numbering the alias by global dimension lets the same help table be joined once
                // for each dimension.
                var dimTableAlias = "DimensionSetEntry" + globalDimNo;
                coalesceColExp[0] = dimTableAlias + ".DimensionValueID";
                var factDimRelation = GenerateFactDimRelationUpper("DimensionSetEntry", globalDimNo, dimTableAlias, FactColumnsForJoiningUpper);
                FactDimensionRelationsUpper.Add(factDimRelation);
            }

            if (LowerNavType != GlobalCubeDimsType.None)
            {
                if (HelpTableSourceLower != null)
                {
                    var dimTableAlias = HelpTableSourceLower.Name + globalDimNo.ToString();
                    coalesceColExp[1] = dimTableAlias + ".DimensionValueID";
                    var factDimRelation = GenerateFactDimRelationLower(HelpTableSourceLower.Name, globalDimNo, dimTableAlias, TableToJoin, FactColumnsForJoiningLower);
                    FactDimensionRelationsLower.Add(factDimRelation);
                }
            }

            return coalesceColExp;
        }

        protected internal GlobalDimRelation GenerateFactDimRelationUpper(string tableName, double dimNo, string dimTableAlias, List<StageColumnObject> columnsToJoin)
        {
            var globalDimRelation = new GlobalDimRelation(tableName, dimNo);
            foreach (var col in columnsToJoin)
            {
                // Only DimensionSetID columns become join conditions; any other column in the list
                // is ignored.
                if (col.Name.LettersOnly(false, true) == "DimensionSetID")
                    globalDimRelation.AddCondition(new StageColumnItem(col), dimTableAlias + ".[DimensionSetID]");
            }
            var columnToRetrieveData = new DwhColumnObject("DimensionID", false);
            // The dimension number is added as a condition on the help table's DimensionID column,
            // which selects the rows for this one global dimension.
            globalDimRelation.AddCondition(dimNo, columnToRetrieveData);
            return globalDimRelation;
        }

        protected internal GlobalDimRelation GenerateFactDimRelationLower(string tableName, double dimNo, string dimTableAlias, StageTableObject stageTable, List<StageColumnObject> columnsToJoin)
        {
            var globalDimRelation = new GlobalDimRelation(tableName, dimNo);
            // Each join column maps, by its LettersOnly form, to the help-table column with the
            // same meaning. DocumentNo and No both map to [DocumentNo], and columns that match
            // nothing add no condition.
            foreach (var col in columnsToJoin)
            {
                if (col.Name.LettersOnly(false, true) == "EntryNo")
                    globalDimRelation.AddCondition(new StageColumnItem(col), dimTableAlias + ".[EntryNo]");
                else if (col.Name.LettersOnly(false, true) == "DocumentNo" || col.Name.LettersOnly(false, true) == "No")
                    globalDimRelation.AddCondition(new StageColumnItem(col), dimTableAlias + ".[DocumentNo]");
                else if (col.Name.LettersOnly(false, true) == "LineNo")
                    globalDimRelation.AddCondition(new StageColumnItem(col), dimTableAlias + ".[LineNo]");
                else if (col.Name.LettersOnly(false, true) == "DocumentType")
                    globalDimRelation.AddCondition(new StageColumnItem(col), dimTableAlias + ".[DocumentType]");
            }
            var columnWithTableID = new DwhColumnObject("TableID", false);
            // Also limits the help table rows to the fact table's ID through a TableID condition.
            globalDimRelation.AddCondition(stageTable.ID.ToString(), columnWithTableID);
            var columnToRetrieveData = new DwhColumnObject("DimensionID", false);
            globalDimRelation.AddCondition(dimNo, columnToRetrieveData);
            return globalDimRelation;
        }

        protected void AddGlobalCubeDim(ICubeDimGlobal globalCubeDim)
        {
            GlobalCubeDimensions.Add(globalCubeDim);
        }

        internal void RemoveAnalyticalCubeDimensions()
        {
            // Only deselects each cube dimension; the list itself keeps them.
            foreach (var globalCubeDim in GlobalCubeDimensions)
                globalCubeDim.Deselect();
        }

        internal bool ContainsGlobalCubeDim(string name)
        {
            // Uses an exact, case-sensitive match against each dimension's analytical name.
            if (GlobalCubeDimensions.Select(x => x.GetAnalyticalName()).Contains(name))
                return true;
            return false;
        }

        internal ICubeDimGlobal GetCubeDimGlobalDimByParentDimensionId(string dimensionId)
        {
            // Returns null when no global cube dimension has that id; if several do, the first one
            // is returned.
            return GlobalCubeDimensions.FirstOrDefault(x => x.GetAnalyticalDimensionId() == dimensionId);
        }

        public string GetHelpTableName(double version)
        {
            // Below version 7 the lower help table is preferred when present; otherwise the upper
            // one is used. For example, version 6 with both tables gives the lower table's name,
            // version 7 gives the upper table's name, and with neither table the result is null.
            if (version < 7 && HelpTableSourceLower != null)
            {
                return HelpTableSourceLower.FullTableName;
            }

            if (HelpTableSourceUpper != null)
            {
                return HelpTableSourceUpper.FullTableName;
            }

            return null;
        }
    }
}
