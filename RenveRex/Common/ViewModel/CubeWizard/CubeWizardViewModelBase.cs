/*
 * Serves as the base for cube wizard step view models. Such a step keeps no copy of StageTable,
 * CubeObject or FactObject; it reads and writes them on the parent window view model, so steps
 * sharing one parent share these objects. The navigation flags start as true and raise change
 * notifications when set. The logger is supplied by MEF composition under the contract name
 * "LoggerService".
 */
using RenveRex.Common.HelpClasses;
using RenveRex.Common.ViewModel.ConfigurationWizard;
using RenveRex.Common.ViewModel.CubeWizard.ModuleRepository;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Utility.LoggerService;
using System.ComponentModel.Composition;
namespace RenveRex.Common.ViewModel.CubeWizard
{
  public class CubeWizardViewModelBase : StepViewModelBase
  {
    /// <summary>
    /// Must be set before the forwarded properties below hold anything. Its setter raises no change
    /// notification.
    /// </summary>
    CubeWizardMainWindowViewModel _parent;
    public CubeWizardMainWindowViewModel Parent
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
    /// <summary>
    /// With Parent null, the getter returns null and the setter drops the value. It still raises
    /// "StageTable", so a bound view re-reads and gets null. CubeObject and FactObject follow the
    /// same pattern.
    /// </summary>
    public StageTable StageTable
    {
      get { return Parent != null ? Parent.StageTable : null; }
      set
      {
        if (Parent != null)
          Parent.StageTable = value;

        OnPropertyChanged("StageTable");
      }
    }
    public CubeObject CubeObject
    {
      get { return Parent != null ? Parent.CubeObject : null; }
      set
      {
        if (Parent != null)
          Parent.CubeObject = value;

        OnPropertyChanged("CubeObject");
      }
    }
    public FactObject FactObject
    {
      get { return Parent != null ? Parent.FactObject : null; }
      set
      {
        if (Parent != null)
          Parent.FactObject = value;

        OnPropertyChanged("FactObject");
      }
    }
    /// <summary>
    /// Neither this setter nor ShowLog's raises a notification, so bindings see changes only when
    /// something else raises them.
    /// </summary>
    bool _viewIsActive = false;
    public bool ViewIsActive
    {
      get { return _viewIsActive; }
      set
      {
        _viewIsActive = value;
      }
    }
    /// <summary>
    /// All three navigation flags start as true, so a step allows next, back and skip unless it
    /// clears them.
    /// </summary>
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
        _isExecuting = value;
        // This runs for false as well, so the log stays shown after execution ends until ShowLog
        // is set directly. Because ShowLog raises nothing itself, the notification for it is
        // raised here.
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
    /// _loggerService stays null until a MEF container composes this instance. AllowRecomposition
    /// lets the container replace the value later if the export changes.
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
