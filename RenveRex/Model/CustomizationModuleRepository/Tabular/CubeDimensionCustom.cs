/*
 * Cube dimension whose fact link is a join type plus free SQL conditions in
 * CustomFactDimensionRelation; the constructor nulls the base FactDimensionRelation. After JSON
 * load it resolves its dimension by name among dimensions that are not field-derived and not the
 * Date table; when none matches it deselects itself and reports that only if it was deployed. Name
 * changes are checked for a missing relation and then for duplicates. Languages are taken from an
 * existing role-playing dimension when one is found.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    using RenveRex.Model.CustomizationModuleRepository.Core;
    using RenveRex.Model.CustomizationModuleRepository.Deserializer;
    using RenveRex.Model.Enums;
    using Microsoft.AnalysisServices.Tabular;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Class for custom dimension used inside Fact.
    /// </summary>
    public class CubeDimensionCustom : CubeDimensionBase, ICubeDimCustom
    {
        /// <summary>
        /// Join type and SQL condition strings linking fact and dimension.
        /// </summary>
        public CustomFactDimRelation CustomFactDimensionRelation { get; set; }

        [JsonIgnore()]
        public override string DimensionActionDescription
        {
            // Dimension line, base relation text (empty while FactDimensionRelation is null, as
            // the constructor leaves it), then a header and one bullet per SQL condition.
            get
            {
                string str = string.Empty;
                str += DimensionInfo();
                str += FactDimRelationInfo();
                if (CustomFactDimensionRelation != null)
                {
                    str += "Dimension vs Fact Relation:";
                    if (CustomFactDimensionRelation.Conditions != null)
                    {
                        foreach (string sqlExpr in CustomFactDimensionRelation.Conditions)
                            str += Environment.NewLine + "\t\t● " + sqlExpr;
                    }
                }
                return str;
            }
        }

        [JsonConstructor]
        public CubeDimensionCustom()
        {
        }

        public CubeDimensionCustom(TabularMeasureGroupObject parent, TabularDimensionObject existingDim) : base(parent, existingDim, CustObjType.BI4CubeDimCustom)
        {
            // With no base relation, FactDimRelationInfo contributes nothing.
            FactDimensionRelation = null;
            CustomFactDimensionRelation = new CustomFactDimRelation();
            // Defaults the name to the chosen dimension's name, or empty when there is none.
            BI4Name = existingDim != null ? existingDim.BI4Name : string.Empty;
        }

        /// <summary>
        /// Matches on DimensionObjectName while excluding the dimensions built from fields, option
        /// fields, other columns and multiple tables, as well as the table named "Date".
        /// </summary>
        protected internal override CubeDimDeserializationStatus SetDimensionObjectAfterJsonDeserialization()
        {
            CubeDimDeserializationStatus status = CubeDimDeserializationStatus.Ok;
            var dimObj = Parent.Parent.Parent.DimensionObjects.FirstOrDefault(d => d.CustomizationType != CustObjType.BI4DimFromField
                                                                                        && d.CustomizationType != CustObjType.BI4DimFromOptionField
                                                                                        && d.CustomizationType != CustObjType.BI4DimFromOtherColumn
                                                                                        && d.CustomizationType != CustObjType.BI4DimFromMultipleTables
                                                                                        && d.Table.Name != "Date"
                                                                                        && d.BI4Name == DimensionObjectName);
            if (dimObj != null)
            {
                SetDimensionObject(dimObj);
            }
            else
            {
                // The status is reported only for deployed dimensions, but Deselect runs in both
                // cases, clearing Deploy and removing the dimension from Parent.
                if (Deploy)
                    status = CubeDimDeserializationStatus.Deselected_NoParentDim;
                Deselect();
            }

            return status;
        }

        /// <summary>
        /// For dimensions not yet added, a missing relation is checked first (skipped for cross
        /// joins), then duplicates through TabularValidators; either failure records its state and
        /// returns false, otherwise the state becomes OK.
        /// </summary>
        public override bool OnBI4NameChanged()
        {
            if (base.OnBI4NameChanged())
            {
                if (!IsAddedInParentCollection && Parent != null)
                {
                    if (CustomFactDimensionRelation.JoinType != JoinType.Cross && !CustomFactDimensionRelation.HasAnyRelationshipCondition)
                    {
                        RefreshObjectState("Relation between dimension and fact is missing!", CustomizationObjectState.Bad_MissingFactDimRelation);
                        return false;
                    }

                    string error;
                    if (!TabularValidators.CanAdd(Parent, this, out error))
                    {
                        RefreshObjectState(error, CustomizationObjectState.Bad_Duplicated);
                        return false;
                    }
                    RefreshObjectState("", CustomizationObjectState.OK);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Falls back to the dimension's own languages only when no role-playing dimension supplies
        /// them.
        /// </summary>
        protected override void InitializeLanguagesOnCubeDimensionSelected()
        {
            if (!MergeTranslationsFromExistingRolePlayingDimension())
                base.InitializeLanguagesOnCubeDimensionSelected();
        }

        /// <summary>
        /// Clears the conditions, which were written against the previously chosen dimension,
        /// before refreshing the name.
        /// </summary>
        public void OnExistingDimensionChanged()
        {
            if (CustomFactDimensionRelation != null)
                CustomFactDimensionRelation.Clear();

            RefreshBI4Name();
        }

        /// <summary>
        /// Checks role-playing use only before the dimension is added and while the name state is
        /// OK or only the relation is missing. A message is set when the model already has such
        /// tables, else null, and the change is always announced.
        /// </summary>
        protected override void RefreshRolePlayingDimensionsInfo()
        {
            if (!IsAddedInParentCollection && (NameState == CustomizationObjectState.OK || NameState == CustomizationObjectState.Bad_MissingFactDimRelation) && Parent != null && Parent.Parent != null)
            {
                IEnumerable<Table> rolePlayingDim = Parent.Parent.Parent.ModelObject.GetRolePlayingTablesOnModel(this);
                if (rolePlayingDim != null && rolePlayingDim.Count() > 0)
                {
                    RolePlayingDimensionsInfo = GenerateRolePlayingDimensionsInfoString(rolePlayingDim);
                }
                else
                    RolePlayingDimensionsInfo = null;
            }
            else
                RolePlayingDimensionsInfo = null;

            OnPropertyChanged(nameof(RolePlayingDimensionsInfo));
        }
    }
}
