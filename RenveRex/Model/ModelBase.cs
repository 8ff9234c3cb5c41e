using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RenveRex.Model
{
    /// <summary>
    /// Base of the model classes bound to views: raises PropertyChanged and keeps the validation
    /// errors per property, which validators set with AddError and ClearErrors.
    /// </summary>
    public abstract class ModelBase<T> : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// The model instance itself, set by the derived constructor.
        /// </summary>
        protected T CurrentModel { get; set; }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool HasErrors => _errors.Any(e => e.Value.Count > 0);

        public IEnumerable GetErrors(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
                return _errors.Values.SelectMany(e => e).ToList();
            return _errors.TryGetValue(propertyName, out var list) ? list : new List<string>();
        }

        protected void AddError(string propertyName, string error)
        {
            if (!_errors.TryGetValue(propertyName, out var list))
                _errors[propertyName] = list = new List<string>();
            if (!list.Contains(error))
            {
                list.Add(error);
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }

        protected void ClearErrors(string propertyName)
        {
            if (_errors.Remove(propertyName))
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Marker of the application services exported through MEF.
    /// </summary>
    public interface IService
    {
    }
}
