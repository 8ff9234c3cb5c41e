/*
 * Runs the wizard's last step, which deploys the edited dimension and then optionally processes
 * it. DeployCommand starts the sequence, and the AutoDeploy and AutoProcess flags decide which
 * stages run. Deployment runs on a TaskRunner. Its finish callback either completes the step or
 * chains into Process, which runs a second TaskRunner for the dimension captured by OnSelected.
 * The shared _runner field always holds the runner of the stage in progress, so CancelCommand
 * reaches deploy or process alike. Both stages share one cancel handler and one failure handler.
 */
namespace RenveRex.Common.ViewModel.DevelopmentWizard
{
	using System;
	using System.ComponentModel.Composition;
	using RenveRex.Model;
	using RenveRex.Model.Interface;
	using RenveRex.Model.Interface.Wizard;
	using RenveRex.Model.UI;
	using RenveRex.TaskNew;
	using RenveRex.Utility;
	using RenveRex.Data;
	using RenveRex.Data.Module;

	[ViewExport(typeof (DeployProcessStepViewModel))]
	public partial class DeployProcessStepViewModel : DevelopmentWizardViewModelBase, IDevelopmentWizardViewModel, IWizardViewModel, IViewModel
	{
		private string executionString = "Deploying...";
		/// <summary>
		/// Both commands are created on first access by their getters and reused afterwards.
		/// </summary>
		private DelegateCommand _cancelCommand = null;
		private DelegateCommand _deployCommand = null;
		/// <summary>
		/// Null until the first deploy; each stage replaces it with its own runner.
		/// </summary>
		private TaskRunner _runner;
		[Import]
		private Lazy<IProcessService> processService;
		[Import]
		private Lazy<IDeploymentService> deploymentService;
		/// <summary>
		/// Set by OnSelected from the attributes step; Process needs it to hold a
		/// Microsoft.AnalysisServices.Dimension.
		/// </summary>
		private object anaylsisDimension;
		/// <summary>
		/// By default only deployment runs: autoDeploy is true and autoProcess is false.
		/// </summary>
		private bool autoProcess = false;
		private bool autoDeploy = true;

		[Import("AppInstance")]
		private AppInstance global { get; set; }
		private ProcessExecutionPlan selectedProcessExecutionPlan
		{
			get
			{
				return global.Instance.SelectedProcessExecutionPlan;
			}
		}
		[Import("AppInstance")]
		private AppInstance App { get; set; }

		public string ExecutionString { get { return executionString; } set { executionString = value; OnPropertyChanged("ExecutionString"); } }

		public DelegateCommand CancelCommand
		{
			get
			{
				if (_cancelCommand == null)
					_cancelCommand = new DelegateCommand(OnCancelCommand);

				return _cancelCommand;
			}
		}

		public DelegateCommand DeployCommand
		{
			get
			{
				if (_deployCommand == null)
					_deployCommand = new DelegateCommand(OnDeployCommand);

				return _deployCommand;
			}
		}

		private void OnCancelCommand()
		{
			// Does nothing before the first deploy or once the current runner has stopped
			// executing.
			if (_runner != null)
				if (_runner.IsExecuting)
				{
					_runner.Cancel();
				}
		}

		private void OnDeployCommand()
		{
			Deploy();
		}

		/// <summary>
		/// Deploys the edited dimension when AutoDeploy is set; DeployFinished then starts
		/// processing when AutoProcess is set.
		/// </summary>
		private void Deploy()
		{
			IsExecuting = true;
			CanGoNext = false;
			OnTaskStarted(true);
			// With deployment off, the finish callback is called directly and synchronously, so a
			// process-only run still goes through the same chain.
			if (!AutoDeploy)
			{
				DeployFinished(null);
				return;
			}
			ExecutionString = "Deploying...";
			_runner = new TaskRunner(null, DeployFinished, DeployCanceled, DeployException);
			_runner.AddQueue(deploymentService.Value.DeployEditedDimension);
			_runner.Run();
		}

