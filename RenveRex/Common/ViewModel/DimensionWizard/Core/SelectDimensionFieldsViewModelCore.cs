using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Common.ViewModel.DimensionWizard.Core
{
    /// <summary>
    /// Third dimension wizard step: the columns of the dimension's stage tables, each used on the
    /// dimension or not.
    /// </summary>
    [ViewExport(typeof(SelectDimensionFieldsViewModelCore))]
    public class SelectDimensionFieldsViewModelCore : DimensionWizardStepViewModelBase, IDimensionWizardViewModelCore, IWizardViewModel, IViewModel
    {
        private List<StageTableObject> _stageTables = new List<StageTableObject>();

        /// <summary>
        /// The stage tables of the managed dimension, multidimensional or tabular.
        /// </summary>
        public List<StageTableObject> StageTables => _stageTables;

        public string ViewName => "Dimension Fields";
        public int ViewSquenceNumber => 3;

        public virtual void OnSelected()
        {
            var dimension = Parent?.DimensionObjectManaging;
            var stage = (dimension as DimensionObject)?.DwhDimensionObject?.Stage ?? (dimension as TabularDimensionObject)?.DwhDimensionObject?.Stage;
            _stageTables = stage != null ? stage.Tables.OfType<StageTableObject>().ToList() : new List<StageTableObject>();
            OnPropertyChanged(nameof(StageTables));
            CanGoNext = _stageTables.Any();
        }

        /// <summary>
        /// The columns in use become the dimension's base attributes and the dimension is rebuilt
        /// from them; the steps after this one are marked finished, this one and those before it not.
        /// </summary>
        public virtual bool? Execute()
        {
            Parent.DimensionObjectManaging?.GenerateBaseDimensionAttributes();
            Parent.DimensionObjectManaging?.Rebuild();

            MarkFollowingStepsFinished(ViewSquenceNumber);

            return true;
        }

        public virtual void Reset()
        {
            _stageTables = new List<StageTableObject>();
            OnPropertyChanged(nameof(StageTables));
        }
    }
}
