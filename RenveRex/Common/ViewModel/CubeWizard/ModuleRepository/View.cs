/*
 * Builds the script that drops and recreates a view made of one SELECT per Block in Views, with
 * Relation (UNION by default) placed between them. Each SELECT lists the block's own Atributes,
 * LEFT OUTER JOINs the table's relations and adds an optional WHERE. The Distinct setting applies
 * to every SELECT alike.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository
{
    public class View : Module
    {
        public StageTable MainTable;
        public bool Distinct = false;
        public string Relation = "UNION";
        public List<Block> Views = new List<Block>();                   

        public View(string name, DataSource dataSource)
            :base(name, dataSource)
        {
            GenerateTemplate();
        }

        public void GenerateTemplate()
        {
            Template = "EXEC dbo.DropObject '<BI4NAME>', 'V'\nGO\nCREATE VIEW <BI4NAME> AS\n<BI4VIEW>GO";

            Map.Clear();
            Map.Add(@"\<BI4VIEW\>", GenerateViews);
            Map.Add(@"\<BI4NAME\>", GetName);
        }

        /// <summary>
        /// Wraps the table in a new Block, which creates one attribute per column and assigns the
        /// table's alias, then appends that block to the union.
        /// </summary>
        public Block AddTable(ViewTable table)
        {
            Block view = new Block(table);
            Views.Add(view);
            return view;
        }

        public string GenerateAtributes(Block view)
        {
            string result = "";
            foreach (var attribute in view.Atributes)
            {
                result += "\t" + attribute.FullNameQ + (view.Atributes.IndexOf(attribute) < view.Atributes.Count - 1 ? ",\n" : "");
            }

            return result;
        }

        /// <summary>
        /// Uses LEFT OUTER JOIN, so rows of the base table stay even without a match. Conditions
        /// are joined by AND, and joins are separated by newlines with none after the last.
        /// </summary>
        public string GenerateRelations(Block view)
        {
            string result = "";

            foreach (var relation in view.Table.Relations)
            {
                result += "\tLEFT OUTER JOIN " + relation.Table.FullNameQ + " ON ";

                foreach (var condition in relation.Conditions)
                {
                    result += condition.FullNameQ;
                    if (relation.Conditions.IndexOf(condition) < relation.Conditions.Count - 1)
                        result += " AND ";
                }

                if (view.Table.Relations.IndexOf(relation) < view.Table.Relations.Count - 1)
                    result += "\n";

            }

            return result;
        }

        /// <summary>
        /// With no filters this returns just "\n". Otherwise it returns WHERE followed by the
        /// conditions joined by AND.
        /// </summary>
        public string GenerateFilters(Block view)
        {

            string filters = "\tWHERE\n\t\t";

            if (view.Filters.Count == 0)
                filters = "";

            foreach (var filter in view.Filters)
            {
                filters += filter.FullNameQ;
                if (view.Filters.IndexOf(filter) < view.Filters.Count - 1)
                    filters += " AND ";
            }
            return filters + "\n";
        }

        /// <summary>
        /// A block without a table produces a SELECT with no FROM, joins or filters, just its
        /// attribute list.
        /// </summary>
        public string GenerateView(Block view)
        {
            string result = "\nSELECT " + (Distinct ? "DISTINCT" : "") + "\n" + GenerateAtributes(view) +
            (view.Table == null ? "\n" : "\nFROM\n\t" + view.Table.FullNameQ + "\n" + GenerateRelations(view) + "\n" + GenerateFilters(view));
            
            return result;
        }

        /// <summary>
        /// Relation goes between consecutive SELECTs but not after the last one, so two blocks give
        /// "SELECT …UNION\nSELECT …".
        /// </summary>
        public string GenerateViews()
        {
            string result = "";

            foreach (var view in Views)
            {
                result += GenerateView(view);
                if (Views.IndexOf(view) < Views.Count - 1)
                    result += Relation + "\n";
            }

            return result;
        }
        public string GetName()
        {
            return Type + ".[" + Name + "]";
        }
    }
}
