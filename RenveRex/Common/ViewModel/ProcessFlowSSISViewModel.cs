/*
 * Specializes the process flow tab for SSIS plans. The plan list and the selected plan come from
 * the instance's SSIS properties. The selected module type, kept on the plan, filters both the
 * step grid and the ordered step list. Changing the module type refreshes the grid view and
 * announces the filtered list. SetProcessFlowSteps also announces the module types, since both
 * follow the plan.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using RenveRex.Model;
using RenveRex.Module.Classes.Base;
using RenveRex.Model.UI;
using RenveRex.Module.Classes.Base;

namespace RenveRex.Common.ViewModel
{
    /// <summary>
    /// Tab of the SSIS process flow: as the process flow tab, on the instance's selected SSIS plan,
    /// with the steps shown for one module type at a time (all when none is selected).
    /// </summary>
    [ViewExport(typeof(ProcessFlowSSISViewModel))]
    public class ProcessFlowSSISViewModel : ProcessFlowViewModel
    {
        public ProcessFlowSSISViewModel()
        {
            TabCaption = "Process Flow SSIS";
            // With no module type selected, every step passes. Otherwise a step passes only when
            // its module type's name equals the selected one, so a step without a module type is
            // hidden unless the selected name is itself null.
            PlanSteps.Filter += (s, e) => e.Accepted = SelectedModuleType == null || ((ProcessExecutionStep)e.Item).ModuleType?.ModuleName == SelectedModuleType.ModuleName;
        }

        public override ObservableCollection<ProcessExecutionPlan> ProcessExecutionPlans
        {
            get { return Instance != null ? Instance.ProcessExecutionSSISPlans : null; }
        }

        protected override ProcessExecutionPlan Plan
        {
            get { return Instance != null ? Instance.SelectedProcessExecutionSSISPlan : null; }
            set { Instance.SelectedProcessExecutionSSISPlan = value; }
        }

        public Popup PopupSSISModType { get; set; }

        public Popup PopupSSISStep { get; set; }

        /// <summary>
        /// The steps selected in the step grid, kept on the plan.
        /// </summary>
        public ObservableCollection<ProcessExecutionStep> SelectedSteps
        {
            get { return Plan != null ? Plan.SelectedSteps : null; }
            set
            {
                if (Plan != null)
                    Plan.SelectedSteps = value;
                OnPropertyChanged(nameof(SelectedSteps));
            }
        }

        public ProcessExecutionPlan SelectedExecutionSSISPlan
        {
            get { return SelectedExecutionPlan; }
            set { SelectedExecutionPlan = value; OnPropertyChanged(nameof(SelectedExecutionSSISPlan)); }
        }

        public List<ModuleTypeModel> ModuleTypes
        {
            // A new list sorted by OrderID is built on each read. With no plan it is empty.
            get { return Plan != null ? Plan.ModuleTypes.OrderBy(m => m.OrderID).ToList() : new List<ModuleTypeModel>(); }
        }

        public ModuleTypeModel SelectedModuleType
        {
            get { return Plan != null ? Plan.SelectedModuleType : null; }
            set
            {
                if (Plan != null)
                    Plan.SelectedModuleType = value;
                // Refreshing the view re-runs the grid filter, since changing the module type does
                // not do so by itself.
                if (PlanSteps.View != null)
                    PlanSteps.View.Refresh();
                OnPropertyChanged(nameof(SelectedModuleType));
                OnPropertyChanged(nameof(GetFilteredModuleSteps));
            }
        }

        /// <summary>
        /// The steps of the selected module type, in run order.
        /// </summary>
        public List<ProcessExecutionStep> GetFilteredModuleSteps
        {
            get
            {
                if (Plan == null)
                    return new List<ProcessExecutionStep>();
                // Uses the same match as the grid filter, then sorts by SequenceNumber. With no
                // plan the list is empty.
                return Plan.Steps.Where(x => SelectedModuleType == null || x.ModuleType?.ModuleName == SelectedModuleType.ModuleName).OrderBy(x => x.SequenceNumber).ToList();
            }
        }

        public override void SetProcessFlowSteps()
        {
            // The base sets the grid's source first. The module types and filtered steps are then
            // announced, since both depend on the new plan.
            base.SetProcessFlowSteps();
            OnPropertyChanged(nameof(ModuleTypes));
            OnPropertyChanged(nameof(GetFilteredModuleSteps));
        }
    }
}
