/*
 * Holds a named group of MergedTable objects tied to one CustomDimension and identified by a Guid.
 * The list is exposed only as a read-only view, so membership changes go through AddTable and
 * RemoveTable.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RenveRex.Model.General.DevelopmentWizard
{
    /// <summary>
    /// Represents Feature that can be understood as set of tables.
    /// </summary>
    public class Feature
    {
        #region Private Fields

        private string name;
        private Guid guid;
        private List<MergedTable> tables;
        private CustomDimension parentDimension;

        #endregion Private Fields


        #region Constructors

        public Feature(CustomDimension dimension)
        {
            this.parentDimension = dimension;
            this.name = String.Empty;
            // A fresh Guid per instance with no setter, so two Features with the same name still
            // differ by Guid.
            this.guid = Guid.NewGuid();
            this.tables = new List<MergedTable>();
        }

        /// <summary>
        /// Chains to the dimension constructor first, so the Guid and list exist before the name
        /// replaces String.Empty.
        /// </summary>
        public Feature(string name, CustomDimension dimension):this(dimension)
        {
            this.name = name;
        }

        #endregion Constructors

        #region Public Properties
        
        public Guid Guid
        {
            get { return this.guid; }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public CustomDimension ParentDimension
        {
            get { return this.parentDimension; }
        }

        public ReadOnlyCollection<MergedTable> Tables
        {
            get
            {
                // Wraps the live list, so a view obtained earlier reflects later AddTable and
                // RemoveTable calls.
                return this.tables.AsReadOnly();
            }
        }

        #endregion Public Properties
      

        #region Public Methods

        public void AddTable(MergedTable table)
        {
            // No null or duplicate check; adding a table twice stores it twice.
            this.tables.Add(table);
        }

        public void RemoveTable(MergedTable table)
        {
            // Removes only the first matching entry and does nothing if the table is absent.
            this.tables.Remove(table);
        }

        #endregion Public Methods
    }
}
