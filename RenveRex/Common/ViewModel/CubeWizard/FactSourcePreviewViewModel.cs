/*
 * Finds the fact behind a multidimensional or tabular measure group and fills Script with its
 * generated load script. This happens once on construction and again whenever the company
 * selection changes. Each generation builds a fresh FactLoadScript from the fact's current state.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Utility;
using System.Collections.Generic;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    /// <summary>
    /// Shows the load script the wizard generates for the fact of a measure group, as it stands
    /// now, for the companies of the metadata data source.
    /// </summary>
    public class FactSourcePreviewViewModel : ViewModelBase<FactSourcePreviewViewModel>
    {
        private readonly FactObjectCore _fact;

        public InstanceTargetMode TargetMode { get; private set; }

        public IEnumerable<Company> Companies { get; private set; }

        public Company SelectedCompany { get; set; }

        private string _script;
        public string Script
        {
            get { return _script; }
            private set
            {
                _script = value;
                OnPropertyChanged("Script");
            }
        }

        public FactSourcePreviewViewModel(IMeasureGroupObject selectedMeasureGroupObject, InstanceTargetMode targetMode, object dataSource)
        {
            // Either measure group type yields its fact; any other type leaves it null, and then
            // GenerateScript returns without setting Script, which stays null.
            _fact = (FactObjectCore)(selectedMeasureGroupObject as MeasureGroupObject)?.FactObject
                    ?? (selectedMeasureGroupObject as TabularMeasureGroupObject)?.FactObject;
            TargetMode = targetMode;
            // Null when the data source is not a DatabaseDataSource.
            Companies = (dataSource as DatabaseDataSource)?.Companies;
            GenerateScript();
        }

        public void OnCompanySelectionChanged()
        {
            GenerateScript();
        }

        private void GenerateScript()
        {
            if (_fact == null)
                return;
            // A new generator is built each time, so edits to the fact show at the next
            // regeneration.
            FactLoadScript load = new FactLoadScript(_fact);
            load.GenerateScriptFromBI4Template();
            Script = load.Script;
        }
    }
}
