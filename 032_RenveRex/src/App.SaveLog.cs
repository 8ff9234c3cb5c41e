using RenveRex.Data;
using RenveRex.Model;

namespace RenveRex
{
    // App's instance-log save, apart from App.xaml.cs so that App builds while RenveRex.Data.FileHelper
    // does not compile yet (KeptOut.props keeps this file out until it does).
    public partial class App
    {
        /// <summary>
        /// Does nothing when saveInstanceLog is false. Any change SaveInstance makes to the ref
        /// flag stays local.
        /// </summary>
        public void SaveLog(RalreTo instance, bool saveInstanceLog)
        {
            if (saveInstanceLog)
            {
                FileHelper instanceFileHelper = new RenveRex.Data.FileHelper(null, "");
                instanceFileHelper.SaveInstance(instance, ref saveInstanceLog);
            }
        }
    }
}
