/*
 * Groups the stage, DWH and analysis settings of a deployment. Each section starts as a new
 * default instance, so its getter returns a non-null value unless a caller assigns null.
 */
namespace RenveRex.Model.General.SetupDeploy
{
    public class ConfigDeploy
    {
        private ConfigStage _Stage = new ConfigStage();
        private ConfigDWH _DWH = new ConfigDWH();
        private ConfigAnalysis _Analysis = new ConfigAnalysis();

        public ConfigDeploy()
        {
        }

        public ConfigStage Stage
        {
            get { return _Stage; }
            set { _Stage = value; }
        }

        public ConfigDWH DWH
        {
            get { return _DWH; }
            set { _DWH = value; }
        }

        public ConfigAnalysis Analysis
        {
            get { return _Analysis; }
            set { _Analysis = value; }
        }
    }
}
