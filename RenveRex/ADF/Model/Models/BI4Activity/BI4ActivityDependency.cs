/*
 * Names an activity that another one depends on, together with the conditions under which the
 * dependency counts.
 */
using System.Collections.Generic;

namespace RenveRex.ADF.Model.Models.BI4Activity
{
    public class BI4ActivityDependency
    {
        public enum DependencyConditionEnum { Succeeded, }

        public string DependencyName { get; set; }
        public List<DependencyConditionEnum> Conditions { get; set; }


        /// <summary>
        /// Chains to the two-argument constructor with null, then replaces Conditions with a list
        /// holding only Succeeded.
        /// </summary>
        public BI4ActivityDependency(string DependencyName) : this(DependencyName, null)
        {
            //Default is Succeeded
            List<DependencyConditionEnum> x = new List<DependencyConditionEnum>();
            this.Conditions = new List<DependencyConditionEnum>();
            this.Conditions.Add(DependencyConditionEnum.Succeeded);
        }

        /// <summary>
        /// Stores the given list as is, so a null or empty list stays that way.
        /// </summary>
        public BI4ActivityDependency(string DependencyName, List<DependencyConditionEnum> Conditions)
        {
            this.DependencyName = DependencyName;
            this.Conditions = Conditions;
        }
    }
}
