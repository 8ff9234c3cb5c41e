using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using RenveRex.Common.ViewModel;
using RenveRex.Model;
using RenveRex.Model.UI;
using RenveRex.ViewModel;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;

namespace RenveRex.Common.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    [Export(typeof(IViewModelLocator))]
    public class ViewModelLocator : IViewModelLocator
    {
        /// <summary>
        /// Every view model exported with [ViewExport], created on first use.
        /// </summary>
        [ImportMany(typeof(IViewModel), AllowRecomposition = true)]
        public IEnumerable<Lazy<IViewModel, IViewExportAttribute>> Views { get; set; }

        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            // Makes ServiceLocator.Current resolve through SimpleIoc.Default, so the Main getter
            // depends on this running first.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // Registering the type lets GetInstance below create and then reuse one MainWindowViewModel
            // from SimpleIoc.Default.
            SimpleIoc.Default.Register<MainWindowViewModel>();
        }

        /// <summary>
        /// Gets the Main property.
        /// </summary>
        public MainWindowViewModel Main
        {
            get
            {
                // Resolved on every read instead of cached here; the container keeps the instance.
                return ServiceLocator.Current.GetInstance<MainWindowViewModel>();
            }
        }

        public static void Cleanup()
        {
        }

        public T GetViewModel<T>()
        {
            return (T)Views.First(x => x.Metadata.Type == typeof(T)).Value;
        }

        public IEnumerable<T> GetViews<T>()
        {
            return Views.Where(x => typeof(T).IsAssignableFrom(x.Metadata.Type)).Select(x => (T)x.Value).ToList();
        }

        public IEnumerable<IViewModel> GetAllViews()
        {
            return Views.Select(x => x.Value).ToList();
        }

        public void RefreshView<T>(string propertyName = "")
        {
            (GetViewModel<T>() as IViewModel)?.Refresh(propertyName);
        }

        public void RefreshViews<T>(string propertyName = "")
        {
            foreach (IViewModel view in GetViews<T>().OfType<IViewModel>())
                view.Refresh(propertyName);
        }

        public void RefreshAllViews(string propertyName = "")
        {
            foreach (IViewModel view in GetAllViews())
                view.Refresh(propertyName);
        }
    }
}
