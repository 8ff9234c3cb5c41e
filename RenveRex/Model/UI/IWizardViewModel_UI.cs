/*
 * Contract for a wizard page view model. It covers task start and finish events, info, warning and
 * success messages, navigation flags, a sequence number, a nullable Execute result and WPF button
 * visibility.
 */
using System.Windows;
using System.Windows.Controls;
using RenveRex.Model.Interface;

namespace RenveRex.Model.UI
{
    public delegate void TaskStartedEventHandler(bool showInfo);
    public delegate void TaskExecutedEventHandler(bool goNext);
    /// <summary>
    /// All three parameters have defaults: show is true and both strings are empty, so a bare
    /// invocation is allowed.
    /// </summary>
    public delegate void InfoEventHandler(bool show = true, string title = "", string description = "");
    public interface IWizardViewModel : IViewModel
    {
        event TaskExecutedEventHandler TaskExecuted;
        event TaskStartedEventHandler TaskStarted;
        event AddContentToInfoGrid AddInfoContent;
        IProgressView WizardProgress { get; set; }
        event InfoEventHandler ShowInfo;
        event InfoEventHandler ShowWarning;
        event InfoEventHandler ShowSuccess;
        string ViewName { get; }
        bool ViewIsActive { get; set; }
        int ViewSquenceNumber { get; }
        bool CanBeSkipped { get; }
        bool CanGoNext { get; set; }
        bool CanGoBack { get; set; }

        Visibility WizardButtonsVisible { get; set; }

        /// <summary>
        /// Returns bool?, so there are three outcomes: true, false and null.
        /// </summary>
        bool? Execute();
        void OnSelected();
        bool ShowInfoColumn { get; set; }
    }

}
