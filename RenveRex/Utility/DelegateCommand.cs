/*
 * Adapts plain delegates to WPF's ICommand, so view models can bind actions without a command
 * class per action. The non-generic form ignores the command parameter, while the generic form
 * casts it to T and passes it to both the action and the optional predicate. Both raise
 * CommandExecutedEvent just before running the action and leave re-evaluation of CanExecute to
 * WPF's CommandManager.
 */
using System;
using System.Windows.Input;

namespace RenveRex.Utility
{

    public class DelegateCommand : ICommand
    {
        public event CommandExecutedEventHandler CommandExecutedEvent;

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null, false) { }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : this(executeMethod, canExecuteMethod, false) { }

        private readonly Action _executeMethod = null;
        private readonly Func<bool> _canExecuteMethod = null;
        /// <summary>
        /// A null executeMethod throws ArgumentNullException here, so every constructed command has
        /// an action. A null canExecuteMethod makes the command always executable.
        /// </summary>
        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod, bool isAutomaticRequeryDisabled)
        {
            if (executeMethod == null)
            {
                throw new ArgumentNullException("executeMethod");
            }

            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute()
        {
            if (_canExecuteMethod != null)
            {
                return _canExecuteMethod();
            }
            return true;
        }

        public void Execute()
        {
            if (_executeMethod != null)
            {
                // Subscribers are notified before the action runs, so they observe state from
                // before this execution.
                if (CommandExecutedEvent != null) CommandExecutedEvent();
                _executeMethod();
            }
        }

        /// <summary>
        /// Handlers go straight to CommandManager.RequerySuggested. WPF therefore re-queries
        /// CanExecute whenever the CommandManager suggests it, for example after input or focus
        /// changes; this class never raises the event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { System.Windows.Input.CommandManager.RequerySuggested += value; }
            remove { System.Windows.Input.CommandManager.RequerySuggested -= value; }
        }

        [System.Diagnostics.DebuggerStepThrough]
        bool System.Windows.Input.ICommand.CanExecute(object parameter)
        {
            // The bound parameter is ignored, so any CommandParameter, including null, works.
            return CanExecute();
        }

        void System.Windows.Input.ICommand.Execute(object parameter)
        {
            Execute();
        }
    }

    public class DelegateCommand<T> : ICommand
    {
        public event CommandExecutedEventHandler CommandExecutedEvent;

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null, false) { }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
            : this(executeMethod, canExecuteMethod, false) { }

        private readonly Action<T> _executeMethod = null;
        private readonly Func<T, bool> _canExecuteMethod = null;
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod, bool isAutomaticRequeryDisabled)
        {
            if (executeMethod == null)
            {
                throw new ArgumentNullException("executeMethod");
            }

            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }



        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(T parameter)
        {
            if (_canExecuteMethod != null)
            {
                return _canExecuteMethod(parameter);
            }

            return true;
        }

        public void Execute(T parameter)
        {
            if (_executeMethod != null)
            {
                if (CommandExecutedEvent != null) CommandExecutedEvent();
                _executeMethod(parameter);
            }
        }

        public event EventHandler CanExecuteChanged
        {
            add { System.Windows.Input.CommandManager.RequerySuggested += value; }
            remove { System.Windows.Input.CommandManager.RequerySuggested -= value; }
        }

        [System.Diagnostics.DebuggerStepThrough]
        bool System.Windows.Input.ICommand.CanExecute(object parameter)
        {
            // A null parameter reports false, so a control whose CommandParameter is still null
            // stays disabled until it gets a value. A non-null value must cast to T, or the cast
            // throws InvalidCastException.
            if (parameter != null)
                return CanExecute((T)parameter);
            else
                return false;

        }

        [System.Diagnostics.DebuggerStepThrough]
        void System.Windows.Input.ICommand.Execute(object parameter)
        {
            // Unlike CanExecute, there is no null check here; the parameter is cast straight to T.
            Execute((T)parameter);
        }
    }
}
