using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Utility;
using System.Collections.Generic;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    /// <summary>
    /// Names a new cube of the analysis database (or a new model of the tabular database) and adds
    /// it there.
    /// </summary>
    public class AddNewCubeObjectViewModel : ViewModelBase<AddNewCubeObjectViewModel>
    {
        private readonly CustomizationAnalysisDatabase _analysisDatabase;
        private readonly CustomizationTabularDatabase _tabularDatabase;

        public ICubeObject NewCubeObject { get; private set; }

        public AddNewCubeObjectViewModel(object database, List<int> availableLanguages)
        {
            _tabularDatabase = database as CustomizationTabularDatabase;
            _analysisDatabase = database as CustomizationAnalysisDatabase;
            if (_tabularDatabase != null)
                NewCubeObject = new TabularCubeObject(_tabularDatabase, availableLanguages);
            else
                NewCubeObject = new CubeObject(_analysisDatabase);
        }

        /// <summary>
        /// Adds the cube unless the database refuses its name.
        /// </summary>
        public bool AddCubeObject()
        {
            if (_tabularDatabase != null)
            {
                if (!_tabularDatabase.CanAddCubeObject(NewCubeObject)) return false;
                _tabularDatabase.AddCubeObject(NewCubeObject);
            }
            else
            {
                if (!_analysisDatabase.CanAddCubeObject(NewCubeObject)) return false;
                _analysisDatabase.AddCubeObject(NewCubeObject);
            }
            return true;
        }
    }
}
