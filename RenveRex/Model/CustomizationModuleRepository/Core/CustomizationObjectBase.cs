/*
 * Common base for customization model objects, giving property-change notification and the
 * standard Dispose pattern, in which Dispose() calls the virtual Dispose(bool) hook and then
 * suppresses finalization.
 */
using System;
using System.ComponentModel;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public class CustomizationObjectBase : INotifyPropertyChanged, IDisposable
    {
        #region Analytical Object             
        /// <summary>
        /// Create default Analytical Object
        /// </summary>
        /// <param name="type">"dim" or "cube"</param>
        protected virtual void CreateDefaultAnalyticalObject(string type) { }

        #endregion

        #region Instance Languages
        public virtual int GetInstanceDefaultLanguageCode()
        {
            // -1 means no language code; derived classes override this to report the instance
            // default language.
            return -1;
        }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local keeps it from becoming null between the check and
            // the call if the last handler unsubscribes.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion


        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
        #endregion
    }
}
