/*
 * Holds a configuration key's name and description. It has no behaviour, and both values stay null
 * until set.
 */
namespace RenveRex.Model.Entities
{
    public class ConfigurationKey

    {
        #region Properties 
        public string Name { get; set; }
        public string Description { get; set; }        
        #endregion


        #region Private Decl. 
        #endregion

        #region Constructors
        #endregion

        #region Public methods 

        #endregion

        #region Private methods
        #endregion

    }
}
