/*
 * Models a cube dimension that is fed by one stage column. It exposes that column's table alias
 * and GUI name for display and builds a multi-line description from the table name, field name and
 * the base dimension info. The richest constructor sets the column first, then either binds the
 * given existing dimension or calls the overridable CreateNewDimensionObject, and finally derives
 * BI4Name from the column. GenerateDwhColumnOnFact turns the column into a fact-side DWH column
 * typed like the dimension's primary key.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using System;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class CubeDimensionFromFieldBase : CubeDimensionBase, ICubeDimFromField
    {
        #region Properties
        public StageColumnObject StageColumn { get; set; }

        [JsonIgnore]
        public string StageTableName
        {
            get
            {
                // Yields an empty string instead of null when the column, its parent or the alias
                // is missing.
                return (StageColumn != null && StageColumn.Parent != null && StageColumn.Parent.TableAlias != null) ? StageColumn.Parent.TableAlias : "";
            }
        }

        [JsonIgnore]
        public string StageColumnName
        {
            get
            {
                return StageColumn != null ? StageColumn.ColumnNameGUI : string.Empty;
            }
        }

        [JsonIgnore]
        public override string DimensionActionDescription
        {
            get
            {
                string result = string.Empty;
                if (StageColumn != null)
                {
                    if (StageColumn.Parent != null)
                        if (StageColumn.Parent.Name != null)
                            result += "Table: " + StageColumn.Parent.Name + System.Environment.NewLine;
                    if (StageColumn.Name != null)
                        result += "Field: " + StageColumn.Name + System.Environment.NewLine;
                }

                result += DimensionInfo();
                // TrimEnd removes every trailing newline character, including any left at the end
                // of DimensionInfo's output, so the text never ends with a line break.
                return result.TrimEnd(System.Environment.NewLine.ToCharArray());
            }
        }
        #endregion

        [JsonConstructor]
        public CubeDimensionFromFieldBase() { }
        public CubeDimensionFromFieldBase(TabularMeasureGroupObject parent, CustObjType customizationType) : base(parent, customizationType) { }
        public CubeDimensionFromFieldBase(TabularMeasureGroupObject parent, StageColumnObject stageColumn, CustObjType customizationType) : this(parent, customizationType)
        {
            StageColumn = stageColumn;
        }

        /// <summary>
        /// StageColumn is assigned before InitDimensionObject and name generation, and the name is
        /// generated from it.
        /// </summary>
        public CubeDimensionFromFieldBase(TabularMeasureGroupObject parent, TabularDimensionObject existingDimension, StageColumnObject stageColumnObject, CustObjType customizationType = CustObjType.BI4CubeDimFromField) : base(parent, existingDimension, customizationType)
        {
            StageColumn = stageColumnObject;

            InitDimensionObject(existingDimension);

            BI4Name = Utils.GenerateNameForCubeDimensionFromField(StageColumn);
        }


        internal override DwhColumnObject GenerateDwhColumnOnFact()
        {
            // The column type comes from the primary key of the bound dimension's DWH table, so
            // DimensionObject and its DwhDimensionObject must already be set.
            return new DwhColumnObject(StageColumn, GetFactColumnSourceColumnName(), DimensionObject.DwhDimensionObject.TablePrimaryKey.ColumnDataType, true);
        }

        private void InitDimensionObject(TabularDimensionObject existingDimensionObject)
        {
            if (existingDimensionObject != null)
                SetDimensionObject(existingDimensionObject);
            else
                CreateNewDimensionObject();
        }

        /// <summary>
        /// Empty here; InitDimensionObject calls it when no existing dimension is given, so
        /// overrides decide what a new dimension is.
        /// </summary>
        internal virtual void CreateNewDimensionObject()
        {
        }
    }
}
