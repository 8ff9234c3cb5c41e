/*
 * Wraps a tabular Level inside a HierarchyObject and ties it to a source AttributeObject, whose
 * BI4Name and Column the level takes over. A new level gets a generated BI4Name. Its ordinal is
 * set by the owning hierarchy's Rebuild. After JSON loading, the owning hierarchy sets Parent
 * before calling SetPropertiesAfterJsonDeserialization, which reattaches the analytical column.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class LevelObject : CustomizationNamedMetadataObject, ILevelObject
    {
        private AttributeObject _sourceAttributeObject;
        public AttributeObject SourceAttributeObject
        {
            get
            {
                return _sourceAttributeObject;
            }
            set
            {
                _sourceAttributeObject = value;
                // Only raises the change event. OnSourceAttributeObjectChanged must be called to
                // sync the name and the analytical column.
                OnPropertyChanged("SourceAttributeObject");
            }
        }
        [JsonIgnore]
        public HierarchyObject Parent { get; set; }
        [JsonIgnore]
        public Level Level
        {
            get { return AnalyticalMetadataObject as Level; }
        }

        public LevelObject() : base()
        {
            CreateDefaultAnalyticalObject("Level");
        }
        public LevelObject(HierarchyObject parent) : base(CustObjType.BI4Level)
        {            
            if (parent != null)
            {
                this.Parent = parent;
                this.InitializeLanguagesFromParentComponentObject(parent);
            }
            // Same naming loop as the hierarchy. With 3 existing levels, the first try is
            // BI4Level4.
            this.BI4Name = string.Empty;
            int newNameIndex = (parent != null ? parent.HierarchyLevels.Count : 0) + 1;
            while (NameState != 0)
            {
                this.BI4Name = "BI4Level" + newNameIndex;
                newNameIndex++;
            }
        }
        public override void SetPropertiesAfterJsonDeserialization()
        {
            base.SetPropertiesAfterJsonDeserialization();
            // Level.Column is rebuilt from the source attribute because the analytical object is
            // not restored with it.
            SetAnalyticalSourceColumn();
        }
        #region Object behaviours methods
        public override bool OnBI4NameChanged()
        {
            if (base.OnBI4NameChanged())
            {
                //Validators
                //Object Add
                if (!this.IsAddedInParentCollection && this.Parent != null)
                {                    
                    if (!TabularValidators.CanAdd(Parent, this, out string erreurMsg))
                    {
                        base.RefreshObjectState(erreurMsg, CustomizationObjectState.Bad_Duplicated);
                        return false;
                    }
                    base.RefreshObjectState("", CustomizationObjectState.OK);
                    
                }
                return true;
            }
            else
                return false;
        }
        #region Builder methods
        public bool IsLevelOkStructured()
        {
            if (this.IsAddedInParentCollection)
            {
                if (this.NameState != CustomizationObjectState.OK) return false;
                // An added level without a source attribute has no column and is not well-formed.
                if (SourceAttributeObject == null) return false;
            }
            return true;
        }
        public void Rebuild(int ordinal)
        {
            if(this.Level != null)
                this.Level.Ordinal = ordinal;
        }
        #endregion
        #region AMO related methods
        /// <summary>
        /// Clearing the attribute empties the name, which re-runs the name checks, and also clears
        /// Level.Column.
        /// </summary>
        public void OnSourceAttributeObjectChanged()
        {
            if (this.SourceAttributeObject == null)
                this.BI4Name = string.Empty;
            else
                this.BI4Name = this.SourceAttributeObject.BI4Name;
            SetAnalyticalSourceColumn();
        }
        private void SetAnalyticalSourceColumn()
        {   
            if(this.Level != null)
            {
                if (this.SourceAttributeObject != null)
                    this.Level.Column = this.SourceAttributeObject.Column;
                else
                    this.Level.Column = null;
            }
        }
        #endregion
        #endregion
        public override int GetInstanceDefaultLanguageCode()
        {
            // Needs level to hierarchy to dimension to the dimension's Parent, with every link
            // set.
            return this.Parent.Parent.Parent.CustomizationDataSource.InstanceDefaultLanguage;
        }
        #region AMO related methods
        public override void OnAnalyticalComponentRemovedFromParentCollection()
        {
            // Keeps a cloned copy of the Level before the base removal handling, as the hierarchy
            // does.
            if (this.Level != null) this.AnalyticalMetadataObject = this.Level.Clone();

            base.OnAnalyticalComponentRemovedFromParentCollection();
        }
        #endregion
    }
}
