/*
 * Holds one migration script: its id, name, SQL body, product version, timestamp, owner and target
 * schema. Setting an auto-property raises no event by itself, so callers must call
 * OnPropertyChanged to notify bound views.
 */
using System;
using System.ComponentModel;

namespace RenveRex.Model.DatabaseCreatorWizard.Sql
{
    public class DacMigrationFile : INotifyPropertyChanged
    {
        #region Properties        
        public string Id { get; set; }
        public string Name { get; set; }
        public string Body { get; set; }
        public string ProductVersion { get; set; }
        public DateTime TimeStamp { get; set; }
        public string Owner { get; set; }
        public DacDatabaseSchema Schema { get; set; }
        #endregion
        #region Private decl. 
        #endregion
        #region Constructors
        #endregion
        #region Event/Handler
        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given property name. With no subscribers it does
        /// nothing, so calling it is always harmless.
        /// </summary>
        public void OnPropertyChanged(string nameProp)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(nameProp));
        }

        #endregion
    }
}
