using RenveRex.Model.General.PBI;
using RenveRex.Utility;
using System.Windows;

namespace RenveRex.Common.ViewModel.PbiProcessFlow
{
    /// <summary>
    /// Shows the agent job step of a process flow: its step type, the account it runs as and the
    /// command line, which can be copied to the clipboard.
    /// </summary>
    public class GenerateAgentJobCommandLineViewModel : ViewModelBase<GenerateAgentJobCommandLineViewModel>
    {
        public GenerateAgentJobCommandLineViewModel() : this(new PbiDatamartProcessFlow())
        {
        }

        public GenerateAgentJobCommandLineViewModel(PbiDatamartProcessFlow pbiDatamartProcessFlow)
        {
            ProcessFlow = pbiDatamartProcessFlow;
        }

        public PbiDatamartProcessFlow ProcessFlow { get; private set; }

        public string Title => "Agent job command line of " + ProcessFlow.ProcessFlowName;

        DelegateCommand _copyCommand = null;
        public DelegateCommand CopyCommand
        {
            get
            {
                if (_copyCommand == null)
                    _copyCommand = new DelegateCommand(() => Clipboard.SetText(ProcessFlow.CommandText));
                return _copyCommand;
            }
        }
    }
}
