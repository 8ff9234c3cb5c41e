/*
 * Pairs a migration's raw text and name with its parsed statement list. No constructor is defined,
 * so Statements stays null until assigned.
 */
using RenveRex.Model.SqlObjects;
using Microsoft.AnalysisServices;
using System.Collections.Generic;

namespace RenveRex.Model.DatabaseCreatorWizard.Sql
{
   public class DacTableSchemaMigration
    {
        #region Properties        
        public string Text { get; set; }
        public string Name { get; set; }
        public List<SqlStatement> Statements { get; set; }
        
        #endregion
        #region Private decl. 
        #endregion
        #region Constructors
        #endregion
        #region Event/Handler
        #endregion
    }
}
