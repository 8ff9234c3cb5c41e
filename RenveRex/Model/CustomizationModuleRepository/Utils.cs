/*
 * Gathers static helpers for the customization model: copying merged tables, mapping SQL or
 * metadata type names to OLE DB, Tabular and SQL types, building names and IDs for fact and
 * dimension columns, cube dimensions, measures and wizard index prefixes, choosing the dimension
 * class while reading JSON, and mapping Analysis Services permissions to PermissionLevel. Most
 * lookups use dictionaries in CustomizationDictionaries and fall back to a fixed default when the
 * key is absent. Most name builders remove spaces and pass the result through
 * ClearInvalidSSASCharacters.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using RenveRex.Utility.Resource;
using Microsoft.AnalysisServices;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Reflection;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public static class Utils
    {
        #region Merged Table Utils

        /// <summary>
        /// Set merged table values
        /// </summary>
        /// <param name="table2"></param>
        public static MergedTable SetMergedTableValues(MergedTable table2)
        {
            // Builds a fresh MergedTable from table2: IDs and names are copied, IsSelected is
            // forced to true whatever table2 holds, each data source reference goes through its
            // Clone method, PrimaryKeys becomes a new list with the same items and StageIndex
            // starts empty. Because the lists are new, adding or removing items on the result
            // leaves table2's lists unchanged. A null list in table2 makes this throw.
            MergedTable result = new MergedTable();

            result.TableID = table2.TableID;
            result.TableNameStage = table2.TableNameStage;
            result.TableNameSql = table2.TableNameSql;
            result.TableModuleName = table2.TableModuleName;
            result.ParentTableID = table2.ParentTableID;
            result.ParentTableName = table2.ParentTableName;
            result.IsSelected = true;

            result.DataSourceReferences = new List<DataSourceReference>();

            foreach (DataSourceReference dataRef in table2.DataSourceReferences)
                result.DataSourceReferences.Add(dataRef.Clone());

            result.StageIndex = new List<RenveRex.Model.Modules.TablesColumns.TableIndex>();

            result.PrimaryKeys = new List<string>(table2.PrimaryKeys);

            return result;
        }
        #endregion

        public static string GetLanguageNameOnLanguageId(int id)
        {
            string returnValue = string.Empty;
            // On a missing id TryGetValue sets the out value to null, which the check below
            // resets, so unknown ids yield an empty string.
            var success = CustomizationDictionaries.MicrosoftLocaleIdValues.TryGetValue(id, out returnValue);
            if (!success)
                returnValue = string.Empty;

            return returnValue;
        }

        #region converting methods
        public static OleDbType ConvertToOleDbTypeFactColumns(string type)
        {
            // Only the base type name is looked up: lower-cased, cut at the first parenthesis and
            // trimmed, so "NVARCHAR(50)" and "decimal (18,2)" become "nvarchar" and "decimal". A
            // null type throws, and unmapped names fall back to WChar.
            string sqlType = type.ToLowerInvariant().Split('(')[0].Trim();

            OleDbType oleDbType;
            var success = CustomizationDictionaries.FactSqlToOleDbDataTypeTransformations.TryGetValue(sqlType, out oleDbType);

            if (!success) // default case
                oleDbType = OleDbType.WChar;

            return oleDbType;
        }

        public static OleDbType ConvertToOleDbTypeDimColumns(string type)
        {
            // Same normalisation as the fact variant, but looked up in the dimension dictionary.
            string sqlType = type.ToLowerInvariant().Split('(')[0].Trim();

            OleDbType oleDbType;
            var success = CustomizationDictionaries.DimSqlToOleDbDataTypeTransformations.TryGetValue(sqlType, out oleDbType);

            if (!success) // default case
                oleDbType = OleDbType.WChar;

            return oleDbType;
        }

        public static string ConvertToSqlDataType(string type)
        {
            // Unlike the other converters, the whole lower-cased string is the key with nothing
            // cut off. An unknown type gives an empty string, which matches none of the type
            // checks in the GetSqlDataType methods.
            string sqlType = type.ToLowerInvariant();

            string returnValue;
            var success = CustomizationDictionaries.MetadataToSqlColumnDataTypeTransformations.TryGetValue(sqlType, out returnValue);

            if (!success)
                return string.Empty;
            else
                return returnValue;
        }

        public static DataType ConvertToDataTypeFactColumns(string type)
        {
            // Same normalisation as above; unmapped types become String.
            string sqlType = type.ToLowerInvariant().Split('(')[0].Trim();

            DataType dataType;
            var success = CustomizationDictionaries.FactSqlToTabularDataTypeTransformations.TryGetValue(sqlType, out dataType);

            if (!success) // default case
                dataType = DataType.String;

            return dataType;
        }

        public static DataType ConvertToDataTypeDimColumns(string type)
        {
            // Starting as String makes null or empty input return String instead of throwing,
            // unlike the fact variant. TryGetValue overwrites dataType with its default on a miss,
            // hence the reset below.
            DataType dataType = DataType.String;
            if (!string.IsNullOrEmpty(type))
            {
                string sqlType = type.ToLowerInvariant().Split('(')[0].Trim();

                var success = CustomizationDictionaries.DimSqlToTabularDataTypeTransformations.TryGetValue(sqlType, out dataType);

                if (!success) // default case
                    dataType = DataType.String;
            }
            return dataType;
        }
        #endregion

        #region extended methods for sql datatype
        /// <summary>
        /// Example: a FieldType mapping to "nvarchar" with FieldLen 2 gives "nvarchar(3)", and with
        /// 50 gives "nvarchar(50)"; a decimal with decimalPrecision "18,2" gives "decimal(18,2)".
        /// Any other type uses the merged column's Type when one exists, else the result is an
        /// empty string.
        /// </summary>
        public static string GetSqlDataType(SourceColumn sourceColumn, string decimalPrecision)
        {
            string sqlDataType = string.Empty;

            string columnType = ConvertToSqlDataType(sourceColumn.FieldType);

            if (columnType == "nvarchar")
            {
                if (sourceColumn.FieldLen < 3)
                    sqlDataType = columnType + "(3)";
                else
                    sqlDataType = columnType + "(" + sourceColumn.FieldLen.ToString() + ")";
            }
            else if (columnType == "decimal" || columnType == "numeric")
                sqlDataType = columnType + "(" + decimalPrecision + ")";
            else if (sourceColumn.MergedColumn != null)
                sqlDataType = sourceColumn.MergedColumn.Type;

            return sqlDataType;
        }

        /// <summary>
        /// Checks run in order: decimal or numeric take decimalPrecision, bit is returned bare,
        /// nvarchar under length 3 gives "nvarchar (3)" with a space and longer ones keep their
        /// length, then the merged column's Type is used. Unlike GetSqlDataType, an unmatched
        /// column with no merged column falls back to the raw FieldType lower-cased rather than an
        /// empty string.
        /// </summary>
        public static string GetSqlDataTypeForDimAttribute(this SourceColumn sourceColumn, string decimalPrecision)
        {
            string columnType = ConvertToSqlDataType(sourceColumn.FieldType);

            if (columnType == "decimal" || columnType == "numeric")
                return columnType + "(" + decimalPrecision + ")";
            else if (columnType == "bit")
                return columnType;
            else if (columnType == "nvarchar")
            {
                if (sourceColumn.FieldLen < 3)
                    return columnType + " (3)";
                else
                    return columnType + "(" + sourceColumn.FieldLen.ToString() + ")";
            }
            else if (sourceColumn.MergedColumn != null)
                return sourceColumn.MergedColumn.Type;
            else
                return sourceColumn.FieldType.ToLowerInvariant();
        }
        #endregion

        #region methods for getting operation enum (measures)
        public static MeasureOperation GetOperationEnum(AggregationFunction operation)
        {
            // This is a reverse lookup: it takes the first dictionary entry whose value equals
            // operation and returns its key, or SUM when IsNull reports the found entry as
            // missing.
            var item = CustomizationDictionaries.MeasureAggregationsDictionary.FirstOrDefault(x => x.Value == operation);
            if (!((item).IsNull()))
                return item.Key;
            else
                return MeasureOperation.SUM;
        }
        #endregion

        #region FUNCTIONS

        public static string GetMultiMeasureMdxTemplateFromEmbeddedResource()
        {
            string resourcePath = @"RenveRex.Model.CustomizationModuleRepository.CustomizationStructures.AnalyticalObjectsStructures.CubeObjects.MultiMeasureMdx4CubeTemplate.txt";

            Assembly asm = Assembly.GetExecutingAssembly();
            if (asm != null)
            {
                string str = ResourceLoader.GetStringResource(resourcePath, asm);
                str = str.Replace("[x]", "¤");
                return str;
            }

            return string.Empty;
        }

        #region Fact columns name generator

        public static string GenerateFactColumnName(StageColumnObject stageColumn)
        {
            // Example: StageTableAlias "Sales Line" and Name "Unit Price" give
            // "SalesLine_UnitPrice", and with no Parent only "UnitPrice". The alias comes from
            // StageTableAlias here but from Parent.TableAlias in the view and dimension name
            // builders.
            return (stageColumn.Parent != null) ? stageColumn.StageTableAlias.Replace(" ", "") + "_" + stageColumn.Name.Replace(" ", "") : stageColumn.Name.Replace(" ", "");
        }

        public static string GenerateFactSystemColumnName(StageColumnObject stageColumn)
        {
            return stageColumn.Name.Replace(" ", "").Trim();
        }

        public static string GenerateFactViewColumnName(StageColumnObject stageColumn)
        {
            return (stageColumn.Parent != null) ? stageColumn.Parent.TableAlias.Replace(" ", "") + "_" + stageColumn.Name.Replace(" ", "") : stageColumn.Name.Replace(" ", "");
        }

        public static string GenerateFactViewSourceName(StageColumnObject stageColumn)
        {
            // Returns the quoted stage alias, a dot and the column in brackets. The merged
            // column's stage name is used only when SourceColumn is exactly of type SourceColumn,
            // not a subclass, and has a merged column; otherwise the stage column name with spaces
            // removed is used.
            string view_source_name = stageColumn.StageTableAliasQ;

            if (stageColumn.SourceColumn != null)
            {
                if (stageColumn.SourceColumn.GetType() == typeof(SourceColumn) && ((stageColumn.SourceColumn as SourceColumn)).MergedColumn != null)
                    return view_source_name + "." + "[" + (stageColumn.SourceColumn as SourceColumn).MergedColumn.ColumnNameStage + "]";
            }

            return view_source_name + "." + "[" + stageColumn.Name.Replace(" ", "").Trim() + "]";
        }
        #endregion

        #region Dim columns name generator

        public static string GenerateDimColumnName(StageColumnObject stageColumn)
        {
            // Same shape as GenerateFactViewColumnName: alias and name with spaces removed, joined
            // by an underscore.
            return (stageColumn.Parent != null) ? stageColumn.Parent.TableAlias.Replace(" ", "") + "_" + stageColumn.Name.Replace(" ", "") : stageColumn.Name.Replace(" ", "");
        }

        public static string GenerateDimColumnName(StageColumnObject stageColumn, int number)
        {
            // Uses the parent's Name, not its alias, followed by number: Parent "Sales Line",
            // number 2 and Name "No" give "SalesLine2_No". Without a Parent the number is dropped.
            return (stageColumn.Parent != null) ? stageColumn.Parent.Name.Replace(" ", "") + number.ToString() + "_" + stageColumn.Name.Replace(" ", "") : stageColumn.Name.Replace(" ", "");
        }
        #endregion

        #region Dimensions SQL Tabular

        #region DimensionObject name generator
        public static string GenerateNameForCubeDimensionFromField(StageColumnObject stageColumn)
        {
            // Display names keep inner spaces and lose only the characters
            // ClearInvalidSSASCharacters removes; the ID builders below also strip spaces.
            return ClearInvalidSSASCharacters(stageColumn.Name.Trim());
        }

        public static string GenerateNameForCubeDimensionFromOtherColumn(StageColumnObject stageColumn)
        {
            return ClearInvalidSSASCharacters(stageColumn.Name);
        }

        public static string GenerateNameForCubeDimensionFromOptionField(StageColumnObject stageColumn)
        {
            return ClearInvalidSSASCharacters(stageColumn.Name.Trim());
        }

        public static string GenerateNameForCubeDimensionFromTablesUnion(StageColumnObject stageColumn)
        {
            return ClearInvalidSSASCharacters(stageColumn.Name.Trim());
        }

        public static string GenerateNameForCubeDimensionFromRelatedTable(SourceTable sourceTable)
        {
            return ClearInvalidSSASCharacters(sourceTable.Name.Trim());
        }

        public static string GenerateIDForDimensionsFromField(StageColumnObject stageColumn)
        {
            // Parent must not be null. Parent and column names are joined without a separator, so
            // "Customer" and "No" give "CustomerNo".
            return ClearInvalidSSASCharacters(stageColumn.Parent.Name.Trim().Replace(" ", "") + stageColumn.Name.Trim().Replace(" ", ""));
        }

        public static string GenerateIDForDimensionsFromOtherColumn(StageColumnObject stageColumn)
        {
            return ClearInvalidSSASCharacters(stageColumn.Name.Trim().Replace(" ", ""));
        }

        public static string GenerateIDForDimensionFromOptionField(StageColumnObject stageColumn)
        {
            return ClearInvalidSSASCharacters(stageColumn.Name.Trim().Replace(" ", ""));
        }

        public static string GenerateNameForDimensionFromOptionField(StageColumnObject stageColumn)
        {
            return ClearInvalidSSASCharacters(stageColumn.Name.Trim());
        }

        /// <summary>
        /// Dimension and cube dimension of an enum field are named after the enum, else after the
        /// field.
        /// </summary>
        public static string GenerateNameForDimensionFromEnum(StageColumnObject stageColumn)
        {
            // If SourceColumn is not a SourceColumn or has no Enum, the null-conditional chain
            // yields null and the stage column name is used.
            var enumName = (stageColumn.SourceColumn as SourceColumn)?.Enum?.Name;
            return ClearInvalidSSASCharacters((enumName ?? stageColumn.Name).Trim());
        }

        public static string GenerateNameForCubeDimensionFromEnum(StageColumnObject stageColumn)
        {
            return ClearInvalidSSASCharacters(stageColumn.Name.Trim());
        }

        public static string GenerateIDForDimensionsFromTablesUnion(StageColumnObject stageColumn)
        {
            // Spaces are removed, but unlike the other ID builders the name is not trimmed, so
            // leading or trailing tabs are kept.
            return ClearInvalidSSASCharacters(stageColumn.Name.Replace(" ", ""));
        }

        public static string GenerateNameForDimensionFromTablesUnion(StageColumnObject stageColumn)
        {
            return ClearInvalidSSASCharacters(stageColumn.Name.Trim());
        }

        public static string GenerateNameForDimensionFromTable(SourceTable sourceTable)
        {
            return ClearInvalidSSASCharacters(sourceTable.Name.Trim());
        }
        #endregion

        #region MeasureObject name generator

        public static string GenerateMeasureID(StageColumnObject stageColumn, string parentMeasureGroupId)
        {
            // Example: Parent alias "SL", Name "Qty" and parentMeasureGroupId "MG1" give
            // "MG1_SL_Qty"; a null group id gives "SL_Qty", the same as the overload below. The
            // whole ID, group id included, is cleared once.
            string id = ((stageColumn.Parent != null) ? stageColumn.Parent.TableAlias.Replace(" ", "") + "_" : "") + stageColumn.Name.Trim().Replace(" ", "");

            return ClearInvalidSSASCharacters((parentMeasureGroupId != null) ? parentMeasureGroupId + "_" + id : id);
        }

        public static string GenerateMeasureID(StageColumnObject stageColumn)
        {
            return ClearInvalidSSASCharacters(((stageColumn.Parent != null) ? stageColumn.Parent.TableAlias.Replace(" ", "") + "_" : "") + stageColumn.Name.Trim().Replace(" ", ""));
        }

        public static string GenerateMeasureName(StageColumnObject stageColumn)
        {
            return ClearInvalidSSASCharacters(stageColumn.Name.Trim());
        }
        #endregion

        #region Dim column name generator

        public static string ClearInvalidSSASCharacters(string input)
        {
            // The character list holds no space or underscore, so both survive; callers that need
            // spaces gone remove them before calling.
            return StringExtension.ReplaceCharacters(input, ".,;'`:/\\*|?\"&%$!+=()[]{}<>", "");
        }

        public static string GenerateDwhColumnNameTablesUnion(SourceColumn sourceColumn)
        {
            return sourceColumn.Name.Trim().Replace(" ", "");
        }

        public static string GenerateDwhAditionalColumnNameTablesUnion(SourceColumn sourceColumn)
        {
            // Same as the column name above with "No" appended.
            return sourceColumn.Name.Trim().Replace(" ", "") + "No";
        }

        public static string GenerateDimensionAttributeName(string dwhColumnName)
        {
            string returnColumn = ClearInvalidSSASCharacters(dwhColumnName); //clear wrong characters

            // A result equal to "name" in any letter case gets "1" appended, so "Name" becomes
            // "Name1".
            if (returnColumn.ToLowerInvariant() == "name")
                returnColumn = returnColumn + "1";

            return returnColumn;
        }

        public static string GenerateDimensionAttributeName(StageColumnObject stageColumn)
        {
            // Digits of the parent alias are kept in order, so "SL02" gives "02".
            string onlyDigits = null;
            if (stageColumn.Parent != null && stageColumn.Parent.TableAlias != null)
                onlyDigits = new string(stageColumn.Parent.TableAlias.ToCharArray().Where(c => char.IsDigit(c)).ToArray());

            int parsedDigits;
            string columnName = null;

            // System columns return their Name unchanged, without space removal or character
            // clearing.
            if (stageColumn.IsSystem)
                columnName = stageColumn.Name;
            else
            {
                string tmpPrefix = string.Empty;

                if (stageColumn.Parent != null && !string.IsNullOrEmpty(stageColumn.Parent.Name))
                    tmpPrefix += stageColumn.Parent.Name.Replace(" ", "");

                // The digits are added only after a non-empty prefix and only when they parse as
                // an int: "02" adds "2", an alias with no digits adds nothing, and a run too long
                // for int fails to parse and adds nothing.
                if (!string.IsNullOrEmpty(tmpPrefix) && onlyDigits != null && int.TryParse(onlyDigits, out parsedDigits))
                    tmpPrefix += parsedDigits.ToString();

                // Example: Parent Name "Sales Line", alias "SL2" and Name "Unit Price" give
                // "SalesLine2_UnitPrice". With an empty Name the result is null.
                if (!string.IsNullOrEmpty(stageColumn.Name))
                    columnName = GenerateDimensionAttributeName(!string.IsNullOrEmpty(tmpPrefix) ? tmpPrefix + '_' + stageColumn.Name.Replace(" ", "") : stageColumn.Name.Replace(" ", ""));
            }

            return columnName;
        }
        #endregion

        #region Indexes name generator
        public static string GenerateWizardStageIndexNameQ(string mainIndexPrefix, string tableName)
        {
            return mainIndexPrefix + '_' + tableName;
        }

        public static string GenerateWizardStageIndexMainPrefix(object namedComponent)
        {
            // Types are compared exactly, so a subclass of these types falls through to null,
            // except FrameworkTableObject, which is matched with is and so includes subclasses. A
            // null argument throws on GetType. IDs are concatenated with no separator, such as
            // cube ID followed by measure group ID.
            if (namedComponent.GetType() == typeof(MeasureGroupObject))
            {
                var measureGroup = namedComponent as MeasureGroupObject;
                return "IX_WIZ_" + measureGroup.ParentCubeObject.AnalyticalObjectId + measureGroup.AnalyticalObjectId;
            }
            else if (namedComponent.GetType() == typeof(DimensionObject) || namedComponent.GetType() == typeof(StdDimensionObject))
            {
                var dimension = namedComponent as DimensionObject;
                return "IX_WIZ_" + dimension.AnalyticalObjectId.ToString();
            }
            else if (namedComponent.GetType() == typeof(Tabular.TabularMeasureGroupObject))
            {
                var tabularMeasureGroup = namedComponent as Tabular.TabularMeasureGroupObject;
                return "IX_WIZ_" + tabularMeasureGroup.Parent.GenerateNamedObjectId() + tabularMeasureGroup.GenerateNamedObjectId();
            }
            else if (namedComponent.GetType() == typeof(Tabular.TabularDimensionObject))
            {
                var tabularDimension = namedComponent as Tabular.TabularDimensionObject;
                return "IX_WIZ_" + tabularDimension.GenerateNamedObjectId();
            }
            else if (namedComponent is Framework.FrameworkTableObject frameworkTable)
                return "IX_WIZ_" + frameworkTable.DWHTableName;
            else
                return null;
        }

        #endregion

        #endregion

        #endregion

        #region DESERIALIZATION

        public static object DeserializeDwhDimensionObject(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Loading the JSON into a JObject first lets it be inspected and then read again. A
            // ViewBlocks property selects the multiple-tables dimension class, otherwise the
            // single-table class is used, and Populate fills the new instance from the same JSON.
            JObject jObject = JObject.Load(reader);
            JToken target = jObject["ViewBlocks"];

            if (target != null)
            {
                DwhDimensionMultipleTablesObject dwhDimension = new DwhDimensionMultipleTablesObject();
                serializer.Populate(jObject.CreateReader(), dwhDimension);

                return dwhDimension;
            }
            else
            {
                DwhDimensionSingleTableObject dwhDimension = new DwhDimensionSingleTableObject();
                serializer.Populate(jObject.CreateReader(), dwhDimension);

                return dwhDimension;
            }
        }

        #endregion

        #region Permissions

        public static PermissionLevel GetPermissionLevel(Microsoft.AnalysisServices.DatabasePermission permission)
        {
            PermissionLevel permissionLevel = PermissionLevel.None;

            // Administer outweighs everything. Otherwise Process with ReadDefinition Allowed gives
            // ReadProcess, Process alone gives Process, and ReadDefinition Allowed alone gives
            // Read; any other ReadDefinition value, such as Basic, counts as no read access,
            // leaving None.
            if (permission.Administer)
                permissionLevel = PermissionLevel.Admin;
            else
            {
                if (permission.Process)
                {
                    if (permission.ReadDefinition == ReadDefinitionAccess.Allowed)
                        permissionLevel = PermissionLevel.ReadProcess;
                    else permissionLevel = PermissionLevel.Process;
                }
                else if (permission.ReadDefinition == ReadDefinitionAccess.Allowed)
                    permissionLevel = PermissionLevel.Read;
            }

            return permissionLevel;
        }

        public static PermissionLevel GetPermissionLevel(Microsoft.AnalysisServices.Tabular.ModelPermission permission)
        {
            // None and any value not listed map to None.
            switch (permission)
            {
                case Microsoft.AnalysisServices.Tabular.ModelPermission.Read:
                    return PermissionLevel.Read;
                case Microsoft.AnalysisServices.Tabular.ModelPermission.ReadRefresh:
                    return PermissionLevel.ReadProcess;
                case Microsoft.AnalysisServices.Tabular.ModelPermission.Refresh:
                    return PermissionLevel.Process;
                case Microsoft.AnalysisServices.Tabular.ModelPermission.Administrator:
                    return PermissionLevel.Admin;
                default:
                    return PermissionLevel.None;
            }
        }

        #endregion
    }
}
