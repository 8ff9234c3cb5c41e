/*
 * Plain data holder for one dimension attribute. It pairs a name and ID set at construction with
 * an Analysis Services usage, an OLE DB type, a source column name and an initially empty
 * translations map.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;

using Microsoft.AnalysisServices;

namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository
{
    public class DimensionObjectAtribute
    {
        public string Name { get; set; }
        public string ID { get; set; }
        public AttributeUsage Usage { get; set; }
        public OleDbType Type { get; set; }
        public string SourceColumn { get; set; }
        public Dictionary<int, string> Translations = new Dictionary<int, string>();

        public DimensionObjectAtribute(string name, string id)
        {
            this.Name = name;
            this.ID = id;
        }
    }

}
