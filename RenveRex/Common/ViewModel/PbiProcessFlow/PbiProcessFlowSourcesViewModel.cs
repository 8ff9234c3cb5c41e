/*
 * Drives the process flow wizard step. It lists the instance's process flows, and selecting one
 * rebuilds that flow's per-datamart entries from the instance's datamart sources. Those entries
 * feed Datasources for ticking, and selecting one loads the tables of the matching instance
 * source. Commands add a flow with the next id, queue processing of the ticked sources, create a
 * daily agent job, or write the flow's command line and show it. Flow entries are matched to
 * instance sources only by DatamartId, through InstanceSource.
 */
using RenveRex.Common.View.PbiProcessFlow;
using RenveRex.Common.ViewModel.BaseClasses;
using RenveRex.Model;
using RenveRex.Model.General.PBI;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.Utility;
using RenveRex.Utility.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace RenveRex.Common.ViewModel.PbiProcessFlow
{
    /// <summary>
    /// The one step of the Power BI process flow wizard: the instance's process flows, the
    /// datamart sources each one processes, and the agent job or command line that runs it.
    /// </summary>
    [ViewExport(typeof(PbiProcessFlowSourcesViewModel))]
    public class PbiProcessFlowSourcesViewModel : PbiProcessFlowStepViewModelBase, IPbiProcessFlowWizardViewModel
    {
        private PbiDatamartProcessFlow selectedProcessFlow;
        private PbiDatasources selectedDatasource;

        [Import(typeof(ICustomizationService))]
        private ICustomizationService CustomizationService { get; set; }

        [Import(typeof(IAgentJobService))]
        private IAgentJobService AgentJobService { get; set; }

        public PbiProcessFlowSourcesViewModel()
        {
            TabCaption = "Process Flow";
            WizardButtonsVisible = Visibility.Hidden;
        }

        #region Properties
        public ObservableCollection<PbiDatamartProcessFlow> ProcessFlows => Parent?.Instance?.PbiDatamartProcessFlows;

        /// <summary>
        /// The flow lists every datamart source of the instance, the ones it processes ticked.
        /// </summary>
        public PbiDatamartProcessFlow SelectedProcessFlow
        {
            get => selectedProcessFlow;
            set
            {
                selectedProcessFlow = value;
                // Cleared first, so a null selection leaves the list empty instead of showing the
                // previous flow's sources.
                Datasources.Clear();
                if (value != null)
                {
                    // Rewrites the flow's own list in the instance's order. An existing entry with
                    // the same DatamartId is kept, with its tick, and other instance sources get a
                    // new entry from ToFlowSource. Entries for datamarts the instance no longer
                    // has are dropped. For example, instance ids 1, 2, 3 and flow entries 2, 5
                    // give entries 1 (new), 2 (kept), 3 (new). Merely selecting a flow therefore
                    // changes it.
                    value.PbiDatamartDataSources = Parent.Instance.PbiDatamartDataSources
                        .Select(x => value.PbiDatamartDataSources.FirstOrDefault(y => y.DatamartId == x.DatamartId) ?? ToFlowSource(x)).ToList();
                    foreach (PbiDatasources source in value.PbiDatamartDataSources)
                        Datasources.Add(source);
                }
                OnPropertyChanged(nameof(SelectedProcessFlow));
            }
        }

        public ObservableCollection<PbiDatasources> Datasources { get; } = new ObservableCollection<PbiDatasources>();

        public PbiDatasources SelectedDatasource
        {
            get => selectedDatasource;
            set
            {
                selectedDatasource = value;
                OnPropertyChanged(nameof(SelectedDatasource));
                // Tables come from the instance's source with the same DatamartId, not from the
                // flow's entry. Clearing the selection sets Tables to null.
                Tables = value == null ? null : CustomizationService.BindPbiDatamartSourceTables(InstanceSource(value));
                OnPropertyChanged(nameof(Tables));
            }
        }

        public List<PbiDatamartTable> Tables { get; private set; }
        #endregion

        #region Commands
        DelegateCommand _addCommand = null;
        public DelegateCommand AddCommand
        {
            get
            {
                if (_addCommand == null)
                    _addCommand = new DelegateCommand(OnAdd);
                return _addCommand;
            }
        }

        DelegateCommand _processCommand = null;
        public DelegateCommand ProcessCommand
        {
            get
            {
                if (_processCommand == null)
                    _processCommand = new DelegateCommand(OnProcess);
                return _processCommand;
            }
        }

        DelegateCommand _addAgentJobCommand = null;
        public DelegateCommand AddAgentJobCommand
        {
            get
            {
                if (_addAgentJobCommand == null)
                    _addAgentJobCommand = new DelegateCommand(OnAddAgentJob);
                return _addAgentJobCommand;
            }
        }

        DelegateCommand _generateCommandLineCommand = null;
        public DelegateCommand GenerateCommandLineCommand
        {
            get
            {
                if (_generateCommandLineCommand == null)
                    _generateCommandLineCommand = new DelegateCommand(OnGenerateCommandLine);
                return _generateCommandLineCommand;
            }
        }
        #endregion

        #region Methods
        private void OnAdd()
        {
            AddOrEditPbiProcessFlowSourceWindow window = new AddOrEditPbiProcessFlowSourceWindow(Parent.App.MainWindow);
            if (window.ShowDialog() != true)
                return;

            PbiDatamartProcessFlow flow = window.ViewModel.Source;
            // The new id is one above the highest existing id, or 1 when there are none: ids 1 and
            // 4 give 5.
            flow.ProcessFlowId = ProcessFlows.Select(x => x.ProcessFlowId).DefaultIfEmpty(0).Max() + 1;
            ProcessFlows.Add(flow);
            // Selecting the new flow runs the SelectedProcessFlow setter, which fills the flow's
            // entries from the instance.
            SelectedProcessFlow = flow;
            ChangeSaveState();
        }

        public void OnSelectDatasources()
        {
            ChangeSaveState();
        }

        /// <summary>
        /// Processes the ticked sources of the selected flow, as the flow's command line does.
        /// </summary>
        private void OnProcess()
        {
            if (SelectedProcessFlow == null)
                return;

            RunTask("Processing ...", SelectedProcessFlow.ProcessFlowName, tr =>
            {
                // Only ticked entries are queued, one processing call each, and each call gets the
                // instance's source looked up by DatamartId. With nothing ticked, the queue stays
                // empty.
                foreach (PbiDatasources source in SelectedProcessFlow.PbiDatamartDataSources.Where(x => x.IsSelected))
                    tr.AddQueue<PbiDatamartDataSource>(CustomizationService.ProcessPbiDatamartSourceTable, InstanceSource(source));
            });
        }

        private void OnAddAgentJob()
        {
            if (SelectedProcessFlow == null)
                return;

            // The job data takes the flow's name twice and the current local time as text in the
            // current culture's default format. The job is then created to run daily.
            AgentJobService.SetMainDataForAgentJob(SelectedProcessFlow.ProcessFlowName, DateTime.Now.ToString(), SelectedProcessFlow.ProcessFlowName);
            AgentJobService.CreateAgentJobforProcessFlow(AgentjobFrequency.Daily);
        }

        /// <summary>
        /// The command line starts the program on this instance with the flow's name, which
        /// processes the flow's ticked sources.
        /// </summary>
        private void OnGenerateCommandLine()
        {
            if (SelectedProcessFlow == null)
                return;

            // The path joins the current working directory with the file name of the resource
            // assembly's manifest module, so it names the running program only when that directory
            // holds it.
            string executionApp = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), Application.ResourceAssembly.ManifestModule.Name);
            // Each of the four arguments is wrapped in double quotes, and the enum value is
            // written as its name. The text is stored on the flow before the dialog opens, so the
            // dialog shows and copies it.
            SelectedProcessFlow.CommandText = string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\"", executionApp, Parent.Instance.InstanceFullName, SelectedProcessFlow.ProcessFlowName, AutoExecutionType.ProcessFlow);
            ChangeSaveState();
            new GenerateAgentJobCommandLineWindow(SelectedProcessFlow, Parent.App.MainWindow).ShowDialog();
        }

        private PbiDatamartDataSource InstanceSource(PbiDatasources source)
        {
            // First throws InvalidOperationException when the instance has no source with that
            // DatamartId.
            return Parent.Instance.PbiDatamartDataSources.First(x => x.DatamartId == source.DatamartId);
        }

        private static PbiDatasources ToFlowSource(PbiDatamartDataSource source)
        {
            // The new entry copies only the id, name, schema names and database source of the
            // instance source.
            return new PbiDatasources
            {
                DatamartId = source.DatamartId,
                FriendlyName = source.FriendlyName,
                StagingSchemaName = source.StagingSchemaName,
                MetadataSchema = source.MetadataSchema,
                DeployedSchema = source.DeployedSchema,
                PbiDatamartDatabaseDataSource = source.PbiDatamartDatabaseDataSource
            };
        }
        #endregion

        #region IWizardViewModel
        public string ViewName => "Process Flows";

        public int ViewSquenceNumber => 1;

        public bool? Execute()
        {
            return null;
        }

        public void OnSelected()
        {
            // Raising the change when the step is shown rebinds the list to the current instance's
            // flows.
            OnPropertyChanged(nameof(ProcessFlows));
        }
        #endregion
    }
}
