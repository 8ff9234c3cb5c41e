/*
 * Models a cube dimension that refers to a global dimension by numeric id and by code. The
 * warehouse table name comes from GlobalDimId, and the column names come from BI4Name; the
 * constructor copies BI4Name from the parent dimension. OnBI4NameChanged checks for duplicates
 * against Parent only for objects not yet added. SetAnalyticalObjectAreaNameAnnotation keeps a
 * single GlobalDimName annotation on Table and needs Table to be non-null. It fills the annotation
 * with GlobalDimCode only once the object is in its parent collection and has a DimensionObject.
 */
#region Using directives

using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
using System.Linq;

#endregion

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class CubeDimensionGlobal : CubeDimensionBase,
         ICubeDimGlobal
    {
        /// <summary>
        /// Set only by the constructor in this class; it selects the warehouse table, see
        /// GetDwhTableName.
        /// </summary>
        public int GlobalDimId { get; private set; }
        public string GlobalDimCode { get; set; }

        [JsonConstructor]
        public CubeDimensionGlobal() { }

        public CubeDimensionGlobal(TabularMeasureGroupObject parent, TabularDimensionObject parentDim, int dimId, CustObjType customizationType = CustObjType.GlobalCubeDimension) : base(parent, parentDim, customizationType)
        {
            this.GlobalDimId = dimId;
            BI4Name = parentDim.BI4Name;
        }


         
        public override bool OnBI4NameChanged()
        {
            if (base.OnBI4NameChanged())
            {
                if (!this.IsAddedInParentCollection && Parent != null)
                {
                    if (!TabularValidators.CanAdd(Parent, this, out string messageInvalidation))
                    {
                        RefreshObjectState(messageInvalidation, CustomizationObjectState.Bad_Duplicated);
                        return false;
                    }
                    RefreshObjectState("", CustomizationObjectState.OK);
                }
                return true;
            }
            return false;
        }
        protected override void SetAnalyticalObjectAreaNameAnnotation()
        {
            string annotationName = EnumHelper.GetEnumDescription(BI4AnnotationType.GlobalDimName);

            // Reuses an existing annotation with that name, so repeated calls do not add a second
            // one.
            Annotation annotation = this.Table.Annotations.FirstOrDefault(x => x.Name == annotationName);

            if (annotation == null)
            {
                annotation = new Annotation() { Name = annotationName };
                this.Table.Annotations.Add(annotation);
            }

            // When the dimension is not attached, the value is cleared to an empty string and the
            // annotation itself is kept.
            if (IsAddedInParentCollection && DimensionObject != null)
                annotation.Value = GlobalDimCode;
            else
                annotation.Value = string.Empty;

        }

        protected internal override string GetDwhFullTableName() => $@"[dim].[{GetDwhTableName()}]";
        /// <summary>
        /// For example, GlobalDimId 7 gives Dimension7, and the full name becomes
        /// [dim].[Dimension7].
        /// </summary>
        protected internal override string GetDwhTableName() => string.Format("Dimension{0}", GlobalDimId);
        internal string GetDwhColName()
        {
            // Appends ID to the result of RemoveWhiteSpaces on BI4Name, so it differs from
            // GetDwhViewColName only by that suffix.
            return BI4Name.RemoveWhiteSpaces() + "ID";
        }

        internal string GetDwhViewColName()
        {
            return BI4Name.RemoveWhiteSpaces();
        }

        public string GetAnalyticalName()
        {
            return Table != null ? Table.Name : string.Empty;
        }
        public string GetAnalyticalDimensionId()
        {
            return DimensionObject != null ? DimensionObject.GenerateNamedObjectId() : string.Empty; 
        }

        /// <summary>
        /// Always returns true; the name goes through the BI4Name setter like any other rename.
        /// </summary>
        internal bool RenameGlobalCubeDimWithInstanceName(string globalDimName)
        {
            BI4Name = globalDimName; 
            return true;
        }
         
    }
}
