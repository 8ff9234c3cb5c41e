/*
 * Serves as the base for development wizard step view models, with the same flag and logger
 * members as the cube wizard steps. The difference is that the DevelopmentModule is held on the
 * step itself and not read through the parent. A change to it raises a notification from this step
 * only.
 */
using RenveRex.Common.HelpClasses;
using RenveRex.Common.ViewModel.ConfigurationWizard;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Utility.LoggerService;
using System.ComponentModel.Composition;
using System.Windows;
namespace RenveRex.Common.ViewModel.DevelopmentWizard
{
  public class DevelopmentWizardViewModelBase : StepViewModelBase
  {
    /// <summary>
    /// Stored per step, so each step has its own reference unless the same instance is assigned to
    /// several steps.
    /// </summary>
    DevelopmentModule _developmentModule;
    public DevelopmentModule DevelopmentModule
    {
      get
      {
        return _developmentModule;
      }
      set
      {
        _developmentModule = value;
        OnPropertyChanged("DevelopmentModule");
      }
    }
    /// <summary>
    /// Only stored here; nothing in this class reads it, and its setter raises no notification.
    /// </summary>
    DevelopmentWizardMainWindowViewModel _parent;
    public DevelopmentWizardMainWindowViewModel Parent
    {
      get
      {
        return _parent;
      }
      set
      {
        _parent = value;
      }
    }
    bool _viewIsActive = false;
    public bool ViewIsActive
    {
      get { return _viewIsActive; }
      set
      {
        _viewIsActive = value;
      }
    }
    bool canGoNext = true;
    public bool CanGoNext
    {
      get
      {
        return canGoNext;
      }
      set
      {
        canGoNext = value;
        this.OnPropertyChanged("CanGoNext");
      }
    }
    bool canGoBack = true;
    public bool CanGoBack
    {
      get
      {
        return canGoBack;
      }
      set
      {
        canGoBack = value;
        this.OnPropertyChanged("CanGoBack");
      }
    }
    bool canBeSkipped = true;
    public bool CanBeSkipped
    {
      get
      {
        return canBeSkipped;
      }
      set
      {
        canBeSkipped = value;
        this.OnPropertyChanged("CanBeSkipped");
      }
    }
    /// <summary>
    /// Uses WPF Visibility rather than bool, so a view can bind it straight to an element's
    /// Visibility. It starts as Visible.
    /// </summary>
    Visibility wizardButtonsVisible = Visibility.Visible;
    public Visibility WizardButtonsVisible
    {
      get
      {
        return wizardButtonsVisible;
      }
      set
      {
        wizardButtonsVisible = value;
        this.OnPropertyChanged("WizardButtonsVisible");
      }
    }
    /// <summary>
    /// No notification is raised here; IsExecuting raises "ShowLog" when it forces this flag on.
    /// </summary>
    bool _showLog = false;
    public bool ShowLog
    {
      get { return _showLog; }
      set
      {
        _showLog = value;
      }
    }
    bool _isExecuting = false;
    public bool IsExecuting
    {
      get
      {
        return _isExecuting;
      }
      set
      {
        // Setting IsExecuting to false still leaves ShowLog true, so the log panel stays open
        // after execution ends.
        _isExecuting = value;
        ShowLog = true;
        this.OnPropertyChanged("IsExecuting");
        this.OnPropertyChanged("ShowLog");
      }
    }
    bool showInfoColumn = false;
    public bool ShowInfoColumn
    {
      get
      {
        return showInfoColumn;
      }
      set
      {
        showInfoColumn = value;
        this.OnPropertyChanged("ShowInfoColumn");
      }
    }
    private LoggerService _loggerService;
    /// <summary>
    /// Null until MEF composes this instance. It may be reassigned later under recomposition.
    /// </summary>
    [Import("LoggerService", AllowRecomposition = true)]
    public LoggerService LoggerService
    {
      get
      {
        return _loggerService;
      }
      set
      {
        _loggerService = value;
      }
    }
  }
}
