/*
 * Wraps an Analysis Services cube dimension attached to a measure group: it exposes the
 * dimension's name and id and rebuilds the matching measure group attributes. The constructors can
 * create a new cube dimension whose description comes from the customization type, adopt an
 * existing one, or only set the auxiliary name by version. RebuildMeasureGroupAttributes reads the
 * cube dimension's attributes, so the dimension should be linked, for example through
 * SetDimension, before it runs.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using System;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class CubeDimensionObjectGlobalDim : CubeDimensionObjectBase, ICubeDimGlobal
    {
        public string AuxiliaryDwhDimensionName { get; set; }
        public string AuxiliaryDwhDimensionSchema => "help";

        public CubeDimensionObjectGlobalDim(MeasureGroupObject parent, CustomizationType customizationType = CustomizationType.CustomGlobalCubeDim) : base(parent, customizationType)
        {
            CubeDimension.Description = EnumHelper.GetEnumDescription(CustomizationType);
        }

        public CubeDimensionObjectGlobalDim(MeasureGroupObject parent, CubeDimension existingCubeDim) : base(parent, existingCubeDim)
        {
        }

        public string GetAnalyticalName()
        {
            // Returns an empty string instead of failing when no cube dimension is attached.
            return CubeDimension is not null ? CubeDimension.Name : string.Empty;
        }

        public string GetAnalyticalDimensionId()
        {
            return CubeDimension is not null ? CubeDimension.DimensionID : string.Empty;
        }

        public CubeDimensionObjectGlobalDim(double version)
        {
            // For example, version 7.0 sets the name, while 6.5 leaves it null.
            if (version >= 7) AuxiliaryDwhDimensionName = "DimensionSetEntry";
        }

        public override void RebuildMeasureGroupAttributes()
        {
            // If no measure group dimension has this id, nothing is changed.
            var mgDimension = Parent.MeasureGroup.Dimensions.Find(AnalyticalObjectId);
            if (mgDimension is not null)
            {                
                ((RegularMeasureGroupDimension)mgDimension).Attributes.Clear();
                foreach (CubeAttribute item in CubeDimension.Attributes)
                {
                    var dimensionAttribute = item.Attribute;
                    var mgDimAttribute = ((RegularMeasureGroupDimension)mgDimension).Attributes.Add(dimensionAttribute.ID);
                    if (dimensionAttribute.Usage == AttributeUsage.Key)
                    {
                        mgDimAttribute.Type = MeasureGroupAttributeType.Granularity;                        
                        // The key attribute binds to the fact table, for example schema "dbo" and
                        // table "Sales" give "dbo_Sales", using the fact column name with spaces
                        // removed.
                        mgDimAttribute.KeyColumns.Add(new DataItem(Parent.FactObject.Schema + "_" + Parent.FactObject.DWHTableName, ColumnOnFactName.Replace(" ", ""), Utils.ConvertToOleDbTypeFactColumns("int")));                        
                    }
                    else
                    {
                        // Non-key attributes reuse the dimension attribute's own column bindings.
                        foreach (DataItem dataItem in dimensionAttribute.KeyColumns)
                        {
                            var binding = dataItem.Source as ColumnBinding;
                            mgDimAttribute.KeyColumns.Add(new DataItem(binding.TableID, binding.ColumnID, dataItem.DataType));
                        }
                    }
                }
            }
        }

        public void SetDimension(DimensionObject dimObject, string cubeDimId)
        {
            // The wrapper and the cube dimension share one id, and the cube dimension points to
            // the dimension object's ID.
            ID = cubeDimId;
            BI4Name = dimObject.BI4Name;
            CubeDimension.ID = cubeDimId;
            CubeDimension.DimensionID = dimObject.ID;
        }
    }
}
