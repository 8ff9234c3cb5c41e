using RenveRex.Common.ViewModel;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.Practices.ServiceLocation;

namespace RenveRex.Common.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            // Makes ServiceLocator.Current resolve through SimpleIoc.Default, so the Main getter
            // depends on this running first.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // Registering the type lets GetInstance below create and then reuse one MainViewModel
            // from SimpleIoc.Default.
            SimpleIoc.Default.Register<MainViewModel>();
        }

        /// <summary>
        /// Gets the Main property.
        /// </summary>
        public MainViewModel Main
        {
            get
            {
                // Resolved on every read instead of cached here; the container keeps the instance.
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        public static void Cleanup()
        {
        }
    }
}
