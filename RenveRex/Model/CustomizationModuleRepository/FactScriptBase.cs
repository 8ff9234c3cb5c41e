/*
 * Serves as the base for fact-table scripts: it uses the schema "fact" and, wherever the base
 * class builds a column list, adds a block of global-dimension columns from the parent fact
 * object. That block is framed by two SQL comment lines.
 */
using System;
using System.Linq;
using RenveRex.Model.CustomizationModuleRepository.Core;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Fact datawarehouse script
    /// </summary>
    public class FactScriptBase : DwhScriptBase
    {
        internal FactObjectCore Fact
        {
            // The as cast yields null when Parent is not a FactObjectCore, so callers get null in
            // that case as well as with no parent.
            get { return Parent != null ? Parent as FactObjectCore : null; }
        }

        internal readonly string _globalDimBegin = "-- NAV Global dimensions";
        internal readonly string _globalDimEnd = "-- NAV Global dimensions END";

        public FactScriptBase(FactObjectCore fact) : base(fact, "fact") { }

        public override string GenerateColumns(int numberOfTabs = 0, bool includeType = false, bool includeIdentity = false)
        {
            string newCols = base.GenerateColumns(numberOfTabs, includeType, includeIdentity);

            newCols += GenerateGlobalDimColumns(numberOfTabs, includeType);

            return newCols;
        }
        /// <summary>
        /// Each column goes on its own line with a leading comma, since it follows the base list.
        /// Example with numberOfTabs 1, includeType true and one NOT NULL int column: newline, tab,
        /// begin marker; newline, tab, comma, name, " int NOT NULL"; newline, tab, end marker. With
        /// no fact object, only the two markers are written.
        /// </summary>
        private string GenerateGlobalDimColumns(int numberOfTabs = 0, bool includeType = false)
        {
            string newScript = string.Empty;

            newScript += Environment.NewLine + string.Concat(Enumerable.Repeat("\t", numberOfTabs)) + _globalDimBegin;

            if (Fact != null)
            {
                foreach (DwhColumnObject dwhColumn in Fact.DwhGlobalDimColumns)
                {
                    newScript += Environment.NewLine + string.Concat(Enumerable.Repeat("\t", numberOfTabs)) + @", ";
                    newScript += dwhColumn.ColumnNameQ;

                    if (includeType)
                    {
                        newScript += @" " + dwhColumn.ColumnDataType;
                        if (dwhColumn.NotNull)
                            newScript += " NOT NULL";
                    }
                }
            }

            newScript += Environment.NewLine + string.Concat(Enumerable.Repeat("\t", numberOfTabs)) + _globalDimEnd;

            return newScript;
        }
    }
}
