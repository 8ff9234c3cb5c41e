/*
 * Builds the SQL script that drops and recreates a dimension's view, either from a fresh template
 * or by regenerating marked sections of an existing script. GenerateScriptFromBI4Template fills
 * the template through the placeholder map set up in GenerateTemplate. GenerateView picks one of
 * four view shapes from the parent dimension's customization type: a deduplicated single field,
 * literal option values, a joined single table, or a UNION ALL of several blocks. The single-table
 * shape wraps its column, join and WHERE parts in marker strings, which
 * InsertWizardContentToPlaceholdedSections later finds and regenerates in place.
 * LoadScriptContentFromModule instead takes a ready-made script from a module or an XML file.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Generator for a dimension's view script. Every generator below reads the dimension through
    /// Parent and casts it to the single-table or multiple-tables core shape it needs.
    /// </summary>
    public class View: DwhScriptBase
    {
        /// <summary>
        /// Parent seen as a dimension object; it is null when Parent is some other type, and the
        /// generators that use it then fail.
        /// </summary>
        private DwhDimensionObjectBase DwhDim => Parent as DwhDimensionObjectBase;
        /// <summary>
        /// Alias of the deduplicating subquery in the from-field view. It must match the ") a" and
        /// "a.rn" text that GenerateTableRelationsFromField writes literally.
        /// </summary>
        private readonly string _fromFieldTempTableAlias = "a";
        /// <summary>
        /// Views default to the "dim" schema unless the caller passes another one.
        /// </summary>
        public View(DwhDimensionObjectBase dim, string schema = "dim") : base(dim, schema)
        {
        }

        /// <summary>
        /// Sets up a fresh script skeleton and maps each placeholder to the method that produces
        /// its text.
        /// </summary>
        internal override void GenerateTemplate()
        {
            base.GenerateTemplate();

            // The script drops any existing view before creating it. The GO separators put CREATE
            // VIEW in its own batch, which SQL Server requires.
            Script = @"EXEC dbo.DropObject '<BI4ProcedureName>', 'V'
GO

CREATE VIEW <BI4ProcedureName> AS
<BI4VIEW>

GO";
            // The keys are regular expressions, so the angle brackets are escaped. The values are
            // method groups, so the view text is produced only when the map is applied, not when
            // it is registered.
            ScriptTemplateParametersMap.Add(@"\<BI4VIEW\>", GenerateView);
            ScriptTemplateParametersMap.Add(@"\<BI4ProcedureName\>", GetProcedureNameQ);
        }

        /// <summary>
        /// Refreshes an existing script in place by regenerating the text between each pair of
        /// markers. Any exception is turned into a false result.
        /// </summary>
        internal override bool InsertWizardContentToPlaceholdedSections()
        {
            try
            {
                string toInsert;

                #region Column placeholded section

                // The returned array is used as start offset, indent depth and length. Each
                // section is searched again after the previous edit, because every Remove and
                // Insert shifts the offsets of the text that follows.
                int[] section = FindPlaceholdedSection(_viewColumnsPlaceholderBegin, _viewColumnsPlaceholderEnd);
                // A missing column section stops the refresh at once. For later required sections,
                // returning false keeps the edits already made to Script.
                if (section == null) return false;
                // The index columns come first and the content columns after them, each block
                // followed by tabs at the section's depth, so the closing marker stays aligned.
                toInsert = Environment.NewLine + GeneratePlaceholdedSectionIndexAttributes(section[1]) + string.Join("", Enumerable.Repeat("\t", section[1]));
                toInsert += "\n" + GeneratePlaceholdedSectionAttributes(section[1]) + string.Join("", Enumerable.Repeat("\t", section[1]));
                Script = Script.Remove(section[0], section[2]);
                Script = Script.Insert(section[0], toInsert);

                #endregion

                // The text between the column end marker and the join begin marker is optional.
                // When present, it is rebuilt as a FROM keyword one tab shallower than the join
                // section. With a depth of 0, Math.Max keeps FROM at no indent instead of a
                // negative count.
                section = FindPlaceholdedSection(_viewColumnsPlaceholderEnd, _viewJoinPlaceholderBegin);
                if (section != null)
                {
                    Script = Script.Remove(section[0], section[2]);
                    Script = Script.Insert(section[0], $"{Environment.NewLine}{string.Join("", Enumerable.Repeat("\t", Math.Max(section[1] - 1, 0)))}FROM{Environment.NewLine}{string.Join("", Enumerable.Repeat("\t", section[1]))}");
                }

                #region Table relations placeholded section

                // The join section is regenerated without markers, because the markers around the
                // found section stay in the script.
                section = FindPlaceholdedSection(_viewJoinPlaceholderBegin, _viewJoinPlaceholderEnd);
                if (section == null) return false;
                toInsert = GenerateTableRelations(section[1]) + "\n" + string.Join("", Enumerable.Repeat("\t", section[1]));
                Script = Script.Remove(section[0], section[2]);
                Script = Script.Insert(section[0], toInsert);

                #endregion

                #region View where placeholded section

                // The WHERE section holds only the AND lines. The "WHERE 1 = 1" that precedes them
                // is left untouched.
                section = FindPlaceholdedSection(_viewWherePlaceholderBegin, _viewWherePlaceholderEnd);             
                if (section == null) return false;
                toInsert = GenerateWhereConditions(section[1]) + "\n" + string.Join("", Enumerable.Repeat("\t", section[1]));
                Script = Script.Remove(section[0], section[2]);
                Script = Script.Insert(section[0], toInsert);

                #endregion
            }
            catch(Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// GenerateTemplate must run before the base fills the template, because it supplies both
        /// the script skeleton and the placeholder map.
        /// </summary>
        internal override void GenerateScriptFromBI4Template()
        {
            GenerateTemplate();
            base.GenerateScriptFromBI4Template();
        }

        /// <summary>
        /// True only for tabular dimensions of the two framework kinds (company or instance). Any
        /// other parent or type gives false.
        /// </summary>
        private bool IsFrameworkDimension()
        {
            // Guards the casts on the following line, so a non-tabular or missing parent returns
            // false instead of throwing.
            if ((Parent as DwhDimensionObjectBase)?.Parent as TabularDimensionObject == null) return false;

            CustObjType type = ((Parent as DwhDimensionObjectBase).Parent as TabularDimensionObject).CustomizationType;
            if (type == CustObjType.FrameworkDimCompany || type == CustObjType.FrameworkDimInstance) return true;
            return false;
        }

        /// <summary>
        /// Loads a ready-made view script in place of generating one, and reports whether a script
        /// was found. Dimensions that match neither branch leave Script as it was, and the result
        /// depends only on whether Script is null.
        /// </summary>
        internal override bool LoadScriptContentFromModule()
        {
            // The exact type check excludes subclasses of DimensionObject; only an overridden
            // standard dimension takes its view from the module.
            if (DwhDim.Parent.GetType() == typeof(DimensionObject) && (DwhDim.Parent as DimensionObject).CustomizationType == CustomizationType.CustomOverridenDimFromTable)
            {
                // The stored script has its angle brackets entity-encoded, so "&lt;" and "&gt;"
                // are turned back into "<" and ">" before the SQL is used.
                Script = ((Parent as DwhDimensionObjectBase).Parent as StdDimensionObject).GetStdViewScriptFromModule();
                // DECODE SQL SCRIPT !!!
                if (Script != null) Script = Script.Replace("&lt;", "<").Replace("&gt;", ">");
            }
            else if ((Parent as DwhDimensionObjectBase)?.Parent is TabularDimensionObject && IsFrameworkDimension())
            {
                // The XML file is named after the procedure name. For example, a procedure name of
                // X loads "X.xml" from the framework dimension's module namespace.
                string script_filename = GetProcedureName() + ".xml";
                string frameworkDimModuleNamespace = GetFrameworkDimModuleNamespace();
                Script = TabularUtils.GetFrameworkDimScriptFromXml(script_filename, GetType(), frameworkDimModuleNamespace);
            }

            if (Script != null) return true;
            return false;
        }

        /// <summary>
        /// Chooses the view shape from the parent's customization type. Parents whose exact type is
        /// DimensionObject use the CustomizationType enum; every other parent is treated as a
        /// TabularDimensionObject. Any unmatched type returns null, and the placeholder then gets
        /// no view text.
        /// </summary>
        private string GenerateView()
        {
            if (DwhDim.Parent.GetType() == typeof(DimensionObject))
            {
                CustomizationType viewType = ((Parent as DwhDimensionObjectBase).Parent as DimensionObject).CustomizationType;
                if (viewType == CustomizationType.CustomDimFromField) return GenerateViewForDimensionFromField();
                // Option-field views are indented one tab on this path and none on the tabular
                // path.
                if (viewType == CustomizationType.CustomDimFromOptionField) return GenerateViewForDimensionFromOptionField(1);
                if (viewType == CustomizationType.CustomDimFromTable) return GenerateViewForDimensionFromTable();
                if (viewType == CustomizationType.CustomDimFromTablesUnion) return GenerateViewForDimesnionsFromTablesUnion();
            }
            else
            {
                CustObjType viewType = (DwhDim.Parent as TabularDimensionObject).CustomizationType;
                if (viewType == CustObjType.BI4DimFromField) return GenerateViewForDimensionFromField();
                if (viewType == CustObjType.BI4DimFromOptionField) return GenerateViewForDimensionFromOptionField();
                if (viewType == CustObjType.BI4DimFromMultipleTables) return GenerateViewForDimesnionsFromTablesUnion();
                if (viewType == CustObjType.BI4DimFromTable) return GenerateViewForDimensionFromTable();
            }
            return null;
        }

        /// <summary>
        /// Selects every view column from the subquery alias. GenerateTableRelationsFromField keeps
        /// one source row per partition, so each field value appears once.
        /// </summary>
        private string GenerateViewForDimensionFromField()
        {
            return @"	SELECT
" + GenerateViewAttributesFromField(2) + @"
	FROM
" + GenerateTableRelationsFromField(2);
        }

        /// <summary>
        /// Builds one literal SELECT per option value, joined by UNION ALL. For values (1,'A') and
        /// (2,'O''x'), it yields "SELECT 1 AS id, 'A' AS name", then UNION ALL, then "SELECT 2 AS
        /// id, 'O''''x' AS name". If there is no option-bearing column, the result is an empty
        /// string.
        /// </summary>
        private string GenerateViewForDimensionFromOptionField(int numberOfTabs = 0)
        {
            DwhDimensionSingleTableCore dwhDim = Parent as DwhDimensionSingleTableCore;
            string query = string.Empty;
            // Only a stage source column whose exact type is SourceColumn and that has option
            // values qualifies. The first such column supplies the values.
            DwhColumnObject c_dim = dwhDim.DwhColumns.FirstOrDefault(x => x.StageColumn != null && x.StageColumn.SourceColumn != null && x.StageColumn.SourceColumn.GetType() == typeof(SourceColumn) && (x.StageColumn.SourceColumn as SourceColumn).OptionFieldValues != null);
            if (c_dim != null)
            {
                List<OptionFieldValue> optionFieldValues = (c_dim.StageColumn.SourceColumn as SourceColumn).OptionFieldValues;
                // The first view column bound to a stage column receives the ID, and the first
                // unbound one receives the name. If either is missing, each value adds only a
                // newline and indentation.
                ViewColumn idCol = dwhDim.ViewBlock.DwhViewColumns.FirstOrDefault(x => x.StageColumn != null);
                ViewColumn nameCol = dwhDim.ViewBlock.DwhViewColumns.FirstOrDefault(x => x.StageColumn == null);

                foreach (OptionFieldValue ofv in optionFieldValues)
                {
                    query += "\n" + string.Join("", Enumerable.Repeat("\t", numberOfTabs));
                    if (idCol != null && nameCol != null)
                    {
                        // Single quotes in a name are doubled to keep the SQL literal valid. A
                        // null name concatenates as an empty string, giving ''.
                        query += "SELECT " + ofv.ID + " AS " + idCol.GenerateColumnNameQ() + ", '" + ofv.Name?.Replace("'", "''") + "' AS " + nameCol.GenerateColumnNameQ();
                        // The separator is added only when this value's ID differs from the final
                        // value's ID, so no UNION ALL trails the last SELECT.
                        if (ofv.ID != optionFieldValues.LastOrDefault().ID)
                        {
                            query += "\n" + string.Join("", Enumerable.Repeat("\t", numberOfTabs));
                            query += "UNION ALL";
                        }
                    }
                }
            }
            return query;
        }

        /// <summary>
        /// The single-table view wraps its columns, joins and WHERE conditions in markers. A later
        /// InsertWizardContentToPlaceholdedSections call can then regenerate those parts inside a
        /// script edited by hand.
        /// </summary>
        private string GenerateViewForDimensionFromTable()
        {
            return @"	SELECT
" + GenerateViewAttributesWithPlaceholders(2) + @"
	FROM
" + GenerateTableRelations(2, true) + Environment.NewLine + GenerateWhereConditionsWithPlaceholders(2);
        }

        /// <summary>
        /// Each view block becomes its own SELECT at one tab. From the second block on, a blank
        /// line, UNION ALL and another blank line come before the block. Every block must return
        /// columns compatible with the first.
        /// </summary>
        private string GenerateViewForDimesnionsFromTablesUnion()
        {
            DwhDimensionMultipleTablesCore dwhDim = Parent as DwhDimensionMultipleTablesCore;
            string query = string.Empty;

            for(int i = 0; i < dwhDim.ViewBlocks.Count; i++)
            { 
                query += Environment.NewLine;
                if (i > 0)
                {
                    query += Environment.NewLine;
                    query += "UNION ALL" + Environment.NewLine + Environment.NewLine;
                }
                query += GenerateViewBlock(dwhDim.ViewBlocks[i], 1);
            }            
            return query;
        }

        /// <summary>
        /// Comma-first column list: the first column gets only indentation, and each later one
        /// starts a new line with ", ". Every name is qualified with the subquery alias.
        /// </summary>
        private string GenerateViewAttributesFromField(int numberOfTabs = 0)
        {
            DwhDimensionSingleTableCore dwhDim = Parent as DwhDimensionSingleTableCore;
            string str = string.Empty;
            for (int i = 0; i < dwhDim.ViewBlock.DwhViewColumns.Count; i++)
            {
                ViewColumn viewCol = dwhDim.ViewBlock.DwhViewColumns[i];
                if (i > 0) str += "\n" + string.Join("", Enumerable.Repeat("\t", numberOfTabs)) + ", ";
                else str += string.Join("", Enumerable.Repeat("\t", numberOfTabs));
                str += _fromFieldTempTableAlias + "." + viewCol.GenerateColumnNameQ();
            }
            return str;
        }

        /// <summary>
        /// Same comma-first layout as the from-field list, but each view column's raw Expression is
        /// emitted. It is used inside the deduplicating subquery.
        /// </summary>
        private string GenerateViewAttributes(int numberOfTabs = 0)
        {
            DwhDimensionSingleTableCore dwhDim = Parent as DwhDimensionSingleTableCore;
            string str = string.Empty;
            for (int i = 0; i < dwhDim.ViewBlock.DwhViewColumns.Count; i++)
            {
                ViewColumn viewCol = dwhDim.ViewBlock.DwhViewColumns[i];
                if (i > 0) str += "\n" + string.Join("", Enumerable.Repeat("\t", numberOfTabs)) + ", ";
                else str += string.Join("", Enumerable.Repeat("\t", numberOfTabs));
                str += viewCol.Expression;
            }
            return str;
        }

        /// <summary>
        /// Emits the begin marker on its own line, the index and content column blocks, then tabs
        /// and the end marker. This is the layout InsertWizardContentToPlaceholdedSections later
        /// locates.
        /// </summary>
        private string GenerateViewAttributesWithPlaceholders(int numberOfTabs = 0)
        {
            DwhDimensionSingleTableCore dwhDim = Parent as DwhDimensionSingleTableCore;
            string str = string.Empty;
            str += "\n" + string.Join("", Enumerable.Repeat("\t", numberOfTabs));
            str += _viewColumnsPlaceholderBegin + "\n";
            str += GeneratePlaceholdedSectionIndexAttributes(numberOfTabs);
            str += Environment.NewLine + GeneratePlaceholdedSectionAttributes(numberOfTabs);
            str += string.Join("", Enumerable.Repeat("\t", numberOfTabs));
            str += _viewColumnsPlaceholderEnd;
            return str;
        }

        /// <summary>
        /// Index columns are the view columns not flagged for the placeholder section. The optional
        /// DISTINCT goes first, because it must come directly after SELECT.
        /// </summary>
        private string GeneratePlaceholdedSectionIndexAttributes(int numberOfTabs = 0)
        {
            DwhDimensionSingleTableCore dwhDim = Parent as DwhDimensionSingleTableCore;
            string str = string.Empty;
            if(dwhDim.IsDistinct) str += string.Join("", Enumerable.Repeat("\t", numberOfTabs)) + "DISTINCT" + Environment.NewLine;
            str += string.Join("", Enumerable.Repeat("\t", numberOfTabs)) + "-- Index Columns" + Environment.NewLine;
            // The first index column has no comma and each later one is prefixed with ", ", so the
            // content columns that follow can all start with a comma.
            List<ViewColumn> indexCols = dwhDim.ViewBlock.DwhViewColumns.Where(x => !x.UseInPlaceholdedSection).ToList();
            for (int i = 0; i < indexCols.Count; i++)
            {
                ViewColumn viewCol = indexCols[i];
                if (i > 0) str += string.Join("", Enumerable.Repeat("\t", numberOfTabs)) + ", ";
                else str += string.Join("", Enumerable.Repeat("\t", numberOfTabs));
                str += viewCol.Expression;
                str += Environment.NewLine;
            }
            return str;
        }

        /// <summary>
        /// Every content column starts with ", ", which relies on at least one index column having
        /// been written before this block.
        /// </summary>
        private string GeneratePlaceholdedSectionAttributes(int numberOfTabs = 0)
        {
            DwhDimensionSingleTableCore dwhDim = Parent as DwhDimensionSingleTableCore;
            string str = string.Join("", Enumerable.Repeat("\t", numberOfTabs)) + "-- Content Columns" + Environment.NewLine;
            foreach (ViewColumn contentCol in dwhDim.ViewBlock.DwhViewColumns.Where(x => x.UseInPlaceholdedSection).ToList())
            {
                str += string.Join("", Enumerable.Repeat("\t", numberOfTabs)) + ", ";
                str += contentCol.Expression;
                str += "\n";
            }

            return str;
        }

        /// <summary>
        /// Builds the FROM source for the from-field view: a subquery over the main stage table
        /// that numbers rows within each partition. The outer "WHERE a.rn = 1" then keeps one row
        /// per partition.
        /// </summary>
        private string GenerateTableRelationsFromField(int numberOfTabs = 0)
        {
            DwhDimensionSingleTableCore dwhDim = Parent as DwhDimensionSingleTableCore;
            string query = string.Empty;
            query +=
                string.Join("", Enumerable.Repeat("\t", numberOfTabs)) + "(" +
                Environment.NewLine + string.Join("", Enumerable.Repeat("\t", numberOfTabs + 1)) + "SELECT" +
                Environment.NewLine + GenerateViewAttributes(numberOfTabs + 2) +
                Environment.NewLine + string.Join("", Enumerable.Repeat("\t", numberOfTabs + 2)) +
                ", ROW_NUMBER() OVER(PARTITION BY ";
            // The first view column with a source column defines the partition. Its ORDER BY use
            // below is unguarded, so such a column must exist.
            ViewColumn partition_index = dwhDim.ViewBlock.DwhViewColumns.FirstOrDefault(x => x.StageColumn != null && x.StageColumn.SourceColumn != null);
            if (partition_index != null) query += partition_index.DefaultExpressionRightSide();
            // When a CompanyID view column exists, it is added to the partition, so the same value
            // in two companies yields two rows.
            ViewColumn partition_cmp = dwhDim.ViewBlock.DwhViewColumns.FirstOrDefault(x => x.ColumnName == "CompanyID");
            if (partition_cmp != null) query += ", " + partition_cmp.GenerateTableAliasQ() + "." + partition_cmp.GenerateColumnNameQ();
            query += " ORDER BY " + partition_index.GenerateTableAliasQ() + "." + partition_index.GenerateSourceColumnNameQ() + ") AS rn" +
                Environment.NewLine + string.Join("", Enumerable.Repeat("\t", numberOfTabs + 1)) + "FROM" +
                Environment.NewLine + string.Join("", Enumerable.Repeat("\t", numberOfTabs + 2)) + dwhDim.Stage.MainTable.FullTableName() + " " + dwhDim.Stage.MainTable.TableAliasQ() +
                Environment.NewLine + string.Join("", Enumerable.Repeat("\t", numberOfTabs)) + ") a" +
                Environment.NewLine + string.Join("", Enumerable.Repeat("\t", numberOfTabs)) + "WHERE a.rn = 1";                
            return query;
        }

        /// <summary>
        /// Writes the main stage table, then one join per relation of every other stage table. Each
        /// join's ON clause chains all applicable conditions with AND, using a counter to skip the
        /// AND before the first one. wrapPlaceholders adds the join markers, for template output
        /// only.
        /// </summary>
        private string GenerateTableRelations(int numberOfTabs = 0, bool wrapPlaceholders = false)
        {
            DwhDimensionSingleTableCore dwhDim = Parent as DwhDimensionSingleTableCore;
            string query = string.Empty;
            if(wrapPlaceholders) query += Environment.NewLine + string.Join("", Enumerable.Repeat("\t", numberOfTabs)) + _viewJoinPlaceholderBegin;
            query += Environment.NewLine + string.Join("", Enumerable.Repeat("\t", numberOfTabs));
            query += dwhDim.Stage.MainTable.FullTableName() + " " + dwhDim.Stage.MainTable.TableAliasQ();
            // Only non-main tables are joined. A table without relations is skipped and so does
            // not appear in the FROM clause.
            foreach (StageTableObject sourceTable in dwhDim.Stage.Tables.Where(x => x != dwhDim.Stage.MainTable))
            {
                if (sourceTable.TableRelations == null) continue;
                foreach (StageTableRelation<ISqlTable, StageColumnObject> tableRelation in sourceTable.TableRelations)
                {
                    // The join keyword comes from the JoinType's enum description.
                    query += "\n" + string.Join("", Enumerable.Repeat("\t", numberOfTabs)) + $"{EnumHelper.GetEnumDescription(tableRelation.JoinType)} ";
                    query += sourceTable.FullTableName() + " " + sourceTable.TableAliasQ();
                    // Cross joins take no ON clause, so the conditions for this relation are
                    // skipped.
                    if (tableRelation.JoinType == JoinType.Cross) continue;
                    query += " ON ";
                    int relationFieldsCount = 0;
                    if (tableRelation.RelatedFieldRelationships != null)
                    {
                        foreach (var relatedField in tableRelation.RelatedFieldRelationships)
                        {
                            if (relationFieldsCount > 0) query += " AND ";
                            // Field-to-field condition: a column of this table equals a column of
                            // the related table.
                            query += sourceTable.TableAliasQ() + "." + relatedField.Column.StageNameQ() + " = " + tableRelation.RelatedTable.TableAliasQ() + "." + relatedField.RelationColumn.StageNameQ();
                            relationFieldsCount++;
                        }
                    }
                    if (tableRelation.FixedFieldRelationships != null)
                    {
                        foreach (var fixedField in tableRelation.FixedFieldRelationships)
                        {
                            if (relationFieldsCount > 0) query += " AND ";
                            // Fixed value on this table's side. RelationColumnName is inserted as
                            // raw SQL text, so any quoting must already be part of it.
                            query += sourceTable.TableAliasQ() + "." + fixedField.Column.StageNameQ() + " = " + fixedField.RelationColumnName;
                            relationFieldsCount++;
                        }
                    }
                    if (tableRelation.RelatedFixedFieldRelationships != null)
                    {
                        foreach (var relatedFixedField in tableRelation.RelatedFixedFieldRelationships)
                        {
                            if (relationFieldsCount > 0) query += " AND ";
                            // Mirror of the fixed case: the raw ColumnName text is compared with a
                            // column of the related table.
                            query += relatedFixedField.ColumnName + " = " + tableRelation.RelatedTable.TableAliasQ() + "." + relatedFixedField.RelationColumn.StageNameQ();
                            relationFieldsCount++;
                        }
                    }
                    if (tableRelation.FixedStringFieldRelationships != null)
                    {
                        foreach (var fixedField in tableRelation.FixedStringFieldRelationships)
                        {
                            if (relationFieldsCount > 0) query += " AND ";
                            query += sourceTable.TableAliasQ() + "." + fixedField.Column.StageNameQ() + " = " + fixedField.RelationColumnName;
                            relationFieldsCount++;
                        }
                    }
                    if (tableRelation.RelatedStringFieldRelationships != null)
                    {
                        foreach (var relatedFixedField in tableRelation.RelatedStringFieldRelationships)
                        {
                            if (relationFieldsCount > 0) query += " AND ";
                            query += relatedFixedField.ColumnName + " = " + tableRelation.RelatedTable.TableAliasQ() + "." + relatedFixedField.RelationColumn.StageNameQ();
                            relationFieldsCount++;
                        }
                    }
                    // The DataSourceID match is added only when both tables actually have that
                    // column. Otherwise the flag is silently ignored.
                    if (tableRelation.UseDataSource)
                    {
                        StageColumnObject dataSourceIdCol = sourceTable.GetColumnByName("DataSourceID", false);
                        StageColumnObject relatedTableDataSourceIdCol = tableRelation.RelatedTable.GetColumnByName("DataSourceID", false);
                        if (dataSourceIdCol != null && relatedTableDataSourceIdCol != null)
                        {
                            if (relationFieldsCount > 0) query += " AND ";
                            query += AddDataSourceIdCondition(sourceTable.TableAliasQ(), tableRelation.RelatedTable.TableAliasQ());
                            relationFieldsCount++;
                        }
                    }
                    // The same both-sides check applies to CompanyID before the company match is
                    // added.
                    if (tableRelation.UseCompany)
                    {
                        StageColumnObject cmpCol = sourceTable.GetColumnByName("CompanyID", false);
                        StageColumnObject relatedTableCmpCol = tableRelation.RelatedTable.GetColumnByName("CompanyID", false);
                        if(cmpCol != null && relatedTableCmpCol != null)
                        {
                            if (relationFieldsCount > 0) query += " AND ";
                            query += AddCompanyIdCondition(sourceTable.TableAliasQ(), tableRelation.RelatedTable.TableAliasQ());
                            relationFieldsCount++;
                        }
                    }
                }
            }
            if(wrapPlaceholders) query += Environment.NewLine + string.Join("", Enumerable.Repeat("\t", numberOfTabs)) + _viewJoinPlaceholderEnd;
            return query;
        }

        /// <summary>
        /// The WHERE keyword sits one tab shallower than its conditions; Math.Abs makes a depth of
        /// 0 give one tab. "1 = 1" lets every generated condition start with AND, even when there
        /// are none.
        /// </summary>
        private string GenerateWhereConditionsWithPlaceholders(int numberOfTabs = 0)
        {
            string query = string.Join("", Enumerable.Repeat("\t", Math.Abs(numberOfTabs - 1))) + "WHERE\n";
            query += string.Join("", Enumerable.Repeat("\t", numberOfTabs)) + "1 = 1";
            query += "\n" + string.Join("", Enumerable.Repeat("\t", numberOfTabs)) + _viewWherePlaceholderBegin;
            query += GenerateWhereConditions(numberOfTabs);
            query += "\n" + string.Join("", Enumerable.Repeat("\t", numberOfTabs)) + _viewWherePlaceholderEnd;
            return query;
        }

        /// <summary>
        /// Each condition goes on a new line prefixed with AND. It returns an empty string when the
        /// parent is not a single-table dimension or has no conditions.
        /// </summary>
        private string GenerateWhereConditions(int numberOfTabs = 0)
        {
            DwhDimensionSingleTableCore dwhDim = Parent as DwhDimensionSingleTableCore;
            string query = string.Empty;
            if (dwhDim != null && 
                dwhDim.WhereConditions != null && 
                dwhDim.WhereConditions.Count > 0)
            {
                foreach (DwhWhereConditionObject condition in dwhDim.WhereConditions)
                {
                    query += Environment.NewLine + string.Join("", Enumerable.Repeat("\t", numberOfTabs)) + "AND ";
                    query += condition.Expression;
                }
            }
            return query;
        }

        /// <summary>
        /// Renders one union member: SELECT and FROM one tab shallower than the comma-first column
        /// list, followed by this block's own joins.
        /// </summary>
        private string GenerateViewBlock(DwhViewBlockObject viewBlock, int numberOfTabs = 0)
        {
            string query = string.Join("", Enumerable.Repeat("\t", Math.Max(numberOfTabs - 1, 0))) + "SELECT" + Environment.NewLine;
            for(int i = 0; i < viewBlock.DwhViewColumns.Count; i++)
            {
                ViewColumn viewCol = viewBlock.DwhViewColumns[i];
                if (i > 0) query += "\n" + string.Join("", Enumerable.Repeat("\t", numberOfTabs)) + ", ";
                else query += string.Join("", Enumerable.Repeat("\t", numberOfTabs));
                query += viewCol.Expression;
            }
            query += Environment.NewLine + string.Join("", Enumerable.Repeat("\t", Math.Max(numberOfTabs - 1, 0))) + "FROM" + Environment.NewLine;
            query += GenerateTableRelations(viewBlock, numberOfTabs);
            return query;
        }

        /// <summary>
        /// Block-level twin of the single-table join builder, reading the block's own stage. It
        /// never writes markers and begins with indentation rather than a newline, because
        /// GenerateViewBlock has already ended the FROM line.
        /// </summary>
        private string GenerateTableRelations(DwhViewBlockObject viewBlock, int numberOfTabs = 0)
        {
            string query = string.Empty;
            query += string.Join("", Enumerable.Repeat("\t", numberOfTabs));
            query += viewBlock.Stage.MainTable.FullTableName() + " " + viewBlock.Stage.MainTable.TableAliasQ();
            foreach (StageTableObject sourceTable in viewBlock.Stage.Tables.Where(x => x != viewBlock.Stage.MainTable))
            {
                if (sourceTable.TableRelations == null) continue;
                foreach (StageTableRelation<ISqlTable, StageColumnObject> tableRelation in sourceTable.TableRelations)
                {
                    query += "\n" + string.Join("", Enumerable.Repeat("\t", numberOfTabs)) + $"{EnumHelper.GetEnumDescription(tableRelation.JoinType)} ";
                    query += sourceTable.FullTableName() + " " + sourceTable.TableAliasQ();
                    // As in the single-table version, a cross join has no ON clause.
                    if (tableRelation.JoinType == JoinType.Cross) continue;
                    query += " ON ";
                    int relationFieldsCount = 0;
                    if (tableRelation.RelatedFieldRelationships != null)
                    {
                        foreach (var relatedField in tableRelation.RelatedFieldRelationships)
                        {
                            if (relationFieldsCount > 0) query += " AND ";
                            query += sourceTable.TableAliasQ() + "." + relatedField.Column.StageNameQ() + " = " + tableRelation.RelatedTable.TableAliasQ() + "." + relatedField.RelationColumn.StageNameQ();
                            relationFieldsCount++;
                        }
                    }
                    if (tableRelation.FixedFieldRelationships != null)
                    {
                        foreach (var fixedField in tableRelation.FixedFieldRelationships)
                        {
                            if (relationFieldsCount > 0) query += " AND ";
                            query += sourceTable.TableAliasQ() + "." + fixedField.Column.StageNameQ() + " = " + fixedField.RelationColumnName;
                            relationFieldsCount++;
                        }
                    }
                    if (tableRelation.RelatedFixedFieldRelationships != null)
                    {
                        foreach (var relatedFixedField in tableRelation.RelatedFixedFieldRelationships)
                        {
                            if (relationFieldsCount > 0) query += " AND ";
                            query += relatedFixedField.ColumnName + " = " + tableRelation.RelatedTable.TableAliasQ() + "." + relatedFixedField.RelationColumn.StageNameQ();
                            relationFieldsCount++;
                        }
                    }
                    if (tableRelation.FixedStringFieldRelationships != null)
                    {
                        foreach (var fixedField in tableRelation.FixedStringFieldRelationships)
                        {
                            if (relationFieldsCount > 0) query += " AND ";
                            query += sourceTable.TableAliasQ() + "." + fixedField.Column.StageNameQ() + " = " + fixedField.RelationColumnName;
                            relationFieldsCount++;
                        }
                    }
                    if (tableRelation.RelatedStringFieldRelationships != null)
                    {
                        foreach (var relatedFixedField in tableRelation.RelatedStringFieldRelationships)
                        {
                            if (relationFieldsCount > 0) query += " AND ";
                            query += relatedFixedField.ColumnName + " = " + tableRelation.RelatedTable.TableAliasQ() + "." + relatedFixedField.RelationColumn.StageNameQ();
                            relationFieldsCount++;
                        }
                    }
                    // DataSourceID and CompanyID conditions are added only when both the joined
                    // table and the related table have the column.
                    if (tableRelation.UseDataSource)
                    {
                        StageColumnObject dataSourceIdCol = sourceTable.GetColumnByName("DataSourceID", false);
                        StageColumnObject relatedTableDataSourceIdCol = tableRelation.RelatedTable.GetColumnByName("DataSourceID", false);
                        if (dataSourceIdCol != null && relatedTableDataSourceIdCol != null)
                        {
                            if (relationFieldsCount > 0) query += " AND ";
                            query += AddDataSourceIdCondition(sourceTable.TableAliasQ(), tableRelation.RelatedTable.TableAliasQ());
                            relationFieldsCount++;
                        }
                    }
                    if (tableRelation.UseCompany)
                    {
                        StageColumnObject cmpCol = sourceTable.GetColumnByName("CompanyID", false);
                        StageColumnObject relatedTableCmpCol = tableRelation.RelatedTable.GetColumnByName("CompanyID", false);
                        if (cmpCol != null && relatedTableCmpCol != null)
                        {
                            if (relationFieldsCount > 0) query += " AND ";
                            query += AddCompanyIdCondition(sourceTable.TableAliasQ(), tableRelation.RelatedTable.TableAliasQ());
                            relationFieldsCount++;
                        }
                    }
                }
            }
            return query;
        }
    }
}
