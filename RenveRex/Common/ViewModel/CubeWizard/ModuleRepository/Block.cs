/*
 * Groups a view table with one attribute per column and a list of filter conditions; View and Load
 * turn such a block into one SELECT, UPDATE or INSERT source. The constructor asks GetNextAlias
 * for the table's alias before it stores the table, so at that point Table is still null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository
{
    public class Block
    {
        public ViewTable Table;
        public List<Atribute> Atributes = new List<Atribute>();
        public List<Condition> Filters = new List<Condition>();

        public Block() { }
        public Block(ViewTable table)
        {
            if (table != null)
            {
                table.Alias = GetNextAlias();

                Atribute attribute;
                foreach (var item in table.Columns)
                {
                    attribute = new Atribute(item);
                    Atributes.Add(attribute);
                }
            }

            Table = table;
        }

        /// <summary>
        /// Repeats one letter quo+1 times, with the letter chosen by pom mod 26: pom 0 gives "a",
        /// and pom 27 gives mod 1 and quo 1, so "bb". While Table is null, pom stays 0.
        /// </summary>
        public string GetNextAlias()
        {
            string alias = "";
            int pom = 0;

            if (Table != null)
                pom += Table.Relations.Count() + 1;

            int mod = pom % 26;
            int quo = pom / 26;
            char ch = (char)((int)'a' + mod);

            for (int i = 0; i <= quo; i++)
                alias += ch;

            return alias;
        }
    }
}
