/*
 * Holds stage settings consisting only of a Keep flag.
 */
namespace RenveRex.Model.General.Instance
{
    public class StageConfig
    {
        #region ctor
        
        public StageConfig()
        {

        }
        
        #endregion

        public bool Keep { get; set; }
    }
}
