/*
 * Backs the add-dimension window and creates a working dimension object whose concrete type
 * depends on the server target mode. Tabular and XMLA-endpoint targets get a tabular dimension,
 * and all other modes get a multidimensional one. The view binds the name and DimensionType. Name
 * edits go through OnDimensionNameChanged and type changes through
 * DimensionTypeSelectionChangedCommand, and both push the change into the working object.
 * AddDimension then attaches that object to DimParentObject.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Common.ViewModel.DimensionWizard
{
    public class AddNewDimensionWindowViewModel : ViewModelBase<AddNewDimensionWindowViewModel>
    {
        /// <summary>
        /// Defaults to SingleTable, which matches the from-table type the constructor gives the
        /// working object, so no type-change call is needed before the first selection.
        /// </summary>
        private DimensionType _dimensionType = DimensionType.SingleTable;
        private DelegateCommand _dimensionTypeSelectionChangedCommand;

        public IDimensionObject NewDimensionObjectCore
        {
            get;
            protected set;
        }

        public IDatabaseObject DimParentObject
        {
            get;
            private set;
        }  
        public DimensionType DimensionType
        {
            get { return _dimensionType; }
            set
            {
                _dimensionType = value;
                OnPropertyChanged("DimensionType");
            }
        }
        public bool IsAddButtonEnabled
        {
            // Enabled only while the working object reports its name as valid. The view learns of
            // changes through the notification raised in OnDimensionNameChanged.
            get { return (this.NewDimensionObjectCore as IWizValidator).NameState == CustomizationObjectState.OK; }
        }

        public IEnumerable<DimensionType> AvailableDimensionTypes
        {
            // Lists every DimensionType value, so a new enum member appears in the selector.
            // OnDimTypeChanged does nothing for values other than SingleTable and MultipleTables.
            get { return Enum.GetValues(typeof(DimensionType)).Cast<DimensionType>(); }
        }
        public DelegateCommand DimensionTypeSelectionChangedCommand
        {
            get
            {
                // Created lazily on first access and then reused, so every binding gets the same
                // command instance.
                if (_dimensionTypeSelectionChangedCommand == null)
                    _dimensionTypeSelectionChangedCommand = new DelegateCommand(OnDimTypeChanged);

                return _dimensionTypeSelectionChangedCommand;
            }
        }
        public AddNewDimensionWindowViewModel(IDatabaseObject dimParentObject, InstanceTargetMode targetMode, List<int> availableLanguages)
        {
            DimParentObject = dimParentObject;

            if (targetMode == InstanceTargetMode.Analysis_Tabular || targetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                this.NewDimensionObjectCore = new TabularDimensionObject(dimParentObject as CustomizationTabularDatabase, CustObjType.BI4DimFromTable, availableLanguages,true);
            else
                this.NewDimensionObjectCore = new DimensionObject(dimParentObject as CustomizationAnalysisDatabase, CustomizationType.CustomDimFromTable, availableLanguages);
        }

        public void OnDimensionNameChanged()
        {
            OnPropertyChanged("IsAddButtonEnabled");

            // This is an exact type comparison, so only a TabularDimensionObject itself gets the
            // name pushed into it, not a subclass.
            if (this.NewDimensionObjectCore.GetType() == typeof(TabularDimensionObject))
                (this.NewDimensionObjectCore as TabularDimensionObject).ChangeDimensionName(this.NewDimensionObjectCore.BI4Name);
        }      
        private void OnDimTypeChanged()
        {
            // Maps the selected DimensionType onto the customization type of whichever core object
            // the constructor created. It matches exact types, so a subclass instance is left
            // unchanged.
            Type coreType = NewDimensionObjectCore.GetType();
            if (coreType == typeof(TabularDimensionObject))
            {
                if (DimensionType == DimensionType.SingleTable)
                    (NewDimensionObjectCore as TabularDimensionObject).ChangeDimensionType(CustObjType.BI4DimFromTable);
                else if (DimensionType == DimensionType.MultipleTables)
                    (NewDimensionObjectCore as TabularDimensionObject).ChangeDimensionType(CustObjType.BI4DimFromMultipleTables);
            }
            else if (coreType == typeof(DimensionObject))
            {
                // MultipleTables maps to a tables-union dimension for multidimensional models.
                if (DimensionType == DimensionType.SingleTable)
                    (NewDimensionObjectCore as DimensionObject).ChangeDimensionType(CustomizationType.CustomDimFromTable);
                else if (DimensionType == DimensionType.MultipleTables)
                    (NewDimensionObjectCore as DimensionObject).ChangeDimensionType(CustomizationType.CustomDimFromTablesUnion);
            }
        }
        public bool AddDimension()
        {
            try
            {
                this.DimParentObject.AddDimensionObject(this.NewDimensionObjectCore);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
