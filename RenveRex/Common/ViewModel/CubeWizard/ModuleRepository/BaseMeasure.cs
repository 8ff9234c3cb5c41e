/*
 * Plain data holder for one measure: its fact and source stage columns, display settings and
 * flags. Translations maps an integer key to text and starts empty.
 */
using System.Collections.Generic;

namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository
{
    public class BaseMeasure
    {
        public StageColumn FactColumn { get; set; }
        public StageColumn SourceField { get; set; }
        public string Group { get; set; }
        public string Format { get; set; }
        public string Name { get; set; }
        public string Operation { get; set; }
        public bool Visible { get; set; }
        public bool OppositeSign { set; get; }
        public bool Duplicate { get; set; }
        public Dictionary<int, string> Translations = new Dictionary<int, string>();
        public BaseMeasure()
        {
        }
    }
}