		/// <summary>
		/// Processes the dimension taken from the attributes step.
		/// </summary>
		private void Process()
		{
			IsExecuting = true;
			ExecutionString = "Processing...";
			// The as-cast yields null if OnSelected stored nothing or another type, and reading ID
			// then throws. The ID is copied into a local so the queued lambda does not read the
			// field later.
			string dimensionId = (anaylsisDimension as Microsoft.AnalysisServices.Dimension).ID;
			_runner = new TaskRunner(null, OnProcessFinsihed, DeployCanceled, DeployException);
			_runner.AddQueue(token => processService.Value.ProcessDimensions(new System.Collections.Generic.List<string> { dimensionId }, token));
			_runner.Run();
		}


		private void DeployFinished(object param)
		{

			IsExecuting = false;
			ShowInfoColumn = true;
			OnPropertyChanged("CanGoNext");
			// IsExecuting was cleared above even when processing follows, because Process sets it
			// again. Without auto-process the step completes here; with it, completion waits for
			// OnProcessFinsihed.
			if (!autoProcess)
			{
				DeployProcessFInished();
				App.RefreshView<PropertiesViewModel>("");
				OnTaskExecuted(true);
				CanGoNext = true;
			}
			else
			{
				Process();
			}


		}
		private void DeployProcessFInished()
		{
			IsExecuting = false;
			// The message is chosen from both flags. For example, deploy on and process off gives
			// the deploy-only text; with both off no branch runs and no success message is shown.
			if (AutoProcess && AutoDeploy)
			{
				OnShowSuccess(true, "Deploy and process finished!", "Deploy and process have successfully finished. You may close the wizard.");
				LoggerService.LogInfo("INFO_108", true);
			}
			else if (AutoDeploy)
			{
				OnShowSuccess(true, "Deploy finished!", "Deploy has successfully finished. You may close the wizard.");
				LoggerService.LogInfo("INFO_109", true);
			}
			else if (AutoProcess)
			{
				OnShowSuccess(true, "Process finished!", "Process has successfully finished. You may close the wizard.");
				LoggerService.LogInfo("INFO_109", true);
			}
		}
		private void OnProcessFinsihed(object param)
		{
			ShowInfoColumn = true;
			OnPropertyChanged("CanGoNext");
			DeployProcessFInished();
			OnTaskExecuted(true);
			CanGoNext = true;
			App.RefreshView<PropertiesViewModel>("");
		}

		public bool AutoProcess
		{
			get
			{
				return autoProcess;
			}
			set
			{
				autoProcess = value;
				OnPropertyChanged("AutoProcess");
			}
		}

		public bool AutoDeploy
		{
			get
			{
				return autoDeploy;
			}
			set
			{
				autoDeploy = value;
				OnPropertyChanged("AutoDeploy");
			}
		}

		/// <summary>
		/// Failure and cancel both end the task with false; only failure logs its payload.
		/// </summary>
		private void DeployException(object param)
		{

			IsExecuting = false;
			OnTaskExecuted(false);
			LoggerService.LogMessage(param);
		}

		private void DeployCanceled(object param)
		{

			IsExecuting = false;
			OnTaskExecuted(false);

		}

		public string ViewName
		{
			get
			{
				return "Step 6: Submit changes";
			}
		}

		public int ViewSquenceNumber
		{
			get
			{
				return 6;
			}
		}

		/// <summary>
		/// Returns true at once and starts no work, since deployment is driven by DeployCommand.
		/// Earlier steps instead queue a task and return null.
		/// </summary>
		public bool? Execute()
		{
			return true;
		}

		/// <summary>
		/// Must run before a process stage, because Process reads the dimension stored here.
		/// </summary>
		public void OnSelected()
		{
			AttributesStepViewModel atm = App.GetViewModel<AttributesStepViewModel>();
			anaylsisDimension = atm.AnalysisDimension;
		}


		public void Reset()
		{

		}
	}
}
