/*
 * Holds a fact-to-dimension relation written as free-text condition strings, plus two flags, both
 * true by default, for adding company id and data source id conditions. Conditions is kept null
 * rather than empty: AddCondition creates the list on first use, removing the last entry sets it
 * back to null, and Clear nulls it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.SourceStructures
{
    public class CustomFactDimRelation : TableRelationBase
    {
        /// <summary>
        /// Computed from Conditions and left out of JSON; false when the list is null or empty.
        /// </summary>
        [JsonIgnore]
        public bool HasAnyRelationshipCondition
        {
            get
            {
                if (this.Conditions != null && this.Conditions.Count > 0)
                    return true;
                else
                    return false;
            }
        }
        public bool AddCompanyIdCondition
        {
            get { return _addCompanyIdCondition; }
            set { _addCompanyIdCondition = value; }
        }

        public bool AddDataSourceIdCondition
        {
            get { return _addDataSourceIdCondition; }
            set { _addDataSourceIdCondition = value; }
        }

        public List<string> Conditions { get; set; }

        private bool _addCompanyIdCondition = true;
        private bool _addDataSourceIdCondition = true;

        public CustomFactDimRelation() { }

        public void AddCondition(string expression)
        {
            if (this.Conditions == null)
                this.Conditions = new List<string>();

            this.Conditions.Add(expression);
        }

        public void RemoveConditionFromRelation(string expression)
        {
            // Removes one occurrence only; duplicates added earlier stay in the list.
            if (this.Conditions.Contains(expression))
                this.Conditions.Remove(expression);

            if (Conditions.Count == 0)
                this.Conditions = null;
        }

        public void Clear()
        {
            this.Conditions = null;
        }
    }
}
