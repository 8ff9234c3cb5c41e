/*
 * Builds a T-SQL script that drops and recreates a stored procedure, which in turn drops and
 * creates a dimension table, adds its key and index, and calls setup.InitializeDimension.
 * GenerateTemplate sets a template with angle-bracket tokens and maps each token pattern to the
 * generator that fills it, and GenerateScriptFromBI4Template runs it before the base expansion.
 * GenerateCreateTable picks a table body from the customization type of the dimension's parent.
 * Table-based bodies wrap columns and index statements in marker comments, so
 * InsertWizardContentToPlaceholdedSections can later rewrite just those sections inside an
 * existing script. LoadScriptContentFromModule can instead load a ready script for overridden
 * standard dimensions or framework dimensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Model.CustomizationModuleRepository.Tabular;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class CreateTable : DwhScriptBase
    {
        #region Private
        /// <summary>
        /// This is null when Parent is not a DwhDimensionObjectBase; GenerateCreateTable and
        /// LoadScriptContentFromModule dereference it without a check.
        /// </summary>
        private DwhDimensionObjectBase DwhDim { get { return Parent as DwhDimensionObjectBase; } }
        /// <summary>
        /// The begin and end marker texts must match the text in an existing script exactly, or
        /// FindPlaceholdedSection will not locate the index section.
        /// </summary>
        internal readonly string _indexPlaceholderBegin = "/*RENVEREX Automatically generated code on CREATETABLE - INDEX - BEGIN*/";
        internal readonly string _indexPlaceholderEnd = "/*RENVEREX Automatically generated code on CREATETABLE - INDEX - END*/";
        #endregion

        #region Methods
        public CreateTable(DwhDimensionObjectBase dim, string schema = "dim") : base(dim, schema) { }

        /// <summary>
        /// The map keys are regex patterns with escaped angle brackets, each paired with the
        /// delegate that produces the replacement text.
        /// </summary>
        internal override void GenerateTemplate()
        {
            base.GenerateTemplate();
            // The generated procedure drops its own table before CREATE TABLE, so running the
            // script again rebuilds the table from scratch.
            Script = "EXEC dbo.DropObject '<BI4ProcedureName>', 'P'\n" +
                   "GO\n" +
                   "CREATE PROCEDURE <BI4ProcedureName> AS\n" +
                   "EXEC dbo.DropObject '<BI4TableFullName>', 'T'\n" +
                   "\tCREATE TABLE <BI4TableFullName>\n" +
                   "<BI4CreateTable>" + "\n" + "\n" +
                   "\tGO\n" +
                   "\n" +
                   "EXEC <BI4ProcedureName>\n"+
                   "GO";

            ScriptTemplateParametersMap.Add(@"\<BI4ProcedureName\>", GetProcedureNameQ);
            ScriptTemplateParametersMap.Add(@"\<BI4TableFullName\>", GetTableFullNameQ);
            ScriptTemplateParametersMap.Add(@"\<BI4CreateTable\>", GenerateCreateTable);
        }

        /// <summary>
        /// Returns false when the column markers are missing or any step throws. In the array, [0]
        /// is used as the start position, [1] as the tab depth and [2] as the length that is
        /// removed.
        /// </summary>
        internal override bool InsertWizardContentToPlaceholdedSections()
        {
            try
            {

                int[] indexes = FindPlaceholdedSection(_columnsPlaceholderBegin, _columnsPlaceHolderEnd);
                if (indexes == null)
                    return false;
                // The trailing tabs re-indent the end marker to the depth it had, because the
                // removed span ends just before it.
                string newContent = Environment.NewLine + GeneratePlaceholdedIndexColumns(indexes[1]) + string.Concat(Enumerable.Repeat("\t", indexes[1]).ToArray());
                newContent += Environment.NewLine + GeneratePlaceholdedSectionColumns(indexes[1]) + string.Concat(Enumerable.Repeat("\t", indexes[1]).ToArray());
                Script = Script.Remove(indexes[0], indexes[2]); Script = Script.Insert(indexes[0], newContent);
                // Only single-table dimensions get index markers, so other dimensions keep their
                // index and constraint text as written.
                if (Parent is DwhDimensionSingleTableCore)
                {
                    // This examines the text between the column end marker and the index begin
                    // marker. Any ALTER TABLE found there is cut out through the end of that span
                    // and replaced with a newline and tab, since the index section regenerated
                    // below produces its own constraint.
                    indexes = FindPlaceholdedSection(this._columnsPlaceHolderEnd, _indexPlaceholderBegin);
                    if (indexes != null)
                    {
                        var iscontent = this.Script.Substring(indexes[0], indexes[2]);
                        if (iscontent.Contains("ALTER TABLE"))
                        {
                            var indexPos = iscontent.IndexOf("ALTER TABLE");
                            this.Script = this.Script.Remove(indexes[0] + indexPos, indexes[2] - indexPos);
                            this.Script = this.Script.Insert(indexes[0] + indexPos, "\n\t");
                        }
                    }

                    // When the index markers are absent this step is skipped and the method still
                    // returns true.
                    indexes = FindPlaceholdedSection(_indexPlaceholderBegin, _indexPlaceholderEnd);
                    if (indexes != null)
                    {
                        string indexContent = Environment.NewLine + GeneratePlaceholdedSectionSingleTableIndex(indexes[1]) + string.Concat(Enumerable.Repeat("\t", indexes[1]).ToArray());
                        Script = Script.Remove(indexes[0], indexes[2]);
                        Script = Script.Insert(indexes[0], indexContent);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// GenerateTemplate must run first so that Script and the parameter map exist before the
        /// base class expands the tokens.
        /// </summary>
        internal override void GenerateScriptFromBI4Template()
        {
            GenerateTemplate();
            base.GenerateScriptFromBI4Template();
        }

        /// <summary>
        /// Returns true only when the grandparent is a TabularDimensionObject whose type is
        /// FrameworkDimCompany or FrameworkDimInstance.
        /// </summary>
        private bool IsFrameworkDimension()
        {
            if ((Parent as DwhDimensionObjectBase)?.Parent as TabularDimensionObject == null) return false;

            var customizationType = ((Parent as DwhDimensionObjectBase).Parent as TabularDimensionObject).CustomizationType;
            if (customizationType == CustObjType.FrameworkDimCompany || customizationType == CustObjType.FrameworkDimInstance) return true;
            return false;
        }

        /// <summary>
        /// Returns true when Script is non-null after loading. When neither branch applies, Script
        /// keeps whatever value it already had, so the result reflects that earlier value.
        /// </summary>
        internal override bool LoadScriptContentFromModule()
        {

            // The exact type comparison means subclasses of DimensionObject do not take this
            // branch.
            if (DwhDim.Parent.GetType() == typeof(DimensionObject) && (DwhDim.Parent as DimensionObject).CustomizationType == CustomizationType.CustomOverridenDimFromTable) {
                Script = ((Parent as DwhDimensionObjectBase).Parent as StdDimensionObject).GetStdCreateTableScriptFromModule();
            } else if ((Parent as DwhDimensionObjectBase)?.Parent is TabularDimensionObject && IsFrameworkDimension()) {
            
                var customizationType = ((Parent as DwhDimensionObjectBase).Parent as TabularDimensionObject).CustomizationType;
                // The XML file is named after the procedure, for example procedure name X gives
                // X.xml.
                var xmlFileName = GetProcedureName() + ".xml";
                var moduleNamespace = GetFrameworkDimModuleNamespace();

                Script = TabularUtils.GetFrameworkDimScriptFromXml(xmlFileName, GetType(), moduleNamespace);
            }

            return (Script != null) ? true : false;
        }

        #endregion

        #region GenerateScripts
        /// <summary>
        /// An exact DimensionObject parent is read through CustomizationType, and any other parent
        /// is cast to TabularDimensionObject. Types that are not listed return null, which leaves
        /// nothing to substitute for the create-table token.
        /// </summary>
        private string GenerateCreateTable()
        {
            if (DwhDim.Parent.GetType() == typeof(DimensionObject))
            {
                CustomizationType custType = (DwhDim.Parent as DimensionObject).CustomizationType;

                if (custType == CustomizationType.CustomDimFromField)
                    return GenerateCreateTableForDimensionFromField();

                if (custType == CustomizationType.CustomDimFromOptionField)
                    return GenerateCreateTableForDimensionFromOptionField();

                if (custType == CustomizationType.CustomDimFromTable)
                    return GenerateCreateTableForDimensionFromTable();

                if (custType == CustomizationType.CustomDimFromTablesUnion)
                    return GenerateCreateTableForDimensionFromMultipleTables();
            }
            else
            {
                CustomizationModuleRepository.Tabular.CustObjType custType = (DwhDim.Parent as RenveRex.Model.CustomizationModuleRepository.Tabular.TabularDimensionObject).CustomizationType;

                if (custType == CustomizationModuleRepository.Tabular.CustObjType.BI4DimFromField)
                    return GenerateCreateTableForDimensionFromField();

                if (custType == CustomizationModuleRepository.Tabular.CustObjType.BI4DimFromOptionField)
                    return GenerateCreateTableForDimensionFromOptionField();

                if (custType == CustomizationModuleRepository.Tabular.CustObjType.BI4DimFromTable)
                    return GenerateCreateTableForDimensionFromTable();

                if (custType == CustomizationModuleRepository.Tabular.CustObjType.BI4DimFromMultipleTables)
                    return GenerateCreateTableForDimensionFromMultipleTables();
            }

            return null;
        }

        /// <summary>
        /// The field-based and option-field bodies share the layout of columns, primary key, index
        /// and init, and differ only in how the index is built.
        /// </summary>
        private string GenerateCreateTableForDimensionFromField()
        {
            return "\t"+
                   "(\n"+
                   this.GenerateColumns(2, true, true)+"\n"+
                   "\t)\n"+
                   GenerateConstraints(1) + "\n"+
                   "\n"+
                   GenerateIndexDimFromField(1) + "\n"+
                   "\n" +
                   GenerateInit(1) + "\n";
        }

        private string GenerateCreateTableForDimensionFromOptionField()
        {
            return "\t" +
                   "(\n" +
                   this.GenerateColumns(2, true, true)+"\n" +
                   "\t)\n" +
                   GenerateConstraints(1) + "\n" + "\n" +
                   GenerateIndexDimFromOptionField(1) +"\n"+
                   "\n" +
                   GenerateInit(1) + "\n";
        }

        /// <summary>
        /// There is no separate constraint line here, because the primary key or columnstore index
        /// is emitted inside the index marker section.
        /// </summary>
        private string GenerateCreateTableForDimensionFromTable()
        {
            return "\t" +
                   "(\n" +
                   this.GenerateTableColumnsWithPlaceHolders(2) + "\n" +
                   "\t)\n" + "\n" +
                   GenerateSingleTableIndexWithPlaceholders(1) + "\n" + "\n" +
                   GenerateInit(1) + "\n";
        }

        /// <summary>
        /// Columns are placeholder-wrapped, but the constraint and index lie outside any markers,
        /// so the wizard rewrite does not refresh them.
        /// </summary>
        private string GenerateCreateTableForDimensionFromMultipleTables()
        {
            return "\t" +
                   "(\n" +
                   this.GenerateTableColumnsWithPlaceHolders(2) + "\n" +
                   "\t)\n" +
                   "\n" +
                   GenerateConstraints(1) + "\n"+
                   "\n" +
                   GenerateMultipleTableIndex(1)+"\n"+
                   "\n" +
                   GenerateInit(1) + "\n";
        }

        /// <summary>
        /// For example, with Schema "dim" and TableName "Customer", the key is named
        /// [PK_dim_Customer] and clusters on the parent's primary key column.
        /// </summary>
        private string GenerateConstraints(int numberOfTabs = 0)
        {
            string pkName = "[PK_" + Schema + "_" + TableName + "]";
            var createPkRow = string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray());
            createPkRow += "ALTER TABLE " + GetTableFullNameQ() + " WITH NOCHECK ADD CONSTRAINT " + pkName + " PRIMARY KEY CLUSTERED (" + (Parent as DwhDimensionObjectBase).TablePrimaryKey.ColumnNameQ + ")";
            return createPkRow;
        }

        private string GenerateClusteredColumnStoreIndex(int numberOfTabs = 0)
        {
            // When Parent is not a DwhDimensionSingleTableCore, the name evaluates to "[]".
            string index2char = "[" + (Parent as DwhDimensionSingleTableCore)?.GenerateIndexName() + "]";
            return string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + "CREATE CLUSTERED COLUMNSTORE INDEX " + index2char + " ON " + GetTableFullNameQ();
        }

        /// <summary>
        /// Returns an empty string when the dimension has no index. Null key columns are skipped,
        /// and the comma decision is based on the list position.
        /// </summary>
        private string GenerateMultipleTableIndex(int numberOfTabs = 0)
        {
            string createIndexRow = String.Empty;
            if ((Parent as DwhDimensionObjectBase).DimensionIndex != null)
            {
                string indexName = "[IX_" + Schema + "_" + TableName + "]";
                createIndexRow = string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray());
                createIndexRow += "CREATE INDEX " + indexName + " ON " + GetTableFullNameQ();
                createIndexRow += "(";
                for (int i = 0; i < (Parent as DwhDimensionObjectBase).DimensionIndex.KeyColumns.Count; i++)
                {
                    DwhColumnObject col = (Parent as DwhDimensionObjectBase).DimensionIndex.KeyColumns[i];
                    if (col != null)
                    {
                        if (i > 0) createIndexRow += ", ";
                        createIndexRow += col.ColumnNameQ;
                    }
                }
                createIndexRow += ")";
            }

            return createIndexRow;
        }

        /// <summary>
        /// Each marker sits on its own line at the given indentation, with the generated index
        /// statements between them.
        /// </summary>
        private string GenerateSingleTableIndexWithPlaceholders(int numberOfTabs = 0)
        {
            string output = string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + this._indexPlaceholderBegin + Environment.NewLine;
            output += GeneratePlaceholdedSectionSingleTableIndex(numberOfTabs);
            output += string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + this._indexPlaceholderEnd + Environment.NewLine;
            return output;
        }

        /// <summary>
        /// A columnstore index is emitted instead of both the primary key and the regular index.
        /// When Parent is not single-table, only a newline is produced.
        /// </summary>
        private string GeneratePlaceholdedSectionSingleTableIndex(int numberOfTabs = 0)
        {
            string indexContent = String.Empty;
            if ((Parent as DwhDimensionSingleTableCore) != null) {
                if ((Parent as DwhDimensionSingleTableCore).UseColumnStoreIndex)
                    indexContent += this.GenerateClusteredColumnStoreIndex(numberOfTabs);
                else {
                    indexContent += this.GenerateConstraints(numberOfTabs) + Environment.NewLine;
                    indexContent += this.GenerateIndexDimFromTable(numberOfTabs);
                }
            }

            indexContent += Environment.NewLine;
            return indexContent;
        }

        private string GenerateIndexDimFromField(int numberOfTabs = 0)
        {
            return GenerateIndexDimFromTable(numberOfTabs);
        }

        /// <summary>
        /// Only columns that have both a stage column and a source column are listed. A comma is
        /// added only when the text does not already end with "(", so skipped columns leave no
        /// stray separators. For example, with A (no source), B and C this gives "(B, C)", and with
        /// no qualifying column it gives "()".
        /// </summary>
        private string GenerateIndexDimFromOptionField(int numberOfTabs = 0)
        {
            string indexName = "[IX_" + Schema + "_" + TableName + "]";
            string indexRow = string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray());
            indexRow += "CREATE INDEX " + indexName + " ON " + GetTableFullNameQ();
            indexRow += "(";
            for (int i = 0; i < (Parent as DwhDimensionObjectBase).DimensionIndex.KeyColumns.Count; i++)
            {
                DwhColumnObject col = (Parent as DwhDimensionObjectBase).DimensionIndex.KeyColumns[i];
                if (col != null)
                {
                    if (col.StageColumn != null && col.StageColumn.SourceColumn != null)
                    {
                        if (!indexRow.EndsWith("(")) indexRow += ", ";
                        indexRow += col.ColumnNameQ;
                    }
                }
            }
            indexRow += ")";
            return indexRow;
        }

        private string GenerateIndexDimFromTable(int numberOfTabs = 0)
        {
            string output = String.Empty;
            var obj = (Parent as DwhDimensionSingleTableCore);
            // The index text itself comes from DwhDimensionSingleTableCore.GenerateCreateIndex. A
            // Parent of any other type makes obj null here.
            output = string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())+obj.GenerateCreateIndex();

            return output + Environment.NewLine;
        }

        private string GenerateInit(int numberOfTabs = 0)
        {
            var output = string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray());
            output += "EXEC setup.InitializeDimension 'dim', '" + this.TableName +"'";
            return output;
        }

        /// <summary>
        /// The identity column goes first, outside the markers and without a leading comma, so
        /// every marker-section column line starts with ", ". Index columns come before content
        /// columns, matching the order InsertWizardContentToPlaceholdedSections rebuilds.
        /// </summary>
        private string GenerateTableColumnsWithPlaceHolders(int numberOfTabs=0)
        {
            string output = string.Empty;
            var identity = Parent.DwhColumns.FirstOrDefault(x => x.IsIdentity);
            if (identity != null) {
                output += string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray());
                output += identity.GenerateDimCreateTableLineForColumn(); output += "\n";
            }
            output += "\n";
            output += string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())+this._columnsPlaceholderBegin+"\n";
            output += this.GeneratePlaceholdedIndexColumns(numberOfTabs);
            output += Environment.NewLine;                                    
            output += this.GeneratePlaceholdedSectionColumns(numberOfTabs);
            output += string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())+this._columnsPlaceHolderEnd;
            return output;    
        }

        private string GeneratePlaceholdedIndexColumns(int numberOfTabs = 0)
        {
            string output = string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray())+"-- Index Columns" + Environment.NewLine;
            // This selects the columns that are neither identity nor flagged for the content
            // section; each line after the identity column is written with a leading comma.
            foreach (DwhColumnObject col in Parent.DwhColumns.Where(x => !x.IsIdentity && !x.UseInPlaceholdedSection))
            {
                output += string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + ", ";
                output += col.GenerateDimCreateTableLineForColumn();
                output += "\n";
            }
            return output;
        }

        private string GeneratePlaceholdedSectionColumns(int numberOfTabs = 0)
        {
            string output = string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + "-- Content Columns" + Environment.NewLine;
            // Only the columns flagged UseInPlaceholdedSection are listed here, so together with
            // the index columns and the identity column each column appears exactly once.
            foreach (DwhColumnObject col in Parent.DwhColumns.Where(x => x.UseInPlaceholdedSection))
            {
                output += string.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + ", ";
                output += col.GenerateDimCreateTableLineForColumn();
                output += "\n";
            }
            return output;
        }
        #endregion
    }
}
