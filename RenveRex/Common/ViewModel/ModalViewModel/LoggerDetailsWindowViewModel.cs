using RenveRex.Utility;

namespace RenveRex.Common.ViewModel.ModalViewModel
{
    /// <summary>
    /// Behind the window that shows one log message in full; the window chooses its error, warning
    /// or information panel from the kind of CurrentMessage.
    /// </summary>
    public class LoggerDetailsWindowViewModel
    {
        public LoggerDetailsWindowViewModel(LogMessage currentMessage)
        {
            CurrentMessage = currentMessage;
        }

        public LogMessage CurrentMessage { get; }
    }
}
