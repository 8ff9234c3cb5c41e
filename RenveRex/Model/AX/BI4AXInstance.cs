using System.Linq;
using System.Xml.Serialization;

namespace RenveRex.Model.AX
{
    /// <summary>
    /// Instance over Dynamics AX / Finance and Operations sources, whose data sources are
    /// AXDatabaseDataSources.
    /// </summary>
    [XmlInclude(typeof(AXDatabaseDataSource))]
    public class BI4AXInstance : RalreTo
    {
        public BI4AXInstance()
        {
            RalreToType = RenveRex.Data.Module.InstanceType.AX;
        }

        /// <summary>
        /// The AX sources (DataSources) as the instance file keeps them:
        /// axDataSources/axDataSourceNew/AxDatabaseDataSource, the elements the command line
        /// rename (CommandLineHandler) reads and rewrites.
        /// </summary>
        [XmlArray("axDataSources")]
        [XmlArrayItem("axDataSourceNew")]
        public Dynamics.AX.AXDataSourceNew[] DataSourcesInFile
        {
            get { return DataSources.OfType<AXDatabaseDataSource>().Select(ds => new Dynamics.AX.AXDataSourceNew(ds, null)).ToArray(); }
            set { foreach (Dynamics.AX.AXDataSourceNew ds in value ?? new Dynamics.AX.AXDataSourceNew[0]) DataSources.Add(ds.AxDatabaseDataSource); }
        }

        public override bool ShouldSerializeDataSources()
        {
            return false;
        }
    }
}
