using RenveRex.Model;
using RenveRex.Model.UI;
using System.Windows;

namespace RenveRex.Common.ViewModel.ConfigurationWizard
{
    /// <summary>
    /// Base for wizard steps; forwards view-model requests to the view through events.
    /// </summary>
    public class StepViewModelBase : WorkspaceViewModel      
    {
    #region Properties

        private Model.Interface.IProgressView wizardprogress;
        public Model.Interface.IProgressView WizardProgress { get => wizardprogress; set => wizardprogress = value; }

        #endregion

        #region Events

        public event Model.UI.TaskExecutedEventHandler TaskExecuted;
        public event Model.UI.TaskStartedEventHandler TaskStarted;
        public event Model.UI.AddContentToInfoGrid AddInfoContent;
        public event Model.UI.InfoEventHandler ShowInfo;
        public event Model.UI.InfoEventHandler ShowWarning;
        public event Model.UI.InfoEventHandler ShowSuccess;
    #endregion

        #region Methods

        /// <summary>
        /// Adds an element to the UI
        /// </summary>
        /// <param name="uiElement"></param>
        public void OnAddInfoContent(UIElement uiElement)
        {
            // Invoke on an event with no subscriber throws NullReferenceException, so the view
            // must subscribe before any of these helpers are called.
            AddInfoContent.Invoke(uiElement);
        }

        /// <summary>
        /// The ViewModel sends a event to notify the View that the asynchron method(s) has been completed.
        /// </summary>
        /// <param name="goNext"> Value used to set or reset the NextButton State</param>
        public void OnTaskExecuted(bool goNext)
        {
             // goNext is passed through unchanged; the subscribed view decides how it affects the
             // Next button.
             TaskExecuted.Invoke(goNext);
        }

        /// <summary>
        /// The ViewModel sends a event to notify the View that an asynchron method(s) has been started.
        /// </summary>
        /// <param name="goNext"> Value used to disable the NextButton State</param>
        public void OnTaskStarted(bool goNext)
        {
            TaskStarted.Invoke(goNext);
        }
        /// <summary>
        /// Event that is raised when the ViewModel requests to show a Info to the user
        /// </summary>
        /// <param name="show"></param>
        /// <param name="title"></param>
        /// <param name="description"></param>
        public void OnShowInfo(bool show=true, string title = "", string description = "")
        {
            // Defaults show the info with empty title and description.
            ShowInfo.Invoke(show, title, description);
        }

        /// <summary>
        /// Event that is raised when the ViewModel requests to show a Warning to the user
        /// </summary>
        /// <param name="show"></param>
        /// <param name="title"></param>
        /// <param name="description"></param>
        public void OnShowWarning(bool show = true, string title = "", string description = "")
        {
            ShowWarning.Invoke(show, title, description);
        }

        /// <summary>
        /// Event that is raised when the ViewModel requests to show a Success message to the user
        /// </summary>
        /// <param name="show"></param>
        /// <param name="title"></param>
        /// <param name="description"></param>
        public void OnShowSuccess(bool show = true, string title = "", string description = "")
        {
            ShowSuccess.Invoke(show, title, description);
        }

        /// <summary>
        /// Overrides the base refresh with a no-op; steps that need notifications override it
        /// again, as ModulesStepViewModel does.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
            
        }

        #endregion
    }
}
