/*
 * Base for cube dimension items tied to one stage column. It holds the column, derives the table,
 * column and description text from it, and binds an existing dimension object or creates one from
 * the column. After JSON load, a dimension built from a field or an option field has its matching
 * DWH column renamed to the stage column name without spaces. Derived items override
 * SetDimensionObject and DeleteScriptsAndConfigFile to change binding and file cleanup.
 */
using System;
using System.Linq;
using System.Windows;

using Newtonsoft.Json;
using Microsoft.AnalysisServices;

using RenveRex.Model.Enums;
using RenveRex.Model.CustomizationModuleRepository.Core;


namespace RenveRex.Model.CustomizationModuleRepository
{
    public class CubeDimensionObjectFromFieldBase : CubeDimensionObjectBase, ICubeDimFromField
    {
        #region Properties
        /// <summary>
        /// Serialized with the item. The derived name properties, description text and dimension
        /// creation all read from this column.
        /// </summary>
        public StageColumnObject StageColumn { get; set; }
        #endregion
        #region Properties
        /// <summary>
        /// The stage table's alias, or an empty string when the column, its table or the alias is
        /// missing.
        /// </summary>
        [JsonIgnore]
        public string StageTableName
        {
            get { return (StageColumn != null && StageColumn.Parent != null && StageColumn.Parent.TableAlias != null) ? StageColumn.Parent.TableAlias : ""; }
        }

        [JsonIgnore]
        public string StageColumnName
        {
            // The column's GUI name, or an empty string when there is no column.
            get { return StageColumn != null ? StageColumn.ColumnNameGUI : string.Empty; }
        }

        [JsonIgnore]
        public override string DimensionActionDescription
        {
            // Adds "Table:" and "Field:" lines when those names exist, then DimensionInfo. The
            // TrimEnd call removes every trailing carriage return and line feed character. For
            // example, "Table: Sales\r\nField: Qty\r\n" plus an empty DimensionInfo becomes
            // "Table: Sales\r\nField: Qty".
            get
            {
                string description = string.Empty;

                if (StageColumn != null)
                {
                    if (StageColumn.Parent != null && StageColumn.Parent.Name != null)
                        description = description + "Table: " + StageColumn.Parent.Name + Environment.NewLine;
                    if (StageColumn.Name != null)
                        description = description + "Field: " + StageColumn.Name + Environment.NewLine;
                }

                description += DimensionInfo();

                return description.TrimEnd(Environment.NewLine.ToCharArray());
            }
        }
        #endregion
        #region Constructors/Init
        [JsonConstructor]
        public CubeDimensionObjectFromFieldBase()
        {
        }

        public CubeDimensionObjectFromFieldBase(MeasureGroupObject parent,
                                                StageColumnObject stageColumn,
                                                string id,
                                                DimensionObject existingDim,
                                                CustomizationType customizationType) : base(parent, customizationType)
        {
            // StageColumn is assigned before SetDimensionObject, because creating a missing
            // dimension object reads it.
            StageColumn = stageColumn;
            SetDimensionObject(existingDim, id);
        }

        public CubeDimensionObjectFromFieldBase(MeasureGroupObject parent,
                                                StageColumnObject stageColumn,
                                                CustomizationType customizationType) : base(parent, customizationType)
        {
            // Creates an item without binding any dimension object.
            StageColumn = stageColumn;
        }
        #endregion
        #region Methods
        #region Protected
        /// <summary>
        /// Matches the DWH column whose stage column's source column ID equals this StageColumn's
        /// ID, so StageColumn must be set for field-based dimensions. For example, a stage column
        /// named "Order Date" renames that column to "OrderDate".
        /// </summary>
        internal override void SetDimensionObjectAfterJsonDeserialization(DimensionObject existingDim)
        {
            base.SetDimensionObjectAfterJsonDeserialization(existingDim);

            if (existingDim != null && (existingDim.CustomizationType == CustomizationType.CustomDimFromField ||
               existingDim.CustomizationType == CustomizationType.CustomDimFromOptionField))
            {
                DwhColumnObject dwhColumn = existingDim.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.StageColumn != null && x.StageColumn.SourceColumn != null && x.StageColumn.SourceColumn.ID == StageColumn.ID);

                if (dwhColumn != null)
                    dwhColumn.SetColumnName(StageColumn.Name.Replace(" ", ""));
            }
        }

        //Sets the dimension object for an existing CubeDimensionObjectFromField / CubeDimensionObjectFromFieldBase
        protected virtual void SetDimensionObject(DimensionObject dimObj, string id)
        {
            // A null dimObj with no StageColumn leaves the current binding unchanged.
            if (dimObj != null)
            {
                this.DimensionObject = dimObj;
            }
            else
            {
                // a dimObj with the saved id wasn't found
                if (StageColumn != null)
                {
                    CreateNewDimensionObject(id, StageColumn);
                }
            }
        }

        protected virtual void SetDimensionObject(DimensionObject dimObj)
        {
        }

        /// <summary>
        /// Does nothing here; CubeDimensionObjectFromField overrides it to delete the generated
        /// folders and files.
        /// </summary>
        protected virtual void DeleteScriptsAndConfigFile(string dimensionId)
        {
            //base implementation - empty
        }
        #endregion
        #endregion
    }
}
