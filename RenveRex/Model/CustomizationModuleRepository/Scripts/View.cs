/*
 * Builds the CREATE VIEW script for a warehouse dimension, choosing the body by the dimension's
 * customization type: a deduplicating subquery for field-based dimensions, a UNION of literal rows
 * for enum-based ones, and a marked, editable SELECT for table-based ones. Parent is either a
 * standard DwhDimensionObject or a tabular dimension object, and each branch casts it accordingly.
 * LoadScriptContentFromModule can instead take a finished script from an overridden standard
 * dimension or from an XML resource for framework company and instance dimensions.
 * InsertWizardContentToPlaceholdedSections regenerates the column, join and where sections between
 * their markers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Xml.Linq;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using TabularDwhDimensionObject = RenveRex.Model.CustomizationModuleRepository.Tabular.DwhDimensionObject;

namespace RenveRex.Model.CustomizationModuleRepository.Scripts
{
    public class View : DwhScriptBase
    {
        /// <summary>
        /// Alias of the derived table in field-based views; the outer select list and the rn filter
        /// both use it, so they always agree.
        /// </summary>
        private readonly string _fromFieldTempTableAlias = "a";

        public View(DwhDimensionCore dim) : base(dim)
        {
        }

        internal override void GenerateTemplate()
        {
            base.GenerateTemplate();

            // Only two tokens; the whole view body comes from GenerateView.
            Script =
                    "EXEC dbo.DropObject '<BI4ProcedureName>', 'V'\n" + 
                    "GO\n\n" + 
                    "CREATE VIEW <BI4ProcedureName> AS\n" +
                    "<BI4VIEW>\n\n" + 
                    "GO";
                    

            ScriptTemplateParametersMap.Add(@"\<BI4VIEW\>", GenerateView);
            ScriptTemplateParametersMap.Add(@"\<BI4ProcedureName\>", GetProcedureNameQ);
            
        }

        internal override bool InsertWizardContentToPlaceholdedSections()
        {
            try
            {
                //------------------
                //BI4DIMCOLUMNS
                //------------------
                int[] placeholderBound = FindPlaceholdedSection(_viewColumnsPlaceholderBegin, _viewColumnsPlaceholderEnd);

                // Returning false here leaves Script unchanged; later returns leave earlier
                // sections already replaced.
                if (placeholderBound == null) return false;

                var startingIndex = placeholderBound[0];
                var lenRemove = placeholderBound[2];

                // The index block ends each column with a line break, then tabs, a "\n" and the
                // content block follow, and the trailing tabs put the end marker back at the
                // section's indent.
                string sqlScript = Environment.NewLine + GeneratePlaceholdedSectionIndexAttributes(placeholderBound[1]) + String.Concat(Enumerable.Repeat("\t", placeholderBound[1]));
                sqlScript += "\n" + GeneratePlaceholdedSectionAttributes(placeholderBound[1]) + String.Concat(Enumerable.Repeat("\t", placeholderBound[1]));

                Script = Script.Remove(startingIndex, lenRemove);
                Script = Script.Insert(startingIndex, sqlScript);

                // The search runs on the Script just changed, so the shifted text does not spoil
                // this index.
                placeholderBound = FindPlaceholdedSection(_viewJoinPlaceholderBegin, _viewJoinPlaceholderEnd);

                if (placeholderBound == null) return false;

                startingIndex = placeholderBound[0];
                lenRemove = placeholderBound[2];

                // No leading newline is added, so the relations text follows the begin marker
                // directly.
                sqlScript = GenerateTableRelations(placeholderBound[1]) + "\n" + String.Concat(Enumerable.Repeat("\t", placeholderBound[1]));

                Script = Script.Remove(startingIndex, lenRemove);
                Script = Script.Insert(startingIndex, sqlScript);

                placeholderBound = FindPlaceholdedSection(_viewWherePlaceholderBegin, _viewWherePlaceholderEnd);

                if (placeholderBound == null) return false;

                startingIndex = placeholderBound[0];
                lenRemove = placeholderBound[2];
                
                // Each condition starts with a line break and "AND ", so with no conditions the
                // section holds only a newline and the indent tabs.
                sqlScript = GenerateWhereConditions(placeholderBound[1]) + "\n" + String.Concat(Enumerable.Repeat("\t", placeholderBound[1]));

                Script = Script.Remove(startingIndex, lenRemove);
                Script = Script.Insert(startingIndex, sqlScript);

            }
            catch(Exception ex)
            {
                throw new WizardException("Error creating dim view script: " + ex.Message);
            }

            return true;
        }

        internal override void GenerateScriptFromBI4Template()
        {
            // The template is rebuilt on every call, so the base filler always starts from the
            // unfilled text.
            GenerateTemplate();

            base.GenerateScriptFromBI4Template();
        }

        /// <summary>
        /// True only when Parent is a tabular dwh dimension whose own parent is a tabular dimension
        /// of framework company or instance type; any other shape gives false instead of throwing.
        /// </summary>
        private bool IsFrameworkDimension()
        {
            // An as-cast yields null for a non-matching Parent, and the null-conditional access
            // then yields null too, so this check never throws.
            if ((Parent as TabularDwhDimensionObject)?.Parent as TabularDimensionObject == null) return false;

            var custObjtype = ((Parent as TabularDwhDimensionObject).Parent as TabularDimensionObject).CustomizationType;

            if (custObjtype == CustObjType.FrameworkDimCompany || custObjtype == CustObjType.FrameworkDimInstance)
            {
                return true;
            }

            else return false;
        }

        internal override bool LoadScriptContentFromModule()
        {
             //--------------------------------
             //OVERRIDEN STD DIMENSION FROM TABLE
             //--------------------------------
            if(Parent.GetType() == typeof(DwhDimensionObject) && ((Parent as DwhDimensionObject).Parent as DimensionObject).CustomizationType == CustomizationType.CustomOverridenDimFromTable)
            {
                // Reached only when Parent's exact runtime type is DwhDimensionObject, since
                // GetType equality excludes subclasses; its dimension must also be a
                // StdDimensionObject, or the as-cast yields null and this call throws.
                Script = ((Parent as DwhDimensionObject).Parent as StdDimensionObject).GetStdViewScriptFromModule();

                // Turns XML-escaped angle brackets back into < and >, so the stored script reads
                // with its original brackets.
                if (Script != null) Script = Script.Replace("&lt;", "<").Replace("&gt;", ">");
            }

            //--------------------------------
                //FRAMEWORK DIMENSIONS INSTANCE AND COMPANY
            //--------------------------------
            else if((Parent as TabularDwhDimensionObject)?.Parent as TabularDimensionObject != null && IsFrameworkDimension())
            {
                CustObjType custObjtype = ((Parent as TabularDwhDimensionObject).Parent as TabularDimensionObject).CustomizationType;
                // The resource file is named after the procedure, for example procedure name plus
                // ".xml".
                string fileName = GetProcedureName() + ".xml";
                string moduleName = GetFrameworkDimModuleNamespace();

                Script = TabularUtils.GetFrameworkDimScriptFromXml(fileName, this.GetType(), moduleName);
            }

            // Any other parent leaves Script as it was, so a Script set earlier still makes this
            // return true.
            if (Script != null) return true;

            return false;
        }

        private string GenerateView()
        {
            //--------------------------------             
            //STANDARD / CUSTOM DIMENSIONS
            //--------------------------------
            if (Parent.GetType() == typeof(DwhDimensionObject)) //if DwhDimensionObject
            {
                // Only three standard types produce a body; any other type falls through to a null
                // result.
                CustomizationType dimCustomizationType = ((Parent as DwhDimensionObject).Parent as DimensionObject).CustomizationType;

                if(dimCustomizationType == CustomizationType.CustomDimFromField)
                {
                    return GenerateViewForDimensionFromField();
                }
                    
                else if(dimCustomizationType == CustomizationType.CustomDimFromEnum)
                {
                    // Standard enum views indent their rows by one tab, tabular ones by none
                    // through the default argument.
                    return GenerateViewForDimensionFromEnum(1);
                }
                
                else if(dimCustomizationType == CustomizationType.CustomDimFromTable)
                {
                    return GenerateViewForDimensionFromTable();
                }
            }

            //--------------------------------             
            //TABULAR DIMENSIONS
            //--------------------------------
            else
            {
                // Any parent that is not exactly DwhDimensionObject is treated as tabular; if it
                // is not a TabularDwhDimensionObject with a TabularDimensionObject parent, this
                // cast chain throws.
                CustObjType tabDimCustObjType = ((Parent as TabularDwhDimensionObject).Parent as TabularDimensionObject).CustomizationType;

                if (tabDimCustObjType == CustObjType.BI4DimFromField)
                {
                    return GenerateViewForDimensionFromField();
                }

                else if (tabDimCustObjType == CustObjType.BI4DimFromEnum)
                {
                    return GenerateViewForDimensionFromEnum();
                }

                else if (tabDimCustObjType == CustObjType.BI4DimFromTable)
                {
                    return GenerateViewForDimensionFromTable();
                }
            }

            //--------------------------------             
            //COLUMNS ONLY - other types of dimensions
            //--------------------------------
            return null;
        }

        /// <summary>
        /// Returns the view script for the DwhDimension of a type that is based on a field from dimension object
        /// </summary>
        private string GenerateViewForDimensionFromField()
        {
            // The outer SELECT reads from the deduplicated derived table built by
            // GenerateTableRelationsFromField.
            string sqlScript =
                                "\tSELECT" + Environment.NewLine +
                                GenerateViewAttributesFromField(2) + Environment.NewLine +
                                "\tFROM" + Environment.NewLine +
                                GenerateTableRelationsFromField(2);

            return sqlScript;
        }

        /// <summary>
        /// Returns the view script for the DwhDimension of a type that is based on a field from dimension object that respects standard time period structure
        /// </summary>
        private string GenerateViewForDimensionFromEnum(int numberOfTabs = 0)
        {
            string sqlScript = String.Empty;

            // Picks the first dwh column whose stage source is exactly a SourceColumn carrying an
            // Enum; with none, the view body is an empty string.
            DwhColumnObject sourceColumn = (Parent as DwhDimensionCore).DwhColumns.FirstOrDefault(x => x.StageColumn != null && x.StageColumn.SourceColumn != null
                                                                                            && x.StageColumn.SourceColumn.GetType() == typeof(SourceColumn)
                                                                                            && (x.StageColumn.SourceColumn as SourceColumn).Enum != null);

            if (sourceColumn != null)
            {
                SourceEnum se = (sourceColumn.StageColumn.SourceColumn as SourceColumn).Enum;

                // The first view column with a stage column receives the enum ID, and the first
                // one without a stage column receives the enum name.
                ViewColumn c1 = Parent.DwhViewColumns.FirstOrDefault(x => x.StageColumn != null);
                ViewColumn c2 = Parent.DwhViewColumns.FirstOrDefault(x => x.StageColumn == null);

                foreach (SourceEnumValue enmVal in se.EnumValues)
                {
                    // If either view column is missing, no rows are written and the result stays
                    // empty.
                    if (c1 != null && c2 != null)
                    {
                        sqlScript += "\n" + String.Concat(Enumerable.Repeat("\t", numberOfTabs));
                        // Single quotes in the name are doubled and a null name becomes an empty
                        // literal; value 3 named Won't yields SELECT 3 AS c1, 'Won''t' AS c2, with
                        // the quoted column names.
                        sqlScript += "SELECT " + enmVal.ID.ToString() + " AS " + c1.ColumnNameQ + ", '" + enmVal.Name?.Replace("'", "''") + "' AS " + c2.ColumnNameQ;

                        // UNION is written after every value except those sharing the last value's
                        // ID; UNION also removes duplicate rows from the result.
                        if (enmVal.ID != se.EnumValues.LastOrDefault().ID)
                        {
                            sqlScript += "\n" + String.Concat(Enumerable.Repeat("\t", numberOfTabs));
                            sqlScript += "UNION";
                        }
                    }
                }
            }

            return sqlScript;
        }

        /// <summary>
        /// Returns the view script for the DwhDimension of a type that is based on a table
        /// </summary>
        private string GenerateViewForDimensionFromTable()
        {
            // Each part is wrapped in markers, so the columns, joins and where conditions can
            // later be regenerated in place.
            string sqlScript = 
                                "\tSELECT\n" +
                                GenerateViewAttributesWithPlaceholders(2) + "\n" +
                                "\tFROM\n" +
                                GenerateTableRelationsWithPlaceholders(2) + "\n" +
                                GenerateWhereConditionsWithPlaceholders(2);

            return sqlScript;
        }

        /// <summary>
        /// Generates the attributes for the view selection for dimensions that don't have placeholders
        /// </summary>
        private string GenerateViewAttributesFromField(int numberOfTabs = 0)
        {
            string sqlScript = String.Empty;

            for (int i = 0; i < Parent.DwhViewColumns.Count; i++)
            {
                var att = Parent.DwhViewColumns[i];

                //first iteration
                if (i > 0) sqlScript += "\n" + String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + ", ";
                else sqlScript += String.Concat(Enumerable.Repeat("\t", numberOfTabs));

                // Only alias.column is selected because the inner SELECT already renamed each
                // source column to its view column name.
                sqlScript += _fromFieldTempTableAlias + "." + att.ColumnNameQ;
            }

            return sqlScript;
        }

        /// <summary>
        /// Generates the attributes for the view selection for dimensions that don't have placeholders
        /// </summary>
        private string GenerateViewAttributes(int numberOfTabs = 0)
        {
            string sqlScript = String.Empty;

            for(int i=0; i < Parent.DwhViewColumns.Count; i++)
            {
                var att = Parent.DwhViewColumns[i];

                //first iteration
                if (i > 0) sqlScript += "\n" + String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + ", ";
                else sqlScript += String.Concat(Enumerable.Repeat("\t", numberOfTabs));

                // Uses the T-SQL name = expression form, renaming each source column to its view
                // column name.
                sqlScript += att.ColumnNameQ + " = " + att.TableAliasQ + "." + att.SourceColumnNameQ;
            }

            return sqlScript;
        }

        private string GenerateViewAttributesWithPlaceholders(int numberOfTabs = 0)
        {
            string sqlScript = String.Empty;

            // \n <Tabs> <BI4DIMCOLUMNSBEGIN> \n
            sqlScript += "\n" + String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + _viewColumnsPlaceholderBegin + "\n";

            //generating attributes with index functions
            sqlScript += GeneratePlaceholdedSectionIndexAttributes(numberOfTabs);
            // This break separates the index block from the "-- Content Columns" header.
            sqlScript += Environment.NewLine;

            //generating attributes of the wizard view section
            sqlScript += GeneratePlaceholdedSectionAttributes(numberOfTabs);

            //<Tabs> <BI4DIMCOLUMNSEND>
            sqlScript += String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + _viewColumnsPlaceholderEnd;

            return sqlScript;
        }

        /// <summary>
        /// Eg. DISTINCT DwhViewColumnObjectObject.Expression, ...
        /// </summary>
        private string GeneratePlaceholdedSectionIndexAttributes(int numberOfTabs = 0)
        {
            // DISTINCT sits on its own line ahead of the "-- Index Columns" SQL comment, so it
            // applies to the whole select list.
            string sqlScript = String.Empty;

            //part of the script that applies to general dim view content
            if ((Parent as DwhDimensionCore).IsDistinct) sqlScript += String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + "DISTINCT" + Environment.NewLine;

            sqlScript += String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + "-- Index Columns" + Environment.NewLine;

            // Index columns are those not flagged for the placeholded section; the rest go to
            // GeneratePlaceholdedSectionAttributes.
            List<ViewColumn> list = Parent.DwhViewColumns.Where(x => x.UseInPlaceholdedSection == false).ToList();

            for (int i = 0; i < list.Count; i++)
            {
                ViewColumn c = list[i];

                //first iteration
                if (i > 0) sqlScript += String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + ", ";
                else sqlScript += String.Concat(Enumerable.Repeat("\t", numberOfTabs));

                // Each index column ends with a line break, giving for X and Y at two tabs
                // "\t\tX", newline, "\t\t, Y", newline.
                sqlScript += c.Expression;
                sqlScript += Environment.NewLine;
            }

            return sqlScript;
        }

        private string GeneratePlaceholdedSectionAttributes(int numberOfTabs = 0)
        {
            string sqlScript = String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + "-- Content Columns" + Environment.NewLine;
            
            foreach(ViewColumn att in Parent.DwhViewColumns.Where(x => x.UseInPlaceholdedSection==true))
            {
                // Every content column gets a leading comma because it continues the select list
                // started by the index columns.
                sqlScript += String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + ", ";
                sqlScript += att.Expression;
                sqlScript += "\n";
            }

            return sqlScript;
        }

        /// <summary>
        /// Generated table relations and join conditions for the dwh dimension view of the dimensions of the fields' type
        /// </summary>
        /// <param name="numberOfTabs">Tabs count</param>
        private string GenerateTableRelationsFromField(int numberOfTabs = 0)
        {
            string sqlScript = String.Empty;

            // The derived table numbers rows per partition so the outer WHERE keeps one row per
            // distinct source value.
            sqlScript += String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + "(" + Environment.NewLine +
                        String.Concat(Enumerable.Repeat("\t", numberOfTabs + 1)) + "SELECT" + Environment.NewLine +
                        GenerateViewAttributes(numberOfTabs + 2) + Environment.NewLine +
                        String.Concat(Enumerable.Repeat("\t", numberOfTabs + 2)) + ", ROW_NUMBER() OVER(PARTITION BY ";

            // Partitions and orders by the first view column with a stage source column; if none
            // exists, c1 is null and this line throws.
            ViewColumn c1 = Parent.DwhViewColumns.FirstOrDefault(x => x.StageColumn!= null && x.StageColumn.SourceColumn != null);
            sqlScript += c1.TableAliasQ + "." + c1.SourceColumnNameQ;

            // Matched by exact column name; when present, rows are deduplicated per source value
            // and CompanyID together.
            var c2 = Parent.DwhViewColumns.FirstOrDefault(x => x.ColumnName == "CompanyID");

            if (c2 != null) sqlScript += ", " + c2.TableAliasQ + "." + c2.ColumnNameQ;

            // For two rows with the same source value, only the one numbered 1 survives the outer
            // filter.
            sqlScript += " ORDER BY " + c1.TableAliasQ + "." + c1.SourceColumnNameQ + ") AS rn" + Environment.NewLine +
                        String.Concat(Enumerable.Repeat("\t", numberOfTabs + 1)) + "FROM" + Environment.NewLine +
                        String.Concat(Enumerable.Repeat("\t", numberOfTabs + 2)) + Parent.Stage.MainTable.FullTableName() + " " + Parent.Stage.MainTable.TableAliasQ + Environment.NewLine +
                        String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + ") " + _fromFieldTempTableAlias + Environment.NewLine +
                        String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + "WHERE " + _fromFieldTempTableAlias + ".rn = 1";

            return sqlScript;
        }

        private string GenerateWhereConditionsWithPlaceholders(int numberOfTabs = 0)
        {
            // Math.Abs keeps WHERE one tab left of its conditions for two tabs, and at one tab for
            // zero instead of a negative count.
            string sqlScript = String.Concat(Enumerable.Repeat("\t", Math.Abs(numberOfTabs-1))) + "WHERE\n";

            // "1 = 1" lets every generated condition start with AND, even the first one.
            sqlScript += String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + "1 = 1";

            // No newline follows the begin marker because each condition brings its own leading
            // line break.
            sqlScript += "\n" + String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + _viewWherePlaceholderBegin;

            sqlScript += GenerateWhereConditions(numberOfTabs);

            sqlScript += "\n" + String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + _viewWherePlaceholderEnd;

            return sqlScript;
        }

        private string GenerateWhereConditions(int numberOfTabs = 0)
        {
            string whereConditionsScript = String.Empty;

            // A null Parent, null list or empty list all give an empty string.
            if (Parent != null && Parent.WhereConditions != null && Parent.WhereConditions.Count > 0)
            {
                foreach (DwhWhereConditionObject wCond in Parent.WhereConditions)
                {
                    whereConditionsScript += Environment.NewLine + String.Concat(Enumerable.Repeat("\t", numberOfTabs)) + "AND ";
                    whereConditionsScript += wCond.Expression;
                }
            }

            return whereConditionsScript;
        }
    }
}
