/*
 * Base view model that raises property-change notifications and answers WPF's IDataErrorInfo
 * queries from data-annotation attributes. Validation attributes and compiled property getters are
 * gathered once per closed type T into static dictionaries. Both the Error summary and the
 * per-column indexer evaluate those attributes against the object in CurrentViewModel, which must
 * be set before validation runs.
 */
using System.ComponentModel;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RenveRex.Utility
{
    public abstract class ViewModelBase<T> : INotifyPropertyChanged, IDataErrorInfo, IDisposable
    {
        /// <summary>
        /// Only public properties of T with at least one ValidationAttribute are included, and both
        /// dictionaries share that key set. Being static, they are built once per T and shared by
        /// every instance.
        /// </summary>
        private static readonly Dictionary<string, Func<T, object>> propertyGetters = typeof(T).GetProperties().Where(p => GetValidations(p).Length > 0).ToDictionary(p => p.Name, p => GetValueGetter(p));
        private static readonly Dictionary<string, ValidationAttribute[]> validators = typeof(T).GetProperties().Where(p => GetValidations(p).Length > 0).ToDictionary(p => p.Name, p => GetValidations(p));

        
        #region Events
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion Events

        /// <summary>
        /// Holds the T instance whose property values the validators read; values come from here,
        /// not from this.
        /// </summary>
        protected T CurrentViewModel { get; set; }

        public string Error
        {
            get
            {
                var errors = validators.SelectMany(i => i.Value, (i, v) => new { i, v }).
                                        Where(e => !e.v.IsValid(propertyGetters[e.i.Key](CurrentViewModel))).
                                        Select(e => e.v.ErrorMessage);

                // Lists every failing attribute of every validated property, with one ErrorMessage
                // per line.
                return String.Join(Environment.NewLine, errors.ToArray());
            }
        }

        public string this[string columnName]
        {
            get
            {
                if (propertyGetters.ContainsKey(columnName))
                {

                    var value = propertyGetters[columnName](CurrentViewModel);
                    var errors = validators[columnName].Where(v => !v.IsValid(value)).Select(v => v.ErrorMessage).ToArray();
                    // Raising Error here lets views bound to the summary refresh whenever any
                    // column is revalidated. With two failing attributes on a column, the result
                    // holds their two messages separated by Environment.NewLine.
                    this.OnPropertyChanged("Error");
                    return String.Join(Environment.NewLine, errors);
                }
                else
                {
                    this.OnPropertyChanged("Error");
                    return String.Empty;
                }
            }
        }


        private static ValidationAttribute[] GetValidations(PropertyInfo property)
        {
            return (ValidationAttribute[])property.GetCustomAttributes(typeof(ValidationAttribute), true);
        }

        private static Func<T, object> GetValueGetter(PropertyInfo property)
        {
            var parameter = Expression.Parameter(typeof(T), "i");
            // TypeAs to object boxes value-type properties, so one Func<T, object> shape fits
            // every property.
            var value = Expression.TypeAs(Expression.Property(parameter, property), typeof(object));
            var expression = Expression.Lambda<Func<T, object>>(value, parameter);
            return expression.Compile();
        }

        public void Dispose()
        {
            OnDispose();
        }
        /// <summary>
        /// Override point for derived classes; Dispose only forwards here.
        /// </summary>
        protected virtual void OnDispose()
        {

        }
    }
}
