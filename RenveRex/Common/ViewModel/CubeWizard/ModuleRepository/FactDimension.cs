
/*
 * Plain data holder pairing a DimensionObject with the staged key column that links a fact to it,
 * along with a name and a BI4Name. All four properties read and write private fields with no
 * validation.
 */
namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository
{
    public class FactDimension
    {
        private DimensionObject _dimension;
        private StageColumn _keyColumn;
        private string _name;
        private string _BI4Name;

        public DimensionObject Dimension
        {
            get { return _dimension; }
            set { _dimension = value; }
        }

        public StageColumn KeyColumn
        {
            get { return _keyColumn; }
            set { _keyColumn = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string BI4Name
        {
            get { return _BI4Name; }
            set { _BI4Name = value; }
        }
    }
}
