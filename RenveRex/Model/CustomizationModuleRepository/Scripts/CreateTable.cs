/*
 * Builds the SQL Server script that recreates a dimension table through a stored procedure. The
 * procedure drops and creates the table, and the script runs it once right after creating it.
 * GenerateTemplate sets the template text and maps each token to a generator method.
 * GenerateCreateTable then picks the table body from the parent dimension's customization type.
 * For table-sourced dimensions, the column list and index block sit between marker comments, so
 * InsertWizardContentToPlaceholdedSections can later regenerate only those sections of an existing
 * Script. LoadScriptContentFromModule instead takes the whole script from a standard module or
 * from a framework XML script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Utility.Exceptions;
using RenveRex.Model.CustomizationModuleRepository.Tabular;

namespace RenveRex.Model.CustomizationModuleRepository.Scripts
{
    public class CreateTable : DwhScriptBase
    {
        /// <summary>
        /// Null when Parent is not a DwhDimensionCore; GenerateIndexDimFromEnum and
        /// GenerateClusteredColumnStoreIndex dereference it directly, so they need such a parent.
        /// </summary>
        DwhDimensionCore ParentDim { get { return Parent as DwhDimensionCore; } }

        /// <summary>
        /// Marker comments written around the index block; InsertWizardContentToPlaceholdedSections
        /// searches for these exact strings, so changing the text stops it from finding blocks in
        /// scripts already written with the old text.
        /// </summary>
        internal readonly string _indexPlaceholderBegin = "/*RENVEREX Automatically generated code on CREATETABLE - INDEX - BEGIN*/";
        internal readonly string _indexPlaceholderEnd = "/*RENVEREX Automatically generated code on CREATETABLE - INDEX - END*/";

        public CreateTable(DwhDimensionCore dim) : base(dim)
        {

        }

        internal override void GenerateTemplate()
        {
            base.GenerateTemplate();

            // Each GO ends a batch, as CREATE PROCEDURE must start its own batch. The procedure
            // body therefore runs from AS up to the GO after the table body, and the final EXEC
            // runs the new procedure once.
            Script = "EXEC dbo.DropObject '<BI4ProcedureName>', 'P'\nGO\nCREATE PROCEDURE <BI4ProcedureName> AS\nEXEC dbo.DropObject '<BI4TableFullName>', 'T'\n\tCREATE TABLE <BI4TableFullName>\n<BI4CreateTable>\n\tGO\n\nEXEC <BI4ProcedureName>\nGO";

            // Keys are regular expressions, hence the escaped angle brackets; each value is a
            // method called to produce the replacement text.
            ScriptTemplateParametersMap.Add(@"\<BI4ProcedureName\>", GetProcedureNameQ);
            ScriptTemplateParametersMap.Add(@"\<BI4TableFullName\>", GetTableFullNameQ);
            ScriptTemplateParametersMap.Add(@"\<BI4CreateTable\>", GenerateCreateTable);
            
        }


        /// <summary>
        /// Rewrites the marked sections of an already generated Script in place and keeps the text
        /// outside the markers. Returns false only when the column markers are not found, and
        /// rethrows any exception as WizardException carrying the original message.
        /// </summary>
        internal override bool InsertWizardContentToPlaceholdedSections()
        {
            try
            {
                // INSERT COLUMNS 

                int[] ids = FindPlaceholdedSection(_columnsPlaceholderBegin, _columnsPlaceHolderEnd);

                if (ids == null)
                    return false;

                // FindPlaceholdedSection's result is used as start offset [0], tab count [1] and
                // length [2] of the text between the markers. Each regenerated column list is
                // followed by that many tabs so the closing marker keeps its indentation.
                string str = Environment.NewLine + GeneratePlaceholdedIndexColumns(ids[1]) + string.Concat(Enumerable.Repeat("\t", ids[1]).ToArray());

                str += Environment.NewLine + GeneratePlaceholdedSectionColumns(ids[1]) + string.Concat(Enumerable.Repeat("\t", ids[1]).ToArray());

                // Removing and then inserting at the same offset replaces the old section; text
                // before ids[0] is unchanged.
                Script = Script.Remove(ids[0], ids[2]);

                Script = Script.Insert(ids[0], str);

                // END INSERT COLUMNS


                if (Parent is DwhDimensionCore)
                {
                    // FIND INDEX PLACEHOLDER FOR DimensionTable ( ID <- ids )

                    ids = FindPlaceholdedSection(_columnsPlaceHolderEnd, _indexPlaceholderBegin);
                    // Between the end of the column section and the index begin marker, everything
                    // from the first ALTER TABLE on is cut and replaced by a newline and tab. For
                    // a range whose ALTER TABLE starts at offset 2, Remove takes ids[0]+2 for
                    // ids[2]-2 characters. The index block regenerated next writes the primary key
                    // statement again when it is needed.
                    if (ids != null)
                    {
                        string tmpScr = Script.Substring(ids[0], ids[2]);
                        if (tmpScr.Contains(@"ALTER TABLE"))
                        {
                            int id = tmpScr.IndexOf(@"ALTER TABLE");

                            Script = Script.Remove(ids[0] + id, ids[2] - id);
                            Script = Script.Insert(ids[0] + id, "\n\t");
                        }
                    }

                    // Searched again after the cut above, because that edit shifts the offsets of
                    // everything after it.
                    ids = FindPlaceholdedSection(_indexPlaceholderBegin, _indexPlaceholderEnd);

                    if (ids != null)
                    {
                        string ind = Environment.NewLine + GeneratePlaceholdedSectionSingleTableIndex(ids[1]) + string.Concat(Enumerable.Repeat("\t", ids[1]).ToArray());

                        Script = Script.Remove(ids[0], ids[2]);
                        Script = Script.Insert(ids[0], ind);

                    }

                    // END FIND INDEX PLACEHOLDER FOR DimensionTable
                }
            }

            catch (Exception e)
            {
                throw new RenveRex.Utility.Exceptions.WizardException("Error creating dim table script: " + e.Message);
            }

            return true;

        }

        /// <summary>
        /// Rebuilds the template and token map right before the base class performs the
        /// substitution, so generation always starts from the fixed template text.
        /// </summary>
        internal override void GenerateScriptFromBI4Template()
        {
            GenerateTemplate();
            base.GenerateScriptFromBI4Template();
        }

        /// <summary>
        /// True only for a tabular dimension whose owning TabularDimensionObject is of the
        /// framework company or framework instance type; core dimension objects always give false.
        /// </summary>
        private bool IsFrameworkDimension()
        {
            if (Parent is Tabular.DwhDimensionObject dwhDim && dwhDim.Parent is TabularDimensionObject parentDim)
            {
                CustObjType objType = parentDim.CustomizationType;
                if (objType == CustObjType.FrameworkDimCompany || objType == CustObjType.FrameworkDimInstance)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// An exact type check on Parent selects core dimensions that override a standard table.
        /// Framework tabular dimensions instead read an XML script named after the procedure with
        /// .xml appended, taken from the framework module namespace. When neither branch applies,
        /// Script keeps its current value, and the result only reports whether that value is
        /// non-null.
        /// </summary>
        internal override bool LoadScriptContentFromModule()
        {
            if (Parent.GetType() == typeof(DwhDimensionObject) && ((Parent as DwhDimensionObject).Parent as DimensionObject).CustomizationType == CustomizationType.CustomOverridenDimFromTable)
            {
                Script = (((Parent as DwhDimensionObject).Parent) as StdDimensionObject).GetStdCreateTableScriptFromModule();
            }
            else if (Parent is Tabular.DwhDimensionObject dwhDim && dwhDim.Parent is TabularDimensionObject parentDim && IsFrameworkDimension())
            {
                CustObjType objType = parentDim.CustomizationType;

                string scriptName = GetProcedureName() + ".xml";

                string moduleNs = GetFrameworkDimModuleNamespace();

                Script = TabularUtils.GetFrameworkDimScriptFromXml(scriptName, GetType(), moduleNs);
            }

            if (!(Script is null))
                return true;

            return false;
        }

        private string GenerateCreateTable()
        {
            // Core dimensions are matched by exact type; every other parent is cast to the tabular
            // types. In both branches, field, enum and table sources map to the same three
            // builders, and any other type yields null for the token.
            if (Parent.GetType() == typeof(DwhDimensionObject))
            {
                CustomizationType custType = ((Parent as DwhDimensionObject).Parent as DimensionObject).CustomizationType;

                if (custType == CustomizationType.CustomDimFromField)
                    return GenerateCreateTableForDimensionFromField();
                if (custType == CustomizationType.CustomDimFromEnum)
                    return GenerateCreateTableForDimensionFromEnum();
                if (custType == CustomizationType.CustomDimFromTable)
                    return GenerateCreateTableForDimensionFromTable();
            }
            else
            {
                CustObjType objType = ((Parent as Tabular.DwhDimensionObject).Parent as TabularDimensionObject).CustomizationType;
                if (objType == CustObjType.BI4DimFromField)
                    return GenerateCreateTableForDimensionFromField();
                if (objType == CustObjType.BI4DimFromEnum)
                    return GenerateCreateTableForDimensionFromEnum();
                if (objType == CustObjType.BI4DimFromTable)
                    return GenerateCreateTableForDimensionFromTable();
            }

            return null;
        }

        private string GenerateCreateTableForDimensionFromField()
        {
            // Field and enum dimensions get a fixed column list, a primary key statement, their
            // index and the setup.InitializeDimension call, with no markers around any part.
            return   "\t(\n"
                  + GenerateColumns(2, true, true) + "\n"
                  + "\t)\n"
                  + GenerateConstraints(1) + "\n\n"
                  + GenerateIndexDimFromField(1) + "\n\n"
                  + GenerateInit(1) + "\n";
        }
        private string GenerateCreateTableForDimensionFromEnum()
        {
            return "\t(\n"
                 + GenerateColumns(2, true, true) + "\n"
                 + "\t)\n"
                 + GenerateConstraints(1) + "\n\n"
                 + GenerateIndexDimFromEnum(1) + "\n\n"
                 + GenerateInit(1) + "\n";
        }
        private string GenerateCreateTableForDimensionFromTable()
        {
            // Table-sourced dimensions put the columns and the index block between markers. Here
            // the primary key statement is emitted inside the index block instead of after the
            // column list.
            return "\t(\n"
                 + GenerateTableColumnsWithPlaceHolders(2) + "\n"
                 + "\t)\n\n"
                 + GenerateIndexDimFromTableWithPlaceholders(1) + "\n\n"
                 + GenerateInit(1) + "\n";
        }

        private string GenerateConstraints(int numberOfTabs = 0)
        {
            // With Schema dim and TableName Customer, the name is [PK_dim_Customer]. If the parent
            // has no TablePrimaryKey, the key column list comes out empty.
            string pkeyName = "[PK_" + Schema + "_" + TableName + "]";

            string desc = String.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray());

            desc += @"ALTER TABLE " + GetTableFullNameQ() + " WITH NOCHECK ADD CONSTRAINT " + pkeyName + " PRIMARY KEY CLUSTERED (" + (Parent as DwhDimensionCore)?.TablePrimaryKey?.ColumnNameQ + ")";

            return desc;
        }

        private string GenerateInit(int numberOfTabs = 0)
        {
            string desc = String.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray());


            // With the same values, this yields EXEC setup.InitializeDimension 'dim', 'Customer'.
            desc += @"EXEC setup.InitializeDimension '" + Schema + @"', '" + TableName + @"'";

            return desc;
        }

        private string GenerateTableColumnsWithPlaceHolders(int numberOfTabs = 0)
        {
            string desc = string.Empty;

            // The identity column is written first, outside the markers and without a leading
            // comma, so that each later column line can start with ', '.
            DwhColumnObject identity = Parent.DwhColumns.FirstOrDefault(x => x.IsIdentity);
            if (identity != null)
            {
                desc += String.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray());
                desc += identity.GenerateDimCreateTableLineForColumn();
                desc += "\n";
            }

            // A blank line, then the begin marker indented by numberOfTabs.
            desc = desc + "\n" + String.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + _columnsPlaceholderBegin + "\n";

            desc += GeneratePlaceholdedIndexColumns(numberOfTabs);

            desc += Environment.NewLine;

            desc += GeneratePlaceholdedSectionColumns(numberOfTabs);

            desc = desc + String.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + _columnsPlaceHolderEnd;

            return desc;
        }

        private string GeneratePlaceholdedSectionColumns(int numberOfTabs = 0)
        {
            string desc = String.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + @"-- Content Columns" + Environment.NewLine;

            // Lists the columns flagged UseInPlaceholdedSection under a '-- Content Columns'
            // header, each on its own line prefixed by tabs and ', '.
            foreach (DwhColumnObject col in Parent.DwhColumns.Where(x => x.UseInPlaceholdedSection))
            {
                desc += String.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + ", ";

                desc += col.GenerateDimCreateTableLineForColumn();

                desc += "\n";
            }
            return desc;
        }

        private string GeneratePlaceholdedIndexColumns(int numberOfTabs = 0)
        {
            string desc = String.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + @"-- Index Columns" + Environment.NewLine;

            // Index columns are those that are neither identity nor flagged for the content
            // section, so a non-identity column lands in exactly one of the two lists.
            foreach (DwhColumnObject col in Parent.DwhColumns.Where(x => !x.IsIdentity).Where(x => !x.UseInPlaceholdedSection))
            {
                desc += String.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + ", ";

                desc += col.GenerateDimCreateTableLineForColumn();

                desc += "\n";
            }
            return desc;
        }


        private string GenerateIndexDimFromTableWithPlaceholders(int numberOfTabs = 0)
        {
            // Encloses the single-table index block in the index markers, with each marker on its
            // own line at numberOfTabs indentation.
            string desc = String.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + _indexPlaceholderBegin + Environment.NewLine;

            desc += GeneratePlaceholdedSectionSingleTableIndex(numberOfTabs);
            
            desc += String.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + _indexPlaceholderEnd + Environment.NewLine;

            return desc;
        }


        private string GenerateIndexDimFromField(int numberOfTabs = 0)
        {

           // Field dimensions reuse the index statement built by the parent dimension.
           return   GenerateIndexDimFromTable(numberOfTabs);
        }

        private string GenerateIndexDimFromEnum(int numberOfTabs = 0)
        {
            string desc = String.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray());

            // For dim and Customer, the name is [IX_dim_CustomerID].
            string indexName = "[IX_" + Schema + "_" + TableName + "ID]";

            desc = desc + @"CREATE INDEX " + indexName + " ON " + GetTableFullNameQ() + "(";

            // Key columns without a matching DWH column are skipped. The separator is written
            // only between columns that were actually added to the list.
            bool anyColumnWritten = false;
            // Walks the index key columns in order and resolves each one to the DWH column holding
            // the same StageColumn instance. A key with a source column writes that column's
            // quoted DWH name. A key without one is kept only if it is named CompanyID or
            // DataSourceID, and it is written by its bare stage name. Keys A (with source),
            // CompanyID (no source) and B (no DWH column) give A's quoted name, then CompanyID.
            for (int i = 0; i < ParentDim.DimensionIndex.KeyColumns.Count; i++)
            {
                StageColumnObject indexKeyColumn = ParentDim.DimensionIndex.KeyColumns[i];

                DwhColumnObject dwhCol = ParentDim.DwhColumns.FirstOrDefault(x => x.StageColumn == indexKeyColumn);

                if (dwhCol != null)
                {
                    if (indexKeyColumn.SourceColumn != null && indexKeyColumn.SourceColumn != null)
                    {
                        if (anyColumnWritten)
                            desc = desc + ", ";
                        desc = desc + dwhCol.ColumnNameQ;
                        anyColumnWritten = true;
                    }
                    else if (indexKeyColumn.Name == "CompanyID" || indexKeyColumn.Name == "DataSourceID")
                    {
                        if (anyColumnWritten)
                            desc = desc + ", ";
                        desc += indexKeyColumn.Name;
                        anyColumnWritten = true;

                    }
                }        
            }

            // If no key column qualifies, the statement ends with an empty column list ().
            desc += ")";

            return desc;
        }

        private string GenerateIndexDimFromTable(int numberOfTabs = 0)
        {
            string desc = string.Empty;

            DwhDimensionCore parentDim = Parent as DwhDimensionCore;

            // Parent must be a DwhDimensionCore here; the CREATE INDEX text itself comes from its
            // GenerateCreateIndex.
            desc = String.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray()) + parentDim.GenerateCreateIndex();

            return desc + Environment.NewLine;
        }

        private string GeneratePlaceholdedSectionSingleTableIndex(int numberOfTabs = 0)
        {
            string desc = string.Empty;

            // A columnstore table gets only the clustered columnstore index, with no primary key
            // constraint. Otherwise the ALTER TABLE primary key comes first, then the regular
            // index. Parents that are not a DwhDimensionCore get just the trailing newline.
            if (Parent is DwhDimensionCore dimCore)
            {
                if(dimCore.UseColumnStoreIndex)
                {
                    desc += GenerateClusteredColumnStoreIndex(numberOfTabs);
                }
                else
                {
                    desc += GenerateConstraints(numberOfTabs) + Environment.NewLine;
                    desc += GenerateIndexDimFromTable(numberOfTabs);
                }
            }
            
            desc += Environment.NewLine;


            return desc;
        }

        private string GenerateClusteredColumnStoreIndex(int numberOfTabs = 0)
        {
            // The index name comes from the parent dimension and is wrapped in brackets here.
            string indexName =  "[" + ParentDim.GenerateIndexName() + "]";

            string desc = String.Concat(Enumerable.Repeat("\t", numberOfTabs).ToArray());
                desc += @"CREATE CLUSTERED COLUMNSTORE INDEX " + indexName + " ON " + GetTableFullNameQ();

            return desc;
        }
    }
}
