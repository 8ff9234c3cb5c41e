/*
 * Provides only change-notification plumbing. It declares no data properties, and the event fires
 * only through OnPropertyChanged.
 */
using System.ComponentModel;

namespace RenveRex.Model.Entities
{
    public class AppOutput : INotifyPropertyChanged
    {
        #region Properties
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Public methods 
        /// <summary>
        /// Raises PropertyChanged for nameProp, and does nothing when nobody has subscribed.
        /// </summary>
        public void OnPropertyChanged(string nameProp)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(nameProp));
        }
        #endregion
    }
}
