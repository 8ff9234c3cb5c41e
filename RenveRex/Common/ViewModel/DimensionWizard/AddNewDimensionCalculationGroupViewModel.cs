/*
 * Backs a dialog that adds or edits a calculation-group dimension on a tabular customization
 * database. The constructor builds an empty working object. When an existing group is passed, it
 * copies that group's name into the working object and fills the TMSL text from it. The bound UI
 * edits the name and TmslCommand and calls RefreshButtonProperties so the add button is
 * re-evaluated. AddDimCalcGroup then parses the script into the working object and hands it to
 * Parent.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using System;
using System.Collections.Generic;

namespace RenveRex.Common.ViewModel.DimensionWizard
{
    public class AddNewDimensionCalculationGroupViewModel : ViewModelBase<AddNewDimensionCalculationGroupViewModel>
    {
        private string _tmslCommand = string.Empty;

        private string _title = string.Empty;
        private bool _editMode = false;

        public TabularDimCalcGroupObject CalcGroupObject
        {
            get;
            protected set;
        }

        public string TmslCommand
        {
            get { return this._tmslCommand; }
            set { this._tmslCommand = value;
                OnPropertyChanged("TmslCommand");
            }
        }

        public CustomizationTabularDatabase Parent
        {
            get;
            private set;
        }

        public virtual bool IsAddButtonEnabled
        {
            get 
            {
                // The null-conditional comparison yields false while no working object exists, so
                // the button stays disabled instead of throwing.
                return CalcGroupObject?.NameState == CustomizationObjectState.OK;
            }
        }
        public string Title
        {
            get { return this._title; }
        }
        public bool EditMode
        {
            get { return this._editMode; }
        }
        public AddNewDimensionCalculationGroupViewModel(object parent, List<int> availableLanguages, object calcGroup = null)
        {
            // Parent becomes null when the passed object is not a CustomizationTabularDatabase.
            Parent = parent as CustomizationTabularDatabase;
            CalcGroupObject = new TabularDimCalcGroupObject(Parent, availableLanguages,CustObjType.BI4DimFromCalculationGroup);

            if (calcGroup == null)
            {
                _title = "Add a new Calculation Group";
            }
            else
            {
                CalcGroupObject.BI4Name = (calcGroup as TabularDimCalcGroupObject).BI4Name;

                TmslCommand = (calcGroup as TabularDimCalcGroupObject).CreateTmslCommand("DatabaseName");
                _title = "Edit Calculation Group";
                _editMode = true;
            }
            // Raises the change notification so bindings read the enabled state of the freshly
            // built object.
            RefreshButtonProperties();
        }

        public void RefreshButtonProperties()
        {
            OnPropertyChanged("IsAddButtonEnabled");
        }
        public bool AddDimCalcGroup()
        {
            try
            {
                // The script is parsed before the object is added, so a failing script leaves
                // Parent untouched and surfaces as the error message below.
                CalcGroupObject.CreateFromTmslCommandScript(TmslCommand);
                Parent.AddDimensionCalcGroupObject(CalcGroupObject);
                return true;
            }
            catch (Exception ex)
            {
                WindowMessage.ShowError("Cannot create object. " + ex.Message, false, System.Windows.MessageBoxButton.OK);
                return false;
            }
        }
    }
}
