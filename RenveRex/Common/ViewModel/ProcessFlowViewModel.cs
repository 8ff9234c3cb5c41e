using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.UI;

namespace RenveRex.Common.ViewModel
{
    /// <summary>
    /// Tab that shows the steps of the instance's selected process flow. The plan and its steps
    /// are the instance's own, so what the grid edits is what the instance saves and runs.
    /// </summary>
    [ViewExport(typeof(ProcessFlowViewModel))]
    public class ProcessFlowViewModel : WorkspaceViewModel, ITabViewModel
    {
        public ProcessFlowViewModel()
        {
            TabCaption = "Process Flow";
            PlanSteps = new CollectionViewSource();
        }

        [Import("AppInstance")]
        protected AppInstance App { get; set; }

        public RalreTo Instance
        {
            get { return App != null ? App.Instance : null; }
        }

        public Popup Popup { get; set; }

        /// <summary>
        /// Its Source is the selected plan's step list, set by SetProcessFlowSteps (on each Refresh).
        /// </summary>
        public CollectionViewSource PlanSteps { get; private set; }

        public virtual ObservableCollection<ProcessExecutionPlan> ProcessExecutionPlans
        {
            get { return Instance != null ? Instance.ProcessExecutionPlans : null; }
        }

        protected virtual ProcessExecutionPlan Plan
        {
            get { return Instance != null ? Instance.SelectedProcessExecutionPlan : null; }
            set { Instance.SelectedProcessExecutionPlan = value; }
        }

        public ProcessExecutionPlan SelectedExecutionPlan
        {
            get { return Plan; }
            set
            {
                Plan = value;
                SetProcessFlowSteps();
                OnPropertyChanged(nameof(SelectedExecutionPlan));
            }
        }

        public ProcessExecutionStep SelectedStep
        {
            get { return Plan != null ? Plan.SelectedStep : null; }
            set
            {
                if (Plan != null)
                    Plan.SelectedStep = value;
                OnPropertyChanged(nameof(SelectedStep));
            }
        }

        /// <summary>
        /// Shows the steps of the selected plan (none when no plan is selected). The view is
        /// rebuilt, as the plan's list (the same list after steps are added or removed) tells no
        /// change itself.
        /// </summary>
        public virtual void SetProcessFlowSteps()
        {
            PlanSteps.Source = Plan != null ? Plan.Steps : new List<ProcessExecutionStep>();
            if (PlanSteps.View != null)
                PlanSteps.View.Refresh();
            OnPropertyChanged(nameof(PlanSteps));
            OnPropertyChanged(nameof(SelectedStep));
        }

        /// <summary>
        /// A refresh (an instance opened, a flow chosen in the ribbon) shows the steps of the plan
        /// selected then.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
            SetProcessFlowSteps();
            base.Refresh(propertyName);
        }

        /// <summary>
        /// Commits an edit still open in the grid and numbers the steps in the order shown, so the
        /// instance holds the flow as the user left it.
        /// </summary>
        public void UpdateCurrentProcessFlow()
        {
            IEditableCollectionView view = PlanSteps.View as IEditableCollectionView;
            if (view != null && view.IsEditingItem)
                view.CommitEdit();
            if (Plan != null)
                Plan.RefreshIndexes();
        }
    }
}
